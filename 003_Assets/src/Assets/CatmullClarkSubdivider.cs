using System;

using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CatmullClarkSubdivider:Subdivider{
  public List < QuadMeshVertex > subdivisionResultVertices;
  public List < QuadMeshEdge > subdivisionResultEdges;
  public List < QuadMeshFace > subdivisionResultFaces;
  /// <summary>
  /// Keyed by the vertex object, not its position. Each edge is stored only under its pointA.
  /// </summary>
  public Dictionary < QuadMeshVertex, List <
      QuadMeshEdge > > edgesByPointAPosition;
  /// <summary>
  /// Only vertices with exactly equal positions are merged. Nearly equal float positions stay
  /// separate vertices.
  /// </summary>
  public Dictionary < Vector3, QuadMeshVertex > verticesByPosition;

  public bool useCaching;
  /// <summary>
  /// These caches are indexed by edge.index and vertex.index. They are filled only by
  /// FindAndCacheAllUpwardRelations and read only when useCaching is set.
  /// </summary>
  public List < QuadMeshFace >[] facesThatContainEdge;
  public List < QuadMeshFace >[] facesThatContainVertex;
  public List < QuadMeshEdge >[] edgesThatContainVertex;

  /// <summary>
  /// Keyed by the new position, so two old vertices that land on the same new position keep only
  /// the last mapping.
  /// </summary>
  public System.Collections.Hashtable movedExistingVerticesFromTo =
      new System.Collections.Hashtable();
  public List < Vector3 > newlyCreatedEdgePointPositions =
      new List < Vector3 >();
  public List < Vector3 > newlyCreatedFaceMidPointPositions =
      new List < Vector3 >();

  public CatmullClarkSubdivider(QuadMesh originalMesh){
    subdivisionResultVertices = new List < QuadMeshVertex >();
    subdivisionResultEdges = new List < QuadMeshEdge >();
    subdivisionResultFaces = new List < QuadMeshFace >();
    edgesByPointAPosition =
        new Dictionary < QuadMeshVertex, List < QuadMeshEdge > >();
    verticesByPosition =
        new Dictionary < Vector3, QuadMeshVertex >();
    useCaching = true;
    this.originalMesh = originalMesh;
  }

  public override QuadMesh Run(){
    // The caches must exist before any face is processed, because the Collect and Calculate
    // methods index into them when useCaching is set.
    if (useCaching){ FindAndCacheAllUpwardRelations(); }

    foreach (QuadMeshFace face in originalMesh.faces){
      SubdivideFaceForMesh(face);
    }

    // this finalizes the subdivision, we create the resulting faces and edges
    // and assign them to a mesh
    QuadMeshVertex[] resultVertices = subdivisionResultVertices.ToArray();
    QuadMeshEdge[] resultEdges = subdivisionResultEdges.ToArray();
    QuadMeshFace[] resultFaces = subdivisionResultFaces.ToArray();

    QuadMesh resultMesh = new QuadMesh(resultVertices);
    resultMesh.edges = resultEdges;
    resultMesh.faces = resultFaces;
    result = resultMesh;
    return resultMesh;
  }

  /// <summary>
  /// Assumes every face has exactly four vertices in ring order. A fifth vertex would overflow
  /// movedVertices. Corner vertices are recomputed for each face they belong to, but give the same
  /// position and are merged by FindOrCreateVertexWithPositionAndUV.
  /// </summary>
  public virtual void SubdivideFaceForMesh(QuadMeshFace face){
    // place to some storage where moved vertices can be matched with their
    // original position through the identity hash of the new vertices
    MovedVertex[] movedVertices = new MovedVertex[4];

    // This fills the moved face vertices (for the later creation
    // of edges)
    int movedVertexIndex = 0;
    foreach (QuadMeshVertex oldVertex in face.vertices){
      Vector3 catmullClarkVertexPosition = CalculateSmoothedPositionForVertex(
          oldVertex);

      QuadMeshVertex catmullClarkVertex =
          FindOrCreateVertexWithPositionAndUV(
              catmullClarkVertexPosition,
              oldVertex.uv);

      // For debugging purposes, it might be way handier to keep remember
      // which vertex is which
      movedVertices[movedVertexIndex] = new MovedVertex(
          oldVertex, catmullClarkVertex);

      movedExistingVerticesFromTo[catmullClarkVertex.position] =
          oldVertex.position;

      // This is only here to fully reconstruct the process afterwards,
      // it is not needed for the calculation (and it will take up memory!)
      if (setReferencesInOriginalMesh){
        oldVertex.verticesRelatedTo.Add(catmullClarkVertex);
      }
      movedVertexIndex++;
    }

    MovedVertex upperLeftVertex = movedVertices[0];
    MovedVertex upperRightVertex = movedVertices[1];
    MovedVertex lowerRightVertex = movedVertices[2];
    MovedVertex lowerLeftVertex = movedVertices[3];

    // this is called quad face point, it is just the average of all the
    // face corners
    QuadMeshVertex faceMidPoint = face.CreateCenterVertex();

    // The face point skips the position lookup. It is always a new vertex and is not in
    // verticesByPosition.
    subdivisionResultVertices.Add(faceMidPoint);

    newlyCreatedFaceMidPointPositions.Add(faceMidPoint.position);

    // Hint: If the object, has no holes (and is octahedral), the number of
    //       faces is equal to the number of edges which equals the number
    //       of vertices. This assumption does not hold, if the object
    //       contains holes (negative euler characteristic).
    // The formula below should still find each edge though, as long as
    // we stay consistent with the direction of the arrow
    QuadMeshEdge upperLeftEdge = originalMesh.FindEdgeForVertices(
        upperLeftVertex.originalVertex,
        upperRightVertex.originalVertex);
    QuadMeshEdge upperRightEdge = originalMesh.FindEdgeForVertices(
        upperRightVertex.originalVertex,
        lowerRightVertex.originalVertex);
    QuadMeshEdge lowerRightEdge = originalMesh.FindEdgeForVertices(
        lowerRightVertex.originalVertex,
        lowerLeftVertex.originalVertex);
    QuadMeshEdge lowerLeftEdge = originalMesh.FindEdgeForVertices(
        upperLeftVertex.originalVertex,
        lowerLeftVertex.originalVertex);

    // A shared original edge is evaluated once from each neighbouring face. Both give the same
    // position, so both faces get the same edge-point vertex.
    EdgePoint upperLeftEdgePoint = CalculateEdgePointForEdge(upperLeftEdge);
    EdgePoint upperRightEdgePoint = CalculateEdgePointForEdge(upperRightEdge);
    EdgePoint lowerRightEdgePoint = CalculateEdgePointForEdge(lowerRightEdge);
    EdgePoint lowerLeftEdgePoint = CalculateEdgePointForEdge(lowerLeftEdge);

    // for debugging purposes, the newly created edge points are saved
    // it is also used to create a mesh with additional vertices (but no
    // faces)
    newlyCreatedEdgePointPositions.Add(
        upperLeftEdgePoint.vertex.position);
    newlyCreatedEdgePointPositions.Add(
        upperRightEdgePoint.vertex.position);
    newlyCreatedEdgePointPositions.Add(
        lowerRightEdgePoint.vertex.position);
    newlyCreatedEdgePointPositions.Add(
        lowerLeftEdgePoint.vertex.position);

    // to actually be able to track this glorious thing, remember which
    // verticess are related to each other. since all vertices of the new
    // mesh are unique, even for overlapping positions, the relation of
    // one point to its ancestor can be established. This information is
    // not needed for the catmull clark calculation though, but it would
    // be hell of a job to track a matching path.
    if (setReferencesInOriginalMesh){
      upperLeftVertex.originalVertex.verticesRelatedTo.Add(
          upperLeftEdgePoint.vertex);
      upperLeftVertex.originalVertex.verticesRelatedTo.Add(
          lowerLeftEdgePoint.vertex);
      upperLeftVertex.originalVertex.verticesRelatedTo.Add(
          faceMidPoint);

      upperRightVertex.originalVertex.verticesRelatedTo.Add(
          upperLeftEdgePoint.vertex);
      upperRightVertex.originalVertex.verticesRelatedTo.Add(
          upperRightEdgePoint.vertex);
      upperRightVertex.originalVertex.verticesRelatedTo.Add(
          faceMidPoint);

      lowerRightVertex.originalVertex.verticesRelatedTo.Add(
          upperRightEdgePoint.vertex);
      lowerRightVertex.originalVertex.verticesRelatedTo.Add(
          lowerRightEdgePoint.vertex);
      lowerRightVertex.originalVertex.verticesRelatedTo.Add(
          faceMidPoint);

      lowerLeftVertex.originalVertex.verticesRelatedTo.Add(
          lowerRightEdgePoint.vertex);
      lowerLeftVertex.originalVertex.verticesRelatedTo.Add(
          lowerLeftEdgePoint.vertex);
      lowerLeftVertex.originalVertex.verticesRelatedTo.Add(
          faceMidPoint);
    }

    /// Hint: this calculation has to be rewritten for non octahedral surfaces

    // these edges connect each moved corner vertex with the two edge points
    // next to it
    QuadMeshEdge upperLeftEdgePointUpperLeftEdge = FindOrCreateEdgeWithVertices(
        upperLeftVertex.newVertex,
        upperLeftEdgePoint.vertex);
    QuadMeshEdge upperLeftEdgePointUpperRightEdge = FindOrCreateEdgeWithVertices(
        upperLeftVertex.newVertex,
        lowerLeftEdgePoint.vertex);

    QuadMeshEdge upperRightEdgePointLowerLeftEdge = FindOrCreateEdgeWithVertices(
        upperRightVertex.newVertex,
        upperLeftEdgePoint.vertex);
    QuadMeshEdge upperRightEdgePointLowerRightEdge = FindOrCreateEdgeWithVertices(
        upperRightVertex.newVertex,
        upperRightEdgePoint.vertex);

    QuadMeshEdge lowerRightEdgePointUpperRightEdge = FindOrCreateEdgeWithVertices(
        lowerRightVertex.newVertex,
        upperRightEdgePoint.vertex);
    QuadMeshEdge lowerRightEdgePointLowerLeftEdge = FindOrCreateEdgeWithVertices(
        lowerRightVertex.newVertex,
        lowerRightEdgePoint.vertex);

    QuadMeshEdge lowerLeftEdgePointLowerRightEdge = FindOrCreateEdgeWithVertices(
        lowerLeftVertex.newVertex,
        lowerRightEdgePoint.vertex);
    QuadMeshEdge lowerLeftEdgePointUpperLeftEdge = FindOrCreateEdgeWithVertices(
        lowerLeftVertex.newVertex,
        lowerLeftEdgePoint.vertex);

    /// 4. Connect the faces-points with the edge-points
    // these edges are the "inbetweeners" that connect the edge points
    // with the face point
    QuadMeshEdge upperEdgeMidPointConnection1 = FindOrCreateEdgeWithVertices(
        upperLeftEdgePoint.vertex,
        faceMidPoint);
    QuadMeshEdge rightEdgeMidPointConnection1 = FindOrCreateEdgeWithVertices(
        upperRightEdgePoint.vertex,
        faceMidPoint);
    QuadMeshEdge lowerEdgeMidPointConnection1 = FindOrCreateEdgeWithVertices(
        lowerRightEdgePoint.vertex,
        faceMidPoint);
    QuadMeshEdge leftEdgeMidPointConnection1 = FindOrCreateEdgeWithVertices(
        lowerLeftEdgePoint.vertex,
        faceMidPoint);

    /// 5. Create one subdivided Mesh
    // save all edges of the original quad face to 4 new catmull clark
    // faces
    QuadMeshEdge[] topLeftQuadFace = new QuadMeshEdge[]{
        upperLeftEdgePointUpperLeftEdge,
          upperEdgeMidPointConnection1,
          leftEdgeMidPointConnection1,
          upperLeftEdgePointUpperRightEdge
    };
    QuadMeshEdge[] topRightQuadFace = new QuadMeshEdge[]{
        upperRightEdgePointLowerLeftEdge,
          upperRightEdgePointLowerRightEdge,
          rightEdgeMidPointConnection1,
          upperEdgeMidPointConnection1
    };
    QuadMeshEdge[] bottomRightQuadFace = new QuadMeshEdge[]{
        rightEdgeMidPointConnection1,
          lowerRightEdgePointUpperRightEdge,
          lowerRightEdgePointLowerLeftEdge,
          lowerEdgeMidPointConnection1
    };
    QuadMeshEdge[] bottomLeftQuadFace = new QuadMeshEdge[]{
        leftEdgeMidPointConnection1,
          lowerEdgeMidPointConnection1,
          lowerLeftEdgePointLowerRightEdge,
          lowerLeftEdgePointUpperLeftEdge
    };

    // assign faces together
    QuadMeshEdge[][] subdividedEdgesForFace = new QuadMeshEdge[][]{
        topLeftQuadFace,
          topRightQuadFace,
          bottomRightQuadFace,
          bottomLeftQuadFace
    };

    // Each original quad yields four result faces, so n faces become 4n.
    foreach (QuadMeshEdge[] edgesForFace in subdividedEdgesForFace)
      subdivisionResultFaces.Add(new QuadMeshFace(edgesForFace));
  }

  public virtual Vector3 CalculateSmoothedPositionForVertex(QuadMeshVertex vertex){
    Vector3 averageFacePoint = QuadMesh.AverageVector3Positions(
        CollectFacePointPositionsAroundVertex(vertex));

    // take any edges of this vertex, not only the edges on the boundaries
    // as kenny and hoppe suggested in their paper
    Vector3 averageEdgeMidPoint = QuadMesh.AverageVector3Positions(
        CollectEdgeMidPointsAroundVertex(vertex));

    // The vertex valence is the number of faces incident to a vertex
    float valence = CalculateValenceForVertex(vertex);

    float smoothedX = CatmullClark.AveragePositionFeature(
        valence,
        averageFacePoint.x,
        averageEdgeMidPoint.x,
        vertex.position.x);
    float smoothedY = CatmullClark.AveragePositionFeature(
        valence,
        averageFacePoint.y,
        averageEdgeMidPoint.y,
        vertex.position.y);
    float smoothedZ = CatmullClark.AveragePositionFeature(
        valence,
        averageFacePoint.z,
        averageEdgeMidPoint.z,
        vertex.position.z);

    return new Vector3(
        smoothedX, smoothedY, smoothedZ);
  }

  public virtual void FindAndCacheAllUpwardRelations(){
    // Indices must be assigned before the cache arrays are sized and indexed with them.
    originalMesh.GiveIndicesToEdges();
    originalMesh.GiveIndicesToVertices();

    facesThatContainEdge = new List <
    QuadMeshFace >[originalMesh.edges.Length];
    facesThatContainVertex = new List <
    QuadMeshFace >[originalMesh.vertices.Length];
    edgesThatContainVertex = new List <
    QuadMeshEdge >[originalMesh.edges.Length];

    foreach (QuadMeshFace face in originalMesh.faces){
      foreach (QuadMeshEdge edge in face.edges){
        // Lists are created lazily. An edge or vertex in no face keeps a null entry.
        if (facesThatContainEdge[edge.index] == null){
          facesThatContainEdge[edge.index] = new List<QuadMeshFace>();
        }
        facesThatContainEdge[edge.index].Add(face);

        if (facesThatContainVertex[edge.pointA.index] == null){
          facesThatContainVertex[edge.pointA.index] = new List<QuadMeshFace>();
        }
        // Each quad vertex appears in two of the face's edges. Without this check a face would be
        // counted twice and the valence would double.
        if (!facesThatContainVertex[edge.pointA.index].Contains(face)){
          facesThatContainVertex[edge.pointA.index].Add(face);
        }

        if (facesThatContainVertex[edge.pointB.index] == null){
          facesThatContainVertex[edge.pointB.index] = new List<QuadMeshFace>();
        }
        if (!facesThatContainVertex[edge.pointB.index].Contains(face)){
          facesThatContainVertex[edge.pointB.index].Add(face);
        }


        if (edgesThatContainVertex[edge.pointA.index] == null){
          edgesThatContainVertex[edge.pointA.index] = new List<QuadMeshEdge>();
        }
        // An interior edge is visited once per adjacent face. This check keeps it listed once.
        if (!edgesThatContainVertex[edge.pointA.index].Contains(edge)){
          edgesThatContainVertex[edge.pointA.index].Add(edge);
        }

        if (edgesThatContainVertex[edge.pointB.index] == null){
          edgesThatContainVertex[edge.pointB.index] = new List<QuadMeshEdge>();
        }
        if (!edgesThatContainVertex[edge.pointB.index].Contains(edge)){
          edgesThatContainVertex[edge.pointB.index].Add(edge);
        }
      } // foreach edge
    } // foreach face
  } // End of FindAndCacheAllUpwardRelations

  /// <summary>
  /// Interior edge: the average of both endpoints and the first two adjacent face centres. Boundary
  /// edge: the plain midpoint. The UV is always the average of the endpoint UVs only.
  /// </summary>
  public virtual EdgePoint CalculateEdgePointForEdge(QuadMeshEdge edge){
    QuadMeshFace[] faces = CollectFacesThatContainEdge(edge);

    Vector3[] allCoordinates = null;
    // With more than two adjacent faces, only faces[0] and faces[1] are used.
    if (faces.Length > 1){
      allCoordinates = new Vector3[]
      {
        edge.pointA.position,
          edge.pointB.position,
          faces[0].CalculateCenter(),
          faces[1].CalculateCenter()
      };
    } else {
      // on the outside edges there have to be only two
      // values since there can be no third vertex there
      allCoordinates = new Vector3[]{
        edge.pointA.position,
          edge.pointB.position
      };
    }

    Vector2 averageUV = QuadMesh.AverageVector2Positions(
        new Vector2[]{edge.pointA.uv, edge.pointB.uv});

    Vector3 averagePosition = QuadMesh.AverageVector3Positions(
        allCoordinates);

    QuadMeshVertex pointOnEdge =
        FindOrCreateVertexWithPositionAndUV(averagePosition, averageUV);

    return new EdgePoint(pointOnEdge, edge);
  }

  public virtual Vector3[] CollectFacePointPositionsAroundVertex(QuadMeshVertex vertex){
    List < Vector3 > positions = new List < Vector3 >();

    if (useCaching){
      foreach (QuadMeshFace face in facesThatContainVertex[vertex.index]){
        positions.Add(face.CalculateCenter());
      }
    } else {
      // Without the cache this scans every face for each vertex.
      foreach (QuadMeshFace face in originalMesh.faces){
        if (ArrayUtils.Contains(face.vertices, vertex)){
          positions.Add(face.CalculateCenter());
        }
      }
    }

    return positions.ToArray();
  }

  /// <summary>
  /// Uses all incident edge midpoints when the edge count equals the face valence, as at an
  /// interior quad vertex. Otherwise it uses only boundary edge midpoints. For example, a boundary
  /// vertex with 2 faces has 3 edges, so only its 2 boundary midpoints are averaged.
  /// </summary>
  public virtual Vector3[] CollectEdgeMidPointsAroundVertex(QuadMeshVertex vertex){
    // origins would still be useful for debugging
    Vector3 positionOrigin = new Vector3();
    List < Vector3 > positionsBoundaries = new List < Vector3 >();
    List < Vector3 > positionsWhole = new List < Vector3 >();

    if (useCaching){
      foreach (QuadMeshEdge edge in edgesThatContainVertex[vertex.index]){
        positionOrigin = edge.CalculateMidPoint();
        positionsWhole.Add(positionOrigin);
        if (CollectFacesThatContainEdge(edge).Length == 1){
          positionsBoundaries.Add(positionOrigin);
        }
      }
    } else {
      foreach (QuadMeshEdge edge in originalMesh.edges){
        // it would be better if all vertices would have their neighbours
        // correctly established
        if (ArrayUtils.Contains(
              new QuadMeshVertex[]{
                edge.pointA, edge.pointB
              }, vertex)){
          positionsWhole.Add(edge.CalculateMidPoint());
          if (CollectFacesThatContainEdge(edge).Length == 1){
            positionsBoundaries.Add(edge.CalculateMidPoint());
          }
        }
      }
    }

    // When only boundary midpoints are returned, valence 2 or less makes AveragePositionFeature
    // return (boundary average + vertex) / 2.
    if (positionsWhole.Count == CalculateValenceForVertex(vertex))
      return positionsWhole.ToArray();

    return positionsBoundaries.ToArray();
  }

  public virtual QuadMeshFace[] CollectFacesThatContainEdge(
      QuadMeshEdge edge){
    if (useCaching)
      return facesThatContainEdge[edge.index].ToArray();

    List < QuadMeshFace > faces = new List < QuadMeshFace >();
    foreach (QuadMeshFace face in originalMesh.faces){
      foreach (QuadMeshEdge edgeInFace in face.edges){
        if (edge == edgeInFace){
          faces.Add(face);
          break;
        }
      }
    }
    return faces.ToArray();
  }

  /// <summary>
  /// Valence here is the number of faces containing the vertex, not the number of edges.
  /// </summary>
  public virtual int CalculateValenceForVertex(QuadMeshVertex vertex){
    if (useCaching)
      return facesThatContainVertex[vertex.index].Count;

    int i = 0;
    foreach (QuadMeshFace face in originalMesh.faces){
      if (ArrayUtils.Contains(face.vertices, vertex)){
        i++;
      }
    }
    return i;
  }

  public virtual QuadMeshVertex FindOrCreateVertexWithPositionAndUV(
      Vector3 position,
      Vector2 uv){
    QuadMeshVertex vertex = null;
    bool foundFlag = false;

    // Optimize it with a hash lookup table
    // This adds quite a speed boost, no more linear inspection
    if (verticesByPosition.ContainsKey(position)){
      vertex = verticesByPosition[position];
      foundFlag = true;
    }

    // The UV is set only when the vertex is created. A later request for the same position with a
    // different UV gets the first UV.
    if (!foundFlag){
      vertex = new QuadMeshVertex(position);
      vertex.uv = uv;
      subdivisionResultVertices.Add(vertex);
      verticesByPosition[position] = vertex;
    }

    return vertex;
  }

  /// <summary>
  /// Edges are treated as undirected: (A,B) and (B,A) resolve to the same edge object.
  /// </summary>
  public virtual QuadMeshEdge FindOrCreateEdgeWithVertices(
      QuadMeshVertex pointA,
      QuadMeshVertex pointB){
    QuadMeshEdge edge = null;
    bool foundFlag = false;

    // table lookup - a single memory access is much faster
    // than serveral thousand lookup iterations
    if (edgesByPointAPosition.ContainsKey(pointA)){
      foreach (QuadMeshEdge currentEdge in edgesByPointAPosition[pointA]){
        if (currentEdge.pointB == pointB){
          edge = currentEdge;
          foundFlag = true;
          break;
        }
      }
    }
    // Finds an edge that was created in the opposite direction and stored under the other vertex.
    if (!foundFlag && edgesByPointAPosition.ContainsKey(pointB)){
      foreach (QuadMeshEdge currentEdge in edgesByPointAPosition[pointB]){
        if (currentEdge.pointB == pointA){
          edge = currentEdge;
          foundFlag = true;
          break;
        }
      }
    }

    if (!foundFlag){
      edge = new QuadMeshEdge(pointA, pointB);
      subdivisionResultEdges.Add(edge);

      // Update the edgesByPointAPosition table (for faster lookups)
      if (!edgesByPointAPosition.ContainsKey(pointA)){
        edgesByPointAPosition[pointA] = new List < QuadMeshEdge >();
      }
      edgesByPointAPosition[pointA].Add(edge);
      // It is unneccesary to add the flipped version to the table, as we
      // look up each edge in both directions, so we will still find the
      // flipped version in pointBs list
    }

    return edge;
  }
}
