// Stand-in for UnityEngine.UI.Slider (Unity engine, not available here): its value, clamped to its range as in
// Unity; nothing is drawn. (ObjectiveListView uses it.)
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public class Slider : UIBehaviour {
		float current;
		/// <summary>
		/// Unlike Unity, changing minValue or maxValue does not reclamp value.
		/// </summary>
		public float minValue = 0f, maxValue = 1f;
		public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
	}
}
