/*
 * Tests for the species list view, collected as nine Boo-callable checks by GetTests, each
 * building its own view, acting on it, closing the asset bundles and passing one combined boolean
 * to AssertAndComplete. Two builders feed the tests: CreateSpeciesListView wires a bare view with
 * a fresh asset bundle controller and two arrow buttons, and
 * CreateSpeciesListViewReadyForShowingPlants adds canvases, camera, screen and cell sizes and ten
 * species shown on the second page. The tests cover position normalization, arrow and page state,
 * text creation, label placement, clickable area sizing and highlighting, option button placement,
 * page changes and re-activation. The controller field is shared state, so each test closes its
 * bundles before building another view.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public partial class SpeciesListViewTests : TestCollectionObject
{
	/// <summary>
	/// Used only by the plant-ready builder, which assigns it as both the organism models canvas
	/// and the regular canvas.
	/// </summary>
	public Transform canvas;
	public Camera worldCamera;
	/// <summary>
	/// Replaced on every CreateSpeciesListView call, so CloseAllBundles through this field reaches
	/// only the controller of the most recently built view.
	/// </summary>
	public AssetBundleController assetBundleController;
	
	/// <summary>
	/// Adapts a parameterless bool test method to the Boo callable interface that
	/// TestCollectionObject.GetTests returns.
	/// </summary>
	private class TestCallable : Boo.Lang.ICallable
	{
		private readonly Func<bool> test;
		
		public TestCallable(Func<bool> test)
		{
			this.test = test;
		}
		
		/// <summary>
		/// Ignores args and returns the test's bool boxed as object.
		/// </summary>
		public object Call(object[] args)
		{
			return this.test();
		}
	}
	
	/// <summary>
	/// Lists the nine test methods in a fixed order, each wrapped so it runs only when its callable
	/// is invoked.
	/// </summary>
	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[] {
			new TestCallable(TheExampleModelStartPositionIsCorrectlyNormalized),
			new TestCallable(TheCorrectArrowButtonsAreActivatedAndDeactivatedWhenSwitchingPages),
			new TestCallable(ShowTextReturnsAnObjectWithTheCorrectProperties),
			new TestCallable(ShowSpeciesAddsTheCorrectLabelsCorrespondingToThePageOnTheCorrectPosition),
			new TestCallable(UpdateClickableAreaSizeResultsInTheCorrectSize),
			new TestCallable(HighlightingClickableAreasWorks),
			new TestCallable(SpeciesOptionButtonsAreCreatedOnTheCorrectLocations),
			new TestCallable(WhenGoingToANewPagePreviousClickableAreasAreDestroyed),
			new TestCallable(ActivatingTheListAgainShowsItsFirstPage)
		};
	}
	
	/// <summary>
	/// Builds a three-segment stem in which every segment carries a leaf on its north side and the
	/// last one also carries ovules on its south and west sides.
	/// </summary>
	public virtual PlantDefinition CreateSimplePlantDefinition() {
		var basicLeaf = new LeafDefinition(0, "basicLeaf");
		var basicOvule = new OvuleDefinition("basicOvule");
		var stemSegment1 = new BranchPartDefinition(15, new Vector2(0,0), 0.8f);
		var stemSegment2 = new BranchPartDefinition(15, new Vector2(0,0), 0.7f);
		var stemSegment3 = new BranchPartDefinition(15, new Vector2(0,0), 0.7f);
		// The same leaf instance is attached to all three segments, and the same ovule instance to
		// both sides of the third.
		stemSegment1.children[BranchPartSide.North] = basicLeaf;
		stemSegment2.children[BranchPartSide.North] = basicLeaf;
		stemSegment3.children[BranchPartSide.North] = basicLeaf;
		stemSegment3.children[BranchPartSide.South] = basicOvule;
		stemSegment3.children[BranchPartSide.West] = basicOvule;
		return new PlantDefinition(5) {stem = new BranchPartDefinition[] {stemSegment1, stemSegment2, stemSegment3}, rootDepth = 10, rootCoverage = 10};
	}
	
	/// <summary>
	/// Creates a view with only the pieces the simpler tests need: its own collection object, an
	/// importer fed from a newly started bundle controller, and two arrow buttons on new
	/// GameObjects.
	/// </summary>
	public virtual SpeciesListView CreateSpeciesListView() {
		// Start runs before the importer reads bodyPartBundles from this controller.
		this.assetBundleController = new AssetBundleController();
		this.assetBundleController.Start();
		var speciesListView = (new GameObject()).AddComponent(typeof(SpeciesListView)) as SpeciesListView;
		speciesListView.speciesListViewCollectionObject = new GameObject();
		speciesListView.organismObjectFileImporter = new OrganismObjectFileImporter();
		speciesListView.organismObjectFileImporter.bodyPartBundles = this.assetBundleController.bodyPartBundles;
		// The arrow buttons are plain components, so the tests can read their GameObject
		// activeSelf flags directly.
		HoverToDelegate leftArrowButton = (new GameObject()).AddComponent(typeof(HoverToDelegate)) as HoverToDelegate;
		HoverToDelegate rightArrowButton = (new GameObject()).AddComponent(typeof(HoverToDelegate)) as HoverToDelegate;
		speciesListView.leftArrowButton = leftArrowButton;
		speciesListView.rightArrowButton = rightArrowButton;
		// Six species per page is the basis of all page arithmetic in these tests: 7 species make
		// two pages and 14 make three.
		speciesListView.numberOfSpeciesPerPage = 6;
		return speciesListView;
	}
	
	/// <summary>
	/// Extends the basic view so ShowSpecies can lay out plants, then shows ten species named A to
	/// J on page 1 and gives the view two option button prefabs.
	/// </summary>
	public virtual SpeciesListView CreateSpeciesListViewReadyForShowingPlants() {
		var speciesListView = CreateSpeciesListView();
		speciesListView.organismModelsCanvas = canvas;
		speciesListView.regularCanvas = canvas;
		speciesListView.worldCamera = worldCamera;
		var basicTestPlantDefinition = CreateSimplePlantDefinition();
		var speciesA = new SpeciesDefinition(basicTestPlantDefinition, "A", 0);
		var speciesB = new SpeciesDefinition(basicTestPlantDefinition, "B", 0);
		var speciesC = new SpeciesDefinition(basicTestPlantDefinition, "C", 0);
		var speciesD = new SpeciesDefinition(basicTestPlantDefinition, "D", 0);
		var speciesE = new SpeciesDefinition(basicTestPlantDefinition, "E", 0);
		var speciesF = new SpeciesDefinition(basicTestPlantDefinition, "F", 0);
		var speciesG = new SpeciesDefinition(basicTestPlantDefinition, "G", 0);
		var speciesH = new SpeciesDefinition(basicTestPlantDefinition, "H", 0);
		var speciesI = new SpeciesDefinition(basicTestPlantDefinition, "I", 0);
		var speciesJ = new SpeciesDefinition(basicTestPlantDefinition, "J", 0);
		// With a 100 by 100 screen the normalization test expects this start position to become
		// (1000, 1000, 10).
		speciesListView.speciesExampleModelStartPosition = new Vector3(10, 10, 10);
		speciesListView.screenHeight = 100;
		speciesListView.screenWidth = 100;
		speciesListView.UpdateNormalizedSpeciesExampleModelStartPosition();
		// Cell width and height of 10 set the spacing between laid-out entries that the later
		// position checks depend on.
		speciesListView.tableCellWidth = 10;
		speciesListView.tableCellHeight= 10;
		// With six per page, page 1 of the ten species holds the last four, G to J.
		speciesListView.page = 1;
		// ShowSpecies is called first with empty arrays and then with all ten species; the tests
		// inspect only what exists after the second call.
		speciesListView.ShowSpecies(new SpeciesDefinition[0], new bool[0]);
		speciesListView.ShowSpecies(new SpeciesDefinition[] {speciesA, speciesB, speciesC, speciesD, speciesE, speciesF, speciesG, speciesH, speciesI, speciesJ}, new bool[0]);
		// Assigned after ShowSpecies; two prefabs here lead the option button test to expect
		// exactly two buttons per highlighted area.
		speciesListView.orderedSpeciesOptionButtonPrefabs = new HoverToDelegate[] {
			(new GameObject(String.Empty)).AddComponent(typeof(HoverToDelegate)) as HoverToDelegate,
			(new GameObject(String.Empty)).AddComponent(typeof(HoverToDelegate)) as HoverToDelegate,
		};
		return speciesListView;
	}
	
	/// <summary>
	/// Expects x scaled by screen width and y by screen height with z kept: 100 by 100 turns (10,
	/// 10, 10) into (1000, 1000, 10), and 300 by 200 turns (0, 100, 250) into (0, 20000, 250), each
	/// within 0.1.
	/// </summary>
	public virtual bool TheExampleModelStartPositionIsCorrectlyNormalized()
	{
		var speciesListView = CreateSpeciesListView();
		speciesListView.screenWidth = 100;
		speciesListView.screenHeight = 100;
		speciesListView.speciesExampleModelStartPosition = new Vector3(10, 10, 10);
		speciesListView.UpdateNormalizedSpeciesExampleModelStartPosition();
		var firstNormalized = speciesListView.normalizedSpeciesExampleModelStartPosition;
		speciesListView.screenWidth = 300;
		speciesListView.screenHeight = 200;
		speciesListView.speciesExampleModelStartPosition = new Vector3(0, 100, 250);
		speciesListView.UpdateNormalizedSpeciesExampleModelStartPosition();
		var secondNormalized = speciesListView.normalizedSpeciesExampleModelStartPosition;
		this.assetBundleController.CloseAllBundles();
		// Both normalizations must match, since the results are joined with && into the single
		// value handed to AssertAndComplete.
		return AssertAndComplete(Vector3.Distance(firstNormalized, new Vector3(1000, 1000, 10)) < 0.1f && Vector3.Distance(secondNormalized, new Vector3(0, 20000, 250)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Checks arrow visibility across four cases: one species, seven species on the first page and
	/// on page 1, and fourteen species on page 1.
	/// </summary>
	public virtual bool TheCorrectArrowButtonsAreActivatedAndDeactivatedWhenSwitchingPages()
	{
		var testPlantDefinition = CreateSimplePlantDefinition();
		var speciesListView = this.CreateSpeciesListView();
		// A single species fits on one page, so neither arrow is expected to be active.
		speciesListView.lastShownSpecies = new SpeciesDefinition[] {new SpeciesDefinition(testPlantDefinition, String.Empty, 0)};
		speciesListView.UpdateArrowButtonsAndPageIndicator();
		var firstLeftArrowIsActive = speciesListView.leftArrowButton.gameObject.activeSelf;
		var firstRightArrowIsActive = speciesListView.rightArrowButton.gameObject.activeSelf;
		// Closed before the next CreateSpeciesListView call, which replaces the controller field.
		this.assetBundleController.CloseAllBundles();
		var speciesListView2 = this.CreateSpeciesListView();
		speciesListView2.lastShownSpecies = new SpeciesDefinition[] {
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0)
		};
		// Seven species at the initial page expect only the right arrow; after moving to page 1,
		// the last page, only the left arrow is expected.
		speciesListView2.UpdateArrowButtonsAndPageIndicator();
		var secondLeftArrowIsActive = speciesListView2.leftArrowButton.gameObject.activeSelf;
		var secondRightArrowIsActive = speciesListView2.rightArrowButton.gameObject.activeSelf;
		speciesListView2.page = 1;
		speciesListView2.UpdateArrowButtonsAndPageIndicator();
		var thirdLeftArrowIsActive = speciesListView2.leftArrowButton.gameObject.activeSelf;
		var thirdRightArrowIsActive = speciesListView2.rightArrowButton.gameObject.activeSelf;
		this.assetBundleController.CloseAllBundles();
		var speciesListView3 = this.CreateSpeciesListView();
		speciesListView3.lastShownSpecies =	new SpeciesDefinition[] {
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
			new SpeciesDefinition(testPlantDefinition, String.Empty, 0),
		};
		// Fourteen species make three pages, so on page 1 both arrows are expected active; only
		// the state after the second update is read.
		speciesListView3.UpdateArrowButtonsAndPageIndicator();
		speciesListView3.page = 1;
		speciesListView3.UpdateArrowButtonsAndPageIndicator();
		var fourthLeftArrowIsActive = speciesListView3.leftArrowButton.gameObject.activeSelf;
		var fourthRightArrowIsActive = speciesListView3.rightArrowButton.gameObject.activeSelf;
		this.assetBundleController.CloseAllBundles();
		return AssertAndComplete(
			!firstLeftArrowIsActive && !firstRightArrowIsActive && !secondLeftArrowIsActive && secondRightArrowIsActive && thirdLeftArrowIsActive && !thirdRightArrowIsActive && fourthLeftArrowIsActive && fourthRightArrowIsActive,
			MethodBase.GetCurrentMethod()
		);
	}
	
	/// <summary>
	/// Expects the second argument to become the Text content, the third the world position, the
	/// fourth the colour alpha and the fifth the font size.
	/// </summary>
	public virtual bool ShowTextReturnsAnObjectWithTheCorrectProperties()
	{
		var speciesListView = CreateSpeciesListView();
		var text = speciesListView.ShowText("A", "A", new Vector3(10, 10, 10), 0.8f, 10).GetComponent<Text>();
		var text2 = speciesListView.ShowText("B", "B", new Vector3(20, 20, 20), 0.6f, 12).GetComponent<Text>();
		this.assetBundleController.CloseAllBundles();
		return AssertAndComplete(
			text.text == "A" && text.gameObject.transform.position == new Vector3(10, 10, 10) && text.color.a == 0.8f && text.fontSize == 10 &&
			text2.text == "B" && text2.gameObject.transform.position == new Vector3(20, 20, 20) && text2.color.a == 0.6f && text2.fontSize == 12,
			MethodBase.GetCurrentMethod()
		);
	}
	
	/// <summary>
	/// Relies on the child order under the collection object after ShowSpecies on page 1 of A to J.
	/// </summary>
	public virtual bool ShowSpeciesAddsTheCorrectLabelsCorrespondingToThePageOnTheCorrectPosition()
	{
		var speciesListView = CreateSpeciesListViewReadyForShowingPlants();
		// Children 3 and 9 are expected to be text labels reading H and J, and children 2 and 8
		// their backgrounds, all at a z of 9.
		var firstLabelObject = speciesListView.speciesListViewCollectionObject.transform.GetChild(3).gameObject;
		var secondLabelObject = speciesListView.speciesListViewCollectionObject.transform.GetChild(9).gameObject;
		var firstLabelBackground = speciesListView.speciesListViewCollectionObject.transform.GetChild(2).gameObject;
		var secondLabelBackground = speciesListView.speciesListViewCollectionObject.transform.GetChild(8).gameObject;
		this.assetBundleController.CloseAllBundles();
		return AssertAndComplete(
			firstLabelObject.transform.position == new Vector3(2000, 1980, 9) &&
			secondLabelObject.transform.position == new Vector3(1000, 980, 9) &&
			firstLabelObject.GetComponent<Text>().text == "H" &&
			secondLabelObject.GetComponent<Text>().text == "J" &&
			firstLabelBackground.transform.position == new Vector3(1000, 1992, 9) &&
			secondLabelBackground.transform.position == new Vector3(3000, 1992, 9),
			MethodBase.GetCurrentMethod()
		);
	}
	
	/// <summary>
	/// Expects each relative component multiplied by the matching screen dimension: 0.25 × 1000 =
	/// 250 and 0.5 × 100 = 50, with z staying 0.
	/// </summary>
	public virtual bool UpdateClickableAreaSizeResultsInTheCorrectSize()
	{
		var speciesListView = CreateSpeciesListView();
		speciesListView.screenHeight = 100;
		speciesListView.screenWidth = 1000;
		speciesListView.relativeClickableAreaSize = new Vector3(0.25f, 0.5f, 0);
		speciesListView.UpdateClickableAreaSize();
		this.assetBundleController.CloseAllBundles();
		return AssertAndComplete(
			speciesListView.clickableAreaSize == new Vector3(250, 50, 0),
			MethodBase.GetCurrentMethod()
		);
	}
	
	/// <summary>
	/// Opacities are read right after each call with animated switched off; the highlighted area
	/// should reach highlightedClickableAreaOpacity and every other area 0.
	/// </summary>
	public virtual bool HighlightingClickableAreasWorks()
	{
		var speciesListView = CreateSpeciesListViewReadyForShowingPlants();
		speciesListView.animated = false;
		speciesListView.highlightedClickableAreaOpacity = 0.5f;
		speciesListView.HighlightClickableArea(1);
		// Converts the Boo list of clickable areas into a typed HoverToDelegate array so the tests
		// can index it.
		var clickableAreas = speciesListView.clickableAreas.ToBuiltin(typeof(HoverToDelegate)) as HoverToDelegate[];
		var firstAreaOpacityHighlighted = clickableAreas[1].gameObject.GetComponent<Image>().color.a;
		var otherAreaOpacityHighlighted = clickableAreas[3].gameObject.GetComponent<Image>().color.a;
		// Highlighting area 3 is expected to return area 1 to opacity 0, so only one area is
		// highlighted at a time.
		speciesListView.HighlightClickableArea(3);
		var firstAreaOpacityHighlighted2 = clickableAreas[1].gameObject.GetComponent<Image>().color.a;
		var otherAreaOpacityHighlighted2 = clickableAreas[3].gameObject.GetComponent<Image>().color.a;
		// After this call both checked areas are expected back at opacity 0.
		speciesListView.AllClickableAreasBackToNormal();
		var firstAreaOpacityRestored = clickableAreas[1].gameObject.GetComponent<Image>().color.a;
		var otherAreaOpacityRestored = clickableAreas[3].gameObject.GetComponent<Image>().color.a;
		this.assetBundleController.CloseAllBundles();
		return AssertAndComplete(
			firstAreaOpacityHighlighted == 0.5f && otherAreaOpacityHighlighted == 0f &&
			firstAreaOpacityHighlighted2 == 0f && otherAreaOpacityHighlighted2 == 0.5f &&
			firstAreaOpacityRestored == 0f && otherAreaOpacityRestored == 0f,
			MethodBase.GetCurrentMethod()
		);
	}
	
	/// <summary>
	/// Expects one button per option prefab, placed at the highlighted area's column with the
	/// second button 10 units below the first.
	/// </summary>
	public virtual bool SpeciesOptionButtonsAreCreatedOnTheCorrectLocations()
	{
		var speciesListView = CreateSpeciesListViewReadyForShowingPlants();
		speciesListView.animated = false;
		speciesListView.HighlightClickableArea(1);
		// Area 1 puts the buttons at x 1995 and area 2 at x 2995, a 1000 step, with y 1982 and
		// 1972 in both cases.
		var firstButLocation = speciesListView.currentSpeciesOptionButtons[0].gameObject.transform.position;
		var secondButLocation = speciesListView.currentSpeciesOptionButtons[1].gameObject.transform.position;
		speciesListView.HighlightClickableArea(2);
		var thirdButLocation = speciesListView.currentSpeciesOptionButtons[0].gameObject.transform.position;
		var fourthButLocation = speciesListView.currentSpeciesOptionButtons[1].gameObject.transform.position;
		// Read after the second highlight, so a count of 2 means the buttons from area 1 are no
		// longer counted in the array.
		var numberOfSpeciesOptionButtons = speciesListView.currentSpeciesOptionButtons.Length;
		this.assetBundleController.CloseAllBundles();
		return AssertAndComplete(
			firstButLocation == new Vector3(1995, 1982, 9) &&
			secondButLocation == new Vector3(1995, 1972, 9) && 
			thirdButLocation == new Vector3(2995, 1982, 9) && 
			fourthButLocation == new Vector3(2995, 1972, 9) &&
			numberOfSpeciesOptionButtons == 2,
			MethodBase.GetCurrentMethod()
		);
	}
	
	/// <summary>
	/// Compares object references: after GoToNextPage the first clickable area must be a different
	/// object from the one held before the move.
	/// </summary>
	public virtual bool WhenGoingToANewPagePreviousClickableAreasAreDestroyed()
	{
		var speciesListView = CreateSpeciesListViewReadyForShowingPlants();
		var firstClickableAreaBeforeMove = speciesListView.clickableAreas[0] as HoverToDelegate;
		speciesListView.GoToNextPage();
		this.assetBundleController.CloseAllBundles();
		return AssertAndComplete(speciesListView.clickableAreas[0] != firstClickableAreaBeforeMove, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// The view starts on page 1; Activate with two new species is expected to reset it to page 0
	/// and show species indices 0 and 1 in order.
	/// </summary>
	public virtual bool ActivatingTheListAgainShowsItsFirstPage()
	{
		var speciesListView = CreateSpeciesListViewReadyForShowingPlants();
		var basicTestPlantDefinition = CreateSimplePlantDefinition();
		var speciesA = new SpeciesDefinition(basicTestPlantDefinition, "A", 0);
		var speciesB = new SpeciesDefinition(basicTestPlantDefinition, "B", 0);
		speciesListView.Activate(false, new SpeciesDefinition[] {speciesA, speciesB}, new bool[0]);
		this.assetBundleController.CloseAllBundles();
		return AssertAndComplete(speciesListView.page == 0 && speciesListView.indicesOfShownSpecies[0] == 0 && speciesListView.indicesOfShownSpecies[1] == 1, MethodBase.GetCurrentMethod());
	}
}
