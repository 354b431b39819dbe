// Stand-in for UnityEngine.Light (Unity engine, not available here): stores its colour and intensity; nothing is lit.
namespace UnityEngine {
	public sealed class Light : Behaviour {
		public Color color = Color.white;
		public float intensity = 1f;
	}
}
