// Stand-in for UnityEngine.RectTransform (Unity engine, not available here): anchors, pivot, anchoredPosition,
// sizeDelta and rect in the parent's rectangle, computed as Unity lays them out (no layout groups run here).
namespace UnityEngine {
	public sealed class RectTransform : Transform {
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 anchoredPosition;
		float z;

		Rect ParentRect() {
			var p = parentTransform as RectTransform;
			return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
		}
		Vector2 AnchorReference() {
			Rect pr = ParentRect();
			return new Vector2(pr.x + Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x) * pr.width,
				pr.y + Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y) * pr.height);
		}

		public override Vector3 localPosition {
			get { Vector2 a = AnchorReference() + anchoredPosition; return new Vector3(a.x, a.y, z); }
			set { anchoredPosition = new Vector2(value.x, value.y) - AnchorReference(); z = value.z; }
		}
		public Rect rect {
			get {
				Rect pr = ParentRect();
				Vector2 size = new Vector2(sizeDelta.x + (anchorMax.x - anchorMin.x) * pr.width, sizeDelta.y + (anchorMax.y - anchorMin.y) * pr.height);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
