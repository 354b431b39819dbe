/*
 * Unit tests for the world controller, run through the TestCollectionObject base: GetTests wraps
 * each bool-returning test method in a TestCallable. Shared builders create plant, animal and
 * timeline fixtures, which the tests reuse. Each test wires a fresh WorldController by hand with
 * only the fields it needs, drives one behaviour, and reports through AssertAndComplete or
 * AssertEquals followed by Complete. Two tests load asset bundles and close them again before
 * asserting.
 */
using UnityEngine;
using System.Reflection;
using Boo.Lang;

[System.Serializable]
public class WorldControllerTests : TestCollectionObject {

	/// <summary>
	/// Neither field is assigned in this class. The button is placed into the time speed buttons by
	/// the click test, and the camera is handed to the WorldView in the focus test.
	/// </summary>
	public HoverToDelegate buttonPrefab;
	public Camera worldCamera;
	
		
	
	public WorldControllerTests() {
		
	}
	
	
	/// <summary>
	/// Every method listed here must take no arguments and return bool to fit TestCallable. A test
	/// method that is not listed here never runs.
	/// </summary>
	public override ICallable[] GetTests() {
		return new ICallable[] {
			new TestCallable(NextTimeSpeedModusLeadsToTheCorrectTimeSpeedModusAndStateInterval),
			new TestCallable(ClickingWhileHoveringLeadsToAClickedButton),
			new TestCallable(WhenAPlantInFocusDiesTheFocusStops),
			new TestCallable(OpeningOneViewDeactivatesTheOtherView),
			new TestCallable(MainObjectiveSuccessAndFailedAreTriggeredAtTheCorrectMoments),
			new TestCallable(ItIsCorrecltyReturnedWhetherCellIsOkayForPlantBeingCarried),
			new TestCallable(AbstractViewDataIsCorrectlyCollected),
			new TestCallable(CorrectBodyPartShapesForChildOfOrganismAreAvailable)
	    };
	}

	/// <summary>
	/// A three-part stem whose parts all share one LeafDefinition instance, so changing that leaf
	/// changes it on every part. Only the third part carries ovules, on its South and West sides.
	/// The leaf's temperature range (0 to 60) and wind resistance feed the cell suitability test.
	/// </summary>
	public virtual PlantDefinition CreateSimplePlantDefinition() {
		
		LeafDefinition leafDefinition0 = new LeafDefinition(0, "membrane");
		leafDefinition0.minimumTemperature = 0;
		leafDefinition0.maximumTemperature = 60;
		leafDefinition0.windResistance = 2;
		
		OvuleDefinition ovuleDefinition0 = new OvuleDefinition("basicOvule");

		BranchPartDefinition branchPartDefinition0 	= new BranchPartDefinition(15, new Vector2(0,0), 0.8f);
		BranchPartDefinition branchPartDefinition1 	= new BranchPartDefinition(15, new Vector2(0,0), 0.7f);
		BranchPartDefinition branchPartDefinition2 	= new BranchPartDefinition(15, new Vector2(0,0), 0.7f);

		branchPartDefinition0.children[BranchPartSide.North] = leafDefinition0;
		branchPartDefinition1.children[BranchPartSide.North] = leafDefinition0;
		branchPartDefinition2.children[BranchPartSide.North] = leafDefinition0;
		branchPartDefinition2.children[BranchPartSide.South] = ovuleDefinition0;
		branchPartDefinition2.children[BranchPartSide.West] = ovuleDefinition0;
		
		PlantDefinition plantDefinition = new PlantDefinition(5);
		plantDefinition.stem = new BranchPartDefinition[] {branchPartDefinition0, 
									             branchPartDefinition1, 
									             branchPartDefinition2};
		
		plantDefinition.rootDepth = 10;
		plantDefinition.rootCoverage = 10;
		
		return plantDefinition;
		
		
	}
	
