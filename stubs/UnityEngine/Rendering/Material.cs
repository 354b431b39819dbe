// Stand-in for UnityEngine.Material (Unity engine, not available here): a shader and a colour, kept; nothing is drawn.
namespace UnityEngine {
	public partial class Material : Object {
		public Shader shader;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; name = source.name; }
	}
}
