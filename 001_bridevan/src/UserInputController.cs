/*
 * Polls Unity's Input every frame and turns mouse button and key transitions into calls on the
 * callback slots inherited from AbstractUserInputController; the overridden readers take mouse
 * axes and cursor position from Input. Mouse buttons and arrow keys (also W, A, S and D) are
 * checked independently, so several of their handlers can fire in one frame. From the number keys
 * onward, each handler that fires ends Update by returning its result, so at most one of those
 * later handlers runs per frame, in the order written.
 */
using UnityEngine;

[System.Serializable]
public class UserInputController : AbstractUserInputController
{
	public virtual void Start()
	{}
	
	public virtual System.Object Update()
	{
		// Button indices 0, 1 and 2 are left, right and middle, and each handler receives the
		// cursor position in screen pixels.
		if(Input.GetMouseButtonDown(0) && !(leftButtonDownDetected == null))
		{
			leftButtonDownDetected.Call(new object[]{ Input.mousePosition });
		}
		
		if(Input.GetMouseButtonDown(1) && !(rightButtonDownDetected == null))
		{
			rightButtonDownDetected.Call(new object[]{ Input.mousePosition });
		}
		
		if(Input.GetMouseButtonDown(2) && !(middleButtonDownDetected == null))
		{
			middleButtonDownDetected.Call(new object[]{ Input.mousePosition });
		}
		
		if(Input.GetMouseButtonUp(0) && !(leftButtonUpDetected == null))
		{
			leftButtonUpDetected.Call(new object[]{ Input.mousePosition });
		}
		
		if(Input.GetMouseButtonUp(1) && !(rightButtonUpDetected == null))
		{
			rightButtonUpDetected.Call(new object[]{ Input.mousePosition });
		}
		
		if(Input.GetMouseButtonUp(2) && !(middleButtonUpDetected == null))
		{
			middleButtonUpDetected.Call(new object[]{ Input.mousePosition });
		}
		
		
		
		// An arrow key and its letter key share one slot, so pressing both in the same frame still
		// calls it once; these handlers receive no arguments.
		if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
		{
			if(!(leftArrowKeyDownDetected == null))
			{
				leftArrowKeyDownDetected.Call(new object[0]);
			}
		}
		
		
		if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
		{
			if(!(rightArrowKeyDownDetected == null))
			{
				rightArrowKeyDownDetected.Call(new object[0]);
			}
		}
		
		
		if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
		{
			if(!(upArrowKeyDownDetected == null))
			{
				upArrowKeyDownDetected.Call(new object[0]);
			}
		}
		
		
		if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
		{
			if(!(downArrowKeyDownDetected == null))
			{
				downArrowKeyDownDetected.Call(new object[0]);
			}
		}
		
		
		
		if(Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A))
		{
			if(!(leftArrowKeyUpDetected == null))
			{
				leftArrowKeyUpDetected.Call(new object[0]);
			}
		}
		
		
		if(Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D))
		{
			if(!(rightArrowKeyUpDetected == null))
			{
				rightArrowKeyUpDetected.Call(new object[0]);
			}
		}
		
		
		if(Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W))
		{
			if(!(upArrowKeyUpDetected == null))
			{
				upArrowKeyUpDetected.Call(new object[0]);
			}
		}
		
		
		if(Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S))
		{
			if(!(downArrowKeyUpDetected == null))
			{
				downArrowKeyUpDetected.Call(new object[0]);
			}
		}
		
		
		
		// Each handler receives the KeyCode that changed, and the first number key found down or
		// up in Alpha0 to Alpha9 order returns, so later keys in the array are not reported that
		// frame.
		KeyCode[] numberKeys = new KeyCode[]{KeyCode.Alpha0, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9};
		foreach(KeyCode numberKey in numberKeys)
		{
			if(Input.GetKeyDown(numberKey))
			{
				// When this slot is null, the branch is skipped without returning, so checking
				// continues with later keys and sections.
				if(!(numberKeyDownDetected == null))
				{
					return numberKeyDownDetected.Call(new object[]{ numberKey });
				}
			}
			if(Input.GetKeyUp(numberKey))
			{
				if(!(numberKeyUpDetected == null))
				{
					return numberKeyUpDetected.Call(new object[]{ numberKey });
				}
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Equals))
		{
			if(!(equalsKeyDownDetected == null))
			{
				return equalsKeyDownDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyUp(KeyCode.Equals))
		{
			if(!(equalsKeyUpDetected == null))
			{
				return equalsKeyUpDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyDown(KeyCode.Minus))
		{
			if(!(minusKeyDownDetected == null))
			{
				return minusKeyDownDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyUp(KeyCode.Minus))
		{
			if(!(minusKeyUpDetected == null))
			{
				return minusKeyUpDetected.Call(new object[0]);
			}
		}
		// The left and right variants of Shift and of Control each feed one shared slot.
		if(Input.GetKeyDown(KeyCode.RightShift) || Input.GetKeyDown(KeyCode.LeftShift))
		{
			if(!(shiftKeyDownDetected == null))
			{
				return shiftKeyDownDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyUp(KeyCode.RightShift) || Input.GetKeyUp(KeyCode.LeftShift))
		{
			if(!(shiftKeyUpDetected == null))
			{
				return shiftKeyUpDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyDown(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.LeftControl))
		{
			if(!(controlKeyDownDetected == null))
			{
				return controlKeyDownDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyUp(KeyCode.RightControl) || Input.GetKeyUp(KeyCode.LeftControl))
		{
			if(!(controlKeyUpDetected == null))
			{
				return controlKeyUpDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyDown(KeyCode.Space))
		{
			if(!(spaceKeyDownDetected == null))
			{
				return spaceKeyDownDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyUp(KeyCode.Space))
		{
			if(!(spaceKeyUpDetected == null))
			{
				return spaceKeyUpDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(!(escKeyDownDetected == null))
			{
				return escKeyDownDetected.Call(new object[0]);
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(!(escKeyUpDetected == null))
			{
				return escKeyUpDetected.Call(new object[0]);
			}
		}
		// Reached only when no earlier returning branch fired; Input.anyKeyDown is also true for
		// mouse buttons, and Input.inputString holds the frame's typed characters, which is empty
		// for keys that type none.
		if(Input.anyKeyDown)
		{
			if(!(letterKeyDownDetected == null))
			{
				return letterKeyDownDetected.Call(new object[]{ Input.inputString });
			}
		}


		// Null when no returning handler ran this frame.
		return null; 
	}
	
	/// <summary>
	/// These are Unity Input Manager default axis names; the mouse axes give movement since the
	/// last frame, not a position.
	/// </summary>
	public override float GetHorizontalMouseMovement() => Input.GetAxis("Mouse X");		
	
	
	public override float GetVerticalMouseMovement() => Input.GetAxis("Mouse Y");
		
	
	
	public override float GetScrollMovement() => Input.GetAxis("Mouse ScrollWheel");	
	
	
	public override Vector3 GetCursorPosition() => Input.mousePosition;
}
