using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public enum DetailExplanationType {
	Energy,
	Amount,
	Bar,
	DoubleBar,
	HighNumber
}

[System.Serializable]
public enum HandleControllerState {
	Rest,
	Hovered,
	Dragged
}
