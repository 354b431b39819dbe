/*
 * A HandleController variant that installs the same hover-to-state logic as its base. It attaches
 * that logic to the HoverToDelegate on the JointDotView's hitbox rather than on the view's own
 * GameObject, because the base InitializeView is not called.
 */
using UnityEngine;
using System;

[System.Serializable]
public class JointDotController : HandleController{
	public float size;
	public int index;
	
	public Boo.Lang.ICallable processScrollMovement;
	
	public JointDotController(int index)
	{
		this.index = index;
	}

	public override void InitializeView(HandleView view)
	{
		this.view = view;
		
		// The view must be a JointDotView; any other HandleView makes the cast null, and the next
		// line throws.
		JointDotView jointDotView = view as JointDotView;
		HoverToDelegate hoverDetector = jointDotView.hitbox.GetComponent<HoverToDelegate>();
		hoverDetector.cursorEntered = new CallableDelegate(delegate(object sender) { 
			hovered = true;
			
			if(state == HandleControllerState.Rest)
			{
				SetState(HandleControllerState.Hovered);
			}
		});
		
		hoverDetector.cursorLeft = new CallableDelegate(delegate(object sender) { 
			hovered = false;
			
			if(state == HandleControllerState.Hovered)
			{
				SetState(HandleControllerState.Rest);
			}
		});
	}
}
