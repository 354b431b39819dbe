// Moves the pointer onto an object given by name: OnMouseExit/OnMouseEnter and pointer exit/enter events,
// as the engine sends them when the mouse moves over a collider or a UI element.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

static class Pointer {
	static GameObject hovered;

	public static void Hover(string name) {
		GameObject target = name.Length == 0 || name == "-" ? null : GameObject.Find(name);
		if (name.Length > 0 && name != "-" && target == null) throw new ArgumentException("no active object named " + name);
		if (hovered == target) return;
		GameObject previous = hovered;
		hovered = target;
		if (previous) Send(previous, false);
		if (target) {
			Input.SimulateMouseMove(target.transform.position);
			Send(target, true);
		}
	}

	static void Send(GameObject target, bool enter) {
		var data = new PointerEventData(EventSystem.current);
		foreach (Component c in target.GetComponents<Component>()) {
			if (!c) continue;
			if (c is MonoBehaviour) Engine.SendMessage(c, enter ? "OnMouseEnter" : "OnMouseExit");
			if (enter && c is IPointerEnterHandler e) e.OnPointerEnter(data);
			if (!enter && c is IPointerExitHandler x) x.OnPointerExit(data);
		}
	}
}
