/*
 * Drives MainMenuView.Update by hand with a fixed time step and checks the camera's x position at
 * four points. This proves the camera stays put until movingCamera is set, and that it afterwards
 * wraps back to its start instead of drifting away.
 */
#pragma warning disable 1591

[System.Serializable]
public class MainMenuViewTests : TestCollectionObject
{
	private sealed class TestCallable : Boo.Lang.ICallable
	{
		private readonly System.Func<bool> test;

		public TestCallable(System.Func<bool> test)
		{
			this.test = test;
		}

		public object Call(object[] args)
		{
			return test();
		}
	}

	/// <summary>
	/// Has to be assigned before the test runs; the test moves this camera but does not create one.
	/// </summary>
	public UnityEngine.Camera mainMenuCamera;

	public MainMenuViewTests() {}
	#region GetTests
	public override Boo.Lang.ICallable[] GetTests() { return new Boo.Lang.ICallable[]{new TestCallable(TheCameraDoesNotMoveOffItsTrajectory)}; }
	#endregion GetTests

	#region RunUpdateFunctionNTimes
	public virtual void RunUpdateFunctionNTimes(MainMenuView view, int n)
	{
		for(int i = 0; i < n; i++)
		{
			view.Update();
		}
	}
	#endregion RunUpdateFunctionNTimes

	#region TheCameraDoesNotMoveOffItsTrajectory
	public virtual bool TheCameraDoesNotMoveOffItsTrajectory()
	{
		mainMenuCamera.transform.position = new UnityEngine.Vector3(10, 10, 10);
                
		UnityEngine.Transform treeLeftComponent = new UnityEngine.GameObject().GetComponent<UnityEngine.Transform>();
		treeLeftComponent.transform.position = new UnityEngine.Vector3(10, 10, 10);
                
		UnityEngine.Transform treeRightComponent = new UnityEngine.GameObject().GetComponent<UnityEngine.Transform>();
		treeRightComponent.transform.position = new UnityEngine.Vector3(20, 20, 20);
                
		MainMenuView view = new MainMenuView();
                
		view.mainMenuCamera = mainMenuCamera;
		view.cameraSpeed = 0.2f;
		// A time of 1 makes each Update advance x by exactly cameraSpeed, 0.2, independent of
		// frame rate.
		view.time = 1;
		view.treeLeft = treeLeftComponent;
		view.treeRight = treeRightComponent;
		view.Start();
                
		// movingCamera is still false here, so these 98 calls must leave the camera at (10, 10,
		// 10).
		RunUpdateFunctionNTimes(view, 98);
		UnityEngine.Vector3 positionA = mainMenuCamera.transform.position;
		
                
		view.movingCamera = true;
		RunUpdateFunctionNTimes(view, 123);
		UnityEngine.Vector3 positionB = mainMenuCamera.transform.position;
		RunUpdateFunctionNTimes(view, 123);
		UnityEngine.Vector3 positionC = mainMenuCamera.transform.position;
		RunUpdateFunctionNTimes(view, 534);
		UnityEngine.Vector3 positionD = mainMenuCamera.transform.position;
		
		// The tree spacing is 10, and the expected values match a wrap every 50 updates: 123 =
		// 2×50 + 23 gives 10 + 23×0.2 = 14.6, 246 calls give 19.2 and 780 give 16. Unity's Vector3
		// == allows a small tolerance.
		return AssertAndComplete(positionA == new UnityEngine.Vector3(10, 10, 10) && positionB == new UnityEngine.Vector3(14.6f, 10, 10) && positionC == new UnityEngine.Vector3(19.2f, 10, 10) && positionD == new UnityEngine.Vector3(16, 10, 10), System.Reflection.MethodInfo.GetCurrentMethod());
	}
	#endregion TheCameraDoesNotMoveOffItsTrajectory
}
