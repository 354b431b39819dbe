using UnityEngine;

// A line between two vertices of a QuadMesh, shared by the (at most two) faces on either side.
[System.Serializable]
public class QuadMeshEdge {

	public QuadMeshVertex pointA;
	public QuadMeshVertex pointB;
	public int index;

	public QuadMeshEdge(QuadMeshVertex pointA, QuadMeshVertex pointB) {
		this.pointA = pointA;
		this.pointB = pointB;
	}

	virtual public Vector3 CalculateMidPoint() {
		return (pointA.position + pointB.position) / 2;
	}
}