	/// <summary>
	/// Two stem parts with different offsets, and a single leaf shaped "mother" on the first part's
	/// South side. The second part has no children.
	/// </summary>
	public virtual PlantDefinition CreateAlternativePlantDefinition() {
		
		LeafDefinition leafDefinition0 			= new LeafDefinition(0, "mother");

		OvuleDefinition ovuleDefinition0 		= new OvuleDefinition("basicOvule");
		
		BranchPartDefinition branchPartDefinition0 	= new BranchPartDefinition(5, new Vector2(10,20), 0.8f);
		BranchPartDefinition branchPartDefinition1 	= new BranchPartDefinition(5, new Vector2(30,40), 0.7f);

		branchPartDefinition0.children[BranchPartSide.South] = leafDefinition0;

		PlantDefinition plantDefinition 			= new PlantDefinition(10);
		plantDefinition.stem = new BranchPartDefinition[] {branchPartDefinition0, branchPartDefinition1};
		
		plantDefinition.rootDepth = 30;
		plantDefinition.rootCoverage = 5;

		return plantDefinition;
		
		
	}
	
	/// <summary>
	/// Seven torso parts; parts 3 and 4 have no children. Part 0 holds the only limb, on its Side.
	/// The remaining children are mouths shaped "teeth" or "hole", which the shape test expects
	/// back.
	/// </summary>
	public virtual AnimalDefinition CreateSimpleAnimalWithLegs() {
		
		AnimalDefinition animalDefinition1 = new AnimalDefinition();
		animalDefinition1.torso 	= new TorsoPartDefinition[]
									{new TorsoPartDefinition(0, 2), 
									 new TorsoPartDefinition(0, 2), 
									 new TorsoPartDefinition(0, 2),
									 new TorsoPartDefinition(0, 2),
									 new TorsoPartDefinition(0, 2),
									 new TorsoPartDefinition(0, 2),
									 new TorsoPartDefinition(0, 2)};

		animalDefinition1.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		animalDefinition1.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animalDefinition1.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animalDefinition1.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animalDefinition1.torso[2].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animalDefinition1.torso[5].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");
		animalDefinition1.torso[6].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animalDefinition1.torso[6].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");

		return animalDefinition1;
		
	}
	
	/// <summary>
	/// FillCells runs before cell 55 is indexed, and UpdateLists runs after the plant is placed, so
	/// whatever UpdateLists gathers from the cells includes it. Only one area exists, at index 0.
	/// </summary>
	public virtual TimeLine CreateSimpleTimeLine() {
		PlantDefinition plantDefinition = CreateSimplePlantDefinition();
		LivingPlant livingPlant = new LivingPlant(plantDefinition, 0, 0, 0, 0, 1, false);
		
		TimeLine timeLine = new TimeLine(new WorldArea[] {new WorldArea()});
		timeLine.today.areas[0].FillCells();
		timeLine.today.areas[0].cells[55].plant = livingPlant;
		timeLine.today.areas[0].UpdateLists();
		
		
		
		return timeLine;
		
	}
	
	
	/// <summary>
	/// Each value is read straight after its call, so the sequence checks both the starting state
	/// and two steps. The intervals are compared with exact float equality.
	/// </summary>
	public virtual bool NextTimeSpeedModusLeadsToTheCorrectTimeSpeedModusAndStateInterval() {
		
		WorldController worldController = new WorldController();
		TimeSpeedModus one = worldController.timeSpeedModus;
		float stateIntervalOne = worldController.stateInterval;
		worldController.NextTimeSpeedModus();
		TimeSpeedModus two = worldController.timeSpeedModus;
		float stateIntervalTwo = worldController.stateInterval;
		worldController.NextTimeSpeedModus();
		TimeSpeedModus three = worldController.timeSpeedModus;
		float stateIntervalThree = worldController.stateInterval;
		
		return AssertAndComplete(
			  (one == TimeSpeedModus.Normal)
			&&(two == TimeSpeedModus.Faster)
			&&(three == TimeSpeedModus.Fastest)
			&&(stateIntervalOne == 3)
			&&(stateIntervalTwo == 1)
			&&(stateIntervalThree == 0.1f), MethodInfo.GetCurrentMethod());
		
	}
	
	
	/// <summary>
	/// The hovered button must already be set when the left button event fires. BindAllMouseActions
	/// needs userInputController assigned first, because it binds to that controller's events. A
	/// single click moves the speed from Normal to Paused.
	/// </summary>
	public virtual bool ClickingWhileHoveringLeadsToAClickedButton() {
		
		WorldController worldController = new WorldController();
		WorldUIView worldUIView = new WorldUIView();
		worldUIView.timeSpeedButtons[0] = buttonPrefab;
		worldController.uiView = worldUIView;
		worldController.hoveredButton = worldUIView.timeSpeedButtons[0];
		TimeSpeedModus one = worldController.timeSpeedModus;
		
		ControllableUserInputController userInputController = new ControllableUserInputController();
		worldController.userInputController = userInputController;
		worldController.BindAllMouseActions();
		userInputController.leftButtonDownDetected.Call(new object[] {new Vector3(1,1,1)});
		
		TimeSpeedModus two = worldController.timeSpeedModus;
		
		return AssertAndComplete(
			  (one == TimeSpeedModus.Normal)
			&&(two == TimeSpeedModus.Paused), MethodInfo.GetCurrentMethod());
			
		
	}
	
	
	/// <summary>
	/// The focus points at cell 0 of area 0, while CreateSimpleTimeLine only places a plant in cell
	/// 55. A single Update therefore has to notice the missing plant and drop the detail mode.
	/// </summary>
	public virtual bool WhenAPlantInFocusDiesTheFocusStops() {
		
		TimeLine tl = CreateSimpleTimeLine();
		AssetBundleController bundleController = new AssetBundleController();
		bundleController.Start();
		
		WorldView view = new WorldView();
		view.worldCamera = worldCamera;
		view.cellSizesPerArea = new float[] {3f, 3f, 3f};
		view.dayNightCycleTime = 0; // the night cycle (added after this test) needs the scene's sky gradients
		view.Start();
		view.organismObjectFileImporter.bodyPartBundles = bundleController.bodyPartBundles;
		
		WorldController wc = new WorldController();
		wc.view = view;
		wc.timeLine = tl;
		wc.stateInterval = 0;
		wc.cellIndexOfOrganismInFocus = 0;
		wc.areaIndexOfOrganismInFocus = 0;
		wc.userInputController = new GameObject("user input controller").AddComponent(typeof(UserInputController)) as UserInputController;
		wc.detailModus = DetailModus.Plant;
		
		
		wc.Update();
		
		// The bundles are closed before the assertion, so the result does not depend on them
		// staying loaded.
		bundleController.CloseAllBundles();
		
		return AssertAndComplete(wc.detailModus == DetailModus.NoDetail, MethodInfo.GetCurrentMethod());
		
	}
	
