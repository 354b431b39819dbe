/*
 * Simulates one plant's life a day at a time. The constructor stores the environment and, unless
 * skipStats is set, calls FillStats, which runs a PlantStatsCalculator on the definition and
 * copies its sizes and its water, sunlight, energy, damage and age figures into fields. It also
 * resets the per-ovule savings and per-stamen pollen arrays. LiveADay spends the day's energy
 * profit first on pollen and then on fruits in ovule order, then ages and damages the plant.
 * Pollinate stores a blended child definition that GetOffspringDefinition hands out once, and
 * Clone copies the figures without rerunning the calculator.
 */
using System;
using System.Globalization;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class LivingPlant : LifeForm, IWorldCellContent
{
	public float sunLightCollectedPerDay;
	public float waterCollectedPerDay;
	public float[] ovuleSizes;
	public float[] leafCapacities;
	public float[] stamenSizes;
	public float[] stigmaSizes;
	public float sunLightUsedPerDay;
	public float waterUsedPerDay;
	public float sunLightNotUsedPerDay;
	public float waterNotUsedPerDay;
	/// <summary>
	/// Energy put aside for each ovule, in the same order as ovuleSizes; -1 marks an ovule whose
	/// fruit is finished, and LiveADay skips it.
	/// </summary>
	public float[] energySavedPerFruit;
	public float energyCreatedPerDay;
	public float energyUsedPerDay;
	public float energyProfitPerDay;
	public int expectedAmountOfFruits;
	public float damagePerDay;
	public float sunLightAvailable;
	public float waterAvailable;
	public float waterExtractionCapacity;
	public bool damageByDrought;
	public bool damageByLowTemperature;
	public bool damageByHighTemperature;
	public bool damageByWind;
	public float healthDeterioratesAtAge;
	public float healthDeteriorationRatePerDayAtOldAge;
	public float energyNeededForPollenProduction;
	public float energyNeededForFruitProduction;
	/// <summary>
	/// Rebuilt at the start of every LiveADay; it lists the ovule indices whose fruit reached
	/// energyNeededForFruitProduction that day.
	/// </summary>
	public Array indicesOfFruitsThatAreReady;
	public Array indicesOfFruitsThatAreAlmostReady;
	public float almostReadyThreshold;
	public PlantDefinition definition;
	public PlantStatsCalculator plantStatsCalculator;
	public bool useSexualReproduction;
	/// <summary>
	/// One entry per stamen; LiveADay sets an entry to 1 on a day when the budget paid for that
	/// stamen's pollen.
	/// </summary>
	public int[] pollenCreatedPerStamen;
	/// <summary>
	/// Goes up by one on each day the pollen step runs on a plant with at least one stamen, whether
	/// or not any pollen was paid for.
	/// </summary>
	public int pollenSpreadPerStamen;
	/// <summary>
	/// Set by Pollinate. While it is true LiveADay makes no pollen, and GetOffspringDefinition
	/// clears it when it hands out the blend.
	/// </summary>
	public bool fertilized;
	public PlantDefinition plantDefinitionForChild;
	public float windStrength;
	public float environmentTemperature;
	public float shallowGroundWater;
	public float deepGroundWater;
	public float medianBodyPartHeight;
	/// <summary>
	/// skipStats lets Clone create an instance without running the calculator, because Clone copies
	/// the calculated figures over itself.
	/// </summary>
	public LivingPlant(PlantDefinition definition, float windStrength, float environmentTemperature, float shallowGroundWater, float deepGroundWater, float sunLightAvailable, bool skipStats) : base()
	{
		this.sunLightAvailable = 1;
		this.indicesOfFruitsThatAreReady = new Array();
		this.indicesOfFruitsThatAreAlmostReady = new Array();
		this.plantStatsCalculator = new PlantStatsCalculator();
		this.definition = definition;
		this.windStrength = windStrength;
		this.environmentTemperature = environmentTemperature;
		this.shallowGroundWater = shallowGroundWater;
		this.deepGroundWater = deepGroundWater;
		this.sunLightAvailable = sunLightAvailable;
		if(!skipStats) FillStats();
	}
	/// <summary>
	/// Runs one day. The profit is spent in a fixed order (stamens, then ovules), so early stamens
	/// and ovules are served before later ones. Health and age are updated afterwards, whatever was
	/// bought.
	/// </summary>
	public virtual void LiveADay ()
	{
		// Working budget for the day; each purchase below takes from this local copy, and
		// energyProfitPerDay itself never changes here.
		float currentEnergyProfit = this.energyProfitPerDay;
		this.indicesOfFruitsThatAreReady = new Array();
		this.indicesOfFruitsThatAreAlmostReady = new Array();
		int physicalIndex = 0;
		if(this.useSexualReproduction && this.fertilized == false)
		{
			float[] stamens = this.stamenSizes;
			for(int stamenIndex = 0; stamenIndex < stamens.Length;++stamenIndex)
			{
				// Each stamen in turn gets pollen if the remaining budget covers its cost. For
				// example, with profit 5 and cost 2, two stamens are paid (5 to 3 to 1) and the
				// third is skipped, leaving 1 for fruits.
				if(!(currentEnergyProfit < this.energyNeededForPollenProduction))
				{
					this.pollenCreatedPerStamen[physicalIndex] = 1;
					currentEnergyProfit = currentEnergyProfit - this.energyNeededForPollenProduction;
				}
				physicalIndex++;
			}
			if(this.stamenSizes.Length > 0) 
				this.pollenSpreadPerStamen = this.pollenSpreadPerStamen + 1;
		}
		physicalIndex = 0;
		float[] ovules = this.ovuleSizes;
		for(int ovuleIndex = 0; ovuleIndex < ovules.Length;++ovuleIndex)
		{
			// Finished fruits cost nothing and do not stop the loop.
			if(this.energySavedPerFruit[physicalIndex] == -1)
			{
				physicalIndex++;
				continue;
			}
			// If the savings plus the budget fall short, the whole remaining budget is banked in
			// this ovule and the loop stops, so later ovules get nothing that day. For example,
			// savings 1, budget 1 and cost 4 leave savings of 2.
			if(!((this.energySavedPerFruit[physicalIndex] + currentEnergyProfit) >= this.energyNeededForFruitProduction))
			{
				this.energySavedPerFruit[physicalIndex] = this.energySavedPerFruit[physicalIndex] + currentEnergyProfit;
				break;
			}
			else
			{
				this.indicesOfFruitsThatAreReady.Push(physicalIndex);
				// Only the shortfall is charged: with cost 4, savings 1 and budget 5, the fruit is
				// ready and 2 carries on to the next ovule.
				currentEnergyProfit = currentEnergyProfit - (this.energyNeededForFruitProduction - this.energySavedPerFruit[physicalIndex]);
				this.energySavedPerFruit[physicalIndex] = -1;
				physicalIndex++;
			}
		}
		age = age + 1;
		// Daily damage applies every day; the old-age rate is added on top once age reaches
		// healthDeterioratesAtAge.
		health = health - this.damagePerDay;
		if(age >= this.healthDeterioratesAtAge) 
			health = health - this.healthDeteriorationRatePerDayAtOldAge;
		// dying is set only here and is never cleared. Health of exactly 0 does not set it; only a
		// negative value does.
		if((age >= this.maximumAge) || (health < 0))
			dying = true;
		physicalIndex = 0;
	}
	public virtual void FillStats ()
	{
		// The environment is passed to the calculator before Calculate runs on the definition, and
		// the results are read back from the calculator afterwards.
		plantStatsCalculator.SetSunLightAvailable(this.sunLightAvailable);
		plantStatsCalculator.SetEnvironmentTemperature(this.environmentTemperature);
		plantStatsCalculator.SetGroundWater(this.deepGroundWater, this.shallowGroundWater);
		plantStatsCalculator.SetWindStrength(this.windStrength);
		plantStatsCalculator.Calculate(this.definition);
		this.ovuleSizes = plantStatsCalculator.ovuleSizes.ToArray ();
		this.leafCapacities = plantStatsCalculator.leafCapacities.ToArray ();
		this.stamenSizes = plantStatsCalculator.stamenSizes.ToArray ();
		this.stigmaSizes = plantStatsCalculator.stigmaSizes.ToArray ();
		this.waterCollectedPerDay = plantStatsCalculator.waterCollectedPerDay;
		this.sunLightCollectedPerDay = plantStatsCalculator.sunLightCollectedPerDay;
		this.waterUsedPerDay = plantStatsCalculator.waterUsedPerDay;
		this.sunLightUsedPerDay = plantStatsCalculator.sunLightUsedPerDay;
		this.waterNotUsedPerDay = plantStatsCalculator.waterNotUsedPerDay;
		this.sunLightNotUsedPerDay = plantStatsCalculator.sunLightNotUsedPerDay;
		this.damagePerDay = plantStatsCalculator.damagePerDay;
		this.damageByDrought = plantStatsCalculator.damageByDrought;
		this.damageByLowTemperature = plantStatsCalculator.damageByLowTemperature;
		this.damageByHighTemperature = plantStatsCalculator.damageByHighTemperature;
		this.damageByWind = plantStatsCalculator.damageByWind;
		this.waterExtractionCapacity = plantStatsCalculator.waterExtractionCapacity;
		this.waterAvailable = plantStatsCalculator.waterAvailable;
		this.energyUsedPerDay = plantStatsCalculator.energyUsedPerDay;
		this.energyCreatedPerDay = plantStatsCalculator.energyCreatedPerDay;
		this.energyProfitPerDay = plantStatsCalculator.energyProfitPerDay;
		this.maximumAge = plantStatsCalculator.maximumAge;
		this.maximumHealth = plantStatsCalculator.maximumAge;
		this.healthDeterioratesAtAge = plantStatsCalculator.healthDeterioratesAtAge;
		this.healthDeteriorationRatePerDayAtOldAge = plantStatsCalculator.healthDeteriorationRatePerDayAtOldAge;
		this.health = plantStatsCalculator.maximumAge;
		this.energyNeededForPollenProduction = plantStatsCalculator.energyNeededForPollenProduction;
		this.energyNeededForFruitProduction = plantStatsCalculator.energyNeededForFruitProduction;
		this.almostReadyThreshold = plantStatsCalculator.almostReadyThreshold;
		this.expectedAmountOfFruits = plantStatsCalculator.expectedAmountOfFruits;
		// Every ovule starts with 0 saved energy, which gives LiveADay one slot per ovule.
		int physicalIndex = default(int);
		if(this.ovuleSizes != null)
		{
			physicalIndex = 0;
			this.energySavedPerFruit = new float[this.ovuleSizes.Length];
			float[] ovules = this.ovuleSizes;
			for(int ovuleIndex = 0; ovuleIndex < ovules.Length;++ovuleIndex)
			{
				this.energySavedPerFruit[physicalIndex] = 0;
				physicalIndex++;
			}
		}
		// Pollen counts are set up with one int per stamen, starting at 0.
		if(this.stamenSizes != null)
		{
			physicalIndex = 0;
			this.pollenCreatedPerStamen = new int[this.stamenSizes.Length];
			float[] stamens = this.stamenSizes;
			for(int stamenIndex = 0; stamenIndex < stamens.Length;++stamenIndex)
			{
				this.pollenCreatedPerStamen[physicalIndex] = 0;
			}
		}
		// This only switches sexual reproduction off, when there are no stigmas or no stamens;
		// otherwise the field keeps whatever value it already had.
		if(this.stigmaSizes.Length == 0 || this.stamenSizes.Length == 0)
			this.useSexualReproduction = false;
		this.medianBodyPartHeight = plantStatsCalculator.medianBodyPartHeight;
	}
	/// <summary>
	/// Marks the plant fertilized and stores a blend of its own definition with the partner's as
	/// the next child's definition; a second call replaces the earlier blend.
	/// </summary>
	public virtual void Pollinate (PlantDefinition plantDefinitionToBlendWith)
	{
		fertilized = true;
		OrganismBlender organismBlender = new OrganismBlender();
		plantDefinitionForChild = (PlantDefinition)organismBlender.BlendOrganisms(definition, plantDefinitionToBlendWith);
	}
	/// <summary>
	/// Returns a clone of the blended definition once per pollination, clearing fertilized; every
	/// other call returns a clone of the plant's own definition. The stored blend stays set but is
	/// used again only after another Pollinate.
	/// </summary>
	public virtual PlantDefinition GetOffspringDefinition ()
	{
		PlantDefinition offspringDefinition;
		if((fertilized) && (plantDefinitionForChild != null))
		{
			fertilized = false;
			offspringDefinition = plantDefinitionForChild.Clone() as PlantDefinition;
		}
		else
		{
			offspringDefinition = definition.Clone() as PlantDefinition;
		}
		return offspringDefinition;
	}
	/// <summary>
	/// Creates the copy with skipStats true and copies the figures, so the calculator is not rerun.
	/// The ovule, leaf, stamen and stigma arrays and the definition are shared by reference, while
	/// the savings and pollen arrays are new and zeroed. Age, dying, fertilized,
	/// useSexualReproduction and the child definition are not carried over.
	/// </summary>
	public virtual LivingPlant Clone ()
	{
		LivingPlant newLivingPlant = new LivingPlant(definition, windStrength, environmentTemperature, shallowGroundWater, deepGroundWater, sunLightAvailable, true);
		newLivingPlant.sunLightCollectedPerDay = sunLightCollectedPerDay;
		newLivingPlant.waterCollectedPerDay = waterCollectedPerDay;
		newLivingPlant.energyCreatedPerDay = energyCreatedPerDay;
		newLivingPlant.energyUsedPerDay = energyUsedPerDay;
		newLivingPlant.energyProfitPerDay = energyProfitPerDay;
		newLivingPlant.energyNeededForPollenProduction = energyNeededForPollenProduction;
		newLivingPlant.energyNeededForFruitProduction = energyNeededForFruitProduction;
		newLivingPlant.manuallyAdded = manuallyAdded;
		newLivingPlant.ovuleSizes = ovuleSizes;
		newLivingPlant.leafCapacities = leafCapacities;
		newLivingPlant.stamenSizes = stamenSizes;
		newLivingPlant.stigmaSizes = stigmaSizes;
		newLivingPlant.waterCollectedPerDay = waterCollectedPerDay;
		newLivingPlant.sunLightCollectedPerDay = sunLightCollectedPerDay;
		newLivingPlant.waterUsedPerDay = waterUsedPerDay;
		newLivingPlant.sunLightUsedPerDay = sunLightUsedPerDay;
		newLivingPlant.waterNotUsedPerDay = waterNotUsedPerDay;
		newLivingPlant.sunLightNotUsedPerDay = sunLightNotUsedPerDay;
		newLivingPlant.damagePerDay = damagePerDay;
		newLivingPlant.damageByDrought = damageByDrought;
		newLivingPlant.damageByLowTemperature = damageByLowTemperature;
		newLivingPlant.damageByHighTemperature = damageByHighTemperature;
		newLivingPlant.damageByWind = damageByWind;
		newLivingPlant.waterExtractionCapacity = waterExtractionCapacity;
		newLivingPlant.waterAvailable = waterAvailable;
		newLivingPlant.energyUsedPerDay = energyUsedPerDay;
		newLivingPlant.energyCreatedPerDay = energyCreatedPerDay;
		newLivingPlant.energyProfitPerDay = energyProfitPerDay;
		newLivingPlant.maximumAge = maximumAge;
		newLivingPlant.maximumHealth = maximumAge;
		newLivingPlant.healthDeterioratesAtAge = healthDeterioratesAtAge;
		newLivingPlant.healthDeteriorationRatePerDayAtOldAge = healthDeteriorationRatePerDayAtOldAge;
		newLivingPlant.health = maximumAge;
		newLivingPlant.energyNeededForPollenProduction = energyNeededForPollenProduction;
		newLivingPlant.energyNeededForFruitProduction = energyNeededForFruitProduction;
		newLivingPlant.almostReadyThreshold = almostReadyThreshold;
		newLivingPlant.expectedAmountOfFruits = expectedAmountOfFruits;
		int physicalIndex = default(int);
		if(this.ovuleSizes != null)
		{
			physicalIndex = 0;
			newLivingPlant.energySavedPerFruit = new float[this.ovuleSizes.Length];
			float[] ovules = this.ovuleSizes;
			for(int ovuleIndex = 0; ovuleIndex < ovules.Length;++ovuleIndex)
			{
				newLivingPlant.energySavedPerFruit[physicalIndex] = 0;
				physicalIndex++;
			}
		}
		if(this.stamenSizes != null)
		{
			physicalIndex = 0;
			newLivingPlant.pollenCreatedPerStamen = new int[this.stamenSizes.Length];
			float[] stamens = this.stamenSizes;
			for(int stamenIndex = 0; stamenIndex < stamens.Length;++stamenIndex)
			{
				newLivingPlant.pollenCreatedPerStamen[physicalIndex] = 0;
			}
		}
		if(this.stigmaSizes.Length == 0 || this.stamenSizes.Length == 0)
			newLivingPlant.useSexualReproduction = false;
		newLivingPlant.medianBodyPartHeight = this.medianBodyPartHeight;
		return newLivingPlant;
	}
	/// <summary>
	/// Builds the JSON by string concatenation: minified description, age, health, maximum health,
	/// dying, maximum age, manuallyAdded and the per-fruit savings. Numbers use the invariant
	/// culture, so decimals always use a dot.
	/// </summary>
	public virtual string CreateJsonRepresentation ()
	{
		string json = "{\"description\":\"" + definition.CreateMinifiedDescription() + "\",";
		json = json + ("\"age\":" + Convert.ToString(age, CultureInfo.InvariantCulture) + ",");
		json = json + ("\"health\":" + Convert.ToString(health, CultureInfo.InvariantCulture) + ",");
		json = json + ("\"maximumHealth\":" + Convert.ToString(maximumHealth, CultureInfo.InvariantCulture) + ",");
		json = json + ("\"dying\":" + JSONTools.BoolToJSON(dying) + ",");
		json = json + ("\"maximumAge\":" + Convert.ToString(maximumAge, CultureInfo.InvariantCulture) + ",");
		json = json + ("\"manuallyAdded\":" + JSONTools.BoolToJSON(manuallyAdded) + ",");
		json = json + "\"energySavedPerFruit\":[";
		int count = 0;
		float[] savedEnergies = this.energySavedPerFruit;
		for(int fruitIndex = 0; fruitIndex < savedEnergies.Length;++fruitIndex)
		{
			// count puts commas only between entries; savings 0, -1 and 2.5 give [0,-1,2.5], and
			// no ovules give [].
			if(count > 0)
				json = json + ",";
			json = json + savedEnergies[fruitIndex].ToString(CultureInfo.InvariantCulture);
			count++;
		}
		json = json + "]}";
		return json;
	}
}
