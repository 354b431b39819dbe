// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity engine, not available here): its fit modes, kept; no layout
// runs here. (ObjectiveListView uses it.)
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour {
		public enum FitMode { Unconstrained = 0, PreferredSize = 2 }
		public FitMode horizontalFit;
	}
}
