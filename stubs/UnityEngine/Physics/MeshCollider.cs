// Stand-in for UnityEngine.MeshCollider (Unity engine, not available here): the triangles of its mesh (of all
// submeshes, quads split in two) in world space. As in Unity, a collider given no mesh takes its MeshFilter's.
using System.Collections.Generic;

namespace UnityEngine {
	public class MeshCollider : Collider {
		Mesh mesh;
		bool meshAssigned;

		public Mesh sharedMesh {
			get {
				if (!meshAssigned) { MeshFilter filter = GetComponent<MeshFilter>(); if (filter != null) mesh = filter.sharedMesh; }
				return mesh;
			}
			set { mesh = value; meshAssigned = true; }
		}

		internal override void CollectWorldTriangles(List<Vector3> corners) {
			Mesh m = sharedMesh;
			if (m == null) return;
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			Vector3[] v = m.vertices;
			for (int i = 0; i < v.Length; i++) v[i] = toWorld.MultiplyPoint3x4(v[i]);
			foreach (int index in m.triangles) corners.Add(v[index]);
		}
	}
}
