// Stand-in for UnityEngine.TextAnchor (Unity engine, not available here): where a Text sits in its rectangle.
namespace UnityEngine {
	public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4 }
}
