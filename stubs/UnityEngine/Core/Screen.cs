// Stand-in for UnityEngine.Screen (Unity engine, not available here): the size of the game's window in pixels,
// 1000 x 600 unless SetResolution changes it; nothing is shown.
namespace UnityEngine {
	public static class Screen {
		public static int width { get; private set; } = 1000;
		public static int height { get; private set; } = 600;
		public static bool fullScreen;
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}
}
