// The Tests scene's inspector fields for the main menu tests: the menu camera that MainMenuViewTests moves.
using UnityEngine;

namespace Fixtures {
	static class Menu {
		public static void Configure(GameObject tests) {
			// A new camera object is made on every call, and nothing already in the scene is
			// reused.
			tests.GetComponent<MainMenuViewTests>().mainMenuCamera = new GameObject("MainMenuCamera").AddComponent<Camera>();
		}
	}
}
