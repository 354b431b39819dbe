/*
 * Exercises WorldUIView in isolation by building it with `new`, wiring its fields by hand to the
 * serialized example objects or to fresh GameObjects, calling one of its methods, and checking the
 * resulting alpha values, label texts, active flags, child counts or explanation views. GetTests
 * wraps each check method as a Boo ICallable so the surrounding TestCollectionObject machinery can
 * run them, and each check reports through AssertEquals, AssertNotEquals, AssertAndComplete or
 * Complete. Several checks share the same example objects, so what one call writes into them can
 * be overwritten by a later call in the same test.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang;

[System.Serializable]
public class WorldUIViewTests : TestCollectionObject {

	public GameObject canvas;
	public HoverToDelegate exampleHoverToDelegate;
	public GameObject exampleGameObject;
	public Text exampleText;

	/// <summary>
	/// Adapts a parameterless bool check to Boo's ICallable: Call ignores its arguments and returns
	/// the check's result boxed as an object.
	/// </summary>
	private class TestCallable : ICallable {
		private readonly System.Func<bool> test;

		public TestCallable (System.Func<bool> test) {
			this.test = test;
		}

		public object Call (object[] args) {
			return test();
		}
	}

	/// <summary>
	/// Returns the eight checks in a fixed order; a new check only runs if it is added to this
	/// array.
	/// </summary>
	public override ICallable[] GetTests () {
		return new ICallable[] {
			new TestCallable(SettingTheOpacityOfItemsChangesTheOpacities),
			new TestCallable(UpdatingTheAgeOfThePlantInFocusChangesTheLabel),
			new TestCallable(DetailViewsSnapToTheCorrectDirection),
			new TestCallable(DetailExplanationsAreOnlyCreatedWhenNeeded),
			new TestCallable(ChangingDetailModusAblesAndDisablesTheMutateFruitButton),
			new TestCallable(TheCorrectTimeIndicationsAreShown),
			new TestCallable(SetTopRowButtonsActivenessSetsActivenessCorrectly),
			new TestCallable(DetailExplanationsDoNotUpdateDuringAnimations)
		};
	}

	/// <summary>
	/// Reads the alpha of the Image on the given object, so the object must carry an Image
	/// component or the color access fails.
	/// </summary>
	public virtual float GetOpacityForGameObject (GameObject gameObject) {
		return gameObject.GetComponent<Image>().color.a;
	}

	public virtual float GetOpacityForHoverToDelegate (HoverToDelegate hoverToDelegate) {
		return hoverToDelegate.gameObject.GetComponent<Image>().color.a;
	}

	/// <summary>
	/// Builds a view whose every prefab slot, including both single-entry energy dot arrays, points
	/// at the one exampleGameObject, so anything instantiated from a prefab is a copy of it. The
	/// close cross, the labels and both panels get their own new GameObjects so later reads of
	/// exampleText are not overwritten through them.
	/// </summary>
	public virtual WorldUIView CreateUIViewWithPrefabs () {
		WorldUIView result = new WorldUIView();
		result.canvas = this.canvas;
		result.detailExplanationCirclePrefab = exampleGameObject;
		result.detailExplanationDiagonalLinePrefab = exampleGameObject;
		result.visualizationBackgroundPrefab = exampleGameObject;
		result.longVisualizationBackgroundPrefab = exampleGameObject;
		result.halveEnergyDotPrefab = exampleGameObject; 
		result.orderedEmptyEnergyDotPrefabs = new GameObject[] { exampleGameObject};
		result.orderedEnergyDotPrefabs = new GameObject[] { exampleGameObject};
		result.sunLightPrefab = exampleGameObject;
		result.healthBarLeftBackGroundPrefab = exampleGameObject;
		result.healthBarRightBackGroundPrefab = exampleGameObject;
		result.healthBarLeftForeGroundPrefab = exampleGameObject;
		result.healthBarRightForeGroundPrefab = exampleGameObject;
		result.mutateFruitButton = exampleHoverToDelegate;
		result.closeCross = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		result.ageLabel = (Text)new GameObject(string.Empty).AddComponent(typeof(Text));
		result.speciesLabel = (Text)new GameObject(string.Empty).AddComponent(typeof(Text));
		result.noMutationText = (Text)new GameObject(string.Empty).AddComponent(typeof(Text));
		result.mutateFruitText = (Text)new GameObject(string.Empty).AddComponent(typeof(Text));
		result.statPanel = new GameObject(string.Empty);
		result.timePanel = new GameObject(string.Empty);
		return result;
	}

	/// <summary>
	/// The no-detail opacity is read before the plant call because exampleGameObject serves as
	/// timePanel first and statPanel second, so the second call overwrites its alpha. The expected
	/// alphas are the requested opacity times 0.17 (0.24 × 0.17 = 0.0408, 0.86 × 0.17 = 0.1462),
	/// and the text alpha is expected within 0.1 of 0.86 × 0.6 = 0.516.
	/// </summary>
	public virtual bool SettingTheOpacityOfItemsChangesTheOpacities () {
		WorldUIView worldUIView = new WorldUIView();
		worldUIView.noDetailButtons = new HoverToDelegate[] {exampleHoverToDelegate, exampleHoverToDelegate};
		worldUIView.timePanel = exampleGameObject;
		worldUIView.timeSpeedButtons[0] = exampleHoverToDelegate;
		worldUIView.timeJumpButton = exampleHoverToDelegate;
		worldUIView.SetOpacityOfNoDetailViewItems(0.24f);
		float noDetailHoverToDelegateOpacity = GetOpacityForHoverToDelegate(exampleHoverToDelegate);
		float noDetailGameObjectOpacity = GetOpacityForGameObject(exampleGameObject);
		// Empty arrays leave these collections with nothing to change, so only the dark text
		// labels, the mutate button and the stat panel are checked in the plant call.
		worldUIView.lightDetailViewTextLabels = new Text[0];
		worldUIView.visualizations = new GameObject[0];
		worldUIView.darkDetailViewTextLabels = new Text[] {exampleText, exampleText};
		worldUIView.mutateFruitButton = exampleHoverToDelegate;
		worldUIView.statPanel = exampleGameObject;
		worldUIView.SetOpacityOfPlantDetailViewItems(0.86f);
		float plantGameObjectOpacity = GetOpacityForGameObject(exampleGameObject);
		float plantTextOpacity = exampleText.color.a;
		return AssertAndComplete(
			Mathf.Approximately(noDetailHoverToDelegateOpacity, 0.0408f)
			&& Mathf.Approximately(noDetailGameObjectOpacity, 0.0408f)
			&& plantGameObjectOpacity == 0.1462f
			&& plantTextOpacity - 0.516f < 0.1f && plantTextOpacity - 0.516f > -0.1f
			, MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Expects the singular form for one day and the plural for more: 1 gives "1 day old", 4 gives
	/// "4 days old".
	/// </summary>
	public virtual bool UpdatingTheAgeOfThePlantInFocusChangesTheLabel () {
		WorldUIView worldUIView = new WorldUIView();
		worldUIView.ageLabel = exampleText;
		worldUIView.UpdateAgeOfOrganismInFocus(1);
		string textAfter1Day = exampleText.text;
		worldUIView.UpdateAgeOfOrganismInFocus(4);
		string textAfter4Days = exampleText.text;
		return AssertAndComplete(textAfter1Day == "1 day old" && textAfter4Days == "4 days old", MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Runs the explanation update twice with different screen positions and checks the down and
	/// left flags of views 0, 1 and 2 (health, leaf, ovule in the order their positions are set).
	/// In both rounds no view is expected to point down, and only the health view is expected to
	/// point left.
	/// </summary>
	public virtual bool DetailViewsSnapToTheCorrectDirection () {
		WorldUIView worldUIView = CreateUIViewWithPrefabs();
		worldUIView.healthDetailExplanationScreenPosition = new Vector3(0, 0, 0);
		worldUIView.leafDetailExplanationScreenPosition = new Vector3(10, 10, 10);
		worldUIView.ovuleDetailExplanationScreenPosition = new Vector3(20, 20, 20);
		worldUIView.UpdatePlantDetailExplanations(false);
		bool healthIsDown = worldUIView.detailExplanationViews[0].down;
		bool healthIsLeft = worldUIView.detailExplanationViews[0].left;
		bool leafIsDown = worldUIView.detailExplanationViews[1].down;
		bool leafIsLeft = worldUIView.detailExplanationViews[1].left;
		bool ovuleIsDown = worldUIView.detailExplanationViews[2].down;
		bool ovuleIsLeft = worldUIView.detailExplanationViews[2].left;
		worldUIView.healthDetailExplanationScreenPosition = new Vector3(0, 100, 100);
		worldUIView.leafDetailExplanationScreenPosition = new Vector3(1000, 0, 0);
		worldUIView.ovuleDetailExplanationScreenPosition = new Vector3(50, 100, 20);
		worldUIView.UpdatePlantDetailExplanations(false);
		bool healthIsDown2 = worldUIView.detailExplanationViews[0].down;
		bool healthIsLeft2 = worldUIView.detailExplanationViews[0].left;
		bool leafIsDown2 = worldUIView.detailExplanationViews[1].down;
		bool leafIsLeft2 = worldUIView.detailExplanationViews[1].left;
		bool ovuleIsDown2 = worldUIView.detailExplanationViews[2].down;
		bool ovuleIsLeft2 = worldUIView.detailExplanationViews[2].left;
		AssertEquals(healthIsDown, false);
		AssertEquals(leafIsDown, false);
		AssertEquals(ovuleIsDown, false);
		AssertEquals(healthIsLeft, true);
		AssertEquals(leafIsLeft, false);
		AssertEquals(ovuleIsLeft, false);
		AssertEquals(healthIsDown2, false);
		AssertEquals(leafIsDown2, false);
		AssertEquals(ovuleIsDown2, false);
		AssertEquals(healthIsLeft2, true);
		AssertEquals(leafIsLeft2, false);
		AssertEquals(ovuleIsLeft2, false);
		return Complete(MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Compares the canvas child count before and after each update. Setting only the health
	/// position and updating is expected to add three children, and then also setting the leaf
	/// position and updating is expected to add three more.
	/// </summary>
	public virtual bool DetailExplanationsAreOnlyCreatedWhenNeeded () {
		WorldUIView worldUIView = CreateUIViewWithPrefabs();
		int oldChildCount = canvas.transform.childCount;
		worldUIView.healthDetailExplanationScreenPosition = new Vector3(10, 10, 10);
		worldUIView.UpdatePlantDetailExplanations(false);
		int childCountWithCircle = canvas.transform.childCount;
		worldUIView.leafDetailExplanationScreenPosition = new Vector3(10, 10, 10);
		worldUIView.UpdatePlantDetailExplanations(false);
		int childCountWithDiagonalLine = canvas.transform.childCount;
		return AssertAndComplete(
			childCountWithCircle - oldChildCount == 3
			&& childCountWithDiagonalLine - childCountWithCircle == 3
			, MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// The mutate button starts inactive, and after Start in the no-detail mode it is expected to
	/// stay inactive. Switching to the plant mode is expected to show it at alpha 0.25, or at 0.12
	/// once mutateButtonIsActive is cleared and the mode is set again. Turning animated off means
	/// these values are read straight after each call.
	/// </summary>
	public virtual bool ChangingDetailModusAblesAndDisablesTheMutateFruitButton () {
		WorldUIView worldUIView = CreateUIViewWithPrefabs();
		worldUIView.mutateFruitButton.gameObject.SetActive(false);
		worldUIView.animated = false;
		worldUIView.Start();
		bool mutateIsActiveNoDetail = worldUIView.mutateFruitButton.gameObject.activeSelf;
		worldUIView.SetDetailModus(DetailModus.Plant);
		bool mutateIsActivePlant = worldUIView.mutateFruitButton.gameObject.activeSelf;
		float mutateIsActiveOpacity = worldUIView.mutateFruitButton.GetComponent<Image>().color.a;
		worldUIView.mutateButtonIsActive = false;
		worldUIView.SetDetailModus(DetailModus.Plant);
		float mutateIsInactiveOpacity = worldUIView.mutateFruitButton.GetComponent<Image>().color.a;
		AssertEquals(mutateIsActiveNoDetail, false);
		AssertEquals(mutateIsActivePlant, true);
		AssertEquals(mutateIsActiveOpacity, 0.25f);
		AssertEquals(mutateIsInactiveOpacity, 0.12f);
		return Complete(MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Expects the millennia label to hold the whole thousands and the years label the remainder,
	/// with singular words at 1. Traced: 1500 gives "1 millenium" and "500 years", 1000000 gives
	/// "1000 millenia" and "0 years", and 1 gives "0 millenia" and "1 year".
	/// </summary>
	public virtual bool TheCorrectTimeIndicationsAreShown () {
		GameObject firstGameObject = new GameObject(string.Empty);
		GameObject secondGameObject = new GameObject(string.Empty);
		Text millenniaText = (Text)firstGameObject.AddComponent(typeof(Text));
		Text yearsText = (Text)secondGameObject.AddComponent(typeof(Text));
		WorldUIView worldUIView = CreateUIViewWithPrefabs();
		worldUIView.milleniaIndicator = millenniaText;
		worldUIView.yearsIndicator = yearsText;
		worldUIView.UpdateTimeIndicators(0);
		string a = millenniaText.text;
		string a2 = yearsText.text;
		worldUIView.UpdateTimeIndicators(1);
		string b = millenniaText.text;
		string b2 = yearsText.text;
		worldUIView.UpdateTimeIndicators(500);
		string c = millenniaText.text;
		string c2 = yearsText.text;
		worldUIView.UpdateTimeIndicators(1500);
		string d = millenniaText.text;
		string d2 = yearsText.text;
		worldUIView.UpdateTimeIndicators(1000000);
		string e = millenniaText.text;
		string e2 = yearsText.text;
		return AssertAndComplete(
			a == "0 millenia" && b == "0 millenia" && c == "0 millenia" && d == "1 millenium" && e == "1000 millenia"
			&& a2 == "0 years" && b2 == "1 year" && c2 == "500 years" && d2 == "500 years" && e2 == "0 years"
			, MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Gives every top-row button, the mutate button, both labels and the close cross its own new
	/// GameObject before Start, because the shared example objects from CreateUIViewWithPrefabs
	/// would tie the buttons' active states together. Only the create-animal and cell-info buttons
	/// are checked: inactive after passing false, active again after passing true.
	/// </summary>
	public virtual bool SetTopRowButtonsActivenessSetsActivenessCorrectly () {
		WorldUIView worldUIView = CreateUIViewWithPrefabs();
		worldUIView.animated = false;
		worldUIView.timeSpeedButtons[0] = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.timeJumpButton = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.objectiveButton = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.createPlantButton = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.createAnimalButton = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.worldViewModusButton = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.cellInfoButton = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.speciesListViewButton = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.mutateFruitButton = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.ageLabel = (Text)new GameObject(string.Empty).AddComponent(typeof(Text));
		worldUIView.speciesLabel = (Text)new GameObject(string.Empty).AddComponent(typeof(Text));
		worldUIView.closeCross = (HoverToDelegate)new GameObject(string.Empty).AddComponent(typeof(HoverToDelegate));
		worldUIView.Start();
		worldUIView.SetTopRowButtonsActiveness(false);
		bool createAnimalButtonIsActive = worldUIView.createAnimalButton.gameObject.activeSelf;
		bool cellInfoButtonIsActive = worldUIView.cellInfoButton.gameObject.activeSelf;
		worldUIView.SetTopRowButtonsActiveness(true);
		bool createAnimalButtonIsActive2 = worldUIView.createAnimalButton.gameObject.activeSelf;
		bool cellInfoButtonIsActive2 = worldUIView.cellInfoButton.gameObject.activeSelf;
		return AssertAndComplete(
			createAnimalButtonIsActive == false && cellInfoButtonIsActive == false
			&& createAnimalButtonIsActive2 == true && cellInfoButtonIsActive2 == true
			, MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Keeps a reference to the health explanation view from the first update and compares it by
	/// identity. While numberOfAnimationsCurrentlyBusy is 1, an update is expected to leave the
	/// same view object in place. After AnimationNoLongerBusy, the next update is expected to put a
	/// different view object there.
	/// </summary>
	public virtual bool DetailExplanationsDoNotUpdateDuringAnimations () {
		WorldUIView worldUIView = CreateUIViewWithPrefabs();
		worldUIView.healthDetailExplanationScreenPosition = new Vector3(0, 0, 0);
		worldUIView.leafDetailExplanationScreenPosition = new Vector3(10, 10, 10);
		worldUIView.ovuleDetailExplanationScreenPosition = new Vector3(20, 20, 20);
		worldUIView.UpdatePlantDetailExplanations(false);
		DetailExplanationView detailExplanationViewAfterFirstCall = worldUIView.detailExplanationViews[0];
		worldUIView.numberOfAnimationsCurrentlyBusy = 1;
		worldUIView.UpdatePlantDetailExplanations(false);
		AssertEquals(detailExplanationViewAfterFirstCall, worldUIView.detailExplanationViews[0]);
		worldUIView.AnimationNoLongerBusy();
		detailExplanationViewAfterFirstCall = worldUIView.detailExplanationViews[0];
		worldUIView.UpdatePlantDetailExplanations(false);
		AssertNotEquals(detailExplanationViewAfterFirstCall, worldUIView.detailExplanationViews[0]);
		return Complete(MethodInfo.GetCurrentMethod());
	}
}
