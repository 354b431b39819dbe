using System;
using System.Collections;
using UnityEngine; 
using Boo.Lang; 
using System.Reflection;
using UnityStandardAssets.ImageEffects;

[Serializable]
public class WorldViewTests : TestCollectionObject
{
	public Camera worldCamera;
	public GameObject groundPlane;
	public AssetBundleController assetBundleController;
	
	private class TestCallable : ICallable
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
	
	public override ICallable[] GetTests()
	{ 
		return new ICallable[] { 
			new TestCallable(LocationIsSuccesfullyCalculatedFromCellIndex),
			new TestCallable(ShowingAStateAddsTheCorrectNumberOfGameObjects),
			new TestCallable(ShowStateReusesObjects),
			new TestCallable(AfterZoomingTheCameraIsOnTheCorrectLocation),
			new TestCallable(PlantsAreAssignedToCorrectStylisticFogColorBand),
			new TestCallable(CreatedPlantsHaveTheCorrectNames),
			new TestCallable(UpdatingTheTimeSpeedChangesTheSpeedOfAllAnimations),
			new TestCallable(PausingLowerTheSaturation),
			new TestCallable(PreparingAStateBuildsExactlyOneOrganismIfNeeded),
			new TestCallable(StartCarryingAroundPlantLeadsToAnExtraObject),
			new TestCallable(PlaneCoordinatesToCellIndexLeadsToTheCorrectCellIndex),
			new TestCallable(PlaneCoordinatesToAreaIndexLeadsToTheCorrectAreaIndex),
			new TestCallable(SavingCarriedPlantLocationAddsAPredefinedLocation),
			new TestCallable(IfThereIsAPredefinedPositionForAPlantThatOneIsUsed),
			new TestCallable(FocusOnPlantWithIndexActivatesTheRightEffects),
			new TestCallable(WhenFocusingOnAPlantTheCameraMovesToTheCorrectPosition),
			new TestCallable(UpdateCenterPointsClosestToCameraReturnsTheCorrectCenterPoints),
			new TestCallable(PlantCenterPointsAreCachedCorrectly),
			new TestCallable(IndexOfBodyPartClosestToCameraReturnsTheCorrectIndices),
			new TestCallable(AddTerrainHeightToCoordinateAddsTheCorrectHeight),
			new TestCallable(GetHeightAboveTerrainAtPointReturnsTheCorrectHeight),
			new TestCallable(DuringTheIntroAnimationTheCameraMakesTheCorrectTrajectory),
			new TestCallable(DuringZoomingToThePlantTheCameraMakesTheCorrectTrajectory),
			new TestCallable(TheSceneFileInfluencesWhereTheCameraAndTheAreasWillBe),
			new TestCallable(MoveTheCameraSoPositionAIsSeenAtPositionBMovesTheCameraCorrectly),
			new TestCallable(WhenMovingVerticallyTheCameraCannotGoIntoTheTerrain),
			new TestCallable(GetPresetClosestToCameraReturnsTheCorrectIndex),
			new TestCallable(ACarriedOrganismDoesNotGetStuckWhenYouDropAnother),
			new TestCallable(PositionBasedOnTravelIsCorrectlyCalculated)}; 
	} 

	public override PlantDefinition CreateSimplePlantDefinition()
	{
		LeafDefinition simpleLeaf = new LeafDefinition(0, "basicLeaf");
		OvuleDefinition simpleOvule = new OvuleDefinition("basicOvule");
		
		BranchPartDefinition definition0 = new BranchPartDefinition(15, new Vector2(0, 0), 0.8f);
		BranchPartDefinition definition1 = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
		BranchPartDefinition definition2 = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
		
		definition0.children[BranchPartSide.North] = simpleLeaf;
		definition1.children[BranchPartSide.North] = simpleLeaf;
		definition2.children[BranchPartSide.North] = simpleLeaf;
		definition2.children[BranchPartSide.South] = simpleOvule;
		
		PlantDefinition plantDefinition = new PlantDefinition(5);
		plantDefinition.stem = new BranchPartDefinition[] {definition0, definition1, definition2};
		plantDefinition.rootDepth = 10;
		plantDefinition.rootCoverage = 10;
		return plantDefinition;
	}
	
	public override TimeLine CreateTimeLineWithThreePlants()
	{
		PlantDefinition plantDefinition = CreateSimplePlantDefinition();
		LivingPlant livingPlant0 = new LivingPlant(plantDefinition, 0, 0.5f, 1, 1, 1, false);
		LivingPlant livingPlant1 = new LivingPlant(plantDefinition, 0, 0.5f, 1, 1, 1, false);
		LivingPlant livingPlant2 = new LivingPlant(plantDefinition, 0, 0.5f, 1, 1, 1, false);
		livingPlant0.manuallyAdded = true;
		livingPlant1.manuallyAdded = true;
		livingPlant2.manuallyAdded = true;

		TimeLine timeLine = new TimeLine(new WorldArea[] { new WorldArea() });
		timeLine.today.areas[0].FillCells();
		timeLine.today.areas[0].cells[35].plant = livingPlant0;
		timeLine.today.areas[0].cells[55].plant = livingPlant1;
		timeLine.today.areas[0].cells[75].plant = livingPlant2;
		timeLine.today.areas[0].UpdateLists();
		
		// No need to live these 3 days for these tests.
		
		return timeLine;
	}
	
