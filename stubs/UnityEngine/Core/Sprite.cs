// Stand-in for UnityEngine.Sprite (Unity engine, not available here): a named image asset; nothing is drawn.
namespace UnityEngine {
	public sealed partial class Sprite : Object { }
}
