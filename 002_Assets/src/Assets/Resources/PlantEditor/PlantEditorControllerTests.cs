/*
 * Unit tests for the plant editor controller, driving its editing, input and tab logic against
 * live views and imported asset data. Each test builds a fresh controller through
 * CreateSimplePlantEditorController, which starts a new asset bundle controller, imports organism
 * files, and wires in a PlantEditorView and a PlantEditorUIView with mock tab buttons. Tests then
 * call controller methods directly, or fire the mouse callables of a user input controller after
 * BindAllMouseActions, and read back controller and view state. Most tests end by closing the
 * bundles that the helper opened, then report through AssertAndComplete or Complete. GetTests
 * wraps the registered test methods so a Boo-based runner can invoke them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

[System.SerializableAttribute()]
public class PlantEditorControllerTests : TestCollectionObject {
  /// <summary>
  /// Replaced on every call to CreateSimplePlantEditorController, so each test's CloseAllBundles
  /// call closes the bundles started for that test's own controller.
  /// </summary>
  public AssetBundleController assetBundleController;
  /// <summary>
  /// Shared camera that the helper hands to every view. Camera tests set its position first because
  /// earlier tests may have moved it.
  /// </summary>
  public Camera editorCamera;
  /// <summary>
  /// Prefab for the step handles that the view creates. The helper copies it into the view before
  /// calling view.Start.
  /// </summary>
  public GameObject stepHandlePrefab;
  /// <summary>
  /// Prefab for the joint dots shown over stem parts. Tests that read joint dot images or sizes
  /// depend on this being assigned.
  /// </summary>
  public GameObject jointDotPrefab;
  /// <summary>
  /// Used only by the tab-selection test, which gives it to a fresh PlantEditorUIView so that
  /// selecting a tab can create real button objects.
  /// </summary>
  public GameObject bodyPartShapeButtonPrefab;

  /// <summary>
  /// Adapter that lets a parameterless bool test method stand in as a Boo ICallable, which is the
  /// element type GetTests must return.
  /// </summary>
  private class TestCallable : Boo.Lang.ICallable {
    private readonly Func<bool> test;
    public TestCallable(Func<bool> test) {
      this.test = test;
    }
    /// <summary>
    /// Ignores any arguments the runner passes and returns the test's boolean result, boxed as an
    /// object.
    /// </summary>
    public object Call(object[] args) {
      return test();
    }
  }

	public PlantEditorControllerTests () {}
	/// <summary>
	/// Returns the test methods the runner executes, in this order. A method must be listed here to
	/// run as part of the collection. Each entry captures its method as a delegate bound to this
	/// instance, so the tests share this object's fields.
	/// </summary>
	public override Boo.Lang.ICallable[] GetTests() {
		return new Boo.Lang.ICallable[] {new TestCallable(ZoomingTheCameraChangesTheJointDotPositions), new TestCallable(MouseMovementUpdatesJointDotOpacities), new TestCallable(ScrollMovementWhenHoveringAJointDotChangesTheJointDotSize), new TestCallable(ClickingAndReleasingWhileHoveringAHandleMakesItDraggedAndUndragged), new TestCallable(UsingTheRightMouseButtonsStartsAndStopsCameraMovement), new TestCallable(AddingAndRemovingStemPartsCorrectlyChangesTheNumberOfStemparts), new TestCallable(DisplacementIsCorrectlyCalculated), new TestCallable(TheStarterPlantContainsTheNumberOfStemPartsSpecified), new TestCallable(TheNumberOfJointDotControllersMatchesTheNumberOfStemparts), new TestCallable(TheSizeOfJointDotsIsInfluencedByTheStemPartDiameter), new TestCallable(ThereIsAlwaysOneTabMoreThanTheNumberOfAvailableBodyParts), new TestCallable(WhenSelectingATabTheViewCreatesAsManyButtonsAsItemsInTheTab), new TestCallable(AStemPartCannotBeSmallerThanTheMinimumDiameterOrWiderThanTheMaximumDiameter), new TestCallable(LeftButtonUpWhileTestingABodyPartOnAPlantChangesThePlantDefinition), new TestCallable(TheNumberOfBranchHandlesAlwaysMatchesTheNumberOfBranches), new TestCallable(FigureOutIndexForStepHandleControllerReturnsTheCorrectIndex), new TestCallable(AdjustingPartsOfBranchesLeadsToTheCorrectNumberOfBranchParts), new TestCallable(TabsAreHiddenWhenNotEverythingIsAlreadyUnlocked), new TestCallable(UpdateSpeciesForPlantDefinitionReturnsCorrectSpecies), new TestCallable(CreateBodyPartShapeButtonControllersAfterParentPutsTheControllersInTheCorrectOrder), new TestCallable(CreateBodyPartTabUnlocksTheCorrectBodyPartShapes), new TestCallable(RemovedStemPartsAreRememberedUntilYouLeaveTheMouseButton), new TestCallable(ProfitToShowIsCorrectlyCalculated), new TestCallable(RelativeRootDepthIsCorrectlyCalculated), new TestCallable(RootStepHandlesAreInfluencedByThePlantWeAreWorkingWith)};
	}
  /// <summary>
  /// Builds a controller with a current plant length of 5, which is why the starter-plant tests
  /// expect five stem parts by default. Maximum length is 30, and the list of first-time unlocked
  /// shape names starts empty. The caller must close assetBundleController when done.
  /// </summary>
  public virtual PlantEditorController CreateSimplePlantEditorController() {
    var plantEditorController = new PlantEditorController();
    plantEditorController.currentPlantLength = 5;
    plantEditorController.maximumPlantLength = 30;
    plantEditorController.firstTimeUnlockedShapeNames = new List<string>();
    // A new bundle controller is started for each controller built, and the shared field is
    // overwritten. Bundles from an earlier call can only be closed before the next call.
    assetBundleController = new AssetBundleController ();
    assetBundleController.Start ();
    OrganismObjectFileImporter organismObjectFileImporter = new OrganismObjectFileImporter ();
    organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
    // The importer reads every organism file using the body part bundles that were just loaded, so
    // it must come after assetBundleController.Start.
    organismObjectFileImporter.ImportAllFiles ();
    plantEditorController.organismObjectFileImporter = organismObjectFileImporter;

    PlantEditorView view = new PlantEditorView ();
    view.editorCamera = editorCamera;
    view.jointDotPrefab = jointDotPrefab;
    view.stepHandlePrefab = stepHandlePrefab;
    // Start runs before the bundles are assigned to the view's importer, because that importer is
    // the one the view holds after Start has run.
    view.Start ();
    view.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
    plantEditorController.view = view;

    var uiView = new PlantEditorUIView ();
    // Five mock tab buttons, each a HoverToDelegate on its own unnamed GameObject, so the
    // controller's tab code has real objects to show or hide.
    uiView.orderedTabButtons = new HoverToDelegate[] {(new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate))) as HoverToDelegate,
                                                      (new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate))) as HoverToDelegate,
                                                      (new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate))) as HoverToDelegate,
                                                      (new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate))) as HoverToDelegate,
                                                      (new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate))) as HoverToDelegate,};
    // Three mock buttons for the complex body part tabs. Tests that check tab visibility replace
    // the whole UI view with their own.
    uiView.complexBodyPartTabButtons = new HoverToDelegate[] {(new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate))) as HoverToDelegate,
                                                              (new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate))) as HoverToDelegate,
                                                              (new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate))) as HoverToDelegate,};
    // Mock prefab for attention getters. The unlock test counts the attention getters that the UI
    // view tracks after unlocking.
    uiView.smallAttentionGetterPrefab = new GameObject ("Mock attention getter").AddComponent (typeof(Image)) as Image;
    plantEditorController.uiView = uiView;
    return plantEditorController;
  }
	/// <summary>
	/// Sets up a starter plant in three steps: generate its definition, have the view show it, then
	/// create joint dot controllers. Tests that change the plant repeat the last two steps in the
	/// same order to rebuild the dots.
	/// </summary>
	public virtual void CreatePlantAndJointDotsForPlantEditorController(
      PlantEditorController plantEditorController) {
    plantEditorController.plantDefinition =
        plantEditorController.GenerateStarterPlant ();
    plantEditorController.view.ShowPlantForPlantDefinition (
        plantEditorController.plantDefinition);
    plantEditorController.GenerateJointDotControllers ();
  }
  /// <summary>
  /// Rescales x and y from screen pixels to a 500 by 500 reference space, leaving z unchanged. For
  /// example, on a screen 1000 pixels wide, an x of 200 becomes 100.
  /// </summary>
  public virtual Vector3 NormalizeVector3(Vector3 vector) {
    return new Vector3((vector.x/Screen.width*500), (vector.y/Screen.height*500), vector.z);
  }
  /// <summary>
  /// Builds a seven-part stem with bark, root depth 10 and root coverage 10. One four-part branch
  /// instance is attached in two places, and one leaf instance in four, so the same child objects
  /// are reused across the plant.
  /// </summary>
  public virtual PlantDefinition CreatePlantWithLeafsAndBranches() {
    BranchPartDefinition stemPart1 = new BranchPartDefinition (3, new Vector2 (3, 0), 0.9f);
	BranchPartDefinition branchPart1 = new BranchPartDefinition (6, new Vector2 (8, 3), 0.7f);
	BranchPartDefinition branchPart2 = new BranchPartDefinition (6, new Vector2 (4, -2), 0.6f);
	BranchPartDefinition branchPart3 = new BranchPartDefinition (6, new Vector2 (4, -2), 0.4f);
	BranchDefinition branch = new BranchDefinition ();
	branch.parts = new BranchPartDefinition[] {stemPart1, branchPart1, branchPart2, branchPart3}.ToList ();
	LeafDefinition leaf = new LeafDefinition (0, "BasicLeaf");
    leaf.shapeParameters ["width"] = 0.3f;
    leaf.shapeParameters ["length"] = 0;
    leaf.scale = 3;

    BranchPartDefinition stemPart2 = new BranchPartDefinition (15, new Vector2 (0, 0), 4.0f);
    BranchPartDefinition stemPart3 = new BranchPartDefinition (15, new Vector2 (3, 2), 3.2f);
    BranchPartDefinition stemPart4 = new BranchPartDefinition (15, new Vector2 (-1, 0), 2.05f);
    BranchPartDefinition stemPart5 = new BranchPartDefinition (15, new Vector2 (0, -4), 1.65f);
    BranchPartDefinition stemPart6 = new BranchPartDefinition (15, new Vector2 (1, 0), 1.32f);
    BranchPartDefinition stemPart7 = new BranchPartDefinition (15, new Vector2 (1, 3), 1.05f);
    BranchPartDefinition stemPart8 = new BranchPartDefinition (15, new Vector2 (3, -1), 0.85f);

    // stemPart3 ends up at stem index 1 and stemPart5 at index 3. Their North and East sides hold
    // the shared branch, so the plant counts two branch placements.
    stemPart3.children [BranchPartSide.East] = leaf;
    stemPart3.children [BranchPartSide.North] = branch;
    stemPart5.children [BranchPartSide.East] = branch;
    stemPart5.children [BranchPartSide.North] = leaf;
    // stemPart7 and stemPart8 sit at stem indexes 5 and 6. The removal test checks that these
    // leaves on West and North survive being removed and re-added.
    stemPart7.children [BranchPartSide.West] = leaf;
    stemPart8.children [BranchPartSide.North] = leaf;

    PlantDefinition plantDefinition = new PlantDefinition (5);
    plantDefinition.stem = new BranchPartDefinition[] {
      stemPart2,
      stemPart3,
      stemPart4,
      stemPart5,
      stemPart6,
      stemPart7,
      stemPart8
    };
    plantDefinition.bark = true;
    // Root depth and coverage of 10 give the relative root depth test its 10/7 starting value,
    // with seven stem parts.
    plantDefinition.rootDepth = 10;
    plantDefinition.rootCoverage = 10;
    return plantDefinition;
  }
  /// <summary>
  /// Puts the camera at (0, 0, -19), turns on camera rotation with a horizontal speed of 10, and
  /// runs one Update with a controllable input controller. The camera is then expected at (-0.1,
  /// -1.7, -18.9).
  /// </summary>
  public virtual bool MouseMovementWhileRotatingTheCameraRotatesTheCamera() {
    editorCamera.transform.position = new Vector3(0, 0, -19);
    var plantEditorController = CreateSimplePlantEditorController ();
    // Marked initialized so that Update handles input. The test reads the camera that the view
    // holds, which is the shared editorCamera field.
    plantEditorController.initialized = true;
    plantEditorController.view.horizontalCameraSpeed = 10;
    var camera = plantEditorController.view.editorCamera;
    plantEditorController.rotatingCamera = true;
    AbstractUserInputController userInputController = new ControllableUserInputController();
    plantEditorController.userInputController = userInputController;
    var cameraPositionBefore = camera.transform.position;
    plantEditorController.Update();
    var cameraPositionAfter = camera.transform.position;
    AssertSmallDistance(cameraPositionBefore, new Vector3(0, 0, -19));
    AssertSmallDistance(cameraPositionAfter, new Vector3(-0.1f, -1.7f, -18.9f));
    assetBundleController.CloseAllBundles ();
    return Complete (MethodBase.GetCurrentMethod ());
  }
    
  /// <summary>
  /// Compares joint dot positions before and after zooming out by one step. The test passes if both
  /// the first and third dots moved and the two dots were not in the same place to begin with.
  /// </summary>
  public virtual bool ZoomingTheCameraChangesTheJointDotPositions() {
    editorCamera.transform.position = new Vector3 (-0.1f, 0, -19);
    var plantEditorController = CreateSimplePlantEditorController ();
    var view = plantEditorController.view;
    view.zoomSpeed = 1;
    // A zoom range of 0 to 100 with speed 1 keeps a single step of MoveCameraFromOrTowardsCenter
    // from being clamped, so the camera really moves.
    view.minimumZoomDistance = 0;
    view.maximumZoomDistance = 100;
    view.horizontalCameraSpeed = 10;
    view.verticalCameraSpeed = 10;
    CreatePlantAndJointDotsForPlantEditorController (plantEditorController);
    plantEditorController.UpdateJointDotPositions ();
    var firstJointDotController = plantEditorController.jointDotControllers [0] as JointDotController;
    var thirdJointDotController = plantEditorController.jointDotControllers [2] as JointDotController;
    var firstJointDotPosition = firstJointDotController.view.gameObject.transform.position;
    var thirdJointDotPosition = thirdJointDotController.view.gameObject.transform.position;
    // The camera moves first, and then joint dot positions are recomputed. Dots are only
    // repositioned when UpdateJointDotPositions is called, not when the camera moves.
    plantEditorController.view.MoveCameraFromOrTowardsCenter (1);
    plantEditorController.UpdateJointDotPositions ();
    var firstJointDotPositionAfter = firstJointDotController.view.gameObject.transform.position;
    var thirdJointDotPositionAfter = thirdJointDotController.view.gameObject.transform.position;
	assetBundleController.CloseAllBundles ();

    // Unity's Vector3 inequality compares with a small tolerance, so tiny floating-point drift
    // does not count as movement.
    return AssertAndComplete((firstJointDotPosition != firstJointDotPositionAfter) && (firstJointDotPosition != thirdJointDotPosition) && (thirdJointDotPosition != thirdJointDotPositionAfter), MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// A joint dot's image starts fully opaque. After one Update with the controllable input, its
  /// alpha must be strictly between the two ends: neither 1 nor 0.
  /// </summary>
  public virtual bool MouseMovementUpdatesJointDotOpacities() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.initialized = true;
    plantEditorController.view.distanceTheCursorNeedsToMoveToChangeAStepHandle = 2;
    // The opacity factor and a screen diagonal of 100 set how cursor distance maps to dot opacity,
    // so the alpha after Update falls inside the range.
    plantEditorController.view.cursorDistanceToJointDotOpacityFactor = 0.1f;
    plantEditorController.view.screenDiagonalLength = 100;

    CreatePlantAndJointDotsForPlantEditorController(plantEditorController);
    var userInputController = new ControllableUserInputController();
    plantEditorController.userInputController = userInputController;

    var jointDotController = plantEditorController.jointDotControllers [0] as JointDotController;
    var imageBeforeMovement = jointDotController.view.gameObject.GetComponent<Image>();
    var alphaBeforeMovement = imageBeforeMovement.color.a;
    plantEditorController.Update();
    // The controller is fetched again after Update, in case Update has replaced the joint dot
    // controllers in the list.
    jointDotController = plantEditorController.jointDotControllers [0] as JointDotController;
    var imageAfterMovement = jointDotController.view.gameObject.GetComponent<Image>();
    var alphaAfterMovement = imageAfterMovement.color.a;
    AssertApproximately (alphaBeforeMovement, 1);
    AssertNotEquals (alphaAfterMovement, 1);
    AssertNotEquals (alphaAfterMovement, 0);

    assetBundleController.CloseAllBundles ();
    return Complete (MethodBase.GetCurrentMethod ());
  }

  /// <summary>
  /// Hovers the first joint dot and applies one unit of scroll. With diameterToJointDotSizeFactor
  /// 2, its size must go from 3.2 to 5.2, which is 3.2 + 1 × 2.
  /// </summary>
  public virtual bool ScrollMovementWhenHoveringAJointDotChangesTheJointDotSize() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.initialized = true;
    // Sculpting tools must be unlocked, and the maximum diameter of 100 keeps the grown part from
    // being clamped.
    plantEditorController.sculptingToolsAreUnlocked = true;
    plantEditorController.view.screenDiagonalLength = 100;
    plantEditorController.view.diameterToJointDotSizeFactor = 2;
    plantEditorController.maximumStemPartDiameter = 100;
    CreatePlantAndJointDotsForPlantEditorController(plantEditorController);
    var userInputController = new ControllableUserInputController();
    userInputController.scrollMovement = 1;
    plantEditorController.userInputController = userInputController;
    var jointDotController = plantEditorController.jointDotControllers [0] as JointDotController;
    jointDotController.hovered = true;
    var view = jointDotController.view as JointDotView;
    var diameterBefore = view.GetSize();
    plantEditorController.Update();
    var diameterAfter = view.GetSize();
	assetBundleController.CloseAllBundles ();
    // Exact float equality is used here, so the expected sizes must come out exactly as 3.2 and
    // 5.2.
    return AssertAndComplete(diameterBefore == 3.2f && diameterAfter == 5.2f, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Checks the drag lifecycle of a hovered joint dot through the bound mouse callbacks: not
  /// dragged at first, dragged after left button down, and no longer dragged after left button up.
  /// </summary>
  public virtual bool ClickingAndReleasingWhileHoveringAHandleMakesItDraggedAndUndragged() {
    var areTrue = true;
    
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.sculptingToolsAreUnlocked = true;
    plantEditorController.view.screenDiagonalLength = 100;
    CreatePlantAndJointDotsForPlantEditorController(plantEditorController);
    var userInputController = new ControllableUserInputController();
    plantEditorController.userInputController = userInputController;
    // BindAllMouseActions must run after the input controller is assigned, because the callables
    // fired below are the ones it binds on that controller.
    plantEditorController.BindAllMouseActions();
    var jointDotController = plantEditorController.jointDotControllers [0] as JointDotController;
    jointDotController.hovered = true;
    var wasDraggedBefore = jointDotController.dragged;
    userInputController.leftButtonDownDetected.Call(new object[] {new Vector3(1, 1, 1)});
    var wasDraggedAfter = jointDotController.dragged;
    userInputController.leftButtonUpDetected.Call(new object[] {new Vector3(1, 1, 1)});
    var wasDraggedAfterRelease = jointDotController.dragged;
    assetBundleController.CloseAllBundles ();
    return AssertAndComplete(!wasDraggedBefore && wasDraggedAfter == areTrue && !wasDraggedAfterRelease, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Right button down must turn on camera rotation and right button up must turn it off. Both are
  /// fired directly through the bound callables, each with the same dummy position.
  /// </summary>
  public virtual bool UsingTheRightMouseButtonsStartsAndStopsCameraMovement() {
    var areTrue = true;

    var plantEditorController = CreateSimplePlantEditorController ();
    CreatePlantAndJointDotsForPlantEditorController(plantEditorController);
    var userInputController = new ControllableUserInputController();
    plantEditorController.userInputController = userInputController;
    plantEditorController.BindAllMouseActions();
    var rotatingCameraBefore = plantEditorController.rotatingCamera;
    userInputController.rightButtonDownDetected.Call(new object[] {new Vector3(1, 1, 1)});
    var isRotatingCamera = plantEditorController.rotatingCamera;
    userInputController.rightButtonUpDetected.Call(new object[] {new Vector3(1, 1, 1)});
    var rotatingCameraAfter = plantEditorController.rotatingCamera;
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(!rotatingCameraBefore && isRotatingCamera == areTrue && !rotatingCameraAfter, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// The starter plant has five parts, adding two gives seven, and one removal leaves six. The two
  /// arguments passed to AddStemPartToPlantDefinition are both 0 here.
  /// </summary>
  public virtual bool AddingAndRemovingStemPartsCorrectlyChangesTheNumberOfStemparts() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = plantEditorController.GenerateStarterPlant();
    var starterPartCount = plantEditorController.plantDefinition.stem.Length;
    plantEditorController.AddStemPartToPlantDefinition(0, 0);
    plantEditorController.AddStemPartToPlantDefinition(0, 0);
    var startPartCountAfterAdding = plantEditorController.plantDefinition.stem.Length;
    plantEditorController.RemoveStemPartFromPlantDefinition();
    var starterPartCountAfterRemoving = plantEditorController.plantDefinition.stem.Length;
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(starterPartCount == 5 && startPartCountAfterAdding == 7 && starterPartCountAfterRemoving == 6, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Every asserted value is consistent with the first argument times the factor 2, capped at
  /// maximumDisplacement 100, plus the second argument: 10×2+10=30, 100×2=200 capped to 100, and
  /// 1×2+30=32.
  /// </summary>
  public virtual bool DisplacementIsCorrectlyCalculated() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.cursorDistanceToOrganismDisplacementFactor = 2;
    plantEditorController.maximumDisplacement = 100;
    var outputBelowMax = plantEditorController.CalculateDisplacementFromDistanceToCursor (10, 10);
    var outputAboveMax = plantEditorController.CalculateDisplacementFromDistanceToCursor (100, 0);
    var outputBothAboveMax = plantEditorController.CalculateDisplacementFromDistanceToCursor (1, 30);
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(outputBelowMax == 30 && outputAboveMax == 100 && outputBothAboveMax == 32, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// The starter plant's stem length follows currentPlantLength each time the plant is regenerated:
  /// 5, then 20, then 8, both when growing and when shrinking.
  /// </summary>
  public virtual bool TheStarterPlantContainsTheNumberOfStemPartsSpecified() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = plantEditorController.GenerateStarterPlant();
    var starterPartCount = plantEditorController.plantDefinition.stem.Length;
    plantEditorController.currentPlantLength = 20;
    plantEditorController.plantDefinition = plantEditorController.GenerateStarterPlant();
    var regeneratedPartCount = plantEditorController.plantDefinition.stem.Length;
    plantEditorController.currentPlantLength = 8;
    plantEditorController.plantDefinition = plantEditorController.GenerateStarterPlant();
    var regeneratedPartCountSmall = plantEditorController.plantDefinition.stem.Length;
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(starterPartCount == 5 && regeneratedPartCount == 20 && regeneratedPartCountSmall == 8, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// The number of joint dot controllers is regenerated to match the stem length: 5, 20 and 8.
  /// Rebuilding a shorter plant must not keep extra dots.
  /// </summary>
  public virtual bool TheNumberOfJointDotControllersMatchesTheNumberOfStemparts() {
    var plantEditorController = CreateSimplePlantEditorController ();
    var view = plantEditorController.view;
    CreatePlantAndJointDotsForPlantEditorController(plantEditorController);
    var jointDotControllerCount = plantEditorController.jointDotControllers.length;
    plantEditorController.currentPlantLength = 20;
    CreatePlantAndJointDotsForPlantEditorController(plantEditorController);
    var jointDotControllerCountForth = plantEditorController.jointDotControllers.length;
    plantEditorController.currentPlantLength = 8;
    CreatePlantAndJointDotsForPlantEditorController(plantEditorController);
    var jointDotControllerCountBack = plantEditorController.jointDotControllers.length;
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(jointDotControllerCount == 5 && jointDotControllerCountForth == 20 && jointDotControllerCountBack == 8, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// With factor 0.001 and screen diagonal 10, a dot's size is expected to be diameter × 0.01. For
  /// example, a diameter of 3 gives 0.03 and a diameter of 8 gives 0.08. The starter plant's third
  /// part gives about 0.01024.
  /// </summary>
  public virtual bool TheSizeOfJointDotsIsInfluencedByTheStemPartDiameter() {
    var plantEditorController = CreateSimplePlantEditorController ();
    var view = plantEditorController.view;
    view.diameterToJointDotSizeFactor = 0.001f;
    view.screenDiagonalLength = 10;
    CreatePlantAndJointDotsForPlantEditorController(plantEditorController);
    var jointDotController = plantEditorController.jointDotControllers [2] as JointDotController;
    var jointDotView = jointDotController.view as JointDotView;
    var jointDotSizeBefore = jointDotView.GetSize ();
    var stemPartDefinition = plantEditorController.plantDefinition.stem [2];
    stemPartDefinition.diameter = 3;
    // Changing a stem part's diameter does not update its dot by itself. The view re-shows the
    // plant and the dots are regenerated before the size is read again.
    plantEditorController.view.ShowPlantForPlantDefinition (plantEditorController.plantDefinition);
    plantEditorController.GenerateJointDotControllers ();
    jointDotController = plantEditorController.jointDotControllers [2] as JointDotController;
    jointDotView = jointDotController.view as JointDotView;
    var jointDotSizeAfter = jointDotView.GetSize ();
    stemPartDefinition.diameter = 8;
    plantEditorController.view.ShowPlantForPlantDefinition (plantEditorController.plantDefinition);
    plantEditorController.GenerateJointDotControllers ();
    jointDotController = plantEditorController.jointDotControllers [2] as JointDotController;
    jointDotView = jointDotController.view as JointDotView;
    var jointDotSizeAfterExtraSmall = jointDotView.GetSize ();
	assetBundleController.CloseAllBundles ();
    // Each bound is checked only from above, as the difference from the expected size being below
    // 0.01.
    return AssertAndComplete(
      jointDotSizeBefore - 0.01024f < 0.01f &&
      jointDotSizeAfter - 0.03f < 0.01f &&
      jointDotSizeAfterExtraSmall - 0.08f < 0.01f,
      MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Tabs are prepared and then generated. The number of tabs must be one more than the number of
  /// available body parts.
  /// </summary>
  public virtual bool ThereIsAlwaysOneTabMoreThanTheNumberOfAvailableBodyParts () {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.PrepareBodyPartTabs ();
    plantEditorController.GenerateBodyPartTabs ();
    assetBundleController.CloseAllBundles ();
    return AssertAndComplete (plantEditorController.bodyPartShapeButtonControllersPerTab.Length == plantEditorController.availableBodyParts.length + 1, MethodBase.GetCurrentMethod ());
  }

  /// <summary>
  /// Swaps in a UI view that has the button prefab, the bundles and a screen width of 100. It then
  /// fills tab 0 with four identical controllers built on a three-part branch, and expects
  /// selecting that tab to create four buttons.
  /// </summary>
  public virtual bool WhenSelectingATabTheViewCreatesAsManyButtonsAsItemsInTheTab() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.initialized = true;
    plantEditorController.PrepareBodyPartTabs ();
	var stemPart1 = new BranchPartDefinition (3, new Vector2(3, 0), 1.0f);
	var stemPart2 = new BranchPartDefinition (6, new Vector2(3, -2), 0.9f);
	var stemPart3 = new BranchPartDefinition (6, new Vector2(8, -2), 0.8f);
	var branchDef = new BranchDefinition ();
	branchDef.parts = new BranchPartDefinition[] { stemPart1, stemPart2, stemPart3 }.ToList ();
    var uiView = new PlantEditorUIView ();
    uiView.bodyPartBundles = assetBundleController.bodyPartBundles;
    uiView.screenWidth = 100;
    uiView.bodyPartShapeButtonPrefab = bodyPartShapeButtonPrefab;
    // Both the abstract and the concrete UI view references point to the same object, so the
    // controller uses this view whichever reference it goes through.
    plantEditorController.abstractUIView = uiView;
    plantEditorController.uiView = uiView;
    plantEditorController.bodyPartShapeButtonControllersPerTab [0] = 
      new UnityScript.Lang.Array (new object[] {
          new BodyPartShapeButtonController ("basicOvule", branchDef, string.Empty, 0),
          new BodyPartShapeButtonController ("basicOvule", branchDef, string.Empty, 0),
          new BodyPartShapeButtonController ("basicOvule", branchDef, string.Empty, 0),
          new BodyPartShapeButtonController ("basicOvule", branchDef, string.Empty, 0),
        });
    // The button count is read from the view the controller now holds, not from the one the helper
    // created.
    plantEditorController.SelectBodyPartTab (0, "Ovule");
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(plantEditorController.uiView.bodyPartShapeButtons.Length == 4, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Expects the shape names for the body part class "Test" to be exactly the single name "test".
  /// </summary>
  public virtual bool GetShapeNamesReturnsTheCorrectNames() {
    var plantEditorController = CreateSimplePlantEditorController ();
	assetBundleController.CloseAllBundles ();
    // Boo's runtime equality compares the two arrays element by element, not by reference.
    return AssertAndComplete(Boo.Lang.Runtime.RuntimeServices.op_Equality ((System.Array) plantEditorController.GetShapeNamesForBodyPartClass ("Test"), (System.Array) (new string [] {"test"})), MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// A resize of -10 on stem part 1 must stop at the minimum diameter of 2, and a resize of +100
  /// must stop at the maximum diameter of 10. This shows the first argument is a change in size and
  /// the result is clamped.
  /// </summary>
  public virtual bool AStemPartCannotBeSmallerThanTheMinimumDiameterOrWiderThanTheMaximumDiameter() {
    var plantEditorController = CreateSimplePlantEditorController ();
	plantEditorController.minimumStemPartDiameter = 2;
	plantEditorController.maximumStemPartDiameter = 10;
	plantEditorController.plantDefinition = plantEditorController.GenerateStarterPlant ();
	plantEditorController.ResizeStemPartWithIndex (-10, 1);
	var diameterSmall = plantEditorController.plantDefinition.stem[1].diameter;
	plantEditorController.ResizeStemPartWithIndex (100, 1);
	var diameterBig = plantEditorController.plantDefinition.stem[1].diameter;
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(diameterSmall == 2 && diameterBig == 10, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Simulates dropping a dragged branch. The temporary definition holds a one-part stem, and
  /// releasing the left button must make that the plant definition, taking the stem from 5 parts to
  /// 1.
  /// </summary>
  public virtual bool LeftButtonUpWhileTestingABodyPartOnAPlantChangesThePlantDefinition() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = plantEditorController.GenerateStarterPlant ();
    var userInputController = new ControllableUserInputController();
    plantEditorController.userInputController = userInputController;
    plantEditorController.BindAllMouseActions();
	// A non-null dragged body part or branch is what makes this release count as finishing a test
	// placement.
	plantEditorController.bodyPartOrBranchCurrentlyDragged = new BranchDefinition ();
	plantEditorController.plantDefinitionWithTemporaryExtensions =
	  plantEditorController.plantDefinition.Clone () as PlantDefinition;
	plantEditorController.plantDefinitionWithTemporaryExtensions.stem = 
	  new BranchPartDefinition[] { new BranchPartDefinition (3, new Vector2 (0, 0), 1.6f) };
    var stemCountBefore = plantEditorController.plantDefinition.stem.Length;
    userInputController.leftButtonUpDetected.Call(new object[] {Vector3.zero});
    var stemCountAfter = plantEditorController.plantDefinition.stem.Length;
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(stemCountBefore == 5 && stemCountAfter == 1, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// The starter plant has no branches, so it has no branch handles. The leafy plant places its one
  /// branch instance on two stem parts, so it gets two handles: one per placement, not one per
  /// distinct branch object.
  /// </summary>
  public virtual bool TheNumberOfBranchHandlesAlwaysMatchesTheNumberOfBranches() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = plantEditorController.GenerateStarterPlant ();
    plantEditorController.view.ShowPlantForPlantDefinition(plantEditorController.plantDefinition);
    plantEditorController.CreateBranchStepHandles ();
    var emptyBranchLength = plantEditorController.branchStepHandleControllers.Length;
    plantEditorController.plantDefinition = CreatePlantWithLeafsAndBranches ();
    plantEditorController.view.ShowPlantForPlantDefinition(plantEditorController.plantDefinition);
    plantEditorController.CreateBranchStepHandles ();
    var twoBranchesLength = plantEditorController.branchStepHandleControllers.Length;
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(emptyBranchLength == 0 && twoBranchesLength == 2, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// The two branch handles of the leafy plant must map back to indexes 0 and 1, in the order they
  /// were created.
  /// </summary>
  public virtual bool FigureOutIndexForStepHandleControllerReturnsTheCorrectIndex() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = CreatePlantWithLeafsAndBranches ();
    plantEditorController.view.ShowPlantForPlantDefinition(plantEditorController.plantDefinition);
    plantEditorController.CreateBranchStepHandles ();
    var firstHandle = plantEditorController.branchStepHandleControllers [0];
    var secondHandle = plantEditorController.branchStepHandleControllers [1];
    var firstIndex = plantEditorController.FigureOutIndexForStepHandleController(firstHandle);
    var secondIndex = plantEditorController.FigureOutIndexForStepHandleController(secondHandle);
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(firstIndex == 0 && secondIndex == 1, MethodBase.GetCurrentMethod());
  }

  public virtual bool AdjustingPartsOfBranchesLeadsToTheCorrectNumberOfBranchParts() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = CreatePlantWithLeafsAndBranches ();
    plantEditorController.view.ShowPlantForPlantDefinition(plantEditorController.plantDefinition);

    // Refers to the branch on the North side of stem part 1, which starts with four parts.
    var location = new PlantLocation(new int[] {1}, new BranchPartSide[] {BranchPartSide.North});
    var branch = plantEditorController.plantDefinition.GetChildOnLocation(location) as BranchDefinition;
    var partCountBefore = branch.parts.Count;

    // Adjusting with 2 must leave the branch with 2 parts. Adjusting again with -5 must leave it
    // with 7 parts. The branch is looked up again after each change.
    plantEditorController.AdjustPartsForBranchOnLocation(2, location, new Vector2(10, 10));
    branch = plantEditorController.plantDefinition.GetChildOnLocation(location) as BranchDefinition;
    var partCountMiddle = branch.parts.Count;

    plantEditorController.AdjustPartsForBranchOnLocation(-5, location, new Vector2(5, 5));
    branch = plantEditorController.plantDefinition.GetChildOnLocation(location) as BranchDefinition;
    var partCountAfter = branch.parts.Count;

	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(partCountBefore == 4 && partCountMiddle == 2 && partCountAfter == 7, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Builds a UI view in which the first tab is both the complex tab and the first ordered tab. It
  /// checks the complex tab stays hidden until complexBodyPartsAreUnlocked is set, while the other
  /// tab stays visible throughout.
  /// </summary>
  public virtual bool TabsAreHiddenWhenNotEverythingIsAlreadyUnlocked() {
    var firstTab = new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate)) as HoverToDelegate;
    var secondTab = new GameObject (string.Empty).AddComponent (typeof(HoverToDelegate)) as HoverToDelegate;
    firstTab.gameObject.AddComponent (typeof(RectTransform));
    secondTab.gameObject.AddComponent (typeof(RectTransform));
    var uiView = new PlantEditorUIView ();
    uiView.complexBodyPartTabButtons = new HoverToDelegate[] {firstTab, };
    uiView.orderedTabButtons = new HoverToDelegate[] {firstTab, secondTab, };
    var plantEditorController = CreateSimplePlantEditorController ();
    // Replaces the UI view that the helper built, so only these two tabs take part.
    plantEditorController.uiView = uiView;

    plantEditorController.complexBodyPartsAreUnlocked = false;
    // All tabs are made visible before each UpdateUnlockedFunctionality call. Any tab found hidden
    // afterwards was therefore hidden by the unlock logic.
    uiView.SetBodyPartTabsVisibility (true, true, false);
    plantEditorController.UpdateUnlockedFunctionality ();
    var complexButtonEnabledBefore = firstTab.gameObject.activeSelf;
    var otherButtonEnabledBefore = secondTab.gameObject.activeSelf;
    plantEditorController.bodyPartsAreUnlocked = true;

    uiView.SetBodyPartTabsVisibility (true, true, false);
    plantEditorController.UpdateUnlockedFunctionality ();
    var complexButtonEnabledMiddle = firstTab.gameObject.activeSelf;
    var otherButtonEnabledMiddle = secondTab.gameObject.activeSelf;
    plantEditorController.complexBodyPartsAreUnlocked = true;

    uiView.SetBodyPartTabsVisibility (true, true, false);
    plantEditorController.UpdateUnlockedFunctionality ();
    var complexButtonEnabledAfter = firstTab.gameObject.activeSelf;
    var otherButtonEnabledAfter = secondTab.gameObject.activeSelf;

    // Unlocking body parts alone, in the middle stage, must not reveal the complex tab. Only the
    // complex unlock does.
    AssertEquals (complexButtonEnabledBefore, false);
    AssertEquals (otherButtonEnabledBefore, true);
    AssertEquals (complexButtonEnabledMiddle, false);
    AssertEquals (otherButtonEnabledMiddle, true);
    AssertEquals (complexButtonEnabledAfter, true);
    AssertEquals (otherButtonEnabledAfter, true);

	assetBundleController.CloseAllBundles ();
    return Complete (MethodBase.GetCurrentMethod ());
  }

  /// <summary>
  /// The first unlock must add one attention getter, and the complex unlock must leave the count at
  /// one rather than raising it to two.
  /// </summary>
  public virtual bool UnlockingSomethingMakesAttentionGettersAppear() {
    var plantEditorController = CreateSimplePlantEditorController ();
    var currentAttentionGetterCountBefore = plantEditorController.uiView.currentAttentionGetters.Count;
    plantEditorController.UnlockBodyParts ();
    var currentAttentionGetterCountMiddle = plantEditorController.uiView.currentAttentionGetters.Count;
    plantEditorController.UnlockComplexBodyParts ();
    var currentAttentionGetterCountAfter = plantEditorController.uiView.currentAttentionGetters.Count;

    AssertEquals (currentAttentionGetterCountBefore, 0);
    AssertEquals (currentAttentionGetterCountMiddle, 1);
    AssertEquals (currentAttentionGetterCountAfter, 1);
	assetBundleController.CloseAllBundles ();
    return Complete (MethodBase.GetCurrentMethod ());
  }

  /// <summary>
  /// With no known species the result must be null. Once species A and B exist, the plant must
  /// match A. After a clone of B's definition is set as the temporary extensions, the result must
  /// be B.
  /// </summary>
  public virtual bool UpdateSpeciesForPlantDefinitionReturnsCorrectSpecies() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = CreatePlantWithLeafsAndBranches ();

    var newSpecies = plantEditorController.UpdateSpeciesForPlantDefinition ();
    var refPlant0 = new SpeciesDefinition (CreatePlantWithLeafsAndBranches (), "A", 0);
    var refPlant1Def = CreatePlantWithLeafsAndBranches ();
    // Changing the first stem part's diameter to 12 is what makes B's definition differ from A's.
    // Otherwise the two species would be built from the same definition.
    refPlant1Def.stem[0].diameter = 12;
    var refPlant1 = new SpeciesDefinition (refPlant1Def, "B", 0);
    plantEditorController.existingPlantSpecies = new SpeciesDefinition[] {refPlant0, refPlant1};

    var newSpecies2 = plantEditorController.UpdateSpeciesForPlantDefinition ();
    // Up to this point the temporary definition was not assigned in this test. Setting it shows
    // that it takes part in the species match once present.
    plantEditorController.plantDefinitionWithTemporaryExtensions = refPlant1Def.Clone () as PlantDefinition;
    var newSpecies3 = plantEditorController.UpdateSpeciesForPlantDefinition ();

	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(newSpecies == null && newSpecies2 == "A" && newSpecies3 == "B", MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Expects the children of "a" to be added in depth order from the shallow hierarchy: b then c
  /// when a→b→c, and c then b when a→c→b. The tab's list is emptied before the second run so the
  /// results do not mix.
  /// </summary>
  public virtual bool CreateBodyPartShapeButtonControllersAfterParentPutsTheControllersInTheCorrectOrder() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.bodyPartShapeButtonControllersPerTab = new UnityScript.Lang.Array[1];
    plantEditorController.bodyPartShapeButtonControllersPerTab[0] = new UnityScript.Lang.Array ();
    var shallowRetrievalHierarchy = new Hashtable ();
    shallowRetrievalHierarchy ["a"] = new string[] {"b"};
    shallowRetrievalHierarchy ["b"] = new string[] {"c"};
    var availableBodyParts = new Hashtable ();
    // The third constructor argument of each controller names its parent: empty for a, then a for
    // b and b for c. The parents stay the same when the hierarchy is reversed.
    availableBodyParts ["a"] = new BodyPartShapeButtonController ("a", new LeafDefinition (0, string.Empty), string.Empty, 0);
    availableBodyParts ["b"] = new BodyPartShapeButtonController ("b", new LeafDefinition (0, string.Empty), "a", 0);
    availableBodyParts ["c"] = new BodyPartShapeButtonController ("c", new LeafDefinition (0, string.Empty), "b", 0);
    plantEditorController.CreateBodyPartShapeButtonControllersAfterParent ("a", shallowRetrievalHierarchy, availableBodyParts, 0);
    var orderedButtons = plantEditorController.bodyPartShapeButtonControllersPerTab[0].ToBuiltin(typeof (BodyPartShapeButtonController)) as BodyPartShapeButtonController[];
    var firstName = orderedButtons[0].shapeName;
    var secondName = orderedButtons[1].shapeName;

    plantEditorController.bodyPartShapeButtonControllersPerTab[0] = new UnityScript.Lang.Array ();
    shallowRetrievalHierarchy = new Hashtable ();
    shallowRetrievalHierarchy ["a"] = new string[] {"c"};
    shallowRetrievalHierarchy ["c"] = new string[] {"b"};
    plantEditorController.CreateBodyPartShapeButtonControllersAfterParent ("a", shallowRetrievalHierarchy, availableBodyParts, 0);
    orderedButtons = plantEditorController.bodyPartShapeButtonControllersPerTab[0].ToBuiltin(typeof (BodyPartShapeButtonController)) as BodyPartShapeButtonController[];
    var firstNameAlternative = orderedButtons[0].shapeName;
    var secondNameAlternative = orderedButtons[1].shapeName;

	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(firstName == "b" && secondName == "c" &&
                             firstNameAlternative == "c" && secondNameAlternative == "b", MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// The species being edited already uses "mother". After the tab is built from five leaf shape
  /// names, the buttons at indexes 0 and 2 must be unlocked and the one at index 4 must not.
  /// </summary>
  public virtual bool CreateBodyPartTabUnlocksTheCorrectBodyPartShapes() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.PrepareBodyPartTabs ();
    plantEditorController.bodyPartShapeNamesInSpeciesBeingEdited = new string[] {"mother"};
    plantEditorController.CreateBodyPartShapeButtonControllersForTabOfClass (typeof (LeafDefinition), new string[] {"primitive", "mother", "needles", "membrane", "pointy"}, 0);
    var orderedButtons = plantEditorController.bodyPartShapeButtonControllersPerTab[0].ToBuiltin(typeof (BodyPartShapeButtonController)) as BodyPartShapeButtonController[];
	assetBundleController.CloseAllBundles ();
    return AssertAndComplete(orderedButtons[0].unlocked && orderedButtons[2].unlocked && !orderedButtons[4].unlocked, MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Removing the last two stem parts and then adding two back must bring back their leaf children.
  /// This shows removed parts are remembered. After a left button release while a handle is
  /// dragged, a re-added part must come back with no children.
  /// </summary>
  public virtual bool RemovedStemPartsAreRememberedUntilYouLeaveTheMouseButton() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = CreatePlantWithLeafsAndBranches ();
	// Indexes 5 and 6 are the last two parts of the leafy plant, which hold the leaves on West and
	// North sides.
	var thirdStemPart = plantEditorController.plantDefinition.stem [5];
	var fourthStemPart = plantEditorController.plantDefinition.stem [6];

    plantEditorController.RemoveStemPartFromPlantDefinition();
    plantEditorController.RemoveStemPartFromPlantDefinition();
	plantEditorController.AddStemPartToPlantDefinition(0, 0);
	plantEditorController.AddStemPartToPlantDefinition(0, 0);
	var restoredThirdStemPart = plantEditorController.plantDefinition.stem [5];
	var restoredFourthStemPart = plantEditorController.plantDefinition.stem [6];
	AssertNotEquals (restoredThirdStemPart.children [BranchPartSide.West], null);
	AssertNotEquals (restoredFourthStemPart.children [BranchPartSide.North], null);

	plantEditorController.RemoveStemPartFromPlantDefinition();
	// A plain UserInputController is used here. A dragged step handle is set so the release below
	// counts as the end of a handle drag.
	plantEditorController.userInputController = new UserInputController ();
    plantEditorController.handleCurrentlyBeingDragged = new StepHandleController();
    plantEditorController.BindAllMouseActions ();
	plantEditorController.userInputController.leftButtonUpDetected.Call(new object[] {new Vector3 (0, 0, 0)});
	plantEditorController.AddStemPartToPlantDefinition(0, 0);
	restoredFourthStemPart = plantEditorController.plantDefinition.stem [6];
	// The part re-added after the release is a fresh part with no children, so the remembered
	// parts were dropped on release.
	AssertEquals(restoredFourthStemPart.children.Count, 0);
	assetBundleController.CloseAllBundles ();
    return Complete(MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Every asserted result is a multiple of 0.5. The last two cases both have a difference of 4.9
  /// between the arguments but expect 4.5 and 5, so the result depends on more than that
  /// difference.
  /// </summary>
  public virtual bool ProfitToShowIsCorrectlyCalculated() {
    var plantEditorController = CreateSimplePlantEditorController ();
    AssertEquals (plantEditorController.CalculateProfitToShow (10, 5), 5);
    AssertEquals (plantEditorController.CalculateProfitToShow (10.1f, 5), 5.5f);
    AssertEquals (plantEditorController.CalculateProfitToShow (9.9f, 5), 4.5f);
    AssertEquals (plantEditorController.CalculateProfitToShow (10.3f, 5), 5.5f);
    AssertEquals (plantEditorController.CalculateProfitToShow (10.3f, 5.4f), 5);
    assetBundleController.CloseAllBundles ();
    return Complete(MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// With the default bounds, the expected values fit root depth divided by the seven stem parts:
  /// 10/7 and then 20/7. With bounds 5 and 50, a depth of 20 gives (20−5)/(50−5) = 1/3.
  /// </summary>
  public virtual bool RelativeRootDepthIsCorrectlyCalculated() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.plantDefinition = CreatePlantWithLeafsAndBranches ();
    AssertApproximately (plantEditorController.GetRelativeRootDepth (), 10 / 7.0f);
    plantEditorController.plantDefinition.rootDepth = 20;
    AssertApproximately (plantEditorController.GetRelativeRootDepth (), 20 / 7.0f);
    plantEditorController.minimumRootDepth = 5;
    plantEditorController.maximumRootDepth = 50;
    AssertApproximately (plantEditorController.GetRelativeRootDepth (), 1 / 3.0f);
    assetBundleController.CloseAllBundles ();
    return Complete(MethodBase.GetCurrentMethod());
  }

  /// <summary>
  /// Newly created root handles start at step 3. UpdateRootHandlesForPlant then moves the side
  /// handle to follow rootCoverage and the bottom handle to follow rootDepth, at 5 and then 8. Both
  /// values are changed together here, so the test does not tell which handle reads which value.
  /// </summary>
  public virtual bool RootStepHandlesAreInfluencedByThePlantWeAreWorkingWith() {
    var plantEditorController = CreateSimplePlantEditorController ();
    plantEditorController.CreateRootStepHandles ();
    AssertEquals (plantEditorController.sideRootStepHandleController.currentStepIndex, 3);
    AssertEquals (plantEditorController.bottomRootStepHandleController.currentStepIndex, 3);
    var plantDefinition = CreatePlantWithLeafsAndBranches ();
    plantDefinition.rootDepth = 5;
    plantDefinition.rootCoverage = 5;
    plantEditorController.UpdateRootHandlesForPlant (plantDefinition);
    AssertEquals (plantEditorController.sideRootStepHandleController.currentStepIndex, 5);
    AssertEquals (plantEditorController.bottomRootStepHandleController.currentStepIndex, 5);
    plantDefinition.rootDepth = 8;
    plantDefinition.rootCoverage = 8;
    plantEditorController.UpdateRootHandlesForPlant (plantDefinition);
    AssertEquals (plantEditorController.sideRootStepHandleController.currentStepIndex, 8);
    AssertEquals (plantEditorController.bottomRootStepHandleController.currentStepIndex, 8);
    assetBundleController.CloseAllBundles ();
    return Complete(MethodBase.GetCurrentMethod());
  }
  public virtual void Main() {
  }
}
