// Stand-in for UnityEngine.UI's Graphic, Image and Text and UnityEngine.CanvasRenderer (Unity engine, not
// available here): colour and alpha are kept and CrossFadeAlpha tweens the CanvasRenderer's alpha frame by frame
// (its first step taken at once, as in Unity); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine {
	public sealed class CanvasRenderer : Component {
		float alpha = 1f;
		public float GetAlpha() { return alpha; }
		public void SetAlpha(float value) { alpha = value; }
	}
}

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public partial class Graphic : UIBehaviour {
		public Color color = Color.white;
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) {
			CanvasRenderer target = canvasRenderer;
			float start = target.GetAlpha(), elapsed = 0f;
			Engine.StartTween(this, "alpha", () => {
				if (!target) return false;
				// Unlike Unity, ignoreTimeScale is ignored; scaled Time.deltaTime is always used.
				elapsed += Time.deltaTime;
				target.SetAlpha(duration <= 0f ? alpha : Mathf.Lerp(start, alpha, elapsed / duration));
				return elapsed < duration;
			});
		}
	}

	public partial class Image : Graphic {
		public Sprite sprite;
	}

	public partial class Text : Graphic {
		public string text = "";
	}
}
