// The Tests scene's inspector fields for the main menu tests: the menu camera that MainMenuViewTests moves.
using UnityEngine;

namespace Fixtures {
	static class Menu {
		public static void Configure(GameObject tests) {
			var camera = new GameObject("MainMenuCamera");
			tests.GetComponent<MainMenuViewTests>().mainMenuCamera = camera.AddComponent<Camera>();
		}
	}
}
