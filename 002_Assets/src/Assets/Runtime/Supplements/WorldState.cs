/*
 * Holds the simulated world: its areas, weather, plant and animal species lists, and Hashtables,
 * several of which hold one sub-table for each of the keys 0, 1 and 2. A species is found by
 * turning an organism's definition into a minified description, mapping that through
 * speciesIndexPerMinifiedDescription to an index, and reading that index in the plant or animal
 * list. Clone copies areas and species through their own Clone methods, and
 * CreateJsonRepresentation and JsonToWorldState round-trip areas, the description table and the
 * species. The constructor leaves areas and weather unset, so they must be assigned before any
 * method that walks areas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SimpleJSON;

[System.Serializable]
public class WorldState{

	public WorldArea[] areas;
	public WeatherState weather;
	public UnityScript.Lang.Array allPlantSpecies;
	public UnityScript.Lang.Array allAnimalSpecies;
	/// <summary>
	/// Maps each key to an array of species indices; Clone rebuilds these arrays entry by entry.
	/// </summary>
	public Hashtable allIndicesOfSpeciesPerArea;
	/// <summary>
	/// Shared by plants and animals: the stored index points into allPlantSpecies or
	/// allAnimalSpecies, depending on which kind looks it up.
	/// </summary>
	public Hashtable speciesIndexPerMinifiedDescription;
	public Hashtable travelsPerAreaBySource;
	public Hashtable travelsPerAreaByGoal;
	public Hashtable sourcesOfArrivalsAtCellIndices;
	public Hashtable deathCausesPerPlantSpecies;
	public Hashtable deathCausesPerAnimalSpecies;
	public Hashtable sounds;
	public Hashtable echos;

	/// <summary>
	/// The travel, arrival, sound and echo tables each get sub-tables under keys 0, 1 and 2,
	/// because Clone reads travelsPerAreaBySource[0..2] as Hashtables without a null check.
	/// </summary>
	public WorldState(){
		allPlantSpecies = new UnityScript.Lang.Array();
		allAnimalSpecies = new UnityScript.Lang.Array();
		allIndicesOfSpeciesPerArea = new Hashtable();
		speciesIndexPerMinifiedDescription = new Hashtable();
		travelsPerAreaBySource = new Hashtable();
		travelsPerAreaBySource[0] = new Hashtable();
		travelsPerAreaBySource[1] = new Hashtable();
		travelsPerAreaBySource[2] = new Hashtable();
		travelsPerAreaByGoal = new Hashtable();
		travelsPerAreaByGoal[0] = new Hashtable();
		travelsPerAreaByGoal[1] = new Hashtable();
		travelsPerAreaByGoal[2] = new Hashtable();
		sourcesOfArrivalsAtCellIndices = new Hashtable();
		sourcesOfArrivalsAtCellIndices[0] = new Hashtable();
		sourcesOfArrivalsAtCellIndices[1] = new Hashtable();
		sourcesOfArrivalsAtCellIndices[2] = new Hashtable();
        deathCausesPerPlantSpecies = new Hashtable();
        deathCausesPerAnimalSpecies = new Hashtable();
        sounds = new Hashtable();
        sounds[0] = new Hashtable();
		sounds[1] = new Hashtable();
		sounds[2] = new Hashtable();
        echos = new Hashtable();
        echos[0] = new Hashtable();
		echos[1] = new Hashtable();
		echos[2] = new Hashtable();
	}
	
	/// <summary>
	/// Returns null for an empty cell. A description missing from the table gives a null lookup,
	/// which Convert.ToInt32 turns into 0, so the first plant species comes back.
	/// </summary>
	public virtual SpeciesDefinition GetSpeciesOfPlantWithIndex(int areaIndex, int cellIndex){
		LivingPlant plant = areas[areaIndex].cells[cellIndex].plant as LivingPlant;
		return plant == null ? null : allPlantSpecies[Convert.ToInt32(speciesIndexPerMinifiedDescription[plant.definition.CreateMinifiedDescription()])] as SpeciesDefinition;
	}

	public virtual SpeciesDefinition GetSpeciesOfAnimalWithIndex(int areaIndex, int cellIndex){
		LivingAnimal animal = areas[areaIndex].cells[cellIndex].animal;
		return animal == null ? null : allAnimalSpecies[Convert.ToInt32(speciesIndexPerMinifiedDescription[animal.definition.CreateMinifiedDescription()])] as SpeciesDefinition;	
	}

	/// <summary>
	/// Counts positions in GetAllSpecies, where plants come first, so an animal's index is offset
	/// by the plant count. The result is 0 both for the first species and for an unknown name.
	/// </summary>
	public virtual int GetSpeciesIndexForSpeciesName(string name){
		int i = 0;
		foreach (SpeciesDefinition species in GetAllSpecies()) {
			if (species.name == name) return i;
			i++;
		}
		return 0;
	}

	public virtual SpeciesDefinition[] GetAllSpecies(){
		// Copies both lists before Concat. With 3 plant species and 2 animal species, the array
		// holds plants at 0 to 2 and animals at 3 and 4.
		UnityScript.Lang.Array speciesArray = new UnityScript.Lang.Array(allPlantSpecies).Concat(new UnityScript.Lang.Array(allAnimalSpecies));
		return speciesArray.ToBuiltin(typeof(SpeciesDefinition)) as SpeciesDefinition[];
	}

	/// <summary>
	/// Only allPlantSpecies is scanned, so animal species never add to this count.
	/// </summary>
	public virtual int GetNumberOfStableSpecies(){
		int result = 0;
		SpeciesDefinition definition;
		foreach (object __object in allPlantSpecies) {
			definition = (SpeciesDefinition)__object;
			if (definition.status == SpeciesStatus.Stable) result++;
		}
		return result;
	}

	/// <summary>
	/// Sums each area's allPlants as last built; UpdateLists is not called here, so the count
	/// reflects the most recent list update.
	/// </summary>
	public virtual int GetNumberOfLivingOrganisms(){
		int result = 0;
		foreach (WorldArea area in areas) result += area.allPlants.Length;
		return result;
	}

	/// <summary>
	/// Calls UpdateLists on every area first, so the lists match the current cells. An organism
	/// qualifies when its species name matches and it was either not manually added or is older
	/// than ageThreshold. For example, with a threshold of 5, a manually added plant of age 5 is
	/// skipped and one of age 6 is kept.
	/// </summary>
	public virtual LifeForm[] GetNaturallyOccurringOrganisms(bool isAnimal, string speciesName, int ageThreshold){
		SpeciesDefinition definition = null;
		List<LifeForm> organisms = new List<LifeForm>();

		foreach (WorldArea area in areas){
			area.UpdateLists();
			if (!isAnimal){
				foreach (LivingPlant plant in area.allPlants) {
					definition = allPlantSpecies[Convert.ToInt32(speciesIndexPerMinifiedDescription[plant.definition.CreateMinifiedDescription()])] as SpeciesDefinition;
					if (definition.name == speciesName) if (!plant.manuallyAdded || plant.age > ageThreshold) organisms.Add(plant);
				}
			}else{
				foreach (LivingAnimal animal in area.allAnimals) {
					definition = allAnimalSpecies[Convert.ToInt32(speciesIndexPerMinifiedDescription[animal.definition.CreateMinifiedDescription()])] as SpeciesDefinition;
					if (definition.name == speciesName) if (!animal.manuallyAdded || animal.age > ageThreshold) organisms.Add(animal);
				}
			}
		}
		return organisms.ToArray();
	}

	public virtual WorldState Clone(){
		WorldState clone = new WorldState();
		clone.areas = new WorldArea[areas.Length];
		int i = 0;
		int j;
		SpeciesDefinition definition;
		UnityScript.Lang.Array speciesIndices, clonedIndices;
		foreach (WorldArea worldArea in areas){
			clone.areas[i] = worldArea.Clone();
			i++;
		}
		clone.allPlantSpecies = new UnityScript.Lang.Array();
		foreach (object __object in allPlantSpecies){
			definition = (SpeciesDefinition)__object;
			clone.allPlantSpecies.Push(definition.Clone());
		}
		foreach (object __object1 in allAnimalSpecies){
			definition = (SpeciesDefinition)__object1;
			clone.allAnimalSpecies.Push(definition.Clone());
		}
		// Copies the description-to-index entries one by one into the clone's fresh table.
		foreach (object obj1 in speciesIndexPerMinifiedDescription){
			DictionaryEntry entry = (DictionaryEntry)obj1;
			clone.speciesIndexPerMinifiedDescription[entry.Key] = entry.Value;
		}
		foreach (object obj2 in allIndicesOfSpeciesPerArea){
			DictionaryEntry entry = (DictionaryEntry)obj2;
			speciesIndices = entry.Value as UnityScript.Lang.Array;
			clonedIndices = new UnityScript.Lang.Array();
			// Rebuilds each index array as a new array of ints, so changing the clone's arrays
			// leaves this state's arrays untouched.
			foreach (object speciesIndex in speciesIndices){
				j = Convert.ToInt32(speciesIndex);
				clonedIndices.Push(j);
			}
			clone.allIndicesOfSpeciesPerArea[entry.Key] = clonedIndices;
		}
		Hashtable bySource, clonedBySource;
		Travel travel;
		// Only the travel tables are carried over. Sources of arrivals, sounds, echos and death
		// causes start as the constructor's empty tables, and weather stays null.
		foreach (int climateIndex in new int[]{0, 1, 2}){
			bySource = travelsPerAreaBySource[climateIndex] as Hashtable;
			clonedBySource = new Hashtable();
			Hashtable byGoal = new Hashtable();
			// Keys must be ints or the foreach cast throws. The Travel objects themselves are
			// shared with the original.
			foreach (int key in bySource.Keys){
				travel = bySource[key] as Travel;
				clonedBySource[key] = travel;
				// The by-goal table is derived from the by-source one rather than copied; if two
				// travels share a goalCellIndex, the one enumerated last wins.
				byGoal[travel.goalCellIndex] = travel;
			}
			clone.travelsPerAreaBySource[climateIndex] = clonedBySource;
			clone.travelsPerAreaByGoal[climateIndex] = byGoal;
		}
		return clone;
	}

	/// <summary>
	/// Builds the JSON by string concatenation in the shape
	/// {"areas":[...],"SpeciesIndexPerMinifiedDescription":[{"name":..,"index":..}],"AllSpecies":[...]}.
	/// Weather, travels, sounds and the per-area index arrays are not written.
	/// </summary>
	public virtual string CreateJsonRepresentation(){
		string result = "{\"areas\":[";
		//add areas
		int i = 0;
		foreach (WorldArea area in areas){
			result = result + area.CreateJsonRepresentation() + ",";
			i++;
		}
		// Drops the comma appended after the last area.
		result = result.Substring(0, result.Length - 1);

		result = result + "],\"SpeciesIndexPerMinifiedDescription\":[";
		i = 0;
		//add index per minified
		if (speciesIndexPerMinifiedDescription.Count > 0){
			foreach (DictionaryEntry kvp in speciesIndexPerMinifiedDescription){
				if (i > 0) result = result + ",";
				result = result + "{\"name\":\"" + kvp.Key + "\",\"index\":" + kvp.Value + "}";
				i++;
			}
		}

		// Plants and then animals share one counter i, so commas separate every item across both
		// loops and the order matches GetAllSpecies.
		result = result + "],\"AllSpecies\":[";
		i = 0;
		//add plant species
		foreach (object __object in allPlantSpecies){
			SpeciesDefinition definition = (SpeciesDefinition)__object;
			if (i > 0) result = result + ",";
			result = result + definition.CreateJsonRepresentation();
			i++;
		}
		//add animal species
		foreach (object __object1 in allAnimalSpecies){
			SpeciesDefinition definition = (SpeciesDefinition)__object1;
			if (i > 0) result = result + ",";
			result = result + definition.CreateJsonRepresentation();
			i++;
		}
		result = result + "]}";
		return result;
	}

	/// <summary>
	/// Reads back the layout written by CreateJsonRepresentation; the areas array in jsonContent
	/// must have the same count as its Childs.
	/// </summary>
	public static WorldState JsonToWorldState(SimpleJSON.JSONClass jsonContent, ScenarioDefinition scenario, Hashtable bodyPartBundles, string bodyPartFolder){
		WorldState worldState = new WorldState();
		worldState.areas = new WorldArea[jsonContent["areas"].Count]; 
		int i1 = 0;
		SimpleJSON.JSONArray areaArray;
		foreach (object obj in jsonContent["areas"].Childs){
			areaArray = (SimpleJSON.JSONArray)obj;
			// Passes the position i1 so each area is built knowing its index in the areas array.
			worldState.areas[i1] = WorldArea.JsonToWorldArea(areaArray, scenario, bodyPartBundles, bodyPartFolder, i1);
			++i1;
		}

		SimpleJSON.JSONClass speciesItem;
		SpeciesDefinition definition;
		foreach (object obj in jsonContent["AllSpecies"].Childs)
		{
			speciesItem = (SimpleJSON.JSONClass)obj;
			definition = SpeciesDefinition.JsonToSpeciesDefinition(speciesItem, bodyPartBundles, bodyPartFolder);
			// The combined AllSpecies array is split back by isAnimal, keeping the relative order
			// within each kind, so stored indices still match their list.
			if (definition.isAnimal) worldState.allAnimalSpecies.Push(definition);
			else worldState.allPlantSpecies.Push(definition);
		}
		//array keys as string!
		worldState.speciesIndexPerMinifiedDescription = new Hashtable();
		string name;
		int index;
		foreach (object obj in jsonContent["SpeciesIndexPerMinifiedDescription"].Childs)
		{
			speciesItem = (SimpleJSON.JSONClass)obj;
			name = (string)speciesItem["name"];
			// Each index is read as a string and parsed, matching the string keys used in the
			// table.
			index = UnityScript.Lang.UnityBuiltins.parseInt((string)speciesItem["index"]);
			worldState.speciesIndexPerMinifiedDescription[name] = index;
		}
		// Weather is not taken from the JSON; a new state from a simple climate is created
		// instead.
		worldState.weather = Climate.CreateSimpleClimate().CreateNewWeatherState();
		return worldState;
	}

	public virtual void Main(){}
}
