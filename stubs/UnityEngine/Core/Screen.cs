// Stand-in for UnityEngine.Screen (Unity engine, not available here): a fixed window size; nothing is shown.
// (Written by issue 11 for the Camera's pixel size; issue 3 owns this class and may extend it.)
namespace UnityEngine {
	public static class Screen {
		public static int width = 1024;
		public static int height = 768;
	}
}
