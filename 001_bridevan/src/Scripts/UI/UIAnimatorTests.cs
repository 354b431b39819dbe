/*
 * Self-checks for UIAnimator, run as a TestCollectionObject. Each test builds a fresh object and
 * drives UpdateAnimation with hand-picked times instead of the frame clock. It then asserts
 * positions, sizes or scales at checkpoints.
 */
using GameObject = UnityEngine.GameObject;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;

[System.Serializable]
public class UIAnimatorTests : TestCollectionObject {
	/// <summary>
	/// Adapts a bool-returning test method to the Boo ICallable form that GetTests returns.
	/// </summary>
	private class TestCallable : Boo.Lang.ICallable {
		private System.Func<bool> test;

		public TestCallable (System.Func<bool> test) {
			this.test = test;
		}

		public object Call (object[] args) {
			return test();
		}
	}

	public override Boo.Lang.ICallable[] GetTests () {
		return new Boo.Lang.ICallable[] {new TestCallable(PositionAnimationsWorkCorrectly), new TestCallable(SizeAnimationsWorkCorrectly), new TestCallable(PulsatingAnimationsWorkCorrectly)};
	}

	/// <summary>
	/// The Image brings the RectTransform the animator moves; its default 100 by 100 size is the
	/// starting point the size test checks.
	/// </summary>
	public virtual UIAnimator CreateUIAnimator () {
		GameObject interfaceButtonObject = new GameObject("ObjectToBeAnimated");
		interfaceButtonObject.AddComponent(typeof(UnityEngine.UI.Image));
		return (UIAnimator) interfaceButtonObject.AddComponent(typeof(UIAnimator));
	}

	public virtual bool PositionAnimationsWorkCorrectly () {
		UIAnimator animator = CreateUIAnimator();

		animator.SetGoalPosition(new Vector3(100, 100, 100));
		animator.StartAnimation(10, 2, null);

		// Fake that the animation started at frame 0
		animator.startTime = 2;

		float currentTime = 0;

		AssertSmallDistance(animator.gameObject.transform.position, new Vector3(0, 0, 0));
		// Updates at times 0 and 1 fall before startTime and do nothing, and time 2 gives t = 0.
		// Then each step moves a share t of the remaining distance: 10 at time 3, 28 at time 4.
		for (int i = 0; i < 5; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		// The expected z is 0 because anchoredPosition is two-dimensional, so the goal's z of 100
		// is dropped.
		AssertSmallDistance(animator.gameObject.transform.position, new Vector3(28.0f, 28.0f, 0));
		// The remaining gap of 72 shrinks by factors 0.7, 0.6, 0.5, 0.4 and 0.3 to about 1.8,
		// giving 98.2. t then reaches 1 at time 12.
		for (int i = 0; i < 5; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		AssertSmallDistance(animator.gameObject.transform.position, new Vector3(98.2f, 98.2f, 0));
		for (int i = 0; i < 5; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		AssertSmallDistance(animator.gameObject.transform.position, new Vector3(100, 100, 0));
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool SizeAnimationsWorkCorrectly () {
		UIAnimator animator = CreateUIAnimator();

		animator.SetGoalSize(new Vector3(50, 50));
		animator.StartAnimation(10, 2, null);

		// Fake that the animation started at frame 0
		animator.startTime = 2;

		float currentTime = 0;

		AssertSmallDistance(animator.gameObject.GetComponent<UnityEngine.RectTransform>().sizeDelta, new Vector3(100, 100, 0));
		// The same easing runs from 100 toward 50: 95 at time 3, then 86. The remaining 36 later
		// shrinks by the same factors to about 0.9, hence 50.9.
		for (int i = 0; i < 5; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		AssertSmallDistance(animator.gameObject.GetComponent<UnityEngine.RectTransform>().sizeDelta, new Vector3(86, 86, 0));
		for (int i = 0; i < 5; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		AssertSmallDistance(animator.gameObject.GetComponent<UnityEngine.RectTransform>().sizeDelta, new Vector3(50.9f, 50.9f, 0));
		for (int i = 0; i < 5; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		AssertSmallDistance(animator.gameObject.GetComponent<UnityEngine.RectTransform>().sizeDelta, new Vector3(50, 50, 0));

		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Duration is 3 with no delay. The object has no children, so a single animator swings between
	/// scale 3 and its starting 1 by 1. The loops of five and seven updates are set to land on each
	/// end in turn.
	/// </summary>
	public virtual bool PulsatingAnimationsWorkCorrectly () {
		UnityEngine.RectTransform rectTransform = (UnityEngine.RectTransform) new GameObject("PulsatingObject").AddComponent(typeof(UnityEngine.RectTransform));
		UIAnimator animator = UIAnimator.Pulsate(rectTransform, new Vector2(3.0f, 3.0f), 3, 0);

		float currentTime = 0;

		for (int i = 0; i < 5; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		AssertSmallDistance(animator.gameObject.GetComponent<UnityEngine.RectTransform>().localScale, new Vector2(3.0f, 3.0f));

		for (int i = 0; i < 7; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		AssertSmallDistance(animator.gameObject.GetComponent<UnityEngine.RectTransform>().localScale, new Vector2(1.0f, 1.0f));

		for (int i = 0; i < 7; i++) {
			animator.UpdateAnimation(currentTime);
			currentTime += 1;
		}

		AssertSmallDistance(animator.gameObject.GetComponent<UnityEngine.RectTransform>().localScale, new Vector2(3.0f, 3.0f));

		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}
}
