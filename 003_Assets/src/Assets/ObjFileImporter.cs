using System;

using System.IO;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjFileImporter : MonoBehaviour{
  /// <summary>
  /// The path is relative to Application.dataPath. Lines are split only on '\n', so CRLF files
  /// leave a trailing '\r' on each line.
  /// </summary>
  public static string[] FilePathToLineArray(string filePath){
    StreamReader reader =
        new StreamReader(Application.dataPath + "/" + filePath);
    string fileContent = reader.ReadToEnd();
    reader.Close();

    return fileContent.Split(new char[] {
      '\n'
    });
  }

  public static QuadMesh ObjFileToQuadMesh(string objFilePath){
    string[] objFileLines = FilePathToLineArray(objFilePath);

    string[] splittedLine = null;

    /// loop data
    // vertice tuple
    List < QuadMeshVertex > verticesTuple = new List < QuadMeshVertex >();
    // vertices only
    List < QuadMeshVertex > usedVertices = new List < QuadMeshVertex >();
    // all shared/registered edges
    QuadMeshEdge[] registeredEdges = null;
    // edge in four vertices
    QuadMeshEdge edgeInFourVertices = null;
    // all edges in a complete mesh
    List < QuadMeshEdge > edges = new List < QuadMeshEdge >();
    // edges in an face
    QuadMeshEdge[] edgesInFace = null;
    // faces
    List < QuadMeshFace > faces = new List < QuadMeshFace >();

    foreach (string fileLine in objFileLines){
      // Tokens are split on single spaces, so doubled or trailing spaces produce extra tokens. On
      // an "f" line, extra tokens trigger the quad-only exception.
      splittedLine = fileLine.Split(new char[] {' '});

      // Empty lines, comments and unknown keywords match no case and are skipped.
      switch (splittedLine[0]){ // = first value of splitted line
      case "v":
        verticesTuple.Add(ParseVertex(splittedLine));
        break;
      case "f":
        // Five tokens means the keyword plus exactly four vertex references.
        if (splittedLine.Length != 5){
          throw new Exception(
              "Obj import error: this model contains faces that contain"
		  +" more or less than four vertices. Please convert all"
		  +" faces to quad faces with 3D modeling software (for example: Blender).");
        }

        // Passing null for UVs means this importer never assigns texture coordinates.
        usedVertices = ParseVerticesForFace(
            new string[] {
              splittedLine[1], splittedLine[2], splittedLine[3], splittedLine[4]
            }, verticesTuple, null);

        // find or create edges
        registeredEdges = edges.ToArray();
        edgesInFace = CreateAllEdgesForFaceBasedOnVertices(
            usedVertices,
            registeredEdges);

        // register edges
        // doesn't work with holes, registration of edges to a mesh will be
        // needed to prevent edge duplications
        foreach (QuadMeshEdge edge in edgesInFace){
          edgeInFourVertices = edge;
          // Edges reused from the snapshot are already registered and must not be added again.
          if (!ArrayUtils.Contains(registeredEdges, edgeInFourVertices)){
            edges.Add(edgeInFourVertices);
          }
        }

        faces.Add(new QuadMeshFace(edgesInFace));
        break;
      } // switch end
    } // foreach end

    return BuildMeshFromArraysOfVerticesEdgesAndFaces(
        verticesTuple, edges, faces);
  }

  public static QuadMesh ObjFileToQuadMeshWithSubmeshes(string objFilePath){
    string[] objFileLines = FilePathToLineArray(objFilePath);
    return ObjStringsToQuadMeshWithSubmeshes(objFileLines);
  }

  /// <summary>
  /// verticesTuple keeps every vertex across objects, because face indices count from the start of
  /// the file. vertices resets per object so each submesh holds only its own vertices.
  /// </summary>
  public static QuadMesh ObjStringsToQuadMeshWithSubmeshes(string[] lines){
    int idInMeshName = 0;
    string[] splittedLine = null;

    /// loop data
    // vertice tuple
    List < QuadMeshVertex > verticesTuple = new List < QuadMeshVertex >();
    // vertices only
    List < QuadMeshVertex > vertices = new List < QuadMeshVertex >();
    // uv
    List < Vector2 > uvCoords = new List < Vector2 >();
    // vertices for face
    List < QuadMeshVertex > usedVertices = new List < QuadMeshVertex >();
    // all shared/registered edges
    QuadMeshEdge[] registeredEdges = null;
    // edge in four vertices
    QuadMeshEdge edgeInFourVertices = null;
    // all edges in a complete mesh
    List < QuadMeshEdge > edges = new List < QuadMeshEdge >();
    // edges in an face
    QuadMeshEdge[] edgesInFace = null;
    // faces
    List < QuadMeshFace > faces = new List < QuadMeshFace >();
    // meshes
    List < QuadMesh > meshes = new List < QuadMesh >();
    QuadMesh currentMesh = null;
    // temp
    string meshName = null;
    int currentIdInMeshName = -1;
    QuadMesh biggestMesh = null;

    foreach (string line in lines){
      splittedLine = line.Split(new char[] {' '});

      switch (splittedLine[0]){ // = first value of splitted line
      case "v":
        QuadMeshVertex vert = ParseVertex(splittedLine);
        vertices.Add(vert);
        verticesTuple.Add(vert);
        break;
      case "vt":
        uvCoords.Add(ParseVector2(splittedLine));
        break;
      case "f":
        if (splittedLine.Length != 5){
          throw new Exception(
              "Obj import error: this model contains faces that contain"+
              " more or less than four vertices. Please convert all faces"+
              " to quad faces with 3D modeling software (for example: Blender).");
        }

        usedVertices = ParseVerticesForFace(
            new string[] {
              splittedLine[1], splittedLine[2], splittedLine[3], splittedLine[4]
            }, verticesTuple, uvCoords.ToArray());

        // find or create edges
        registeredEdges = edges.ToArray();
        edgesInFace = CreateAllEdgesForFaceBasedOnVertices(
            usedVertices,
            registeredEdges);

        // register edges
        // doesn't work with holes, registration of edges to a mesh would be
        // needed to prevent edge duplications
        foreach (QuadMeshEdge edge in edgesInFace){
          edgeInFourVertices = edge;
          if (!ArrayUtils.Contains(registeredEdges, edgeInFourVertices)){
            edges.Add(edgeInFourVertices);
          }
        }

        faces.Add(new QuadMeshFace(edgesInFace));
        break;

      case "o":
        // An "o" line seen before any face only records the name. Vertices read before it stay
        // with that first object.
        if (faces.Count == 0){
          meshName = splittedLine[1].Trim();
          continue; // Do this the first time only
        }

        currentMesh = BuildMeshFromArraysOfVerticesEdgesAndFaces(
            vertices, edges, faces);

        currentMesh.name = meshName;
        idInMeshName = FindIdInMeshName(meshName);

        // This is used to determine the biggest mesh.
        if (idInMeshName < currentIdInMeshName ||
            biggestMesh == null){
          currentIdInMeshName = idInMeshName;
          biggestMesh = currentMesh;
        }

        meshes.Add(currentMesh);
        vertices = new List < QuadMeshVertex >();
        edges = new List < QuadMeshEdge >();
        faces = new List < QuadMeshFace >();
        meshName = splittedLine[1].Trim();

        break;
      } // end switch
    } // end foreach

    // The last object has no closing "o" line, so it is built after the loop.
    currentMesh = BuildMeshFromArraysOfVerticesEdgesAndFaces(
        vertices, edges, faces);

    currentMesh.name = meshName;
    idInMeshName = FindIdInMeshName(meshName);

    if (idInMeshName < currentIdInMeshName || biggestMesh == null){
      currentIdInMeshName = idInMeshName;
      biggestMesh = currentMesh;
    }

    meshes.Add(currentMesh);

    List < QuadMesh > submeshes = new List < QuadMesh >();
    foreach (QuadMesh mesh in meshes){
      if (mesh == biggestMesh){
        continue;
      }

      submeshes.Add(mesh);
    }

    submeshes.Sort(SortByName);

    biggestMesh.submeshes = submeshes.ToArray();

    // Every mesh is shifted by the same offset, so the main mesh is centred and submeshes keep
    // their placement relative to it.
    Vector3 centerPosition = biggestMesh.CalculateCenter() * -1;

    // transform meshes
    biggestMesh.Move(centerPosition);
    foreach (QuadMesh submesh in biggestMesh.submeshes){
      submesh.Move(centerPosition);
    }

    return biggestMesh;
  }

  public static int SortByName(QuadMesh m1, QuadMesh m2){
    // Throws if a submesh has no name, which happens when the file has no "o" line before its
    // faces.
    return m1.name.CompareTo(m2.name);
  }

  public static QuadMesh BuildMeshFromArraysOfVerticesEdgesAndFaces(
      List < QuadMeshVertex > vertices,
      List < QuadMeshEdge > edges,
      List < QuadMeshFace > faces){
    QuadMeshVertex[] verticesTuple = vertices.ToArray();
    QuadMeshEdge[] edgesTuple = edges.ToArray();
    QuadMeshFace[] facesTuple = faces.ToArray();

    QuadMesh mesh = new QuadMesh(verticesTuple);
    mesh.edges = edgesTuple;
    mesh.faces = facesTuple;

    return mesh;
  }

  public static QuadMeshVertex ParseVertex(string[] rawCoordinates){
    float x = float.Parse(rawCoordinates[1], CultureInfo.InvariantCulture);
    float y = float.Parse(rawCoordinates[2], CultureInfo.InvariantCulture);
    float z = float.Parse(rawCoordinates[3], CultureInfo.InvariantCulture);

    return new QuadMeshVertex(new Vector3(x, y, z));
  }

  public static Vector2 ParseVector2(string[] rawCoordinates){
    float x = float.Parse(rawCoordinates[1], CultureInfo.InvariantCulture);
    float y = float.Parse(rawCoordinates[2], CultureInfo.InvariantCulture);

    return new Vector2(x, y);
  }

  // obj files (at least the subspecies used here)
  // maintain a list of vertices with their exact 3-dimensional world
  // position, a list of faces identified by indices
  // those indices have to be preserved, since for example the
  // second vertex position in a vertex definition (vn, which
  // is not used at all so far), are addressed per vertex and not
  // as a complete list (which is not a good approach anyway)

  // the indices have to be replaced by the in memory vertices
  // so every vertex that futher calculations will work with, will
  // have their full vertex attributes available
  public static List < QuadMeshVertex > ParseVerticesForFace(
      string[] rawVertices,
      List < QuadMeshVertex > vertices,
      // when a mesh has no uv coordinates (aka textures) this will be zero
      Vector2[] uvCoordinates){
    List < QuadMeshVertex > listOfVerticesForFace =
        new List < QuadMeshVertex >();

    // for every face vertex
    foreach (string rawVertex in rawVertices){
      // "//"[0] is '/', so "5//2" splits into "5", "" and "2". An empty UV slot is skipped below.
      string[] splittedIndices = rawVertex.Split(new char[] {"//"[0]});

      // in the obj file, the indice is one smaller than the index in memory
      int vertexIndex = int.Parse(splittedIndices[0]) - 1;

      // get the already imported vertex (with its net world position)
      QuadMeshVertex vertex = vertices[vertexIndex];

      // not really nice to do this every time
      // but it saves a lot of time that I imagine I would need to pass
      // down the information that this mesh has no uv coordinates and
      // insert some log to tell people why the smoothing algorithm does not
      // work on their mesh
      if (
        uvCoordinates != null &&
        splittedIndices.Length > 1 &&
        splittedIndices[1] != string.Empty &&
        splittedIndices[1] != " " // Blender save feature
      ){
        int uvIndex = int.Parse(splittedIndices[1]) - 1;
        // The UV is written onto the shared vertex. If a vertex is used with different UV indices,
        // the last face read sets its UV.
        vertex.uv = uvCoordinates[uvIndex];
      }

      listOfVerticesForFace.Add(vertex);
    }

    return listOfVerticesForFace;
  }

  /// <summary>
  /// Expects four vertices in ring order and builds edges 0-1, 1-2, 2-3 and 3-0.
  /// </summary>
  public static QuadMeshEdge[] CreateAllEdgesForFaceBasedOnVertices(
      List < QuadMeshVertex > vertices,
      QuadMeshEdge[] existingEdges){
    // make edges
    QuadMeshEdge upperLeftLeft = FindOrCreateEdge(
        vertices[0], vertices[1], existingEdges);
    QuadMeshEdge upperRightBottom = FindOrCreateEdge(
        vertices[1], vertices[2], existingEdges);
    QuadMeshEdge lowerLeftBottom = FindOrCreateEdge(
        vertices[2], vertices[3], existingEdges);
    QuadMeshEdge upperLeftRight = FindOrCreateEdge(
        vertices[3], vertices[0], existingEdges);
    return new QuadMeshEdge[]{
      upperLeftLeft, upperRightBottom, lowerLeftBottom, upperLeftRight
    };
  }

  /// <summary>
  /// Example: "Body.002" gives 2. "Body" or "Body.x" gives -1, as does null.
  /// </summary>
  public static int FindIdInMeshName(string s){
    int id;
    if (s != null && s.Contains(".") && s.Length >= 3 &&
        int.TryParse(s.Substring(s.Length - 3), out id)){
      return id;
    }

    return -1;
  }

  public static QuadMeshEdge FindOrCreateEdge(
      QuadMeshVertex pointA,
      QuadMeshVertex pointB,
      QuadMeshEdge[] allEdges){
    // Matching in both directions lets neighbouring faces with opposite winding share the edge.
    foreach (QuadMeshEdge edge in allEdges){
      if (
        (pointA == edge.pointA && pointB == edge.pointB) ||
        (pointA == edge.pointB && pointB == edge.pointA)){
        return edge;
      }
    }

    // The new edge is not registered here. The caller adds it to the edge list.
    return new QuadMeshEdge(pointA, pointB);
  }
}
