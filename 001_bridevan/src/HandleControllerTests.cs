/*
 * Tests the handle state machine and step clamping. Each test builds a StepHandleController,
 * drives it through hover callbacks or drag calls, and reports one combined boolean through
 * AssertAndComplete. GetTests returns the three tests wrapped in TestCallable so that a runner can
 * call them all the same way.
 */
using UnityEngine;
using System;
using System.Reflection;

[System.Serializable]
public class HandleControllerTests : TestCollectionObject{
	public GameObject handleViewPrefab;
	public GameObject jointDotPrefab;

	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[]
		{
			new TestCallable(TheHandleGoesIntoHoveredStateWhenEnteredAndIntoRestStateWhenLeft),
			new TestCallable(TheStateBeforeDraggingInfluencesTheStateAfterDragging),
			new TestCallable(AStepHandleControllerCannotGoHigherThanMaximumOrLowerThanMinimum)
		};
	}

	public virtual bool TheHandleGoesIntoHoveredStateWhenEnteredAndIntoRestStateWhenLeft()
	{
		StepHandleController handleController = new StepHandleController();
		HandleView handleView = new StepHandleView(null, null, null, handleViewPrefab);
		handleController.InitializeView(handleView);
		
		HoverToDelegate hoverDetector = handleView.gameObject.GetComponent<HoverToDelegate>();
		
		// Calls the hover callbacks directly instead of moving a real cursor, so only the
		// delegates that InitializeView installed are exercised.
		hoverDetector.cursorEntered.Call(new object[]{ hoverDetector });
		HandleControllerState stateWhenEntered = handleController.state;
		
		hoverDetector.cursorLeft.Call(new object[]{ hoverDetector });
		HandleControllerState stateWhenLeft = handleController.state;
		
		return AssertAndComplete(stateWhenEntered == HandleControllerState.Hovered && stateWhenLeft == HandleControllerState.Rest, MethodBase.GetCurrentMethod());
	}

	public virtual bool TheStateBeforeDraggingInfluencesTheStateAfterDragging()
	{
		// No view is attached, so SetState only records the state; the three runs cover never
		// hovered, hovered throughout, and hover lost during the drag.
		StepHandleController handleController = new StepHandleController();
		handleController.StartDrag();
		handleController.StopDrag();
		HandleControllerState stateAfterDraggingRest = handleController.state;
		
		handleController.hovered = true;
		handleController.StartDrag();
		handleController.StopDrag();
		HandleControllerState stateAfterDraggingHovered = handleController.state;

		handleController.StartDrag();
		// Clearing the flag mid-drag mimics the cursor leaving; StopDrag must read it and return
		// to Rest rather than Hovered.
		handleController.hovered = false;
		handleController.StopDrag();
		HandleControllerState stateAfterDraggingLeft = handleController.state;

		return AssertAndComplete(stateAfterDraggingRest == HandleControllerState.Rest && stateAfterDraggingHovered == HandleControllerState.Hovered && stateAfterDraggingLeft == HandleControllerState.Rest, MethodBase.GetCurrentMethod());
	}

	public virtual bool AStepHandleControllerCannotGoHigherThanMaximumOrLowerThanMinimum()
	{
		StepHandleController handleController = new StepHandleController();
		
		handleController.maximumStepIndex = 3;
		// StartDrag is never called, so stepIndexBeforeBeingDragged stays 0: 0 + 6 clamps to the
		// maximum 3, then 0 - 6 clamps to the minimum 0.
		handleController.UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(6);
		int stepIndexHigherThanMaximum = handleController.currentStepIndex;
		
		handleController.UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(-6);
		int stepIndexLowerThanMinmum = handleController.currentStepIndex;
		
		return AssertAndComplete(stepIndexHigherThanMaximum == 3 && stepIndexLowerThanMinmum == 0, MethodBase.GetCurrentMethod());
	}
}
