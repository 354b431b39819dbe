/// <summary>
/// Tests scenario definitions: which milestone and objective a scenario focuses on, how scenarios
/// are read from asset bundles, and when their objectives count as met. GetTests hands five test
/// methods to the TestCollectionObject base as callables. Three builder methods make a small plant,
/// an animal and a two-area timeline, which the objective test feeds to
/// ObjectiveDefinition.UpdateObjective. Each of the three import tests opens bundles from the test
/// scenario folder with AssetBundleController.Start. It then imports them through ScenarioImporter
/// and releases them with CloseAllBundles before returning.
/// </summary>
[System.Serializable]
public class ScenarioDefinitionTests : TestCollectionObject
{
	public ScenarioDefinitionTests()
	{
	}

	/// <summary>
	/// The array is declared with an explicit size of 5, so adding or removing a test means
	/// changing both that size and the initializer. C# rejects a mismatch between the two at
	/// compile time.
	/// </summary>
	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[5]
		{
			new TestCallable(GetFirstNonCompletedMilestoneReturnsCorrectMilestone),
			new TestCallable(ScenariosAreCorrectlyImported),
			new TestCallable(ImportsAreDoneFromTheCorrectDirectory),
			new TestCallable(AllScenariosAreWonAtTheCorrectMoments),
			new TestCallable(ObjectiveToFocusOnIsCorrectObjective)
		};
	}

	/// <summary>
	/// Builds a three-part stem in which every part carries the same leaf instance on its North
	/// side. Only the third part also has ovules, on South and West. Because the leaf and ovule
	/// objects are shared, a change to one of them reaches every branch part that holds it.
	/// </summary>
	public virtual PlantDefinition CreateSimplePlantDefinition()
	{
		LeafDefinition leafDefinition = new LeafDefinition(0, "basicLeaf");
		leafDefinition.sunLightCaught = 2;
		leafDefinition.minimumTemperature = -100;
		leafDefinition.maximumTemperature = 100;
		leafDefinition.windResistance = 100;
		OvuleDefinition ovuleDefinition = new OvuleDefinition("basicOvule");
		BranchPartDefinition branchPartDefinition = new BranchPartDefinition(15, new UnityEngine.Vector2(0f, 0f), 0.8f);
		BranchPartDefinition branchPartDefinition2 = new BranchPartDefinition(15, new UnityEngine.Vector2(0f, 0f), 0.7f);
		BranchPartDefinition branchPartDefinition3 = new BranchPartDefinition(15, new UnityEngine.Vector2(0f, 0f), 0.7f);
		branchPartDefinition.children[BranchPartSide.North] = leafDefinition;
		branchPartDefinition2.children[BranchPartSide.North] = leafDefinition;
		branchPartDefinition3.children[BranchPartSide.North] = leafDefinition;
		branchPartDefinition3.children[BranchPartSide.South] = ovuleDefinition;
		branchPartDefinition3.children[BranchPartSide.West] = ovuleDefinition;
		PlantDefinition plant = new PlantDefinition(5);
		plant.stem = new BranchPartDefinition[3]
		{
			branchPartDefinition,
			branchPartDefinition2,
			branchPartDefinition3
		};
		plant.rootDepth = 10;
		plant.rootCoverage = 10;
		return plant;
	}

	/// <summary>
	/// Seven identical torso parts, of which only torso[0] gets a limb. The others get mouths of
	/// kind "teeth" or "hole", and torso[3] and torso[4] are left with no children.
	/// </summary>
	public virtual AnimalDefinition CreateSimpleAnimalWithLegs()
	{
		AnimalDefinition animalDefinition = new AnimalDefinition();
		animalDefinition.torso = new TorsoPartDefinition[7]
		{
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2)
		};
		animalDefinition.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		animalDefinition.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animalDefinition.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animalDefinition.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animalDefinition.torso[2].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animalDefinition.torso[5].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");
		animalDefinition.torso[6].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animalDefinition.torso[6].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");
		return animalDefinition;
	}

	/// <summary>
	/// The TimeLine constructor receives one empty area, but today.areas is then replaced by two
	/// areas: a populated one and its clone.
	/// </summary>
	public virtual TimeLine CreateSimpleTimeLine()
	{
		PlantDefinition plantDefinition = CreateSimplePlantDefinition();
		LivingPlant livingPlant = new LivingPlant(plantDefinition, 0, 0.7f, 1, 1, 1, false);
		TimeLine result = new TimeLine(new WorldArea[1] { new WorldArea() });
		WorldArea worldArea = new WorldArea();
		// Cells must exist before cells[55] can be assigned.
		worldArea.FillCells();
		worldArea.cells[55].plant = livingPlant;
		// UpdateLists runs after the plant is placed, so the area's lists are refreshed from the
		// populated cells.
		worldArea.UpdateLists();
		// The clone is taken after UpdateLists, so it is made from the area that already holds the
		// plant.
		WorldArea worldArea2 = worldArea.Clone();
		result.today.areas = new WorldArea[2] { worldArea, worldArea2 };
		return result;
	}

	/// <summary>
	/// Expected results by case: [open, open, done] gives 0, the first open slot. [done, open,
	/// open] gives 1. [done, done, open, open] gives 2. [done, done] gives -1 because nothing is
	/// open. Scenario5 has the same milestones as scenario3 but an indexOfLastMilestoneAvailable of
	/// 1, and expects -1. The search therefore stops at the last available index, 1, before
	/// reaching the open milestone at 2.
	/// </summary>
	public virtual bool GetFirstNonCompletedMilestoneReturnsCorrectMilestone()
	{
		MilestoneDefinition milestoneDefinition = new MilestoneDefinition();
		MilestoneDefinition milestoneDefinition2 = new MilestoneDefinition();
		MilestoneDefinition milestoneDefinition3 = new MilestoneDefinition();
		// The completed milestones are reused across several scenarios, so their completed flag is
		// shared by every scenario array that holds them.
		milestoneDefinition3.completed = true;
		MilestoneDefinition milestoneDefinition4 = new MilestoneDefinition();
		milestoneDefinition4.completed = true;
		ScenarioDefinition scenario1 = new ScenarioDefinition();
		scenario1.milestones = new MilestoneDefinition[3] { milestoneDefinition, milestoneDefinition2, milestoneDefinition3 };
		scenario1.indexOfLastMilestoneAvailable = 4;
		ScenarioDefinition scenario2 = new ScenarioDefinition();
		scenario2.milestones = new MilestoneDefinition[3] { milestoneDefinition3, milestoneDefinition2, milestoneDefinition2 };
		scenario2.indexOfLastMilestoneAvailable = 4;
		ScenarioDefinition scenario3 = new ScenarioDefinition();
		scenario3.milestones = new MilestoneDefinition[4] { milestoneDefinition3, milestoneDefinition4, milestoneDefinition, milestoneDefinition2 };
		scenario3.indexOfLastMilestoneAvailable = 4;
		ScenarioDefinition scenario4 = new ScenarioDefinition();
		scenario4.milestones = new MilestoneDefinition[2] { milestoneDefinition3, milestoneDefinition4 };
		scenario4.indexOfLastMilestoneAvailable = 4;
		ScenarioDefinition scenario5 = new ScenarioDefinition();
		scenario5.milestones = new MilestoneDefinition[4] { milestoneDefinition3, milestoneDefinition4, milestoneDefinition, milestoneDefinition2 };
		scenario5.indexOfLastMilestoneAvailable = 1;
		// AssertEquals takes the actual value first and the expected value second throughout this
		// class.
		AssertEquals(scenario1.GetIndexOfFirstNonCompletedMilestone(), 0);
		AssertEquals(scenario2.GetIndexOfFirstNonCompletedMilestone(), 1);
		AssertEquals(scenario3.GetIndexOfFirstNonCompletedMilestone(), 2);
		AssertEquals(scenario4.GetIndexOfFirstNonCompletedMilestone(), -1);
		AssertEquals(scenario5.GetIndexOfFirstNonCompletedMilestone(), -1);
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool ScenariosAreCorrectlyImported()
	{
		// The controller is pointed at the test folder before Start, because the bundles are
		// opened from scenarioFolder during Start.
		AssetBundleController assetBundleController = new AssetBundleController();
		assetBundleController.scenarioFolder = "Resources/TestScenarios/";
		assetBundleController.Start();
		ScenarioImporter scenarioImporter = new ScenarioImporter();
		// The second argument to ImportAllScenarios is false in every import test here.
		ScenarioDefinition[] scenarios = scenarioImporter.ImportAllScenarios(assetBundleController.scenarioBundles, false);
		// Index 0 is expected to be "The island" and index 1 "The mountain", so these assertions
		// depend on the order the importer returns.
		AssertEquals(scenarios[0].name, "The island");
		AssertEquals(scenarios[0].indexOfLastMilestoneAvailable, 2);
		AssertEquals(scenarios[0].unlocked, true);
		AssertEquals(scenarios[0].environmentFeaturesEnabled, true);
		AssertEquals(scenarios[0].softness0[0], 1);
		AssertEquals(scenarios[0].deepGroundWater1[0], 0.5f);
		AssertEquals(scenarios[0].cameraPresetButtonPositions[0], new UnityEngine.Vector2(1f, 1f));
		AssertEquals(scenarios[0].cameraPresetButtonPositions[2], new UnityEngine.Vector2(3f, 3f));
		AssertEquals(scenarios[0].cameraPresetButtonSizes[1], new UnityEngine.Vector2(5f, 5f));
		AssertEquals(scenarios[0].objective.requiredNumber, 2);
		AssertEquals(scenarios[0].objective.deadline, 1000);
		AssertEquals(scenarios[0].objective.goalSpeciesAge, -1);
		AssertEquals(scenarios[0].objective.goalSpeciesRequireLeaves, false);
		AssertEquals(scenarios[0].objective.goalSpeciesRequireLocationWithIndex, -1);
		AssertEquals(scenarios[0].objective.goalSpeciesLocationName, string.Empty);
		AssertEquals(scenarios[1].name, "The mountain");
		AssertEquals(scenarios[1].indexOfLastMilestoneAvailable, 2);
		AssertEquals(scenarios[1].unlocked, false);
		AssertEquals(scenarios[1].environmentFeaturesEnabled, true);
		AssertEquals(scenarios[1].softness0[0], 0);
		// Unlike the island, the mountain is expected to leave deepGroundWater1 null rather than
		// filled.
		AssertEquals(scenarios[1].deepGroundWater1, null);
		AssertEquals(scenarios[1].objective.requiredNumber, 1);
		AssertEquals(scenarios[1].objective.deadline, 456);
		AssertEquals(scenarios[1].objective.goalSpeciesAge, 100);
		AssertEquals(scenarios[1].objective.goalSpeciesRequireLeaves, true);
		AssertEquals(scenarios[1].objective.goalSpeciesRequireLocationWithIndex, 2);
		AssertEquals(scenarios[1].objective.goalSpeciesLocationName, "in Seatle");
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool ImportsAreDoneFromTheCorrectDirectory()
	{
		AssetBundleController assetBundleController = new AssetBundleController();
		assetBundleController.scenarioFolder = "Resources/TestScenarios/";
		assetBundleController.Start();
		ScenarioImporter scenarioImporter = new ScenarioImporter();
		// The count is read before CloseAllBundles runs, so the assertion itself no longer needs
		// the bundles open.
		int numberOfScenarios = scenarioImporter.ImportAllScenarios(assetBundleController.scenarioBundles, false).Length;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(numberOfScenarios == 2, System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool AllScenariosAreWonAtTheCorrectMoments()
	{
		AssetBundleController assetBundleController = new AssetBundleController();
		assetBundleController.scenarioFolder = "Resources/TestScenarios/";
		assetBundleController.Start();
		ScenarioImporter scenarioImporter = new ScenarioImporter();
		ScenarioDefinition[] scenarios = scenarioImporter.ImportAllScenarios(assetBundleController.scenarioBundles, false);
		AssertEquals(scenarios.Length, 2);
		// The species' constructors are given an empty string and 0 as their other arguments.
		SpeciesDefinition speciesDefinition = new SpeciesDefinition(CreateSimplePlantDefinition(), string.Empty, 0);
		SpeciesDefinition speciesDefinition2 = new SpeciesDefinition(CreateSimpleAnimalWithLegs(), string.Empty, 0);
		SpeciesDefinition speciesDefinition3 = new SpeciesDefinition(CreateSimpleAnimalWithLegs(), string.Empty, 0);
		TimeLine timeLine = CreateSimpleTimeLine();
		// All three species, including the two built from animal definitions, are pushed onto
		// allPlantSpecies.
		timeLine.today.allPlantSpecies.Push(speciesDefinition);
		timeLine.today.allPlantSpecies.Push(speciesDefinition2);
		timeLine.today.allPlantSpecies.Push(speciesDefinition3);
		// The island objective asks for a requiredNumber of 2. With no species aged it is not met;
		// it stays unmet with one species at 101 years, and it becomes met once two species are at
		// 101.
		ObjectiveDefinition.UpdateObjective(scenarios[0].objective, timeLine);
		AssertEquals(scenarios[0].objective.currentlyMet, false);
		speciesDefinition.numberOfYearsNotExtinct = 101;
		ObjectiveDefinition.UpdateObjective(scenarios[0].objective, timeLine);
		AssertEquals(scenarios[0].objective.currentlyMet, false);
		speciesDefinition2.numberOfYearsNotExtinct = 101;
		ObjectiveDefinition.UpdateObjective(scenarios[0].objective, timeLine);
		AssertEquals(scenarios[0].objective.currentlyMet, true);
		// The mountain objective is unmet here, even though species already have 101 years,
		// because it also requires leaves and a location with index 2.
		ObjectiveDefinition.UpdateObjective(scenarios[1].objective, timeLine);
		AssertEquals(scenarios[1].objective.currentlyMet, false);
		speciesDefinition.hasLeaves = true;
		// new int[1] holds a single element whose value is 0, so area 2 now lists exactly one
		// index, 0.
		timeLine.today.allIndicesOfSpeciesPerArea[2] = new int[1];
		ObjectiveDefinition.UpdateObjective(scenarios[1].objective, timeLine);
		AssertEquals(scenarios[1].objective.currentlyMet, true);
		// Bundles are closed only after all objective checks, since the imported scenarios come
		// from them.
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Four milestones each hold their own objective, and indexOfLastMilestoneAvailable is 2. The
	/// focus starts on the first milestone's objective and moves to the next one as each milestone
	/// is completed. After milestones 0 to 2 are done, milestone 3 is still open, yet the
	/// scenario's own objective is expected, because index 3 lies beyond the last available index.
	/// </summary>
	public virtual bool ObjectiveToFocusOnIsCorrectObjective()
	{
		ObjectiveDefinition objectiveDefinition = new ObjectiveDefinition();
		MilestoneDefinition firstMilestoneDefinition = new MilestoneDefinition();
		firstMilestoneDefinition.objectives = new ObjectiveDefinition[1] { objectiveDefinition };
		ObjectiveDefinition objectiveDefinition2 = new ObjectiveDefinition();
		MilestoneDefinition milestoneDefinition = new MilestoneDefinition();
		milestoneDefinition.objectives = new ObjectiveDefinition[1] { objectiveDefinition2 };
		ObjectiveDefinition objectiveDefinition3 = new ObjectiveDefinition();
		MilestoneDefinition milestoneDefinition2 = new MilestoneDefinition();
		milestoneDefinition2.objectives = new ObjectiveDefinition[1] { objectiveDefinition3 };
		ObjectiveDefinition objectiveDefinition4 = new ObjectiveDefinition();
		MilestoneDefinition milestoneDefinition3 = new MilestoneDefinition();
		milestoneDefinition3.objectives = new ObjectiveDefinition[1] { objectiveDefinition4 };
		ObjectiveDefinition objectiveDefinition5 = new ObjectiveDefinition();
		ScenarioDefinition scenario = new ScenarioDefinition();
		scenario.milestones = new MilestoneDefinition[4] { firstMilestoneDefinition, milestoneDefinition, milestoneDefinition2, milestoneDefinition3 };
		scenario.indexOfLastMilestoneAvailable = 2;
		// objectiveDefinition5 belongs to no milestone, so it can only be returned through
		// scenario.objective.
		scenario.objective = objectiveDefinition5;
		AssertEquals(scenario.GetObjectiveToFocusOn(), objectiveDefinition);
		firstMilestoneDefinition.completed = true;
		AssertEquals(scenario.GetObjectiveToFocusOn(), objectiveDefinition2);
		milestoneDefinition.completed = true;
		AssertEquals(scenario.GetObjectiveToFocusOn(), objectiveDefinition3);
		milestoneDefinition2.completed = true;
		AssertEquals(scenario.GetObjectiveToFocusOn(), objectiveDefinition5);
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}
}
