// Stand-in for UnityEngine.Collider (Unity engine, not available here): a collider is a set of triangles in world
// space (its outward faces), which Physics' ray and sphere casts test for real. No simulation runs.
using System.Collections.Generic;

namespace UnityEngine {
	public partial class Collider : Component {
		public bool enabled = true;

		// The collider's faces in world space, three corners a triangle, wound so that Cross(b - a, c - a) points out
		// (none for a plain Collider, which the Player's fixtures use as a mere hover target).
		internal virtual void CollectWorldTriangles(List<Vector3> corners) { }

		/// <summary>
		/// Unlike Unity, a disabled collider still gives its full box.
		/// </summary>
		public Bounds bounds {
			get {
				var corners = new List<Vector3>();
				CollectWorldTriangles(corners);
				if (corners.Count == 0) return new Bounds(transform.position, Vector3.zero);
				var b = new Bounds(corners[0], Vector3.zero);
				foreach (Vector3 c in corners) b.Encapsulate(c);
				return b;
			}
		}
	}
}
