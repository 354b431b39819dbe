/// <summary>
/// Self-tests for plant and animal life forms. GetTests wraps each test method in a TestCall so the
/// collection can run them as callables. Shared helpers build a three-part plant and a three-part
/// animal. The tests check cloning, fruit energy bookkeeping across LiveADay calls, the calculated
/// plant stats and animal speed. Each test asserts expected values and ends by reporting itself
/// through Complete.
/// </summary>
[System.Serializable]
public class LifeFormTests : TestCollectionObject
{
    /// <summary>
    /// Adapts a Func&lt;bool&gt; to Boo.Lang.ICallable; Call ignores its arguments and returns the
    /// test's result as an object.
    /// </summary>
    private class TestCall : Boo.Lang.ICallable
    {
        private System.Func<bool> test;

        public TestCall(System.Func<bool> test)
        {
            this.test = test;
        }

        public object Call(object[] args)
        {
            return test();
        }
    }

    /// <summary>
    /// Lists the tests to run, in the order given; a test method is only executed if it appears
    /// here.
    /// </summary>
    public override Boo.Lang.ICallable[] GetTests()
    {
        return new Boo.Lang.ICallable[]
        {

            new TestCall(CloningALifeFormLeadsToTheSameLifeForm),
            new TestCall(ProducingAFruitCostsEnergy),
            new TestCall(LivingADayIncreasesAgeAndGrowsFruitWithTheCorrectSpeed),

            new TestCall(TheStatsOfALifeFormAreCorrectlyCalculated),
            new TestCall(AnimalSpeedIsCorrectlyCalculated)

        };
    }

    /// <summary>
    /// Builds a three-part stem whose every part carries the same leaf object on its north side.
    /// The top part always gets an ovule on its south side, and it also gets a stamen (west) and
    /// stigma (east) when sexualOrgans is true. Root depth and coverage are both 10.
    /// </summary>
    public virtual PlantDefinition CreateSimplePlantDefinition(bool sexualOrgans)
    {
        LeafDefinition leafDefinition = new LeafDefinition(0, "basicLeaf");
        leafDefinition.scale = 4;
        leafDefinition.sunLightCaught = 2;

        BranchPartDefinition branchPart1 = new BranchPartDefinition
            (15, new UnityEngine.Vector2(0, 0), 0.8f);
        BranchPartDefinition branchPart2 = new BranchPartDefinition
            (15, new UnityEngine.Vector2(0, 0), 0.7f);
        BranchPartDefinition branchPart3 = new BranchPartDefinition
            (15, new UnityEngine.Vector2(0, 0), 0.7f);

        branchPart1.children[BranchPartSide.North] = leafDefinition;
        branchPart2.children[BranchPartSide.North] = leafDefinition;
        branchPart3.children[BranchPartSide.North] = leafDefinition;

        //adds reproductive stuff if wanted to the top branch part, the middle one doesn't have anything.
        branchPart3.children[BranchPartSide.South] = new OvuleDefinition("basicOvule");

        if (sexualOrgans)
        {

            branchPart3.children[BranchPartSide.West] = new StamenDefinition("basicStamen");
            branchPart3.children[BranchPartSide.East] = new StigmaDefinition("basicStigma");
        }

        PlantDefinition definition = new PlantDefinition(5);
        definition.stem = new BranchPartDefinition[] { branchPart1, branchPart2, branchPart3 };

        definition.rootDepth = 10;
        definition.rootCoverage = 10;

        return definition;
    }

    /// <summary>
    /// Builds three torso parts, each constructed with (0, 2). The front part has a slow limb and a
    /// basic mouth, the middle part a carnivore and a basic mouth, and the back part a front-facing
    /// carnivore mouth.
    /// </summary>
    public virtual AnimalDefinition CreateAnimalDefinition()
    {
        AnimalDefinition animalDefinition = new AnimalDefinition();
        animalDefinition.torso = new TorsoPartDefinition[]
        {
            new TorsoPartDefinition(0,2),
            new TorsoPartDefinition(0,2),
            new TorsoPartDefinition(0,2)
        };

        //tests for walking and eating properties
        animalDefinition.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
        animalDefinition.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "basicMouth");

