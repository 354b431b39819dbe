/*
 * Holds an editable mesh made only of quads, stored as vertex, edge and face objects that share
 * references: each face is a loop of four edges, and each edge points at vertex objects from the
 * vertices array. Move, scale, pivot, mirror and extrude change these shared objects in place, so
 * a change to one vertex shows in every edge and face that uses it. Static factories build
 * starting shapes. Clone copies the whole graph and keeps the sharing. Build runs optional
 * subdivision rounds and then flattens the result into a Unity Mesh with quad topology.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class QuadMesh {

	/// <summary>
	/// Vertex objects are shared by reference with the edges and faces. Build and
	/// GiveIndicesToVertices write per-vertex indices into them.
	/// </summary>
	public QuadMeshVertex[] vertices;
	public QuadMeshEdge[] edges;
	public QuadMeshFace[] faces;
	public string name;

	/// <summary>
	/// Unity leaves this out of serialization, so it is null after deserialization. Among the
	/// methods here, only Clone reads it, and it copies each submesh deeply when the array is set.
	/// </summary>
	[System.NonSerialized]
	public QuadMesh[] submeshes;

	public QuadMesh(QuadMeshVertex[] vertices) {
		// Edges and faces start as empty arrays, so a mesh built from vertices alone has no faces
		// until the caller assigns them, as every factory below does.
		this.vertices = new QuadMeshVertex[0]; edges = new QuadMeshEdge[0]; faces = new QuadMeshFace[0];
		this.vertices = vertices;
	}

	/// <summary>
	/// Returns the plain average of all vertex positions, for example (0,0,0) and (2,0,0) give
	/// (1,0,0). An empty vertex array returns the zero vector, because the averaging loop never
	/// runs.
	/// </summary>
	virtual public Vector3 CalculateCenter() {
		Vector3[] positions = new Vector3[vertices.Length];
		int index = 0;
		foreach (QuadMeshVertex vertex in vertices) {
			positions[index] = vertex.position;
			index++;
		}
		return AverageVector3Positions(positions);
	}
	virtual public void Move (Vector3 delta) {
		foreach (QuadMeshVertex vertex in vertices) {
			vertex.position += delta;
		}
	}
	/// <summary>
	/// Moves the mesh so the pivot sits at the origin, rotates every vertex by the rotation that
	/// turns +Z into the given normal, then moves it back. Without the two moves, the rotation
	/// would happen around the world origin instead of the pivot.
	/// </summary>
	virtual public void PivotAroundPointUsingNormal (Vector3 pivot, Vector3 normal) {
		Move(-pivot);
		Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, normal);// calculate rotation
		foreach (QuadMeshVertex vertex in vertices) {
			vertex.position = rotation * vertex.position;// rotate all vertices using rotation
		}
		Move(pivot);
	}
	/// <summary>
	/// Duplicates the face's four corners at the same positions and UVs, adds a ring of four edges
	/// between the copies and four edges joining each corner to its copy, then replaces the face
	/// with four side quads plus a cap quad. The new vertices coincide with the old ones, so the
	/// extrusion has zero depth until the returned cap's vertices are moved. Returns the cap first,
	/// then the four sides.
	/// </summary>
	virtual public QuadMeshFace[] ExtrudeFromFaceAndReturnAllNewFaces (QuadMeshFace face) {

		// // // // // // adding vertices

		QuadMeshVertex vertexOne = face.vertices[3], vertexTwo = face.vertices[0], vertexThree = face.vertices[1], vertexFour = face.vertices[2];
		// Each copy keeps its original's UV, so texture coordinates carry over to the cap without
		// any recalculation.
		QuadMeshVertex addedVertexOne = new QuadMeshVertex(vertexOne.position), addedVertexTwo = new QuadMeshVertex(vertexTwo.position), addedVertexThree = new QuadMeshVertex(vertexThree.position), addedVertexFour = new QuadMeshVertex(vertexFour.position);
		addedVertexOne.uv = vertexOne.uv; addedVertexTwo.uv = vertexTwo.uv; addedVertexThree.uv = vertexThree.uv; addedVertexFour.uv = vertexFour.uv;

		var allMyVertices = vertices.ToList(); allMyVertices.Add(addedVertexOne); allMyVertices.Add(addedVertexTwo); allMyVertices.Add(addedVertexThree); allMyVertices.Add(addedVertexFour);
		vertices = allMyVertices.ToArray();
		
		// existing edges of the face
		QuadMeshEdge oldEdgeOne = FindEdgeForVertices(vertexOne, vertexTwo), oldEdgeTwo = FindEdgeForVertices(vertexTwo, vertexThree), oldEdgeThree = FindEdgeForVertices(vertexThree, vertexFour), oldEdgeFour = FindEdgeForVertices(vertexFour, vertexOne);

		// new edges
		QuadMeshEdge newEdgeOne = new QuadMeshEdge(addedVertexOne, addedVertexTwo), newEdgeTwo = new QuadMeshEdge(addedVertexTwo, addedVertexThree), newEdgeThree = new QuadMeshEdge(addedVertexThree, addedVertexFour), newEdgeFour = new QuadMeshEdge(addedVertexFour, addedVertexOne);

		// These four edges join each original corner to its copy, and each one is shared by two
		// adjacent side faces.
		QuadMeshEdge newStraightEdgeOne = new QuadMeshEdge(vertexOne, addedVertexOne), newStraightEdgeTwo = new QuadMeshEdge(vertexTwo, addedVertexTwo), newStraightEdgeThree = new QuadMeshEdge(vertexThree, addedVertexThree), newStraightEdgeFour = new QuadMeshEdge(vertexFour, addedVertexFour);

		var allMyEdges = edges.ToList(); allMyEdges.Add(newEdgeOne); allMyEdges.Add(newEdgeTwo); allMyEdges.Add(newEdgeThree); allMyEdges.Add(newEdgeFour); allMyEdges.Add(newStraightEdgeOne); allMyEdges.Add(newStraightEdgeTwo); allMyEdges.Add(newStraightEdgeThree); allMyEdges.Add(newStraightEdgeFour);

		// assign all edges to the meshes
		edges = allMyEdges.ToArray();

		
		// The cap uses only the copied vertices, and its edges follow the same corner order as the
		// original face.
		var newFaceMiddle = new QuadMeshFace(new QuadMeshEdge[]{newEdgeOne, newEdgeTwo, newEdgeThree, newEdgeFour});

		// faces to add to this mesh, old face is removed before they are added
		var newFaceOne = new QuadMeshFace(new QuadMeshEdge[]{newStraightEdgeTwo, newEdgeOne, newStraightEdgeOne, oldEdgeOne});
		// Each side face closes a loop of old corner, copy, copy and old corner. For example, face
		// one runs from vertex two to its copy, across to the copy of vertex one, down to vertex
		// one, and back along the old edge.
		var newFaceTwo = new QuadMeshFace(new QuadMeshEdge[]{newStraightEdgeThree, newEdgeTwo, newStraightEdgeTwo, oldEdgeTwo});
		var newFaceThree = new QuadMeshFace(new QuadMeshEdge[]{newStraightEdgeFour, newEdgeThree, newStraightEdgeThree, oldEdgeThree});
		var newFaceFour = new QuadMeshFace(new QuadMeshEdge[]{newStraightEdgeOne, newEdgeFour, newStraightEdgeFour, oldEdgeFour});

		// Removing the face before the five new faces are appended leaves the face count four
		// higher than before.
		RemoveFace(face);

		var allMyfaces = faces.ToList(); allMyfaces.Add(newFaceOne); allMyfaces.Add(newFaceTwo); allMyfaces.Add(newFaceThree); allMyfaces.Add(newFaceFour); allMyfaces.Add(newFaceMiddle);
		faces = allMyfaces.ToArray();

		return new QuadMeshFace[]{newFaceMiddle, newFaceOne, newFaceTwo, newFaceThree, newFaceFour};
	}
	/// <summary>
	/// Scales each vertex's offset from the mesh center on each axis separately. For example, a
	/// vertex at center+(1,2,0) with factor (2,1,1) moves to center+(2,2,0).
	/// </summary>
	virtual public void Scale(Vector3 factor) {
		var center = CalculateCenter();
		foreach (QuadMeshVertex vertex in vertices) {
			var p = vertex.position;
			var vector = p - center;
			vertex.position = center + new Vector3(vector.x * factor.x, vector.y * factor.y, vector.z * factor.z);
		}
	}
	/// <summary>
	/// Runs the full extrusion and keeps only the cap face, which is the first entry of the
	/// returned array.
	/// </summary>
	virtual public QuadMeshFace ExtrudeFromFace(QuadMeshFace face) {
		var allNewFaces = ExtrudeFromFaceAndReturnAllNewFaces(face);
		return allNewFaces[0];
	}
	/// <summary>
	/// Linear scan that accepts either endpoint order and returns the first match, or null when no
	/// edge joins the two vertices. ExtrudeFromFaceAndReturnAllNewFaces relies on this to reuse the
	/// face's existing edges.
	/// </summary>
	virtual public QuadMeshEdge FindEdgeForVertices (QuadMeshVertex vertexA, QuadMeshVertex vertexB) {
		foreach (QuadMeshEdge edge in edges) {
			if (edge.pointA == vertexA && edge.pointB == vertexB || edge.pointA == vertexB && edge.pointB == vertexA) {
				return edge;
			}
		}
		return null;
	}
	/// <summary>
	/// Builds an array one shorter than the current one and copies every other face into it. The
	/// face must be present exactly once: if it is absent, the copy overruns the array and throws,
	/// and if it appears twice, the last slot stays null.
	/// </summary>
	virtual public void RemoveFace (QuadMeshFace faceToRemove) {
		var newFaces = new QuadMeshFace[faces.Length - 1];
		int index = 0;
		foreach (QuadMeshFace face in faces) {
			if (face != faceToRemove) {
				newFaces[index] = face;
				index++;
			}
		}
		faces = newFaces;
	}
	/// <summary>
	/// Hands this mesh to a CatmullClarkSubdivider, sets the given mesh as its originalMesh, and
	/// returns the result of Run. In Build's loop, the constructor therefore always receives this
	/// mesh, while originalMesh receives the result of the previous round.
	/// </summary>
	virtual public QuadMesh CreateSubdividedMeshForMesh (QuadMesh quadMesh) {
		var subdivider = new CatmullClarkSubdivider(this);
		subdivider.originalMesh = quadMesh;
		return subdivider.Run();
	}
	/// <summary>
	/// Numbers edges by their current array position. Operations that rebuild the array, such as
	/// extrusion, make these numbers stale until this runs again.
	/// </summary>
	virtual public void GiveIndicesToEdges() {
		var index = 0;
		foreach (var edge in edges) {
			edge.index = index;
			index++;
		}
	}
	virtual public void GiveIndicesToVertices() {
		var index = 0;
		foreach (var vertex in vertices) {
			vertex.index = index;
			index++;
		}
	}
	/// <summary>
	/// With zero or negative rounds, the mesh is flattened as it is. Each vertex records its array
	/// position in indexAtLastBuild, and every face then emits its four vertices through that
	/// field. This only works when the face vertices are the same objects as the listed vertices,
	/// and it produces the four indices per face that MeshTopology.Quads expects.
	/// </summary>
	virtual public Mesh Build (int subdivisionRounds) {
		var subdivisions = this;
		for (int i = 0; i < subdivisionRounds; i++) {
			subdivisions = CreateSubdividedMeshForMesh(subdivisions);
		}

		var result = new Mesh();
		result.name = "Generated mesh";
		Vector3[] vertices = new Vector3[subdivisions.vertices.Length];
		Vector2[] uvData = new Vector2[subdivisions.vertices.Length];
		int index = 0;
		foreach (QuadMeshVertex vertex in subdivisions.vertices) {
			vertex.indexAtLastBuild = index;
			vertices[index] = vertex.position;
			uvData[index] = vertex.uv;
			index ++;
		}
		result.vertices = vertices;
		// The UV array is as long as the vertex array, so it is assigned whenever the mesh has at
		// least one vertex.
		if (uvData.Length > 0) {
			result.uv = uvData;
		}
		List<int> vertexIndexes = new List<int>();
		foreach (QuadMeshFace face in subdivisions.faces) {
			foreach (QuadMeshVertex vertex in face.vertices) {
				vertexIndexes.Add(vertex.indexAtLastBuild);
			}
		}
		var vertexArray = vertexIndexes.ToArray();

		result.SetIndices(vertexArray, MeshTopology.Quads, 0);

		// Normals are computed only after the indices are set, because Unity derives them from the
		// topology.
		result.RecalculateNormals();
		return result;
	}
	/// <summary>
	/// Adds each component already multiplied by 1/n instead of dividing a sum at the end. For
	/// example, (1,0,0) and (3,0,0) give 0.5 and 1.5, which add up to (2,0,0). An empty array
	/// returns the zero vector, because the loop never runs.
	/// </summary>
	public static Vector3 AverageVector3Positions (Vector3[] positions) {
		var intensity = (1.0f / positions.Length);
		float newX = 0, newY = 0, newZ = 0;
		foreach (Vector3 position in positions) {
			newX += intensity * position.x;
			newY += intensity * position.y;
			newZ += intensity * position.z;
		}
		return new Vector3 (newX, newY, newZ);
	}
	public static Vector2 AverageVector2Positions (Vector2[] positions) {
		var intensity = (1.0f / positions.Length);
		float newX = 0, newY = 0;
		foreach (Vector2 position in positions) {
			newX += intensity * position.x;
			newY += intensity * position.y;
		}
			
		return new Vector2 (newX, newY);
	}
	/// <summary>
	/// Reflects across the plane x = center.x and returns 2 times center.x, so other meshes can be
	/// mirrored across the same plane with MirrorOnXAxisAroundCenter. Submeshes are not mirrored
	/// here.
	/// </summary>
	virtual public float MirrorOnXAxis () {
		var center = CalculateCenter();
		var doubleCenter = 2 * center.x;
		MirrorOnXAxisAroundCenter(doubleCenter);

		return doubleCenter;
	}
	/// <summary>
	/// Uses x' = doubleCenter - x. For example, with a center of 1 the value passed in is 2, so x =
	/// 3 becomes -1. A reflection reverses the winding of every face, so each face's edge order is
	/// reversed and its vertices and face data are rebuilt from the new order.
	/// </summary>
	virtual public void MirrorOnXAxisAroundCenter (float doubleCenter) {
		foreach (var vertex in vertices) {
			vertex.position.x = doubleCenter - vertex.position.x;
		}

		foreach (var face in faces) {
			var edgeOne = face.edges[0];
			var edgeTwo = face.edges[1];
			var edgeThree = face.edges[2];
			var edgeFour = face.edges[3];
			face.edges = new QuadMeshEdge[]{edgeFour, edgeThree, edgeTwo, edgeOne};
			face.UpdateVertices();
			face.UpdateFaceInfo();
		}
	}
	/// <summary>
	/// Same reflection as on X, but across z = center.z, and the value is not returned. Face edge
	/// order is reversed for the same reason.
	/// </summary>
	virtual public void MirrorOnZAxis () {
		var center = CalculateCenter();
		var doubleCenter = 2 * center.z;
		foreach (var vertex in vertices) {
			vertex.position.z = doubleCenter - vertex.position.z;
		}

		foreach (var face in faces) {
			var edgeOne = face.edges[0];
			var edgeTwo = face.edges[1];
			var edgeThree = face.edges[2];
			var edgeFour = face.edges[3];
			face.edges = new QuadMeshEdge[]{edgeFour, edgeThree, edgeTwo, edgeOne};
			face.UpdateVertices();
			face.UpdateFaceInfo();
		}
	}
	/// <summary>
	/// Starts from the origin, so only a face center with y above 0 can be chosen, and ties keep
	/// the earlier face. If no face center is above 0, or there are no faces, the zero vector is
	/// returned.
	/// </summary>
	virtual public Vector3 FindHighestFaceCenter () {
		Vector3 highest = new Vector3();
		foreach (var face in faces) {
			var center = face.CalculateCenter();
			if (center.y > highest.y) {
				highest = center;
			}
		}
		return highest;
	}

	virtual public Vector3 CalculateBoxSize () {
		return CalculateBoxSizeForVertexList(vertices);
	}

	/// <summary>
	/// The dictionaries map each original vertex and edge to its copy, so a vertex or edge shared
	/// by several edges or faces stays shared in the clone instead of being duplicated. A face edge
	/// that is missing from the edges array makes the lookup throw. The name is not copied.
	/// </summary>
	virtual public QuadMesh Clone () {
		var vertices = new QuadMeshVertex[this.vertices.Length];
		var edges = new QuadMeshEdge[this.edges.Length];
		var faces = new QuadMeshFace[this.faces.Length];

		var cloneByVertex = new Dictionary<QuadMeshVertex, QuadMeshVertex>();
		var cloneByEdge = new Dictionary<QuadMeshEdge, QuadMeshEdge>();

		int index = 0;

		index = 0;
		foreach (var vertex in this.vertices) {
			cloneByVertex[vertex] = vertex.Clone();
			vertices[index] = cloneByVertex[vertex];
			index++;
		}

		index = 0;
		foreach (var edge in this.edges) {
			cloneByEdge[edge] = new QuadMeshEdge(cloneByVertex[edge.pointA], cloneByVertex[edge.pointB]);
			edges[index] = cloneByEdge[edge];
			index++;
		}

		index = 0;
		QuadMeshEdge edgeOne = null, edgeTwo = null, edgeThree = null, edgeFour = null;
		foreach (var face in this.faces) {
			edgeOne = cloneByEdge[face.edges[0]]; edgeTwo = cloneByEdge[face.edges[1]]; edgeThree = cloneByEdge[face.edges[2]]; edgeFour = cloneByEdge[face.edges[3]];
			faces[index] = new QuadMeshFace(new QuadMeshEdge[]{edgeOne, edgeTwo, edgeThree, edgeFour});
			index++;
		}

		var result = new QuadMesh(vertices);
		result.edges = edges;
		result.faces = faces;

		// Submeshes are cloned recursively, so the copy shares no vertex objects with the
		// original's submeshes.
		if (submeshes != null) {
			result.submeshes = new QuadMesh[submeshes.Length];
			index = 0;
			foreach (var submesh in submeshes) {
				result.submeshes[index] = submesh.Clone();
				index ++;
			}
		}

		return result;
	}
	/// <summary>
	/// Needs at least one option. Because the comparison is strict, the earliest option wins when
	/// two are equally close.
	/// </summary>
	public static Vector3 FindClosestPointForPoint (Vector3 subject, Vector3[] options) {
		var result = options[0];
		var current = Vector3.Distance(subject, options[0]);
		var shortest = current;

		foreach (var option in options) {
			current = Vector3.Distance(subject, option);
			if (current < shortest) {
				shortest = current;
				result = option;
			}
		}

		return result;
	}
	/// <summary>
	/// Unity's Quaternion.Euler takes degrees. For example, point (1,0,0), pivot (0,0,0) and angles
	/// (0,90,0) give about (0,0,-1).
	/// </summary>
	public static Vector3 RotatePointAroundPivot (Vector3 point, Vector3 pivot, Vector3 angles) {
	    var direction = point - pivot;		// get point direction relative to pivot
	    direction = Quaternion.Euler(angles) * direction;	// rotate it
	    point = direction + pivot;		// calculate rotated point
	    return point;		// return it
	}
	/// <summary>
	/// Needs at least three vertices, since the starting values are read from entries 0 to 2.
	/// Returns the extent of the axis-aligned bounding box on each axis.
	/// </summary>
	public static Vector3 CalculateBoxSizeForVertexList (QuadMeshVertex[] vertexList) {
		var smallestXPosition = vertexList[0].position.x;
		var smallestYPosition = vertexList[1].position.y;
		var smallestZPosition = vertexList[2].position.z;

		var biggestXPosition = vertexList[0].position.x;
		var biggestYPosition = vertexList[1].position.y;
		var biggestZPosition = vertexList[2].position.z;

		foreach (var vertex in vertexList) {
			if (vertex.position.x < smallestXPosition) {
				smallestXPosition = vertex.position.x;
			}
			if (vertex.position.y < smallestYPosition) {
				smallestYPosition = vertex.position.y;
			}
			if (vertex.position.z < smallestZPosition) {
				smallestZPosition = vertex.position.z;
			}

			if (vertex.position.x > biggestXPosition) {
				biggestXPosition = vertex.position.x;
			}
			if (vertex.position.y > biggestYPosition) {
				biggestYPosition = vertex.position.y;
			}
			if (vertex.position.z > biggestZPosition) {
				biggestZPosition = vertex.position.z;
			}
		}
		
		var xLength = biggestXPosition - smallestXPosition;
		var yLength = biggestYPosition - smallestYPosition;
		var zLength = biggestZPosition - smallestZPosition;

		return new Vector3(xLength, yLength, zLength);
	}
	/// <summary>
	/// Builds an 8-vertex, 12-edge, 6-face box centered on the origin. The first four vertices form
	/// the bottom ring at -y/2, and the next four form the top ring at +y/2 in the same order.
	/// </summary>
	public static QuadMesh CreateCube (Vector3 size) {
		var vertexOne = new QuadMeshVertex(new Vector3(-size.x / 2, -size.y / 2, -size.z / 2));
		var vertexTwo = new QuadMeshVertex(new Vector3(size.x / 2, -size.y / 2, -size.z / 2));
		var vertexThree = new QuadMeshVertex(new Vector3(size.x / 2, -size.y / 2, size.z / 2));
		var vertexFour = new QuadMeshVertex(new Vector3(-size.x / 2, -size.y / 2, size.z / 2));

		var vertexFive = new QuadMeshVertex(new Vector3(-size.x / 2, size.y / 2, -size.z / 2));
		var vertexSix = new QuadMeshVertex(new Vector3(size.x / 2, size.y / 2, -size.z / 2));
		var vertexSeven = new QuadMeshVertex(new Vector3(size.x / 2, size.y / 2, size.z / 2));
		var vertexEight = new QuadMeshVertex(new Vector3(-size.x / 2, size.y / 2, size.z / 2));

		var result = new QuadMesh(new QuadMeshVertex[]{vertexOne, vertexTwo, vertexThree, vertexFour, vertexFive, vertexSix, vertexSeven, vertexEight});


		// edges lining the sides
		QuadMeshEdge edgeOne = new QuadMeshEdge(vertexOne, vertexTwo), edgeTwo = new QuadMeshEdge(vertexTwo, vertexThree), edgeThree = new QuadMeshEdge(vertexThree, vertexFour), edgeFour = new QuadMeshEdge(vertexFour, vertexOne);
		QuadMeshEdge edgeFive = new QuadMeshEdge(vertexFive, vertexSix), edgeSix = new QuadMeshEdge(vertexSix, vertexSeven), edgeSeven = new QuadMeshEdge(vertexSeven, vertexEight), edgeEight = new QuadMeshEdge(vertexEight, vertexFive);

		// edges coming out
		QuadMeshEdge edgeNine = new QuadMeshEdge(vertexOne, vertexFive), edgeTen = new QuadMeshEdge(vertexTwo, vertexSix), edgeEleven = new QuadMeshEdge(vertexThree, vertexSeven), edgeTwelve = new QuadMeshEdge(vertexFour, vertexEight);


		// The faces below take their edges from this list, so a face edge must also appear here
		// for FindEdgeForVertices and Clone to work.
		result.edges = new QuadMeshEdge[]{edgeOne, edgeTwo, edgeThree, edgeFour, edgeFive, edgeSix, edgeSeven, edgeEight, edgeNine, edgeTen, edgeEleven, edgeTwelve};

		result.faces = new QuadMeshFace[]{
			new QuadMeshFace(new QuadMeshEdge[]{edgeOne, edgeTwo, edgeThree, edgeFour}), // bottom
			new QuadMeshFace(new QuadMeshEdge[]{edgeNine, edgeFive, edgeTen, edgeOne}), // first side
			new QuadMeshFace(new QuadMeshEdge[]{edgeTen, edgeSix, edgeEleven, edgeTwo}),
			new QuadMeshFace(new QuadMeshEdge[]{edgeThree, edgeEleven, edgeSeven, edgeTwelve}),
			new QuadMeshFace(new QuadMeshEdge[]{edgeFour, edgeTwelve, edgeEight, edgeNine}),
			new QuadMeshFace(new QuadMeshEdge[]{edgeEight, edgeSeven, edgeSix, edgeFive}) // top
		};

		return result;
	}
	/// <summary>
	/// Builds a box whose sides are split into a grid. Vertices are keyed by integer lattice
	/// coordinates, and only points on the outer shell are kept. For example, subdivisions (2,2,2)
	/// give 27 lattice points minus 1 interior point, which is 26 vertices. The boundary test
	/// compares i with subdivisions.x exactly, so whole-number subdivision counts are expected.
	/// </summary>
	public static QuadMesh CreateCube (Vector3 size, Vector3 subdivisions) {

		var splitValues = new Vector3(size.x / subdivisions.x, size.y / subdivisions.y, size.z / subdivisions.z);
		var vertices = new Dictionary<Vector3, QuadMeshVertex>();

		for (int i = 0; i <= subdivisions.x; i++) {
			for (int j = 0; j <= subdivisions.y; j++) {
				for (int k = 0; k <= subdivisions.z; k++) {
					// only on the outside for vertices
					if (i == 0 || j == 0 || k == 0 || i == subdivisions.x || j == subdivisions.y || k == subdivisions.z) {
						// Lattice point (i,j,k) becomes position (i·size.x/sub.x, …), so the box
						// spans 0 to size before the final move.
						vertices[new Vector3(i,j,k)] = new QuadMeshVertex(new Vector3(i * splitValues.x, j * splitValues.y, k * splitValues.z));
					}
				}
			}
		}

		// Array keys compare by reference, so entries in this dictionary can't be found by lookup.
		// CreateFaceFromVerticesAtLocations scans them instead.
		var edges = new Dictionary<Vector3[], QuadMeshEdge>();
		Vector3 middleVertex;
		Vector3 endVertex;

		for (int i = 0; i <= subdivisions.x; i++) {
			for (int j = 0; j <= subdivisions.y; j++) {
				for (int k = 0; k <= subdivisions.z; k++) {
					middleVertex = new Vector3(i,j,k);
					// Interior lattice points have no vertex, so no edges start from them.
					if (!vertices.ContainsKey(middleVertex)) {
						continue;
					}
					// x axis
					endVertex = new Vector3(i + 1, j, k);
					// An edge is added only when both lattice neighbours exist. Each pair is
					// visited once, from its lower end.
					if (vertices.ContainsKey(endVertex)) {
						edges[new Vector3[]{middleVertex, endVertex}] = new QuadMeshEdge(vertices[middleVertex], vertices[endVertex]);
					}

					// y axis
					endVertex = new Vector3(i, j + 1, k);
					if (vertices.ContainsKey(endVertex)) {
						edges[new Vector3[]{middleVertex, endVertex}] = new QuadMeshEdge(vertices[middleVertex], vertices[endVertex]);
					}
					
					// z axis
					endVertex = new Vector3(i, j, k + 1);
					if (vertices.ContainsKey(endVertex)) {
						edges[new Vector3[]{middleVertex, endVertex}] = new QuadMeshEdge(vertices[middleVertex], vertices[endVertex]);
					}
				}
			}
		}

		Vector3 cornerOne, cornerTwo, cornerThree, cornerFour;
		QuadMeshFace face;
		var faces = new List<QuadMeshFace>();

		// At each lattice point, three candidate quads are tried, one each parallel to the XY, XZ
		// and YZ planes. A face is kept only when all four of its edges exist.
		for (int i = 0; i <= subdivisions.x; i++) {
			for (int j = 0; j <= subdivisions.y; j++) {
				for (int k = 0; k <= subdivisions.z; k++) {
					cornerOne = new Vector3(i,j,k);
					cornerTwo = new Vector3(i + 1, j, k);
					cornerThree = new Vector3(i + 1, j + 1, k);
					cornerFour = new Vector3(i, j + 1, k);
					
					face = CreateFaceFromVerticesAtLocations(cornerOne, cornerTwo, cornerThree, cornerFour, edges);
					if (face != null) {
						faces.Add(face);
					}

					cornerOne = new Vector3(i,j,k);
					cornerTwo = new Vector3(i + 1, j, k);
					cornerThree = new Vector3(i + 1, j, k + 1);
					cornerFour = new Vector3(i, j, k + 1);
					
					face = CreateFaceFromVerticesAtLocations(cornerOne, cornerTwo, cornerThree, cornerFour, edges);
					if (face != null) {
						faces.Add(face);
					}

					cornerOne = new Vector3(i,j,k);
					cornerTwo = new Vector3(i, j + 1, k);
					cornerThree = new Vector3(i, j + 1, k + 1);
					cornerFour = new Vector3(i, j, k + 1);
					
					face = CreateFaceFromVerticesAtLocations(cornerOne, cornerTwo, cornerThree, cornerFour, edges);
					if (face != null) {
						faces.Add(face);
					}
				}
			}
		}

		var result = new QuadMesh(vertices.Values.ToArray());
		result.edges = edges.Values.ToArray();
		result.faces = faces.ToArray();

		// Shifts the box from the 0-to-size range to one centered on the origin. For example, size
		// 2 moves the span from 0..2 to -1..1.
		result.Move(new Vector3(size.x / -2, size.y / -2, size.z / -2));

		return result;
	}

	/// <summary>
	/// Looks for the four edges joining a to b, b to c, c to d and d to a, in either direction, and
	/// stops scanning once four are found. It returns null unless all four exist. The corner
	/// arguments are lattice coordinates, so a value of 0 means the lowest layer before centering.
	/// </summary>
	public static QuadMeshFace CreateFaceFromVerticesAtLocations (Vector3 a, Vector3 b, Vector3 c, Vector3 d, Dictionary<Vector3[], QuadMeshEdge> edges) {
		QuadMeshEdge edgeOne = null, edgeTwo = null, edgeThree = null, edgeFour = null;
		var edgesFound = 0;
		foreach (var entry in edges) {
			if ((entry.Key[0] == a && entry.Key[1] == b) || (entry.Key[0] == b && entry.Key[1] == a)) {
				edgeOne = entry.Value;
				edgesFound++;
			} else if ((entry.Key[0] == b && entry.Key[1] == c) || (entry.Key[0] == c && entry.Key[1] == b)) {
				edgeTwo = entry.Value;
				edgesFound++;
			} else if ((entry.Key[0] == c && entry.Key[1] == d) || (entry.Key[0] == d && entry.Key[1] == c)) {
				edgeThree = entry.Value;
				edgesFound++;
			} else if ((entry.Key[0] == d && entry.Key[1] == a) || (entry.Key[0] == a && entry.Key[1] == d)) {
				edgeFour = entry.Value;
				edgesFound++;
			}
			if (edgesFound == 4) {
				break;
			}
		}

		if (edgeOne != null && edgeTwo != null && edgeThree  != null && edgeFour != null) {
			var face = new QuadMeshFace(new QuadMeshEdge[]{edgeOne, edgeTwo, edgeThree, edgeFour});
			var normal = face.CalculateNormal();

			// The normal components are compared for exact equality. A face is flipped if its
			// normal is +X and it touches the x=0 layer, if its normal is -Y and it is not wholly
			// on y=0, or if its normal is +Z and it touches the z=0 layer.
			if (normal.x == 1) {// right
				if (a.x == 0 || b.x == 0 || c.x == 0 || d.x == 0) {
					face.Flip();
				}
			} else if (normal.y == -1) {// BOTTOM
				if (a.y != 0 || b.y != 0 || c.y != 0 || d.y != 0) {
					face.Flip();
				}
			} else if (normal.z == 1) { // BACK
				if (a.z == 0 || b.z == 0 || c.z == 0 || d.z == 0) {
					face.Flip();
				}
			}

			return face;
		}

		return null;
	}

	/// <summary>
	/// The square runs from -size to +size on X and Z, so its side is 2·size, and it lies flat at
	/// y=0 as one face.
	/// </summary>
	public static QuadMesh CreatePlane (int size) {
		var vertexOne = new QuadMeshVertex(new Vector3(-size, 0, -size));
		var vertexTwo = new QuadMeshVertex(new Vector3(size, 0, -size));
		var vertexThree = new QuadMeshVertex(new Vector3(size, 0, size));
		var vertexFour = new QuadMeshVertex(new Vector3(-size, 0, size));

		var result = new QuadMesh(new QuadMeshVertex[]{vertexOne, vertexTwo, vertexThree, vertexFour});
		result.edges = new QuadMeshEdge[]{new QuadMeshEdge(vertexOne, vertexFour), new QuadMeshEdge(vertexFour, vertexThree), new QuadMeshEdge(vertexThree, vertexTwo), new QuadMeshEdge(vertexTwo, vertexOne)};
		var face = new QuadMeshFace(result.edges);
		result.faces = new QuadMeshFace[]{face};

		return result;
	}

	/// <summary>
	/// Two quads share edgeTwo. The first lies in the y=0 plane, and the second drops to y=-size
	/// along that shared edge.
	/// </summary>
	public static QuadMesh CreateSimple3DObject (int size) {
		var vertexOne = new QuadMeshVertex(new Vector3(-size, 0, -size));
		var vertexTwo = new QuadMeshVertex(new Vector3(0, 0, -size));
		var vertexThree = new QuadMeshVertex(new Vector3(0, 0, 0));
		var vertexFour = new QuadMeshVertex(new Vector3(-size, 0, 0));

		var vertexFive = new QuadMeshVertex(new Vector3(0, -size, -size));
		var vertexSix = new QuadMeshVertex(new Vector3(-size, -size, 0));

		var result = new QuadMesh(new QuadMeshVertex[]{vertexOne, vertexTwo, vertexThree, vertexFour, vertexFive, vertexSix});

		QuadMeshEdge edgeOne = new QuadMeshEdge(vertexOne, vertexTwo), edgeTwo = new QuadMeshEdge(vertexTwo, vertexThree), edgeThree = new QuadMeshEdge(vertexThree, vertexFour), edgeFour = new QuadMeshEdge(vertexFour, vertexOne);
		QuadMeshEdge edgeFive = new QuadMeshEdge(vertexTwo, vertexFive), edgeSix = new QuadMeshEdge(vertexFive, vertexSix), edgeSeven = new QuadMeshEdge(vertexThree, vertexSix);
		result.edges = new QuadMeshEdge[]{edgeOne, edgeTwo, edgeThree, edgeFour, edgeFive, edgeSix, edgeSeven};

		var faceOne = new QuadMeshFace(new QuadMeshEdge[]{edgeFour, edgeThree, edgeTwo, edgeOne});
		var faceTwo = new QuadMeshFace(new QuadMeshEdge[]{edgeTwo, edgeSeven, edgeSix, edgeFive});

		result.faces = new QuadMeshFace[]{faceOne, faceTwo};


		return result;
	}

	/// <summary>
	/// A 3 by 3 grid of points on y=0 from -size to +size, forming four quads. Every quad meets at
	/// vertexThree at the origin, and neighbouring quads share the edges that run out from it.
	/// </summary>
	public static QuadMesh CreateBasicPlaneWithFourParts (int size) {

		var vertexOne = new QuadMeshVertex(new Vector3(-size, 0, -size));
		var vertexTwo = new QuadMeshVertex(new Vector3(0, 0, -size));
		var vertexThree = new QuadMeshVertex(new Vector3(0, 0, 0));
		var vertexFour = new QuadMeshVertex(new Vector3(-size, 0, 0));

		var vertexFive = new QuadMeshVertex(new Vector3(size, 0 , -size));
		var vertexSix = new QuadMeshVertex(new Vector3(size, 0, 0));
		var vertexSeven = new QuadMeshVertex(new Vector3(size, 0 , size));
		var vertexEight = new QuadMeshVertex(new Vector3(0, 0, size)); 
		var vertexNine = new QuadMeshVertex(new Vector3(-size, 0, size));

		var result = new QuadMesh(new QuadMeshVertex[]{vertexOne, vertexTwo, vertexThree, vertexFour, vertexFive, vertexSix, vertexSeven, vertexEight, vertexNine});

		QuadMeshEdge edgeOne = new QuadMeshEdge(vertexOne, vertexTwo), edgeTwo = new QuadMeshEdge(vertexTwo, vertexThree), edgeThree = new QuadMeshEdge(vertexThree, vertexFour), edgeFour = new QuadMeshEdge(vertexFour, vertexOne);
		QuadMeshEdge edgeFive = new QuadMeshEdge(vertexTwo, vertexFive), edgeSix = new QuadMeshEdge(vertexFive, vertexSix), edgeSeven = new QuadMeshEdge(vertexThree, vertexSix), edgeEight = new QuadMeshEdge(vertexSix, vertexSeven);
		QuadMeshEdge edgeNine = new QuadMeshEdge(vertexSeven, vertexEight), edgeTen = new QuadMeshEdge(vertexThree, vertexEight), edgeEleven = new QuadMeshEdge(vertexNine, vertexEight), edgeTwelve = new QuadMeshEdge(vertexFour, vertexNine);

		result.edges = new QuadMeshEdge[]{edgeOne, edgeTwo, edgeThree, edgeFour, edgeFive, edgeFive, edgeSix, edgeSeven, edgeEight, edgeNine, edgeTen, edgeEleven, edgeTwelve};

		// The quads cover, in order: x and z from -size to 0, x from 0 to size with z from -size
		// to 0, x and z from 0 to size, and x from -size to 0 with z from 0 to size.
		var faceOne = new QuadMeshFace(new QuadMeshEdge[]{edgeFour, edgeThree, edgeTwo, edgeOne});
		var faceTwo = new QuadMeshFace(new QuadMeshEdge[]{edgeTwo, edgeSeven, edgeSix, edgeFive});
		var faceThree = new QuadMeshFace(new QuadMeshEdge[]{edgeSeven, edgeTen, edgeNine, edgeEight});
		var faceFour = new QuadMeshFace(new QuadMeshEdge[]{edgeTwelve, edgeEleven, edgeTen, edgeThree});

		result.faces = new QuadMeshFace[]{faceOne, faceTwo, faceThree, faceFour};

		return result;
	}
}
