// Stand-in for UnityEngine.UI.Text's font settings (Unity engine, not available here): kept, nothing is drawn.
namespace UnityEngine.UI {
	public partial class Text {
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment = TextAnchor.UpperLeft;
	}
}
