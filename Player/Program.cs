// The start: does the Unity player's part. It registers the scenes (their objects are made in Scenes/),
// loads the first one and runs frames, taking typed lines on standard input for the mouse and keyboard.
using System;
using System.Linq;
using UnityEngine;

static class Program {
	const string Help = "commands: hover NAME | move X Y | down [0|1|2] | up [0|1|2] | click [NAME] | key KEY | keydown KEY | keyup KEY | type LETTERS | scroll AMOUNT | frames N | print | quit";

	/// <summary>
	/// The scene to load is the first argument not starting with "--". For example, "World
	/// --frames=500" loads World and, once input ends, runs at most 500 more frames.
	/// </summary>
	static int Main(string[] args) {
		Scenes.RegisterAll();
		string first = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "MainMenu";
		int maxFrames = 100000;
		// Substring(9) skips the nine characters of "--frames=". A number that is not valid throws
		// here, before the first scene is loaded.
		foreach (string a in args) if (a.StartsWith("--frames=")) maxFrames = int.Parse(a.Substring(9));
		Engine.LoadScene(first);
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
			// A failing command prints its message and the help, and reading goes on; any frames
			// that command already ran are not undone.
			try { Command(line.Trim()); }
			catch (Exception e) { Console.WriteLine("? " + e.Message + "\n" + Help); }
		}
		// Standard input closed: time runs on until the game quits (or the frame cap).
		for (int i = 0; i < maxFrames && !Engine.quitRequested; i++) Engine.Frame();
		return 0;
	}

	/// <summary>
	/// Stops early as soon as a frame, or a "quit" command, requests quitting.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Frame(); }

	static void Command(string line) {
		if (line.Length == 0 || line.StartsWith("#")) return;
		// Splits into the command word and the rest, so the rest keeps its inner spaces: "move +0
		// -40" gives "move" and "+0 -40".
		string[] parts = line.Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0]) {
			case "hover": Pointer.Hover(arg); Frames(1); break;
			case "move": Pointer.Move(arg.Split(' ')); Frames(1); break;
			case "down": Input.SimulateMouseButton(Button(arg), true); Frames(1); break;
			case "up": Input.SimulateMouseButton(Button(arg), false); Frames(1); break;
			case "click":
				// A named click hovers that object first. A bare click hovers the topmost UI
				// element under the pointer, and spends a frame only when that changed the hover.
				if (arg.Length > 0) { Pointer.Hover(arg); Frames(1); }
				else if (Pointer.HoverUIAtPointer()) Frames(1);
				// Press and release each get a frame of their own, so the game sees the button go
				// down and then up in separate frames.
				Input.SimulateMouseButton(0, true); Frames(1);
				Input.SimulateMouseButton(0, false); Frames(1);
				break;
			// Press and release of the key fall in separate frames, as with a click.
			case "key": Input.SimulateKey(Key(arg), true); Frames(1); Input.SimulateKey(Key(arg), false); Frames(1); break;
			case "keydown": Input.SimulateKey(Key(arg), true); Frames(1); break;
			case "keyup": Input.SimulateKey(Key(arg), false); Frames(1); break;
			case "type": Input.SimulateTyping(arg); Frames(1); break;
			case "scroll": Input.SimulateScroll(float.Parse(arg)); Frames(1); break;
			case "frames": Frames(arg.Length > 0 ? int.Parse(arg) : 1); break;
			case "print": ScreenPrinter.Print(); break;
			case "quit": Engine.quitRequested = true; break;
			default: Console.WriteLine("? " + Help); break;
		}
	}

	/// <summary>
	/// An empty argument means button 0, the left button; anything else must parse as an integer.
	/// </summary>
	static int Button(string arg) { return arg.Length == 0 ? 0 : int.Parse(arg); }
	static KeyCode Key(string arg) {
		// A single digit maps to the AlphaN key, so "7" gives Alpha0 + 7, which is Alpha7;
		// Enum.Parse would read "7" as a number, not as a key name.
		if (arg.Length == 1 && char.IsDigit(arg[0])) return KeyCode.Alpha0 + (arg[0] - '0');
		if (arg == "=") return KeyCode.Equals;
		if (arg == "-") return KeyCode.Minus;
		// Any other text is a KeyCode name, with case ignored ("space" gives Space). An unknown
		// name throws, and Main reports it along with the help.
		return (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
	}
}