	/// <summary>
	/// The expected flags trace a rule that at most one list view is open at a time. Both views
	/// start closed, and opening the objectives shows only that view. Opening species closes the
	/// objectives, and reopening the objectives closes species. Toggling the objectives a second
	/// time closes it, leaving both views closed.
	/// </summary>
	public virtual bool OpeningOneViewDeactivatesTheOtherView() {
		WorldController wc = new WorldController();
		wc.currentScenario = new ScenarioDefinition();
		wc.timeLine = CreateSimpleTimeLine();
		wc.speciesListView = new GameObject("").AddComponent(typeof(SpeciesListView)) as SpeciesListView;
		wc.objectiveListView = new GameObject("").AddComponent(typeof(ObjectiveListView)) as ObjectiveListView;
		
		bool one = wc.speciesListView.active;
		bool two = wc.objectiveListView.active;
		wc.ToggleObjectiveListView();
		bool three = wc.speciesListView.active;
		bool four = wc.objectiveListView.active;
		wc.ToggleSpeciesListView(false, null);
		bool five = wc.speciesListView.active;
		bool six = wc.objectiveListView.active;
		wc.ToggleObjectiveListView();
		bool seven = wc.speciesListView.active;
		bool eight = wc.objectiveListView.active;
		wc.ToggleObjectiveListView();
		bool nine = wc.speciesListView.active;
		bool ten = wc.objectiveListView.active;
		
		return AssertAndComplete((!one
			&&!two
			&&!three
			&&four
			&&five
			&&!six
			&&!seven
			&&eight
			&&!nine
			&&!ten), MethodInfo.GetCurrentMethod());
		
		
	}
	
