// Stand-in for UnityEngine.Shader (Unity engine, not available here): a shader found by name; nothing is drawn.
namespace UnityEngine {
	public partial class Shader : Object {
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
}
