// Stand-in for the Standard Assets image effects DepthOfField and ColorCorrectionCurves (outside code, not
// available here): camera components that keep their settings; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	public class DepthOfField : MonoBehaviour {
		public Transform focalTransform;
	}

	public class ColorCorrectionCurves : MonoBehaviour {
		public float saturation = 1f;
	}
}
