/*
 * Animates a water mesh by fading its blend shapes in and out one after another: a weight rises
 * toward 100, falls back to 0, then moves on to the next shape, wrapping after
 * numberOfBlendShapes. Update does nothing until Start has found a SkinnedMeshRenderer.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimatedWaterView: MonoBehaviour
{
	public SkinnedMeshRenderer rend;

	public int numberOfBlendShapes = 5;
	public int currentBlendShapeIndex;
	public float currentBlendShapeWeight;

	public float currentBlendShapeSpeed = 90;

	public float timeSpeedModifier = 1.0f;

	public virtual void Start()
	{
		rend = gameObject.GetComponent<SkinnedMeshRenderer>();
	}
	
	public virtual void Update()
	{
		if(rend == null) {return;}

		UpdateWaterAnimation(Time.deltaTime);
	}

	public virtual void UpdateWaterAnimation(float deltaTime)
	{
		// The weight is applied, floored to an int, before any clamping, so a frame can briefly
		// send a value above 100 or below 0.
		currentBlendShapeWeight += currentBlendShapeSpeed*timeSpeedModifier*deltaTime;

		if(rend!=null)
		{
			rend.SetBlendShapeWeight(
				currentBlendShapeIndex,
				Mathf.FloorToInt(currentBlendShapeWeight));
		}

		// Reversing at the ends turns the speed into a bounce. At speed 90 with one-second steps,
		// the weight goes 90, then 180 clamped to 100, then 10, then -80 clamped to 0 with the
		// next index.
		if(currentBlendShapeWeight > 99)
		{
			currentBlendShapeSpeed*=-1;
			currentBlendShapeWeight = 100;
		}
		if(currentBlendShapeWeight < 0.1f)
		{
			currentBlendShapeSpeed*=-1;
			currentBlendShapeWeight = 0;
			currentBlendShapeIndex +=1;
			if(currentBlendShapeIndex == numberOfBlendShapes)
			{
				currentBlendShapeIndex = 0;
			}
		}
	}
}
