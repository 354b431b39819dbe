/*
 * Defines the input surface the rest of the program uses: public callback slots that an input
 * source calls when a mouse button or key changes, and virtual readers for mouse motion, scroll
 * and cursor position. This base returns zero for every reader, so a component of exactly this
 * type acts as a silent input source. UserInputController overrides the readers and fills the
 * slots by polling Unity's Input each frame.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AbstractUserInputController : MonoBehaviour
{
	/// <summary>
	/// Slots stay null until another object assigns them; UserInputController checks each one for
	/// null before calling it, so an unassigned slot just means nobody listens.
	/// </summary>
	public Boo.Lang.ICallable leftButtonDownDetected;
	public Boo.Lang.ICallable rightButtonDownDetected;
	public Boo.Lang.ICallable middleButtonDownDetected;
	public Boo.Lang.ICallable leftArrowKeyDownDetected;
	public Boo.Lang.ICallable rightArrowKeyDownDetected;
	public Boo.Lang.ICallable upArrowKeyDownDetected;
	public Boo.Lang.ICallable downArrowKeyDownDetected;
	public Boo.Lang.ICallable leftButtonUpDetected;
	public Boo.Lang.ICallable rightButtonUpDetected;
	public Boo.Lang.ICallable middleButtonUpDetected;
	public Boo.Lang.ICallable leftArrowKeyUpDetected;
	public Boo.Lang.ICallable rightArrowKeyUpDetected;
	public Boo.Lang.ICallable upArrowKeyUpDetected;
	public Boo.Lang.ICallable downArrowKeyUpDetected;
	public Boo.Lang.ICallable numberKeyUpDetected;
	public Boo.Lang.ICallable numberKeyDownDetected;
	public Boo.Lang.ICallable equalsKeyUpDetected;
	public Boo.Lang.ICallable equalsKeyDownDetected;
	public Boo.Lang.ICallable minusKeyUpDetected;
	public Boo.Lang.ICallable minusKeyDownDetected;
	public Boo.Lang.ICallable shiftKeyUpDetected;
	public Boo.Lang.ICallable shiftKeyDownDetected;
	public Boo.Lang.ICallable controlKeyUpDetected;
	public Boo.Lang.ICallable controlKeyDownDetected;
	public Boo.Lang.ICallable spaceKeyUpDetected;
	public Boo.Lang.ICallable spaceKeyDownDetected;
	public Boo.Lang.ICallable escKeyDownDetected;
	public Boo.Lang.ICallable escKeyUpDetected;
	public Boo.Lang.ICallable letterKeyDownDetected;

	public virtual float GetHorizontalMouseMovement() => 0f;		
	
	
	public virtual float GetVerticalMouseMovement() => 0f;
		
	
	
	public virtual float GetScrollMovement() => 0f;		
	
	
	public virtual Vector3 GetCursorPosition() => new Vector3();
}
