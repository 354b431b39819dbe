using UnityEngine;

// A four-sided face of a QuadMesh, given by its four edges in order around the face.
// vertices[i] is the corner where edges[i] meets edges[(i + 1) % 4]; the normal follows the right-hand rule.
[System.Serializable]
public class QuadMeshFace {

	public QuadMeshEdge[] edges;
	public QuadMeshVertex[] vertices;
	public PointingAxis pointingAxis;

	public QuadMeshFace(QuadMeshEdge[] edges) {
		this.edges = edges;
		UpdateVertices();
		UpdateFaceInfo();
	}

	virtual public void UpdateVertices() {
		vertices = new QuadMeshVertex[edges.Length];
		for (int i = 0; i < edges.Length; i++) {
			var edge = edges[i];
			var next = edges[(i + 1) % edges.Length];
			if (edge.pointA == next.pointA || edge.pointA == next.pointB) {
				vertices[i] = edge.pointA;
			} else {
				vertices[i] = edge.pointB;
			}
		}
	}

	virtual public void UpdateFaceInfo() {
		var normal = CalculateNormal();
		float x = Mathf.Abs(normal.x), y = Mathf.Abs(normal.y), z = Mathf.Abs(normal.z);
		if (x >= y && x >= z) {
			pointingAxis = PointingAxis.X;
		} else if (y >= z) {
			pointingAxis = PointingAxis.Y;
		} else {
			pointingAxis = PointingAxis.Z;
		}
	}

	virtual public Vector3 CalculateCenter() {
		var positions = new Vector3[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			positions[i] = vertices[i].position;
		}
		return QuadMesh.AverageVector3Positions(positions);
	}

	virtual public Vector3 CalculateNormal() {
		var normal = Vector3.Cross(vertices[1].position - vertices[0].position, vertices[2].position - vertices[0].position);
		normal.Normalize();
		return normal;
	}

	virtual public float CalculateAverageEdgeLength() {
		float total = 0;
		foreach (var edge in edges) {
			total += Vector3.Distance(edge.pointA.position, edge.pointB.position);
		}
		return total / edges.Length;
	}

	virtual public Vector3 CalculateBoxSize() {
		return QuadMesh.CalculateBoxSizeForVertexList(vertices);
	}

	// the face point of a subdivision: a new vertex in the middle of the face, with the average uv
	virtual public QuadMeshVertex CreateCenterVertex() {
		var uvs = new Vector2[vertices.Length];
		for (int i = 0; i < vertices.Length; i++) {
			uvs[i] = vertices[i].uv;
		}
		var center = new QuadMeshVertex(CalculateCenter());
		center.uv = QuadMesh.AverageVector2Positions(uvs);
		return center;
	}

	virtual public void Move(Vector3 delta) {
		foreach (var vertex in vertices) {
			vertex.position += delta;
		}
	}

	// moves the face along its normal
	virtual public void MoveRelative(float distance) {
		Move(CalculateNormal() * distance);
	}

	// scales the face around its center
	virtual public void Scale(Vector3 factor) {
		var center = CalculateCenter();
		foreach (var vertex in vertices) {
			var p = vertex.position - center;
			vertex.position = center + new Vector3(p.x * factor.x, p.y * factor.y, p.z * factor.z);
		}
	}

	// turns the face around its center so that its normal (or currentNormal, when given) points along newNormal
	virtual public void RotateUsingNormal(Vector3 newNormal, Vector3? currentNormal = null) {
		var center = CalculateCenter();
		var rotation = Quaternion.FromToRotation(currentNormal ?? CalculateNormal(), newNormal);
		foreach (var vertex in vertices) {
			vertex.position = center + rotation * (vertex.position - center);
		}
		UpdateFaceInfo();
	}

	// makes the face a square in its own plane around its center, as wide as its shortest edge,
	// its sides along and across vertices[1] -> vertices[0]; each vertex keeps its corner
	virtual public void MakeSquare() {
		float side = float.MaxValue;
		foreach (var edge in edges) {
			side = Mathf.Min(side, Vector3.Distance(edge.pointA.position, edge.pointB.position));
		}
		var center = CalculateCenter();
		var along = (vertices[0].position - vertices[1].position).normalized;
		var across = Vector3.Cross(CalculateNormal(), along).normalized;
		foreach (var vertex in vertices) {
			var p = vertex.position - center;
			float signAlong = Vector3.Dot(p, along) >= 0 ? 1 : -1;
			float signAcross = Vector3.Dot(p, across) >= 0 ? 1 : -1;
			vertex.position = center + (signAlong * along + signAcross * across) * (side / 2);
		}
	}

	// reverses the order of the edges, which turns the normal around
	virtual public void Flip() {
		edges = new QuadMeshEdge[]{edges[3], edges[2], edges[1], edges[0]};
		UpdateVertices();
		UpdateFaceInfo();
	}

	// uvs for a face that will be extruded: u alternates around the face (so the sides are mirrored), v is 0
	virtual public void SetupUVsMirroredAround() {
		for (int i = 0; i < vertices.Length; i++) {
			vertices[i].uv = new Vector2(i % 2, 0);
		}
	}

	virtual public void FlipUVsVertically() {
		foreach (var vertex in vertices) {
			vertex.uv = new Vector2(vertex.uv.x, 1 - vertex.uv.y);
		}
	}
}