	public override TimeLine CreateTimeLineWithThreePlantsCloseToEachOther()
	{
		PlantDefinition plantDefinition0 = CreateSimplePlantDefinition();
		LivingPlant livingPlant0 = new LivingPlant((PlantDefinition)plantDefinition0.Clone(), 0, 0.5f, 1, 1, 1, false);
		LivingPlant livingPlant1 = new LivingPlant((PlantDefinition)plantDefinition0.Clone(), 0, 0.5f, 1, 1, 1, false);
		LivingPlant livingPlant2 = new LivingPlant((PlantDefinition)plantDefinition0.Clone(), 0, 0.5f, 1, 1, 1, false);
		
		TimeLine timeLine = new TimeLine(new WorldArea[] { new WorldArea() });
		timeLine.today.areas[0].FillCells();
		timeLine.today.areas[0].cells[35].plant = livingPlant0;
		timeLine.today.areas[0].cells[36].plant = livingPlant1;
		timeLine.today.areas[0].cells[37].plant = livingPlant2;
		timeLine.today.areas[0].UpdateLists();
		
		// No need to live these 3 days for these tests.
		
		return timeLine;
	}
	
	public override LivingAnimal CreateAnimal()
	{
		
		AnimalDefinition animalDefinition = new AnimalDefinition();
		animalDefinition.torso = new TorsoPartDefinition[] { new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2) };
		animalDefinition.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
		animalDefinition.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "basicMouth");
		animalDefinition.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "carnivore");
		animalDefinition.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		animalDefinition.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "carnivore");
		
		LivingAnimal livingAnimal = new LivingAnimal(animalDefinition, false);
		return livingAnimal;
	}
	
	public override WorldView CreateBasicWorldView()
	{
		assetBundleController = new AssetBundleController();
		assetBundleController.scenarioFolder = "Resources/TestScenarios/";
		assetBundleController.Start();
		
		WorldView worldView = new WorldView();
		worldView.cellSizesPerArea = new float[] {3f, 3f, 3f};
		worldView.latestAnimalLocationsOnCellWithIndex[0] = new Hashtable();
		worldView.bodyPartBundles = assetBundleController.bodyPartBundles;
		worldView.scenarioBundles = assetBundleController.scenarioBundles;
		worldView.organismObjectFileImporter = new OrganismObjectFileImporter();
		worldView.organismObjectFileImporter.bodyPartBundles = worldView.bodyPartBundles;
		return worldView;
	}
	
	public override bool LocationIsSuccesfullyCalculatedFromCellIndex()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.areaLowerLeftCorners = new Vector3[] { new Vector3(0, 0, 0), new Vector3(100, 100, 100), new Vector3(10, 20, 30) };
		AssertSmallDistance(worldView.WorldAreaIndexToLocationOnPlane(2, 0, false, false), new Vector3(6, 0, 0));
		AssertSmallDistance(worldView.WorldAreaIndexToLocationOnPlane(40, 0, false, false), new Vector3(0, 0, 12));
		AssertSmallDistance(worldView.WorldAreaIndexToLocationOnPlane(88, 0, false, false), new Vector3(24, 0, 24));
		AssertSmallDistance(worldView.WorldAreaIndexToLocationOnPlane(88, 1, false, false), new Vector3(124, 0, 124));
		AssertSmallDistance(worldView.WorldAreaIndexToLocationOnPlane(88, 2, false, false), new Vector3(34, 0, 54));

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	
	
	public override bool ShowingAStateAddsTheCorrectNumberOfGameObjects()
	{
		// Showing a state means going from a state (TimeLine.State) object to a world state (GameObject).
		
		
		TimeLine timeLine = CreateTimeLineWithThreePlants();
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.Start();
				
		GameObject worldState = worldView.ShowState(timeLine.today);
		AssertEquals(worldState.transform.childCount, 6); // 3 plants, 3 sunlight tracers
		
		PlantDefinition plantDefinition = CreateSimplePlantDefinition();
		LivingPlant livingPlant0 = new LivingPlant(plantDefinition, 0, 0, 0, 0, 1, false);
		LivingPlant livingPlant1 = new LivingPlant(plantDefinition, 0, 0, 0, 0, 1, false);
		
		timeLine.today.areas[0].cells[5].plant = livingPlant0;
		timeLine.today.areas[0].cells[95].plant = livingPlant1;
		timeLine.today.areas[0].UpdateLists();
		
		worldState = worldView.ShowState(timeLine.today);
		AssertEquals(worldState.transform.childCount, 10); // 5 plants, 5 sunlight tracers (at the same time per plant, could change later on)
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool ShowStateReusesObjects()
	{
		// Showing a state means going from a state (TimeLine.State) object to a world state (GameObject).
		// To avoid having to instantiate a new GameObject (a time-consuming job), GameObjects can be reused if they are the same.
		
		TimeLine timeLine = CreateTimeLineWithThreePlants();
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.Start();
		
		GameObject worldState = worldView.ShowState(timeLine.today);
		GameObject gameObject0 = worldState.transform.GetChild(0).gameObject;
		
		// Another state (with the same settings) should reuse the objects of the previous state.
		
		timeLine.LiveADay();
		worldState = worldView.ShowState(timeLine.today);
		GameObject gameObject1 = worldState.transform.GetChild(0).gameObject;
		
		// Live another day with lastWorldStateWasYesterday set to false.
		
		worldView.lastWorldStateWasYesterday = false;
		
		timeLine.LiveADay();
		
		worldState = worldView.ShowState(timeLine.today);
		GameObject gameObject2 = worldState.transform.GetChild(0).gameObject;
		
		// The third state (with the same settings from the second, but not the same as the first) should create new plan instances.
		
		assetBundleController.CloseAllBundles();

		return AssertAndComplete(gameObject0 == gameObject1 && gameObject1 != gameObject2, MethodBase.GetCurrentMethod());
	}
	
	public override bool RotatingTheCameraLeadsToCorrectPosition()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.cameraScout = new GameObject().transform;
		worldView.verticalRotationSpeed = 10;
		worldView.horizontalRotationSpeed = 10;
		worldView.Start();
		worldView.plantViewInFocus = new PlantView(1);
		
		// Camera: Transform Position: (0, 0, -18); Rotation: (0, 0, 0, 1)
		worldView.worldCamera.transform.position = new Vector3(-0.1f, 0, -18);
		Vector3 position0 = worldView.worldCamera.transform.position;
		
		worldView.RotateCamera(10, 10);
		Vector3 position1 = worldView.worldCamera.transform.position;
		
		worldView.cameraMovementBlocked = true;
		worldView.RotateCamera(200, 200);
		Vector3 position2 = worldView.worldCamera.transform.position;
		
		AssertSmallDistance(position0, new Vector3(-0.1f, 0, -18));
		AssertSmallDistance(position1, new Vector3(-0.7f, -0.6f, -18));
		AssertEquals(position1, position2);

		assetBundleController.CloseAllBundles();
		
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool MovingTheCameraRelativelyLeadsToCorrectPosition()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.abstractCameraHeightWhenThereIsNoTerrain = 20;
		worldView.influenceOfCameraHeightOnHorizontalMovementSpeed = 1;
		worldView.Start();
		
		// Camera: Transform Position: (0, 0, -18); Rotation: (0, 0, 0, 1)
		worldView.worldCamera.transform.position = new Vector3(-0.7f, -0.6f, -18);
		Vector3 position0 = worldView.worldCamera.transform.position;
		
		worldView.MoveCameraRelative(new Vector3(10, 0, 10), 1);
		Vector3 position1 = worldView.worldCamera.transform.position;
		
		worldView.cameraMovementBlocked = true;
		worldView.MoveCameraRelative(new Vector3(10, 0, 10), 1);
		Vector3 position2 = worldView.worldCamera.transform.position;
		
		AssertSmallDistance(position0, new Vector3(-0.7f, -0.6f, -18));
		AssertSmallDistance(position1, new Vector3(0.7f, -0.6f, -16.6f));
		AssertEquals(position2, position1);

		assetBundleController.CloseAllBundles();
		
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	
	public override bool AfterZoomingTheCameraIsOnTheCorrectLocation()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.zoomSpeed = 1;
		worldView.partOfTheDistanceToTravelWhileZooming = 0.5f;
		worldView.maximumZoomDistance = 100;
		worldView.Start();
		
		// Camera: Transform Position: (0, 0, -18); Rotation: (0, 0, 0, 1)
		worldView.worldCamera.transform.position = new Vector3(-0.6f, -0.6f, -17.9f);
		
		AssertSmallDistance(worldView.CalculateCameraPositionAfterZooming(Vector3.zero, 0.1f), new Vector3(-0.3f, -0.3f, -9));
		AssertSmallDistance(worldView.CalculateCameraPositionAfterZooming(new Vector3(10, 10, 10), -0.1f), new Vector3(-5.9f, -5.9f, -31.9f));
		AssertSmallDistance(worldView.CalculateCameraPositionAfterZooming(new Vector3(50, 50, 50), 0.1f), new Vector3(24.7f, 24.7f, 16.1f));

		assetBundleController.CloseAllBundles();
		
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool PlantsAreAssignedToCorrectStylisticFogColorBand()
	{
		TimeLine timeLine = CreateTimeLineWithThreePlants();
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.takeTerrainHeightIntoAccount = false;
		worldView.stylisticFogBoundary = 1;
		worldView.stylisticFogBandColors = new Color[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
		worldView.Start();
		
		worldView.ShowState(timeLine.today);
		worldView.UpdateStylisticFogInWholeScene();

		assetBundleController.CloseAllBundles();

		return AssertAndComplete(worldView.plantViewsArea0[35].stylisticFogBand - 6 < 3 && worldView.plantViewsArea0[55].stylisticFogBand - 8 < 3 && worldView.plantViewsArea0[75].stylisticFogBand - 9 < 3 && worldView.plantViewsArea0[35].stylisticFogBand != worldView.plantViewsArea0[75].stylisticFogBand, MethodBase.GetCurrentMethod());
	}
	
	public override bool IfTheFogBandIsTooHighAPlantGetsTheLastColor()
	{
		TimeLine timeLine = CreateTimeLineWithThreePlants();
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.takeTerrainHeightIntoAccount = false;
		worldView.stylisticFogBoundary = 1;
		worldView.stylisticFogBandColors = new Color[] { new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0), new Color(1, 0, 0), new Color(0, 1, 1) };
		worldView.Start();
		
		worldView.ShowState(timeLine.today);
		worldView.UpdateStylisticFogInWholeScene();
		
		Renderer renderer35 = worldView.plantViewsArea0[35].gameObject.GetComponent<SkinnedMeshRenderer>();
		Renderer renderer55 = worldView.plantViewsArea0[55].gameObject.GetComponent<SkinnedMeshRenderer>();
		Renderer renderer75 = worldView.plantViewsArea0[75].gameObject.GetComponent<SkinnedMeshRenderer>();

		assetBundleController.CloseAllBundles();

		return AssertAndComplete(renderer35.material.color == new Color(1, 0, 0) && renderer55.material.color == new Color(0, 1, 1) && renderer75.material.color == new Color(0, 1, 1), MethodBase.GetCurrentMethod());
	}
	
	public override bool CreatedPlantsHaveTheCorrectNames()
	{
		TimeLine timeLine = CreateTimeLineWithThreePlants();
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.Start();
		
		worldView.ShowState(timeLine.today);

		assetBundleController.CloseAllBundles();

		return AssertAndComplete(worldView.plantViewsArea0[35].gameObject.name == "Organism35" && worldView.plantViewsArea0[55].gameObject.name == "Organism55" && worldView.plantViewsArea0[75].gameObject.name == "Organism75", MethodBase.GetCurrentMethod()); 
	}
	
	public override bool UpdatingTheTimeSpeedChangesTheSpeedOfAllAnimations()
	{
		TimeLine timeLine = CreateTimeLineWithThreePlantsCloseToEachOther();
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.windAnimationSpeeds = new float[] {0, 0.2f, 0.3f};
		worldView.Start();
		
		worldView.ShowState(timeLine.today);
		foreach (int i in new int[] {35, 36, 37})
		{
			worldView.plantViewsArea0[i].gameObject.SetActive(true);
		}
		
		worldView.SetTimeSpeed(TimeSpeedModus.Normal, false);
		float combinedAnimationSpeednormal = 0;
		Animator animator = null;
		foreach (int i in new int[] {35, 36, 37})
		{
			animator = worldView.plantViewsArea0[i].gameObject.GetComponent<Animator>();
			combinedAnimationSpeednormal += animator.GetFloat("animationSpeed");
		}

		float combinedAnimationSpeednormalAfterTryingToSetToFaster = 0;
		worldView.SetTimeSpeed(TimeSpeedModus.Faster, false);
		foreach (int i in new int[] {35, 36, 37})
		{
			animator = worldView.plantViewsArea0[i].gameObject.GetComponent<Animator>();
			combinedAnimationSpeednormalAfterTryingToSetToFaster += animator.GetFloat("animationSpeed");
		}

		float combinedAnimationSpeedPaused = 0;
		worldView.SetTimeSpeed(TimeSpeedModus.Paused, false);
		foreach (int i in new int[] {35, 36, 37})
		{
			animator = worldView.plantViewsArea0[i].gameObject.GetComponent<Animator>();
			combinedAnimationSpeedPaused += animator.GetFloat("animationSpeed");
		}

		assetBundleController.CloseAllBundles();
		
		return AssertAndComplete(combinedAnimationSpeednormal - 0.6f < 0.1f && combinedAnimationSpeednormal - 0.6f > -0.1f && combinedAnimationSpeednormalAfterTryingToSetToFaster - 0.9f < 0.1f && combinedAnimationSpeednormalAfterTryingToSetToFaster - 0.6f > -0.1f && combinedAnimationSpeedPaused == 0, MethodBase.GetCurrentMethod());
	}
	
	public override bool PausingLowerTheSaturation()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.Start();
		
		ColorCorrectionCurves colorCorrectionCurves = (ColorCorrectionCurves)worldCamera.GetComponent(typeof(ColorCorrectionCurves));
		
		worldView.SetTimeSpeed(TimeSpeedModus.Paused, false);
		float saturationPausedSet = colorCorrectionCurves.saturation;
		worldView.SetTimeSpeed(TimeSpeedModus.Normal, false);
		float saturationNormalSet = colorCorrectionCurves.saturation;
		worldView.SetTimeSpeed(TimeSpeedModus.Faster, false);
		float saturationFasterSet = colorCorrectionCurves.saturation;
		
		// Paused should not have an effect this time, because SetTimeSpeed will be forced.
		worldView.SetTimeSpeed(TimeSpeedModus.Paused, true);
		float saturationPausedForceSet = colorCorrectionCurves.saturation;
		
		assetBundleController.CloseAllBundles();

		return AssertAndComplete(saturationPausedSet == 0.4f && saturationNormalSet == 1 && saturationFasterSet == 1 && saturationPausedForceSet == 1, MethodBase.GetCurrentMethod());
	}
	
	public override bool ThereNeverAreMoreVisibleObjectsThanTheLimitInTheScene()
	{
		UnityEngine.Random.seed = 1;

		TimeLine timeLine = CreateTimeLineWithThreePlantsCloseToEachOther();
		timeLine.climate.getRandomWindDirection = new CallableDelegate(() => {
			timeLine.climate.windDirectionCounter = timeLine.climate.windDirectionCounter + 1;
			return timeLine.climate.windDirectionCounter % System.Enum.GetValues(typeof(WindDirection)).Length;
		});
		timeLine.JumpAhead(300);
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.maximumAmountOfOrganismsVisible = 12;
		worldView.takeTerrainHeightIntoAccount = false;
		worldView.Start();
		
		worldView.ShowState(timeLine.today);

		int visibleObjectAmount = 0;
		foreach (Transform child in worldView.lastWorldStateGameObject.transform)
		{
			if (worldView.LocationIsVisibleByCamera(child.position) && child.gameObject.activeSelf) { visibleObjectAmount += 1; }
		}
		
		assetBundleController.CloseAllBundles();

		return AssertAndComplete(visibleObjectAmount > 10 && visibleObjectAmount < 14, MethodBase.GetCurrentMethod());
	}
	
	public override bool PreparingAStateBuildsExactlyOneOrganismIfNeeded()
	{
		TimeLine timeLine = CreateTimeLineWithThreePlantsCloseToEachOther();
		
		LivingPlant livingPlant0 = (LivingPlant)timeLine.today.areas[0].cells[36].plant;
		LivingPlant livingPlant1 = (LivingPlant)timeLine.today.areas[0].cells[37].plant;
		
		livingPlant0.definition.stem[0].diameter = 8;
		livingPlant1.definition.stem[0].diameter = 9;

		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		
		int amount0 = worldView.gameObjectsOldVersionForMinifiedDescriptions.Count;
		worldView.PrepareForShowingState(timeLine.today);
		int amount1 = worldView.gameObjectsOldVersionForMinifiedDescriptions.Count;
		worldView.PrepareForShowingState(timeLine.today);
		int amount2 = worldView.gameObjectsOldVersionForMinifiedDescriptions.Count;
		worldView.PrepareForShowingState(timeLine.today);
		int amount3 = worldView.gameObjectsOldVersionForMinifiedDescriptions.Count;
		worldView.PrepareForShowingState(timeLine.today);
		int amount4 = worldView.gameObjectsOldVersionForMinifiedDescriptions.Count;
		
		assetBundleController.CloseAllBundles();

		return AssertAndComplete(amount0 == 0 && amount1 == 1 && amount2 == 2 && amount3 == 3 && amount4 == 3, MethodBase.GetCurrentMethod());
	}
	
	public override bool StartCarryingAroundPlantLeadsToAnExtraObject()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.groundPlane = groundPlane;
		
		int amountOfObjectsBeforeCarrying = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Length;
		worldView.StartCarryingAroundOrganism(CreateSimplePlantDefinition(), Vector3.zero, true);
		int amountOfObjectsAfterCarrying = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Length;
		
		AssertEquals(amountOfObjectsAfterCarrying - amountOfObjectsBeforeCarrying, 14); // 4 + 5 + 5 = 14 (4 extra + 5 body parts * 2 because of sides)

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	
	public override bool PlaneCoordinatesToCellIndexLeadsToTheCorrectCellIndex()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.areaCenters = new Vector3[] { Vector3.zero };
		worldView.areaLowerLeftCorners = new Vector3[] { Vector3.zero };

		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(0, 0, 0)), 0);
		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(10, 10, 10)), 33);
		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(0, 50, 80)), 90);
		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(-10, -50, 0)), 0);
		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(1000, 100, 100)), 99);

		worldView.areaCenters = new Vector3[] { Vector3.zero, new Vector3(50, 50, 50), new Vector3(1000, 100, 100) };
		worldView.areaLowerLeftCorners = new Vector3[] { Vector3.zero, new Vector3(10, 10, 10), new Vector3(990, 99, 94) };
		
		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(0, 0, 0)), 0);
		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(10, 10, 10)), 33);
		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(0, 50, 80)), 90);
		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(-10, -50, 0)), 0);

		AssertEquals(worldView.PlaneCoordinatesToCellIndex(new Vector3(1000, 100, 100)), 23); 

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool PlaneCoordinatesToAreaIndexLeadsToTheCorrectAreaIndex()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.areaCenters = new Vector3[] { new Vector3(0, 0, 0), new Vector3(100, 100, 100), new Vector3(300, 300, 300) }; 
		
		AssertEquals(worldView.PlaneCoordinatesToAreaIndex(new Vector3(20, 20, 20)), 0);
		AssertEquals(worldView.PlaneCoordinatesToAreaIndex(new Vector3(120, 120, 120)), 1);
		AssertEquals(worldView.PlaneCoordinatesToAreaIndex(new Vector3(1000, 1000, 1000)), 2);
		AssertEquals(worldView.PlaneCoordinatesToAreaIndex(new Vector3(1000, 0, 0)), 2);

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool SavingCarriedPlantLocationAddsAPredefinedLocation()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.takeTerrainHeightIntoAccount = false;
		worldView.groundPlane = groundPlane;
		worldView.worldCamera = worldCamera;
		worldView.distancePlantBeingCarriedAroundAboveGroundPlane = 100;

		TimeLine timeLine = CreateTimeLineWithThreePlants();
		worldView.Start();
		
		worldView.ShowState(timeLine.today);
		
		worldView.StartCarryingAroundOrganism(CreateSimplePlantDefinition(), Vector3.zero, true);
		
		worldView.organismCarryingAround.transform.position = new Vector3(10, 10, 10);
		
		PlantView plantViewBefore = worldView.plantViewsArea0[60];
		Vector3 predefinedLocationVariation0 = worldView.predefinedLocationVariationArea0[60];
		
		worldView.SaveCarriedPlantLocationForCellWithIndex(0, 60);
		
		PlantView plantViewAfter = worldView.plantViewsArea0[60];
		Vector3 predefinedLocationVariation1 = worldView.predefinedLocationVariationArea0[60];
		
		worldView.ShowState(timeLine.today);
		
		Vector3 predefinedLocationVariation = worldView.predefinedLocationVariationArea0[60];
		
		AssertEquals(plantViewBefore, null);
		AssertEquals(predefinedLocationVariation0, Vector3.zero);
		AssertNotEquals(predefinedLocationVariation1, Vector3.zero);
		AssertNotEquals(predefinedLocationVariation, Vector3.zero);

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool IfThereIsAPredefinedPositionForAPlantThatOneIsUsed()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.Start();
		
		worldView.predefinedLocationVariationArea0[55] = new Vector3(1, 2, 3);
		worldView.predefinedLocationVariationArea1[56] = new Vector3(1, 2, 3);
		
		Vector3 locationOnPlane = worldView.WorldAreaIndexToLocationOnPlane(55, 0, false, false);
		Vector3 locationOnPlane2 = worldView.WorldAreaIndexToLocationOnPlane(56, 0, false, false);
		
		AssertEquals(locationOnPlane, new Vector3(1, 2, 3));
		AssertEquals(locationOnPlane2, new Vector3(18, 0, 15));
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	
	
	public override bool FocusOnPlantWithIndexActivatesTheRightEffects()
	{
		DepthOfField depthOfField = (DepthOfField)worldCamera.GetComponent(typeof(DepthOfField));
		bool depthOfFieldStatus0 = depthOfField.enabled;
		
		TimeLine timeLine = CreateTimeLineWithThreePlants();

		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.Start();
		
		worldView.ShowState(timeLine.today);
		
		worldView.FocusOnPlantWithIndex(0, 55);
		
		bool depthOfFieldStatus1 = depthOfField.enabled;
		
		assetBundleController.CloseAllBundles();

		return AssertAndComplete(depthOfFieldStatus0 == false && depthOfFieldStatus1 == true, MethodBase.GetCurrentMethod());
	}
	
	public override bool WhenFocusingOnAPlantTheCameraMovesToTheCorrectPosition()
	{
		worldCamera.transform.position = Vector3.zero;
		
		TimeLine timeLine = CreateTimeLineWithThreePlants();

		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.takeTerrainHeightIntoAccount = false;
		worldView.randomRotationAndPlaceForPlants = false;
		worldView.Start();
		
		worldView.ShowState(timeLine.today);
		
		worldView.FocusOnPlantWithIndex(0, 55);
		AssertSmallDistance(worldView.movingCameraPositionGoal, new Vector3(7.9f, 11.3f, 7.9f));

		
		worldView.worldCamera.transform.position = worldView.movingCameraPositionGoal;
		// Without changing the camera position, the result would be the same. With random variation to the rotation and the plant angle, this might be different.
		AssertSmallDistance(worldView.GetNewCameraPositionForCurrentFocusedPlant(), new Vector3(7.9f, 11.3f, 7.9f));
		
		assetBundleController.CloseAllBundles();
		
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool UpdateCenterPointsClosestToCameraReturnsTheCorrectCenterPoints()
	{
		worldCamera.transform.position = Vector3.zero;
		
		TimeLine timeLine = CreateTimeLineWithThreePlants();
		
		WorldView worldView = CreateBasicWorldView();
		worldView.takeTerrainHeightIntoAccount = false;
		worldView.randomRotationAndPlaceForPlants = false;
		worldView.worldCamera = worldCamera;
		worldView.Start();
		
		worldView.ShowState(timeLine.today);
		
		worldView.FocusOnPlantWithIndex(0, 55);
		
		worldView.UpdateCenterPointsClosestToCamera();
		
		AssertSmallDistance(worldView.centerPointOfFocusedPlant, new Vector3(15, 4.5f, 15));
		AssertSmallDistance(worldView.centerPointOfLeafClosestToCamera, new Vector3(14.1f, 1.6f, 15));
		
		PlantView plantView = worldView.plantViewInFocus;
		plantView.randomRangeInt = delegate(int from, int to) { 
			return 33;
		};
		plantView.RotateRandomly();
		
		worldView.UpdateCenterPointsClosestToCamera();
		
		AssertSmallDistance(worldView.centerPointOfLeafClosestToCamera, new Vector3(14.3f, 1.6f, 15.5f));

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool PlantCenterPointsAreCachedCorrectly()
	{
		TimeLine timeLine = CreateTimeLineWithThreePlants();
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.Start();
		
		int cachedAmount = worldView.centerPointsOfStemForMinifiedDescriptionsOldVersion.Count;
		
		worldView.ShowState(timeLine.today);
		Vector3 stemCenterPoint = (Vector3)worldView.centerPointsOfStemForMinifiedDescriptionsOldVersion["0,10,10s15,0,0,0.8l0,1nnns15,0,0,0.7l0,1nnns15,0,0,0.7l0,1no1n"];

		assetBundleController.CloseAllBundles();

		WorldView worldView2 = CreateBasicWorldView();
		worldView2.worldCamera = worldCamera;
		worldView2.Start();
		
		worldView2.PrepareForShowingState(timeLine.today);
		Vector3 stemCenterPoint2 = (Vector3)worldView2.centerPointsOfStemForMinifiedDescriptionsOldVersion["0,10,10s15,0,0,0.8l0,1nnns15,0,0,0.7l0,1nnns15,0,0,0.7l0,1no1n"];
		
		assetBundleController.CloseAllBundles();

		return AssertAndComplete(cachedAmount == 0 && stemCenterPoint == new Vector3(0, 22.5f, 0) && stemCenterPoint2 == new Vector3(0, 22.5f, 0), MethodBase.GetCurrentMethod());
	}
	
	public override bool IndexOfBodyPartClosestToCameraReturnsTheCorrectIndices()
	{
		TimeLine timeLine = CreateTimeLineWithThreePlants();
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.Start();
		
		worldView.ShowState(timeLine.today);
		
		worldView.FocusOnPlantWithIndex(0, 55);
		worldView.worldCamera.transform.position = new Vector3(-2.4f, 37.4f, 0);
		
		worldView.UpdateCenterPointsClosestToCamera();
		
		AssertEquals(worldView.indexOfOvuleClosestToCamera, 0);
		AssertEquals(worldView.indexOfLeafClosestToCamera, 2);
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool LocalCameraRotationLeadsToTheCorrectRotation()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.cameraScout = new GameObject().transform;
		worldView.verticalRotationSpeed = 10;
		worldView.horizontalRotationSpeed = 10;
		
		worldView.worldCamera.transform.position = new Vector3(-0.1f, 0, -18);
		worldView.worldCamera.transform.rotation = new Quaternion(0, 0, 0, 0);
		 
		worldView.Start();
		
		worldView.RotateCamera(200, 200);
		AssertSmallAngle(worldView.worldCamera.transform.rotation, new Quaternion(0, 0.3f, 0, 0.9f));
		
		worldView.RotateCamera(200, 200);
		AssertSmallAngle(worldView.worldCamera.transform.rotation, new Quaternion(0, 0.6f, 0, 0.8f));
		
		worldView.RotateCamera(200, 200);
		AssertSmallAngle(worldView.worldCamera.transform.rotation, new Quaternion(0, 0.9f, 0, 0.5f));
		
		// horizontal rotation shouldn't increase now, but still can + 361 - 361 = 0
		worldView.RotateCamera(200, 200);
		AssertSmallAngle(worldView.worldCamera.transform.rotation, new Quaternion(0, 0.9f, 0, 0.5f));
		
		Quaternion rotation0 = worldView.worldCamera.transform.rotation;
		
		worldView.cameraMovementBlocked = true;
		worldView.RotateCamera(-400, -400);
		Quaternion rotation1 = worldView.worldCamera.transform.rotation;
		
		AssertEquals(rotation0, rotation1);

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool AddTerrainHeightToCoordinateAddsTheCorrectHeight()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.terrainLayerIndex = 9;
		
		Vector3 coordinate0 = worldView.AddTerrainHeightToCoordinate(new Vector3(100, 150, 100));
		Vector3 coordinate1 = worldView.AddTerrainHeightToCoordinate(new Vector3(200, 150, 200));
		
		assetBundleController.CloseAllBundles();

		return AssertAndComplete(coordinate0 == new Vector3(100, 100, 100) && coordinate1 == Vector3.zero, MethodBase.GetCurrentMethod());
	}
	
	public override bool GetHeightAboveTerrainAtPointReturnsTheCorrectHeight()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.terrainLayerIndex = 9;
		
		float height0 = worldView.GetHeightAboveTerrainAtPoint(new Vector3(100, 150, 100));
		
		float height1 = worldView.GetHeightAboveTerrainAtPoint(new Vector3(200, 150, 200));

		assetBundleController.CloseAllBundles();

		return AssertAndComplete(height0 == 50 && height1 == -1, MethodBase.GetCurrentMethod());
	}
	
	public override bool DuringTheIntroAnimationTheCameraMakesTheCorrectTrajectory()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		
		worldView.worldCamera.transform.position = new Vector3(1000, 1000, 1000);
		worldView.cameraIntroCurrentRotationSpeed = worldView.cameraIntroMaximumRotationSpeed;
		
		for (int i = 0; i < 5; i++)
			worldView.UpdateCameraPositionDuringIntroRotatingStage(1);
			
		AssertSmallDistance(worldView.worldCamera.transform.position, new Vector3(811.2f, 1000, -1158.5f));
		
		for (int i = 0; i < 5; i++)
			worldView.UpdateCameraPositionDuringIntroRotatingStage(1);
		
		AssertSmallDistance(worldView.worldCamera.transform.position, new Vector3(-1281.7f, 1000, -597.7f));
		
		for (int i = 0; i < 5; i++)
			worldView.UpdateCameraPositionDuringIntroZoomingStage(1);
		
		AssertSmallDistance(worldView.worldCamera.transform.position, new Vector3(-431.8f, 797.9f, 1042.5f));

		for (int i = 0; i < 5; i++)
			worldView.UpdateCameraPositionDuringIntroZoomingStage(1);
		
		AssertSmallDistance(worldView.worldCamera.transform.position, new Vector3(710.7f, 595.9f, 452.8f));

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool DuringZoomingToThePlantTheCameraMakesTheCorrectTrajectory()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		
		worldView.worldCamera.transform.position = new Vector3(10, 200, 300);
		worldView.worldCamera.transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 0));
		worldView.cameraPositionBeforeMovement = worldView.worldCamera.transform.position;
		worldView.cameraRotationBeforeMovement = worldView.worldCamera.transform.rotation;
		worldView.movingCameraPositionGoal = Vector3.zero;
		worldView.movingCameraRotationGoal = Quaternion.LookRotation(new Vector3(100, 200, 300));
		
		for (int i = 0; i < 5; i++)
			worldView.UpdateCameraPositionDuringGeneralMovement(1);
			
		AssertSmallDistance(worldView.worldCamera.transform.position, new Vector3(7.9f, 158.4f, 237.6f));
		AssertSmallAngle(worldView.worldCamera.transform.rotation, new Quaternion(-0.1f, 0, 0, 1));

		for (int i = 0; i < 5; i++)
			worldView.UpdateCameraPositionDuringGeneralMovement(1);
			
		AssertSmallDistance(worldView.worldCamera.transform.position, new Vector3(5.8f, 116.8f, 175.2f));
		AssertSmallAngle(worldView.worldCamera.transform.rotation, new Quaternion(-0.1f, 0.1f, 0, 1));

		for (int i = 0; i < 5; i++)
			worldView.UpdateCameraPositionDuringGeneralMovement(1);
			
		AssertSmallDistance(worldView.worldCamera.transform.position, new Vector3(3.8f, 75.2f, 112.9f));
		AssertSmallAngle(worldView.worldCamera.transform.rotation, new Quaternion(-0.2f, 0.1f, 0, 1));
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool TheSceneFileInfluencesWhereTheCameraAndTheAreasWillBe()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.scenarioBundlePath = "/Resources/TestScenarios/";
		worldView.LoadWorldModel(0);
		
		AssertSmallDistance(worldView.cameraMainPosition, new Vector3(196.2f, 98.1f, 22));
		AssertSmallAngle(worldView.cameraMainRotation, new Quaternion(0.9f, 0, -0.2f, -0.4f));
		AssertSmallDistance(worldView.cameraIntroAnimationStartPosition, new Vector3(22, 135.1f, 273.1f));
		AssertSmallAngle(worldView.cameraIntroStartRotation, new Quaternion(0.7f, 0.3f, 0.6f, -0.4f));
		AssertSmallDistance(worldView.areaLowerLeftCorners[0], new Vector3(-210.4f, 184.8f, -74.7f));
		AssertSmallDistance(worldView.areaCenters[1], new Vector3(-333.2f, 51.7f, 22));
		AssertSmallDistance(worldView.areaCenters[2], new Vector3(-260.8f, 384.5f, 239.7f));
		AssertApproximately(worldView.cellSizesPerArea[0], 14.6f);

		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool MoveTheCameraSoPositionAIsSeenAtPositionBMovesTheCameraCorrectly()
	{
		worldCamera.transform.position = new Vector3(100, 100, 100);
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		
		worldView.maximumCameraDragDistance = 10000;
		
		AssertSmallDistance(worldCamera.transform.position, new Vector3(100, 100, 100));
		worldView.MoveTheCameraSoPositionAIsSeenAtPositionB(new Vector3(100, 0, 100), new Vector3(250, 0, 0));
		AssertSmallDistance(worldCamera.transform.position, new Vector3(250, 100, 0));
		worldView.MoveTheCameraSoPositionAIsSeenAtPositionB(new Vector3(100, 0, 100), new Vector3(0, 0, 0));
		AssertSmallDistance(worldCamera.transform.position, new Vector3(150, 100, -100));
		worldView.MoveTheCameraSoPositionAIsSeenAtPositionB(new Vector3(200, 0, 300), new Vector3(100, 0, 0));
		AssertSmallDistance(worldCamera.transform.position, new Vector3(50, 100, -400));
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool WhenMovingVerticallyTheCameraCannotGoIntoTheTerrain()
	{
		worldCamera.transform.position = new Vector3(100, 130, 100);
		
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.terrainLayerIndex = 9;
		
		worldView.StartMovingCameraVertically(-10);
		
		worldView.MoveCameraVertically(1);
		AssertSmallDistance(worldCamera.transform.position, new Vector3(100, 120, 100));
		
		worldView.MoveCameraVertically(1);
		AssertSmallDistance(worldCamera.transform.position, new Vector3(100, 110, 100));
		
		worldView.MoveCameraVertically(1);
		AssertSmallDistance(worldCamera.transform.position, new Vector3(100, 110, 100));
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	
	public override bool GetPresetClosestToCameraReturnsTheCorrectIndex()
	{
		WorldView worldView = CreateBasicWorldView();
		worldView.worldCamera = worldCamera;
		worldView.scenarioBundlePath = "/Resources/TestScenarios/";
		worldView.LoadWorldModel(0);
		
		worldCamera.transform.position = new Vector3(0, 0, 0);
		AssertEquals(worldView.GetPresetClosestToCamera(), 0);
		worldCamera.transform.position = new Vector3(-700, 700, -700);
		AssertEquals(worldView.GetPresetClosestToCamera(), 1);
		worldCamera.transform.position = new Vector3(-1500, 1500, -1500);
		AssertEquals(worldView.GetPresetClosestToCamera(), 2);
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool ACarriedOrganismDoesNotGetStuckWhenYouDropAnother()
	{
		WorldView worldView = CreateBasicWorldView();
		
		PlantObjectBuilder builder0 = new PlantObjectBuilder(CreateSimplePlantDefinition());
		builder0.plantMeshBuilder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		GameObject objectDefinition0 = builder0.Run(true, true, false);
		
		PlantObjectBuilder builder1 = new PlantObjectBuilder(CreateSimplePlantDefinition());
		builder1.plantMeshBuilder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		worldView.organismCarryingAround = builder1.Run(true, true, false);
		
		worldView.droppingCarriedOrganism = objectDefinition0;
		
		worldView.DropCarriedOrganism();
		
		AssertNotEquals(worldView.droppingCarriedOrganism, objectDefinition0); // Because otherwise, it remains in destruction by time.
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public override bool PositionBasedOnTravelIsCorrectlyCalculated()
	{
		Travel travel = new Travel(CreateAnimal(), 15, 16);
		travel.progress = 0.6f;
		
		WorldView worldView = CreateBasicWorldView();
		worldView.takeTerrainHeightIntoAccount = false;
		worldView.cellSizesPerArea[0] = 10;
		
		// position.x = 0.5f * cellSizeX * (cellColumnFrom * (1 - normalizedTravelProgress) + cellColumnTo * normalizedTravelProgress);
		
		AssertSmallDistance(worldView.CalculatePositionBasedOnTravel(travel, 0, 1, Vector3.zero, 0), new Vector3(4.7f * 10, 0, 1 * 10));
		AssertSmallDistance(worldView.CalculatePositionBasedOnTravel(travel, .2f, 1, Vector3.zero, 0), new Vector3(4.76f * 10, 0, 1 * 10)); // 4.2 and 4.8
		AssertSmallDistance(worldView.CalculatePositionBasedOnTravel(travel, .9f, 1, Vector3.zero, 0), new Vector3(4.97f * 10, 0, 1 * 10));
		
		travel.progress = 0.3f;
		
		AssertSmallDistance(worldView.CalculatePositionBasedOnTravel(travel, .2f, 1, Vector3.zero, 0), new Vector3(4.76f * 10, 0, 1 * 10));
		
		travel.progress = 0.9f;
		
		AssertSmallDistance(worldView.CalculatePositionBasedOnTravel(travel, .2f, 1, Vector3.zero, 0), new Vector3(4.76f * 10, 0, 1 * 10));
		
		travel.progress = 1;
		
		AssertSmallDistance(worldView.CalculatePositionBasedOnTravel(travel, 1, 1, Vector3.zero, 0), new Vector3(5 * 10, 0, 1 * 10));
		
		assetBundleController.CloseAllBundles();

		return Complete(MethodBase.GetCurrentMethod());
	}
}
