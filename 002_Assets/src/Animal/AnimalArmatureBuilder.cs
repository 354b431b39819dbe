/*
 * Builds a bone hierarchy for a generated animal mesh and fills in per-vertex bone weights for the
 * body mesh and for its mouth, ear and eye child meshes. The constructor takes joint positions and
 * per-limb and per-mouth bone data from an AnimalMeshBuilder. BuildAndAddToGameObject must then be
 * called: it first creates the bones through AddArmatureToGameObject and only then computes
 * weights, because weighting reads the bone list and the per-bone arrays filled while bones are
 * created. Body vertices tagged with a limb take weights imported with that limb, other body
 * vertices are weighted by distance to nearby spine or head bones, and small parts are bound
 * wholly to their nearest bone. For a subdivided mesh, weights are carried over from the coarse
 * quad mesh using the subdivider's record of moved, edge and face points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class AnimalArmatureBuilder
{
	/// <summary>
	/// When set, separate meshes such as mouths first try weights interpolated from the imported
	/// per-vertex tables; the main body mesh never takes that path.
	/// </summary>
	public bool useNewImportedBoneWeightSystem = true;
	/// <summary>
	/// Distance from a spine or head bone beyond which it has no influence in distance-based
	/// weighting; also pushed as the size of the root and of each spine bone.
	/// </summary>
	public float spineBoneSize = 2.5f;
	/// <summary>
	/// Width of the band inside spineBoneSize over which influence falls from 1 to 0; with the
	/// defaults 2.5 and 1, full influence ends at distance 1.5.
	/// </summary>
	public float spineBoneEdgeSoftness = 1f;
	/// <summary>
	/// Number of nearest quad vertices (1 to 4) averaged when interpolating a weight; it is
	/// compared with ==, so any other value yields a weight of 0.
	/// </summary>
	public float numberOfVerticesUsedForWeightInterpolation = 1f;
	public AnimalDefinition definition;
	public GameObject gameObject;
	/// <summary>
	/// Not set by the constructor; while null, a mesh whose vertex count differs from its quad mesh
	/// gets no generated weights.
	/// </summary>
	public CatmullClarkSubdivider subdivider;
	/// <summary>
	/// World positions of the spine bones, one per torso part, indexed like definition.torso.
	/// </summary>
	public Vector3[] spineBonePositions;
	/// <summary>
	/// Per-limb bone data, one entry per limb, each array holding one item per bone of that limb;
	/// AddLimbBone reads these lists from the end.
	/// </summary>
	public List<string[]> limbBoneNames = new List<string[]>();
	public List<Vector3[]> limbBonePositions = new List<Vector3[]>();
	public List<Quaternion> limbBoneRotations = new List<Quaternion>();
	public List<Vector3> limbBoneRotationNormals = new List<Vector3>();
	public List<Hashtable[]> limbBoneVertexWeights = new List<Hashtable[]>();
	public List<int[]> limbChildBoneIndices = new List<int[]>();
	/// <summary>
	/// Per-mouth bone data; the constructor reverses these lists so mouthIndex can index them
	/// directly.
	/// </summary>
	public List<string[]> mouthBoneNames = new List<string[]>();
	public List<Vector3[]> mouthBonePositions = new List<Vector3[]>();
	public List<Quaternion> mouthBoneRotations = new List<Quaternion>();
	public List<Vector3> mouthBoneRotationNormals = new List<Vector3>();
	public List<Hashtable[]> mouthBoneVertexWeights = new List<Hashtable[]>();
	public List<int[]> mouthChildBoneIndices = new List<int[]>();
	public Mesh baseMesh;
	public QuadMesh baseQuadMesh;
	public Hashtable bodyPartQuadMeshes;
	/// <summary>
	/// Bone transforms in creation order; a bone's position in this array is the index stored in
	/// every BoneWeight.
	/// </summary>
	public Transform[] bones;
	/// <summary>
	/// bonesAsArray, bindPoses, boneSizesAsArray, boneEdgeSoftnessAsArray, boneWeightsAsArray and
	/// childBoneIndicesAsArray grow together, one entry per created bone, so a single index
	/// addresses the same bone in all of them.
	/// </summary>
	public Array bonesAsArray = new Array();
	public Array boneWeightsAsArray = new Array();
	public Array childBoneIndicesAsArray = new Array();
	/// <summary>
	/// Every limb or mouth bone name plus side letter recorded so far, in order; AddNewBoneName
	/// counts repeats in it.
	/// </summary>
	public Array boneNamesWithoutIndex = new Array();
	/// <summary>
	/// Keyed by side letter: the body part name last attached on that side; a different name starts
	/// a new group.
	/// </summary>
	public Hashtable lastBodyPartNamePerSide = new Hashtable();
	/// <summary>
	/// Keyed by part and side, such as "limb.L": the current group index for that pair.
	/// </summary>
	public Hashtable lastBodyPartGroupIndexPerSide = new Hashtable();
	/// <summary>
	/// Limb number for each body quad-mesh vertex, or -1 for a vertex that belongs to no limb.
	/// </summary>
	public Array limbIndicesPerVertex = new Array();
	public float[] boneSizes;
	public Array boneSizesAsArray = new Array();
	public float[] boneEdgeSoftness;
	public Array boneEdgeSoftnessAsArray = new Array();
	/// <summary>
	/// Rotation and rotation normal of the owning limb or mouth, keyed by the bone's path below the
	/// animal object.
	/// </summary>
	public Hashtable rotationsPerBonePath = new Hashtable();
	public Hashtable rotationNormalsPerBonePath = new Hashtable();
	public Array bindPoses = new Array();
	/// <summary>
	/// Running counts of limbs and mouths attached so far; AddArmatureToGameObject resets them
	/// before walking the torso.
	/// </summary>
	public int limbIndex;
	public int mouthIndex;

	public AnimalArmatureBuilder(AnimalDefinition definition, GameObject gameObject, AnimalMeshBuilder animalMeshBuilder)
	{
		this.definition = definition;
		this.gameObject = gameObject;
		// Joint 0 is skipped, so spineBonePositions[i] holds joint i + 1; four joints give three
		// spine positions.
		if (animalMeshBuilder.jointPositions != null)
		{
			spineBonePositions = new Vector3[animalMeshBuilder.jointPositions.Length - 1];
			int jointIndex = 0;
			foreach (Vector3 jointPosition in animalMeshBuilder.jointPositions)
			{
				if (jointIndex > 0)
				{
					spineBonePositions[jointIndex - 1] = jointPosition;
				}
				jointIndex++;
			}
		}
		baseQuadMesh = animalMeshBuilder.baseMesh;
		bodyPartQuadMeshes = animalMeshBuilder.subMeshes;
		limbIndicesPerVertex = animalMeshBuilder.limbIndicesPerVertex;
		limbBoneNames = animalMeshBuilder.limbBoneNames;
		mouthBoneNames = animalMeshBuilder.mouthBoneNames;
		// Mouth lists are reversed here while limb lists are read from the end in AddLimbBone;
		// either way, entries line up with counters that grow as the torso is walked from its last
		// part to its first.
		mouthBoneNames.Reverse();
		limbBonePositions = animalMeshBuilder.limbBonePositions;
		limbBoneRotations = animalMeshBuilder.limbBoneRotations;
		limbBoneRotationNormals = animalMeshBuilder.limbBoneRotationNormals;
		mouthBonePositions = animalMeshBuilder.mouthBonePositions;
		mouthBoneRotations = animalMeshBuilder.mouthBoneRotations;
		mouthBoneRotationNormals = animalMeshBuilder.mouthBoneRotationNormals;
		mouthBonePositions.Reverse();
		mouthBoneRotations.Reverse();
		mouthBoneRotationNormals.Reverse();
		limbBoneVertexWeights = animalMeshBuilder.limbBoneVertexWeights;
		mouthBoneVertexWeights = animalMeshBuilder.mouthBoneVertexWeights;
		mouthBoneVertexWeights.Reverse();
		limbChildBoneIndices = animalMeshBuilder.limbChildBoneIndices;
		mouthChildBoneIndices = animalMeshBuilder.mouthChildBoneIndices;
		mouthChildBoneIndices.Reverse();
		// baseMesh stays null when the animal object has no SkinnedMeshRenderer.
		if (gameObject.GetComponent<SkinnedMeshRenderer>() != null)
		{
			baseMesh = gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		}
	}

	public virtual void BuildAndAddToGameObject()
	{
		// Bones must exist first: weighting looks up bone indices, bone positions and
		// boneWeightsAsArray, all filled while the armature is built.
		AddArmatureToGameObject();
		SetBoneWeightsForMesh(baseMesh, baseQuadMesh, true);
		// Mouth quad meshes are stored under the MouthDefinition type and coerced to a UnityScript
		// Array; the n-th child named "Mouth" is paired with the n-th entry.
		object mouthQuadMeshesObject = bodyPartQuadMeshes[typeof(MouthDefinition)];
		if (!(mouthQuadMeshesObject is Array))
		{
			mouthQuadMeshesObject = RuntimeServices.Coerce(mouthQuadMeshesObject, typeof(Array));
		}
		Array mouthQuadMeshes = (Array)mouthQuadMeshesObject;
		int mouthCount = 0;
		foreach (Transform child in gameObject.transform)
		{
			if (child.gameObject.name == "Mouth")
			{
				Mesh mouthMesh = child.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;
				QuadMesh mouthQuadMesh = mouthQuadMeshes[mouthCount] as QuadMesh;
				SetBoneWeightsForMesh(mouthMesh, mouthQuadMesh, false);
				// Each part under the mouth is bound to one bone: the bone nearest the mouth's
				// bounds centre plus that bone's child offset for the part's position among the
				// children. Root, spine and limb bones push empty offset arrays, so when one of
				// them is nearest the parts are not weighted here.
				int closestBoneIndex = FindIndexOfClosestBone(mouthMesh.bounds.center, bones);
				int[] childBoneIndices = childBoneIndicesAsArray[closestBoneIndex] as int[];
				if (childBoneIndices.Length > 0)
				{
					int childIndex = 0;
					foreach (Transform mouthPart in child)
					{
						LinkWholeMeshToBoneWithIndex(mouthPart.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh, closestBoneIndex + childBoneIndices[childIndex]);
						childIndex++;
					}
				}
				mouthCount++;
			}
			else if (child.gameObject.name == "Ear")
			{
				// An ear is bound entirely to the single bone nearest its bounds centre.
				Mesh earMesh = child.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;
				LinkWholeMeshToBoneWithIndex(earMesh, FindIndexOfClosestBone(earMesh.bounds.center, bones));
			}
			else if (child.gameObject.name == "Eye")
			{
				Mesh eyeMesh = child.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh;
				// The eye and every part under it share the bone nearest the eye's own bounds
				// centre, so they move as one.
				int eyeBoneIndex = FindIndexOfClosestBone(eyeMesh.bounds.center, bones);
				LinkWholeMeshToBoneWithIndex(eyeMesh, eyeBoneIndex);
				foreach (Transform eyePart in child)
				{
					LinkWholeMeshToBoneWithIndex(eyePart.gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh, eyeBoneIndex);
				}
			}
		}
	}

	public virtual void AddArmatureToGameObject()
	{
		// The root bone sits at the world origin with a placeholder weight table and no child
		// offsets; CreateBoneWeightForVertex gives it a huge distance so distance weighting never
		// picks it.
		Transform rootBone = AddBoneToArmature(Vector3.zero, "RootBone:0:N:0", gameObject.transform);
		boneSizesAsArray.Push(spineBoneSize);
		boneEdgeSoftnessAsArray.Push(spineBoneEdgeSoftness);
		boneWeightsAsArray.Push(new Hashtable[] { new Hashtable() });
		childBoneIndicesAsArray.Push(new int[0]);
		int lastTorsoPartWithLegs = FindIndexOfLastTorsoPartWithLegs(definition);
		string boneName = null;
		int spineIndex = 0;
		int torsoIndex = 0;
		int rightLimbGroupIndex = 0;
		int handledLimbGroupIndex = 0;
		limbIndex = 0;
		mouthIndex = 0;
		Transform spineBone = rootBone;
		TorsoPartDefinition torsoPart = null;
		// Torso parts are walked from last to first, each adding a spine bone parented to the one
		// before, so the chain runs from the last torso part toward the first and spine bone
		// indices rise in that order.
		for (int step = 0; step < definition.torso.Length; step++)
		{
			torsoIndex = definition.torso.Length - step - 1;
			torsoPart = definition.torso[torsoIndex];
			// The placeholder name is replaced below, once the part's limbs have updated the
			// right-side limb group index.
			spineBone = AddBoneToArmature(spineBonePositions[torsoIndex], "temporaryBoneName", spineBone);
			boneSizesAsArray.Push(spineBoneSize);
			boneEdgeSoftnessAsArray.Push(spineBoneEdgeSoftness);
			boneWeightsAsArray.Push(new Hashtable[] { new Hashtable() });
			childBoneIndicesAsArray.Push(new int[0]);
			// Sides are handled in the order back, side, top, front; limbIndex and mouthIndex grow
			// in that order, which decides each limb's and mouth's data index. An empty side
			// clears that side's last part name, so the next part attached there starts a new
			// group.
			if (torsoPart.children.ContainsKey(TorsoPartSide.Back)) AddBoneForTorsoPartSide(torsoPart, TorsoPartSide.Back, spineBone, false); else lastBodyPartNamePerSide[TorsoPartSideToLetter(TorsoPartSide.Back, 0)] = string.Empty;
			if (torsoPart.children.ContainsKey(TorsoPartSide.Side)) AddBoneForTorsoPartSide(torsoPart, TorsoPartSide.Side, spineBone, true); else
			{
				lastBodyPartNamePerSide[TorsoPartSideToLetter(TorsoPartSide.Side, 0)] = string.Empty;
				lastBodyPartNamePerSide[TorsoPartSideToLetter(TorsoPartSide.Side, 1)] = string.Empty;
			}
			if (torsoPart.children.ContainsKey(TorsoPartSide.Top)) AddBoneForTorsoPartSide(torsoPart, TorsoPartSide.Top, spineBone, false); else lastBodyPartNamePerSide[TorsoPartSideToLetter(TorsoPartSide.Top, 0)] = string.Empty;
			if (torsoPart.children.ContainsKey(TorsoPartSide.Front)) AddBoneForTorsoPartSide(torsoPart, TorsoPartSide.Front, spineBone, false); else lastBodyPartNamePerSide[TorsoPartSideToLetter(TorsoPartSide.Front, 0)] = string.Empty;
			if (lastBodyPartGroupIndexPerSide["limb.R"] == null) rightLimbGroupIndex = 0; else rightLimbGroupIndex = RuntimeServices.UnboxInt32(lastBodyPartGroupIndexPerSide["limb.R"]);
			// With five torso parts whose first legged part is index 1, the last-legs step is 3:
			// steps 0 to 3 (parts 4 to 1) become SpineBone:3 down to SpineBone:0, and step 4 (part
			// 0) becomes HeadBone:0.
			if (step > lastTorsoPartWithLegs) boneName = "HeadBone:" + torsoIndex; else
			{
				spineIndex = torsoIndex - (definition.torso.Length - 1 - lastTorsoPartWithLegs);
				boneName = "SpineBone:" + spineIndex;
			}
			// Group 0 keeps ":M:"; the first part at right-limb group 1 gets ":B:" and raises the
			// counter to 1, so later parts in group 1 get ":M:". The counter grows by the group
			// index, so after a ":B:" at group 2 it becomes 3.
			if (rightLimbGroupIndex != handledLimbGroupIndex)
			{
				boneName = boneName + ":B:";
				handledLimbGroupIndex += rightLimbGroupIndex;
			}
			else boneName = boneName + ":M:";
			spineBone.gameObject.name = boneName + rightLimbGroupIndex;
		}
		// The growing UnityScript arrays are turned into typed arrays that SkinnedMeshRenderer and
		// the weighting code index by bone number.
		bones = bonesAsArray.ToBuiltin(typeof(Transform)) as Transform[];
		boneSizes = boneSizesAsArray.ToBuiltin(typeof(float)) as float[];
		boneEdgeSoftness = boneEdgeSoftnessAsArray.ToBuiltin(typeof(float)) as float[];
		Matrix4x4[] bindPoseMatrices = bindPoses.ToBuiltin(typeof(Matrix4x4)) as Matrix4x4[];
		SkinnedMeshRenderer skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderer.bones = bones;
		skinnedMeshRenderer.sharedMesh.bindposes = bindPoseMatrices;
		// Every child and grandchild renderer with a mesh gets the same bones and bind poses, so
		// bone indices in every mesh's weights refer to one shared list.
		foreach (Transform child in gameObject.transform)
		{
			skinnedMeshRenderer = child.gameObject.GetComponent<SkinnedMeshRenderer>();
			if (skinnedMeshRenderer != null && skinnedMeshRenderer.sharedMesh != null)
			{
				skinnedMeshRenderer.bones = bones;
				skinnedMeshRenderer.sharedMesh.bindposes = bindPoseMatrices;
			}
			foreach (Transform grandChild in child)
			{
				skinnedMeshRenderer = grandChild.gameObject.GetComponent<SkinnedMeshRenderer>();
				if (skinnedMeshRenderer != null && skinnedMeshRenderer.sharedMesh != null)
				{
					skinnedMeshRenderer.bones = bones;
					skinnedMeshRenderer.sharedMesh.bindposes = bindPoseMatrices;
				}
			}
		}
	}

	public virtual void AddBoneForTorsoPartSide(TorsoPartDefinition torsoPart, TorsoPartSide torsoPartSide, Transform parent, bool twice)
	{
		string sideLetter = null;
		// Only LimbDefinition and MouthDefinition children add bones; any other child type adds
		// nothing.
		Type childType = torsoPart.children[torsoPartSide].GetType();
		if (childType == typeof(LimbDefinition))
		{
			sideLetter = TorsoPartSideToLetter(torsoPartSide, 0);
			AddLimbBone(limbIndex, sideLetter, parent);
			limbIndex++;
			// twice is true only for the Side side, which adds an L copy and then an R copy with
			// consecutive indices from the same counter.
			if (twice)
			{
				sideLetter = TorsoPartSideToLetter(torsoPartSide, 1);
				AddLimbBone(limbIndex, sideLetter, parent);
				limbIndex++;
			}
		}
		else if (childType == typeof(MouthDefinition))
		{
			sideLetter = TorsoPartSideToLetter(torsoPartSide, 0);
			AddMouthBone(mouthIndex, sideLetter, parent);
			mouthIndex++;
			if (twice)
			{
				sideLetter = TorsoPartSideToLetter(torsoPartSide, 1);
				AddMouthBone(mouthIndex, sideLetter, parent);
				mouthIndex++;
			}
		}
	}

	public virtual void AddLimbBone(int limbIndex, string sideLetter, Transform parent)
	{
		// Limb data is read from the end: with four limbs, limbIndex 0 reads entry 3. The bone
		// name keeps the unreversed limbIndex.
		int reversedLimbIndex = limbBonePositions.Count - limbIndex - 1;
		int groupIndex = GetBodyPartGroupIndex("limb", sideLetter);
		Transform bone = parent;
		string bonePath = null;
		string[] boneNames = limbBoneNames[reversedLimbIndex];
		Hashtable[] vertexWeights = limbBoneVertexWeights[reversedLimbIndex];
		Quaternion rotation = limbBoneRotations[reversedLimbIndex];
		Vector3 rotationNormal = limbBoneRotationNormals[reversedLimbIndex];
		Vector3[] bonePositions = limbBonePositions[reversedLimbIndex];
		// Bones form a chain: the first is parented to the spine bone and each later one to the
		// bone before it. Limb bones get size and softness 0, and every bone of the limb is given
		// the same whole-limb weight table array.
		for (int boneIndex = 0; boneIndex < bonePositions.Length; boneIndex++)
		{
			AddNewBoneName(boneNames[boneIndex] + sideLetter);
			bone = AddBoneToArmature(bonePositions[boneIndex], boneNames[boneIndex] + "Bone:" + limbIndex + ":" + sideLetter + ":" + groupIndex, bone);
			bonePath = CalculateTransformPath(bone, gameObject.transform);
			rotationsPerBonePath[bonePath] = rotation;
			rotationNormalsPerBonePath[bonePath] = rotationNormal;
			boneSizesAsArray.Push(0);
			boneEdgeSoftnessAsArray.Push(0);
			boneWeightsAsArray.Push(vertexWeights);
			childBoneIndicesAsArray.Push(new int[0]);
		}
	}

	public virtual void AddMouthBone(object mouthIndex, string sideLetter, Transform parent)
	{
		int groupIndex = GetBodyPartGroupIndex("mouth", sideLetter);
		// mouthIndex arrives boxed; its unboxed value indexes the data, and the boxed value is
		// what is concatenated into the bone name.
		int index = RuntimeServices.UnboxInt32(mouthIndex);
		Transform bone = parent;
		string bonePath = null;
		string[] boneNames = mouthBoneNames[index];
		Hashtable[] vertexWeights = mouthBoneVertexWeights[index];
		int[] childBoneIndices = mouthChildBoneIndices[index];
		Quaternion rotation = mouthBoneRotations[index];
		Vector3 rotationNormal = mouthBoneRotationNormals[index];
		Vector3[] bonePositions = mouthBonePositions[index];
		for (int boneIndex = 0; boneIndex < bonePositions.Length; boneIndex++)
		{
			AddNewBoneName(boneNames[boneIndex] + sideLetter);
			bone = AddBoneToArmature(bonePositions[boneIndex], boneNames[boneIndex] + "Bone:" + mouthIndex + ":" + sideLetter + ":" + groupIndex, bone);
			bonePath = CalculateTransformPath(bone, gameObject.transform);
			rotationsPerBonePath[bonePath] = rotation;
			rotationNormalsPerBonePath[bonePath] = rotationNormal;
			boneSizesAsArray.Push(0);
			boneEdgeSoftnessAsArray.Push(0);
			// A missing weight table or offset list is replaced by a placeholder, so each per-bone
			// array still gains exactly one entry per bone.
			if (vertexWeights != null) boneWeightsAsArray.Push(vertexWeights); else boneWeightsAsArray.Push(new Hashtable[] { new Hashtable() });
			if (childBoneIndices != null) childBoneIndicesAsArray.Push(childBoneIndices); else childBoneIndicesAsArray.Push(new int[0]);
		}
	}

	public virtual Transform AddBoneToArmature(Vector3 position, string name, Transform parent)
	{
		// position is a world position; SetParent with worldPositionStays keeps it under the new
		// parent.
		Transform bone = new GameObject(name).transform;
		bone.position = position;
		bone.SetParent(parent, true);
		bonesAsArray.Push(bone);
		// The bind pose maps from the animal object's local space into this bone's local space as
		// it stands at creation, and is pushed at the same index as the bone.
		bindPoses.Push(bone.worldToLocalMatrix * gameObject.transform.localToWorldMatrix);
		return bone;
	}

	public virtual int AddNewBoneName(string name)
	{
		// Returns how many identical names were recorded before: after A, B, A, adding A returns
		// 2.
		int sameNameCount = 0;
		foreach (object existingName in boneNamesWithoutIndex)
		{
			if (name == (string)existingName) sameNameCount++;
		}
		boneNamesWithoutIndex.Push(name);
		return sameNameCount;
	}

	public virtual void SetBoneWeightsForMesh(Mesh mesh, QuadMesh quadMesh, bool isMainMesh)
	{
		BoneWeight[] boneWeights = null;
		bool weightsAssigned = false;
		// The imported path is tried only for non-main meshes that have a quad mesh; if it returns
		// null, the generated path below runs instead.
		if (useNewImportedBoneWeightSystem && quadMesh != null && !isMainMesh)
		{
			boneWeights = GetImportedBoneWeightsForMesh(mesh, quadMesh);
			if (boneWeights != null)
			{
				mesh.boneWeights = boneWeights;
				weightsAssigned = true;
			}
		}
		if (!weightsAssigned)
		{
			boneWeights = GenerateBoneWeightsForMesh(quadMesh);
			// Generated weights are per quad-mesh vertex, so they fit the mesh only when vertex
			// counts match; otherwise they are carried over to the subdivided mesh when a
			// subdivider is set, and left unassigned when it is not.
			if (mesh.vertices.Length == quadMesh.vertices.Length) mesh.boneWeights = boneWeights; else if (subdivider != null) mesh.boneWeights = RecalculateBoneWeightsForSubdividedMesh(quadMesh, subdivider, mesh, boneWeights);
		}
	}

	public virtual BoneWeight[] GenerateBoneWeightsForMesh(QuadMesh quadMesh)
	{
		// Reads limbIndicesPerVertex by quad vertex index, so that list must cover every vertex of
		// quadMesh.
		BoneWeight[] boneWeights = new BoneWeight[quadMesh.vertices.Length];
		int previousLimbIndex = -1;
		int firstVertexIndexOfLimb = -1;
		QuadMeshVertex[] vertices = quadMesh.vertices;
		for (int vertexIndex = 0; vertexIndex < vertices.Length; vertexIndex++)
		{
			int vertexLimbIndex = RuntimeServices.UnboxInt32(limbIndicesPerVertex[vertexIndex]);
			if (vertexLimbIndex != -1)
			{
				// A run starts when a vertex's limb differs from that of the previous limb vertex;
				// offsets into the limb's tables count from the run's start, so if vertices 10 to
				// 19 belong to limb 2, vertex 13 reads entry 3.
				if (previousLimbIndex != vertexLimbIndex) firstVertexIndexOfLimb = vertexIndex;
				boneWeights[vertexIndex] = ImportBoneWeightForLimbVertex(vertexLimbIndex, vertexIndex, firstVertexIndexOfLimb);
				previousLimbIndex = vertexLimbIndex;
			}
			else
			{
				// Vertices outside any limb are weighted by distance to spine and head bones.
				boneWeights[vertexIndex] = CreateBoneWeightForVertex(vertices[vertexIndex].position);
			}
		}
		return boneWeights;
	}

	public virtual BoneWeight[] GetImportedBoneWeightsForMesh(Mesh mesh, QuadMesh quadMesh)
	{
		BoneWeight[] boneWeights = new BoneWeight[mesh.vertices.Length];
		// Weights blend between the bone nearest the mesh's bounds centre and the next bone index,
		// using that bone's second weight table. A per-vertex value of 0.3 gives 0.7 to the
		// nearest bone and 0.3 to the next.
		int closestBoneIndex = FindIndexOfClosestBone(mesh.bounds.center, bones);
		Hashtable[] weightsPerBone = boneWeightsAsArray[closestBoneIndex] as Hashtable[];
		if (weightsPerBone != null && weightsPerBone.Length > 1)
		{
			int vertexIndex = 0;
			foreach (Vector3 vertexPosition in mesh.vertices)
			{
				float weight = InterpolateBoneWeightsOfClosestVerticesToFloat(vertexPosition, quadMesh.vertices, weightsPerBone[1]);
				BoneWeight boneWeight = default(BoneWeight);
				boneWeight.boneIndex0 = closestBoneIndex;
				boneWeight.boneIndex1 = closestBoneIndex + 1;
				boneWeight.weight0 = 1 - weight;
				boneWeight.weight1 = weight;
				boneWeights[vertexIndex] = boneWeight;
				vertexIndex++;
			}
			return boneWeights;
		}
		// null tells SetBoneWeightsForMesh to fall back to generated weights; this happens when
		// the nearest bone has fewer than two weight tables.
		return null;
	}

	public virtual BoneWeight ImportBoneWeightForLimbVertex(int limbIndex, int vertexIndex, int lowestVertexIndexForCurrentLimb)
	{
		Vector3[] bonePositions = limbBonePositions[limbIndex];
		// The limb's first bone is found by matching its recorded position against bone positions;
		// when none matches, bone 0 is used.
		int firstBoneIndex = GetIndexForBoneAtPosition(bonePositions[0]);
		Hashtable[] weightsPerBone = limbBoneVertexWeights[limbIndex];
		float weight0 = 0f;
		float weight1 = 0f;
		float weight2 = 0f;
		float totalWeight, normalizeFactor;
		// Up to three per-bone weights are read and scaled to sum to 1: 0.5, 1.0 and 0.5 become
		// 0.25, 0.5 and 0.25. Without tables all three stay 0.
		if (weightsPerBone != null)
		{
			weight0 = GetVertexWeightForBone(weightsPerBone, 0, vertexIndex - lowestVertexIndexForCurrentLimb);
			weight1 = GetVertexWeightForBone(weightsPerBone, 1, vertexIndex - lowestVertexIndexForCurrentLimb);
			weight2 = GetVertexWeightForBone(weightsPerBone, 2, vertexIndex - lowestVertexIndexForCurrentLimb);
			totalWeight = weight0 + weight1 + weight2;
			normalizeFactor = 1f / totalWeight;
			weight0 *= normalizeFactor;
			weight1 *= normalizeFactor;
			weight2 *= normalizeFactor;
		}
		BoneWeight boneWeight = default(BoneWeight);
		boneWeight.boneIndex0 = firstBoneIndex;
		boneWeight.weight0 = weight0;
		boneWeight.boneIndex1 = firstBoneIndex + 1;
		boneWeight.weight1 = weight1;
		// A third bone is set only when the limb has exactly three bones; otherwise only two slots
		// are filled.
		if (bonePositions.Length == 3)
		{
			boneWeight.boneIndex2 = firstBoneIndex + 2;
			boneWeight.weight2 = weight2;
		}
		return ReorderBoneWeight(boneWeight);
	}

	public virtual BoneWeight CreateBoneWeightForVertex(Vector3 position)
	{
		bool useThreeBones = true;
		bool softenEdges = true;
		Array distances = new Array();
		int boneCounter = 0;
		// Only spine and head bones get a real distance; the root (index 0) and every limb or
		// mouth bone get 999999 so they sort last.
		foreach (Transform bone in bones)
		{
			if (boneCounter == 0)
			{
				distances.Push(999999f);
				boneCounter++;
			}
			else
			{
				string namePrefix = bone.gameObject.name.Substring(0, 5);
				if (namePrefix != "Spine" && namePrefix != "HeadB")
				{
					distances.Push(999999f);
					boneCounter++;
				}
				else
				{
					float distance = Vector3.Distance(position, bone.position);
					distances.Push(distance);
					boneCounter++;
				}
			}
		}
		// The unsorted copy is taken before sorting so positions still match bone indices; each of
		// the two smallest distances is then mapped back to the first index holding that value, so
		// a tie fills both slots.
		float[] unsortedDistances = distances.ToBuiltin(typeof(float)) as float[];
		distances.Sort();
		float closestDistance = RuntimeServices.UnboxSingle(distances[0]);
		float secondClosestDistance = RuntimeServices.UnboxSingle(distances[1]);
		int closestBoneIndex = -1;
		int secondClosestBoneIndex = -1;
		int distanceIndex = 0;
		foreach (float distance in unsortedDistances)
		{
			if (closestBoneIndex == -1 && distance == closestDistance) closestBoneIndex = distanceIndex; else if (secondClosestBoneIndex == -1 && distance == secondClosestDistance) secondClosestBoneIndex = distanceIndex;
			if (closestBoneIndex != -1 && secondClosestBoneIndex != -1)
			{
				break;
			}
			distanceIndex++;
		}
		// A distance beyond the outer size becomes 999999, which drives that bone's share toward
		// 0; between inner and outer size, influence falls linearly, e.g. 2.0 with size 2.5 and
		// softness 1 gives 0.5.
		float closestInnerSize = spineBoneSize - spineBoneEdgeSoftness;
		float closestOuterSize = spineBoneSize;
		float secondClosestInnerSize = spineBoneSize - spineBoneEdgeSoftness;
		float secondClosestOuterSize = spineBoneSize;
		float closestInfluence = 1;
		if (!(closestDistance <= closestOuterSize)) closestDistance = 999999; else if (softenEdges && !(closestDistance <= closestInnerSize)) closestInfluence = CalculateMaximumInfluenceOfBoneForVertexWithDistance(closestBoneIndex, closestDistance);
		float secondClosestInfluence = 1;
		if (!(secondClosestDistance <= secondClosestOuterSize)) secondClosestDistance = 999999; else if (softenEdges && !(secondClosestDistance <= secondClosestInnerSize)) secondClosestInfluence = CalculateMaximumInfluenceOfBoneForVertexWithDistance(secondClosestBoneIndex, secondClosestDistance);
		// The second bone counts only when it is the parent or child of the closest; otherwise it
		// is replaced by the root with the sentinel distance.
		if (closestBoneIndex != -1 && secondClosestBoneIndex != -1 && !TransformsAreCloseFamily(bones[closestBoneIndex], bones[secondClosestBoneIndex]))
		{
			secondClosestBoneIndex = 0;
			secondClosestDistance = 999999;
			secondClosestInfluence = 1;
		}
		BoneWeight boneWeight = default(BoneWeight);
		boneWeight.boneIndex0 = closestBoneIndex;
		// Shares follow distance: d0 = 1 and d1 = 2, both fully inside, give 2/3 and 1/3 with
		// nothing left. With d0 = 2.0 (influence 0.5) and d1 = 2.2 (influence 0.3), the sum is
		// 4.2, so about 0.262 and 0.143, and the remaining 0.595 goes to the closest bone's
		// parent.
		float distanceSum = closestDistance + secondClosestDistance;
		if (useThreeBones)
		{
			boneWeight.boneIndex1 = secondClosestBoneIndex;
			boneWeight.weight0 = closestInfluence * (1 - closestDistance / distanceSum);
			boneWeight.weight1 = secondClosestInfluence * (1 - secondClosestDistance / distanceSum);
			boneWeight.weight2 = 1 - boneWeight.weight0 - boneWeight.weight1;
			boneWeight.boneIndex2 = FindParentBoneIndex(closestBoneIndex);
		}
		else
		{
			boneWeight.weight0 = closestInfluence * 1;
			boneWeight.weight1 = 1 - boneWeight.weight0;
		}
		return ReorderBoneWeight(boneWeight);
	}

	public virtual int FindParentBoneIndex(int childBoneIndex)
	{
		// Linear search for the parent transform; when the parent is not a bone, as for the root
		// whose parent is the animal object, the loop ends with bones.Length.
		Transform parentBone = bones[childBoneIndex].parent;
		int parentIndex = 0;
		foreach (Transform bone in bones)
		{
			if (bone == parentBone)
			{
				break;
			}
			parentIndex++;
		}
		return parentIndex;
	}

	public virtual float CalculateMaximumInfluenceOfBoneForVertexWithDistance(int boneIndex, float distance)
	{
		// Influence is 1 at the inner size and 0 at the outer size: size 2.5, softness 1 and
		// distance 2.0 give 1 - 0.5 / 1 = 0.5.
		float innerSize = boneSizes[boneIndex] - boneEdgeSoftness[boneIndex];
		float outerSize = boneSizes[boneIndex];
		return 1 - ((distance - innerSize) / (outerSize - innerSize));
	}

	public virtual void LinkWholeMeshToBoneWithIndex(Mesh mesh, int index)
	{
		// Every vertex gets one bone at full weight, so the mesh moves rigidly with that bone.
		BoneWeight[] boneWeights = new BoneWeight[mesh.vertices.Length];
		for (int vertexIndex = 0; vertexIndex < boneWeights.Length; vertexIndex++)
		{
			boneWeights[vertexIndex] = default(BoneWeight);
			boneWeights[vertexIndex].boneIndex0 = index;
			boneWeights[vertexIndex].weight0 = 1f;
		}
		mesh.boneWeights = boneWeights;
	}

	public virtual float InterpolateBoneWeightsOfClosestVerticesToFloat(Vector3 position, QuadMeshVertex[] vertices, Hashtable weights)
	{
		// Vertices are sorted by distance, then the four nearest are located in the original array
		// with ==, because weights is keyed by original vertex index; an index that is not found
		// stays 0.
		QuadMeshVertex[] sortedVertices = vertices.OrderBy(vertex => Vector3.Distance(position, vertex.position)).ToArray();
		int closestIndex = 0, secondIndex = 0, thirdIndex = 0, fourthIndex = 0;
		for (int vertexIndex = 0; vertexIndex < vertices.Length; vertexIndex++)
		{
			if (vertices[vertexIndex] == sortedVertices[0]) closestIndex = vertexIndex; else if (vertices[vertexIndex] == sortedVertices[1]) secondIndex = vertexIndex; else if (vertices[vertexIndex] == sortedVertices[2]) thirdIndex = vertexIndex; else if (vertices[vertexIndex] == sortedVertices[3]) fourthIndex = vertexIndex;
		}
		float closestWeight, secondWeight, thirdWeight, fourthWeight;
		if (weights[closestIndex] != null) closestWeight = RuntimeServices.UnboxSingle(weights[closestIndex]); else closestWeight = 0f;
		if (weights[secondIndex] != null) secondWeight = RuntimeServices.UnboxSingle(weights[secondIndex]); else secondWeight = 0f;
		if (weights[thirdIndex] != null) thirdWeight = RuntimeServices.UnboxSingle(weights[thirdIndex]); else thirdWeight = 0f;
		if (weights[fourthIndex] != null) fourthWeight = RuntimeServices.UnboxSingle(weights[fourthIndex]); else fourthWeight = 0f;
		// A missing table entry counts as 0; with the setting at 2, nearest weights 0.4 and 0.8
		// give 0.6.
		return numberOfVerticesUsedForWeightInterpolation == 1 ? closestWeight : numberOfVerticesUsedForWeightInterpolation == 2 ? ((closestWeight + secondWeight) / 2) : numberOfVerticesUsedForWeightInterpolation == 3 ? ((closestWeight + secondWeight + thirdWeight) / 3) : numberOfVerticesUsedForWeightInterpolation == 4 ? ((closestWeight + secondWeight + thirdWeight + fourthWeight) / 4) : 0;
	}

	public virtual BoneWeight InterpolateBoneWeightsOfClosestVerticesToBoneWeight(Vector3 position, QuadMeshVertex[] vertices, BoneWeight[] weights)
	{
		QuadMeshVertex[] sortedVertices = vertices.OrderBy(vertex => Vector3.Distance(position, vertex.position)).ToArray();
		int closestIndex = 0, secondIndex = 0, thirdIndex = 0, fourthIndex = 0;
		for (int vertexIndex = 0; vertexIndex < vertices.Length; vertexIndex++)
		{
			if (vertices[vertexIndex] == sortedVertices[0]) closestIndex = vertexIndex; else if (vertices[vertexIndex] == sortedVertices[1]) secondIndex = vertexIndex; else if (vertices[vertexIndex] == sortedVertices[2]) thirdIndex = vertexIndex; else if (vertices[vertexIndex] == sortedVertices[3]) fourthIndex = vertexIndex;
		}
		BoneWeight closestWeight = weights[closestIndex];
		BoneWeight secondWeight = weights[secondIndex];
		BoneWeight thirdWeight = weights[thirdIndex];
		BoneWeight fourthWeight = weights[fourthIndex];
		// Only the single-nearest setting is handled, returning a copy of that vertex's weight;
		// any other setting logs a warning and returns an all-zero weight.
		if (numberOfVerticesUsedForWeightInterpolation == 1)
		{
			return DuplicateBoneWeight(closestWeight);
		}
		Debug.LogWarning("This number of vertices for weight interpolation is not implemented");
		return default(BoneWeight);
	}

	public virtual BoneWeight[] RecalculateBoneWeightsForSubdividedMesh(QuadMesh originalQuadMesh, CatmullClarkSubdivider subdivider, Mesh subdividedMesh, BoneWeight[] originalBoneWeights)
	{
		// Each subdivided vertex is handled by its kind: a moved original vertex takes its
		// original weight, an edge point averages its neighbouring original vertices, and face
		// midpoints are filled in a second pass.
		BoneWeight[] boneWeights = new BoneWeight[subdividedMesh.vertices.Length];
		List<BoneWeight> surroundingWeights = null;
		Hashtable faceMidPointIndices = new Hashtable();
		int vertexIndex = 0;
		foreach (Vector3 vertex in subdividedMesh.vertices)
		{
			if (subdivider.movedExistingVerticesFromTo.ContainsKey(vertex))
			{
				boneWeights[vertexIndex] = GetBoneWeightCorrespondingToPosition((Vector3)subdivider.movedExistingVerticesFromTo[vertex], originalQuadMesh.vertices, originalBoneWeights);
			}
			else
			{
				// Edge points average only neighbours found in movedExistingVerticesFromTo, mapped
				// back to original positions; unfilled neighbour slots are zero vectors and are
				// skipped unless that position is itself a key.
				bool isEdgePoint = false;
				IEnumerator edgePoints = UnityRuntimeServices.GetEnumerator(subdivider.newlyCreatedEdgePointPositions);
				while (edgePoints.MoveNext())
				{
					Vector3 edgePoint = (Vector3)edgePoints.Current;
					if (edgePoint == vertex)
					{
						isEdgePoint = true;
						surroundingWeights = new List<BoneWeight>();
						foreach (Vector3 neighbour in FindVerticesAroundVertex(vertex, ((Subdivider)subdivider).result))
						{
							if (subdivider.movedExistingVerticesFromTo.ContainsKey(neighbour)) surroundingWeights.Add(GetBoneWeightCorrespondingToPosition((Vector3)subdivider.movedExistingVerticesFromTo[neighbour], originalQuadMesh.vertices, originalBoneWeights));
						}
						boneWeights[vertexIndex] = AverageBoneWeights(surroundingWeights);
						break;
					}
				}
				// Positions that are neither moved nor edge points are recorded as face midpoints
				// by their index.
				if (!isEdgePoint) faceMidPointIndices[vertex] = vertexIndex;
			}
			vertexIndex++;
		}
		// This pass runs after the first because it averages weights already assigned to
		// neighbouring vertices.
		IEnumerator faceMidPoints = UnityRuntimeServices.GetEnumerator(subdivider.newlyCreatedFaceMidPointPositions);
		while (faceMidPoints.MoveNext())
		{
			Vector3 faceMidPoint = (Vector3)faceMidPoints.Current;
			surroundingWeights = new List<BoneWeight>();
			foreach (Vector3 neighbour in FindVerticesAroundVertex(faceMidPoint, ((Subdivider)subdivider).result))
			{
				// The neighbour is located by its index in the subdivider result's vertices, and
				// that index is used directly into boneWeights, so both vertex lists must share
				// one order.
				BoneWeight neighbourWeight = GetBoneWeightCorrespondingToPosition(neighbour, ((Subdivider)subdivider).result.vertices, boneWeights);
				surroundingWeights.Add(neighbourWeight);
			}
			if (faceMidPointIndices.Contains(faceMidPoint))
			{
				int midPointIndex = RuntimeServices.UnboxInt32(faceMidPointIndices[faceMidPoint]);
				boneWeights[midPointIndex] = AverageBoneWeights(surroundingWeights);
			}
		}
		return boneWeights;
	}

	public virtual int GetIndexForBoneAtPosition(Vector3 position)
	{
		// Exact position match against bone world positions; returns 0, the root, when no bone
		// matches.
		int index = 0;
		foreach (Transform bone in bones)
		{
			if (bone.position == position)
			{
				return index;
			}
			index++;
		}
		return 0;
	}

	public virtual int GetBodyPartGroupIndex(string bodyPartName, string sideLetter)
	{
		// The group index rises when the part name last attached on this side changes: limbs on L
		// at steps 0 and 1 share group 0, a step with no side limb clears L, and a limb at step 3
		// gets group 1. A mouth in between on the same side also starts a new limb group.
		string groupKey = bodyPartName + "." + sideLetter;
		if (lastBodyPartNamePerSide[sideLetter] == null || !object.Equals(lastBodyPartNamePerSide[sideLetter], bodyPartName))
		{
			lastBodyPartNamePerSide[sideLetter] = bodyPartName;
			if (lastBodyPartGroupIndexPerSide[groupKey] == null) lastBodyPartGroupIndexPerSide[groupKey] = 0; else
			{
				int previousGroupIndex = RuntimeServices.UnboxInt32(lastBodyPartGroupIndexPerSide[groupKey]);
				lastBodyPartGroupIndexPerSide[groupKey] = previousGroupIndex + 1;
			}
		}
		return RuntimeServices.UnboxInt32(lastBodyPartGroupIndexPerSide[groupKey]);
	}

	public static int FindIndexOfLastTorsoPartWithLegs(AnimalDefinition definition)
	{
		// Scans from the front of the torso array for the first part with a limb on its Side and
		// returns its position counted from the end, the step at which AddArmatureToGameObject
		// reaches it; five parts with the first at index 1 give 3, and no legged part gives 0.
		int index = 0;
		foreach (TorsoPartDefinition torsoPart in definition.torso)
		{
			if (torsoPart.children[TorsoPartSide.Side] != null && torsoPart.children[TorsoPartSide.Side].GetType() == typeof(LimbDefinition))
			{
				return definition.torso.Length - index - 1;
			}
			index++;
		}
		return 0;
	}

	public static int FindIndexOfClosestBone(Vector3 position, Vector3[] bonePositions)
	{
		// Returns the index of the nearest position, keeping the earlier one on ties, and -1 for
		// an empty array; the -1 start value is safe because real distances are never negative.
		float closestDistance = -1f;
		float distance = 0f;
		int closestIndex = -1;
		int index = 0;
		foreach (Vector3 bonePosition in bonePositions)
		{
			distance = Vector3.Distance(position, bonePosition);
			if (closestDistance == -1 || !(distance >= closestDistance))
			{
				closestDistance = distance;
				closestIndex = index;
			}
			index++;
		}
		return closestIndex;
	}

	/// <summary>
	/// Same search as the overload above, over bone world positions.
	/// </summary>
	public static int FindIndexOfClosestBone(Vector3 position, Transform[] bones)
	{
		float closestDistance = -1f;
		float distance = 0f;
		int closestIndex = -1;
		int index = 0;
		foreach (Transform bone in bones)
		{
			distance = Vector3.Distance(position, bone.position);
			if (closestDistance == -1 || !(distance >= closestDistance))
			{
				closestDistance = distance;
				closestIndex = index;
			}
			index++;
		}
		return closestIndex;
	}

	/// <summary>
	/// True only for a direct parent or child in either direction; siblings and grandparents do not
	/// count.
	/// </summary>
	public static bool TransformsAreCloseFamily(Transform @base, Transform potentialFamily) => @base.parent == potentialFamily || potentialFamily.parent == @base;

	public static BoneWeight ReorderBoneWeight(BoneWeight boneWeight)
	{
		float swappedWeight = 0f;
		int swappedBoneIndex = 0;
		// Repeated neighbour swaps sort the three slots by descending weight with their bone
		// indices: 0.2, 0.5, 0.3 become 0.5, 0.2, 0.3 and then 0.5, 0.3, 0.2.
		while (boneWeight.weight1 > boneWeight.weight0 || boneWeight.weight2 > boneWeight.weight1)
		{
			if (!(boneWeight.weight1 <= boneWeight.weight0))
			{
				swappedWeight = boneWeight.weight0;
				swappedBoneIndex = boneWeight.boneIndex0;
				boneWeight.weight0 = boneWeight.weight1;
				boneWeight.boneIndex0 = boneWeight.boneIndex1;
				boneWeight.weight1 = swappedWeight;
				boneWeight.boneIndex1 = swappedBoneIndex;
			}
			if (!(boneWeight.weight2 <= boneWeight.weight1))
			{
				swappedWeight = boneWeight.weight1;
				swappedBoneIndex = boneWeight.boneIndex1;
				boneWeight.weight1 = boneWeight.weight2;
				boneWeight.boneIndex1 = boneWeight.boneIndex2;
				boneWeight.weight2 = swappedWeight;
				boneWeight.boneIndex2 = swappedBoneIndex;
			}
		}
		return boneWeight;
	}

	public static int GetIndexOfClosestQuadMeshVertex(Vector3 position, QuadMeshVertex[] vertices)
	{
		// Returns the first nearest vertex index, or -1 for an empty array.
		float closestDistance = -1f;
		int closestIndex = -1;
		int index = 0;
		float distance = 0f;
		foreach (QuadMeshVertex vertex in vertices)
		{
			distance = Vector3.Distance(vertex.position, position);
			if (distance < closestDistance || closestIndex == -1)
			{
				closestIndex = index;
				closestDistance = distance;
			}
			index++;
		}
		return closestIndex;
	}

	/// <summary>
	/// Gives 0 when there is no table for that bone or no entry for that vertex.
	/// </summary>
	public static float GetVertexWeightForBone(Hashtable[] weightsPerBone, int boneIndex, int vertexIndex) => (weightsPerBone.Length <= boneIndex || weightsPerBone[boneIndex][vertexIndex] == null) ? 0 : RuntimeServices.UnboxSingle(weightsPerBone[boneIndex][vertexIndex]);

	public static BoneWeight DuplicateBoneWeight(BoneWeight original)
	{
		// Copies all six fields into a new BoneWeight.
		BoneWeight duplicate = default(BoneWeight);
		duplicate.boneIndex0 = original.boneIndex0;
		duplicate.boneIndex1 = original.boneIndex1;
		duplicate.boneIndex2 = original.boneIndex2;
		duplicate.weight0 = original.weight0;
		duplicate.weight1 = original.weight1;
		duplicate.weight2 = original.weight2;
		return duplicate;
	}

	public static string TorsoPartSideToLetter(TorsoPartSide torsoPartSide, int indexOfTry)
	{
		// Side maps to L on the first try and R on the second; Back maps to H, and any unlisted
		// side maps to L.
		return torsoPartSide == TorsoPartSide.Top ? "T" :
			torsoPartSide == TorsoPartSide.Bottom ? "B" :
			torsoPartSide == TorsoPartSide.Side ? indexOfTry == 1 ? "R" : "L" :
			torsoPartSide == TorsoPartSide.Front ? "F" :
			torsoPartSide == TorsoPartSide.Back ? "H" : "L";
	}

	public static string CalculateTransformPath(Transform targetTransform, Transform root)
	{
		// Joins names from just below root down to target with "/", excluding root: in R/A/B/C, C
		// gives "A/B/C". root must be an ancestor of targetTransform.
		string path = targetTransform.gameObject.name;
		for (Transform parent = targetTransform.parent; parent != root; parent = parent.parent) path = parent.gameObject.name + "/" + path;
		return path;
	}

	public static Vector3[] FindVerticesAroundVertex(Vector3 vertex, QuadMesh mesh)
	{
		int foundCount = 0;
		// Returns at most four neighbours in edge order, stopping at the fourth; slots not filled
		// stay at the zero vector.
		Vector3[] neighbours = new Vector3[4];
		foreach (QuadMeshEdge edge in mesh.edges)
		{
			if (edge.pointA.position == vertex)
			{
				neighbours[foundCount] = edge.pointB.position;
				foundCount++;
			}
			else if (edge.pointB.position == vertex)
			{
				neighbours[foundCount] = edge.pointA.position;
				foundCount++;
			}
			if (foundCount == 4)
			{
				break;
			}
		}
		return neighbours;
	}

	public static BoneWeight GetBoneWeightCorrespondingToPosition(Vector3 position, QuadMeshVertex[] vertices, BoneWeight[] boneWeights)
	{
		int index = 0;
		// Returns the weight of the first vertex at exactly this position, or an all-zero weight
		// when none matches.
		foreach (QuadMeshVertex vertex in vertices)
		{
			if (vertex.position == position)
			{
				return boneWeights[index];
			}
			index++;
		}
		return default(BoneWeight);
	}

	public static BoneWeight AverageBoneWeights(List<BoneWeight> boneWeights)
	{
		Hashtable weightPerBone = new Hashtable();
		float currentWeight = 0f;
		// Each slot adds weight / count to its bone, so a zero-weight slot still creates an entry:
		// {3: 1.0} and {3: 0.5, 4: 0.5} give bone 3 0.75 and bone 4 0.25.
		foreach (BoneWeight boneWeight in boneWeights)
		{
			if (!weightPerBone.ContainsKey(boneWeight.boneIndex0))
			{
				weightPerBone[boneWeight.boneIndex0] = 0f;
			}
			currentWeight = RuntimeServices.UnboxSingle(weightPerBone[boneWeight.boneIndex0]);
			weightPerBone[boneWeight.boneIndex0] = currentWeight + boneWeight.weight0 / boneWeights.Count;
			if (!weightPerBone.ContainsKey(boneWeight.boneIndex1))
			{
				weightPerBone[boneWeight.boneIndex1] = 0f;
			}
			currentWeight = RuntimeServices.UnboxSingle(weightPerBone[boneWeight.boneIndex1]);
			weightPerBone[boneWeight.boneIndex1] = currentWeight + boneWeight.weight1 / boneWeights.Count;
			if (!weightPerBone.ContainsKey(boneWeight.boneIndex2))
			{
				weightPerBone[boneWeight.boneIndex2] = 0f;
			}
			currentWeight = RuntimeServices.UnboxSingle(weightPerBone[boneWeight.boneIndex2]);
			weightPerBone[boneWeight.boneIndex2] = currentWeight + boneWeight.weight2 / boneWeights.Count;
		}
		float weight0 = 0f;
		float weight1 = 0f;
		float weight2 = 0f;
		int boneIndex0 = 0;
		int boneIndex1 = 0;
		int boneIndex2 = 0;
		// One pass keeps the three largest totals, shifting lower ones down; on equal totals the
		// entry met first keeps its place.
		foreach (DictionaryEntry entry in weightPerBone)
		{
			int boneIndex = RuntimeServices.UnboxInt32(entry.Key);
			float weight = RuntimeServices.UnboxSingle(entry.Value);
			if (!(weight <= weight0))
			{
				weight2 = weight1; boneIndex2 = boneIndex1; weight1 = weight0; boneIndex1 = boneIndex0;
				weight0 = weight;
				boneIndex0 = boneIndex;
			}
			else if (!(weight <= weight1))
			{
				weight2 = weight1; boneIndex2 = boneIndex1;
				weight1 = weight;
				boneIndex1 = boneIndex;
			}
			else if (!(weight <= weight2))
			{
				weight2 = weight;
				boneIndex2 = boneIndex;
			}
		}
		BoneWeight average = default(BoneWeight);
		// The three kept totals are scaled to sum to 1, dropping any share that went to bones
		// beyond the top three.
		float sum = weight0 + weight1 + weight2;
		average.weight0 = weight0 / sum;
		average.weight1 = weight1 / sum;
		average.weight2 = weight2 / sum;
		average.boneIndex0 = boneIndex0;
		average.boneIndex1 = boneIndex1;
		average.boneIndex2 = boneIndex2;
		return average;
	}

	public static void StoreBoneRestPoses(Transform rootBone, Hashtable result)
	{
		// Records each bone's local position under its name, recursing through all descendants;
		// bones with the same name share one entry, the last one visited.
		result[rootBone.gameObject.name] = rootBone.localPosition;
		foreach (Transform childBone in rootBone)
		{
			StoreBoneRestPoses(childBone, result);
		}
	}

	public static void ArmatureToRestPose(Transform rootBone, Hashtable restPoses)
	{
		// Restores recorded local positions and clears local rotations for the whole subtree;
		// every bone name reached must have an entry, since a missing one cannot be unboxed to a
		// Vector3.
		rootBone.localPosition = (Vector3)restPoses[rootBone.gameObject.name];
		rootBone.localRotation = Quaternion.identity;
		foreach (Transform childBone in rootBone)
		{
			ArmatureToRestPose(childBone, restPoses);
		}
	}
}
