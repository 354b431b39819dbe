using System;
using Boo.Lang;
using UnityEngine;

// Model of one body part shape button in an editor's tab: the shape it stands for (its definition is what gets
// dragged onto the organism), its place in the tab's evolution tree and whether it is unlocked and hovered.
// AbstractEditorController keeps them per tab; the button GameObjects themselves come from AbstractEditorUIView.
[System.Serializable]
public class BodyPartShapeButtonController
{
	public string shapeName;
	public object shapeDefinition; // a BodyPartDefinition subclass, a BranchDefinition, or null
	public string parentName;
	public string[] childrenNames;
	public int generationIndex; // depth in the evolution tree, which is the row of the button

	public bool unlocked = false;
	public bool hovered = false;

	public BodyPartShapeButtonController(string shapeName, object shapeDefinition, string parentName, int generationIndex)
	{
		this.shapeName = shapeName;
		this.shapeDefinition = shapeDefinition;
		this.parentName = parentName;
		this.generationIndex = generationIndex;
	}

	// Binds the generated button: hovering it marks this controller hovered and reports the shape's type and this controller
	public virtual void UpdateView(GameObject button, ICallable startedHovering, ICallable stoppedHovering)
	{
		HoverToDelegate hoverDetector = button.GetComponent<HoverToDelegate>();

		hoverDetector.cursorEntered = new CallableDelegate(delegate(object sender) {
			hovered = true;
			startedHovering.Call(new object[] { shapeDefinition == null ? null : shapeDefinition.GetType(), this });
		});

		hoverDetector.cursorLeft = new CallableDelegate(delegate(object sender) {
			hovered = false;
			stoppedHovering.Call(new object[] { shapeDefinition == null ? null : shapeDefinition.GetType(), this });
		});
	}
}
