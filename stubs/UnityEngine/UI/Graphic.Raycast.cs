// Stand-in for UnityEngine.UI.Graphic.raycastTarget (Unity engine, not available here): whether the graphic
// catches the pointer; kept only (the Player's hover goes by name).
namespace UnityEngine.UI {
	public partial class Graphic {
		public bool raycastTarget = true;
	}
}
