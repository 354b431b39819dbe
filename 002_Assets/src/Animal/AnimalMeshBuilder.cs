/*
 * Builds one animal's mesh from an AnimalDefinition. Run starts from a cube and extrudes one
 * segment per torso part from its front face. Through ProcessChildOnFace it attaches limbs,
 * mouths, ears and eyes to the side, top, back and front faces. Limbs are merged into baseMesh and
 * record bone data, while the other parts stay separate meshes kept in allMeshes and subMeshes.
 * limbIndicesPerVertex grows in step with baseMesh's vertices, so entry i describes vertex i. When
 * centerMeshes is set, meshes, bone positions and joint positions are shifted so that baseMesh is
 * centered on the origin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class AnimalMeshBuilder : OrganismMeshBuilder {
	public AnimalDefinition animalDefinition;
	
	/// <summary>
	/// Body-part class objects, used as keys of bodyPartsSubFolders, subMeshes and
	/// locationsOfBodyParts. Later lookups by typeof(LimbDefinition) or bodyPart.GetType() find an
	/// array only for classes listed here.
	/// </summary>
	public UnityScript.Lang.Array availableBodyParts;
	
	/// <summary>
	/// Edge length of the starting cube and the forward (z) step of each extrusion; Run halves it
	/// for the young version when sizeFactorWhenYoung is 0.5.
	/// </summary>
	public float torsoPartSize = 4;
	public int frontFaceIndex = 3;
	
	/// <summary>
	/// Eyes on a top face are placed in pairs at plus and minus this x offset.
	/// </summary>
	public float horizontalDistanceMirroredBodyPartsOnTop = 0.75f;
	
	public float sizeFactorWhenYoung = 0.5f;
	/// <summary>
	/// Eyes get their own young factor, so they shrink less than the body when the factor is larger
	/// than sizeFactorWhenYoung.
	/// </summary>
	public float sizeFactorEyesWhenYoung = 0.8f;
	
	/// <summary>
	/// Run sets this to the center of the last front face, after any centering.
	/// </summary>
	public Vector3 positionBehindTorso;

	public QuadMeshFace lastFace;
	
	public bool centerMeshes = true;

	/// <summary>
	/// The limb* lists below are parallel: index k holds names, positions, weights, child indices,
	/// rotation and normal of the k-th limb that had bone data.
	/// </summary>
	public List<string[]> limbBoneNames = new List<string[]>();
	public List<Vector3[]> limbBonePositions = new List<Vector3[]>();
	/// <summary>
	/// The mouth* lists are parallel in the same way, with one entry per mouth added.
	/// </summary>
	public List<Vector3[]> mouthBonePositions = new List<Vector3[]>();

	public List<string[]> mouthBoneNames = new List<string[]>();
	public List<Hashtable[]> mouthBoneVertexWeights = new List<Hashtable[]>();
	public List<int[]> mouthChildBoneIndices = new List<int[]>();
	
	public List<Hashtable[]> limbBoneVertexWeights = new List<Hashtable[]>();
	public List<int[]> limbChildBoneIndices = new List<int[]>();
	
	public List<Quaternion> limbBoneRotations= new List<Quaternion>();
	public List<Quaternion> mouthBoneRotations = new List<Quaternion>();
	

	public List<Vector3> limbBoneRotationNormals = new List<Vector3>();
	public List<Vector3> mouthBoneRotationNormals = new List<Vector3>();
	
	/// <summary>
	/// One entry per baseMesh vertex, in vertex order: -1 for torso vertices, otherwise an index
	/// into limbBonePositions.
	/// </summary>
	public UnityScript.Lang.Array limbIndicesPerVertex = new UnityScript.Lang.Array();

	/// <summary>
	/// One name per eye mesh built, so an eye pair on a top face adds its name twice.
	/// </summary>
	public List<string> eyeShapeNames = new List<string>();

	public bool youngVersion;

	/// <summary>
	/// Parallel lists for the parts placed while the current torso part is processed: the mesh, its
	/// source face and that face's center at placement time.
	/// </summary>
	public List<QuadMesh> bodyPartsCurrentTorsoPart;
	public List<QuadMeshFace> sourceFacesForBodyPartsOnCurrentTorsoPart;
	public List<Vector3> sourceFaceCentersForBodyPartsOnCurrentTorsoPart;

	/// <summary>
	/// The same lists for the torso part before; ClearLastAddedBodyParts moves the current lists
	/// here.
	/// </summary>
	public List<QuadMesh> bodyPartsPreviousTorsoPart;
	public List<QuadMeshFace> sourceFacesForBodyPartsOnPreviousTorsoPart;
	public List<Vector3> sourceFaceCentersForBodyPartsOnPreviousTorsoPart;

	public Vector3 lowestVertexPosition;
	/// <summary>
	/// Lowest vertex whose limbIndicesPerVertex entry is not -1, that is, one that came from a
	/// limb.
	/// </summary>
	public Vector3 lowestLimbVertexPosition;
	
	/// <summary>
	/// For each class it builds a subfolder path (folder plus class name plus a backslash) and
	/// creates empty subMeshes and location arrays. These must exist before any part of that class
	/// is added.
	/// </summary>
	public AnimalMeshBuilder (AnimalDefinition animalDefinition, UnityScript.Lang.Array availableBodyParts) {
		this.animalDefinition = animalDefinition;
		this.availableBodyParts = availableBodyParts;

		string nameForBodyPart = null;
		foreach (object availableBodyPartClass in availableBodyParts) {
			nameForBodyPart = OrganismObjectBuilder.GetNameForBodyPartClass(availableBodyPartClass);
			bodyPartsSubFolders[availableBodyPartClass] = bodyPartsFolder + nameForBodyPart + "\\";
			subMeshes[availableBodyPartClass] = new UnityScript.Lang.Array();
			locationsOfBodyParts[availableBodyPartClass] = new UnityScript.Lang.Array();
		}

		this.availableBodyParts = availableBodyParts;
		
		organismObjectFileImporter = new OrganismObjectFileImporter();
		
		allMeshes = new List<QuadMesh>();
	}
	
	/// <summary>
	/// The young flag is stored on the instance so that limb and body-part methods scale their
	/// meshes. Example: torsoPartSize 4 gives segments of length 2 when young.
	/// </summary>
	public virtual void Run(bool youngVersion) {
		float torsoPartLength = torsoPartSize;
		if (youngVersion) {
			torsoPartLength *= sizeFactorWhenYoung;
			this.youngVersion = true;
		}
		
		// create torso part #1
		baseMesh = QuadMesh.CreateCube(new Vector3(torsoPartLength, torsoPartLength, torsoPartLength));
		// The cube adds 8 vertices, all marked -1 as torso.
		AddNLimbIndices(8, -1);
		
		// prep for next loop
		QuadMeshFace faceToExtrudeFrom = baseMesh.faces[frontFaceIndex];
		QuadMeshFace backFace = baseMesh.faces[0]; // JointRotationSide.Back
		

		QuadMeshFace sideFace = baseMesh.faces[1]; // JointRotationSide.Side
		QuadMeshFace topFace = baseMesh.faces[2]; // JointRotationSide.Top
		QuadMeshFace sideFaceAfterExtrusion = baseMesh.faces[4]; // JointRotationSide.Side
		QuadMeshFace topFaceAfterExtrusion = baseMesh.faces[5]; // JointRotationSide.Top
		float previousBodyPartDiameter = animalDefinition.torso[0].diameter;
		// The front face is currently torsoPartLength wide, so this ratio makes it the first
		// diameter. Example: adult, diameter 2 and length 4 give 0.5, so the face becomes 2 wide.
		// Young, the length is 2, the ratio 1 becomes 0.5 and the face becomes 1 wide.
		float scaleFactor = previousBodyPartDiameter / torsoPartLength;
		if (this.youngVersion) {
			scaleFactor = sizeFactorWhenYoung * scaleFactor;
		}
		// z stays 1, so the face is only resized within its own plane.
		faceToExtrudeFrom.Scale(new Vector3(scaleFactor, scaleFactor, 1));
		
		// make all the other torso parts
		int torsoPartIndex = 0;
		int jointPositionsIndex = 1;
		float verticalCorrection = 0;
		BodyPartDefinition headPartDefinition = null;

		// One joint for the cube's top plus one per torso part.
		jointPositions = new Vector3[animalDefinition.torso.Length + 1];
		jointPositions[0] = topFaceAfterExtrusion.CalculateCenter();

		AnimalLocation locationOfFace = null;
		locationOfFace = new AnimalLocation(new int[1] {0}, new TorsoPartSide[1] {TorsoPartSide.Back});

		// The first call also creates the current-part lists, which start unset; AddBodyPartToFace
		// appends to them, so this call must come first.
		ClearLastAddedBodyParts();
		// A Back child of the first torso part is attached to faces[1]. If there is none, that
		// face is recorded as a free connection area when saveConnectionAreas is set.
		if (animalDefinition.torso[0].children.ContainsKey(TorsoPartSide.Back)) {
			ProcessChildOnFace(animalDefinition.torso[0].children[TorsoPartSide.Back], sideFace, baseMesh, locationOfFace, false, 0);
		}
		else if (saveConnectionAreas) {
			connectionAreas.Add(new ConnectionArea(locationOfFace, sideFace, true));
		}
		
		int numberOfNewTorsoPart = 0;
		// The first torso part uses the cube itself; each later one extrudes a new segment from
		// faceToExtrudeFrom.
		foreach (TorsoPartDefinition torsoPart in animalDefinition.torso) {
			ClearLastAddedBodyParts();
			
			if (numberOfNewTorsoPart > 0) {
				QuadMeshFace[] newFacesAfterExtrusion = baseMesh.ExtrudeFromFaceAndReturnAllNewFaces(faceToExtrudeFrom);
				// An extrusion adds four vertices, all torso.
				AddNLimbIndices(4, -1);
				// Entry 0 of the new faces is the new front face, which becomes both the next
				// extrusion face and backFace.
				faceToExtrudeFrom = newFacesAfterExtrusion[0];
				sideFaceAfterExtrusion = newFacesAfterExtrusion[4];
				topFace = newFacesAfterExtrusion[2];
				topFaceAfterExtrusion = newFacesAfterExtrusion[3];
				backFace = newFacesAfterExtrusion[0];
				
				// The face already has the previous diameter, so the scale is relative. Example: 2
				// then 3 gives 1.5. The young factor is applied again only to the first extruded
				// segment.
				scaleFactor = torsoPart.diameter / previousBodyPartDiameter;
				if (numberOfNewTorsoPart == 1 && this.youngVersion) {
					scaleFactor = sizeFactorWhenYoung * scaleFactor;
				}
				float displacement = torsoPart.displacement;
				if (this.youngVersion) {
					displacement = sizeFactorWhenYoung * displacement;
				}
				// Pushes the new front face one segment length forward in z and by the
				// displacement in y; the scale afterwards keeps its new center.
				faceToExtrudeFrom.Move(new Vector3(0, displacement, torsoPartLength));
				faceToExtrudeFrom.Scale(new Vector3(scaleFactor, scaleFactor, 1));
			}
			// Stores the unscaled diameter, matching the relative scale above.
			previousBodyPartDiameter = torsoPart.diameter;
			
			locationOfFace = new AnimalLocation(new int[1] {torsoPartIndex} , new TorsoPartSide[1] {TorsoPartSide.Side});
			if (torsoPart.children.ContainsKey(TorsoPartSide.Side)) {
				headPartDefinition = torsoPart.children[TorsoPartSide.Side] as BodyPartDefinition;
				verticalCorrection = organismObjectFileImporter.ImportVerticalCorrectionForBodyPartShape(
					headPartDefinition.shapeName
				);
				// A Side child is built twice, plain on one side face and mirrored on topFace,
				// which gives a left and right pair.
				ProcessChildOnFace(torsoPart.children[TorsoPartSide.Side], sideFaceAfterExtrusion, baseMesh, locationOfFace, false, verticalCorrection);
				ProcessChildOnFace(torsoPart.children[TorsoPartSide.Side], topFace, baseMesh, locationOfFace, true, verticalCorrection);
			} else if (saveConnectionAreas) {
				connectionAreas.Add(new ConnectionArea(locationOfFace, sideFaceAfterExtrusion, true));
				connectionAreas.Add(new ConnectionArea(locationOfFace, topFace, true));
			}
			
			locationOfFace = new AnimalLocation(new int[1] {torsoPartIndex} , new TorsoPartSide[1] {TorsoPartSide.Top});
			if (torsoPart.children.ContainsKey(TorsoPartSide.Top)) {
				headPartDefinition = torsoPart.children[TorsoPartSide.Top] as BodyPartDefinition;
				verticalCorrection = organismObjectFileImporter.ImportVerticalCorrectionForBodyPartShape(
					headPartDefinition.shapeName
				);
				ProcessChildOnFace(torsoPart.children[TorsoPartSide.Top], topFaceAfterExtrusion, baseMesh, locationOfFace, false, verticalCorrection);
			} else if (saveConnectionAreas) {
				connectionAreas.Add(new ConnectionArea(locationOfFace, topFaceAfterExtrusion, true));
			}
			
			
			// Only the last torso part takes a Front child, passing its own unscaled displacement
			// as the vertical correction.
			if (torsoPartIndex == (animalDefinition.torso.Length - 1)) {
				locationOfFace = new AnimalLocation(new int[1] {torsoPartIndex} , new TorsoPartSide[1] {TorsoPartSide.Front});
				if (torsoPart.children.ContainsKey(TorsoPartSide.Front)) {
					ProcessChildOnFace(torsoPart.children[TorsoPartSide.Front], faceToExtrudeFrom, baseMesh, locationOfFace, false, torsoPart.displacement);
				} else if (saveConnectionAreas) {
					connectionAreas.Add(new ConnectionArea(locationOfFace, faceToExtrudeFrom, true));
				}
				
			}
			
			torsoPartIndex++;
			// Each joint sits midway between the centers of this segment's top face and side face.
			jointPositions[jointPositionsIndex] = QuadMesh.AverageVector3Positions(new Vector3[] {topFace.CalculateCenter(), sideFaceAfterExtrusion.CalculateCenter()});
			jointPositionsIndex++;
			
			numberOfNewTorsoPart++;

		}
		
		allMeshes.Add(baseMesh);
		if (centerMeshes) {
			// baseMesh was just added to allMeshes, so it too is moved and ends centered on the
			// origin.
			Vector3 cubeCenterOffset = -baseMesh.CalculateCenter();
			
			foreach (QuadMesh mesh in allMeshes) {
				mesh.Move(cubeCenterOffset);
				if (mesh.submeshes != null) {
					foreach (QuadMesh submesh in mesh.submeshes) {
						submesh.Move(cubeCenterOffset);
					}
				}
			}
			// Limb boundary boxes are only in subMeshes, not allMeshes, so they are moved here
			// separately.
			foreach (QuadMesh submesh in subMeshes[typeof(LimbDefinition)] as UnityScript.Lang.Array) {
				submesh.Move(cubeCenterOffset);
			}
			// torsoPartIndex is reused as a plain counter; array elements can be written by index
			// inside foreach over an array.
			foreach (Vector3[] boneGroup in limbBonePositions) {
				torsoPartIndex = 0;
				foreach (Vector3 vect in boneGroup) {
					boneGroup[torsoPartIndex] = boneGroup[torsoPartIndex] + cubeCenterOffset;
					torsoPartIndex++;
				}
			}
			
			foreach (Vector3[] boneGroup in mouthBonePositions) {
				torsoPartIndex = 0;
				foreach (Vector3 vect in boneGroup) {
					boneGroup[torsoPartIndex] = boneGroup[torsoPartIndex] + cubeCenterOffset;
					torsoPartIndex++;
				}
			}
			
			torsoPartIndex = 0;
			foreach (Vector3 vect in jointPositions) {
				jointPositions[torsoPartIndex] = jointPositions[torsoPartIndex] + cubeCenterOffset;
				torsoPartIndex++;
			}
			
			positionBehindTorso = positionBehindTorso + cubeCenterOffset;
		}

		torsoPartIndex = 0;
		// This relies on limbIndicesPerVertex being aligned with baseMesh.vertices, which holds as
		// long as every vertex added went through AddNLimbIndices.
		foreach (QuadMeshVertex vert in baseMesh.vertices) {
			if (lowestVertexPosition == null || vert.position.y < lowestVertexPosition.y) {
				lowestVertexPosition = vert.position;
			}
			// The stored values are boxed ints, so the comparison uses object.Equals rather than
			// ==.
			if (!object.Equals(limbIndicesPerVertex[torsoPartIndex], -1)) {
				if (lowestLimbVertexPosition == null || vert.position.y < lowestLimbVertexPosition.y) {
					lowestLimbVertexPosition = vert.position;
				}
			}
			torsoPartIndex++;
		}
		positionBehindTorso = faceToExtrudeFrom.CalculateCenter();
		lastFace = faceToExtrudeFrom;
	}
	
	/// <summary>
	/// Dispatches on the exact runtime type, so subclasses of these definitions match no branch.
	/// The location is pushed even when nothing was built, for example a limb on a Top face.
	/// </summary>
	public virtual void ProcessChildOnFace (object child, QuadMeshFace face, QuadMesh mesh, AnimalLocation location, bool flipX, float displacement) {
		System.Type classOfChild = child.GetType();
		if (classOfChild == typeof(LimbDefinition)) {
			if (location.directions[0] == TorsoPartSide.Side) {
				BuildLimbFromFace(child as LimbDefinition, face, flipX);
				// After the mirrored limb of a pair is merged, parts placed on the previous torso
				// part are moved to follow their source faces' current centers.
				if (flipX) RepositionBodyPartsForPreviousTorsoPart();
			}
		} else if (classOfChild == typeof(MouthDefinition)) {
			AddMouthToFace(child as MouthDefinition, face);
		} else if (classOfChild == typeof(EarDefinition)) {
			if (location.directions[0] == TorsoPartSide.Side) {
				AddEarToFace(child as EarDefinition, face, flipX, displacement);
			}
		} else if (classOfChild == typeof(EyeDefinition)) {
			if (location.directions[0] == TorsoPartSide.Side) {
				AddEyeToFace(child as EyeDefinition, face, flipX, new Vector3(0, displacement, 0));
			} else if (location.directions[0] == TorsoPartSide.Top) {
				// An eye on a top face always becomes a pair: one plain at +offset and one
				// mirrored at -offset.
				AddEyeToFace(child as EyeDefinition, face, false, new Vector3(horizontalDistanceMirroredBodyPartsOnTop, displacement, 0));
				AddEyeToFace(child as EyeDefinition, face, true, new Vector3(-horizontalDistanceMirroredBodyPartsOnTop, displacement, 0));
			}
		}
		
		if (location != null) {
			UnityScript.Lang.Array locationList = locationsOfBodyParts[classOfChild] as UnityScript.Lang.Array;
			locationList.Push(location);
		}
	}
	
	public virtual void BuildLimbFromFace (LimbDefinition limb, QuadMeshFace sourceFace, bool flipX) {
		int indexOfFace = organismObjectFileImporter.ImportIndexOfFaceToAttachForBodyPartShape(limb.shapeName);
		// A cheaterFaceToAttach value other than -1 overrides the attach face read for the shape.
		if (cheaterFaceToAttach != -1) indexOfFace = cheaterFaceToAttach;
		AnimalObjectBuilder.RemoveSkewOfFace(sourceFace);
		
		// Find index of legFace
		int index = -1;
		int i = 0;
		// Faces are matched by reference. sourceFace must be one of baseMesh.faces, or index stays
		// -1 and the lookup below fails.
		foreach (QuadMeshFace face in baseMesh.faces) {
			if (face == sourceFace) {
				index = i;
				break;
			}
			i++;
		}
		
		// Build leg mesh
		QuadMesh legMesh = organismObjectFileImporter.GetMeshFromObjFileWithTitle(limb.shapeName);
		
		// scale
		if (youngVersion) {
			legMesh.Scale(new Vector3(sizeFactorWhenYoung, sizeFactorWhenYoung, sizeFactorWhenYoung));
		}
		
		// mirror if needed
		if (flipX) {
			legMesh.MirrorOnXAxis();
		}
		
		// position to have an exact fit when connected to the source face
		Vector3 sourceFaceCenter = baseMesh.faces[index].CalculateCenter();
		
		// Moves the limb so that the center of its attach face lands on the source face's center
		// before the merge.
		Vector3 legMeshMovement = sourceFaceCenter - legMesh.faces[indexOfFace].CalculateCenter();
		legMesh.Move(legMeshMovement);

		baseMesh = AnimalObjectBuilder.MergeQuadMeshesAtFaces(baseMesh, legMesh, index, indexOfFace);
		
		// create thin elongated box surrounding leg, just for purposes of hiding
		QuadMesh boundaryBox = QuadMesh.CreateCube(new Vector3(1, 1, 1));
		
		// The box is scaled by half the limb's box size and centered on the limb. It is only
		// stored as a LimbDefinition submesh and is not merged.
		Vector3 legBoundingBoxSize = legMesh.CalculateBoxSize() * 0.5f;
		boundaryBox.Scale(legBoundingBoxSize);
		boundaryBox.Move(legMesh.CalculateCenter());
		UnityScript.Lang.Array limbSubMeshes = subMeshes[typeof(LimbDefinition)] as UnityScript.Lang.Array;
		limbSubMeshes.Push(boundaryBox);
		
		// determine bone positions, on the basis of limb face positioning
		Vector3[] extraLimbBonePositions = organismObjectFileImporter.ImportBonePositionsForBodyPartShape(limb.shapeName);
		// Bone data is recorded only for shapes that have bone positions; those positions get the
		// same translation as the mesh.
		if (extraLimbBonePositions != null) {
			List<Vector3> extraBonePositions = new List<Vector3>();
			foreach (Vector3 bonePosition in extraLimbBonePositions) {
				extraBonePositions.Add(bonePosition + legMeshMovement);
			}
			limbBoneNames.Add(organismObjectFileImporter.ImportBoneNamesForBodyPartShape(limb.shapeName));
			limbBonePositions.Add(extraBonePositions.ToArray());

			limbBoneVertexWeights.Add(organismObjectFileImporter.ImportBoneWeightsForBodyPartShape(limb.shapeName));
			limbChildBoneIndices.Add(organismObjectFileImporter.ImportChildBoneIndicesForBodyPartShape(limb.shapeName));
			limbBoneRotations.Add(AnimalObjectBuilder.CalculateBoneRotationForFace(sourceFace, true));
			limbBoneRotationNormals.Add(sourceFace.CalculateNormal());
		}
		
		// Adds the limb's vertex count minus the four vertices of its attach face. They get the
		// index of the last limb with bone data, so a shape without bones gets the previous limb's
		// index, or -1 if there is none yet.
		AddNLimbIndices(legMesh.vertices.Length - 4, limbBonePositions.Count - 1);
	}
	
	public virtual void AddMouthToFace (MouthDefinition mouth, QuadMeshFace face) {
		// Build mouth mesh
		Vector3 mouthScaleVector = Vector3.zero;
		if (youngVersion) {
			mouthScaleVector = new Vector3(sizeFactorWhenYoung, sizeFactorWhenYoung, sizeFactorWhenYoung);
		}
		
		int extraStickOutDistance = 0;
		Vector3 transMoveMouth = AddBodyPartToFace(mouth, face, true, false, extraStickOutDistance, Vector3.zero, false, mouthScaleVector);
		
		// Determine bone positions
		List<Vector3> mouthBonePositionsList = new List<Vector3>();
		// The mouth shape must provide bone positions, since Length is read without a null check.
		// Young scaling writes into the imported array before each position is rotated to the face
		// and offset by the mouth's center.
		Vector3[] mouthBonesCorrectedArray = organismObjectFileImporter.ImportBonePositionsForBodyPartShape(mouth.shapeName);
		for (int i = 0; i < mouthBonesCorrectedArray.Length; i++) {
			if (youngVersion) mouthBonesCorrectedArray[i] = sizeFactorWhenYoung * mouthBonesCorrectedArray[i];
			mouthBonePositionsList.Add(transMoveMouth + AnimalObjectBuilder.RotatePositionToMatchDirectionOfFace(mouthBonesCorrectedArray[i], face));
		}
		mouthBoneNames.Add(organismObjectFileImporter.ImportBoneNamesForBodyPartShape(mouth.shapeName));
		mouthBonePositions.Add(mouthBonePositionsList.ToArray());
		mouthBoneVertexWeights.Add(organismObjectFileImporter.ImportBoneWeightsForBodyPartShape(mouth.shapeName));
		mouthChildBoneIndices.Add(organismObjectFileImporter.ImportChildBoneIndicesForBodyPartShape(mouth.shapeName));
		mouthBoneRotations.Add(AnimalObjectBuilder.CalculateBoneRotationForFace(face, true));
		mouthBoneRotationNormals.Add(face.CalculateNormal());
	}
	
	public virtual void AddEarToFace (EarDefinition ear, QuadMeshFace face, bool flipX, float verticalCorrection) {
		// Same zero means no scale rule as for mouths; ears keep rotation and the upright flip.
		Vector3 earScaleVector = Vector3.zero;
	  if (youngVersion) {
			earScaleVector = new Vector3(sizeFactorWhenYoung, sizeFactorWhenYoung, sizeFactorWhenYoung);
		}
		
		int extraStickOutDistance = 0;
		Vector3 transMoveEar = AddBodyPartToFace(ear, face, true, flipX, extraStickOutDistance, new Vector3(0, verticalCorrection, 0), false, earScaleVector);
	}
	
	public virtual void AddEyeToFace (EyeDefinition eye, QuadMeshFace face, bool flipX, Vector3 locationCorrection) {
		Vector3 eyeScaleVector = Vector3.zero;
		if (youngVersion) {
			eyeScaleVector = new Vector3(sizeFactorEyesWhenYoung, sizeFactorEyesWhenYoung, sizeFactorEyesWhenYoung);
		}
		
		int extraStickOutDistance = 0;

		// Eyes skip rotation and the upright flip, and stay at the mesh's own orientation.
		Vector3 transMoveEye = AddBodyPartToFace(eye, face, false, flipX, extraStickOutDistance, locationCorrection, true, eyeScaleVector);

		eyeShapeNames.Add(eye.shapeName);
	}
	
	
	/// <summary>
	/// The steps go in this order: scale, mirror, rotate to the face normal unless noRotation, then
	/// move. The move puts the mesh center at the face center, plus the normal times
	/// stickOutDistance, plus locationCorrection. The returned value is the mesh's final center.
	/// </summary>
	public virtual Vector3 AddBodyPartToFace (BodyPartDefinition bodyPart, QuadMeshFace face, bool keepUpsideUp, bool flipX, int stickOutDistance, Vector3 locationCorrection, bool noRotation, Vector3 scaleVector) {
		// Calculate normal for organs
		Vector3 uNormal = face.CalculateNormal();
		uNormal.Normalize();
		
		// Build mesh of body part
		QuadMesh bodyPartMesh = organismObjectFileImporter.GetMeshFromObjFileWithTitle(bodyPart.shapeName);
		
		// A zero scaleVector means no scaling.
		if (scaleVector != Vector3.zero) {
			bodyPartMesh.Scale(scaleVector);
			if (bodyPartMesh.submeshes != null) {
				foreach (QuadMesh submesh in bodyPartMesh.submeshes) {
					submesh.Scale(scaleVector);
				}
			}
		}
		if (flipX) {
			// Submeshes are mirrored around the main mesh's axis location, so the parts stay
			// together.
			float xAxisLocation = bodyPartMesh.MirrorOnXAxis();
			if (bodyPartMesh.submeshes != null) {
				foreach (QuadMesh submesh in bodyPartMesh.submeshes) {
					submesh.MirrorOnXAxisAroundCenter(xAxisLocation);
				}
			}
		}
		
		Vector3 sourceFaceCenter = face.CalculateCenter();
		if (!noRotation) bodyPartMesh.PivotAroundPointUsingNormal(sourceFaceCenter, uNormal); //undo rotation
		// The stick-out uses the face normal before normalization, so its length scales the
		// distance.
		Vector3 bodyPartMeshMovement = sourceFaceCenter - bodyPartMesh.CalculateCenter() + (face.CalculateNormal() * stickOutDistance) + locationCorrection;
		bodyPartMesh.Move(bodyPartMeshMovement);
		
		if (bodyPartMesh.submeshes != null) {
			foreach (QuadMesh submesh in bodyPartMesh.submeshes) {
				if (!noRotation) submesh.PivotAroundPointUsingNormal(sourceFaceCenter, uNormal); //undo rotation
				submesh.Move(bodyPartMeshMovement);
			}
		}
		
		// flip to to keep mouth facing outwards
		if (keepUpsideUp && uNormal.z < -0.5f && uNormal.x == 0) {
			Vector3 anchor = bodyPartMesh.CalculateCenter();
			Quaternion rotation = Quaternion.FromToRotation( Vector3.up, Vector3.left );
			
			foreach(QuadMeshVertex vert in bodyPartMesh.vertices) {
				AnimalObjectBuilder.ApplyDoubleRotationAroundAnchorToVertex(vert, rotation, anchor);
			}
			if (bodyPartMesh.submeshes != null) foreach(QuadMesh submesh in bodyPartMesh.submeshes) {
				foreach(QuadMeshVertex vert in submesh.vertices) {
					AnimalObjectBuilder.ApplyDoubleRotationAroundAnchorToVertex(vert, rotation, anchor);
				}
			}
		}
		
		// Requires bodyPart's class to be among availableBodyParts.
		UnityScript.Lang.Array subMeshArray = subMeshes[bodyPart.GetType()] as UnityScript.Lang.Array;
		subMeshArray.Push(bodyPartMesh);
		
		allMeshes.Add(bodyPartMesh);
		bodyPartsCurrentTorsoPart.Add(bodyPartMesh);
		sourceFacesForBodyPartsOnCurrentTorsoPart.Add(face);
		// The center recorded here is later compared with the face's moved center in
		// RepositionBodyPartsForPreviousTorsoPart.
		sourceFaceCentersForBodyPartsOnCurrentTorsoPart.Add(sourceFaceCenter);
		return bodyPartMesh.CalculateCenter();
	}
	
	/// <summary>
	/// The current lists are handed over by reference, not copied, and fresh ones are created; Run
	/// calls this before each torso part's children are processed.
	/// </summary>
	public virtual void ClearLastAddedBodyParts () {
		bodyPartsPreviousTorsoPart = bodyPartsCurrentTorsoPart;
		sourceFacesForBodyPartsOnPreviousTorsoPart = sourceFacesForBodyPartsOnCurrentTorsoPart;
		sourceFaceCentersForBodyPartsOnPreviousTorsoPart = sourceFaceCentersForBodyPartsOnCurrentTorsoPart;
		bodyPartsCurrentTorsoPart = new List<QuadMesh>();
		sourceFacesForBodyPartsOnCurrentTorsoPart = new List<QuadMeshFace>();
		sourceFaceCentersForBodyPartsOnCurrentTorsoPart = new List<Vector3>();
	}
	
	/// <summary>
	/// Shifts each mesh, and its submeshes, by its source face's current center minus the center
	/// recorded when the mesh was placed. The three previous-part lists must stay the same length.
	/// </summary>
	public virtual void RepositionBodyPartsForPreviousTorsoPart () {
		int i = 0;
		Vector3 bodyPartMeshMovement;
		foreach (QuadMesh bodyPartMesh in bodyPartsPreviousTorsoPart) {
			bodyPartMeshMovement = sourceFacesForBodyPartsOnPreviousTorsoPart[i].CalculateCenter() - sourceFaceCentersForBodyPartsOnPreviousTorsoPart[i];
			bodyPartMesh.Move(bodyPartMeshMovement);
			if (bodyPartMesh.submeshes != null) foreach (QuadMesh submesh in bodyPartMesh.submeshes) {
				submesh.Move(bodyPartMeshMovement);
			}
			i++;
		}
	}
	
	/// <summary>
	/// Returns the shape's mesh as imported, with no scaling or placement.
	/// </summary>
	public virtual QuadMesh CreateMeshForBodyPart (BodyPartDefinition bodyPart) {
		return organismObjectFileImporter.GetMeshFromObjFileWithTitle(
			bodyPart.shapeName
		);
	}
	
	/// <summary>
	/// Appends n copies of limbIndex; when n is zero or less nothing is added.
	/// </summary>
	public virtual void AddNLimbIndices(int n, int limbIndex) {
		for (int i = 0; i < n; i++) {
			limbIndicesPerVertex.Push(limbIndex);
		}
	}
	
}
