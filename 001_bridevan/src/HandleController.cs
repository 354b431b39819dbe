/*
 * Moves a draggable handle between Rest, Hovered and Dragged states and mirrors each change onto
 * its HandleView's materials. Hover callbacks set the hovered flag but only switch between Rest
 * and Hovered. During a drag the flag is updated without a state change, and StopDrag reads it to
 * choose the state to return to.
 */
using UnityEngine;
using System;

[System.Serializable]
public class HandleController{
	public HandleView view;
	public Boo.Lang.ICallable processCursorPosition;
	
	public bool hovered;
	public bool dragged;
	
	public HandleControllerState state = HandleControllerState.Rest;

	public virtual void InitializeView(HandleView view)
	{
		this.view = view;
		
		// The view's GameObject must carry a HoverToDelegate, or the next assignment throws; any
		// earlier handlers on it are replaced.
		HoverToDelegate hoverDetector = this.view.gameObject.GetComponent<HoverToDelegate>();
		hoverDetector.cursorEntered = new CallableDelegate(delegate(object sender) { 
			this.hovered = true;
			
			if(this.state == HandleControllerState.Rest)
			{
				SetState(HandleControllerState.Hovered);
			}
		});
		
		hoverDetector.cursorLeft = new CallableDelegate(delegate(object sender) { 
			this.hovered = false;
			
			if(this.state == HandleControllerState.Hovered)
			{
				SetState(HandleControllerState.Rest);
			}
		});
	}
	
	public virtual void SetState(HandleControllerState state)
	{
		this.state = state;

		// Without a view the state is still recorded, so tests can drive the state machine with no
		// scene objects.
		if (!(view == null))
		{
			switch (state)
			{
			case HandleControllerState.Rest:
				view.ShowRestState();
				break;
			case HandleControllerState.Hovered:
				view.ShowHoveredState();
				break;
			case HandleControllerState.Dragged:
				view.ShowDraggedState();
				break;
				
			}
		}
	}
	
	public virtual void StartDrag()
	{
		dragged = true;
		SetState(HandleControllerState.Dragged);

		if (!(view == null))
		{
			// HandleView measures later drag distances from this snapshot.
			view.positionWhenMostRecentDragStarted = view.gameObject.transform.position;
		}
	}
	
	public virtual void StopDrag()
	{
		dragged = false;
		
		if(hovered)
		{
			SetState(HandleControllerState.Hovered);
		}
		else
		{
			SetState(HandleControllerState.Rest);
		}
	}
}
