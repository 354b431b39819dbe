// The Tests scene's inspector fields for the main menu and start-up tests: the menu camera that
// MainMenuViewTests moves; OverallControllerTests is skipped, as it needs the game's server (there is no network).
using UnityEngine;

namespace Fixtures {
	static class Menu {
		public static void Configure(GameObject tests) {
			var camera = new GameObject("MainMenuCamera");
			tests.GetComponent<MainMenuViewTests>().mainMenuCamera = camera.AddComponent<Camera>();
			tests.GetComponent<OverallControllerTests>().skip = true;
		}
	}
}
