/*
 * Displays the animal being edited and the editing aids around it. ShowAnimalForAnimalDefinition
 * rebuilds the animal through a fresh AnimalObjectBuilder and offsets it by the negated bounds
 * center in x and z. It also lifts the animal by heightFromTorsoToGround and stores that offset in
 * animalPosition. Joint positions, the torso handle, connection areas and the stage are placed
 * relative to this same offset, so they depend on a prior show call. Other methods move a dragged
 * part mesh under the cursor, recolor the animal and measure the feet-to-ground gap. A further
 * method exports the rigged animal, its bone weights and animations as JSON files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class AnimalEditorView: AbstractEditorView {
	/// <summary>
	/// Extra distance along z added beyond the builder's position behind the torso when placing the
	/// torso handle.
	/// </summary>
	public float distanceFromHandleToTorso = 2;
	/// <summary>
	/// Written negated into animalPosition.y, so subtracting animalPosition raises the animal by
	/// this amount.
	/// </summary>
	public float heightFromTorsoToGround = 5;
	public float torsoPartSize = 4;
	public GameObject stage;

	/// <summary>
	/// Stored as object; ExportAnimal casts it back to AnimalDefinition before rebuilding.
	/// </summary>
	[HideInInspector]
	public object animalDefinition;
	
	[HideInInspector]
	public GameObject animal;
	
	[HideInInspector]
	public AnimalObjectBuilder animalObjectBuilder;
	
	/// <summary>
	/// Offset subtracted from the built animal and from every helper placed around it. Its x and z
	/// are the mesh bounds center and its y is -heightFromTorsoToGround.
	/// </summary>
	[HideInInspector]
	public Vector3 animalPosition;
	
    [HideInInspector]
    public StepHandleView torsoHandleView;

	[HideInInspector]
	public GameObject draggedLimbOrBodyPart;

    /// <summary>
    /// Passed as the first argument to Run. ExportAnimal sets it to true only for the duration of
    /// its rebuild.
    /// </summary>
    [HideInInspector]    
    public bool buildRig = false;

	#region events

	override public void Start() {
		base.Start();
		MovePerspectivePointHorizontally(true);
	}

	virtual public void ShowAnimalForAnimalDefinition(AnimalDefinition animalDefinition) {
		this.animalDefinition = animalDefinition;
		Destroy(animal);
		CreateAnimalObjectBuilder(animalDefinition);
		animal = animalObjectBuilder.Run(buildRig, false);
		// Example: bounds center (0, 1, 2.9) with height 5 gives animalPosition (0, -5, 2.9), so
		// the animal moves by (0, +5, -2.9).
		animalPosition = animal.GetComponent<SkinnedMeshRenderer>().bounds.center;
		animalPosition.y = -heightFromTorsoToGround;
		animal.transform.position -= animalPosition;

		// The arrays have one slot more than there are torso parts. Slot 0 keeps a zero position
		// and size 1, while slot k holds the builder's joint k minus the offset and the diameter
		// of torso part k-1. For three parts, both arrays have length 4.
		jointPositions = new Vector3[animalDefinition.torso.Length+1];
		jointSizes = new float[animalDefinition.torso.Length+1];
		jointSizes[0] = 1;
		int part = 1;
		foreach(TorsoPartDefinition torsoPartDefinition in animalDefinition.torso) {
			jointPositions[part] = animalObjectBuilder.animalMeshBuilder.jointPositions[part] - animalPosition;
			jointSizes[part] = torsoPartDefinition.diameter;
			part++;
		}

		// The stage is optional; without one, only the animal and joints are placed.
		if(stage != null) {
			MoveStageToLowestPosition();
		}
	}

	#endregion


	#region high-level control
	/// <summary>
	/// A new builder is made for each call, and the view's subdivision count, importer and torso
	/// part size are copied into it so each rebuild uses the current settings.
	/// </summary>
	virtual public void CreateAnimalObjectBuilder(AnimalDefinition animalDefinition) {
		this.animalObjectBuilder = new AnimalObjectBuilder(animalDefinition);
		this.animalObjectBuilder.subdividerIterations = this.subdividerIterations;
		this.animalObjectBuilder.animalMeshBuilder.organismObjectFileImporter = organismObjectFileImporter;
		this.animalObjectBuilder.animalMeshBuilder.torsoPartSize = torsoPartSize;
	}
	#endregion	

	#region handles
    /// <summary>
    /// Needs animalObjectBuilder and animalPosition from an earlier ShowAnimalForAnimalDefinition
    /// call, because the handle is positioned at once.
    /// </summary>
    virtual public StepHandleView CreateTorsoHandleView() {
		this.torsoHandleView = new StepHandleView(normalHandleMaterial, handleMaterialWhenHovered, handleMaterialWhenDragged, stepHandlePrefab);
		this.MoveTorsoHandleBehindTorso();
		return torsoHandleView;
    }

    /// <summary>
    /// Example: positionBehindTorso (0, 0, 8), animalPosition (0, -5, 2.9) and a distance of 2 give
    /// a handle at (0, 5, 7.1).
    /// </summary>
    virtual public void MoveTorsoHandleBehindTorso() {
		Vector3 torsoHandlePosition = animalObjectBuilder.animalMeshBuilder.positionBehindTorso;
		torsoHandlePosition -= animalPosition;
		torsoHandlePosition.z += distanceFromHandleToTorso;
		this.torsoHandleView.gameObject.transform.position = torsoHandlePosition;
	}
	#endregion

	/// <summary>
	/// Returns without change before any animal has been built. Otherwise it copies the builder's
	/// connection areas, rebuilds their objects and shifts each by the animal offset.
	/// </summary>
	virtual public void UpdateConnectionAreas() {
		if(animalObjectBuilder == null) {
			return;
		}
		connectionAreas = animalObjectBuilder.animalMeshBuilder.connectionAreas.ToArray();
		this.UpdateConnectionAreaGameObjects();
		foreach(GameObject connectionAreaGameObject in this.connectionAreaGameObjects) {
			connectionAreaGameObject.transform.position -= animalPosition;
		}
	}

    #region dragging
	/// <summary>
	/// The mesh is built from the definition cast to BodyPartDefinition and pivoted twice about its
	/// own center. The cursor's z is set to the camera's distance from the world origin, so
	/// ScreenToWorldPoint puts the part at that depth; a camera at (0, 0, -20) places it 20 units
	/// in front. The material is chosen by the definition's runtime type.
	/// </summary>
	virtual public GameObject CreateDraggedLimbOrBodyPart(object bodyPartOrLimbDefinition, Vector3 cursorPosition) {
		QuadMesh draggedPartMesh = null;
		BodyPartDefinition bodyPartDefinition = bodyPartOrLimbDefinition as BodyPartDefinition;	
		draggedPartMesh = animalObjectBuilder.animalMeshBuilder.CreateMeshForBodyPart(bodyPartDefinition);
		Vector3 draggedPartCenter = draggedPartMesh.CalculateCenter();
		draggedPartMesh.PivotAroundPointUsingNormal(draggedPartCenter, Vector3.left);
		draggedPartMesh.PivotAroundPointUsingNormal(draggedPartCenter, Vector3.left);	
		cursorPosition.z = Vector3.Distance(editorCamera.transform.position, Vector3.zero);
		draggedLimbOrBodyPart = new GameObject("DraggedLimbOrBodyPart", typeof(MeshRenderer), typeof(MeshFilter), typeof(MeshCollider));
		(draggedLimbOrBodyPart.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = draggedPartMesh.Build(subdividerIterations);
		draggedLimbOrBodyPart.transform.position = editorCamera.ScreenToWorldPoint(cursorPosition);
		MeshRenderer meshRenderer = draggedLimbOrBodyPart.GetComponent<MeshRenderer>();
        meshRenderer.material = this.animalObjectBuilder.GenerateMaterialForBodyPartType(bodyPartOrLimbDefinition.GetType());
		return draggedLimbOrBodyPart;
	}


	/// <summary>
	/// Uses the same depth rule as creation. It then turns the part to face the vertical axis at
	/// its own height, keeping it oriented toward the animal's center line.
	/// </summary>
	virtual public void MoveDraggedLimbOrBodyPartToCursorPosition(Vector3 cursorPosition) {
		cursorPosition.z = Vector3.Distance(editorCamera.transform.position, Vector3.zero);			
		draggedLimbOrBodyPart.transform.position = editorCamera.ScreenToWorldPoint(cursorPosition);
		draggedLimbOrBodyPart.transform.LookAt(new Vector3(0, draggedLimbOrBodyPart.transform.position.y, 0));
	}

	virtual public void DestroyDraggedLimbOrBodyPart() {
		if(draggedLimbOrBodyPart != null) {
			Destroy(draggedLimbOrBodyPart);
		}
	}
	#endregion

	virtual public void SetActivityForBodyPartColliders(bool activity) {		
		this.SetActivityForCollidersOfChildren(activity, animal.transform);
	}

	/// <summary>
	/// Only the root renderer and the renderers of direct children are recolored; deeper
	/// descendants keep their color.
	/// </summary>
	virtual public void UpdateAnimalColor(float color) {
		Color convertedColor = AnimalObjectBuilder.HueFloatToAnimalColor(color);
		animal.GetComponent<SkinnedMeshRenderer>().material.color = convertedColor;
		foreach(Transform child in animal.transform) {
			SkinnedMeshRenderer childRenderer = child.gameObject.GetComponent<SkinnedMeshRenderer>();
			if(childRenderer != null) {
				childRenderer.material.color = convertedColor;
			}
		}
	}

	/// <summary>
	/// The lowest limb vertex y minus the lowest vertex y, which is zero when a limb vertex is the
	/// lowest point of the mesh.
	/// </summary>
	virtual public float GetDistanceBetweenFeetAndGround() {
		return animalObjectBuilder.animalMeshBuilder.lowestLimbVertexPosition.y - animalObjectBuilder.animalMeshBuilder.lowestVertexPosition.y;
	}

	virtual public void BuildArmature() {
		animalObjectBuilder.Run(true, true);
	}

	/// <summary>
	/// Rebuilds the current animal with a rig and no subdivision, then sets buildRig back to false
	/// and subdividerIterations to 1. Later rebuilds therefore use one iteration whatever the
	/// earlier value was. All files are written into Application.persistentDataPath.
	/// </summary>
	virtual public void ExportAnimal() {
		buildRig = true;
		subdividerIterations = 0;
		this.ShowAnimalForAnimalDefinition(animalDefinition as AnimalDefinition);
		buildRig = false;
		subdividerIterations = 1;
		new ArmatureExporter().Export(animal, Path.Combine(Application.persistentDataPath, "ExportedBones.json"));
		// Shared meshes are collected from the root, its children and its grandchildren, skipping
		// objects without a renderer or mesh.
		List<Mesh> meshesToExport = new List<Mesh>();
		meshesToExport.Add(animal.GetComponent<SkinnedMeshRenderer>().sharedMesh);
		SkinnedMeshRenderer bodyPart = null;
		foreach(Transform topPart in animal.transform) {
			bodyPart = topPart.GetComponent<SkinnedMeshRenderer>();
			if(bodyPart != null && bodyPart.sharedMesh != null) {
				meshesToExport.Add(bodyPart.sharedMesh);
			}
			foreach(Transform child in topPart) {
				bodyPart = child.GetComponent<SkinnedMeshRenderer>();
				if(bodyPart != null && bodyPart.sharedMesh != null) {
					meshesToExport.Add(bodyPart.sharedMesh);
				}
			}
		}
		
		new BoneWeightExporter().Export(meshesToExport, Path.Combine(Application.persistentDataPath, "ExportedBoneWeights.json"));

		// One specializer exports six animations, and exportPath must be changed before each
		// Specialize call. Every call uses the bone found by that name under the animal and the
		// armature builder's per-bone rotations and normals.
		AnimationSpecializer specializer = new AnimationSpecializer();
		specializer.useLegacyAnimationSystem = true;
		specializer.exportPath = Path.Combine(Application.persistentDataPath, "ExportedAnimation_walk.json");
		specializer.Specialize("Walk", animal.transform.Find("RootBone:0:N:0"), animalObjectBuilder.armatureBuilder.rotationsPerBonePath, animalObjectBuilder.armatureBuilder.rotationNormalsPerBonePath);		
		specializer.exportPath = Path.Combine(Application.persistentDataPath, "ExportedAnimation_eat.json");
		specializer.Specialize("Eat", animal.transform.Find("RootBone:0:N:0"), animalObjectBuilder.armatureBuilder.rotationsPerBonePath, animalObjectBuilder.armatureBuilder.rotationNormalsPerBonePath);		
		specializer.exportPath = Path.Combine(Application.persistentDataPath, "ExportedAnimation_cry.json");
		specializer.Specialize("Cry", animal.transform.Find("RootBone:0:N:0"), animalObjectBuilder.armatureBuilder.rotationsPerBonePath, animalObjectBuilder.armatureBuilder.rotationNormalsPerBonePath);				
		specializer.exportPath = Path.Combine(Application.persistentDataPath, "ExportedAnimation_wiggle.json");
		specializer.Specialize("Wiggle", animal.transform.Find("RootBone:0:N:0"), animalObjectBuilder.armatureBuilder.rotationsPerBonePath, animalObjectBuilder.armatureBuilder.rotationNormalsPerBonePath);				
		specializer.exportPath = Path.Combine(Application.persistentDataPath, "ExportedAnimation_jump.json");
		specializer.Specialize("Jump", animal.transform.Find("RootBone:0:N:0"), animalObjectBuilder.armatureBuilder.rotationsPerBonePath, animalObjectBuilder.armatureBuilder.rotationNormalsPerBonePath);				
		specializer.exportPath = Path.Combine(Application.persistentDataPath, "ExportedAnimation_tap.json");
		specializer.Specialize("Tap", animal.transform.Find("RootBone:0:N:0"), animalObjectBuilder.armatureBuilder.rotationsPerBonePath, animalObjectBuilder.armatureBuilder.rotationNormalsPerBonePath);				
	}

	/// <summary>
	/// Only the stage's y changes. It becomes the lowest vertex y plus the animal's y position, so
	/// a lowest vertex at -1 with the animal at y 5 puts the stage at 4.
	/// </summary>
	virtual public void MoveStageToLowestPosition() {
		float animalLowestHeightPosition = this.animalObjectBuilder.animalMeshBuilder.lowestVertexPosition.y + this.animal.transform.position.y;
		Vector3 lowestStagePlatform = this.stage.transform.position;
		lowestStagePlatform.y = animalLowestHeightPosition;
		this.stage.transform.position = lowestStagePlatform;
	} 
}
