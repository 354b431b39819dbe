// Stand-in for UnityEngine.Canvas (Unity engine, not available here): the root of a UI; its children's
// RectTransforms are laid out in it. Nothing is drawn.
namespace UnityEngine {
	[RequireComponent(typeof(RectTransform))]
	public sealed partial class Canvas : Behaviour {
		public float scaleFactor = 1f;
	}
}
