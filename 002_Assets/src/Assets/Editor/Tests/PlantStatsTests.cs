/*
 * Editor tests for PlantStatsCalculator, handed to the test collection as four callables from
 * GetTests. Each test builds its inputs, either a bare calculator or the three-part plant from
 * CreateSimplePlantDefinition. It then calls the calculator, checks outputs with AssertEquals or
 * AssertApproximately, and returns Complete for its own method. Every expected number is traced
 * from the calculator's constructor defaults, so changing a default means re-deriving these
 * values.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Boo.Lang;
using UnityEditor;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlantStatsTests : TestCollectionObject
{
    public PlantStatsTests()
    {
    }

    /// <summary>
    /// Only the methods wrapped here are handed to the collection; a new test method must be added
    /// to this array as well.
    /// </summary>
    public override ICallable[] GetTests()
    {
        return new ICallable[]
        {
            new TestCallable(ProcessingABranchLeadsToTheCorrectStatistics),
            new TestCallable(CorrectStatisticsAreCalculated),
            new TestCallable(RootDepthWaterIsCorrectlyCalculated),
            new TestCallable(PlantSurvivalForSoftnessIsCorrectlyCalculated)
        };
    }

    /// <summary>
    /// Builds the shared fixture: a three-part stem whose second part holds two leaves and an
    /// ovule, and whose third part holds a leaf, an ovule and a two-part side branch. One leaf
    /// object fills all three leaf slots, so each slot counts the same scale 4 and sunLightCaught
    /// 2.
    /// </summary>
    public virtual PlantDefinition CreateSimplePlantDefinition()
    {
        float value = 10f;
        LeafDefinition leafDefinition = new LeafDefinition(0, "basicLeaf");
        leafDefinition.scale = 4;
        leafDefinition.sunLightCaught = 2;
        // As proportions, -10 to 10 degrees become 0.4 to 0.6, the bounds the temperature checks
        // in CorrectStatisticsAreCalculated are built around.
        leafDefinition.minimumTemperature = -10f;
        leafDefinition.maximumTemperature = 10f;
        OvuleDefinition ovuleDefinition = new OvuleDefinition("basicOvule");
        BranchPartDefinition branchPartDefinition = new BranchPartDefinition(15, new Vector2(0f, 0f), 0.8f);
        BranchPartDefinition branchPartDefinition2 = new BranchPartDefinition(15, new Vector2(0f, 0f), 0.7f);
        BranchPartDefinition branchPartDefinition3 = new BranchPartDefinition(15, new Vector2(0f, 0f), 0.7f);
        branchPartDefinition2.children[BranchPartSide.West] = leafDefinition;
        branchPartDefinition2.children[BranchPartSide.North] = leafDefinition;
        branchPartDefinition2.children[BranchPartSide.South] = ovuleDefinition;
        branchPartDefinition3.children[BranchPartSide.North] = leafDefinition;
        branchPartDefinition3.children[BranchPartSide.South] = ovuleDefinition;
        BranchDefinition branchDefinition = new BranchDefinition();
        BranchPartDefinition[] branchParts = new BranchPartDefinition[]
        {
            new BranchPartDefinition(15, new Vector2(0f, 0f), 0.8f),
            new BranchPartDefinition(15, new Vector2(0f, 0f), 0.8f)
        };
        branchDefinition.parts = branchParts.ToList();
        // The side branch's two bare parts add only branch upkeep, 0.2 for the first and 0.4 for
        // the second.
        branchPartDefinition3.children[BranchPartSide.West] = branchDefinition;
        BranchPartDefinition[] original = new BranchPartDefinition[]
        {
            branchPartDefinition,
            branchPartDefinition2,
            branchPartDefinition3
        };
        PlantDefinition plantDefinition = new PlantDefinition(5);
        plantDefinition.stem = original.ToArray();
        // Depth 10 lies above the deep limit 9 of the default depth range, so ground-water checks
        // read the deep value; coverage 10 gives an extraction capacity of 20.
        plantDefinition.rootDepth = (int)value;
        plantDefinition.rootCoverage = (int)value;
        return plantDefinition;
    }

    /// <summary>
    /// Calls ProcessStatsOfBranch directly, without Calculate, so nothing is reset and the totals
    /// start from the constructor's zeros.
    /// </summary>
    public virtual bool ProcessingABranchLeadsToTheCorrectStatistics()
    {
        PlantStatsCalculator plantStatsCalculator = new PlantStatsCalculator();
        LeafDefinition leafDefinition = new LeafDefinition(0, "basicLeaf");
        leafDefinition.scale = 4;
        leafDefinition.sunLightCaught = 2;
        OvuleDefinition ovuleDefinition = new OvuleDefinition("basicOvule");
        BranchPartDefinition branchPartDefinition = new BranchPartDefinition(15, new Vector2(0f, 0f), 0.8f);
        BranchPartDefinition branchPartDefinition2 = new BranchPartDefinition(15, new Vector2(0f, 0f), 0.7f);
        branchPartDefinition2.children[BranchPartSide.West] = leafDefinition;
        branchPartDefinition2.children[BranchPartSide.North] = leafDefinition;
        branchPartDefinition2.children[BranchPartSide.South] = ovuleDefinition;
        BranchDefinition branchDefinition = new BranchDefinition();
        BranchPartDefinition[] branchParts = new BranchPartDefinition[]
        {
            branchPartDefinition,
            branchPartDefinition2
        };
        branchDefinition.parts = branchParts.ToList();
        // ProcessStatsOfBranch creates the other lists when null but not this one, and the leaf
        // and ovule entries add to it, so it must exist first.
        plantStatsCalculator.bodyPartHeights = new System.Collections.Generic.List<float>();
        plantStatsCalculator.currentStemPartIndex = 0;
        plantStatsCalculator.ProcessStatsOfBranch(branchDefinition);
        // Two leaves each catch 2 at sunlight availability 1, giving 4; energy is branch upkeep
        // only, 0.2 for part 1 plus 0.4 for part 2, because leaf upkeep defaults to 0.
        AssertEquals(plantStatsCalculator.sunLightCollectedPerDay, 4);
        AssertApproximately(plantStatsCalculator.energyUsedPerDay, 0.6f);
        AssertEquals(plantStatsCalculator.ovuleSizes.Count, 1);
        return Complete(MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// One calculator serves every step, so the ground water, temperature and sunlight settings
    /// stay in force for each later Calculate call.
    /// </summary>
    public virtual bool CorrectStatisticsAreCalculated()
    {
        PlantDefinition plant = this.CreateSimplePlantDefinition();
        PlantStatsCalculator plantStatsCalculator = new PlantStatsCalculator();
        plantStatsCalculator.Calculate(plant);
        // Trace: three bare stem parts give 3 × 0.75 = 2.25 sunlight and three leaves give 3 × 2 =
        // 6, totalling 8.25. Water is coverage 10 × 2 = 20, and energy made is the smaller, 8.25.
        // Upkeep is stem parts 2 and 3 (0.4 + 0.6), the side branch (0.6) and roots (0.15),
        // totalling 1.75, so profit is 6.5.
        AssertApproximately(plantStatsCalculator.sunLightCollectedPerDay, 8.25f);
        AssertEquals(plantStatsCalculator.waterCollectedPerDay, 20);
        AssertApproximately(plantStatsCalculator.energyCreatedPerDay, 8.25f);
        AssertApproximately(plantStatsCalculator.energyUsedPerDay, 1.75f);
        AssertEquals(plantStatsCalculator.energyProfitPerDay, 6.5f);
        AssertApproximately(plantStatsCalculator.energyNeededForFruitProduction, 10f);
        AssertEquals(plantStatsCalculator.ovuleSizes.Count, 2);
        // Fruits would be floor(6.5 × 10 / 10) = 6, but they are capped at the 2 ovules.
        AssertEquals(plantStatsCalculator.expectedAmountOfFruits, 2);
        AssertEquals(plantStatsCalculator.leafSizes.Count, 3);
        AssertEquals(plantStatsCalculator.leafSizes[0], 4);
        AssertEquals(plantStatsCalculator.sunLightCollectedByStem, 2.25f);
        AssertEquals(plantStatsCalculator.sunLightCollectedByLeaves, 6);
        AssertEquals(plantStatsCalculator.sunLightUsedPerDay, 8.25f);
        AssertEquals(plantStatsCalculator.waterUsedPerDay, 8.25f);
        AssertEquals(plantStatsCalculator.sunLightNotUsedPerDay, 0);
        AssertEquals(plantStatsCalculator.waterNotUsedPerDay, 11.75f);
        AssertEquals(plantStatsCalculator.damagePerDay, 0);
        AssertEquals(plantStatsCalculator.numberOfBranches, 1);
        // Heights are [2, 2, 2, 3, 3]; index 5 / 2 = 2 holds 2, and the lowest height 2 maps to (2
        // - 1) / (3 - 1) = 0.5.
        AssertEquals(plantStatsCalculator.medianBodyPartHeight, 2);
        AssertApproximately(plantStatsCalculator.lowestEdibleBodyPart, 0.5f);
        // With bark the stem's 2.25 sunlight drops out, leaving the leaves' 6.
        plant.bark = true;
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.sunLightCollectedPerDay, 6);
        // Depth 10 is in the deep band, so only the first argument matters: deep 0 gives 0 water,
        // 0.5 gives 10, and 1 gives 20, which equals the extraction capacity.
        plantStatsCalculator.SetGroundWater(0f, 0f);
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.waterCollectedPerDay, 0);
        AssertEquals(plantStatsCalculator.damagePerDay, 0);
        plantStatsCalculator.SetGroundWater(0f, 0.5f);
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.waterCollectedPerDay, 0);
        AssertEquals(plantStatsCalculator.damagePerDay, 0);
        plantStatsCalculator.SetGroundWater(0.5f, 0f);
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.waterCollectedPerDay, 10);
        AssertEquals(plantStatsCalculator.damagePerDay, 0);
        plantStatsCalculator.SetGroundWater(1f, 0f);
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.waterCollectedPerDay, 20);
        AssertEquals(plantStatsCalculator.damagePerDay, 0);
        plantStatsCalculator.SetGroundWater(0.5f, 1f);
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.waterCollectedPerDay, 10);
        AssertEquals(plantStatsCalculator.damagePerDay, 0);
        // 0.2 is below the leaves' lower bound 0.4 and 0.8 above their upper bound 0.6, so each of
        // the three leaves adds 2 damage; 0.5 lies inside the range.
        plantStatsCalculator.SetEnvironmentTemperature(0.2f);
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.damagePerDay, 6);
        plantStatsCalculator.SetEnvironmentTemperature(0.5f);
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.damagePerDay, 0);
        plantStatsCalculator.SetEnvironmentTemperature(0.8f);
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.damagePerDay, 6);
        // Bark is still on, so only leaves count: 3 × 2 × 0.3 = 1.8.
        plantStatsCalculator.SetSunLightAvailable(0.3f);
        plantStatsCalculator.Calculate(plant);
        AssertApproximately(plantStatsCalculator.sunLightCollectedPerDay, 1.8f);
        // Required softness is (10 - min) / (max - min): first 9 / 19 ≈ 0.4737, then 0 / 10 = 0,
        // then 9 / 9 = 1.
        plantStatsCalculator.minimumRootCoverage = 1f;
        plantStatsCalculator.maximumRootCoverage = 20f;
        plantStatsCalculator.Calculate(plant);
        AssertApproximately(plantStatsCalculator.minimumSoftnessThisPlantRequires, 0.4736842f);
        plantStatsCalculator.minimumRootCoverage = 10f;
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.minimumSoftnessThisPlantRequires, 0);
        plantStatsCalculator.minimumRootCoverage = 1f;
        plantStatsCalculator.maximumRootCoverage = 10f;
        plantStatsCalculator.Calculate(plant);
        AssertEquals(plantStatsCalculator.minimumSoftnessThisPlantRequires, 1);
        return Complete(MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// Ground water is 100 deep and 200 shallow; the default depth range 3 to 12 splits into bands
    /// at 6 and 9.
    /// </summary>
    public virtual bool RootDepthWaterIsCorrectlyCalculated()
    {
        PlantStatsCalculator plantStatsCalculator = new PlantStatsCalculator();
        plantStatsCalculator.SetGroundWater(100f, 200f);
        // Depth 4 is below 6, giving shallow 200 × 20. Depth 6 is in the middle band, giving (200
        // + 100) / 2 × 20. Depth 11 is above 9, giving deep 100 × 20.
        AssertEquals(plantStatsCalculator.CalculateWaterAvailableAtRootDepth(4), 4000);
        AssertEquals(plantStatsCalculator.CalculateWaterAvailableAtRootDepth(6), 3000);
        AssertEquals(plantStatsCalculator.CalculateWaterAvailableAtRootDepth(11), 2000);
        return Complete(MethodBase.GetCurrentMethod());
    }

    /// <summary>
    /// With the defaults the required softness is (coverage - 2) / 8: coverage 2 needs 0, 7 needs
    /// 0.625, and 11 needs 1.125, which none of the tested softness values reaches.
    /// </summary>
    public virtual bool PlantSurvivalForSoftnessIsCorrectlyCalculated()
    {
        PlantStatsCalculator plantStatsCalculator = new PlantStatsCalculator();
        PlantDefinition plantDefinition = this.CreateSimplePlantDefinition();
        plantDefinition.rootCoverage = 2;
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.1f), true);
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.5f), true);
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.9f), true);
        plantDefinition.rootCoverage = 7;
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.1f), false);
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.5f), false);
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.9f), true);
        plantDefinition.rootCoverage = 11;
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.1f), false);
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.5f), false);
        AssertEquals(plantStatsCalculator.PlantCanSurviveAtGroundSoftness(plantDefinition, 0.9f), false);
        return Complete(MethodBase.GetCurrentMethod());
    }
}
