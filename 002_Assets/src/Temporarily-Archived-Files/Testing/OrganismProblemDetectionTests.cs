/*
 * Tests that build plants and animals step by step and check that each change moves the detected
 * problem to the expected OrganismProblem.
 */
using UnityEngine;
using Boo.Lang;
using System.Reflection;
using System.Linq;

[System.Serializable]
public class OrganismProblemDetectionTests : TestCollectionObject {
    override public ICallable[] GetTests() { return new ICallable[] { new TestCallable(CorrectPlantProblemsAreDetected), new TestCallable(CorrectAnimalProblemsAreDetected) }; }

	/// <summary>
	/// Every stem part is diameter 4 and height 15. With no bark and root depth and coverage of 1,
	/// the first check sees no ovules. Calculate is called again after each change, because the
	/// detector reads only the calculator's stored results.
	/// </summary>
	virtual public bool CorrectPlantProblemsAreDetected() {
		var plantCalculator = new PlantStatsCalculator();
		var part1 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var part2 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var part3 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var part4 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var part5 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var part6 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var part7 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var part8 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var part9 = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var plant = new PlantDefinition(5);
		// Nine stem parts are used, so that six of them can later carry side branches.
		plant.stem = new BranchPartDefinition[] { part1, part2, part3, part4, part5, part6, part7, part8, part9 };
		plant.bark = false;
		plant.rootDepth = 1;
		plant.rootCoverage = 1;
		plantCalculator.Calculate(plant);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, false), OrganismProblem.NoOvules);
		part1.children[BranchPartSide.North] = new OvuleDefinition("test");
		plantCalculator.Calculate(plant);
		// With one ovule and leavesAvailable false, the energy check fires because energy used per
		// day must be above 2.
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, false), OrganismProblem.UsingTooMuchEnergy);
		plantCalculator.Calculate(plant);
		// Passing true skips the energy check, so the water rule (water below sunlight and below
		// 20) now decides.
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, true), OrganismProblem.NotEnoughWater);
		// Deeper, wider roots raise water above sunlight, so the result moves to
		// NotEnoughSunLight.
		plant.rootDepth = 10;
		plant.rootCoverage = 10;
		plantCalculator.Calculate(plant);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, true), OrganismProblem.NotEnoughSunLight);
		var impressiveLeaf = new LeafDefinition(0, "test");
		impressiveLeaf.sunLightCaught = 50;
		// Each side gets its own clone of the 50-sunlight leaf. NoProblem then means the
		// calculator now expects at least one fruit.
		part1.children[BranchPartSide.East] = impressiveLeaf.Clone();
		part1.children[BranchPartSide.West] = impressiveLeaf.Clone();
		plantCalculator.Calculate(plant);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, true), OrganismProblem.NoProblem);
		// One BranchDefinition instance, reusing part2 and part3, fills all four sides of six stem
		// parts, 24 slots in all.
		var superImpressiveBranch = new BranchDefinition();
		superImpressiveBranch.parts = new BranchPartDefinition[] { part2, part3 }.ToList();
		part6.children[BranchPartSide.North] = superImpressiveBranch;
		part6.children[BranchPartSide.East] = superImpressiveBranch;
		part6.children[BranchPartSide.West] = superImpressiveBranch;
		part6.children[BranchPartSide.South] = superImpressiveBranch;
		part4.children[BranchPartSide.North] = superImpressiveBranch;
		part4.children[BranchPartSide.East] = superImpressiveBranch;
		part4.children[BranchPartSide.West] = superImpressiveBranch;
		part4.children[BranchPartSide.South] = superImpressiveBranch;
		part5.children[BranchPartSide.North] = superImpressiveBranch;
		part5.children[BranchPartSide.East] = superImpressiveBranch;
		part5.children[BranchPartSide.West] = superImpressiveBranch;
		part5.children[BranchPartSide.South] = superImpressiveBranch;
		part7.children[BranchPartSide.North] = superImpressiveBranch;
		part7.children[BranchPartSide.East] = superImpressiveBranch;
		part7.children[BranchPartSide.West] = superImpressiveBranch;
		part7.children[BranchPartSide.South] = superImpressiveBranch;
		part8.children[BranchPartSide.North] = superImpressiveBranch;
		part8.children[BranchPartSide.East] = superImpressiveBranch;
		part8.children[BranchPartSide.West] = superImpressiveBranch;
		part8.children[BranchPartSide.South] = superImpressiveBranch;
		part9.children[BranchPartSide.North] = superImpressiveBranch;
		part9.children[BranchPartSide.East] = superImpressiveBranch;
		part9.children[BranchPartSide.West] = superImpressiveBranch;
		part9.children[BranchPartSide.South] = superImpressiveBranch;
		plantCalculator.Calculate(plant);
		// UsingTooMuchEnergy with leaves present can only come from the final fall-through. Fruits
		// must be back to zero, and neither the water rule nor the sunlight rule applies.
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, true), OrganismProblem.UsingTooMuchEnergy);
		return Complete(MethodBase.GetCurrentMethod());	
	}

	/// <summary>
	/// The feet distance is 0 throughout, so only mouth and limb placement on the first of three
	/// torso parts changes the result: NoMouth, then NoMovement, then NoProblem.
	/// </summary>
	virtual public bool CorrectAnimalProblemsAreDetected() {
		var animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[] { new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2) };
		AssertEquals(OrganismProblemDetection.DetectProblemInAnimal(animal, 0), OrganismProblem.NoMouth);
		animal.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		AssertEquals(OrganismProblemDetection.DetectProblemInAnimal(animal, 0), OrganismProblem.NoMovement);
		animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		AssertEquals(OrganismProblemDetection.DetectProblemInAnimal(animal, 0), OrganismProblem.NoProblem);
		return Complete(MethodBase.GetCurrentMethod());
	}
}
