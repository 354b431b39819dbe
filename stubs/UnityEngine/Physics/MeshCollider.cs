// Stand-in for UnityEngine.MeshCollider (Unity engine, not available here): the mesh it is given is kept.
// (Issue 11 writes the full Physics stand-ins; this is only what the builders need until they land.)
namespace UnityEngine {
	public class MeshCollider : Collider {
		public Mesh sharedMesh;
	}
}
