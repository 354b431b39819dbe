// Stand-in for UnityEngine.Sprite (Unity engine, not available here), continued: a sprite made from a part of a
// texture (kept; nothing is drawn).
namespace UnityEngine {
	public sealed partial class Sprite {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
	}
}
