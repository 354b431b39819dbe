/*
 * Checks AnimalObjectBuilder end to end against fixed expected numbers. Each test gets a builder
 * from GetBuilder, which opens a fresh AssetBundleController and wires its body-part bundles into
 * the mesh builder's importer. The test runs the builder without a rig and asserts counts,
 * positions or colours with AssertEquals, AssertSmallDistance and AssertSameColor, then closes the
 * bundles and reports through Complete. GetTests wraps each test method in TestCallable so the
 * collection can invoke them as Boo ICallable objects. The tests start from the three-segment
 * animal of CreateAnimal, so changing that layout shifts the expected values.
 */
#pragma warning disable 108

using System;
using System.Linq;

using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AnimalObjectBuilderTests : TestCollectionObject
{
	/// <summary>
	/// Replaced by each GetBuilder call; tests close the current controller's bundles before
	/// calling GetBuilder again.
	/// </summary>
	public AssetBundleController assetBundleController;

	/// <summary>
	/// Adapts a parameterless bool method to ICallable; Call ignores its arguments and returns the
	/// method's result boxed.
	/// </summary>
	private class TestCallable : ICallable
	{
		private readonly Func<bool> test;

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
		// Five tests, handed to the collection in this order.
		return (new ICallable[]{new TestCallable(TheAnimalBuilderCreatesTheCorrectAmountOfSubmeshesInTheCorrectPlaces), new TestCallable(ATorsoWithLimbsLeadsToVerticesAtTheCorrectPlaces), new TestCallable(ThereIsBoneInformationForEveryBodyPart), new TestCallable(HueInformationCreatesTheCorrectColor), new TestCallable(BodyPartsAreRepositionedCorrectly)});
	}

	/// <summary>
	/// Three torso segments, each TorsoPartDefinition(0, 2), carrying two limbs (segment 0 side,
	/// segment 2 top) and four mouths of two shapes.
	/// </summary>
	public virtual AnimalDefinition CreateAnimal()
	{
		AnimalDefinition animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[]{new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2)};
		animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		animal.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "basicMouth");
		animal.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "carnivore");
		animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		animal.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "carnivore");
		animal.torso[2].children[TorsoPartSide.Top] = new LimbDefinition(0, "basiclimb");
		return animal;
	}

	public virtual AnimalObjectBuilder GetBuilder(AnimalDefinition animal)
	{
		assetBundleController = new AssetBundleController();
		// Start is called by hand before the controller's bodyPartBundles are read.
		assetBundleController.Start();
		AnimalObjectBuilder animalObjectBuilder = new AnimalObjectBuilder(animal);
		// The importer now shares the controller's bundles, which GenerateEyeMaterial looks up by
		// lower-cased shape name.
		animalObjectBuilder.animalMeshBuilder.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		return animalObjectBuilder;
	}

	/// <summary>
	/// Runs the default animal as an adult without a rig and checks the object hierarchy and where
	/// mouth and limb pieces end up.
	/// </summary>
	public virtual bool TheAnimalBuilderCreatesTheCorrectAmountOfSubmeshesInTheCorrectPlaces()
	{
		AnimalObjectBuilder animalObjectBuilder = GetBuilder(CreateAnimal());
		GameObject builtObject = animalObjectBuilder.Run(false, false);
		// The submesh table may hold a UnityScript Array rather than a QuadMesh[], so it is
		// coerced through the Boo runtime before indexing.
		object unityScriptArray_mouths = animalObjectBuilder.animalMeshBuilder.subMeshes[typeof(MouthDefinition)];
		if ( !(unityScriptArray_mouths is QuadMesh[]) )
		{
			unityScriptArray_mouths = Boo.Lang.Runtime.RuntimeServices.Coerce(unityScriptArray_mouths, typeof(QuadMesh[]));
		}
		QuadMesh[] mouthMeshes = (QuadMesh[])unityScriptArray_mouths;
		// Seven children are expected on the organism. Child 3 should hold 24 limb pieces, four of
		// which are checked by the centre of their renderer bounds.
		AssertEquals(builtObject.transform.childCount, 7);
		// The first mouth sits at the back (z about -3.1), and the next two mirror each other at x
		// = -1 and 1 near z = 2.9.
		AssertSmallDistance(mouthMeshes[0].CalculateCenter(), new Vector3(0, 2.2f, -3.1f));
		AssertSmallDistance(mouthMeshes[1].CalculateCenter(), new Vector3(-1, 2.2f, 2.9f));
		AssertSmallDistance(mouthMeshes[2].CalculateCenter(), new Vector3(1, 2.2f, 2.9f));
		Transform limbsChildrenParent = builtObject.transform.GetChild(3);
		AssertEquals(limbsChildrenParent.childCount, 24);
		AssertSmallDistance((limbsChildrenParent.GetChild(3).gameObject.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer).bounds.center, new Vector3(-2, 2.1f, 2.5f));
		AssertSmallDistance((limbsChildrenParent.GetChild(10).gameObject.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer).bounds.center, new Vector3(-1.7f, 2.1f, 3.6f));
		AssertSmallDistance((limbsChildrenParent.GetChild(15).gameObject.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer).bounds.center, new Vector3(-2, 1.6f, 2.4f));
		AssertSmallDistance((limbsChildrenParent.GetChild(20).gameObject.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer).bounds.center, new Vector3(-2, 1.7f, 3.3f));
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Checks sample base-mesh vertices, lowest points and joint data of the default animal. It
	/// then rebuilds with a changed animal to check higher vertex indices, and finally reruns that
	/// builder as a young animal.
	/// </summary>
	public virtual bool ATorsoWithLimbsLeadsToVerticesAtTheCorrectPlaces()
	{
		AnimalObjectBuilder animalObjectBuilder = GetBuilder(CreateAnimal());
		GameObject mesh = animalObjectBuilder.Run(false, false);
		QuadMesh baseMesh = animalObjectBuilder.animalMeshBuilder.baseMesh;
		AssertSmallDistance(baseMesh.vertices[0].position, new Vector3(-2, 0.2f, -3.1f));
		AssertSmallDistance(baseMesh.vertices[2].position, new Vector3(1, 1.2f, 0.9f));
		AssertSmallDistance(baseMesh.vertices[4].position, new Vector3(-2, 4.2f, -3.1f));
		AssertSmallDistance(baseMesh.vertices[10].position, new Vector3(-2.5f, 1.2f, -1.9f));
		AssertSmallDistance(baseMesh.vertices[12].position, new Vector3(-2.3f, 0.1f, -0.5f));
		AssertSmallDistance(baseMesh.vertices[14].position, new Vector3(-2.3f, -0.9f, -0.2f));
		AssertSmallDistance(baseMesh.vertices[20].position, new Vector3(-1.7f, -0.9f, -0.9f));
		AssertSmallDistance(baseMesh.vertices[22].position, new Vector3(-2.3f, -1.8f, -1.4f));
		AssertSmallDistance(baseMesh.vertices[24].position, new Vector3(-2.3f, -2.2f, -1.4f));
		// Lowest vertex of the lot: this includes the limbs
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.lowestVertexPosition, new Vector3(-2.3f, -2.2f, -1.4f));
		// Lowest vertex but for legs only
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.lowestLimbVertexPosition, new Vector3(-2.3f, -2.2f, -1.4f));
		// Four joint positions are expected, of which the first three are checked, along with
		// three connection areas.
		AssertEquals(animalObjectBuilder.animalMeshBuilder.jointPositions.Length, 4);
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.jointPositions[0], new Vector3(0, 3.7f, -1.1f));
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.jointPositions[1], new Vector3(0, 2.2f, -1.1f));
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.jointPositions[2], new Vector3(0, 2.2f, 2.9f));
		AssertEquals(animalObjectBuilder.animalMeshBuilder.connectionAreas.Count, 3);
		AnimalDefinition animal = CreateAnimal();
		// The variant adds a "slow" limb, first argument 4, on the last segment's side, and gives
		// that segment a displacement of 10.
		animal.torso[2].children[TorsoPartSide.Side] = new LimbDefinition(4, "slow");
		animal.torso[2].displacement = 10;
		assetBundleController.CloseAllBundles();
		animalObjectBuilder = GetBuilder(animal);
		// Set between GetBuilder and Run so the following Run uses the larger part size.
		animalObjectBuilder.animalMeshBuilder.torsoPartSize = 4;
		mesh = animalObjectBuilder.Run(false, false);
		baseMesh = animalObjectBuilder.animalMeshBuilder.baseMesh;
		AssertSmallDistance(baseMesh.vertices[0].position, new Vector3(-2, -2.6f, -6.6f));
		AssertSmallDistance(baseMesh.vertices[2].position, new Vector3(1, -1.6f, -2.6f));
		AssertSmallDistance(baseMesh.vertices[4].position, new Vector3(-2, 1.4f, -6.6f));
		AssertSmallDistance(baseMesh.vertices[110].position, new Vector3(-1.3f, -0.3f, 0.1f));
		AssertSmallDistance(baseMesh.vertices[112].position, new Vector3(-1.4f, 2.1f, 2.9f));
		AssertSmallDistance(baseMesh.vertices[114].position, new Vector3(-0.6f, -0.3f, 0.3f));
		AssertSmallDistance(baseMesh.vertices[120].position, new Vector3(-2.4f, 0.3f, 3.6f));
		AssertSmallDistance(baseMesh.vertices[122].position, new Vector3(-1.7f, 1.1f, 2.1f));
		AssertSmallDistance(baseMesh.vertices[124].position, new Vector3(2.6f, -0.4f, 3.6f));
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.lowestVertexPosition, new Vector3(-2.3f, -5.1f, -4.9f));
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.lowestLimbVertexPosition, new Vector3(-2.3f, -5.1f, -4.9f));
		// ------ Now again the same for the Young version, it should be just half the size ------
		mesh = animalObjectBuilder.Run(false, true);
		// Re-read after the young run. Vertices 0, 2 and 4 come out at half their adult positions;
		// for example (-2, -2.6, -6.6) becomes (-1, -1.3, -3.3).
		baseMesh = animalObjectBuilder.animalMeshBuilder.baseMesh;
		AssertSmallDistance(baseMesh.vertices[0].position, new Vector3(-1, -1.3f, -3.3f));
		AssertSmallDistance(baseMesh.vertices[2].position, new Vector3(0.5f, -0.8f, -1.3f));
		AssertSmallDistance(baseMesh.vertices[4].position, new Vector3(-1, 0.7f, -3.3f));
		AssertSmallDistance(baseMesh.vertices[110].position, new Vector3(-0.4f, -0.2f, 0));
		AssertSmallDistance(baseMesh.vertices[112].position, new Vector3(-0.4f, 1.0f, 1.5f));
		AssertSmallDistance(baseMesh.vertices[114].position, new Vector3(0, -0.2f, 0.1f));
		AssertSmallDistance(baseMesh.vertices[120].position, new Vector3(-1, 0.2f, 1.8f));
		AssertSmallDistance(baseMesh.vertices[122].position, new Vector3(-0.6f, 0.6f, 1.0f));
		AssertSmallDistance(baseMesh.vertices[124].position, new Vector3(1.1f, -0.2f, 1.8f));
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Checks that the parallel bone lists for limbs and mouths agree in length, 2 and 5, and that
	/// a mouth bone position changes for the young version.
	/// </summary>
	public virtual bool ThereIsBoneInformationForEveryBodyPart()
	{
		AnimalObjectBuilder animalObjectBuilder = GetBuilder(CreateAnimal());
		GameObject mesh = animalObjectBuilder.Run(false, false);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.limbBoneNames.Count, 2);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.mouthBoneNames.Count, 5);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.limbBonePositions.Count, 2);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.mouthBonePositions.Count, 5);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.limbBoneVertexWeights.Count, 2);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.mouthBoneVertexWeights.Count, 5);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.limbChildBoneIndices.Count, 2);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.mouthChildBoneIndices.Count, 5);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.limbBoneRotations.Count, 2);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.mouthBoneRotations.Count, 5);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.limbBoneRotationNormals.Count, 2);
		AssertEquals(animalObjectBuilder.animalMeshBuilder.mouthBoneRotationNormals.Count, 5);
		// One entry per limb-related vertex; 64 are expected for the default animal.
		AssertEquals(animalObjectBuilder.animalMeshBuilder.limbIndicesPerVertex.Count, 64);
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.mouthBonePositions[1][1], new Vector3(-1.3f, 1.2f, 2.9f));
		assetBundleController.CloseAllBundles();
		// ------ The same for the Young animal ------
		animalObjectBuilder = GetBuilder(CreateAnimal());
		// A fresh builder runs the young version; the same mouth bone position moves from (-1.3,
		// 1.2, 2.9) to (-0.5, 0.6, 1.5).
		animalObjectBuilder.Run(false, true);
		AssertSmallDistance(animalObjectBuilder.animalMeshBuilder.mouthBonePositions[1][1], new Vector3(-0.5f, 0.6f, 1.5f));
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Expected colours follow HueFloatToAnimalColor: value stays about 0.62 and the lowest channel
	/// about 0.475. Hue 0.2 maps to 0, so red is highest: (0.62, 0.475, 0.475). Hue 0.5 maps to
	/// 0.375, so green is highest and blue is 0.475 + 0.25 × 0.145 ≈ 0.511. Hue 0.9 maps to 0.875,
	/// clamped to 0.8, so blue is highest and red is about 0.591.
	/// </summary>
	public virtual bool HueInformationCreatesTheCorrectColor()
	{
		AnimalObjectBuilder animalObjectBuilder = GetBuilder(CreateAnimal());
		animalObjectBuilder.animalDefinition.color = 0.2f;
		AssertSameColor(animalObjectBuilder.GenerateMaterialForBaseMesh().color, new Color(0.6200f, 0.4750f, 0.4750f, 1.0000f));
		animalObjectBuilder.animalDefinition.color = 0.5f;
		AssertSameColor(animalObjectBuilder.GenerateMaterialForBaseMesh().color, new Color(0.4750f, 0.6200f, 0.5110f, 1.0000f));
		animalObjectBuilder.animalDefinition.color = 0.9f;
		AssertSameColor(animalObjectBuilder.GenerateMaterialForBaseMesh().color, new Color(0.5910f, 0.4750f, 0.6200f, 1.0000f));
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}

	public virtual bool BodyPartsAreRepositionedCorrectly()
	{
		AnimalDefinition animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[]{new TorsoPartDefinition(0, 2)};
		animal.torso[0].children[TorsoPartSide.Side] = new EarDefinition(0, "ogre");
		animal.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "carnivore");
		animal.torso[0].children[TorsoPartSide.Top] = new EyeDefinition(0, "feline");
		AnimalObjectBuilder animalObjectBuilder = GetBuilder(CreateAnimal());
		GameObject mesh = animalObjectBuilder.Run(false, false);
		AnimalMeshBuilder animalMeshBuilder = animalObjectBuilder.animalMeshBuilder;
		// Records the first vertex of each of the three body parts attached to the previous torso
		// segment.
		AssertSmallDistance(animalMeshBuilder.bodyPartsPreviousTorsoPart[0].vertices[0].position, new Vector3(0.2f, 3.3f, 3.3f));
		AssertSmallDistance(animalMeshBuilder.bodyPartsPreviousTorsoPart[1].vertices[0].position, new Vector3(-0.2f, 3.3f, 2.4f));
		AssertSmallDistance(animalMeshBuilder.bodyPartsPreviousTorsoPart[2].vertices[0].position, new Vector3(2, 2.1f, 3.9f));
		// Moving the last face 50 units down and repositioning should shift every part by about
		// the same amount, roughly +2.2 in y and -1.1 in z with x unchanged, not by the face's
		// 50-unit move.
		animalMeshBuilder.lastFace.Move(new Vector3(0, -50, 0));
		animalMeshBuilder.RepositionBodyPartsForPreviousTorsoPart();
		AssertSmallDistance(animalMeshBuilder.bodyPartsPreviousTorsoPart[0].vertices[0].position, new Vector3(0.2f, 5.5f, 2.2f));
		AssertSmallDistance(animalMeshBuilder.bodyPartsPreviousTorsoPart[1].vertices[0].position, new Vector3(-0.2f, 5.5f, 1.3f));
		AssertSmallDistance(animalMeshBuilder.bodyPartsPreviousTorsoPart[2].vertices[0].position, new Vector3(2, 4.4f, 2.8f));
		assetBundleController.CloseAllBundles();
		return Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}
}
