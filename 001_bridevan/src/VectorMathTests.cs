/*
 * Checks both VectorMath helpers against hand-computed values, comparing projected points within
 * 0.1 units and local distances exactly.
 */
using UnityEngine;
using System;
using System.Reflection;

[System.Serializable]
public class VectorMathTests : TestCollectionObject{

	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[]
		{
			new TestCallable(ClosestPointOnLineReturnsCorrectPoint),
			new TestCallable(GlobalDistanceToLocalDistanceReturnsCorrectDistance)
		};
	}

	public virtual bool ClosestPointOnLineReturnsCorrectPoint()
	{
		// Case 1 lands inside the diagonal, where the offset (40,0,10) projects to 50/3 per axis,
		// about 26.7 each; case 2 projects to about 0.74 of the way from (100,100,100) to
		// (20,80,10); case 3 has a negative projection, so it clamps to vA.
		Vector3 closestPointOnLine1 = VectorMath.ClosestPointOnLine(new Vector3(10f, 10f, 10f), new Vector3(80f, 80f, 80f), new Vector3(50f, 10f, 20f));
		Vector3 closestPointOnLine2 = VectorMath.ClosestPointOnLine(new Vector3(100f, 100f, 100f), new Vector3(20f, 80f, 10f), new Vector3(80f, 80f, 0f));
		Vector3 closestPointOnLine3 = VectorMath.ClosestPointOnLine(new Vector3(-10f, -10f, -10f), new Vector3(-80f, 80f, -80f), new Vector3(0f, -10f, 100f));
		
		return AssertAndComplete(Vector3.Distance(closestPointOnLine1, new Vector3(26.7f, 26.7f, 26.7f)) < 0.1f
		&& Vector3.Distance(closestPointOnLine2, new Vector3(40.9f, 85.2f, 33.6f)) < 0.1f
		&& Vector3.Distance(closestPointOnLine3, new Vector3(-10f, -10f, -10f)) < 0.1f, MethodBase.GetCurrentMethod());
	}

	public virtual bool GlobalDistanceToLocalDistanceReturnsCorrectDistance()
	{
		float localDistance1 = VectorMath.GlobalDistanceToLocalDistance(new Vector3(80, 90, 100), Vector3.up);
		float localDistance2 = VectorMath.GlobalDistanceToLocalDistance(new Vector3(80, 90, 100), Vector3.right);
		// The normal (0,0,10) is not unit length, so the z offset 100 is divided by 10, which
		// gives 10.
		float localDistance3 = VectorMath.GlobalDistanceToLocalDistance(new Vector3(10, -10, 100), new Vector3(0f, 0f, 10f));
		
		return AssertAndComplete(localDistance1 == 90f
		&& localDistance2 == 80f
		&& localDistance3 == 10f, MethodBase.GetCurrentMethod());
	}
}
