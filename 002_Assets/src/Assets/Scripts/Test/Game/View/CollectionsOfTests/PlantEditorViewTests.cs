/*
 * Runs a fixed list of checks against PlantEditorView: camera rotation and zoom limits, step
 * handles placed along the stem, branches and roots, joint dot size and opacity, and body parts
 * dragged onto a shown plant. Each check builds a fresh view through CreateSimplePlantEditorView
 * or ConstructFullPlantEditorView, which also opens asset bundles into the shared
 * assetBundleController field. Before reporting through AssertAndComplete or Complete, each check
 * closes those bundles. The camera checks move the scene's "Main Camera" without resetting it, so
 * some expected coordinates depend on where the previous camera check left it. That makes the
 * order in GetTests significant.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using Boo.Lang;


/// <summary>
/// Serializable so Unity can keep the prefab and camera references assigned in the inspector.
/// </summary>
[Serializable]
public class PlantEditorViewTests : TestCollectionObject {

	/// <summary>
	/// Reassigned by every call to CreateSimplePlantEditorView, so CloseAllBundles at the end of a
	/// check acts on the bundles that check opened.
	/// </summary>
	public AssetBundleController assetBundleController;
	/// <summary>
	/// Prefab handed to the view before any step handle is created; step handle views are built
	/// from it.
	/// </summary>
	public GameObject stepHandlePrefab;
	/// <summary>
	/// Prefab for joint dots, given to the view or used directly to build JointDotView instances.
	/// </summary>
	public GameObject jointDotPrefab;
	/// <summary>
	/// Inspector-assigned camera, distinct from the scene's "Main Camera" that
	/// ConstructFullPlantEditorView looks up.
	/// </summary>
	public Camera editorCamera;
	
	/// <summary>
	/// Wraps each check as an ICallable. Each wrapped method must take no arguments and return bool
	/// to match Func&lt;bool&gt;. The camera checks come first, in the order that makes their
	/// chained start positions line up.
	/// </summary>
	override public ICallable[] GetTests() {
		ICallable[] tests = {
			new TestCallable(RotatingTheCameraHorizontallyLeadsToTheCorrectCameraCoordinates),
			new TestCallable(RotatingTheCameraVerticallyLeadsToTheCorrectCameraCoordinates),
			new TestCallable(ZoomingLeadsToTheCorrectCameraCoordinates),
			new TestCallable(YouCannotZoomInAndOutInfinitely),
			new TestCallable(YouCannotRotateVerticallyInfinitely),
			new TestCallable(CreatingThePlantLengthStepHandleViewFillsTheCorrectProperty),
			new TestCallable(MovingThePlantLengthStepHandleViewAboveThePlantPutsItAtTheCorrectPosition),
			new TestCallable(ShowingThePlantDefinitionLeadsToTheCorrectAmountOfJointPositionsAndSizes),
			new TestCallable(AJointDotViewIsCreatedWithTheCorrectSize),
			new TestCallable(TheJointOpacityIsCorrectlyCalculated),
			new TestCallable(TheJointDotSizeCanNeverBeSmallerThanTheMinimumSize),
			new TestCallable(CreatingDraggedBodyPartsChangesTheNumberOfGameObjects),
			new TestCallable(GetBodyPartTypeReturnsTheCorrectBodyPartType),
			new TestCallable(CountingTheNumberOfSiblingsReturnsTheCorrectNumber),
			new TestCallable(TheBranchStepHandleViewsAreCreatedAtTheCorrectLocations),
			new TestCallable(BranchStepHandleViewsAreMovedToTheCorrectLocation),
			new TestCallable(DistanceBetweenCursorAndHandleToNewStepIndexIsCorrectlyCalculated),
			new TestCallable(RootStepHandleViewsAreCreatedOnTheCorrectLocations),
			new TestCallable(SettingTheModeMovesTheCameraToTheCorrectLocation),
			new TestCallable(RootsRemainTheSameWhenShowingThePlantTwice),
			new TestCallable(DraggedBodyPartMeshesHaveAllVerticesAtTheCorrectPositions),
			new TestCallable(TheGrowingFruitAnimationWorks)
		};
		return tests;
	}
	
	/// <summary>
	/// Gives the view an OrganismObjectFileImporter that reads body parts from freshly started
	/// asset bundles. Camera and prefab fields stay unset unless the caller assigns them.
	/// </summary>
	virtual public PlantEditorView CreateSimplePlantEditorView() {
		PlantEditorView plantEditorView =  new PlantEditorView();
		assetBundleController = new AssetBundleController();
		// Start must run before bodyPartBundles is read, so the importer receives the bundles it
		// has just opened.
		assetBundleController.Start();
		plantEditorView.organismObjectFileImporter = new OrganismObjectFileImporter();
		plantEditorView.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		return plantEditorView;
	}
	
	/// <summary>
	/// Adds the scene camera and fixed speeds and limits to a simple view. Every expected
	/// coordinate in the camera checks is derived with these exact numbers.
	/// </summary>
	virtual public PlantEditorView ConstructFullPlantEditorView() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		// GameObject.Find returns null when no object has this name, and the GetComponent call
		// below would then throw.
		GameObject mainCamera = GameObject.Find("Main Camera");
		plantEditorView.editorCamera = mainCamera.GetComponent<Camera>();
		plantEditorView.horizontalCameraSpeed = 500;
		plantEditorView.verticalCameraSpeed = 250;
		plantEditorView.zoomSpeed = 10;
		plantEditorView.maximumZoomDistance = 50;
		plantEditorView.minimumZoomDistance = 10;
		plantEditorView.maximumVerticalRotation = 8;
		plantEditorView.minimumVerticalRotation = -30;
		return plantEditorView;
	}
	
	/// <summary>
	/// Four straight stem parts with first argument 15 and descending third arguments. The
	/// plant-length checks rely on the 15 per part.
	/// </summary>
	virtual public PlantDefinition CreateSimplePlant() {
		BranchPartDefinition branchPart1 = new BranchPartDefinition(15, new Vector2(0,0), 0.8f);
		BranchPartDefinition branchPart2 = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
		BranchPartDefinition branchPart3 = new BranchPartDefinition(15, new Vector2(0, 0), 0.7f);
		BranchPartDefinition branchPart4 = new BranchPartDefinition(15, new Vector2(0, 0), 0.5f);
		PlantDefinition plant = new PlantDefinition(5);
		plant.stem = new BranchPartDefinition[] {branchPart1, branchPart2, branchPart3, branchPart4};
		return plant;
	}
	
	/// <summary>
	/// Seven-part stem whose second, fourth, sixth and seventh parts carry children, and which has
	/// a fruit with two releasable parts. The tests reuse one LeafDefinition and one
	/// BranchDefinition instance in several slots, so changing either one changes every slot that
	/// holds it.
	/// </summary>
	virtual public PlantDefinition CreatePlantWithBranchesAndLeafs() {
		BranchPartDefinition stemPart1 = new BranchPartDefinition(3, new Vector2(3, 0), 0.9f);
		BranchPartDefinition stemPart2 = new BranchPartDefinition(6, new Vector2(8, 3), 0.7f);
		BranchPartDefinition stemPart3 = new BranchPartDefinition(6, new Vector2(4, -2), 0.6f);
		BranchPartDefinition stemPart4 = new BranchPartDefinition(6, new Vector2(4, -2), 0.4f);
		BranchDefinition branch = new BranchDefinition();
		// ToList turns the array into the List that parts expects; later checks call Add on it.
		branch.parts = new BranchPartDefinition[] {stemPart1, stemPart2, stemPart3, stemPart4}.ToList();
		LeafDefinition leaf = new LeafDefinition(0, "BasicLeaf");
		leaf.shapeParameters["width"] = 0.3f;
		leaf.shapeParameters["length"] = 0;
		leaf.scale = 3;
		BranchPartDefinition rootPart1 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		BranchPartDefinition rootPart2 = new BranchPartDefinition(15, new Vector2(3, 2), 3.2f);
		BranchPartDefinition rootPart3 = new BranchPartDefinition(15, new Vector2(-1, 0), 2.05f);
		BranchPartDefinition rootPart4 = new BranchPartDefinition(15, new Vector2(0, -4), 1.65f);
		BranchPartDefinition rootPart5 = new BranchPartDefinition(15, new Vector2(1, 0), 1.32f);
		BranchPartDefinition rootPart6 = new BranchPartDefinition(15, new Vector2(1, 3), 1.05f);
		BranchPartDefinition rootPart7 = new BranchPartDefinition(15, new Vector2(3, -1), 0.85f);
		// The same branch object goes to the North side here and to the East side of rootPart4.
		// CreateBranchStepHandleViews is expected to yield exactly two handles for these two
		// slots.
		rootPart2.children[BranchPartSide.East] = leaf;
		rootPart2.children[BranchPartSide.North] = branch;
		rootPart4.children[BranchPartSide.East] = branch;
		rootPart4.children[BranchPartSide.North] = leaf;
		rootPart6.children[BranchPartSide.West] = leaf;
		rootPart7.children[BranchPartSide.North] = leaf;
		// The ovule sits only on the seventh part.
		rootPart7.children[BranchPartSide.West] = new OvuleDefinition("basicOvule");
		PlantDefinition plantDefinition = new PlantDefinition(5);
		plantDefinition.stem = new BranchPartDefinition[] {rootPart1, rootPart2, rootPart3, rootPart4, rootPart5, rootPart6, rootPart7};
		plantDefinition.bark = true;
		plantDefinition.rootDepth = 10;
		plantDefinition.rootCoverage = 10;
		// The fruit is what AnimateLastAddedFruitGrowing looks for in the fruit animation check.
		FruitDefinition fruit = new FruitDefinition(1);
		fruit.parts = new ReleasablePartDefinition[] {new ReleasablePartDefinition(1), new ReleasablePartDefinition(1)};
		plantDefinition.fruit = fruit;
		return plantDefinition;
	}
	
	/// <summary>
	/// Rescales x and y from pixels to a 500-unit screen and leaves z unchanged. For example, with
	/// Screen.width 1000, an x of 10 becomes 10 / 1000 * 500 = 5.
	/// </summary>
	virtual public Vector3 NormalizeVector3(Vector3 vector) {
		return new Vector3(vector.x / Screen.width * (float)500, vector.y / Screen.height * (float)500, vector.z);
	}
	
	/// <summary>
	/// Places the camera at (0, 1, -10) and then rotates by +0.3 and -0.6. The check expects it to
	/// land at x -0.5 and then x +0.5, mirror images with y and z unchanged.
	/// </summary>
	virtual public bool RotatingTheCameraHorizontallyLeadsToTheCorrectCameraCoordinates() {
		PlantEditorView plantEditorView = ConstructFullPlantEditorView();
		plantEditorView.editorCamera.transform.position = new Vector3(0, 1, -10);
		plantEditorView.RotateCamera(0.3f, 0f);
		Vector3 firstPosition = plantEditorView.editorCamera.transform.position;
		plantEditorView.RotateCamera(-0.6f, 0);
		Vector3 secondPosition = plantEditorView.editorCamera.transform.position;
		// Bundles close before the assertion so they are released whether the check passes or
		// fails.
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(firstPosition, new Vector3(-0.5f, 1f, -10f)) < 0.1f && Vector3.Distance(secondPosition, new Vector3(0.5f, 1f, -10f)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Sets no start position. It continues from the horizontal check's end at (0.5, 1, -10), so
	/// +0.3 is expected to lower y to 0.7 and -0.6 to raise it to 1.3.
	/// </summary>
	virtual public bool RotatingTheCameraVerticallyLeadsToTheCorrectCameraCoordinates() {
		PlantEditorView plantEditorView = ConstructFullPlantEditorView();
		plantEditorView.RotateCamera(0, 0.3f);
		Vector3 firstPosition = plantEditorView.editorCamera.transform.position;
		plantEditorView.RotateCamera(0, -0.6f);
		Vector3 secondPosition = plantEditorView.editorCamera.transform.position;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(firstPosition, new Vector3(0.5f, 0.7f, -10f)) < 0.1f && Vector3.Distance(secondPosition, new Vector3(0.5f, 1.3f, -10f)) < 0.1f, MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Starts from the vertical check's end at (0.5, 1.3, -10). A step of 3 is expected to leave
	/// the camera there, and a step of -3 to carry it out to about (2.1, 5, -39.7).
	/// </summary>
	virtual public bool ZoomingLeadsToTheCorrectCameraCoordinates() {
		PlantEditorView plantEditorView = ConstructFullPlantEditorView();
		plantEditorView.MoveCameraFromOrTowardsCenter(3);
		Vector3 firstPosition = plantEditorView.editorCamera.transform.position;
		plantEditorView.MoveCameraFromOrTowardsCenter(-3);
		Vector3 secondPosition = plantEditorView.editorCamera.transform.position;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(firstPosition, new Vector3(0.5f, 1.3f, -10f)) < 0.1f && Vector3.Distance(secondPosition, new Vector3(2.1f, 5f, -39.7f)) < 0.1f, MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Zooms in 0.5 per call until a call moves the camera less than 0.1 units, and records that
	/// call's index as the frame count. It then does the same zooming out. If no call stalls within
	/// 10 tries, the count stays 0 and the assertion fails.
	/// </summary>
	virtual public bool YouCannotZoomInAndOutInfinitely() {
		PlantEditorView plantEditorView = ConstructFullPlantEditorView();
		Vector3 firstPosition;
		Vector3 secondPosition;
		int frameCountUntilNoMoreZoomPossible = 0;
		int frameCountUntilNoMoreShrinkingPossible = 0;
		for (int x=0; x<10; x++) {
			firstPosition = plantEditorView.editorCamera.transform.position;
			plantEditorView.MoveCameraFromOrTowardsCenter(0.5f);
			secondPosition = plantEditorView.editorCamera.transform.position;
			// A movement under 0.1 units is treated as having hit the zoom limit.
			if (Vector3.Distance(firstPosition, secondPosition) < 0.1f) {
				frameCountUntilNoMoreZoomPossible = x;
				break;
			}
		}
		for (int x=0; x<10; x++) {
			firstPosition = plantEditorView.editorCamera.transform.position;
			plantEditorView.MoveCameraFromOrTowardsCenter(-0.5f);
			secondPosition = plantEditorView.editorCamera.transform.position;
			if (Vector3.Distance(firstPosition, secondPosition) < 0.1f) {
				frameCountUntilNoMoreShrinkingPossible = x;
				break;
			}
		}
		assetBundleController.CloseAllBundles();
		// Six calls inward and seven outward are expected before the limits set in
		// ConstructFullPlantEditorView stop the camera.
		return AssertAndComplete(frameCountUntilNoMoreZoomPossible == 6 && frameCountUntilNoMoreShrinkingPossible == 7, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Same stall-detection loop as the zoom check, applied to vertical rotation. Up to 10 upward
	/// steps of 0.5 are tried, then up to 20 downward. The downward pass gets more tries because it
	/// travels from the upper limit to the lower one.
	/// </summary>
	virtual public bool YouCannotRotateVerticallyInfinitely() {
		PlantEditorView plantEditorView = ConstructFullPlantEditorView();
		Vector3 firstPosition;
		Vector3 secondPosition;
		int frameCountUntilNoMoreVerticalRotationPossible = 0;
		int frameCountUntilNoMoreHorizontalRotationPossible = 0;
		for (int x=0; x<10; x++) {
			firstPosition = plantEditorView.editorCamera.transform.position;
			plantEditorView.RotateCamera(0f, 0.5f);
			secondPosition = plantEditorView.editorCamera.transform.position;
			if (Vector3.Distance(firstPosition, secondPosition) < 0.1f) {
				frameCountUntilNoMoreVerticalRotationPossible = x;
				break;
			}
		}
		for (int x=0; x<20; x++) {
			firstPosition = plantEditorView.editorCamera.transform.position;
			plantEditorView.RotateCamera(0f, -0.5f);
			secondPosition = plantEditorView.editorCamera.transform.position;
			if (Vector3.Distance(firstPosition, secondPosition) < 0.1f) {
				frameCountUntilNoMoreHorizontalRotationPossible = x;
				break;
			}
		}
		assetBundleController.CloseAllBundles();
		// The expected 3 steps up and 14 down follow from the limits 8 and -30 set in
		// ConstructFullPlantEditorView and the camera's start position.
		return AssertAndComplete(frameCountUntilNoMoreVerticalRotationPossible == 3 && frameCountUntilNoMoreHorizontalRotationPossible == 14, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// The plant must be shown before the handle is created, because the handle is placed relative
	/// to the shown plant.
	/// </summary>
	virtual public bool CreatingThePlantLengthStepHandleViewFillsTheCorrectProperty() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.stepHandlePrefab = stepHandlePrefab;
		PlantDefinition plant = CreateSimplePlant();
		plantEditorView.ShowPlantForPlantDefinition(plant);
		plantEditorView.CreatePlantLengthStepHandleView();
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(plantEditorView.plantLengthStepHandleView != null, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Shows the plant, adds a fifth stem part and shows it again, then recreates the handle and
	/// compares heights.
	/// </summary>
	virtual public bool MovingThePlantLengthStepHandleViewAboveThePlantPutsItAtTheCorrectPosition() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.stepHandlePrefab = stepHandlePrefab;
		PlantDefinition plant = CreateSimplePlant();
		plantEditorView.ShowPlantForPlantDefinition(plant);
		plantEditorView.CreatePlantLengthStepHandleView();
		float firstHandleViewYPosition = plantEditorView.plantLengthStepHandleView.gameObject.transform.position.y;
		BranchPartDefinition newPart = new BranchPartDefinition(15, new Vector2(0,0), 0.8f);
		// Grows the fixed-size stem array by copying it into a UnityScript Array, pushing the
		// part, and converting back to a typed array.
		UnityScript.Lang.Array array = new UnityScript.Lang.Array(plant.stem);
		array.Push(newPart);
		plant.stem = array.ToBuiltin(typeof(BranchPartDefinition)) as BranchPartDefinition[];
		plantEditorView.ShowPlantForPlantDefinition(plant);
		plantEditorView.CreatePlantLengthStepHandleView();
		float secondHandleViewYPosition = plantEditorView.plantLengthStepHandleView.gameObject.transform.position.y;
		assetBundleController.CloseAllBundles();
		// The expected heights 60 and 75 equal four and then five stem parts with first argument
		// 15.
		return AssertAndComplete(firstHandleViewYPosition == 60 && secondHandleViewYPosition == 75, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Expects five joint positions and five sizes for the four-part stem, one more than the number
	/// of parts.
	/// </summary>
	virtual public bool ShowingThePlantDefinitionLeadsToTheCorrectAmountOfJointPositionsAndSizes() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.stepHandlePrefab = stepHandlePrefab;
		PlantDefinition plant = CreateSimplePlant();
		plantEditorView.ShowPlantForPlantDefinition(plant);
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(plantEditorView.jointPositions.Length == 5 && plantEditorView.jointSizes.Length == 5, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Measures the offset between a handle at (30, 30, 30) and two cursor positions using the
	/// inspector camera. The two expected offsets are the same ones used by the handle-start and
	/// joint distance checks.
	/// </summary>
	virtual public bool DistanceBetweenPositionAndCurrentHandlePositionIsCorrectlyCalculated() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.editorCamera = editorCamera;
		// The handle is built only from the prefab, with the three other constructor arguments
		// null.
		HandleView handleView = new StepHandleView(null, null, null, stepHandlePrefab);
		handleView.gameObject.transform.position = new Vector3(30f, 30f, 30f);
		Vector3 distance = plantEditorView.CalculateDistanceBetweenCurrentHandlePositionAndCursorPosition(handleView, new Vector3(10, 10, 10));
		Vector3 distance2 = plantEditorView.CalculateDistanceBetweenCurrentHandlePositionAndCursorPosition(handleView, new Vector3(50, -30, 50));
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(distance, new Vector3(-111.9f, -74.5f, -27)) < 0.1f && Vector3.Distance(distance2, new Vector3(-103.1f, -82f, -30.7f)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Same inputs and expected offsets as the check above, but it sets the drag start position
	/// instead of the handle's current transform.
	/// </summary>
	virtual public bool DistanceBetweenPositionAndHandleStartPositionIsCorrectlyCalculated() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.editorCamera = editorCamera;
		HandleView handleView = new StepHandleView(null, null, null, stepHandlePrefab);
		handleView.positionWhenMostRecentDragStarted = new Vector3(30f, 30f, 30f);
		Vector3 distance = plantEditorView.CalculateDistanceBetweenHandleStartPositionAndCursorPosition(handleView, new Vector3(10, 10, 10));
		Vector3 distance2 = plantEditorView.CalculateDistanceBetweenHandleStartPositionAndCursorPosition(handleView, new Vector3(50, -30, 50));
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(distance, new Vector3(-111.9f, -74.5f, -27)) < 0.1f && Vector3.Distance(distance2, new Vector3(-103.1f, -82f, -30.7f)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Uses joint 0 at (30, 30, 30) in place of a handle. Only the first cursor goes through
	/// NormalizeVector3, yet both cursors are compared against the same expected offsets as the
	/// handle checks.
	/// </summary>
	virtual public bool DistanceBetweenPositionAndJointPositionIsCorrectlyCalculated() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.editorCamera = editorCamera;
		plantEditorView.jointPositions = new Vector3[] {new Vector3(30f, 30f, 30f)};
		Vector3 distance = plantEditorView.CalculateDistanceBetweenJointPositionAndCursorPosition(0, NormalizeVector3(new Vector3(10, 10, 10)));
		Vector3 distance2 = plantEditorView.CalculateDistanceBetweenJointPositionAndCursorPosition(0, new Vector3(50, -30, 50));
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(distance, new Vector3(-111.9f, -74.5f, -27)) < 0.1f && Vector3.Distance(distance2, new Vector3(-103.1f, -82f, -30.7f)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// With a screen diagonal of 10, a factor of 0.1 and a joint size of 30, the dot's
	/// RectTransform is expected to have a local scale of 3 on each axis.
	/// </summary>
	virtual public bool AJointDotViewIsCreatedWithTheCorrectSize() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.jointDotPrefab = jointDotPrefab;
		plantEditorView.screenDiagonalLength = 10;
		plantEditorView.diameterToJointDotSizeFactor = 0.1f;
		plantEditorView.editorCamera = editorCamera;
		plantEditorView.jointPositions = new Vector3[] {new Vector3(10, 10, 10)};
		plantEditorView.jointSizes = new float[] {30f};
		JointDotView JointDotView = plantEditorView.CreateJointDotViewForIndex(0);
		RectTransform rectTransform = JointDotView.gameObject.GetComponent<RectTransform>();
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(rectTransform.localScale, new Vector3(3, 3, 3)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Moves one dot and the cursor to three different arrangements and reads the Image alpha after
	/// each opacity update. Diagonal 10 and factor 3 are the inputs behind the expected alphas.
	/// </summary>
	virtual public bool TheJointOpacityIsCorrectlyCalculated() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.screenDiagonalLength = 10;
		plantEditorView.cursorDistanceToJointDotOpacityFactor = 3;
		JointDotView jointDotView = new JointDotView(jointDotPrefab, new Vector3(10, 10, 10), 1, null, 1, 1);
		Image image = jointDotView.gameObject.GetComponent<Image>();
		plantEditorView.UpdateJointDotOpacityForCursorPosition(jointDotView, new Vector3(20, 20, 20));
		float opacity1 = image.color.a;
		// The dot is moved by setting its transform directly, so the update reads its position
		// from the GameObject.
		jointDotView.gameObject.transform.position = new Vector3(30, 0, 20);
		plantEditorView.UpdateJointDotOpacityForCursorPosition(jointDotView, new Vector3(0, 10, 0));
		float opacity2 = image.color.a;
		jointDotView.gameObject.transform.position = new Vector3(-30, 0, -20);
		plantEditorView.UpdateJointDotOpacityForCursorPosition(jointDotView, new Vector3(5, -5, 5));
		float opacity3 = image.color.a;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(opacity1-0.459f < 0.1f && opacity2-10.624f < 0.1f && opacity3-12.39f < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// A joint size of 1 with factor 0.01 gives a size below either minimum. The dot is therefore
	/// expected to take the minimum each time: first 4, then 2 after the minimum is lowered. This
	/// shows the minimum is read again on every update rather than kept from the first call.
	/// </summary>
	virtual public bool TheJointDotSizeCanNeverBeSmallerThanTheMinimumSize() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.minimumJointDotSize = 4;
		plantEditorView.jointSizes = new float[] {1};
		plantEditorView.screenDiagonalLength = 10;
		plantEditorView.diameterToJointDotSizeFactor = 0.01f;
		JointDotView jointDotView = new JointDotView(jointDotPrefab, new Vector3(0, 0, 0), 10, null, 1, 1);
		plantEditorView.UpdateJointDotSize(jointDotView, 0);
		float size = jointDotView.GetSize();
		plantEditorView.minimumJointDotSize = 2;
		plantEditorView.UpdateJointDotSize(jointDotView, 0);
		float size2 = jointDotView.GetSize();
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(size == 4 && size2 == 2, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Counts every GameObject in the scene before and after creating a dragged three-part branch,
	/// and expects exactly one new object.
	/// </summary>
	virtual public bool CreatingDraggedBodyPartsChangesTheNumberOfGameObjects() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		GameObject mainCamera = GameObject.Find("Main Camera");
		plantEditorView.editorCamera = mainCamera.GetComponent<Camera>();
		PlantDefinition plant = CreateSimplePlant();
		plantEditorView.ShowPlantForPlantDefinition(plant);
		BranchPartDefinition stemPart1 = new BranchPartDefinition(3, new Vector2(3, 0), 1f);
		BranchDefinition branch = new BranchDefinition();
		branch.parts = new BranchPartDefinition[] {stemPart1, stemPart1, stemPart1}.ToList();
		// FindObjectsOfType covers the whole scene, so other objects created or destroyed between
		// the two counts would change the difference.
		int numberOfGameObjectsBeforeBranchWasCreated = ((GameObject[])GameObject.FindObjectsOfType(typeof(GameObject))).Length;
		plantEditorView.CreateDraggedBranchOrBodyPart(branch, Vector3.zero);
		int numberOfGameObjectsAfterBranchWasCreated = ((GameObject[])GameObject.FindObjectsOfType(typeof(GameObject))).Length;
		// Removes the dragged object so it does not linger into later checks.
		plantEditorView.DestroyDraggedBranchOrBodyPart();
		int numberOfGameObjectsAfterBranchWasDestroyed = ((GameObject[])GameObject.FindObjectsOfType(typeof(GameObject))).Length;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(numberOfGameObjectsAfterBranchWasCreated - numberOfGameObjectsBeforeBranchWasCreated == 1, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Puts one shared leaf on the first and third stem parts and an ovule on the second. It then
	/// finds the resulting objects among the plant's direct children by the names "Leaf" and
	/// "Ovule".
	/// </summary>
	virtual public bool GetBodyPartTypeReturnsTheCorrectBodyPartType() {
		PlantDefinition plantDefinition = CreateSimplePlant();
		LeafDefinition leafDefinition = new LeafDefinition(0, "BasicLeaf");
		OvuleDefinition ovuleDefinition = new OvuleDefinition("BasicOvule");
		plantDefinition.stem[0].children[BranchPartSide.East] = leafDefinition;
		plantDefinition.stem[1].children[BranchPartSide.East] = ovuleDefinition;
		plantDefinition.stem[2].children[BranchPartSide.East] = leafDefinition;
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.ShowPlantForPlantDefinition(plantDefinition);
		GameObject leafGameObject = null;
		GameObject leafSiblingGameObject = null;
		GameObject ovuleGameObject = null;
		// The first "Leaf" found is kept as leafGameObject and the next as its sibling. An ovule
		// or leaf never found stays null.
		foreach (Transform partGameObject in plantEditorView.plant.transform) {
			if (partGameObject.gameObject.name == "Leaf") {
				if (leafGameObject == null) {
					leafGameObject = partGameObject.gameObject;
					continue;
				} else {
					leafSiblingGameObject = partGameObject.gameObject;
					continue;
				}
			}
			if (partGameObject.gameObject.name == "Ovule") {
				ovuleGameObject = partGameObject.gameObject;
				continue;
			}
		}
		// The type is resolved through the mesh builder of the view's plantObjectBuilder, which
		// was filled when the plant was shown.
		AssertEquals(plantEditorView.GetBodyPartTypeForGameObject(leafGameObject, plantEditorView.plantObjectBuilder.plantMeshBuilder), typeof(LeafDefinition));
		AssertEquals(plantEditorView.GetBodyPartTypeForGameObject(leafSiblingGameObject, plantEditorView.plantObjectBuilder.plantMeshBuilder), typeof(LeafDefinition));
		AssertEquals(plantEditorView.GetBodyPartTypeForGameObject(ovuleGameObject, plantEditorView.plantObjectBuilder.plantMeshBuilder), typeof(OvuleDefinition));
		assetBundleController.CloseAllBundles();
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Same plant and name lookup as the body-part-type check. The second leaf is expected to have
	/// one earlier sibling with the same name, and the lone ovule none.
	/// </summary>
	virtual public bool CountingTheNumberOfSiblingsReturnsTheCorrectNumber() {
		PlantDefinition plantDefinition = CreateSimplePlant();
		LeafDefinition leafDefinition = new LeafDefinition(0, "BasicLeaf");
		OvuleDefinition ovuleDefinition = new OvuleDefinition("BasicOvule");
		plantDefinition.stem[0].children[BranchPartSide.East] = leafDefinition;
		plantDefinition.stem[1].children[BranchPartSide.East] = ovuleDefinition;
		plantDefinition.stem[2].children[BranchPartSide.East] = leafDefinition;
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.ShowPlantForPlantDefinition(plantDefinition);
		GameObject leafGameObject = null;
		GameObject leafSiblingGameObject = null;
		GameObject ovuleGameObject = null;
		foreach (Transform partGameObject in plantEditorView.plant.transform) {
			if (partGameObject.gameObject.name == "Leaf") {
				if (leafGameObject == null) {
					leafGameObject = partGameObject.gameObject;
					continue;
				} else {
					leafSiblingGameObject = partGameObject.gameObject;
					continue;
				}
			}
			if (partGameObject.gameObject.name == "Ovule") {
				ovuleGameObject = partGameObject.gameObject;
				continue;
			}
		}
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(plantEditorView.CountNumberOfOlderSiblingGameObjectsWithTheSameName(leafSiblingGameObject) == 1 && plantEditorView.CountNumberOfOlderSiblingGameObjectsWithTheSameName(ovuleGameObject) == 0, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Two handles are expected, one for each slot holding the shared branch. The first is expected
	/// near (-22.5, 46.7, 0) and the second to have a normal near (0, 0.3, 1).
	/// </summary>
	virtual public bool TheBranchStepHandleViewsAreCreatedAtTheCorrectLocations() {
		PlantDefinition plant = CreatePlantWithBranchesAndLeafs();
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.stepHandlePrefab = stepHandlePrefab;
		plantEditorView.ShowPlantForPlantDefinition(plant);
		StepHandleView[] stepHandleViews = plantEditorView.CreateBranchStepHandleViews();
		Vector3 firstPosition = stepHandleViews[0].gameObject.transform.position;
		Vector3 secondNormal = stepHandleViews[1].normal;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(stepHandleViews.Length == 2 && Vector3.Distance(firstPosition, new Vector3(-22.5f, 46.7f, 0f)) < 0.1f && Vector3.Distance(secondNormal, new Vector3(0, 0.3f, 1)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Adds a copy of the first part reference to the branch at the first recorded branch location,
	/// re-shows the plant, and moves handle 0 to the new branch end.
	/// </summary>
	virtual public bool BranchStepHandleViewsAreMovedToTheCorrectLocation() {
		PlantDefinition plant = CreatePlantWithBranchesAndLeafs();
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.stepHandlePrefab = stepHandlePrefab;
		plantEditorView.ShowPlantForPlantDefinition(plant);
		StepHandleView[] stepHandleViews = plantEditorView.CreateBranchStepHandleViews();
		StepHandleView stepHandleView = stepHandleViews[0];
		Vector3 firstPosition = stepHandleView.gameObject.transform.position;
		// branchLocations is filled by the mesh builder while the plant is shown, so this lookup
		// relies on ShowPlantForPlantDefinition having run.
		PlantLocation firstLocation = plantEditorView.plantObjectBuilder.plantMeshBuilder.branchLocations[0] as PlantLocation;
		BranchDefinition firstBranch = plant.GetChildOnLocation(firstLocation) as BranchDefinition;
		// The branch object is shared by two stem slots, so this one Add lengthens the branch at
		// both.
		firstBranch.parts.Add(firstBranch.parts[0]);
		plantEditorView.ShowPlantForPlantDefinition(plant);
		// Handle index 0 pairs with branch location 0, and the handle is expected to move from
		// (-22.5, 46.7, 0) to about (-25.4, 50.4, 0).
		plantEditorView.MoveBranchHandleViewWithIndexToTheEndOfBranch(stepHandleView, 0);
		Vector3 newPosition = stepHandleView.gameObject.transform.position;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(firstPosition, new Vector3(-22.5f, 46.7f, 0f)) < 0.1f && Vector3.Distance(newPosition, new Vector3(-25.4f, 50.4f, 0f)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// At a screen height of 100, cursor distances of 100 and 200 are expected to map to step
	/// indices 10 and 20.
	/// </summary>
	virtual public bool DistanceBetweenCursorAndHandleToNewStepIndexIsCorrectlyCalculated() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.screenHeight = 100;
		int index1 = plantEditorView.DistanceBetweenCursorAndHandleToNewStepIndex(100);
		int index2 = plantEditorView.DistanceBetweenCursorAndHandleToNewStepIndex(200);
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(index1 == 10 && index2 == 20, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// With a handle distance of 10, the first root handle is expected at (0, 0, 10) and the second
	/// at (0, -10, 0). Unity's Vector3 == compares within a small tolerance, so tiny float errors
	/// still pass.
	/// </summary>
	virtual public bool RootStepHandleViewsAreCreatedOnTheCorrectLocations() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.distanceFromHandleToPlant = 10;
		plantEditorView.stepHandlePrefab = stepHandlePrefab;
		PlantDefinition plant = CreateSimplePlant();
		plantEditorView.ShowPlantForPlantDefinition(plant);
		StepHandleView[] handles = plantEditorView.CreateRootStepHandleViews();
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(handles[0].gameObject.transform.position == new Vector3(0, 0, 10) && handles[1].gameObject.transform.position == new Vector3(0, -10, 0), MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// GeneralPlant mode is expected to place the camera at once. Roots mode moves it over
	/// successive Update calls, so 100 frames are run before the camera is read.
	/// </summary>
	virtual public bool SettingTheModeMovesTheCameraToTheCorrectLocation() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.editorCamera = editorCamera;
		plantEditorView.SetMode(PlantEditorViewMode.GeneralPlant);
		Vector3 position1 = plantEditorView.editorCamera.transform.position;
		plantEditorView.SetMode(PlantEditorViewMode.Roots);
		// The 100 frames give the camera time to settle near (1.9, 0, -37) before its position is
		// checked.
		for (int index = 0; index < 100; index++)
			plantEditorView.Update();
		Vector3 position2 = plantEditorView.editorCamera.transform.position;
		AssertSmallDistance(position1, new Vector3(1.9f, 25.7f, -37f));
		AssertSmallDistance(position2, new Vector3(1.9f, 0, -37f));
		assetBundleController.CloseAllBundles();
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Shows the same definition twice and compares the "Root" child's child count and vertex
	/// count. Equal counts mean the second show replaced the root instead of adding to it.
	/// </summary>
	virtual public bool RootsRemainTheSameWhenShowingThePlantTwice() {
		PlantDefinition plant = CreateSimplePlant();
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.ShowPlantForPlantDefinition(plant);
		// Transform.Find with a plain name only searches direct children of the plant.
		GameObject rootGameObject = plantEditorView.plant.transform.Find("Root").gameObject;
		int childCountBefore = rootGameObject.transform.childCount;
		int vertexCountBefore = rootGameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices.Length;
		plantEditorView.ShowPlantForPlantDefinition(plant);
		rootGameObject = plantEditorView.plant.transform.Find("Root").gameObject;
		int childCountAfter = rootGameObject.transform.childCount;
		int vertexCountAfter = rootGameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices.Length;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(childCountBefore == childCountAfter && vertexCountBefore == vertexCountAfter, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Creates a dragged leaf at the origin and checks three vertices of its mesh. The mesh must
	/// have at least 16 vertices, or indexing vertex 15 throws.
	/// </summary>
	virtual public bool DraggedBodyPartMeshesHaveAllVerticesAtTheCorrectPositions() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		GameObject mainCamera = GameObject.Find("Main Camera");
		plantEditorView.editorCamera = mainCamera.GetComponent<Camera>();
		PlantDefinition plant = CreateSimplePlant();
		plantEditorView.ShowPlantForPlantDefinition(plant);
		// The lower-case type name is passed as is to the importer.
		LeafDefinition leafToGrow = new LeafDefinition(0, "basicleaf");
		plantEditorView.CreateDraggedBranchOrBodyPart(leafToGrow, Vector3.zero);
		Mesh growingLeafMesh = ((MeshFilter)(plantEditorView.draggedBranchOrBodyPart.GetComponent(typeof(MeshFilter)))).mesh;
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(Vector3.Distance(growingLeafMesh.vertices[0], new Vector3(0.1f, -0.1f, 0.9f)) < 0.1f && Vector3.Distance(growingLeafMesh.vertices[5], new Vector3(0.2f, 0.2f, 1.6f)) < 0.1f && Vector3.Distance(growingLeafMesh.vertices[15], new Vector3(-0.1f, 0.2f, -2.3f)) < 0.1f, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// The fruit is expected to start at scale 0, reach 0.2 after one update of 1, and reach 0.4
	/// after three updates in total.
	/// </summary>
	virtual public bool TheGrowingFruitAnimationWorks() {
		PlantEditorView plantEditorView = CreateSimplePlantEditorView();
		plantEditorView.ShowPlantForPlantDefinition(CreatePlantWithBranchesAndLeafs());
		plantEditorView.AnimateLastAddedFruitGrowing();
		AssertSmallDistance(plantEditorView.currentlyGrowingFruit.transform.localScale, new Vector3(0, 0, 0));
		plantEditorView.UpdateFruitSizeAnimation(1);
		AssertSmallDistance(plantEditorView.currentlyGrowingFruit.transform.localScale, new Vector3(0.2f, 0.2f, 0.2f));
		plantEditorView.UpdateFruitSizeAnimation(1);
		plantEditorView.UpdateFruitSizeAnimation(1);
		AssertSmallDistance(plantEditorView.currentlyGrowingFruit.transform.localScale, new Vector3(0.4f, 0.4f, 0.4f));
		assetBundleController.CloseAllBundles();
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Adapts a parameterless bool-returning check to ICallable for the test runner.
	/// </summary>
	private sealed class TestCallable : ICallable {
		private readonly Func<bool> test;
		
		public TestCallable(Func<bool> test) {
			this.test = test;
		}
		
		/// <summary>
		/// Ignores args and returns the check's bool result, boxed as object.
		/// </summary>
		public object Call(object[] args) {
			return test();
		}
	}
}