        //tests for eatsPlants eatsMeat and speedloss properties of mouths
        animalDefinition.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "carnivore");
        animalDefinition.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");

        //test for reversal direction properties
        animalDefinition.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "carnivore");

        return animalDefinition;
    }

    /// <summary>
    /// Sets five stats to distinct values so that any field the clone swaps or drops shows up. It
    /// also checks that an unset field keeps its default of 10.
    /// </summary>
    public virtual bool CloningALifeFormLeadsToTheSameLifeForm()
    {
        PlantDefinition definition = CreateSimplePlantDefinition(false);

        LivingPlant plantOne = new LivingPlant(definition, 0, 0, 0, 0, 1, false);
        //setting some stats
        plantOne.sunLightCollectedPerDay = 1;
        plantOne.waterCollectedPerDay = 2;
        plantOne.energyCreatedPerDay = 3;
        plantOne.energyUsedPerDay = 4;
        plantOne.energyProfitPerDay = 5;

        LivingPlant plantTwo = plantOne.Clone();

        AssertEquals(plantTwo.sunLightCollectedPerDay, 1);
        AssertEquals(plantTwo.waterCollectedPerDay, 2);
        AssertEquals(plantTwo.energyCreatedPerDay, 3);
        AssertEquals(plantTwo.energyUsedPerDay, 4);
        AssertEquals(plantTwo.energyProfitPerDay, 5);

        //default value
        AssertEquals(plantTwo.energyNeededForFruitProduction, 10);

        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool LivingADayIncreasesAgeAndGrowsFruitWithTheCorrectSpeed()
    {
        PlantDefinition definition = CreateSimplePlantDefinition(false);

        LivingPlant plant = new LivingPlant(definition, 0, 0, 0, 0, 1, false);
        plant.age = 2;
        //arbitrary value different from standard
        plant.energyNeededForFruitProduction = 100;
        plant.energyProfitPerDay = 4;

        plant.ovuleSizes = new float[3] { 1f, 2f, 3f };
        plant.energySavedPerFruit = new float[3] { 1f, 2f, 3f };

        // After two days with a profit of 4 each, the assertions expect only the first fruit slot
        // to grow: 1 + 4 + 4 = 9. The other slots stay at 2 and 3.
        plant.LiveADay();
        plant.LiveADay();

        AssertEquals(plant.age, 4);

        AssertEquals(plant.energySavedPerFruit[0], 9);
        AssertEquals(plant.energySavedPerFruit[1], 2);
        AssertEquals(plant.energySavedPerFruit[2], 3);

        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// With a daily profit of 10 against a fruit cost of 15, the assertions expect the first slot
    /// to end at -1 and the second at 8. The third slot, which starts at 0, must stay at 0.
    /// </summary>
    public virtual bool ProducingAFruitCostsEnergy()
    {
        PlantDefinition definition = CreateSimplePlantDefinition(false);

        LivingPlant plant = new LivingPlant(definition, 0, 0, 0, 0, 1, false);
        plant.energyProfitPerDay = 10;
        plant.energyNeededForFruitProduction = 15;

        plant.energySavedPerFruit = new float[3] { 1f, 2f, 0 };
        plant.ovuleSizes = new float[3] { 1f, 1f, 1f };

        plant.LiveADay();
        plant.LiveADay();

        AssertEquals(plant.energySavedPerFruit[0], -1);
        AssertEquals(plant.energySavedPerFruit[1], 8);
        AssertEquals(plant.energySavedPerFruit[2], 0);

        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// Uses the CreateSimplePlantDefinition(false) plant with the constructor arguments (0, 0, 1,
    /// 1, 1, false) before FillStats. The expected values are consistent with one another: the
    /// profit of 7.1 equals the 8.25 created minus the 1.15 used.
    /// </summary>
    public virtual bool TheStatsOfALifeFormAreCorrectlyCalculated()
    {
        PlantDefinition definition = CreateSimplePlantDefinition(false);

        LivingPlant plant = new LivingPlant(definition, 0, 0, 1, 1, 1, false);
        plant.FillStats();

        AssertApproximately(plant.sunLightCollectedPerDay, 8.25f);
        AssertApproximately(plant.waterCollectedPerDay, 20f);
        AssertApproximately(plant.energyCreatedPerDay, 8.25f);
        AssertApproximately(plant.energyUsedPerDay, 1.15f);
        AssertApproximately(plant.energyProfitPerDay, 7.1f);
        AssertApproximately(plant.energyNeededForFruitProduction, 10);

        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// The same limb objects are changed between constructions. Each new LivingAnimal recalculates
    /// its speed from the shared definition, because skipStats is false.
    /// </summary>
    public virtual bool AnimalSpeedIsCorrectlyCalculated()
    {
        LimbDefinition limb1 = new LimbDefinition(0, "slow");
        limb1.stepSize = 1;

        LimbDefinition limb2 = new LimbDefinition(0, "slow");
        limb2.stepSize = 10;

        AnimalDefinition animalDefinition = CreateAnimalDefinition();
        // Replaces the slow limb that CreateAnimalDefinition put on the front torso part.
        animalDefinition.torso[0].children[TorsoPartSide.Side] = limb1;

        //self-test: values should equal.
        AssertEquals(new LivingAnimal(animalDefinition, false).speed, 1);

        limb1.stepSize = 2;
        AssertEquals(new LivingAnimal(animalDefinition, false).speed, 2);

        limb1.stepSize = 5;
        AssertEquals(new LivingAnimal(animalDefinition, false).speed, 5);

        //tests impact of body parts facing opposite directions
        animalDefinition.torso[2].children[TorsoPartSide.Side] = limb2;
        // With step sizes 5 and 10 on opposite ends of the torso, the expected speed is 10.
        AssertEquals(new LivingAnimal(animalDefinition, false).speed, 10);

        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }
}
