/*
 * Declares two serializable enums: kinds of detail explanation, and a handle's rest, hovered or
 * dragged state.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public enum DetailExplanationType {
	Energy,
	Amount,
	Bar,
	DoubleBar,
	HighNumber,
	Health,
	Leaf,
	Hunger
}

[System.Serializable]
public enum HandleControllerState {
	Rest,
	Hovered,
	Dragged
}