	/// <summary>
	/// CollectAllObjectives must run after the objective is attached, or the updates would have
	/// nothing to evaluate.
	/// </summary>
	public virtual bool MainObjectiveSuccessAndFailedAreTriggeredAtTheCorrectMoments() {
		WorldController wc = new WorldController();
		wc.currentScenario = new ScenarioDefinition();
		wc.currentScenario.objective = new ObjectiveDefinition();
		wc.CollectAllObjectives();
		
		int numberOfSuccesses = 0;
		int numberOfFailures = 0;
		
		// The callback only counts calls, so each expected total shows exactly how many times
		// success or failure was reported.
		wc.deadlinePassedCallBack = new CallableDelegate((bool success) => {
			if (success)
				numberOfSuccesses++;
			else
				numberOfFailures++;
		});
				
		
		AssertEquals(numberOfSuccesses, 0);
		AssertEquals(numberOfFailures, 0);
		
		wc.currentScenario.objective.currentNumber = 1;
		wc.UpdateAllObjectives();
		
		AssertEquals(numberOfSuccesses, 1);
		AssertEquals(numberOfFailures, 0);
		
		// currentlyMet is reset by hand before the two updates. They must then report nothing: an
		// unmet objective before its deadline is neither a success nor a failure.
		wc.currentScenario.objective.currentlyMet = false;
		wc.currentScenario.objective.currentNumber = 0;
		wc.UpdateAllObjectives();
		wc.UpdateAllObjectives();
		
		AssertEquals(numberOfSuccesses, 1);
		AssertEquals(numberOfFailures, 0);
		
		// A currentTime past the deadline (3 against 2) with the objective still unmet yields
		// exactly one failure.
		wc.currentScenario.objective.deadline = 2;
		wc.currentScenario.objective.currentTime = 3;
		wc.UpdateAllObjectives();
		
		AssertEquals(numberOfSuccesses, 1);
		AssertEquals(numberOfFailures, 1);
		
		return Complete(MethodInfo.GetCurrentMethod());
		
		
	}
		
	
	public virtual bool ItIsCorrecltyReturnedWhetherCellIsOkayForPlantBeingCarried() {
		
		PlantDefinition plantDefinition = CreateSimplePlantDefinition();
		
		WorldController wc = new WorldController();
		wc.plantCarryingAround = plantDefinition;
		// The calculator is filled from the carried definition before any check, since the
		// controller judges cells with this calculator's results.
		wc.plantStatsCalculatorForPlantBeingCarried = new PlantStatsCalculator();
		wc.plantStatsCalculatorForPlantBeingCarried.Calculate(plantDefinition);
		WorldCell worldCell;
		bool[] okayOrNotOkay;
		
		// Each case checks all four returned flags. The expected flags are false, true, false,
		// true here, and false, true, false, false in the second case. The third case flips the
		// first three flags to true, false, true.
		worldCell = new WorldCell(1, 1, 1, 0.5f, 0.1f);
		okayOrNotOkay = wc.FindOutWhetherCellIsOkayForPlantBeingCarried(worldCell, 10);
		AssertEquals(okayOrNotOkay[0], false);
		AssertEquals(okayOrNotOkay[1], true);
		AssertEquals(okayOrNotOkay[2], false);
		AssertEquals(okayOrNotOkay[3], true);

		worldCell = new WorldCell(0.5f, 1, 1, 0.2f, 0.4f);
		okayOrNotOkay = wc.FindOutWhetherCellIsOkayForPlantBeingCarried(worldCell, 0);
		AssertEquals(okayOrNotOkay[0], false);
		AssertEquals(okayOrNotOkay[1], true);
		AssertEquals(okayOrNotOkay[2], false);
		AssertEquals(okayOrNotOkay[3], false);

		worldCell = new WorldCell(0.1f, 1, 1, 0.8f, 0.9f);
		okayOrNotOkay = wc.FindOutWhetherCellIsOkayForPlantBeingCarried(worldCell, 50);
		AssertEquals(okayOrNotOkay[0], true);
		AssertEquals(okayOrNotOkay[1], false);
		AssertEquals(okayOrNotOkay[2], true);
		AssertEquals(okayOrNotOkay[3], false);
		
		return Complete(MethodInfo.GetCurrentMethod());
		
	}
	
