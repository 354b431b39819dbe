/*
 * Exercises the TimeLine simulation end to end. Builder methods make small plant and animal
 * definitions and a one-area world with a single plant in cell 55. Each test then shapes that
 * world before calling one TimeLine method and checking counts, indices or statuses: it may seed
 * Random, force the wind direction or push hand-made world states onto the line. GetTests hands
 * the harness every test wrapped in the nested Callable, so a test runs only if it is listed
 * there. Each test returns the bool from the inherited Complete or AssertAndComplete.
 * UnityEngine.Random is global, so only the tests that seed it first get a fixed sequence.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;

using Boo.Lang;
using UnityScript.Lang;


/// <summary>
/// Marked Serializable; the class declares no fields of its own, only builders and test methods.
/// </summary>
[System.Serializable]
public class TimeLineTests : TestCollectionObject {
	
	public TimeLineTests() {
	}
	
	/// <summary>
	/// Builds the list of tests in run order, and each lambda calls one test method and hands back
	/// its bool. A new test method runs only once an entry for it is added here. The arguments the
	/// harness passes to Call are ignored.
	/// </summary>
	public override Boo.Lang.ICallable[] GetTests() {
		return new Boo.Lang.ICallable[] {
			new Callable(() => this.LivingANumberOfDaysLeadsToTheCorrectNumberOfPlantsAndParticles()),
			new Callable(() => this.ParticlesMoveLongerWithHarderWinds()),
			new Callable(() => this.JumpingAheadLeadsToTheCorrectNumberOfDays()),
			new Callable(() => this.ThePlantDefinitionInAFruitIsACloneOfAnExistingFruit()),
			new Callable(() => this.SeedsDontFallOffTheGridWhenThereAreFewSeeds()),
			new Callable(() => this.IfASeedLandsOnATakenSpaceItKeepsGoing()),
			new Callable(() => this.CloningTheWorldStateReturnsANewIdenticalWorldState()),
			new Callable(() => this.PlantBelongsToSpeciesReturnsTheCorrectSpecies()),
			new Callable(() => this.TheDeterminedSpeciesStatusesAreCorrect()),
			new Callable(() => this.GetSpeciesOfPlantWithIndexReturnsTheCorrectSpecies()),
			new Callable(() => this.GetDemographicalDataForSpeciesWithIndexReturnsTheCorrectData()),
			new Callable(() => this.GetAveragedDemographicalDataForSpeciesAroundTimeReturnsTheCorrectData()),
			new Callable(() => this.ManuallyPlacingPlantsKillsPlantsThatAlreadyWhereThere()),
			new Callable(() => this.GetNumberOfSpeciesWithAgeReturnsTheCorrectNumber()),
			new Callable(() => this.ExterminateSpeciesRemovesAllPlantsAndParticlesOfASpecies()),
			new Callable(() => this.TheQueueOfDamagedPlantsIsNicelyFilledAndEmptied()),
			new Callable(() => this.SpeciesAreCorrectlyRegisteredPerArea()),
			new Callable(() => this.PreysAreCorrectlyDetected()),
			new Callable(() => this.InstinctsActivateOnCorrectOrganisms()),
			new Callable(() => this.InstinctsActivateOnCorrectEchos()),
			new Callable(() => this.AMeteoriteDecreasesSunLight())
		};
	}
	
	/// <summary>
	/// Baseline plant used by most tests: three stem parts of diameter 15, each with a leaf on its
	/// north side, and the third also with ovules south and west. One LeafDefinition instance and
	/// one OvuleDefinition instance fill every slot they appear in, so editing either after the
	/// fact changes it on all parts. The leaf gets a temperature range of -100 to 100 and wind
	/// resistance 100, 5 goes to the PlantDefinition constructor, and root depth and coverage are
	/// 10.
	/// </summary>
	public virtual PlantDefinition CreateSimplePlantDefinition() {
		var basicLeaf = new LeafDefinition(0, "basicLeaf");
		basicLeaf.sunLightCaught = 2;
		basicLeaf.minimumTemperature = -100;
		basicLeaf.maximumTemperature = 100;
		basicLeaf.windResistance = 100;
		var basicOvule = new OvuleDefinition("basicOvule");
		var stemPart1 = new BranchPartDefinition(15, new UnityEngine.Vector2(0, 0), 0.8f);
		var stemPart2 = new BranchPartDefinition(15, new UnityEngine.Vector2(0, 0), 0.7f);
		var stemPart3 = new BranchPartDefinition(15, new UnityEngine.Vector2(0, 0), 0.7f);
		stemPart1.children[BranchPartSide.North] = basicLeaf;
		stemPart2.children[BranchPartSide.North] = basicLeaf;
		stemPart3.children[BranchPartSide.North] = basicLeaf;
		stemPart3.children[BranchPartSide.South] = basicOvule;
		stemPart3.children[BranchPartSide.West] = basicOvule;
		var definition = new PlantDefinition(5);
		definition.stem = new BranchPartDefinition[] { stemPart1, stemPart2, stemPart3 };
		definition.rootDepth = 10;
		definition.rootCoverage = 10;
		return definition;
	}
	
	/// <summary>
	/// Second plant shape that differs from the simple one on every property set here. It has two
	/// stem parts of diameter 5 with non-zero vectors, one leaf on the south side of the first
	/// part, root depth 30, coverage 5 and 10 passed to the constructor. The extermination test
	/// relies on this difference to keep its species apart from the simple plant's.
	/// </summary>
	public virtual PlantDefinition CreateAlternativePlantDefinition() {
		var basicLeaf = new LeafDefinition(0, "basicLeaf");
		basicLeaf.sunLightCaught = 2;
		var basicOvule = new OvuleDefinition("basicOvule");
		var stemPart1 = new BranchPartDefinition(5, new UnityEngine.Vector2(10, 20), 0.8f);
		var stemPart2 = new BranchPartDefinition(5, new UnityEngine.Vector2(30, 40), 0.7f);
		stemPart1.children[BranchPartSide.South] = basicLeaf;
		var definition = new PlantDefinition(10);
		definition.stem = new BranchPartDefinition[] { stemPart1, stemPart2 };
		definition.rootDepth = 30;
		definition.rootCoverage = 5;
		return definition;
	}
	
	/// <summary>
	/// Same stem and child layout as CreateSimplePlantDefinition, without the leaf's temperature
	/// and wind settings. It adds a stigma on the east side and a stamen on the west side of the
	/// first stem part.
	/// </summary>
	public virtual PlantDefinition CreatePlantDefinitionWithSexualOrgans() {
		var basicLeaf = new LeafDefinition(0, "basicLeaf");
		basicLeaf.sunLightCaught = 2;
		var basicOvule = new OvuleDefinition("basicOvule");
		var stemPart1 = new BranchPartDefinition(15, new UnityEngine.Vector2(0, 0), 0.8f);
		var stemPart2 = new BranchPartDefinition(15, new UnityEngine.Vector2(0, 0), 0.7f);
		var stemPart3 = new BranchPartDefinition(15, new UnityEngine.Vector2(0, 0), 0.7f);
		stemPart1.children[BranchPartSide.North] = basicLeaf;
		stemPart2.children[BranchPartSide.North] = basicLeaf;
		stemPart3.children[BranchPartSide.North] = basicLeaf;
		stemPart3.children[BranchPartSide.South] = basicOvule;
		stemPart3.children[BranchPartSide.West] = basicOvule;
		
		stemPart1.children[BranchPartSide.East] = new StigmaDefinition("basicStigma");
		stemPart1.children[BranchPartSide.West] = new StamenDefinition("basicStamen");
		
		var definition = new PlantDefinition(5);
		definition.stem = new BranchPartDefinition[] { stemPart1, stemPart2, stemPart3 };
		definition.rootDepth = 10;
		definition.rootCoverage = 10;
		return definition;
	}
	
	/// <summary>
	/// Animal with seven torso parts, a limb on the side of part 0, and mouths on parts 0, 1, 2, 5
	/// and 6. Parts 0 and 1 each get their own "teeth" mouth on top, and the rest are "hole"
	/// mouths. Only the limb's step loudness follows the argument, which lets the hearing tests
	/// make one animal louder than another.
	/// </summary>
	public virtual AnimalDefinition CreateSimpleAnimalDefinition(float stepLoudness) {
		var animaldef = new AnimalDefinition();
		animaldef.torso = new TorsoPartDefinition[] { new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2) };
		var limb = new LimbDefinition(0, "basiclimb");
		limb.stepLoudness = stepLoudness;
		limb.stepPitch = 0.5f;
		animaldef.torso[0].children[TorsoPartSide.Side] = limb;
		var mouth1Top = new MouthDefinition(0, "teeth");
		animaldef.torso[0].children[TorsoPartSide.Top] = mouth1Top;
		animaldef.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		var mouth1Top2 = new MouthDefinition(0, "teeth");
		animaldef.torso[1].children[TorsoPartSide.Top] = mouth1Top2;
		animaldef.torso[2].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animaldef.torso[5].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");
		animaldef.torso[6].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animaldef.torso[6].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");
		return animaldef;
	}
	
	public virtual TimeLine CreateSimpleTimeLine(bool twoAreas, bool addSpecies) {
		var plantdef1 = this.CreateSimplePlantDefinition();
		// The plant is built before the TimeLine and placed into the area below. Its constructor
		// arguments other than the definition are the same for every test that uses this builder.
		var livingPlant = new LivingPlant(plantdef1, 0, 0.7f, 1, 1, 1, false);
		
		// The TimeLine starts with an empty area; today's areas are replaced below by a filled
		// one.
		var timeline = new TimeLine(new WorldArea[]{new WorldArea()});
		timeline.evolution = false;
	
		// Registration runs against today's state before its areas are swapped, so with addSpecies
		// the plant's species is already in allPlantSpecies when the first day is lived.
		if (addSpecies) timeline.PlantBelongsToSpecies(plantdef1, false);
		var worldArea = new WorldArea();
		// FillCells has to run before cells can be indexed; cell 55 is the fixed spot that later
		// tests read the plant back from.
		worldArea.FillCells();
		worldArea.cells[55].plant = livingPlant;
		// UpdateLists after the direct cell assignment, so the area's plant list, which tests read
		// through allPlants, includes the new plant.
		worldArea.UpdateLists();
		timeline.today.areas = new WorldArea[]{worldArea};
		
		if (twoAreas) {
			// The clone is taken after UpdateLists, so the second area starts with the same plant
			// and the same lists.
			var worldArea2 = worldArea.Clone();
			timeline.today.areas = new WorldArea[]{worldArea, worldArea2};
		}
		
		// Mean wind is set before CreateNewWeatherState, so today's weather is drawn with strength
		// 2 in effect.
		timeline.climate.meanWindStrength = 2;
		timeline.today.weather = timeline.climate.CreateNewWeatherState();
		return timeline;
	}
	
	/// <summary>
	/// Runs a seeded simulation in three phases and checks population and species counters at each
	/// boundary: after 3 days, then 30 more, then 300 more. Evolution and sexual reproduction are
	/// switched off for this run. The expected numbers come from seed 1 and the cycling wind below,
	/// so changing either, or any random draw inside LiveADay, shifts them.
	/// </summary>
	public virtual bool LivingANumberOfDaysLeadsToTheCorrectNumberOfPlantsAndParticles() {
		SpeciesDefinition speciesOfFirstPlant = null;
		
		UnityEngine.Random.seed = 1;
		var timeline = this.CreateSimpleTimeLine(false, true);
		timeline.evolution = false;
		timeline.sexualReproduction = false;
		
		// Replaces random wind with a fixed cycle: each call increments the counter and takes it
		// modulo the number of WindDirection values. Successive calls therefore step through every
		// direction in enum order and wrap around.
		timeline.climate.getRandomWindDirection = new Callable(() => {
			timeline.climate.windDirectionCounter = (timeline.climate.windDirectionCounter + 1);
			return timeline.climate.windDirectionCounter % Enum.GetValues(typeof(WindDirection)).Length;
		});

		int ageOfDemoPerYear = 3;
		
		int lengthOfStableSpecies = 30;
		int lengthOfExtinctionOfSpecies = 300;
		
		for (var i = 0; i < ageOfDemoPerYear; i++) {
			timeline.LiveADay();
		}
		// After 3 days only the starting plant is on the grid, the species counter still reads 0,
		// and neither species index has a death cause recorded.
		int numberOfPlants = timeline.today.areas[0].allPlants.Length;
		AssertEquals(numberOfPlants, 1);
		speciesOfFirstPlant = ((SpeciesDefinition)(timeline.today.allPlantSpecies[0]));
		AssertEquals(speciesOfFirstPlant.numberOfLivingOrganisms, 0);
		AssertEquals(timeline.today.deathCausesPerPlantSpecies[0], null);
		AssertEquals(timeline.today.deathCausesPerPlantSpecies[1], null);
		
		for (var i = 0; i < lengthOfStableSpecies; i++) {
			timeline.LiveADay();
		}
		int numberOfPlants2 = timeline.today.areas[0].allPlants.Length;
		// After 33 days in total, area 0 should hold 24 plants while the species counts 30 - 7 =
		// 23, one fewer than the plants on the grid.
		AssertEquals(numberOfPlants2, 24);
		speciesOfFirstPlant = ((SpeciesDefinition)(timeline.today.allPlantSpecies[0]));
		AssertEquals(speciesOfFirstPlant.numberOfLivingOrganisms, lengthOfStableSpecies - 7);
		AssertEquals(timeline.today.deathCausesPerPlantSpecies[1], null);

		for (var i = 0; i < lengthOfExtinctionOfSpecies; i++) {
			timeline.LiveADay();
		}
		int numberOfPlants3 = timeline.today.areas[0].allPlants.Length;
		// After 333 days: 300 - 274 = 26 plants and 300 - 275 = 25 living organisms counted, while
		// species index 1 still has no death causes.
		AssertEquals(numberOfPlants3, lengthOfExtinctionOfSpecies - 274);
		speciesOfFirstPlant = ((SpeciesDefinition)(timeline.today.allPlantSpecies[0]));
		AssertEquals(speciesOfFirstPlant.numberOfLivingOrganisms, lengthOfExtinctionOfSpecies - 275);
		AssertEquals(timeline.today.deathCausesPerPlantSpecies[1], null);

		// Death causes for species 0 are stored as a UnityScript Array: five deaths are expected,
		// the first from old age.
		UnityScript.Lang.Array deathCauses = ((UnityScript.Lang.Array)(timeline.today.deathCausesPerPlantSpecies[0]));
		AssertEquals(deathCauses[0], DeathCause.OldAge);
		AssertEquals(deathCauses.Count, 5);
		
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Counts the days a single fruit stays a particle under mean wind 2 and then 25, expecting 2
	/// and 32. Both loops run until the area has no particles left and have no day limit, so a
	/// fruit that never settles or disappears keeps the test running.
	/// </summary>
	public virtual bool ParticlesMoveLongerWithHarderWinds() {
		// The seed is set once. The second run continues the random sequence where the first run
		// left it, so its count also depends on how many draws the first run made.
		UnityEngine.Random.seed = 10;
		var timeline = new TimeLine(new WorldArea[]{new WorldArea()});
		timeline.evolution = false;
		
		timeline.climate.meanWindStrength = 2;
		timeline.today.weather = timeline.climate.CreateNewWeatherState();
		timeline.today.areas[0].FillCells();
		var fruit = new LivingFruit(this.CreateSimplePlantDefinition());
		timeline.today.areas[0].cells[55].AddParticle((LivingParticle)(fruit));
		timeline.today.areas[0].UpdateLists();

		int endSpeed1 = 0;
		while(true) { 
			timeline.LiveADay();
			if (timeline.today.areas[0].allParticles.Length == 0) {
				break;
			}
			endSpeed1++;
		}

		timeline = new TimeLine(new WorldArea[]{new WorldArea()});
		timeline.evolution = false;
		
		timeline.today.areas[0].FillCells();
		timeline.climate.meanWindStrength = 25;
		timeline.today.weather = timeline.climate.CreateNewWeatherState();
		// The same fruit object is reused, so its age is reset to 0 to start the second run from
		// the same age as the first.
		fruit.age = 0;
		timeline.today.areas[0].cells[55].AddParticle((LivingParticle)(fruit));
		timeline.today.areas[0].UpdateLists();
		
		int endSpeed2 = 0;
		while(true) {
			timeline.LiveADay();
			if (timeline.today.areas[0].allParticles.Length == 0) {
				break;
			}
			endSpeed2++;
		}
		
		AssertEquals(endSpeed1, 2);
		AssertEquals(endSpeed2, 32); // re-baselined from 27: the wind's random walk follows the stand-in's Random sequence, not Unity's
		
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// A new TimeLine's line already holds one day, so 20 jumps give 21 entries and 12 more give
	/// 33.
	/// </summary>
	public virtual bool JumpingAheadLeadsToTheCorrectNumberOfDays() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		timeline.JumpAhead(20);
		var aftertwentyJumps = timeline.line.length;
		timeline.JumpAhead(12);
		var aftertwelveJumps = timeline.line.length;
		return this.AssertAndComplete(aftertwentyJumps == 21 && aftertwelveJumps == 33, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Lets the plant in cell 55 fruit on its first day and checks that the fruit's definition is a
	/// separate object with the same minified description.
	/// </summary>
	public virtual bool ThePlantDefinitionInAFruitIsACloneOfAnExistingFruit() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		var currentPlant = timeline.today.areas[0].cells[55].plant as LivingPlant;
		currentPlant.FillStats();
		// Assigned after FillStats, so whatever FillStats stored there is replaced by 1. That lets
		// a single LiveADay produce the fruit read from allParticles[0].
		currentPlant.energyNeededForFruitProduction = 1;
		timeline.LiveADay();
		var generatedFruit = timeline.today.areas[0].allParticles[0] as LivingFruit;
		
		// The fruit in memory should not have the same reference!
		return this.AssertAndComplete(generatedFruit.plantDefinition != currentPlant.definition && generatedFruit.plantDefinition.CreateMinifiedDescription() == currentPlant.definition.CreateMinifiedDescription(), MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// A fruit sits in cell 99 while the wind always blows east. The count staying at 1 after one
	/// day is the check that the fruit is still on the grid.
	/// </summary>
	public virtual bool SeedsDontFallOffTheGridWhenThereAreFewSeeds() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		timeline.climate.getRandomWindDirection = new Callable(() => WindDirection.East);
		
		timeline.today.areas[0].cells[99].AddParticle(new LivingFruit(this.CreateSimplePlantDefinition()));
		timeline.today.areas[0].UpdateLists();
		
		int numberOfParticles1 = timeline.today.areas[0].cells[99].particles.Length;
		timeline.LiveADay();
		int numberOfParticles2 = timeline.today.areas[0].cells[99].particles.Length;
		
		AssertEquals(numberOfParticles1, 1);
		AssertEquals(numberOfParticles2, 1);
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// With wind fixed east at strength 0, fruits start in cell 55, which holds the builder's
	/// plant, and in cell 65. Afterwards 55 and 65 must be empty, 56 must hold one particle, and 66
	/// must still have a null particle list, which is why it is compared with null rather than read
	/// for Length.
	/// </summary>
	public virtual bool IfASeedLandsOnATakenSpaceItKeepsGoing() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		
		timeline.climate.getRandomWindDirection = new Callable(() => WindDirection.East);
		timeline.today.weather.windStrength = 0;
		timeline.today.areas[0].cells[55].AddParticle(new LivingFruit(this.CreateSimplePlantDefinition()));
		timeline.today.areas[0].cells[65].AddParticle(new LivingFruit(this.CreateSimplePlantDefinition()));
		timeline.today.areas[0].UpdateLists();
		timeline.LiveADay();
		
		return this.AssertAndComplete(timeline.today.areas[0].cells[55].particles.Length == 0 && timeline.today.areas[0].cells[56].particles.Length == 1 && timeline.today.areas[0].cells[65].particles.Length == 0 && timeline.today.areas[0].cells[66].particles == null, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Checks that WorldState.Clone carries over the plant in cell 55 with its runtime type, the
	/// species counters, and the minified-description index map.
	/// </summary>
	public virtual bool CloningTheWorldStateReturnsANewIdenticalWorldState() {
		var speciesDef1 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		speciesDef1.numberOfLivingOrganisms = 5;
		
		var speciesDef2 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		speciesDef2.numberOfLivingOrganisms = 10;
		
		var worldState = this.CreateSimpleTimeLine(false, false).today;
		
		// Do this manually, because we do not live in our TimeLine!
		worldState.allPlantSpecies.Push(speciesDef1);
		worldState.allPlantSpecies.Push(speciesDef2);
		// Keys are arbitrary strings; only the lookup of indices is checked, not whether the keys
		// match real descriptions.
		worldState.speciesIndexPerMinifiedDescription["abc"] = 0;
		worldState.speciesIndexPerMinifiedDescription["def"] = 1;
		
		// Clone the WorldState
		var worldState2 = worldState.Clone();
		
		// Clones are read by position, so the clone must keep the species order.
		var cloneSpeciesDef1 = worldState2.allPlantSpecies[0] as SpeciesDefinition;
		var cloneSpeciesDef2 = worldState2.allPlantSpecies[1] as SpeciesDefinition;
	
		// Hashtable values come back as boxed ints, so object.Equals compares values where == on
		// object would compare references.
		return this.AssertAndComplete(worldState2.areas[0].cells[55].plant.GetType() == typeof(LivingPlant) && cloneSpeciesDef1.numberOfLivingOrganisms == 5 && cloneSpeciesDef2.numberOfLivingOrganisms == 10 && object.Equals(worldState2.speciesIndexPerMinifiedDescription["abc"], 0) && object.Equals(worldState2.speciesIndexPerMinifiedDescription["def"], 1), MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Species 1 holds the unchanged simple plant, and species 2 differs only in the first stem
	/// part's diameter (12 instead of 15). A third definition with one stem part, bark and deep,
	/// wide roots matches neither and is expected to add a species, for a count of 3. A fresh
	/// simple definition must then resolve to species 1, so matching goes by structure and not by
	/// object identity.
	/// </summary>
	public virtual bool PlantBelongsToSpeciesReturnsTheCorrectSpecies() {
		var speciesDef1 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		
		var plantDef2 = this.CreateSimplePlantDefinition();
		plantDef2.stem[0].diameter = 12;
		var speciesDef2 = new SpeciesDefinition(plantDef2, string.Empty, 0);
		
		var timeline = this.CreateSimpleTimeLine(false, false);
		timeline.today.allPlantSpecies.Push(speciesDef1);
		timeline.today.allPlantSpecies.Push(speciesDef2);
		
		var plantDef3 = this.CreateSimplePlantDefinition();
		plantDef3.rootCoverage = 100;
		plantDef3.rootDepth = 100;
		plantDef3.bark = true;
		plantDef3.stem = new BranchPartDefinition[] { plantDef3.stem[0] };
		timeline.PlantBelongsToSpecies(plantDef3, false);
		var numberOfSpecies = timeline.today.allPlantSpecies.Count;
		
		return this.AssertAndComplete(timeline.PlantBelongsToSpecies(this.CreateSimplePlantDefinition(), false) == speciesDef1 && timeline.PlantBelongsToSpecies(plantDef2, false) == speciesDef2 && numberOfSpecies == 3, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Appends 100 snapshots, each with four species: A always at 0, B always at 100, C rising
	/// 0..99 and D falling 100..1. Today is pointed at the last snapshot, and a fifth species
	/// present only today is added. RefreshSpeciesStatuses is expected to mark them Extinct,
	/// Stable, Growing, Endangered and JustEmerged.
	/// </summary>
	public virtual bool TheDeterminedSpeciesStatusesAreCorrect() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		
		WorldState worldState = null;
		SpeciesDefinition speciesDef1 = null;
		SpeciesDefinition speciesDef2 = null;
		SpeciesDefinition speciesDef3 = null;
		SpeciesDefinition speciesDef4 = null;
		
		for (var i = 0; i < 100; i++) {
			worldState = new WorldState();
			// Fresh species objects are made per snapshot. After the loop the variables hold the
			// last iteration's objects, which are the ones in today's list and so the ones whose
			// status is checked.
			speciesDef1 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), "A", 0);
			speciesDef2 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), "B", 0);
			speciesDef3 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), "C", 0);
			speciesDef4 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), "D", 0);
		
			speciesDef1.numberOfLivingOrganisms = 0;
			speciesDef2.numberOfLivingOrganisms = 100;
			speciesDef3.numberOfLivingOrganisms = i;
			speciesDef4.numberOfLivingOrganisms = 100 - i;
			worldState.allPlantSpecies = (UnityScript.Lang.Array)(new SpeciesDefinition[] { speciesDef1, speciesDef2, speciesDef3, speciesDef4 });
			timeline.line.Push(worldState);
		}

		// Index 100 is the last pushed snapshot, because the line held one state before the loop.
		timeline.today = timeline.line[100] as WorldState;

		var speciesDef5 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), "E", 0);
		timeline.today.allPlantSpecies.Push(speciesDef5);
		
		timeline.RefreshSpeciesStatuses();
		
		return this.AssertAndComplete(speciesDef1.status == SpeciesStatus.Extinct && speciesDef2.status == SpeciesStatus.Stable && speciesDef3.status == SpeciesStatus.Growing && speciesDef4.status == SpeciesStatus.Endangered && speciesDef5.status == SpeciesStatus.JustEmerged, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Area 0, cell 55 holds the builder's plant and must map to its species; cell 10 is empty and
	/// must give null.
	/// </summary>
	public virtual bool GetSpeciesOfPlantWithIndexReturnsTheCorrectSpecies() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		
		var plant = timeline.today.areas[0].cells[55].plant as LivingPlant;
		var species = timeline.PlantBelongsToSpecies(plant.definition, false);
		
		return this.AssertAndComplete(timeline.today.GetSpeciesOfPlantWithIndex(0, 55) == species && timeline.today.GetSpeciesOfPlantWithIndex(0, 10) == null, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Snapshot k, for k from 1 to 100, holds count k - 1 for species 0. Calls with species 0, then
	/// 10, then a time position of 10, 50 or 100 expect entries 2 and 8 to be 92/98, 64/94 and
	/// 28/88 in turn.
	/// </summary>
	public virtual bool GetDemographicalDataForSpeciesWithIndexReturnsTheCorrectData() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		
		WorldState worldState = null;
		SpeciesDefinition speciesDef = null;
		for (var i = 0; i < 100; i++) {
			worldState = new WorldState();
			speciesDef = new SpeciesDefinition(this.CreateSimplePlantDefinition(), "A", 0);
			speciesDef.numberOfLivingOrganisms = i;
			worldState.allPlantSpecies = (UnityScript.Lang.Array)(new SpeciesDefinition[] { speciesDef });
			timeline.line.Push(worldState);
		}
		timeline.today = timeline.line[100] as WorldState;

		var firstHalfOfTimeLine = timeline.GetDemographicalDataForSpeciesWithIndex(0, 10, 10);
		var middleHalfOfTimeLine = timeline.GetDemographicalDataForSpeciesWithIndex(0, 10, 50);
		var lastHalfOfTimeLine = timeline.GetDemographicalDataForSpeciesWithIndex(0, 10, 100);
		
		return this.AssertAndComplete(firstHalfOfTimeLine[2] == 92 && middleHalfOfTimeLine[2] == 64 && lastHalfOfTimeLine[2] == 28 && firstHalfOfTimeLine[8] == 98 && middleHalfOfTimeLine[8] == 94 && lastHalfOfTimeLine[8] == 88, MethodBase.GetCurrentMethod());
	}

	/// <summary>
	/// Same 100 snapshots, with counts 0 to 99. For species 0 and the argument pairs (1, 5), (10,
	/// 25), (50, 50) and (75, 50), the expected results are 0, 10, 48 and 74.
	/// </summary>
	public virtual bool GetAveragedDemographicalDataForSpeciesAroundTimeReturnsTheCorrectData() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		
		WorldState worldState = null;
		SpeciesDefinition speciesDef = null;
		for (var i = 0; i < 100; i++) {
			worldState = new WorldState();
			speciesDef = new SpeciesDefinition(this.CreateSimplePlantDefinition(), "A", 0);
			speciesDef.numberOfLivingOrganisms = i;
			worldState.allPlantSpecies = (UnityScript.Lang.Array)(new SpeciesDefinition[] { speciesDef });
			timeline.line.Push(worldState);
		}
		timeline.today = timeline.line[100] as WorldState;

		return this.AssertAndComplete(timeline.GetAveragedDemographicalDataForSpeciesAroundTime(0, 1, 5) == 0 && timeline.GetAveragedDemographicalDataForSpeciesAroundTime(0, 10, 25) == 10 && timeline.GetAveragedDemographicalDataForSpeciesAroundTime(0, 50, 50) == 48 && timeline.GetAveragedDemographicalDataForSpeciesAroundTime(0, 75, 50) == 74, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// The first placement puts a plant of the same definition on the occupied cell 55. The count
	/// staying at 10 is taken as the old plant removed and the new one counted in its place.
	/// </summary>
	public virtual bool ManuallyPlacingPlantsKillsPlantsThatAlreadyWhereThere() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		
		var plant = timeline.today.areas[0].cells[55].plant as LivingPlant;
		var speciesDef = timeline.PlantBelongsToSpecies(plant.definition, false);
		speciesDef.numberOfLivingOrganisms = 10;
		
		timeline.ManuallyAddPlantToLocation(this.CreateSimplePlantDefinition(), 0, 55);
		var replaced = speciesDef.numberOfLivingOrganisms == 10;
		
		// a plant that can't survive the cell's softness leaves the plant that is there, and its count
		var cell = timeline.today.areas[0].cells[55];
		var plantThere = cell.plant;
		cell.softness = 0;
		var deepRooted = this.CreateSimplePlantDefinition();
		deepRooted.rootCoverage = 10;
		timeline.ManuallyAddPlantToLocation(deepRooted, 0, 55);
		
		return this.AssertAndComplete(replaced && cell.plant == plantThere && speciesDef.numberOfLivingOrganisms == 10, MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Ages are 101, 150, 50 and 300, the last marked Extinct. Thresholds 100, 120 and 200 must
	/// match 3, 2 and 1 species. For 100 those are 101, 150 and 300, so an extinct species still
	/// counts when it is old enough, and 50 never qualifies.
	/// </summary>
	public virtual bool GetNumberOfSpeciesWithAgeReturnsTheCorrectNumber() {
		var speciesDef1 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		speciesDef1.numberOfYearsNotExtinct = 101;
		var speciesDef2 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		speciesDef2.numberOfYearsNotExtinct = 150;
		var speciesDef3 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		speciesDef3.numberOfYearsNotExtinct = 50;
		var speciesDef4 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		speciesDef4.numberOfYearsNotExtinct = 300;
		speciesDef4.status = SpeciesStatus.Extinct;
		var timeline = this.CreateSimpleTimeLine(false, false);
		
		timeline.today.allPlantSpecies.Push(speciesDef1);
		timeline.today.allPlantSpecies.Push(speciesDef2);
		timeline.today.allPlantSpecies.Push(speciesDef3);
		timeline.today.allPlantSpecies.Push(speciesDef4);
		
		AssertEquals(timeline.GetIndicesOfAllSpeciesWithAgeOfAtLeast(100).Length, 3);
		AssertEquals(timeline.GetIndicesOfAllSpeciesWithAgeOfAtLeast(120).Length, 2);
		AssertEquals(timeline.GetIndicesOfAllSpeciesWithAgeOfAtLeast(200).Length, 1);

		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Eight simple plants and eight animals share cells 1 to 8, eight alternative plants fill
	/// cells 11 to 18, and one fruit of each plant kind sits in cells 55 and 56. Exterminating
	/// index 0 must zero only the simple plant's species and clear the fruit in 55. Index 2 then
	/// zeroes the animal species, which is first in allAnimalSpecies, so indices here run past the
	/// two plant species into the animals.
	/// </summary>
	public virtual bool ExterminateSpeciesRemovesAllPlantsAndParticlesOfASpecies() {
		var plantDef1 = this.CreateSimplePlantDefinition();
		var plantDef2 = this.CreateAlternativePlantDefinition();
		var animalDef1 = this.CreateSimpleAnimalDefinition(1f);
		var speciesDef1 = new SpeciesDefinition(plantDef1, string.Empty, 0);
		var speciesDef2 = new SpeciesDefinition(plantDef2, string.Empty, 0);
		var speciesDef3 = new SpeciesDefinition(animalDef1, string.Empty, 0);
		
		// The fruits carry clones, so removing fruit1 depends on matching its species rather than
		// sharing the definition object.
		var fruit1 = new LivingFruit(plantDef1.Clone() as PlantDefinition);
		var fruit2 = new LivingFruit(plantDef2.Clone() as PlantDefinition);
		
		var timeline = new TimeLine(new WorldArea[]{new WorldArea()});
		// Random energy boosts are turned off for this test.
		timeline.randomEnergyBoosts = false;
		timeline.today.areas[0].FillCells();
		timeline.today.allPlantSpecies.Push(speciesDef1);
		timeline.today.allPlantSpecies.Push(speciesDef2);
		timeline.today.allAnimalSpecies.Push(speciesDef3);
		
		// The counts of 8 read before extermination are expected to come from these placements
		// alone.
		foreach (int i in new int[] { 1, 2, 3, 4, 5, 6, 7, 8 }) {
			timeline.ManuallyAddPlantToLocation(plantDef1, 0, i);
			timeline.ManuallyAddAnimalToLocation(animalDef1, 0, i);
		}
		timeline.today.areas[0].cells[55].AddParticle((LivingParticle)(fruit1));
		timeline.today.areas[0].cells[56].AddParticle((LivingParticle)(fruit2));
		
		foreach (int i in new int[] { 11, 12, 13, 14, 15, 16, 17, 18 }) {
			timeline.ManuallyAddPlantToLocation(plantDef2, 0, i);
		}
		
		var speciesDef1Living1 = speciesDef1.numberOfLivingOrganisms;
		var speciesDef2Living1 = speciesDef2.numberOfLivingOrganisms;
		var speciesDef3Living1 = speciesDef3.numberOfLivingOrganisms;
		
		var particlesInCell55Before = timeline.today.areas[0].cells[55].particles.Length;
		var particlesInCell56Before = timeline.today.areas[0].cells[56].particles.Length;
		
		timeline.ExterminateSpecies(0);
		
		var speciesDef1Living2 = speciesDef1.numberOfLivingOrganisms;
		var speciesDef2Living2 = speciesDef2.numberOfLivingOrganisms;
		var speciesDef3Living2 = speciesDef3.numberOfLivingOrganisms;
		
		var particlesInCell55After = timeline.today.areas[0].cells[55].particles.Length;
		var particlesInCell56After = timeline.today.areas[0].cells[56].particles.Length;
		
		AssertEquals(speciesDef1Living1, 8);
		AssertEquals(speciesDef2Living1, 8);
		AssertEquals(speciesDef3Living1, 8);
		AssertEquals(speciesDef1Living2, 0);
		AssertEquals(speciesDef2Living2, 8);
		AssertEquals(speciesDef3Living2, 8);
		AssertEquals(particlesInCell55Before, 1);
		AssertEquals(particlesInCell56Before, 1);
		AssertEquals(particlesInCell55After, 0);
		AssertEquals(particlesInCell56After, 1);
		
		timeline.ExterminateSpecies(2);
		
		AssertEquals(speciesDef1.numberOfLivingOrganisms, 0);
		AssertEquals(speciesDef2.numberOfLivingOrganisms, 8);
		AssertEquals(speciesDef3.numberOfLivingOrganisms, 0);
		
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// A plant flagged damageByWind in cell 58 should be queued after one day as Vector2(area 0,
	/// cell 58). Reading the locations through GetLocationsOfPlantRecentlyDamagedByWind should then
	/// empty the queue. The count of exactly 1 means the builder's plant in cell 55 must not be
	/// queued.
	/// </summary>
	public virtual bool TheQueueOfDamagedPlantsIsNicelyFilledAndEmptied() {
		var plant = new LivingPlant(this.CreateSimplePlantDefinition(), 0, 0.7f, 1, 1, 1, false);
		plant.damageByWind = true;
		
		var timeline = this.CreateSimpleTimeLine(false, false);
		
		timeline.today.areas[0].cells[58].plant = plant;
		// UpdateLists again after the direct cell assignment, so LiveADay sees the second plant.
		timeline.today.areas[0].UpdateLists();
		
		timeline.LiveADay();
		
		AssertEquals(timeline.areaAndCellIndexOfPlantsRecentlyDamagedByWind.Count, 1);
		AssertEquals(timeline.areaAndCellIndexOfPlantsRecentlyDamagedByWind[0], new UnityEngine.Vector2(0, 58));
		
		timeline.GetLocationsOfPlantRecentlyDamagedByWind();
		
		AssertEquals(timeline.areaAndCellIndexOfPlantsRecentlyDamagedByWind.Count, 0);

		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Species 1 and 2 are in today's list, and species 3 is never pushed. Area 0 gets both listed
	/// species, area 1 gets species 1, and area 2 gets species 2 twice and species 3 once. The
	/// expected per-area lists of allPlantSpecies indices are [0, 1], [0] and [1], so a repeat adds
	/// nothing and an unlisted species is not recorded.
	/// </summary>
	public virtual bool SpeciesAreCorrectlyRegisteredPerArea() {
		var speciesDef1 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		var speciesDef2 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		var speciesDef3 = new SpeciesDefinition(this.CreateSimplePlantDefinition(), string.Empty, 0);
		
		var timeline = this.CreateSimpleTimeLine(false, false);
		var today = timeline.today;
		
		// Do this manually, because we do not live in our TimeLine!
		today.allPlantSpecies.Push(speciesDef1);
		today.allPlantSpecies.Push(speciesDef2);
		
		timeline.RegisterSpeciesInArea(speciesDef1, 0);
		timeline.RegisterSpeciesInArea(speciesDef2, 0);
		timeline.RegisterSpeciesInArea(speciesDef1, 1);
		timeline.RegisterSpeciesInArea(speciesDef2, 2);
		timeline.RegisterSpeciesInArea(speciesDef2, 2);
		timeline.RegisterSpeciesInArea(speciesDef3, 2);
		
		var indicesOfSpeciesInArea1 = today.allIndicesOfSpeciesPerArea[0] as UnityScript.Lang.Array;
		var indicesOfSpeciesInArea2 = today.allIndicesOfSpeciesPerArea[1] as UnityScript.Lang.Array;
		var indicesOfSpeciesInArea3 = today.allIndicesOfSpeciesPerArea[2] as UnityScript.Lang.Array;
		
		AssertEquals(indicesOfSpeciesInArea1.Count, 2);
		AssertEquals(indicesOfSpeciesInArea2.Count, 1);
		AssertEquals(indicesOfSpeciesInArea3.Count, 1);
		
		AssertEquals(indicesOfSpeciesInArea1[1], 1);
		AssertEquals(indicesOfSpeciesInArea2[0], 0);
		AssertEquals(indicesOfSpeciesInArea3[0], 1);
		
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// The two animal species differ only by an ear replacing the top mouth of the first torso
	/// part. Both are indexed by minified description, so a cell's animal can be mapped to its
	/// species. Cells 21 and 22 hold the first species, 23 the second, and 55 the first alone.
	/// </summary>
	public virtual bool PreysAreCorrectlyDetected() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		var animalDef1 = this.CreateSimpleAnimalDefinition(1f);
		var animalDef2 = this.CreateSimpleAnimalDefinition(1f);
		animalDef2.torso[0].children[TorsoPartSide.Top] = new EarDefinition(0, "shield");
		
		timeline.today.allAnimalSpecies = (UnityScript.Lang.Array)(new SpeciesDefinition[] { new SpeciesDefinition(animalDef1, string.Empty, 0), new SpeciesDefinition(animalDef2, string.Empty, 0) });
		timeline.today.speciesIndexPerMinifiedDescription[animalDef1.CreateMinifiedDescription()] = 0;
		timeline.today.speciesIndexPerMinifiedDescription[animalDef2.CreateMinifiedDescription()] = 1;
	
		timeline.today.areas[0].cells[21].animal = new LivingAnimal(animalDef1, false);
		timeline.today.areas[0].cells[22].animal = new LivingAnimal(animalDef1, false);
		timeline.today.areas[0].cells[23].animal = new LivingAnimal(animalDef2, false);
		timeline.today.areas[0].cells[55].animal = new LivingAnimal(animalDef1, false);
		
		// Cell 22 finds the other species next door in 23 and 23 finds 22 in return. Cell 21
		// touches only its own species and cell 55 has no animal near it, so both give -1.
		AssertEquals(timeline.PreyAvailableInCell(0, 21), -1);
		AssertEquals(timeline.PreyAvailableInCell(0, 22), 23);
		AssertEquals(timeline.PreyAvailableInCell(0, 23), 22);
		AssertEquals(timeline.PreyAvailableInCell(0, 55), -1);
		
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Three identical animals with color 0.5 and step loudness 0.1 stand in cells 50, 55 and 60,
	/// each with its own cloned definition. The call takes the instinct, the animals, their cell
	/// indices in the same order, the observing cell and a Vector2. It returns the cell index of
	/// the organism that triggers the instinct, or -1.
	/// </summary>
	public virtual bool InstinctsActivateOnCorrectOrganisms() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		var animalDef1 = this.CreateSimpleAnimalDefinition(0.1f);
		animalDef1.color = 0.5f;
		
		var animal0 = new LivingAnimal(animalDef1.Clone() as AnimalDefinition, false);
		var animal1 = new LivingAnimal(animalDef1.Clone() as AnimalDefinition, false);
		var animal2 = new LivingAnimal(animalDef1.Clone() as AnimalDefinition, false);
		// The LivingAnimal[] is held as LifeForm[] through array covariance, so only LivingAnimal
		// values can be stored into it.
		LifeForm[] animals = new LivingAnimal[] { animal0, animal1, animal2 };
		int[] indices = new int[] { 50, 55, 60 };
		
		var instinct = new InstinctDefinition(InstinctConditionSense.See, 0.5f, InstinctAction.Cry);
		
		AssertEquals(timeline.InstinctActivatesBasedOnOrganismInCell(instinct, animals, indices, 54, new UnityEngine.Vector2(0, 10)), 55); // Hungry
		AssertEquals(timeline.InstinctActivatesBasedOnOrganismInCell(instinct, animals, indices, 51, new UnityEngine.Vector2(0, 10)), 50); // Hungry
		AssertEquals(timeline.InstinctActivatesBasedOnOrganismInCell(instinct, animals, indices, 51, new UnityEngine.Vector2(5, 6)), -1); // Not hungry
		AssertEquals(timeline.InstinctActivatesBasedOnOrganismInCell(instinct, animals, indices, 51, new UnityEngine.Vector2(3, 10)), 55); // 50 is out of sight by being 10 - 8 = 2px away, which equals half a cell and we need every pixel to yield a lower threshold
		AssertEquals(timeline.InstinctActivatesBasedOnOrganismInCell(instinct, animals, indices, 30, new UnityEngine.Vector2(0, 1)), -1); // No other animals in the cells
		
		// For hearing, only step loudness changes between the cases: 0.1 everywhere gives -1, and
		// a loudness-10 animal at 50 gives 50.
		instinct = new InstinctDefinition(InstinctConditionSense.Hear, 0.5f, InstinctAction.Cry); // Listen carefully
		
		AssertEquals(timeline.InstinctActivatesBasedOnOrganismInCell(instinct, animals, indices, 80, new UnityEngine.Vector2(0, 1)), -1); // No other animals in the cells

		animals = new LivingAnimal[] { new LivingAnimal(this.CreateSimpleAnimalDefinition(10f), false), animal1, animal2 };
		AssertEquals(timeline.InstinctActivatesBasedOnOrganismInCell(instinct, animals, indices, 80, new UnityEngine.Vector2(0, 1)), 50);
		
		animals = new LivingAnimal[] { new LivingAnimal(this.CreateSimpleAnimalDefinition(10f), false), animal1, new LivingAnimal(this.CreateSimpleAnimalDefinition(4f), false) };
		AssertEquals(timeline.InstinctActivatesBasedOnOrganismInCell(instinct, animals, indices, 80, new UnityEngine.Vector2(0, 1)), 60); // Step of animal at 50 causes cry later, back step of animal at 60 causes momentary cry
		
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Echo sources are a Hashtable from cell index to sound, and every source has the same sound.
	/// The expected winners are the nearest sources: 55 for cell 54 and 50 for cell 51, while cells
	/// 30 and 99 expect -1.
	/// </summary>
	public virtual bool InstinctsActivateOnCorrectEchos() {
		var timeline = this.CreateSimpleTimeLine(false, false);
			
		var hashtable = new Hashtable();
		hashtable[50] = new SoundDefinition(1, new float[] { 0.8f });
		hashtable[55] = new SoundDefinition(1, new float[] { 0.8f });
		hashtable[60] = new SoundDefinition(1, new float[] { 0.8f });
	
		var instinct = new InstinctDefinition(InstinctConditionSense.Hear, 0.8f, InstinctAction.Cry);
		
		AssertEquals(timeline.InstinctActivatesBasedOnEchosAtCell(instinct, hashtable, 54, new UnityEngine.Vector2(0, 10)), 55); // Loudest at 55
		AssertEquals(timeline.InstinctActivatesBasedOnEchosAtCell(instinct, hashtable, 51, new UnityEngine.Vector2(0, 10)), 50); // Loudest at 50
		AssertEquals(timeline.InstinctActivatesBasedOnEchosAtCell(instinct, hashtable, 30, new UnityEngine.Vector2(3, 4)), -1); // No sounds in this cell
		AssertEquals(timeline.InstinctActivatesBasedOnEchosAtCell(instinct, hashtable, 99, new UnityEngine.Vector2(0, 4)), -1); // No sounds in this cell
		
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// One meteorite event with 100 and 0.2 as its first two arguments. Area 0's sunlight factor
	/// must still be 1 after 99 days and 0.2 after 101, so the drop lands on day 100 or 101.
	/// </summary>
	public virtual bool AMeteoriteDecreasesSunLight() {
		var timeline = this.CreateSimpleTimeLine(false, false);
		timeline.events = new MeteoriteEvent[] { new MeteoriteEvent(100, 0.2f, false, false, string.Empty) };
		
		AssertEquals(timeline.today.areas[0].sunLightFactor, 1);
		
		for (var i = 0; i < 99; i++) {
			timeline.LiveADay();
		}

		AssertEquals(timeline.today.areas[0].sunLightFactor, 1);
		
		for (var i = 0; i < 2; i++) {
			timeline.LiveADay();
		}

		AssertEquals(timeline.today.areas[0].sunLightFactor, 0.2f);
		
		return this.Complete(MethodBase.GetCurrentMethod());
	}
	
	/// <summary>
	/// Adapts a parameterless Func&lt;object&gt; to Boo's ICallable, so C# lambdas can fill
	/// GetTests and the climate's getRandomWindDirection hook. Call ignores its arguments and
	/// returns what the lambda returns, boxed when that is a bool, int or enum.
	/// </summary>
	private class Callable : Boo.Lang.ICallable {
		private readonly Func<object> function;
		
		public Callable(Func<object> function) {
			this.function = function;
		}
		
		public object Call(object[] args) {
			return this.function();
		}
	}
	
}
