// Stand-in for UnityEngine.Font (Unity engine, not available here): a font asset loaded by Resources.Load from a
// .ttf/.otf file, whose content is not read (nothing is drawn).
namespace UnityEngine {
	public sealed class Font : Object {
		internal static Object ReadFile(string path) { return new Font(); }
	}
}
