/*
 * Tests AnimatedWaterView by calling UpdateWaterAnimation directly with one-second steps. Start is
 * never called, so rend stays null and only the weight, speed and index fields change.
 */
using System;
using UnityEngine;

using System.Reflection;

[Serializable]
public class AnimatedWaterViewTests: TestCollectionObject
{
	private class TestCallable: Boo.Lang.ICallable
	{
		private Func<bool> test;

		public TestCallable(Func<bool> test)
		{
			this.test = test;
		}

		public object Call(object[] args)
		{
			return test();
		}
	}

	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[]
		{
			 new TestCallable(TheViewAlternatesBetweenBlendShapes)
		};
	}

	public virtual bool TheViewAlternatesBetweenBlendShapes()
	{
		AnimatedWaterView view = new AnimatedWaterView();

		view.UpdateWaterAnimation(1);

		// One step at the default speed of 90 gives weight 90 with no reversal yet.
		AssertEquals(view.currentBlendShapeWeight,90);
		AssertEquals(view.currentBlendShapeIndex,0);

		for(int i=0;i<10;i++)
		{
			view.UpdateWaterAnimation(1.0f);
		}

		// Each shape takes four steps (90, 100, 10, 0). After the ten steps, two shapes have
		// finished and the weight sits at 10 on the way down.
		AssertEquals(view.currentBlendShapeWeight,10);
		AssertEquals(view.currentBlendShapeIndex,2);

		for(int i=0;i<150;i++)
		{
			view.UpdateWaterAnimation(1.0f);
		}

		// 150 steps are 37 full cycles plus 2 steps. The index wraps from 4 to 0, and the weight
		// rises to 90.
		AssertEquals(view.currentBlendShapeWeight,90);
		AssertEquals(view.currentBlendShapeIndex,0);

		return Complete(MethodInfo.GetCurrentMethod());
	}
}
