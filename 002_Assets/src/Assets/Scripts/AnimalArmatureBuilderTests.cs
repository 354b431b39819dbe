/*
 * Unit tests for AnimalArmatureBuilder, exposed to a Boo-based runner: GetTests wraps each
 * bool-returning test method in a TestCallable, and each test reports through the base class's
 * assert helpers and Complete. Most tests build a throwaway builder and set its public fields or
 * bone array directly, so one method can be checked on hand-made data. The tests
 * LimbsArePutInTheCorrectGroup and AllVerticesGetCorrectWeights instead build a whole animal with
 * AnimalObjectBuilder. For that they open asset bundles with AssetBundleController.Start before
 * building and call CloseAllBundles once their assertions have run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnimalArmatureBuilderTests : TestCollectionObject
{
	/// <summary>
	/// Adapts a parameterless bool method to Boo's ICallable so the runner can invoke it without
	/// knowing the method's signature.
	/// </summary>
	private class TestCallable : Boo.Lang.ICallable
	{
		private readonly System.Func<bool> test;

		public TestCallable(System.Func<bool> test)
		{
			this.test = test;
		}

		/// <summary>
		/// The runner's arguments are ignored; the test's bool result is returned boxed as object.
		/// </summary>
		public object Call(object[] args)
		{
			return test();
		}
	}

	/// <summary>
	/// Only methods listed here are run: a new test method must be wrapped and added to this array.
	/// </summary>
	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[] { new TestCallable(TransformPathIsCorrectlyCalculated), new TestCallable(BoneWeightsAreCorrectlyReordered), new TestCallable(BoneWeightsForSpineAreBasedOnDistanceToBones), 
										 new TestCallable(IndexOfLastTorsoPartWithLegsIsFound), new TestCallable(BonesForBodyPartsAreAddedCorrectly), new TestCallable(BoneWeightsAreCorrectlyInterpolated),
										 new TestCallable(LimbsArePutInTheCorrectGroup), new TestCallable(AllVerticesGetCorrectWeights) };
	}

	/// <summary>
	/// Five torso parts with side limbs on parts 0, 1, 3 and 4 and top mouths on parts 0 and 1.
	/// LimbsArePutInTheCorrectGroup relies on this layout: each side limb yields an L and an R
	/// LegBone, eight in all.
	/// </summary>
	public virtual AnimalDefinition CreateExampleAnimal()
	{
		var animalDefinition = new AnimalDefinition();
		animalDefinition.torso = new TorsoPartDefinition[] {
			new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), 
			new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2)
		};

		animalDefinition.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
		animalDefinition.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animalDefinition.torso[1].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
		animalDefinition.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animalDefinition.torso[3].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
		animalDefinition.torso[4].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");

		return animalDefinition;
	}

	/// <summary>
	/// Bone slots 0..2 get indices 0, 1, 2 and zero weights; callers set weight0..weight2 so the
	/// reorder result can be read off the indices.
	/// </summary>
	public virtual BoneWeight CreateBoneWeight()
	{
		var boneWeight = new BoneWeight();
		boneWeight.boneIndex0 = 0;
		boneWeight.boneIndex1 = 1;
		boneWeight.boneIndex2 = 2;

		return boneWeight;
	}

	/// <summary>
	/// CalculateTransformPath joins names from just below the given ancestor down to the bone,
	/// separated by '/'. For example, transform1_3 relative to transform1 gives the three spine
	/// names, and transform1 itself is excluded.
	/// </summary>
	public virtual bool TransformPathIsCorrectlyCalculated()
	{
		var transformRoot = new GameObject("AnimationAnimal").transform;
		var transform1 = new GameObject("RootBone:0:N:0").transform;
		var transform1_1 = new GameObject("SpineBone:0:N:0").transform;
		var transform1_2 = new GameObject("SpineBone:1:N:0").transform;
		var transform1_3 = new GameObject("SpineBone:2:N:0").transform;
		var transform2 = new GameObject("ChildBone:0:L:0").transform;
		var transform3 = new GameObject("ChildBone:1:L:1").transform;
		var transform4 = new GameObject("ChildBone:2:L:2").transform;
		var transform5 = new GameObject("ChildBone:3:L:3").transform;

		transform1.SetParent(transformRoot, false);
		transform1_1.SetParent(transform1, false);
		transform1_2.SetParent(transform1_1, false);
		transform1_3.SetParent(transform1_2, false);
		transform2.SetParent(transform1_1, false);
		transform3.SetParent(transform1_1, false);
		transform4.SetParent(transform1_1, false);
		transform5.SetParent(transform1_1, false);

		AssertEquals(AnimalArmatureBuilder.CalculateTransformPath(transform1_2, transform1), "SpineBone:0:N:0/SpineBone:1:N:0");
		AssertEquals(AnimalArmatureBuilder.CalculateTransformPath(transform1_3, transform1), "SpineBone:0:N:0/SpineBone:1:N:0/SpineBone:2:N:0");
		AssertEquals(AnimalArmatureBuilder.CalculateTransformPath(transform5, transformRoot), "RootBone:0:N:0/SpineBone:0:N:0/ChildBone:3:L:3");

		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// ReorderBoneWeight sorts the slots by descending weight and keeps each index with its weight.
	/// With weights 0.2/0.5/0.3 on bones 0/1/2, the result is bone 1, then bone 2, then bone 0;
	/// input already in order stays unchanged.
	/// </summary>
	public virtual bool BoneWeightsAreCorrectlyReordered()
	{
		var boneWeight = new BoneWeight();

		boneWeight = CreateBoneWeight();
		boneWeight.weight0 = 0.2f;
		boneWeight.weight1 = 0.3f;
		boneWeight.weight2 = 0.5f;
		boneWeight = AnimalArmatureBuilder.ReorderBoneWeight(boneWeight);
		AssertEquals(boneWeight.boneIndex0, 2);
		AssertEquals(boneWeight.boneIndex1, 1);
		AssertEquals(boneWeight.boneIndex2, 0);

		boneWeight = CreateBoneWeight();
		boneWeight.weight0 = 0.5f;
		boneWeight.weight1 = 0.3f;
		boneWeight.weight2 = 0.2f;
		boneWeight = AnimalArmatureBuilder.ReorderBoneWeight(boneWeight);
		AssertEquals(boneWeight.boneIndex0, 0);
		AssertEquals(boneWeight.boneIndex1, 1);
		AssertEquals(boneWeight.boneIndex2, 2);

		boneWeight = CreateBoneWeight();
		boneWeight.weight0 = 0.2f;
		boneWeight.weight1 = 0.5f;
		boneWeight.weight2 = 0.3f;
		boneWeight = AnimalArmatureBuilder.ReorderBoneWeight(boneWeight);
		AssertEquals(boneWeight.boneIndex0, 1);
		AssertEquals(boneWeight.boneIndex1, 2);
		AssertEquals(boneWeight.boneIndex2, 0);

		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Checks CreateBoneWeightForVertex on three unparented bones placed on the x axis at 10, 20
	/// and 30.
	/// </summary>
	public virtual bool BoneWeightsForSpineAreBasedOnDistanceToBones()
	{
		var transform1 = new GameObject("SpineBone:0:N:0").transform;
		var transform2 = new GameObject("SpineBone:1:N:0").transform;
		var transform3 = new GameObject("SpineBone:2:N:0").transform;

		transform1.position = new Vector3(10, 0, 0);
		transform2.position = new Vector3(20, 0, 0);
		transform3.position = new Vector3(30, 0, 0);

		// The definitions and mesh builder are empty because only the bones array, assigned below,
		// is used here.
		var builder = new AnimalArmatureBuilder(new AnimalDefinition(), new GameObject(string.Empty), new AnimalMeshBuilder(new AnimalDefinition(), new UnityScript.Lang.Array()));
		builder.bones = new Transform[] { transform1, transform2, transform3 };
		var boneWeight = new BoneWeight();

		// A vertex exactly on bone 2 puts all weight on that bone and leaves weight1 at zero.
		boneWeight = builder.CreateBoneWeightForVertex(new Vector3(30, 0, 0));
		AssertEquals(boneWeight.boneIndex0, 2);
		AssertEquals(boneWeight.weight0, 1);
		AssertEquals(boneWeight.weight1, 0);

		// At x=26 the weight is split 0.5/0.5 between bone 2 and bone 0, not the nearer bone 1, as
		// the assertions below require.
		boneWeight = builder.CreateBoneWeightForVertex(new Vector3(26, 0, 0));
		AssertEquals(boneWeight.boneIndex0, 2);
		AssertEquals(boneWeight.weight0, 0.5f);
		AssertEquals(boneWeight.boneIndex1, 0);
		AssertEquals(boneWeight.weight1, 0.5f);

		// The bones are moved close together (10, 11, 12) so that at x=11.6 almost all weight,
		// about 0.9999996, lands on bone 2.
		transform1.position = new Vector3(10, 0, 0);
		transform2.position = new Vector3(11, 0, 0);
		transform3.position = new Vector3(12, 0, 0);

		boneWeight = builder.CreateBoneWeightForVertex(new Vector3(11.6f, 0, 0));
		AssertEquals(boneWeight.boneIndex0, 2);
		AssertApproximately(boneWeight.weight0, 0.9999996f);
		AssertEquals(boneWeight.boneIndex1, 0);
		AssertApproximately(boneWeight.weight1, 3.75E-07f);

		// SetParent with worldPositionStays false keeps each local position, so the bones move.
		// transform3 becomes local 12 under transform2, which is still at world 11, giving world
		// 23. transform2 then becomes local 11 under transform1 at 10, giving world 21 and moving
		// transform3 to 33. The parent order decides these positions, and the asserted 0.5/0.5
		// split between bones 1 and 2 depends on them.
		transform3.SetParent(transform2, false);
		transform2.SetParent(transform1, false);

		boneWeight = builder.CreateBoneWeightForVertex(new Vector3(11.6f, 0, 0));
		AssertEquals(boneWeight.boneIndex0, 1);
		AssertApproximately(boneWeight.weight0, 0.5f);
		AssertEquals(boneWeight.boneIndex1, 2);
		AssertApproximately(boneWeight.weight1, 0.5f);

		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());	
	}

	/// <summary>
	/// FindIndexOfLastTorsoPartWithLegs returns 2 when only part 2 has legs. Once part 0 also has
	/// legs it returns 4, not 2, so the added leg on part 0 changes which index is reported.
	/// </summary>
	public virtual bool IndexOfLastTorsoPartWithLegsIsFound()
	{
		var animalDefinition = new AnimalDefinition();
		animalDefinition.torso = new TorsoPartDefinition[] {
			new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), 
			new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2)
		};

		animalDefinition.torso[2].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		AssertEquals(AnimalArmatureBuilder.FindIndexOfLastTorsoPartWithLegs(animalDefinition), 2);

		animalDefinition.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		AssertEquals(AnimalArmatureBuilder.FindIndexOfLastTorsoPartWithLegs(animalDefinition), 4);
		
		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Every per-body-part list gets exactly one entry, so AddLimbBone and AddMouthBone with
	/// body-part index 0 find data for each lookup.
	/// </summary>
	public virtual bool BonesForBodyPartsAreAddedCorrectly()
	{
		var gameObject = new GameObject(string.Empty);
		var builder = new AnimalArmatureBuilder(new AnimalDefinition(), gameObject, new AnimalMeshBuilder(new AnimalDefinition(), new UnityScript.Lang.Array()));

		builder.limbBoneNames = new List<string[]> { new string[] { "Upper", "Lower" } };
		builder.mouthBoneNames = new List<string[]> { new string[] { "Main", "Jaw" } };
		builder.limbBonePositions = new List<Vector3[]> { new Vector3[] { Vector3.zero, Vector3.zero } };
		builder.mouthBonePositions = new List<Vector3[]> { new Vector3[] { Vector3.zero, Vector3.zero } };
        builder.limbBoneVertexWeights = new List<Hashtable[]> { new Hashtable[] { new Hashtable() } };
        builder.mouthBoneVertexWeights = new List<Hashtable[]> { new Hashtable[] { new Hashtable() } };
		builder.limbChildBoneIndices = new List<int[]> { new int[0] };
		builder.mouthChildBoneIndices = new List<int[]> { new int[0] };
		builder.limbBoneRotations = new List<Quaternion> { Quaternion.identity };
		builder.mouthBoneRotations = new List<Quaternion> { Quaternion.identity };
		builder.limbBoneRotationNormals = new List<Vector3> { Vector3.zero };
		builder.mouthBoneRotationNormals = new List<Vector3> { Vector3.zero };
		// Bones are appended to bonesAsArray in call order: the two limb bones come first, then
		// the two mouth bones.
		builder.AddLimbBone(0, "W", gameObject.transform);
		builder.AddMouthBone(0, "W", gameObject.transform);
		var bone1 = builder.bonesAsArray[0] as Transform;
		var bone2 = builder.bonesAsArray[1] as Transform;
		var bone3 = builder.bonesAsArray[2] as Transform;
		var bone4 = builder.bonesAsArray[3] as Transform;

		// Each name is the configured bone name plus "Bone:", the body-part index, the side letter
		// passed in ("W") and a trailing 0.
		AssertEquals(builder.bonesAsArray.Count, 4);
		AssertEquals(bone1.name, "UpperBone:0:W:0");
		AssertEquals(bone2.name, "LowerBone:0:W:0");
		AssertEquals(bone3.name, "MainBone:0:W:0");
		AssertEquals(bone4.name, "JawBone:0:W:0");

		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// InterpolateBoneWeightsOfClosestVerticesToFloat averages the dictionary values, keyed by
	/// vertex index, of the N closest vertices, with N set by
	/// numberOfVerticesUsedForWeightInterpolation.
	/// </summary>
	public virtual bool BoneWeightsAreCorrectlyInterpolated()
	{
		var builder = new AnimalArmatureBuilder(new AnimalDefinition(), new GameObject(string.Empty), new AnimalMeshBuilder(new AnimalDefinition(), new UnityScript.Lang.Array()));
		// The vertices lie on a diagonal, so each query point is equally far from two vertices.
		// The expected values show that ties go to the lower vertex index.
		builder.numberOfVerticesUsedForWeightInterpolation = 1;
		var quadMeshVertex1 = new QuadMeshVertex(new Vector3(10, 10, 10));
		var quadMeshVertex2 = new QuadMeshVertex(new Vector3(20, 20, 20));
		var quadMeshVertex3 = new QuadMeshVertex(new Vector3(30, 30, 30));
		var quadMeshVertex4 = new QuadMeshVertex(new Vector3(40, 40, 40));
		var quadMesh =  new QuadMeshVertex[] { quadMeshVertex1, quadMeshVertex2, quadMeshVertex3, quadMeshVertex4 };
        var dict = new Hashtable();
        dict[0] = 1;
        dict[1] = 20;
        dict[2] = 30;
        dict[3] = 4;
		// With N=1, point 25 ties between vertex 1 (20) and vertex 2 (30); the expected 20 means
		// vertex 1 wins.
		AssertApproximately(builder.InterpolateBoneWeightsOfClosestVerticesToFloat(new Vector3(25, 25, 25), quadMesh, dict), 20f);
		AssertApproximately(builder.InterpolateBoneWeightsOfClosestVerticesToFloat(new Vector3(35, 35, 35), quadMesh, dict), 30f);

		builder.numberOfVerticesUsedForWeightInterpolation = 2;
		// With N=2 the mean is taken plainly: (20+30)/2=25 at point 25 and (30+4)/2=17 at point
		// 35.
		AssertApproximately(builder.InterpolateBoneWeightsOfClosestVerticesToFloat(new Vector3(25, 25, 25), quadMesh, dict), 25f);
		AssertApproximately(builder.InterpolateBoneWeightsOfClosestVerticesToFloat(new Vector3(35, 35, 35), quadMesh, dict), 17f);

		builder.numberOfVerticesUsedForWeightInterpolation = 3;
		// With N=3, point 25 ties again between vertex 0 and vertex 3; (1+20+30)/3=17 shows vertex
		// 0 is taken. Point 35 gives (20+30+4)/3=18.
		AssertApproximately(builder.InterpolateBoneWeightsOfClosestVerticesToFloat(new Vector3(25, 25, 25), quadMesh, dict), 17f);
		AssertApproximately(builder.InterpolateBoneWeightsOfClosestVerticesToFloat(new Vector3(35, 35, 35), quadMesh, dict), 18f);
		
		builder.numberOfVerticesUsedForWeightInterpolation = 4;
		// With all four vertices, distance no longer matters: (1+20+30+4)/4=13.75 at both points.
		AssertApproximately(builder.InterpolateBoneWeightsOfClosestVerticesToFloat(new Vector3(25, 25, 25), quadMesh, dict), 13.75f);
		AssertApproximately(builder.InterpolateBoneWeightsOfClosestVerticesToFloat(new Vector3(35, 35, 35), quadMesh, dict), 13.75f);
		
		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());	
	}

	/// <summary>
	/// Builds the example animal end to end and checks the bone hierarchy by path. Transform.Find
	/// returns null for a missing path, so each assertion checks that one bone exists exactly where
	/// stated.
	/// </summary>
	public virtual bool LimbsArePutInTheCorrectGroup()
	{
		var animal = CreateExampleAnimal();

		var bundleController = new AssetBundleController();
		// Start must run before the importer reads bodyPartBundles, or the body part assets are
		// not available to the build.
		bundleController.Start();

		var meshBuilder = new AnimalObjectBuilder(animal);
		meshBuilder.animalMeshBuilder.organismObjectFileImporter.bodyPartBundles = bundleController.bodyPartBundles;

		// The expected paths nest spine bones from index 4 down to 0 under the root. Leg pairs L/R
		// sit under spine bones 4, 3, 1 and 0, and the last number in each name is 0 for the first
		// two groups and 1 for the others.
		var gameObject = meshBuilder.Run(false, false);
		var armatureBuilder = new AnimalArmatureBuilder(animal, gameObject, meshBuilder.animalMeshBuilder);
		armatureBuilder.BuildAndAddToGameObject();

		AssertNotEquals(gameObject.transform.Find("RootBone:0:N:0/SpineBone:4:M:0/LegBone:0:L:0"), null);
		AssertNotEquals(gameObject.transform.Find("RootBone:0:N:0/SpineBone:4:M:0/LegBone:1:R:0"), null);
		AssertNotEquals(gameObject.transform.Find("RootBone:0:N:0/SpineBone:4:M:0/SpineBone:3:M:0/LegBone:2:L:0"), null);
		AssertNotEquals(gameObject.transform.Find("RootBone:0:N:0/SpineBone:4:M:0/SpineBone:3:M:0/LegBone:3:R:0"), null);
		AssertNotEquals(gameObject.transform.Find("RootBone:0:N:0/SpineBone:4:M:0/SpineBone:3:M:0/SpineBone:2:M:0/SpineBone:1:B:1/LegBone:4:L:1"), null);
		AssertNotEquals(gameObject.transform.Find("RootBone:0:N:0/SpineBone:4:M:0/SpineBone:3:M:0/SpineBone:2:M:0/SpineBone:1:B:1/LegBone:5:R:1"), null);
		AssertNotEquals(gameObject.transform.Find("RootBone:0:N:0/SpineBone:4:M:0/SpineBone:3:M:0/SpineBone:2:M:0/SpineBone:1:B:1/SpineBone:0:M:1/LegBone:6:L:1"), null);
		AssertNotEquals(gameObject.transform.Find("RootBone:0:N:0/SpineBone:4:M:0/SpineBone:3:M:0/SpineBone:2:M:0/SpineBone:1:B:1/SpineBone:0:M:1/LegBone:7:R:1"), null);

		// Bundles are closed here, after the assertions, so the bundles opened by Start are
		// released once the build has been checked.
		bundleController.CloseAllBundles();

		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// Checks weights on selected vertices twice: first on the unsubdivided mesh, then after one
	/// Catmull-Clark pass with the builder given the subdivider.
	/// </summary>
	public virtual bool AllVerticesGetCorrectWeights()
	{
		var animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[4];
		for(int i = 0; i < 4; i++)
			animal.torso[i] = new TorsoPartDefinition(0, 2);

		// The mouth goes on the back of part 0 and limbs on the sides of parts 1 to 3.
		animal.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "herbivore");
		animal.torso[1].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
		animal.torso[2].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
		animal.torso[3].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");

		var bundleController = new AssetBundleController();
		bundleController.Start();

		var meshBuilder = new AnimalObjectBuilder(animal);
		// With zero subdivision iterations the skinned mesh keeps the base mesh's vertex order, so
		// the fixed indices below address known vertices.
		meshBuilder.subdividerIterations = 0;
		meshBuilder.animalMeshBuilder.organismObjectFileImporter.bodyPartBundles = bundleController.bodyPartBundles;

		var gameObject = meshBuilder.Run(false, false);
		var armatureBuilder = new AnimalArmatureBuilder(animal, gameObject, meshBuilder.animalMeshBuilder);
		armatureBuilder.BuildAndAddToGameObject();

		// Indices 0, 6, 12 and 34 are read and checked against fixed bone indices and first
		// weights.
		var boneWeights = gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh.boneWeights;
		var boneWeightMouthLeft = boneWeights[0];
		var boneWeightMouthBack = boneWeights[6];
		var boneWeightLimbUpper = boneWeights[12];
		var boneWeightLimbLower = boneWeights[34];
		AssertEquals(boneWeightMouthLeft.boneIndex0, 22);
		AssertApproximately(boneWeightMouthLeft.weight0, 0.5f);
		AssertEquals(boneWeightMouthBack.boneIndex0, 8);
		AssertApproximately(boneWeightMouthBack.weight0, 0.9494898f);
		AssertEquals(boneWeightLimbUpper.boneIndex0, 21);
		AssertApproximately(boneWeightLimbUpper.weight0, 0.9999936f);
		AssertEquals(boneWeightLimbLower.boneIndex0, 21);
		AssertApproximately(boneWeightLimbLower.weight0, 1f);

		// The subdivided mesh replaces the renderer's mesh before rebuilding, so the armature
		// builder weights the new vertex set.
		var subdivider = new CatmullClarkSubdivider(meshBuilder.animalMeshBuilder.baseMesh);
		var subdividedMesh = subdivider.Run();
		gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh = subdividedMesh.Build(0);
		// A fresh builder is needed, and its subdivider must be set before BuildAndAddToGameObject
		// so the weights follow the subdivided mesh.
		armatureBuilder = new AnimalArmatureBuilder(animal, gameObject, meshBuilder.animalMeshBuilder);
		armatureBuilder.subdivider = subdivider;
		armatureBuilder.BuildAndAddToGameObject();
		
		boneWeights = gameObject.GetComponent<SkinnedMeshRenderer>().sharedMesh.boneWeights;
		boneWeightMouthLeft = boneWeights[0];
		boneWeightMouthBack = boneWeights[6];
		boneWeightLimbUpper = boneWeights[12];
		boneWeightLimbLower = boneWeights[34];
		// The two mouth vertices keep their earlier results, while the two limb vertices now
		// resolve to other bones and weights (22 at 0.5 and 1 at 0.9494898).
		AssertEquals(boneWeightMouthLeft.boneIndex0, 22);
		AssertApproximately(boneWeightMouthLeft.weight0, 0.5f);
		AssertEquals(boneWeightMouthBack.boneIndex0, 8);
		AssertApproximately(boneWeightMouthBack.weight0, 0.9494898f);
		AssertEquals(boneWeightLimbUpper.boneIndex0, 22);
		AssertApproximately(boneWeightLimbUpper.weight0, 0.5f);
		AssertEquals(boneWeightLimbLower.boneIndex0, 1);
		AssertApproximately(boneWeightLimbLower.weight0, 0.9494898f);

		bundleController.CloseAllBundles();

		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}
}
