/*
 * Holds a handle's GameObject, its movement axis (normal) and three materials, and turns
 * controller states into material swaps on the object's MeshRenderer. HandleController.StartDrag
 * stores the drag start position here, and later points are measured against it along the normal.
 */
using UnityEngine;
using System;

[System.Serializable]
public class HandleView{
	public GameObject gameObject;
	
	public Vector3 normal;
	
	public Vector3 positionWhenMostRecentDragStarted;
	
	public Material normalMaterial;
	public Material materialWhenHovered;
	public Material materialWhenDragged;
	
	public virtual void ShowRestState()
	{
		MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
		renderer.material = normalMaterial; 
	}
	
	public virtual void ShowHoveredState()
	{
		MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
		renderer.material = materialWhenHovered;
	}
	
	public virtual void ShowDraggedState()
	{
		MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
		renderer.material = materialWhenDragged;
	}

	public virtual float CalculateLocalDistanceBetweenStartPositionAndPointOnMovementLine(Vector3 pointOnMovementLine)
	{
		// Example: start (0,2,0), point (0,5,0) and an upward normal give the offset (0,3,0) and a
		// local distance of 3.
		Vector3 distance = pointOnMovementLine - positionWhenMostRecentDragStarted;
		return VectorMath.GlobalDistanceToLocalDistance(distance, normal);
	}

	public virtual void RotateToMatchNormal() => gameObject.transform.rotation = Quaternion.FromToRotation(Vector3.up, normal);
}
