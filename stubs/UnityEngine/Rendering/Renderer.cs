// Stand-in for UnityEngine.Renderer and MeshRenderer (Unity engine, not available here): the material is kept
// (material and sharedMaterial are the same object here); nothing is drawn.
namespace UnityEngine {
	public partial class Renderer : Component {
		public Material sharedMaterial;
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public partial class MeshRenderer : Renderer { }
}