	/// <summary>
	/// The timeline already holds a simple plant in cell 55. This adds a second simple plant in
	/// cell 10, and an alternative plant and an animal that share cell 80.
	/// </summary>
	public virtual bool AbstractViewDataIsCorrectlyCollected() {
		
		TimeLine timeLine = CreateSimpleTimeLine();
		LivingPlant livingPlant0 = new LivingPlant(CreateSimplePlantDefinition(), 0, 0, 0, 0, 1, false);
		LivingPlant livingPlant1 = new LivingPlant(CreateAlternativePlantDefinition(), 0, 0, 0, 0, 1, false);
		LivingAnimal livingAnimal = new LivingAnimal(CreateSimpleAnimalWithLegs(), false);
		
		livingPlant0.health = 2;
		livingPlant1.health = 2;
		// 2 health out of a maximum of 40 gives 0.05, the value expected at index 2.
		livingPlant1.maximumHealth = 40;
		
		timeLine.today.areas[0].cells[10].plant = livingPlant0;
		timeLine.today.areas[0].cells[80].plant = livingPlant1;
		timeLine.today.areas[0].cells[80].animal = livingAnimal;
		timeLine.today.areas[0].UpdateLists();
		// Species are registered in this order, and the expected indices follow it: both simple
		// plants map to 0, the alternative plant to 1 and the animal to 2. Registration has to
		// happen before the collectors run.
		timeLine.PlantBelongsToSpecies(livingPlant0.definition, false);
		timeLine.PlantBelongsToSpecies(livingPlant1.definition, false);
		timeLine.AnimalBelongsToSpecies(livingAnimal.definition, false);

		WorldController wc = new WorldController();
		wc.timeLine = timeLine;
		
		float[] healthValues = wc.CollectHealthValuesPerArea()[0] as float[];
		AssertEquals(healthValues[0], 0.2f);
		AssertEquals(healthValues[1], 1);
		AssertEquals(healthValues[2], 0.05f);
		AssertEquals(healthValues[3], 1);
		
		float[] speciesIndices = wc.CollectSpeciesIndicesPerArea()[0] as float[];
		AssertEquals(speciesIndices[0], 0);
		AssertEquals(speciesIndices[1], 0);
		AssertEquals(speciesIndices[2], 1);
		AssertEquals(speciesIndices[3], 2);
		
		return Complete(MethodInfo.GetCurrentMethod());
	}
	
	public virtual bool CorrectBodyPartShapesForChildOfOrganismAreAvailable() {
		
		AssetBundleController bundleController = new AssetBundleController();
		bundleController.Start();
		
		WorldController wc = new WorldController();
		wc.view = new WorldView();
		wc.view.Start();
		wc.view.organismObjectFileImporter.bodyPartBundles = bundleController.bodyPartBundles;
		
		// The expected names are in alphabetical order. They include the leaf shape each plant
		// uses ("membrane" or "mother"). For the animal they include its mouth shapes but not
		// "basiclimb". Only the first four entries are checked.
		string[] availableChildBodyParts = OrganismDefinition.GetAvailableBodyPartShapesForChildOfOrganism(CreateSimplePlantDefinition(), wc.view.organismObjectFileImporter);
		AssertEquals(availableChildBodyParts[0], "large");
		AssertEquals(availableChildBodyParts[1], "membrane");
		AssertEquals(availableChildBodyParts[2], "pointy");
		AssertEquals(availableChildBodyParts[3], "primitive");
		
		availableChildBodyParts = OrganismDefinition.GetAvailableBodyPartShapesForChildOfOrganism(CreateAlternativePlantDefinition(), wc.view.organismObjectFileImporter);
		AssertEquals(availableChildBodyParts[0], "membrane");
		AssertEquals(availableChildBodyParts[1], "mother");
		AssertEquals(availableChildBodyParts[2], "needles");
		AssertEquals(availableChildBodyParts[3], "primitive");
		
		availableChildBodyParts = OrganismDefinition.GetAvailableBodyPartShapesForChildOfOrganism(CreateSimpleAnimalWithLegs(), wc.view.organismObjectFileImporter);
		AssertEquals(availableChildBodyParts[0], "carnivore");
		AssertEquals(availableChildBodyParts[1], "herbivore");
		AssertEquals(availableChildBodyParts[2], "hole");
		AssertEquals(availableChildBodyParts[3], "teeth");
		
		bundleController.CloseAllBundles();
		
		return Complete(MethodInfo.GetCurrentMethod());
	}
	
	/// <summary>
	/// Adapts a parameterless bool test to ICallable. Call ignores its arguments and returns the
	/// boxed result.
	/// </summary>
	private class TestCallable : ICallable {
		
		private readonly System.Func<bool> test;
		
		public TestCallable(System.Func<bool> test) {
			this.test = test;
		}
		
		public object Call(object[] args) {
			return test();
		}
	}
	
}
