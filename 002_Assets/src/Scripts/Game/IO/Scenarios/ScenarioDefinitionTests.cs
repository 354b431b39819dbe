[System.Serializable]
public class ScenarioDefinitionTests : TestCollectionObject
{
	public ScenarioDefinitionTests()
	{
	}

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
		PlantDefinition obj = new PlantDefinition(5);
		obj.stem = new BranchPartDefinition[3]
		{
			branchPartDefinition,
			branchPartDefinition2,
			branchPartDefinition3
		};
		obj.rootDepth = 10;
		obj.rootCoverage = 10;
		return obj;
	}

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

	public virtual TimeLine CreateSimpleTimeLine()
	{
		PlantDefinition plantDefinition = CreateSimplePlantDefinition();
		LivingPlant livingPlant = new LivingPlant(plantDefinition, 0, 0.7f, 1, 1, 1, false);
		TimeLine result = new TimeLine(new WorldArea[1] { new WorldArea() });
		WorldArea worldArea = new WorldArea();
		worldArea.FillCells();
		worldArea.cells[55].plant = livingPlant;
		worldArea.UpdateLists();
		WorldArea worldArea2 = worldArea.Clone();
		result.today.areas = new WorldArea[2] { worldArea, worldArea2 };
		return result;
	}

	public virtual bool GetFirstNonCompletedMilestoneReturnsCorrectMilestone()
	{
		MilestoneDefinition milestoneDefinition = new MilestoneDefinition();
		MilestoneDefinition milestoneDefinition2 = new MilestoneDefinition();
		MilestoneDefinition milestoneDefinition3 = new MilestoneDefinition();
		milestoneDefinition3.completed = true;
		MilestoneDefinition milestoneDefinition4 = new MilestoneDefinition();
		milestoneDefinition4.completed = true;
		ScenarioDefinition obj = new ScenarioDefinition();
		obj.milestones = new MilestoneDefinition[3] { milestoneDefinition, milestoneDefinition2, milestoneDefinition3 };
		obj.indexOfLastMilestoneAvailable = 4;
		ScenarioDefinition obj2 = new ScenarioDefinition();
		obj2.milestones = new MilestoneDefinition[3] { milestoneDefinition3, milestoneDefinition2, milestoneDefinition2 };
		obj2.indexOfLastMilestoneAvailable = 4;
		ScenarioDefinition obj3 = new ScenarioDefinition();
		obj3.milestones = new MilestoneDefinition[4] { milestoneDefinition3, milestoneDefinition4, milestoneDefinition, milestoneDefinition2 };
		obj3.indexOfLastMilestoneAvailable = 4;
		ScenarioDefinition obj4 = new ScenarioDefinition();
		obj4.milestones = new MilestoneDefinition[2] { milestoneDefinition3, milestoneDefinition4 };
		obj4.indexOfLastMilestoneAvailable = 4;
		ScenarioDefinition obj5 = new ScenarioDefinition();
		obj5.milestones = new MilestoneDefinition[4] { milestoneDefinition3, milestoneDefinition4, milestoneDefinition, milestoneDefinition2 };
		obj5.indexOfLastMilestoneAvailable = 1;
		AssertEquals(obj.GetIndexOfFirstNonCompletedMilestone(), 0);
		AssertEquals(obj2.GetIndexOfFirstNonCompletedMilestone(), 1);
		AssertEquals(obj3.GetIndexOfFirstNonCompletedMilestone(), 2);
		AssertEquals(obj4.GetIndexOfFirstNonCompletedMilestone(), -1);
		AssertEquals(obj5.GetIndexOfFirstNonCompletedMilestone(), -1);
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool ScenariosAreCorrectlyImported()
	{
		AssetBundleController assetBundleController = new AssetBundleController();
		assetBundleController.scenarioFolder = "Resources/TestScenarios/";
		assetBundleController.Start();
		ScenarioImporter scenarioImporter = new ScenarioImporter();
		ScenarioDefinition[] array = scenarioImporter.ImportAllScenarios(assetBundleController.scenarioBundles, false);
		AssertEquals(array[0].name, "The island");
		AssertEquals(array[0].indexOfLastMilestoneAvailable, 2);
		AssertEquals(array[0].unlocked, true);
		AssertEquals(array[0].environmentFeaturesEnabled, true);
		AssertEquals(array[0].softness0[0], 1);
		AssertEquals(array[0].deepGroundWater1[0], 0.5f);
		AssertEquals(array[0].cameraPresetButtonPositions[0], new UnityEngine.Vector2(1f, 1f));
		AssertEquals(array[0].cameraPresetButtonPositions[2], new UnityEngine.Vector2(3f, 3f));
		AssertEquals(array[0].cameraPresetButtonSizes[1], new UnityEngine.Vector2(5f, 5f));
		AssertEquals(array[0].objective.requiredNumber, 2);
		AssertEquals(array[0].objective.deadline, 1000);
		AssertEquals(array[0].objective.goalSpeciesAge, -1);
		AssertEquals(array[0].objective.goalSpeciesRequireLeaves, false);
		AssertEquals(array[0].objective.goalSpeciesRequireLocationWithIndex, -1);
		AssertEquals(array[0].objective.goalSpeciesLocationName, string.Empty);
		AssertEquals(array[1].name, "The mountain");
		AssertEquals(array[1].indexOfLastMilestoneAvailable, 2);
		AssertEquals(array[1].unlocked, false);
		AssertEquals(array[1].environmentFeaturesEnabled, true);
		AssertEquals(array[1].softness0[0], 0);
		AssertEquals(array[1].deepGroundWater1, null);
		AssertEquals(array[1].objective.requiredNumber, 1);
		AssertEquals(array[1].objective.deadline, 456);
		AssertEquals(array[1].objective.goalSpeciesAge, 100);
		AssertEquals(array[1].objective.goalSpeciesRequireLeaves, true);
		AssertEquals(array[1].objective.goalSpeciesRequireLocationWithIndex, 2);
		AssertEquals(array[1].objective.goalSpeciesLocationName, "in Seatle");
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool ImportsAreDoneFromTheCorrectDirectory()
	{
		AssetBundleController assetBundleController = new AssetBundleController();
		assetBundleController.scenarioFolder = "Resources/TestScenarios/";
		assetBundleController.Start();
		ScenarioImporter scenarioImporter = new ScenarioImporter();
		int num = scenarioImporter.ImportAllScenarios(assetBundleController.scenarioBundles, false).Length;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(num == 2, System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool AllScenariosAreWonAtTheCorrectMoments()
	{
		AssetBundleController assetBundleController = new AssetBundleController();
		assetBundleController.scenarioFolder = "Resources/TestScenarios/";
		assetBundleController.Start();
		ScenarioImporter scenarioImporter = new ScenarioImporter();
		ScenarioDefinition[] array = scenarioImporter.ImportAllScenarios(assetBundleController.scenarioBundles, false);
		AssertEquals(array.Length, 2);
		SpeciesDefinition speciesDefinition = new SpeciesDefinition(CreateSimplePlantDefinition(), string.Empty, 0);
		SpeciesDefinition speciesDefinition2 = new SpeciesDefinition(CreateSimpleAnimalWithLegs(), string.Empty, 0);
		SpeciesDefinition speciesDefinition3 = new SpeciesDefinition(CreateSimpleAnimalWithLegs(), string.Empty, 0);
		TimeLine timeLine = CreateSimpleTimeLine();
		timeLine.today.allPlantSpecies.Push(speciesDefinition);
		timeLine.today.allPlantSpecies.Push(speciesDefinition2);
		timeLine.today.allPlantSpecies.Push(speciesDefinition3);
		ObjectiveDefinition.UpdateObjective(array[0].objective, timeLine);
		AssertEquals(array[0].objective.currentlyMet, false);
		speciesDefinition.numberOfYearsNotExtinct = 101;
		ObjectiveDefinition.UpdateObjective(array[0].objective, timeLine);
		AssertEquals(array[0].objective.currentlyMet, false);
		speciesDefinition2.numberOfYearsNotExtinct = 101;
		ObjectiveDefinition.UpdateObjective(array[0].objective, timeLine);
		AssertEquals(array[0].objective.currentlyMet, true);
		ObjectiveDefinition.UpdateObjective(array[1].objective, timeLine);
		AssertEquals(array[1].objective.currentlyMet, false);
		speciesDefinition.hasLeaves = true;
		timeLine.today.allIndicesOfSpeciesPerArea[2] = new int[1];
		ObjectiveDefinition.UpdateObjective(array[1].objective, timeLine);
		AssertEquals(array[1].objective.currentlyMet, true);
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool ObjectiveToFocusOnIsCorrectObjective()
	{
		ObjectiveDefinition objectiveDefinition = new ObjectiveDefinition();
		MilestoneDefinition obj = new MilestoneDefinition();
		obj.objectives = new ObjectiveDefinition[1] { objectiveDefinition };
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
		ScenarioDefinition obj2 = new ScenarioDefinition();
		obj2.milestones = new MilestoneDefinition[4] { obj, milestoneDefinition, milestoneDefinition2, milestoneDefinition3 };
		obj2.indexOfLastMilestoneAvailable = 2;
		obj2.objective = objectiveDefinition5;
		AssertEquals(obj2.GetObjectiveToFocusOn(), objectiveDefinition);
		obj.completed = true;
		AssertEquals(obj2.GetObjectiveToFocusOn(), objectiveDefinition2);
		milestoneDefinition.completed = true;
		AssertEquals(obj2.GetObjectiveToFocusOn(), objectiveDefinition3);
		milestoneDefinition2.completed = true;
		AssertEquals(obj2.GetObjectiveToFocusOn(), objectiveDefinition5);
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}
}
