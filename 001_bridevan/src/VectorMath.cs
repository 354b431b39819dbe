/*
 * Static vector helpers: a clamped projection of a point onto a segment, and the conversion of a
 * world offset into a scalar along an axis.
 */
using UnityEngine;
using System;

[System.Serializable]
public class VectorMath : MonoBehaviour {

	//http://answers.unity3d.com/questions/62644/distance-between-a-point-and-a-line-segment.html
	public static Vector3 ClosestPointOnLine(Vector3 vA, Vector3 vB, Vector3 vPoint) {

		var vVector1 = vPoint - vA; 
		var vVector2 = (vB - vA).normalized; 

		var d = Vector3.Distance(vA, vB); 
		var t = Vector3.Dot(vVector2, vVector1); 

		// t is the length of the projection along the segment, so t <= 0 and t >= d clamp to the
		// two ends; equal endpoints give a zero direction and t of 0, which returns vA.
		if (t <= 0) 
			return vA; 

		if (t >= d) 
			return vB; 

		var vVector3 = vVector2 * t; 

		var vClosestPoint = vA + vVector3; 

		return vClosestPoint; 
	}

	public static float GlobalDistanceToLocalDistance(Vector3 globalDistance, Vector3 normal)
	{
		// Divides by the first nonzero component of the normal; a zero normal yields 0.
		if(normal.x != 0) return (globalDistance.x / normal.x);
		else if(normal.y != 0) return (globalDistance.y / normal.y);
		else if(normal.z != 0) return (globalDistance.z / normal.z);
		else return 0f;
	}
}
