/*
 * Checks that a time line saved as JSON and read back from a file matches the one it came from. It
 * runs once under the current culture and once under a culture that writes decimals with a comma.
 * Both tests run one shared helper and then report through Complete. The helper builds a small
 * world with one plant and one animal, runs it three days, saves, reloads and compares the two
 * worlds through the descriptions made by DescribeCell and DescribeSpecies.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

[System.Serializable]
public class TimeLineJsonTests : TestCollectionObject
{
	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[] {
			new TestCallable(ATimeLineSavedToJsonAndLoadedBackHoldsTheSameOrganismsAndSpecies),
			new TestCallable(ATimeLineSavedWhereTheDecimalSeparatorIsACommaLoadsBackTheSame)
		};
	}

	public virtual bool ATimeLineSavedToJsonAndLoadedBackHoldsTheSameOrganismsAndSpecies()
	{
		AssertSavedTimeLineLoadsBackTheSame();
		return Complete(MethodBase.GetCurrentMethod());
	}

	public virtual bool ATimeLineSavedWhereTheDecimalSeparatorIsACommaLoadsBackTheSame()
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		// nl-NL writes 0.5 as "0,5". The finally block puts the earlier culture back even when the
		// helper throws, so tests run after this one keep the original culture.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
		try { AssertSavedTimeLineLoadsBackTheSame(); }
		finally { Thread.CurrentThread.CurrentCulture = culture; }
		return Complete(MethodBase.GetCurrentMethod());
	}

	public virtual void AssertSavedTimeLineLoadsBackTheSame()
	{
		// The softness, shallow ground water, deep ground water and temperature layers all share
		// one array of 25 ones, while wind strength gets its own array of 25 zeros.
		float[] soil = new float[25];
		for (int i = 0; i < soil.Length; i++) soil[i] = 1;
		ScenarioDefinition scenario = new ScenarioDefinition();
		scenario.softness0 = scenario.shallowGroundWater0 = scenario.deepGroundWater0 = scenario.temperature0 = soil;
		scenario.windStrength0 = new float[25];

		TimeLine timeLine = TimeLine.CreateSimpleTimeLine();
		timeLine.evolution = false;
		timeLine.ManuallyAddPlantToLocation(PlantDefinition.CreateSimplePlant(), 0, 33);
		AnimalDefinition animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[] { new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2) };
		animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
		animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animal.instincts = new InstinctDefinition[] { new InstinctDefinition(InstinctConditionSense.See, 0.5f, InstinctAction.GoTowards) };
		timeLine.ManuallyAddAnimalToLocation(animal, 0, 44);
		// Saving after three simulated days means the dayIndex and line.Count checks below compare
		// a time line that has advanced.
		timeLine.JumpAhead(3);

		string path = Path.Combine(Application.persistentDataPath, "test_timeline.save");
		File.WriteAllText(path, timeLine.CreateJsonRepresentation());
		TimeLine loaded = TimeLine.JsonFileToTimeLine(path, scenario, new Hashtable(), "Resources/BodyParts/");
		File.Delete(path);

		AssertEquals(loaded.dayIndex, timeLine.dayIndex);
		AssertEquals(loaded.line.Count, timeLine.line.Count);
		AssertEquals(loaded.today.areas.Length, 1);
		// Only the first 100 cells of the single area are compared, which covers both placements,
		// at 33 and 44.
		for (int cellIndex = 0; cellIndex < 100; cellIndex++)
		{
			// Both sides are described under the same thread culture, so number formatting alone
			// cannot make the strings differ.
			AssertEquals(DescribeCell(loaded.today.areas[0].cells[cellIndex]), DescribeCell(timeLine.today.areas[0].cells[cellIndex]));
		}
		SpeciesDefinition[] species = timeLine.today.GetAllSpecies();
		SpeciesDefinition[] loadedSpecies = loaded.today.GetAllSpecies();
		AssertEquals(loadedSpecies.Length, species.Length);
		// The loop is bounded by both lengths, so a length mismatch, already reported by the count
		// check, does not index past the shorter array.
		for (int speciesIndex = 0; speciesIndex < species.Length && speciesIndex < loadedSpecies.Length; speciesIndex++)
		{
			AssertEquals(DescribeSpecies(loadedSpecies[speciesIndex]), DescribeSpecies(species[speciesIndex]));
		}
		// The animal at location 44 must still belong to a species of the same name after loading.
		AssertEquals(loaded.today.GetSpeciesOfAnimalWithIndex(0, 44).name, timeLine.today.GetSpeciesOfAnimalWithIndex(0, 44).name);
	}

	public virtual string DescribeCell(WorldCell cell)
	{
		// An empty cell gives an empty string, and a plant that is not a LivingPlant adds nothing.
		string description = string.Empty;
		LivingPlant plant = cell.plant as LivingPlant;
		if (plant != null) description += plant.definition.CreateMinifiedDescription() + " age " + plant.age + " health " + plant.health + " fruit " + string.Join(" ", Array.ConvertAll(plant.energySavedPerFruit, e => e.ToString()));
		if (cell.animal != null) description += " | " + cell.animal.definition.CreateMinifiedDescription() + " age " + cell.animal.age + " energy " + cell.animal.energy + " instincts " + cell.animal.definition.instincts.Length;
		return description;
	}

	public virtual string DescribeSpecies(SpeciesDefinition species)
	{
		return species.name + " animal " + species.isAnimal + " living " + species.numberOfLivingOrganisms + " years " + species.numberOfYearsNotExtinct + " example " + species.exampleOrganism.CreateMinifiedDescription();
	}
}
