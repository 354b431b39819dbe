/*
 * Moves an already started LineAmountView, assigned in the inspector, and checks the indicator's
 * world position. From the expected numbers, 0 maps to x 152 and 1 maps to 346, so -0.3 gives 152
 * - 58.2 = 93.8 and 1.3 gives 404.2.
 */
using System.Reflection;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class LineAmountViewTests:TestCollectionObject {
	public LineAmountView view;
	
	override public ICallable[] GetTests() => new ICallable[] { new TestCallable(TheIndicatorMovesToTheCorrectPosition)};

	virtual public bool TheIndicatorMovesToTheCorrectPosition() {
		view.SetToPosition(0.2f);
		AssertSmallDistance(view.indicator.transform.position, new Vector3(190.8f, 49.3f, 0));
		view.SetToPosition(0.8f);
		AssertSmallDistance(view.indicator.transform.position, new Vector3(307.2f, 49.3f, 0));
		view.SetToPosition(-0.3f);
		AssertSmallDistance(view.indicator.transform.position, new Vector3(93.8f, 49.3f, 0));
		view.SetToPosition(1.0f);
		AssertSmallDistance(view.indicator.transform.position, new Vector3(346f, 49.3f, 0));
		view.SetToPosition(1.3f);
		AssertSmallDistance(view.indicator.transform.position, new Vector3(404.2f, 49.3f, 0));
		return Complete(MethodBase.GetCurrentMethod());
	}
}
