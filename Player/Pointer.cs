// Moves the pointer onto an object given by name (to where it shows on the screen), sending the events the engine
// sends when the mouse moves there:
// OnMouseExit/OnMouseEnter to an object with a collider, and pointer exit/enter to a UI element (an object with a
// RectTransform) and its parents, each once, exits first, as the event system does for the objects under the pointer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Pointer {
	static GameObject hovered;
	static List<GameObject> entered = new List<GameObject>();

	public static void Hover(string name) {
		GameObject target = name.Length == 0 || name == "-" ? null : Find(name);
		if (name.Length > 0 && name != "-" && target == null) throw new ArgumentException("no active object named " + name);
		if (target) Input.SimulateMouseMove(ScreenPosition(target));
		HoverObject(target);
	}

	// A click where the pointer is (after "move X Y"): the topmost UI element there that takes the pointer (an
	// active Graphic with raycastTarget, the last made where several overlap) gets hovered first; where there is
	// none, what is hovered stays. Says whether the hover changed.
	public static bool HoverUIAtPointer() {
		Vector3 p = Input.mousePosition;
		GameObject top = null;
		foreach (Graphic g in UnityEngine.Object.FindObjectsOfType(typeof(Graphic))) {
			var r = g.transform as RectTransform;
			if (!g.enabled || !g.raycastTarget || r == null) continue;
			Rect rect = r.rect;
			Vector3 c = r.position, s = r.lossyScale;
			if (p.x >= c.x + rect.xMin * s.x && p.x <= c.x + rect.xMax * s.x && p.y >= c.y + rect.yMin * s.y && p.y <= c.y + rect.yMax * s.y) top = g.gameObject;
		}
		if (!top || top == hovered) return false;
		HoverObject(top);
		return true;
	}

	static void HoverObject(GameObject target) {
		if (hovered == target) return;
		GameObject previous = hovered;
		hovered = target;
		if (previous && HasCollider(previous)) SendMouse(previous, "OnMouseExit");
		var chain = new List<GameObject>();
		if (target && target.transform is RectTransform)
			for (Transform t = target.transform; t != null; t = t.parent) chain.Add(t.gameObject);
		foreach (GameObject go in entered.Where(g => !chain.Contains(g))) if (go) SendPointer(go, false);
		foreach (GameObject go in chain.Where(g => !entered.Contains(g))) SendPointer(go, true);
		entered = chain;
		if (target && HasCollider(target)) SendMouse(target, "OnMouseEnter");
	}

	// An active object by name (or path, as GameObject.Find); "NAME#N" is the Nth active object of that name,
	// in the order they were made (clones of one prefab share a name).
	static GameObject Find(string name) {
		int hash = name.LastIndexOf('#');
		if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int n)) return GameObject.Find(name);
		string plain = name.Substring(0, hash);
		return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.name == plain).Skip(n - 1).FirstOrDefault();
	}

	// Moves the pointer to a screen position (pixels from the bottom left), or by an offset when both numbers
	// are signed ("+0 -40"), without changing what is hovered.
	public static void Move(string[] xy) {
		float x = float.Parse(xy[0]), y = float.Parse(xy[1]);
		if ("+-".IndexOf(xy[0][0]) >= 0 && "+-".IndexOf(xy[1][0]) >= 0) { x += Input.mousePosition.x; y += Input.mousePosition.y; }
		Input.SimulateMouseMove(new Vector3(x, y, 0f));
	}

	// Where the object shows on the screen: a UI element at its position (the canvas is an overlay in screen
	// pixels), an object in the world where the main camera sees its collider's (or else its own) centre.
	static Vector3 ScreenPosition(GameObject target) {
		Camera camera = Camera.main;
		if (target.transform is RectTransform || camera == null) return target.transform.position;
		Collider collider = target.GetComponents<Collider>().FirstOrDefault(c => c.enabled);
		Vector3 world = collider != null && collider.bounds.size != Vector3.zero ? collider.bounds.center : target.transform.position;
		Vector3 screen = camera.WorldToScreenPoint(world);
		return new Vector3(screen.x, screen.y, 0f);
	}

	static bool HasCollider(GameObject go) { return go.GetComponents<Collider>().Any(c => c.enabled); }

	static void SendMouse(GameObject target, string message) {
		foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>()) if (b) Engine.SendMessage(b, message);
	}

	static void SendPointer(GameObject target, bool enter) {
		var data = new PointerEventData(EventSystem.current);
		foreach (Component c in target.GetComponents<Component>()) {
			if (!(c is Behaviour b) || !b.isActiveAndEnabled) continue;
			// as the event system, a handler's exception is logged and the others still run
			try {
				if (enter && c is IPointerEnterHandler e) e.OnPointerEnter(data);
				if (!enter && c is IPointerExitHandler x) x.OnPointerExit(data);
			}
			catch (Exception exception) { Debug.LogException(exception); }
		}
	}
}
