// Stand-in for UnityEngine.SpriteRenderer and TextMesh (Unity engine, not available here): a sprite or a text in
// the 3D world, with its colour, kept; nothing is drawn.
namespace UnityEngine {
	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class TextMesh : Component {
		public string text = "";
		public int fontSize;
		public Color color = Color.white;
	}
}
