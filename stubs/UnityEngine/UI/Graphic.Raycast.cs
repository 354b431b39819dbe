// Stand-in for UnityEngine.UI.Graphic.raycastTarget (Unity engine, not available here): whether the graphic
// catches the pointer; the Player's click at a screen point (Pointer.HoverUIAtPointer) skips a graphic that does not.
namespace UnityEngine.UI {
	public partial class Graphic {
		public bool raycastTarget = true;
	}
}
