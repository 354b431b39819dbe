/*
 * Turns a plant definition into daily figures: sunlight from bare stem parts and leaves, water
 * from roots, and energy as the smaller of the two minus upkeep. It also derives fruit count,
 * damage, tolerance limits and body-part heights. Calculate resets the outputs, walks the stem
 * parts in order with currentStemPartIndex as the running height, and sends each child by exact
 * type to ProcessLeaf, ProcessStatsOfBranch or a size list; branches recurse through the same
 * dispatch. The helpers only add to shared totals, so those totals must be reset or created first.
 * Set methods switch on environment inputs that persist across calls.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Linq;
using UnityScript.Lang;

[Serializable]
public class PlantStatsCalculator
{
    /// <summary>
    /// Holds the 1-based stem part being walked; every leaf and ovule found, including those on
    /// side branches, records it as its height.
    /// </summary>
    public int currentStemPartIndex;

    /// <summary>
    /// Selects the root-coverage water model in Calculate; when false, water is depth × coverage ×
    /// energyFactorARootCreatesPerDay.
    /// </summary>
    public bool useNewWaterSystem;

    public float amountOfSunlightALeafCollectsPerDay;

    /// <summary>
    /// The constructor does not set this, so it is 0 and leaves add no upkeep unless a caller
    /// assigns it.
    /// </summary>
    public float amountOfEnergyALeafUsesPerDay;

    public float amountOfSunlightABranchCollectsPerDay;

    /// <summary>
    /// Acts as the upkeep unit for parts: part n costs n times this value, so with the default a
    /// two-part branch costs 0.2 + 0.4 = 0.6.
    /// </summary>
    public float amountOfEnergyABranchUsesPerDay;

    public int damageDoneByLeafOutsideTemperatureRange;

    public int damageDoneByLeafThatCannotHandleTheWindStrength;

    public int damageDoneByDrought;

    public float energyARootUsesPerDay;

    public float energyFactorARootUsesPerDay;

    /// <summary>
    /// Only the old water model uses this, as water per unit of depth × coverage.
    /// </summary>
    public float energyFactorARootCreatesPerDay;

    /// <summary>
    /// Calculate copies this straight into maximumAge, whether or not the plant has bark.
    /// </summary>
    public float influenceBarkHasOnAge;

    public float energyNeededForPollenProduction;

    /// <summary>
    /// Sets the energy cost of one fruit; lifetime profit is divided by it, and 0.75 of it forms
    /// almostReadyThreshold.
    /// </summary>
    public float energyNeededForFruitProduction;

    public float percentageReadyIsAlmostReady;

    /// <summary>
    /// Gives water extraction per unit of root coverage in the new model: coverage 10 yields
    /// capacity 20.
    /// </summary>
    public float waterCollectedPerRootCoverage;

    public float healthDeterioratesAtAge;

    public float healthDeteriorationRatePerDayAtOldAge;

    public float sunLightCollectedByStem;

    public float sunLightCollectedByLeaves;

    public float sunLightCollectedPerDay;

    public float waterCollectedPerDay;

    public float sunLightUsedPerDay;

    public float waterUsedPerDay;

    public float sunLightNotUsedPerDay;

    public float waterNotUsedPerDay;

    public float waterExtractionCapacity;

    public float waterAvailable;

    public float energyCreatedPerDay;

    public float energyUsedPerDay;

    public float energyProfitPerDay;

    public int maximumAge;

    public int expectedAmountOfFruits;

    public float almostReadyThreshold;

    public float damagePerDay;

    public bool damageByDrought;

    public bool damageByLowTemperature;

    public bool damageByHighTemperature;

    public bool damageByWind;

    /// <summary>
    /// These hold the tightest limits over all leaves, in the leaves' own units; Calculate starts
    /// them at -100, 100 and 100.
    /// </summary>
    public float minimumTemperatureThisPlantCanHandle;

    public float maximumTemperatureThisPlantCanHandle;

    public float maximumWindStrengthThisPlantCanHandle;

    /// <summary>
    /// This can fall outside 0 to 1: coverage below minimumRootCoverage gives a negative value, and
    /// coverage above maximumRootCoverage gives more than 1.
    /// </summary>
    public float minimumSoftnessThisPlantRequires;

    public List<float> ovuleSizes;

    public List<float> leafSizes;

    public List<float> leafCapacities;

    public List<float> stamenSizes;

    public List<float> stigmaSizes;

    public int numberOfBranches;

    public bool bark;

    /// <summary>
    /// Stores the stem index of each leaf and ovule; stamens and stigmas are not recorded here.
    /// </summary>
    public List<float> bodyPartHeights;

    public float medianBodyPartHeight;

    /// <summary>
    /// Stays at -1 when the plant has no leaf or ovule; otherwise the value lies between 0 and 1
    /// along the stem.
    /// </summary>
    public float lowestEdibleBodyPart;

    public float minimumRootCoverage;

    public float maximumRootCoverage;

    /// <summary>
    /// CalculateWaterAvailableAtRootDepth splits this depth range into three bands.
    /// </summary>
    public float minimumRootDepth;

    public float maximumRootDepth;

    /// <summary>
    /// Turns ground-water fractions into amounts: a fraction of 0.5 gives 10 with the default.
    /// </summary>
    public float maximumWaterAvailableInCell;

    /// <summary>
    /// Only SetGroundWater sets this; until then the roots draw their full extraction capacity.
    /// </summary>
    public bool useGroundWater;

    public float deepGroundWater;

    public float shallowGroundWater;

    /// <summary>
    /// The matching Set method turns these flags on, and this class never clears them.
    /// </summary>
    public bool useEnvironmentTemperature;

    public float environmentTemperature;

    public bool useWindStrength;

    public float windStrength;

    /// <summary>
    /// Multiplies every sunlight amount added to the daily total; sunLightCollectedByLeaves does
    /// not apply it.
    /// </summary>
    public float sunLightAvailable;

    /// <summary>
    /// Sets the defaults the test expectations are built on; the output lists stay null until
    /// Calculate or ProcessStatsOfBranch creates them.
    /// </summary>
    public PlantStatsCalculator()
    {
        this.useNewWaterSystem = true;
        this.amountOfSunlightALeafCollectsPerDay = 1f;
        this.amountOfSunlightABranchCollectsPerDay = 0.75f;
        this.amountOfEnergyABranchUsesPerDay = 0.2f;
        this.damageDoneByLeafOutsideTemperatureRange = 2;
        this.damageDoneByLeafThatCannotHandleTheWindStrength = 2;
        this.energyARootUsesPerDay = 0.15f;
        this.energyFactorARootUsesPerDay = 0.01f;
        this.energyFactorARootCreatesPerDay = 0.25f;
        this.influenceBarkHasOnAge = 10f;
        this.energyNeededForPollenProduction = 1f;
        this.energyNeededForFruitProduction = 10f;
        this.percentageReadyIsAlmostReady = 0.75f;
        this.waterCollectedPerRootCoverage = 2f;
        this.healthDeterioratesAtAge = 9f;
        this.healthDeteriorationRatePerDayAtOldAge = 8f;
        this.lowestEdibleBodyPart = -1f;
        this.minimumRootCoverage = 2f;
        this.maximumRootCoverage = 10f;
        this.minimumRootDepth = 3f;
        this.maximumRootDepth = 12f;
        this.maximumWaterAvailableInCell = 20f;
        this.sunLightAvailable = 1f;
    }

    public virtual void SetEnvironmentTemperature(float environmentTemperature)
    {
        this.useEnvironmentTemperature = true;
        this.environmentTemperature = environmentTemperature;
    }

    public virtual void SetWindStrength(float windStrength)
    {
        this.useWindStrength = true;
        this.windStrength = windStrength;
    }

    /// <summary>
    /// The arguments come deep first, then shallow.
    /// </summary>
    public virtual void SetGroundWater(float deep, float shallow)
    {
        this.useGroundWater = true;
        this.shallowGroundWater = shallow;
        this.deepGroundWater = deep;
    }

    public virtual void SetSunLightAvailable(float sunLightAvailable)
    {
        this.sunLightAvailable = sunLightAvailable;
    }

    /// <summary>
    /// Recomputes the outputs for one plant; numberOfBranches is not reset here, so it keeps
    /// counting across calls on the same instance.
    /// </summary>
    public virtual void Calculate(PlantDefinition plant)
    {
        this.bark = plant.bark;
        this.sunLightCollectedByStem = 0f;
        this.sunLightCollectedByLeaves = 0f;
        this.sunLightCollectedPerDay = 0f;
        this.waterCollectedPerDay = 0f;
        this.sunLightUsedPerDay = 0f;
        this.waterUsedPerDay = 0f;
        this.sunLightNotUsedPerDay = 0f;
        this.waterNotUsedPerDay = 0f;
        this.energyCreatedPerDay = 0f;
        this.energyUsedPerDay = 0f;
        this.energyProfitPerDay = 0f;
        this.maximumAge = 0;
        this.expectedAmountOfFruits = 0;
        this.damagePerDay = 0f;
        this.damageByDrought = false;
        this.damageByLowTemperature = false;
        this.damageByHighTemperature = false;
        this.damageByWind = false;
        this.minimumTemperatureThisPlantCanHandle = -100f;
        this.maximumTemperatureThisPlantCanHandle = 100f;
        this.maximumWindStrengthThisPlantCanHandle = 100f;
        // With the defaults this is 0.75 × 10 = 7.5.
        this.almostReadyThreshold = this.percentageReadyIsAlmostReady * this.energyNeededForFruitProduction;
        this.ovuleSizes = new List<float>();
        this.leafSizes = new List<float>();
        this.leafCapacities = new List<float>();
        this.stamenSizes = new List<float>();
        this.stigmaSizes = new List<float>();
        this.bodyPartHeights = new List<float>();
        if (plant.stem != null)
        {
            // Stem parts are numbered from 1, so the first part's height is 1 and it is exempt
            // from upkeep below.
            this.currentStemPartIndex = 1;
            int stemIndex = 0;
            BranchPartDefinition[] stemParts = plant.stem;
            for (int stemLength = stemParts.Length; stemIndex < stemLength; stemIndex++)
            {
                System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(stemParts[stemIndex].children);
                while (enumerator.MoveNext())
                {
                    System.Collections.DictionaryEntry de = (System.Collections.DictionaryEntry)enumerator.Current;
                    // Dispatch compares exact runtime types, so a subclass of one of these
                    // definitions matches no case and adds nothing; a null child throws on
                    // GetType.
                    Type type = de.Value.GetType();
                    UnityRuntimeServices.Update(enumerator, de);
                    if (RuntimeServices.EqualityOperator(type, typeof(BranchDefinition)))
                    {
                        this.ProcessStatsOfBranch(de.Value as BranchDefinition);
                        UnityRuntimeServices.Update(enumerator, de);
                    }
                    else if (RuntimeServices.EqualityOperator(type, typeof(LeafDefinition)))
                    {
                        this.ProcessLeaf(de.Value as LeafDefinition);
                        UnityRuntimeServices.Update(enumerator, de);
                        this.bodyPartHeights.Add((float)this.currentStemPartIndex);
                    }
                    else if (RuntimeServices.EqualityOperator(type, typeof(OvuleDefinition)))
                    {
                        OvuleDefinition ovuleDefinition = de.Value as OvuleDefinition;
                        UnityRuntimeServices.Update(enumerator, de);
                        this.ovuleSizes.Add(ovuleDefinition.scale);
                        this.bodyPartHeights.Add((float)this.currentStemPartIndex);
                    }
                    else if (RuntimeServices.EqualityOperator(type, typeof(StamenDefinition)))
                    {
                        StamenDefinition stamenDefinition = de.Value as StamenDefinition;
                        UnityRuntimeServices.Update(enumerator, de);
                        this.stamenSizes.Add(stamenDefinition.scale);
                    }
                    else if (RuntimeServices.EqualityOperator(type, typeof(StigmaDefinition)))
                    {
                        StigmaDefinition stigmaDefinition = de.Value as StigmaDefinition;
                        UnityRuntimeServices.Update(enumerator, de);
                        this.stigmaSizes.Add(stigmaDefinition.scale);
                    }
                }
                // Bark stops the stem collecting sunlight; at full light each bare stem part adds
                // 0.75.
                if (!this.bark)
                {
                    this.sunLightCollectedPerDay += this.amountOfSunlightABranchCollectsPerDay * this.sunLightAvailable;
                    this.sunLightCollectedByStem += this.amountOfSunlightABranchCollectsPerDay * this.sunLightAvailable;
                }
                // Stem part i from 2 upward costs 0.2 × i, so a three-part stem costs 0.4 + 0.6 =
                // 1.0.
                if (this.currentStemPartIndex > 1)
                {
                    this.energyUsedPerDay += this.amountOfEnergyABranchUsesPerDay * (float)this.currentStemPartIndex;
                }
                this.currentStemPartIndex++;
            }
        }
        if (this.useNewWaterSystem)
        {
            // Coverage 10 × 2 gives capacity 20; with ground water on, the roots take the smaller
            // of that capacity and what their depth band offers.
            this.waterExtractionCapacity = (float)plant.rootCoverage * this.waterCollectedPerRootCoverage;
            if (this.useGroundWater)
            {
                this.waterAvailable = this.CalculateWaterAvailableAtRootDepth(plant.rootDepth);
                if (this.waterAvailable <= this.waterExtractionCapacity)
                {
                    this.waterCollectedPerDay = this.waterAvailable;
                }
                else
                {
                    this.waterCollectedPerDay = this.waterExtractionCapacity;
                }
            }
            else
            {
                this.waterCollectedPerDay = this.waterExtractionCapacity;
            }
        }
        else
        {
            // In the old model, depth 10 × coverage 10 × 0.25 gives 25, added to the 0 set at the
            // start.
            this.waterCollectedPerDay += (float)plant.rootDepth * (float)plant.rootCoverage * this.energyFactorARootCreatesPerDay;
        }
        // Root upkeep is a flat 0.15, whatever the root size.
        this.energyUsedPerDay += this.energyARootUsesPerDay;
        // Sunlight and water turn into energy one for one, so the smaller supply is used fully and
        // the surplus of the other is left over; on a tie the else branch gives the same numbers.
        if (this.waterCollectedPerDay > this.sunLightCollectedPerDay)
        {
            this.energyCreatedPerDay = this.sunLightCollectedPerDay;
            this.sunLightUsedPerDay = this.sunLightCollectedPerDay;
            this.waterUsedPerDay = this.sunLightCollectedPerDay;
            this.sunLightNotUsedPerDay = 0f;
            this.waterNotUsedPerDay = this.waterCollectedPerDay - this.waterUsedPerDay;
        }
        else
        {
            this.energyCreatedPerDay = this.waterCollectedPerDay;
            this.sunLightUsedPerDay = this.waterCollectedPerDay;
            this.waterUsedPerDay = this.waterCollectedPerDay;
            this.sunLightNotUsedPerDay = this.sunLightCollectedPerDay - this.sunLightUsedPerDay;
            this.waterNotUsedPerDay = 0f;
        }
        this.energyProfitPerDay = this.energyCreatedPerDay - this.energyUsedPerDay;
        // Profit is floored at 0, which also keeps expectedAmountOfFruits from going negative.
        if (this.energyProfitPerDay < 0f)
        {
            this.energyProfitPerDay = 0f;
        }
        this.maximumAge = (int)this.influenceBarkHasOnAge;
        if (this.bodyPartHeights.Count > 0)
        {
            // Count / 2 is integer division before the cast, so Round changes nothing: 5 heights
            // give index 2, the true middle, and 4 heights give index 2, the upper of the two
            // middle values.
            int index = (int)Mathf.Round((float)(this.bodyPartHeights.Count / 2));
            this.bodyPartHeights.Sort();
            this.medianBodyPartHeight = this.bodyPartHeights[index];
            float lowestBodyPartHeight = this.bodyPartHeights[0];
            // Heights start at 1, so subtracting 1 and dividing by the last stem index maps the
            // lowest part onto 0 to 1. Height 2 on a three-part stem gives 0.5, and a one-part
            // stem gives 0.
            this.lowestEdibleBodyPart = plant.stem.Length > 1 ? (lowestBodyPartHeight - 1f) / (float)(plant.stem.Length - 1) : 0f;
        }
        else
        {
            this.medianBodyPartHeight = -1f;
            this.lowestEdibleBodyPart = -1f;
        }
        // This is lifetime profit over fruit cost, rounded down, then capped at the ovule count:
        // floor(6.5 × 10 / 10) = 6 becomes 2 with two ovules.
        this.expectedAmountOfFruits = (int)Mathf.Floor(this.energyProfitPerDay * (float)this.maximumAge / this.energyNeededForFruitProduction);
        if ((float)this.expectedAmountOfFruits > (float)this.ovuleSizes.Count)
        {
            this.expectedAmountOfFruits = this.ovuleSizes.Count;
        }
        // This uses the same formula as PlantCanSurviveAtGroundSoftness; equal coverage bounds
        // would divide by zero and give infinity or NaN.
        this.minimumSoftnessThisPlantRequires = ((float)plant.rootCoverage - this.minimumRootCoverage) / (this.maximumRootCoverage - this.minimumRootCoverage);
    }

    /// <summary>
    /// Adds a side branch's upkeep and children to the running totals without resetting them,
    /// recursing into nested branches. Leaves and ovules take currentStemPartIndex as their height,
    /// meaning the stem part the branch hangs from, not their place on the branch.
    /// </summary>
    public virtual void ProcessStatsOfBranch(BranchDefinition branch)
    {
        this.numberOfBranches++;
        int branchPartNumber = 1;
        // Missing lists are created here so the method can run without Calculate, but
        // bodyPartHeights is not among them and must exist before any leaf or ovule is reached.
        if (RuntimeServices.EqualityOperator(this.ovuleSizes, null))
        {
            this.ovuleSizes = new List<float>();
        }
        if (RuntimeServices.EqualityOperator(this.leafSizes, null))
        {
            this.leafSizes = new List<float>();
        }
        if (RuntimeServices.EqualityOperator(this.leafCapacities, null))
        {
            this.leafCapacities = new List<float>();
        }
        if (RuntimeServices.EqualityOperator(this.stamenSizes, null))
        {
            this.stamenSizes = new List<float>();
        }
        if (RuntimeServices.EqualityOperator(this.stigmaSizes, null))
        {
            this.stigmaSizes = new List<float>();
        }
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(branch.parts);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is BranchPartDefinition))
            {
                current = RuntimeServices.Coerce(current, typeof(BranchPartDefinition));
            }
            BranchPartDefinition branchPartDefinition = (BranchPartDefinition)current;
            System.Collections.IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(branchPartDefinition.children);
            UnityRuntimeServices.Update(enumerator, branchPartDefinition);
            while (enumerator2.MoveNext())
            {
                System.Collections.DictionaryEntry de = (System.Collections.DictionaryEntry)enumerator2.Current;
                Type type = de.Value.GetType();
                UnityRuntimeServices.Update(enumerator2, de);
                if (RuntimeServices.EqualityOperator(type, typeof(BranchDefinition)))
                {
                    this.ProcessStatsOfBranch(de.Value as BranchDefinition);
                    UnityRuntimeServices.Update(enumerator2, de);
                }
                else if (RuntimeServices.EqualityOperator(type, typeof(LeafDefinition)))
                {
                    this.ProcessLeaf(de.Value as LeafDefinition);
                    UnityRuntimeServices.Update(enumerator2, de);
                    this.bodyPartHeights.Add((float)this.currentStemPartIndex);
                }
                else if (RuntimeServices.EqualityOperator(type, typeof(OvuleDefinition)))
                {
                    OvuleDefinition ovuleDefinition = de.Value as OvuleDefinition;
                    UnityRuntimeServices.Update(enumerator2, de);
                    this.ovuleSizes.Add(ovuleDefinition.scale);
                    this.bodyPartHeights.Add((float)this.currentStemPartIndex);
                }
                else if (RuntimeServices.EqualityOperator(type, typeof(StamenDefinition)))
                {
                    StamenDefinition stamenDefinition = de.Value as StamenDefinition;
                    UnityRuntimeServices.Update(enumerator2, de);
                    this.stamenSizes.Add(stamenDefinition.scale);
                }
                else if (RuntimeServices.EqualityOperator(type, typeof(StigmaDefinition)))
                {
                    StigmaDefinition stigmaDefinition = de.Value as StigmaDefinition;
                    UnityRuntimeServices.Update(enumerator2, de);
                    this.stigmaSizes.Add(stigmaDefinition.scale);
                }
            }
            // Part n of a branch costs 0.2 × n from the first part on, unlike the stem: two parts
            // cost 0.6 and three cost 1.2.
            this.energyUsedPerDay += this.amountOfEnergyABranchUsesPerDay * (float)branchPartNumber;
            branchPartNumber++;
        }
    }

    /// <summary>
    /// Adds one leaf's sunlight, upkeep, size and capacity, then checks it against wind and
    /// temperature and tightens the plant-wide limits.
    /// </summary>
    public virtual void ProcessLeaf(LeafDefinition leaf)
    {
        // The per-leaf total ignores sunLightAvailable while the daily total applies it:
        // sunLightCaught 2 at availability 0.3 adds 2 here and 0.6 below.
        this.sunLightCollectedByLeaves += this.amountOfSunlightALeafCollectsPerDay * leaf.sunLightCaught;
        this.sunLightCollectedPerDay += this.amountOfSunlightALeafCollectsPerDay * leaf.sunLightCaught * this.sunLightAvailable;
        this.energyUsedPerDay += this.amountOfEnergyALeafUsesPerDay;
        this.leafSizes.Add(leaf.scale);
        this.leafCapacities.Add(leaf.sunLightCaught);
        if (this.useWindStrength)
        {
            // A leaf withstands wind up to windResistance / 5, with 0.01 slack: resistance 2
            // handles 0.4, and wind 0.5 adds 2 damage.
            float windStrengthLeafCanHandle = leaf.windResistance / 5f;
            if (!(this.windStrength - 0.01f <= windStrengthLeafCanHandle))
            {
                this.damagePerDay += (float)this.damageDoneByLeafThatCannotHandleTheWindStrength;
                this.damageByWind = true;
            }
        }
        // The plant-wide limit keeps the smallest raw windResistance, not the divided-by-5 value
        // used for damage.
        if (leaf.windResistance < this.maximumWindStrengthThisPlantCanHandle)
        {
            this.maximumWindStrengthThisPlantCanHandle = leaf.windResistance;
        }
        if (this.useEnvironmentTemperature)
        {
            // Leaf limits are in degrees while environmentTemperature is a 0 to 1 proportion, so
            // the limits are converted: -10 to 10 becomes 0.4 to 0.6, and 0.2 or 0.8 each cost 2
            // damage.
            if (this.environmentTemperature > PlantStats.TemperatureToProportion(leaf.maximumTemperature) || this.environmentTemperature < PlantStats.TemperatureToProportion(leaf.minimumTemperature))
            {
                this.damagePerDay += (float)this.damageDoneByLeafOutsideTemperatureRange;
                if (this.environmentTemperature > PlantStats.TemperatureToProportion(leaf.maximumTemperature))
                {
                    this.damageByHighTemperature = true;
                }
                else
                {
                    this.damageByLowTemperature = true;
                }
            }
        }
        // The plant handles only the range every leaf handles, the lowest maximum and the highest
        // minimum, kept in degrees.
        if (leaf.maximumTemperature < this.maximumTemperatureThisPlantCanHandle)
        {
            this.maximumTemperatureThisPlantCanHandle = leaf.maximumTemperature;
        }
        if (leaf.minimumTemperature > this.minimumTemperatureThisPlantCanHandle)
        {
            this.minimumTemperatureThisPlantCanHandle = leaf.minimumTemperature;
        }
    }

    /// <summary>
    /// Splits the root depth range into thirds rounded to whole units; 3 to 12 gives a third of 3
    /// and limits of 6 and 9. Depths below 6 get shallow water, above 9 deep water, and 6 to 9
    /// inclusive the mean of both, each scaled by maximumWaterAvailableInCell.
    /// </summary>
    public virtual float CalculateWaterAvailableAtRootDepth(int depth)
    {
        float thirdOfRootDepthRange = Mathf.Round((this.maximumRootDepth - this.minimumRootDepth) / 3f);
        float shallowDepthLimit = this.minimumRootDepth + thirdOfRootDepthRange;
        float deepDepthLimit = this.minimumRootDepth + thirdOfRootDepthRange * 2f;
        if ((float)depth < shallowDepthLimit)
        {
            return this.shallowGroundWater * this.maximumWaterAvailableInCell;
        }
        if ((float)depth > deepDepthLimit)
        {
            return this.deepGroundWater * this.maximumWaterAvailableInCell;
        }
        return (this.shallowGroundWater + this.deepGroundWater) / 2f * this.maximumWaterAvailableInCell;
    }

    /// <summary>
    /// Needs no prior Calculate; the plant survives when the softness is at least its required
    /// value, so coverage 7 needs (7 - 2) / 8 = 0.625.
    /// </summary>
    public virtual bool PlantCanSurviveAtGroundSoftness(PlantDefinition plant, float softness)
    {
        float minimumSoftnessRequired = ((float)plant.rootCoverage - this.minimumRootCoverage) / (this.maximumRootCoverage - this.minimumRootCoverage);
        return minimumSoftnessRequired <= softness;
    }
}
