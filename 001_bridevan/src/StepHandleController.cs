/*
 * Adds a clamped integer step index to a handle. StartDrag snapshots the current index, and each
 * update during the drag applies a total delta to that snapshot rather than to the latest value.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StepHandleController  : HandleController{
	public int minimumStepIndex = 0;
	public int currentStepIndex = 0;	
	public int maximumStepIndex = 10;
	
	public int stepIndexBeforeBeingDragged;
	
	public virtual int UpdateStepIndexAndReturnDifferenceToPreviousStepIndex(int stepIndexDelta)
	{
		int unclampedStepIndex = stepIndexBeforeBeingDragged + stepIndexDelta;
		int stepIndex;
		
		if(unclampedStepIndex < minimumStepIndex)
		{
			stepIndex = minimumStepIndex;
		}
		else if(unclampedStepIndex > maximumStepIndex)
		{
			stepIndex = maximumStepIndex;
		}
		else
		{
			stepIndex = unclampedStepIndex;
		}

		// The result is the old index minus the new one: with a snapshot of 2, a current index of
		// 2, a delta of 3 and a range of 0 to 10, the index becomes 5 and the method returns -3.
		int stepIndexDeltaDifferenceFromPreviousStepIndex = currentStepIndex - stepIndex;
		currentStepIndex = stepIndex;

		return stepIndexDeltaDifferenceFromPreviousStepIndex;
	}
	
	public override void StartDrag()
	{
		base.StartDrag();
		stepIndexBeforeBeingDragged = currentStepIndex;
	}
}
