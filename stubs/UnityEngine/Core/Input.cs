// Stand-in for UnityEngine.Input (Unity engine, not available here): the Player sets the mouse and keys from
// typed lines (Simulate*); a button or key press shows as "down" for one frame, a release as "up" for one frame.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Space = 32, Minus = 45, Equals = 61, Escape = 27, Return = 13,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306
	}

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] buttonHeld = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
		static float scroll, mouseDeltaX, mouseDeltaY;

		public static Vector3 mousePosition;
		public static string inputString { get; private set; } = "";
		public static bool anyKeyDown { get { return down.Count > 0 || buttonDown[0] || buttonDown[1] || buttonDown[2]; } }

		public static bool GetMouseButtonDown(int button) { return buttonDown[button]; }
		public static bool GetMouseButtonUp(int button) { return buttonUp[button]; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		/// <summary>
		/// Axis names are matched exactly against these three, and any other name gives 0 in this
		/// stub, unlike Unity, which throws ArgumentException for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) {
			switch (axisName) {
				case "Mouse ScrollWheel": return scroll;
				case "Mouse X": return mouseDeltaX;
				case "Mouse Y": return mouseDeltaY;
				default: return 0f;
			}
		}

		public static void SimulateMouseButton(int button, bool pressed) {
			if (pressed && !buttonHeld[button]) buttonDown[button] = true;
			if (!pressed && buttonHeld[button]) buttonUp[button] = true;
			buttonHeld[button] = pressed;
		}
		public static void SimulateKey(KeyCode key, bool pressed) {
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed && held.Remove(key)) up.Add(key);
		}
		// Typed letters: each is pressed and released in one frame and shows in inputString.
		public static void SimulateTyping(string letters) {
			inputString += letters;
			foreach (char c in letters) {
				KeyCode key = (KeyCode)char.ToLowerInvariant(c);
				down.Add(key); up.Add(key);
			}
		}
		public static void SimulateScroll(float amount) { scroll = amount; }
		public static void SimulateMouseMove(Vector3 position) {
			mouseDeltaX = (position.x - mousePosition.x) * 0.05f;
			mouseDeltaY = (position.y - mousePosition.y) * 0.05f;
			mousePosition = position;
		}

		internal static void EndFrame() {
			down.Clear(); up.Clear();
			for (int i = 0; i < 3; i++) buttonDown[i] = buttonUp[i] = false;
			inputString = "";
			scroll = mouseDeltaX = mouseDeltaY = 0f;
		}
	}
}
