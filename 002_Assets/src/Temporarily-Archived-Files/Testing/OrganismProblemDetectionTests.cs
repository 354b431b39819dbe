using UnityEngine;
using Boo.Lang;
using System.Reflection;
using System.Linq;

[System.Serializable]
public class OrganismProblemDetectionTests : TestCollectionObject {
    override public ICallable[] GetTests() { return new ICallable[] { new TestCallable(CorrectPlantProblemsAreDetected), new TestCallable(CorrectAnimalProblemsAreDetected) }; }

	virtual public bool CorrectPlantProblemsAreDetected() {
		var plantCalculator = new PlantStatsCalculator();
		var shot = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var hi = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var shal = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var snowve = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var swrki = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var instruments = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var we = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var beon = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var fora = new BranchPartDefinition(15, new Vector2(0, 0), 4);
		var somewho = new PlantDefinition(5);
		somewho.stem = new BranchPartDefinition[] { shot, hi, shal, snowve, swrki, instruments, we, beon, fora };
		somewho.bark = false;
		somewho.rootDepth = 1;
		somewho.rootCoverage = 1;
		plantCalculator.Calculate(somewho);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, false), OrganismProblem.NoOvules);
		shot.children[BranchPartSide.North] = new OvuleDefinition("test");
		plantCalculator.Calculate(somewho);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, false), OrganismProblem.UsingTooMuchEnergy);
		plantCalculator.Calculate(somewho);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, true), OrganismProblem.NotEnoughWater);
		somewho.rootDepth = 10;
		somewho.rootCoverage = 10;
		plantCalculator.Calculate(somewho);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, true), OrganismProblem.NotEnoughSunLight);
		var impressiveLeaf = new LeafDefinition(0, "test");
		impressiveLeaf.sunLightCaught = 50;
		shot.children[BranchPartSide.East] = impressiveLeaf.Clone();
		shot.children[BranchPartSide.West] = impressiveLeaf.Clone();
		plantCalculator.Calculate(somewho);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, true), OrganismProblem.NoProblem);
		var superImpressiveBranch = new BranchDefinition();
		superImpressiveBranch.parts = new BranchPartDefinition[] { hi, shal }.ToList();
		instruments.children[BranchPartSide.North] = superImpressiveBranch;
		instruments.children[BranchPartSide.East] = superImpressiveBranch;
		instruments.children[BranchPartSide.West] = superImpressiveBranch;
		instruments.children[BranchPartSide.South] = superImpressiveBranch;
		snowve.children[BranchPartSide.North] = superImpressiveBranch;
		snowve.children[BranchPartSide.East] = superImpressiveBranch;
		snowve.children[BranchPartSide.West] = superImpressiveBranch;
		snowve.children[BranchPartSide.South] = superImpressiveBranch;
		swrki.children[BranchPartSide.North] = superImpressiveBranch;
		swrki.children[BranchPartSide.East] = superImpressiveBranch;
		swrki.children[BranchPartSide.West] = superImpressiveBranch;
		swrki.children[BranchPartSide.South] = superImpressiveBranch;
		we.children[BranchPartSide.North] = superImpressiveBranch;
		we.children[BranchPartSide.East] = superImpressiveBranch;
		we.children[BranchPartSide.West] = superImpressiveBranch;
		we.children[BranchPartSide.South] = superImpressiveBranch;
		beon.children[BranchPartSide.North] = superImpressiveBranch;
		beon.children[BranchPartSide.East] = superImpressiveBranch;
		beon.children[BranchPartSide.West] = superImpressiveBranch;
		beon.children[BranchPartSide.South] = superImpressiveBranch;
		fora.children[BranchPartSide.North] = superImpressiveBranch;
		fora.children[BranchPartSide.East] = superImpressiveBranch;
		fora.children[BranchPartSide.West] = superImpressiveBranch;
		fora.children[BranchPartSide.South] = superImpressiveBranch;
		plantCalculator.Calculate(somewho);
		AssertEquals(OrganismProblemDetection.DetectProblemInPlant(plantCalculator, true), OrganismProblem.UsingTooMuchEnergy);
		return Complete(MethodBase.GetCurrentMethod());	
	}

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
