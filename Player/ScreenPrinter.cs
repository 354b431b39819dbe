// Prints what the screen holds: the hierarchy of every root with active flags, Text contents and Image alpha, where
// a camera stands and where a UI element that takes the pointer (HoverToDelegate) shows (for "move X Y", "click").
using System;
using UnityEngine;

static class ScreenPrinter {
	public static void Print() {
		Console.WriteLine("--- scene " + Engine.currentScene + " ---");
		foreach (GameObject root in Engine.Roots()) Print(root.transform, 0);
		Console.WriteLine("---");
	}

	static void Print(Transform t, int depth) {
		GameObject go = t.gameObject;
		string line = new string(' ', depth * 2) + go.name + (go.activeSelf ? "" : " [inactive]");
		foreach (Component c in go.GetComponents<Component>()) line += Describe(c);
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1);
	}

	static string Describe(Component c) {
		if (c is UnityEngine.UI.Text text) return " Text:\"" + text.text + "\"";
		if (c is UnityEngine.UI.Image image) return " Image(alpha " + (image.color.a * image.canvasRenderer.GetAlpha()).ToString("0.##") + ")";
		if (c is Camera || (c is HoverToDelegate && c.transform is RectTransform)) return " at " + c.transform.position;
		return "";
	}
}
