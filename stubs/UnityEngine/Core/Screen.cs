// Stand-in for UnityEngine.Screen (Unity engine, not available here): the size of the game's window in pixels,
// 1000 x 600; nothing is shown.
namespace UnityEngine {
	public static class Screen {
		public static int width { get; } = 1000;
		public static int height { get; } = 600;
		public static bool fullScreen;
	}
}
