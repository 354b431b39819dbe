/*
 * Rebuilds an editable plant GameObject from a PlantDefinition through a PlantObjectBuilder,
 * places step handles at the stem top, branch ends and root extremes, and animates the editor
 * camera and fruit growth each frame. The builder made by CreatePlantObjectBuilder is shared
 * state: handle placement, connection areas and the dragged-part preview read its
 * plantMeshBuilder, so ShowPlantForPlantDefinition must run before them. SetMode sets cameraGoal
 * and Update moves the camera toward it. ShowPlantForPlantDefinition marks the newest fruit, which
 * AnimateLastAddedFruitGrowing starts growing and Update finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class PlantEditorView : AbstractEditorView
{
	[HideInInspector] public GameObject		plant;
	[HideInInspector] public PlantObjectBuilder	plantObjectBuilder;
	[HideInInspector] public HandleView[]	handleViews;
	[HideInInspector] public StepHandleView	plantLengthStepHandleView;
	[HideInInspector] public StepHandleView	rootWidthStepHandleView;
	[HideInInspector] public StepHandleView	rootDepthStepHandleView;
	/// <summary>
	/// Vector3.zero means no camera transition is pending, so the origin itself can never be used
	/// as a goal.
	/// </summary>
	[HideInInspector] public Vector3		cameraGoal							= Vector3.zero;
	[HideInInspector] public GameObject		draggedBranchOrBodyPart;
	/// <summary>
	/// The "Cube" child of newestFruitGameObject while it grows; null when no fruit animation runs.
	/// </summary>
	[HideInInspector] public GameObject		currentlyGrowingFruit;
	[HideInInspector] public	float		currentlyGrowingFruitProgress		= 0;
	/// <summary>
	/// Local scale captured when the animation starts, the size the fruit grows back to.
	/// </summary>
	[HideInInspector] public	Vector3		fruitGoalScale;
	/// <summary>
	/// Fruit world positions from the previous build, compared on the next rebuild to find the
	/// fruit that was just added.
	/// </summary>
	[HideInInspector] public	List<Vector3>	fruitPositions					= new List<Vector3>();
	[HideInInspector] public	GameObject		newestFruitGameObject;
	/// <summary>
	/// Called once each time the camera reaches cameraGoal.
	/// </summary>
	[HideInInspector] public Boo.Lang.ICallable	cameraReachedGoalCallBack;

	public PlantEditorViewMode		mode								= PlantEditorViewMode.GeneralPlant;
	public Vector3					cameraPositionInPlantMode			= new Vector3( 0f, 10f, -19f );
	public Vector3					cameraPositionInRootMode			= new Vector3( 0f, 0f, -19f );
	public Quaternion				basicCameraRotation					= Quaternion.Euler( 7.6f, 0f, 0f);
	public bool						cameraAnimation						= true;
	public float					cameraAnimationSpeed				= 20f;
	public float					distanceFromHandleToPlant;
	public int						cheaterFaceToAttach					= -1;
	public float					fruitGrowSpeed						= 0.3f; // fruit grow animation speed from 0 to 1 in seconds
	public float					generalPlantModeCameraHeight;
	public float					rootsModeCameraHeight;

	public override void Start()
	{
		base.Start();
		MovePerspectivePointHorizontally(true);
	}

	public virtual void Update()
	{
		if (cameraGoal != Vector3.zero)
		{
			if (!cameraAnimation) editorCamera.transform.position = cameraGoal;
			else editorCamera.transform.position = Vector3.MoveTowards(editorCamera.transform.position, cameraGoal, cameraAnimationSpeed * Time.deltaTime);
			
			// cameraGoal is cleared before the callback so it fires only once; with
			// cameraAnimation off the camera snaps and the callback fires in the same frame.
			if (Vector3.Distance(editorCamera.transform.position, cameraGoal) < 0.0001f)
			{
				cameraGoal = Vector3.zero;
				// Invoke the callback when transition animation is finished
				if (cameraReachedGoalCallBack != null)  cameraReachedGoalCallBack.Call(new object[0]);
			}
		}
		
		UpdateFruitSizeAnimation(Time.deltaTime);
	}
	
	/// <summary>
	/// Progress grows by fruitGrowSpeed per second: at 0.3 a fruit takes about 3.3 seconds, e.g. a
	/// 0.5 second frame adds 0.15.
	/// </summary>
	public virtual void UpdateFruitSizeAnimation(float timeChange)
	{
		if (currentlyGrowingFruit != null)
		{
			currentlyGrowingFruitProgress += fruitGrowSpeed * timeChange;
			// Clamping lets the final frame set exactly full size before the fruit is released.
			if (currentlyGrowingFruitProgress > 1) currentlyGrowingFruitProgress = 1;
			SetFruitProgress(currentlyGrowingFruit, currentlyGrowingFruitProgress);
			if (currentlyGrowingFruitProgress == 1) currentlyGrowingFruit = null;
		}
	}

	/// <summary>
	/// Only the camera height changes; x and z keep the current camera position. Asking for the
	/// current mode leaves cameraGoal untouched.
	/// </summary>
	public virtual void SetMode(PlantEditorViewMode mode)
	{
		if (mode == this.mode) return;

		switch (mode)
		{
		case PlantEditorViewMode.GeneralPlant:
			cameraGoal = editorCamera.transform.position;
			cameraGoal.y = generalPlantModeCameraHeight;
			break;
		case PlantEditorViewMode.Roots:
			cameraGoal = editorCamera.transform.position;
			cameraGoal.y = rootsModeCameraHeight;
			break;
		}
		
		this.mode = mode;
	}

	/// <summary>
	/// Copies the base view's subdividerIterations and importer, plus cheaterFaceToAttach, into
	/// each new builder.
	/// </summary>
	public virtual void CreatePlantObjectBuilder(PlantDefinition plantDefinition)
	{
		plantObjectBuilder = new PlantObjectBuilder(plantDefinition);
		plantObjectBuilder.subdividerIterations = subdividerIterations;
		plantObjectBuilder.plantMeshBuilder.cheaterFaceToAttach = cheaterFaceToAttach;
		plantObjectBuilder.plantMeshBuilder.organismObjectFileImporter = organismObjectFileImporter;
	}

	/// <summary>
	/// Does nothing unless all three root and length handles exist; the depth handle shows only
	/// when both flags are true.
	/// </summary>
	public virtual void SetSculptingToolsAvailability(bool available, bool includingRootDepthHandle)
	{
		if (plantLengthStepHandleView != null && rootWidthStepHandleView != null && rootDepthStepHandleView != null 
			&& plantLengthStepHandleView.gameObject != null)
		{
			plantLengthStepHandleView.gameObject.SetActive(available);
			rootWidthStepHandleView.gameObject.SetActive(available);
			rootDepthStepHandleView.gameObject.SetActive(available && includingRootDepthHandle);	
		}
	}

	/// <summary>
	/// Replaces handleViews with this handle alone, so FindClickedHandleForPosition can then hit
	/// only it. Needs plantObjectBuilder already built.
	/// </summary>
	public virtual StepHandleView CreatePlantLengthStepHandleView()
	{
		plantLengthStepHandleView = new StepHandleView(normalHandleMaterial, handleMaterialWhenHovered, handleMaterialWhenDragged, stepHandlePrefab);
		handleViews = new StepHandleView[]{plantLengthStepHandleView};
		MovePlantLengthStepHandleViewAbovePlant();
		return plantLengthStepHandleView;
	}
	
	public virtual void MovePlantLengthStepHandleViewAbovePlant()
	{
		// Places the handle distanceFromHandleToPlant above the highest stem point.
		Vector3 position = plantObjectBuilder.plantMeshBuilder.highestPositionOfStem; // HAX
		position.y += distanceFromHandleToPlant;
		plantLengthStepHandleView.gameObject.transform.position = position;
	}

	/// <summary>
	/// One handle per face in facesAtTheEndOfBranches, in the same order, so an array index also
	/// works for MoveBranchHandleViewWithIndexToTheEndOfBranch. Each handle sits off the face
	/// center along its normal. handleViews is not changed.
	/// </summary>
	public virtual StepHandleView[] CreateBranchStepHandleViews()
	{
		QuadMeshFace[] faces = plantObjectBuilder.plantMeshBuilder.facesAtTheEndOfBranches.ToBuiltin(typeof(QuadMeshFace)) as QuadMeshFace[];
		StepHandleView stepHandleView = null;
		StepHandleView[] stepHandleViews = new StepHandleView[faces.Length];
		int j = 0;
		foreach (QuadMeshFace face in faces)
		{
			stepHandleView = new StepHandleView(normalHandleMaterial, handleMaterialWhenHovered, handleMaterialWhenDragged, stepHandlePrefab);
			stepHandleView.normal = face.CalculateNormal();
			stepHandleView.gameObject.transform.position = face.CalculateCenter() + stepHandleView.normal * distanceFromHandleToPlant;
			stepHandleView.RotateToMatchNormal();
			stepHandleViews[j] = stepHandleView;
			j++;
		}
		return stepHandleViews;
	}
	
	/// <summary>
	/// Moves the handle only; the normal stored when it was created is reused.
	/// </summary>
	public virtual void MoveBranchHandleViewWithIndexToTheEndOfBranch(StepHandleView branchStepHandleView, int index)
	{
		QuadMeshFace face = plantObjectBuilder.plantMeshBuilder.facesAtTheEndOfBranches[index] as QuadMeshFace;
		branchStepHandleView.gameObject.transform.position = face.CalculateCenter() + branchStepHandleView.normal * distanceFromHandleToPlant;
	}
	
	/// <summary>
	/// The width handle faces +z and the depth handle faces down; they are positioned only when a
	/// mesh builder exists.
	/// </summary>
	public virtual StepHandleView[] CreateRootStepHandleViews()
	{
		rootWidthStepHandleView = new StepHandleView(normalHandleMaterial, handleMaterialWhenHovered, handleMaterialWhenDragged, stepHandlePrefab);
		rootWidthStepHandleView.normal = Vector3.forward;
		rootWidthStepHandleView.RotateToMatchNormal();
		rootDepthStepHandleView = new StepHandleView(normalHandleMaterial, handleMaterialWhenHovered, handleMaterialWhenDragged, stepHandlePrefab);
		rootDepthStepHandleView.normal = Vector3.down;
		rootDepthStepHandleView.RotateToMatchNormal();

		if (plantObjectBuilder != null && plantObjectBuilder.plantMeshBuilder != null) MoveRootHandleViewsToTheCorrectLocation(rootWidthStepHandleView, rootDepthStepHandleView);
		
		return new StepHandleView[]{rootWidthStepHandleView, rootDepthStepHandleView};
	}

	public virtual void MoveRootHandleViewsToTheCorrectLocation(StepHandleView sideHandle, StepHandleView bottomHandle)
	{
		int largestDistanceFromStem = plantObjectBuilder.plantMeshBuilder.rootBuilder.largestDistanceFromStem; // HAX
		int smallestY = plantObjectBuilder.plantMeshBuilder.rootBuilder.smallestY; // HAX
		// With smallestY -4, largestDistanceFromStem 3 and a distance of 1, the side handle lands
		// at (0, -2, 4) and the bottom one at (0, -5, 0).
		sideHandle.gameObject.transform.position = new Vector3(0, smallestY * 0.5f, largestDistanceFromStem) +  sideHandle.normal * distanceFromHandleToPlant;
		bottomHandle.gameObject.transform.position = new Vector3(0, smallestY, 0) +  bottomHandle.normal * distanceFromHandleToPlant;
	}

	public virtual void MoveCameraVertically(float movementDelta)
	{
		editorCamera.transform.position += new Vector3( 0f, -movementDelta, 0f);
		focusPoint = new Vector3( 0f, -movementDelta, 0f);
	}

	public virtual void ShowPlantForPlantDefinition(PlantDefinition plantDefinition)
	{
		// Destroys the previous plant before rebuilding, so only one plant object exists.
		Destroy(plant);
		CreatePlantObjectBuilder(plantDefinition);
		
		plant = plantObjectBuilder.Run(true, false, false);

		jointPositions = plantObjectBuilder.plantMeshBuilder.jointPositions;
		// Index 0 holds the base diameter and each stem part adds one, e.g. a three-part stem
		// gives four joint sizes.
		jointSizes = new float[plantDefinition.stem.Length + 1];
		jointSizes[0] = plantDefinition.diameter;
		int i = 1;

		foreach (BranchPartDefinition bodyPartDefinition in plantDefinition.stem)
		{
			jointSizes[i] = bodyPartDefinition.diameter;
			i++;
		}

		// This local list shadows the field until it replaces it below, so the loop compares
		// against the previous build.
		List<Vector3> fruitPositions = new List<Vector3>();
		
		foreach (Transform child in plant.transform)
		{
			// The length check keeps Substring(0, 5) from throwing on names shorter than five
			// characters.
			if (child.gameObject.name.Length > 4 && child.gameObject.name.Substring(0, 5) == "Fruit")
			{
				fruitPositions.Add(child.position);

				bool found = false;
				foreach (Vector3 position in this.fruitPositions)
				{
					// Uses Unity's approximate Vector3 equality. A fruit with no match becomes
					// newestFruitGameObject; if none is new the previous reference is kept.
					if (position == child.position)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					newestFruitGameObject = child.gameObject;
				}
			}
		}

		this.fruitPositions = fruitPositions;
	}

	/// <summary>
	/// Hidden here so AnimateLastAddedFruitGrowing can reveal it later.
	/// </summary>
	public virtual void HideLatestFruit()
	{
		if (newestFruitGameObject != null) newestFruitGameObject.SetActive(false);
	}

	public virtual void SetActivityForBodyPartColliders(bool activity)
	{
		// Disable colliders for BodyParts to avoid raycast interaction with them and the cursor disappearing
		SetActivityForCollidersOfChildren(activity, plant.transform);
	}

	public virtual StepHandleView FindClickedHandleForPosition(Vector3 position)
	{
		// Subdivider dragging test
		Ray		ray			= Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit		hit	= new RaycastHit();
	
		// Reads the live mouse position through Camera.main and returns a hit only when the tagged
		// object belongs to handleViews; otherwise null.
		if (Physics.Raycast(ray, out hit) && hit.collider.tag == "Handle") //HAX we could use Physics' layers in here
		{
			foreach (HandleView handleView in handleViews)
			{
				if (handleView.gameObject == hit.collider.gameObject)
				{
					return handleView as StepHandleView;
				}
			}
		}
	
		return null;
	}
	
	public override void UpdateJointDotSize(JointDotView jointDotView, int jointIndex)
	{
		// E.g. a diameter of 2 with a factor of 0.5 gives 1, then it is raised to
		// minimumJointDotSize if smaller.
		float dotSize = jointSizes[jointIndex] * diameterToJointDotSizeFactor;
		
		if (dotSize < minimumJointDotSize) dotSize = minimumJointDotSize;

		jointDotView.SetSize(dotSize);
	}

	public virtual GameObject CreateDraggedBranchOrBodyPart(System.Object bodyPartOrBranchDefinition, Vector3 cursorPosition)
	{
		QuadMesh bodyPartOrBranchQMesh = null;

		// Only the exact BranchDefinition type takes this path; any other definition is treated as
		// a body part.
		if (bodyPartOrBranchDefinition.GetType() == typeof(BranchDefinition))
		{
			BranchDefinition branchDefinition = bodyPartOrBranchDefinition as BranchDefinition;
			bodyPartOrBranchQMesh = QuadMesh.CreateCube(new Vector3(1, 1, 1));
			
			// Builds the branch on the front face of a unit cube; turning off face saving keeps
			// this preview out of facesAtTheEndOfBranches and the branch handles.
			plantObjectBuilder.plantMeshBuilder.saveFacesAtTheEndOfBranches = false; // HACK For calculating simple normal/rotation. Disable saving generated faces at branch end.
			
			plantObjectBuilder.plantMeshBuilder.BuildBranchFromFace(branchDefinition, bodyPartOrBranchQMesh.faces[1], bodyPartOrBranchQMesh, null); // Side of the cube with faceIndex = 1 is pointing front
			
			plantObjectBuilder.plantMeshBuilder.saveFacesAtTheEndOfBranches = true; // end HACK
		}
		else
		{
			BodyPartDefinition bodyPartDefinition = bodyPartOrBranchDefinition as BodyPartDefinition;
			bodyPartOrBranchQMesh = plantObjectBuilder.plantMeshBuilder.CreateMeshForBodyPart(bodyPartDefinition);
			// Pivot to adjust the center
			Vector3 center = bodyPartOrBranchQMesh.CalculateCenter();
			bodyPartOrBranchQMesh.PivotAroundPointUsingNormal(center, Vector3.left);
			bodyPartOrBranchQMesh.PivotAroundPointUsingNormal(center, Vector3.left);
		}

		// Uses the camera's distance to the origin as screen depth, so the part appears about as
		// far away as the plant's center.
		cursorPosition.z = Vector3.Distance(editorCamera.transform.position, Vector3.zero);
		
		draggedBranchOrBodyPart = new GameObject("DraggedBranchOrBodyPart", 
			typeof (MeshRenderer),
			typeof (MeshFilter),
			typeof (MeshCollider));
	
		(draggedBranchOrBodyPart.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = bodyPartOrBranchQMesh.Build(subdividerIterations);
		draggedBranchOrBodyPart.transform.position = editorCamera.ScreenToWorldPoint(cursorPosition);

		MeshRenderer meshRenderer = draggedBranchOrBodyPart.GetComponent<MeshRenderer>();		
		// The material is chosen from the definition's runtime type.
		meshRenderer.material = plantObjectBuilder.GenerateMaterialForBodyPartType(bodyPartOrBranchDefinition.GetType());

		return draggedBranchOrBodyPart;
	}
	
	public virtual void DestroyDraggedBranchOrBodyPart()
	{
		if (draggedBranchOrBodyPart != null) Destroy(draggedBranchOrBodyPart);
	}

	/// <summary>
	/// Requires CreateDraggedBranchOrBodyPart first. LookAt aims at the vertical axis at the part's
	/// own height, so it faces the plant.
	/// </summary>
	public virtual void MoveDraggedBranchOrBodyPartToCursorPosition(Vector3 cursorPosition)
	{
		cursorPosition.z = Vector3.Distance(editorCamera.transform.position, Vector3.zero);
		draggedBranchOrBodyPart.transform.position = editorCamera.ScreenToWorldPoint(cursorPosition);
		draggedBranchOrBodyPart.transform.LookAt(new Vector3(0, draggedBranchOrBodyPart.transform.position.y, 0));
	}
		
	public virtual void UpdateConnectionAreas()
	{
		// Before any plant is built there is nothing to copy.
		if (plantObjectBuilder == null) return;
		
		connectionAreas = plantObjectBuilder.plantMeshBuilder.connectionAreas.ToArray();

		UpdateConnectionAreaGameObjects();
	}

	/// <summary>
	/// Needs newestFruitGameObject set. The current local scale becomes the goal, then progress 0
	/// shrinks the fruit to nothing before growing starts.
	/// </summary>
	public virtual void AnimateLastAddedFruitGrowing()
	{
		newestFruitGameObject.SetActive(true);
		currentlyGrowingFruit = newestFruitGameObject.transform.Find("Cube").gameObject;
		currentlyGrowingFruitProgress = 0;
		fruitGoalScale = currentlyGrowingFruit.transform.localScale;
		
		SetFruitProgress(currentlyGrowingFruit, 0);
	}
	
	public virtual void SetFruitProgress(GameObject fruit, float progress)
	{
		SkinnedMeshRenderer meshRenderer = fruit.GetComponent<SkinnedMeshRenderer>();
		// Blend weight drops from 100 at progress 0 to 0 at 1, while scale reaches full size at
		// progress 0.5; e.g. at 0.25 the weight is 75 and the scale is half.
		meshRenderer.SetBlendShapeWeight(0, 100 * (1-progress));
		
		float scaleFactor = progress * 2;
		if (scaleFactor > 1) scaleFactor = 1;
		fruit.transform.localScale = new Vector3(fruitGoalScale.x * scaleFactor, fruitGoalScale.y * scaleFactor, fruitGoalScale.z * scaleFactor);
	}
	
	public virtual void ExportPlant()
	{
	}
}
