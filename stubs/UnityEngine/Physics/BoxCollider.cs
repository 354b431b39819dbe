// Stand-in for UnityEngine.BoxCollider (Unity engine, not available here): a box given by centre and size in the
// object's local space. As in Unity, a box whose centre and size were never set fits its object's mesh
// (MeshFilter's or SkinnedMeshRenderer's, in local space); without one it is a unit cube.
using System.Collections.Generic;

namespace UnityEngine {
	public class BoxCollider : Collider {
		Vector3 boxCenter = Vector3.zero, boxSize = Vector3.one;
		bool sized;

		public Vector3 center { get { Fit(); return boxCenter; } set { Fit(); boxCenter = value; } }
		public Vector3 size { get { Fit(); return boxSize; } set { Fit(); boxSize = value; } }

		void Fit() {
			if (sized) return;
			Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh ?? GetComponent<SkinnedMeshRenderer>()?.sharedMesh;
			if (mesh == null) return;
			sized = true;
			boxCenter = mesh.bounds.center;
			boxSize = mesh.bounds.size;
		}

		// Each face: its outward axis and two axes u, v with Cross(u, v) = the outward axis.
		static readonly Vector3[][] faces = {
			new[] { Vector3.right, Vector3.up, Vector3.forward }, new[] { Vector3.left, Vector3.forward, Vector3.up },
			new[] { Vector3.up, Vector3.forward, Vector3.right }, new[] { Vector3.down, Vector3.right, Vector3.forward },
			new[] { Vector3.forward, Vector3.right, Vector3.up }, new[] { Vector3.back, Vector3.up, Vector3.right },
		};

		internal override void CollectWorldTriangles(List<Vector3> corners) {
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			Vector3 h = size * 0.5f, center = this.center;
			foreach (Vector3[] f in faces) {
				Vector3 n = Vector3.Scale(f[0], h), u = Vector3.Scale(f[1], h), v = Vector3.Scale(f[2], h);
				Vector3 p0 = toWorld.MultiplyPoint3x4(center + n - u - v), p1 = toWorld.MultiplyPoint3x4(center + n + u - v);
				Vector3 p2 = toWorld.MultiplyPoint3x4(center + n + u + v), p3 = toWorld.MultiplyPoint3x4(center + n - u + v);
				corners.Add(p0); corners.Add(p1); corners.Add(p2);
				corners.Add(p0); corners.Add(p2); corners.Add(p3);
			}
		}
	}
}
