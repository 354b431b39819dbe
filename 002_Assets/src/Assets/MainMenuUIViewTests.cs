/*
 * Runs two checks on MainMenuUIView outside a scene. The first builds the scenario list from the
 * real scenario bundles and inspects where the generated children land and how opaque their labels
 * are. The second checks that ChangeOpacityOfCollectionObject reaches both a Text child and an
 * Image child of a collection. Tests are handed out through GetTests as callables that wrap
 * bool-returning methods, and each test ends by passing its own MethodInfo to the base class's
 * completion helpers.
 */
#pragma warning disable 1591

[System.Serializable]
public class MainMenuUIViewTests : TestCollectionObject
{
	/// <summary>
	/// Adapts a parameterless bool method to Boo's ICallable so the base class can invoke it; the
	/// call arguments are ignored and the result comes back boxed.
	/// </summary>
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

	public MainMenuUIViewTests() {}
	#region GetTests
	/// <summary>
	/// Each entry binds one test method, so a new test also needs a TestCallable added here.
	/// </summary>
	public override Boo.Lang.ICallable[] GetTests() { return new Boo.Lang.ICallable[]{new TestCallable(ScenariosAreGeneratedOnTheCorrectPositions), new TestCallable(ChangeOpacityOfCollectionObjectLeadsToCorrectOpacities)}; }
	#endregion GetTests

	#region ScenariosAreGeneratedOnTheCorrectPositions
	public virtual bool ScenariosAreGeneratedOnTheCorrectPositions()
	{
		AssetBundleController assetBundleController = new AssetBundleController();
		
		assetBundleController.Start();
		UnityEngine.GameObject testObject = new UnityEngine.GameObject("Collection");
                
		testObject.transform.position = new UnityEngine.Vector3(10, 10, 10);
                
		ScenarioImporter importer = new ScenarioImporter();
                
		ScenarioDefinition[] scenarios = importer.ImportAllScenarios(assetBundleController.scenarioBundles, false);
                
		MainMenuUIView mainMenuUIView = new MainMenuUIView();
                
		// The same object fills all three slots, so the child lookups below all search one
		// hierarchy rooted at testObject.
		mainMenuUIView.scenarioViewCollectionObject = testObject;
                
		mainMenuUIView.scenarioAreaObject = testObject;
                
		mainMenuUIView.scenarioScrollingViewPort = testObject;
                
		mainMenuUIView.scenarioBundles = assetBundleController.scenarioBundles;
                
		mainMenuUIView.ShowScenarios(scenarios);
                
		// Expected values are world positions, with testObject placed at (10, 10, 10); the second
		// check keeps x and z at 10.
		AssertSmallDistance(testObject.transform.GetChild(2).GetChild(2).transform.position, new UnityEngine.Vector3(-30, -230, 0));
                
		AssertSmallDistance(testObject.transform.GetChild(3).GetChild(1).transform.position, new UnityEngine.Vector3(10f, -395f, 10f));
                
		// The first label is expected at alpha 0.8 and the third at 0.2, so label opacity is
		// checked to differ by position in the list.
		AssertEquals(testObject.transform.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().color.a, 0.8f);
                
		AssertEquals(testObject.transform.GetChild(2).GetChild(1).GetComponent<UnityEngine.UI.Text>().color.a, 0.2f);
                
		assetBundleController.CloseAllBundles();
                
		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}
	#endregion ScenariosAreGeneratedOnTheCorrectPositions

	#region ChangeOpacityOfCollectionObjectLeadsToCorrectOpacities
	public virtual bool ChangeOpacityOfCollectionObjectLeadsToCorrectOpacities()
	{
		UnityEngine.GameObject testObject = new UnityEngine.GameObject("Collection");
                
		// Adding a Text or Image also adds the CanvasRenderer whose alpha is read later.
		UnityEngine.UI.Text textObject = new UnityEngine.GameObject("Text").AddComponent<UnityEngine.UI.Text>();
		textObject.transform.parent = testObject.transform;
                
		UnityEngine.UI.Image imageObject = new UnityEngine.GameObject("Image").AddComponent<UnityEngine.UI.Image>();
		imageObject.transform.parent = testObject.transform;
                
		MainMenuUIView view = new MainMenuUIView();
                
		view.ChangeOpacityOfCollectionObject(0.8f, testObject, 1);
                
		float textAlphaAfter = textObject.GetComponent<UnityEngine.CanvasRenderer>().GetAlpha();
                
		float imageAlphaAfter = imageObject.GetComponent<UnityEngine.CanvasRenderer>().GetAlpha();
                
		// Both renderers must end near 0.212, compared with Mathf.Approximately's small tolerance
		// rather than exact equality.
		return AssertAndComplete(UnityEngine.Mathf.Approximately(textAlphaAfter, 0.212f) && UnityEngine.Mathf.Approximately(imageAlphaAfter, 0.212f), System.Reflection.MethodInfo.GetCurrentMethod());
	}
	#endregion ChangeOpacityOfCollectionObjectLeadsToCorrectOpacities
}
