using UnityEngine;
using System.Collections.Generic;

// A corner of a QuadMesh. Compared by identity: edges and faces share the same vertex objects.
[System.Serializable]
public class QuadMeshVertex {

	public Vector3 position;
	public Vector2 uv;
	public int index;
	public int indexAtLastBuild;

	// the vertices of a subdivided mesh that came from this one (filled when a Subdivider sets references)
	[System.NonSerialized]
	public List<QuadMeshVertex> verticesRelatedTo = new List<QuadMeshVertex>();

	public QuadMeshVertex(Vector3 position) {
		this.position = position;
	}

	virtual public QuadMeshVertex Clone() {
		var clone = new QuadMeshVertex(position);
		clone.uv = uv;
		return clone;
	}
}
