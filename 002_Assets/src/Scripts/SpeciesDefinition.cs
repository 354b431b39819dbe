// A species: an example organism, a name, how many of it live and how that number develops.
// Also the helpers the comparators use to score how similar two organisms are.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpeciesDefinition
{
	public string name;
	public OrganismDefinition exampleOrganism;
	public int dayOfOrigin;

	public int numberOfLivingOrganisms;
	public int numberOfNaturallyOccurringOrganisms;
	public int peakNumberOfLivingOrganisms;
	public int numberOfYearsNotExtinct;

	/// <summary>
	/// A new species starts as JustEmerged until UpdateStatusBasedOnNumbersOfLivingOrganisms sets
	/// its status.
	/// </summary>
	public SpeciesStatus status = SpeciesStatus.JustEmerged;

	public bool manuallyAdded;
	public bool isAnimal;
	public bool hasLeaves;
	public bool hasBranches;

	/// <summary>
	/// Derives isAnimal, hasBranches and hasLeaves from the example organism; for an animal or a
	/// plant without a stem, hasBranches and hasLeaves stay false.
	/// </summary>
	public SpeciesDefinition(OrganismDefinition exampleOrganism, string name, int dayOfOrigin)
	{
		this.exampleOrganism = exampleOrganism;
		this.name = name;
		this.dayOfOrigin = dayOfOrigin;
		isAnimal = exampleOrganism is AnimalDefinition;
		PlantDefinition plant = exampleOrganism as PlantDefinition;
		if (plant != null && plant.stem != null)
		{
			hasBranches = plant.GetAllBranches().Length > 0;
			// Gathers every branch part, the stem's and those of each branch from GetAllBranches,
			// so a leaf anywhere on the plant sets hasLeaves.
			List<BranchPartDefinition> parts = new List<BranchPartDefinition>(plant.stem);
			foreach (BranchDefinition branch in plant.GetAllBranches())
			{
				parts.AddRange(branch.parts);
			}
			foreach (BranchPartDefinition part in parts)
			{
				foreach (object child in part.children.Values)
				{
					if (child is LeafDefinition)
					{
						hasLeaves = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Raises the living count by one and lifts the peak along with it, so
	/// peakNumberOfLivingOrganisms keeps the highest count reached through this method.
	/// </summary>
	public virtual void CountLifeForm(bool manuallyAdded)
	{
		numberOfLivingOrganisms++;
		if (numberOfLivingOrganisms > peakNumberOfLivingOrganisms)
		{
			peakNumberOfLivingOrganisms = numberOfLivingOrganisms;
		}
	}

	/// <summary>
	/// Only the living count goes down; the peak keeps its highest value.
	/// </summary>
	public virtual void SubtractLifeForm(bool manuallyAdded)
	{
		numberOfLivingOrganisms--;
	}

	/// <summary>
	/// The clone refers to the same example organism object; the constructor recomputes the flags
	/// from it, and the copied values then overwrite them.
	/// </summary>
	public virtual SpeciesDefinition Clone()
	{
		SpeciesDefinition clone = new SpeciesDefinition(exampleOrganism, name, dayOfOrigin);
		clone.numberOfLivingOrganisms = numberOfLivingOrganisms;
		clone.numberOfNaturallyOccurringOrganisms = numberOfNaturallyOccurringOrganisms;
		clone.peakNumberOfLivingOrganisms = peakNumberOfLivingOrganisms;
		clone.numberOfYearsNotExtinct = numberOfYearsNotExtinct;
		clone.status = status;
		clone.manuallyAdded = manuallyAdded;
		clone.isAnimal = isAnimal;
		clone.hasLeaves = hasLeaves;
		clone.hasBranches = hasBranches;
		return clone;
	}

	/// <summary>
	/// Builds the JSON by string concatenation, storing the example organism as its minified
	/// description and the status as its enum number; JsonToSpeciesDefinition reads these keys
	/// back.
	/// </summary>
	public virtual string CreateJsonRepresentation()
	{
		string json = "{\"name\":\"" + name + "\",";
		json = json + "\"isAnimal\":" + JSONTools.BoolToJSON(isAnimal) + ",";
		json = json + "\"exampleOrganism\":\"" + exampleOrganism.CreateMinifiedDescription() + "\",";
		json = json + "\"dayOfOrigin\":" + dayOfOrigin + ",";
		json = json + "\"numberOfLivingOrganisms\":" + numberOfLivingOrganisms + ",";
		json = json + "\"numberOfNaturallyOccurringOrganisms\":" + numberOfNaturallyOccurringOrganisms + ",";
		json = json + "\"peakNumberOfLivingOrganisms\":" + peakNumberOfLivingOrganisms + ",";
		json = json + "\"numberOfYearsNotExtinct\":" + numberOfYearsNotExtinct + ",";
		json = json + "\"status\":" + (int)status + ",";
		json = json + "\"manuallyAdded\":" + JSONTools.BoolToJSON(manuallyAdded) + ",";
		json = json + "\"hasLeaves\":" + JSONTools.BoolToJSON(hasLeaves) + ",";
		json = json + "\"hasBranches\":" + JSONTools.BoolToJSON(hasBranches) + ",";
		// Plants, and animals without instincts, get an empty array, so the key is always written.
		json = json + "\"instincts\":[";
		AnimalDefinition animal = exampleOrganism as AnimalDefinition;
		if (animal != null && animal.instincts != null)
		{
			int i = 0;
			foreach (InstinctDefinition instinct in animal.instincts)
			{
				if (i > 0) json = json + ",";
				json = json + instinct.CreateJsonRepresentation();
				i++;
			}
		}
		json = json + "]}";
		return json;
	}

	/// <summary>
	/// Rebuilds the example organism from its minified description with the given bundles and
	/// folder, then restores the counters and flags; only for animals are the instincts read from
	/// the instincts array.
	/// </summary>
	public static SpeciesDefinition JsonToSpeciesDefinition(SimpleJSON.JSONClass json, Hashtable bodyPartBundles, string bodyPartFolder)
	{
		OrganismDefinition example = null;
		bool isAnimal = JSONTools.JSONToBool((string)json["isAnimal"]);
		if (isAnimal)
		{
			AnimalDefinition animal = MinifiedDescription.MinifiedDescriptionToAnimal((string)json["exampleOrganism"], bodyPartBundles, bodyPartFolder);
			List<InstinctDefinition> instincts = new List<InstinctDefinition>();
			foreach (SimpleJSON.JSONNode instinctJson in json["instincts"].Childs)
			{
				instincts.Add(InstinctDefinition.JsonToInstinct(instinctJson as SimpleJSON.JSONClass));
			}
			animal.instincts = instincts.ToArray();
			example = animal;
		}
		else
		{
			example = MinifiedDescription.MinifiedDescriptionToPlant((string)json["exampleOrganism"], bodyPartBundles, bodyPartFolder);
		}
		SpeciesDefinition species = new SpeciesDefinition(example, (string)json["name"], json["dayOfOrigin"].AsInt);
		// The constructor derived the flags from the example; the stored values replace them here.
		species.isAnimal = isAnimal;
		species.numberOfLivingOrganisms = json["numberOfLivingOrganisms"].AsInt;
		species.numberOfNaturallyOccurringOrganisms = json["numberOfNaturallyOccurringOrganisms"].AsInt;
		species.peakNumberOfLivingOrganisms = json["peakNumberOfLivingOrganisms"].AsInt;
		species.numberOfYearsNotExtinct = json["numberOfYearsNotExtinct"].AsInt;
		// Turns the number written by CreateJsonRepresentation back into the SpeciesStatus value.
		species.status = (SpeciesStatus)json["status"].AsInt;
		species.manuallyAdded = JSONTools.JSONToBool((string)json["manuallyAdded"]);
		species.hasLeaves = JSONTools.JSONToBool((string)json["hasLeaves"]);
		species.hasBranches = JSONTools.JSONToBool((string)json["hasBranches"]);
		return species;
	}

	/// <summary>
	/// Returns 0 for null or no values instead of dividing by zero; for example, 1, 2 and 6 give 3.
	/// </summary>
	public static float CalculateMean(params float[] values)
	{
		if (values == null || values.Length == 0)
		{
			return 0;
		}
		float sum = 0;
		foreach (float value in values)
		{
			sum += value;
		}
		return sum / values.Length;
	}

	// How alike two amounts are whose difference is given: 1 when equal, 0 when they differ by maximum or more.
	public static float CalculateNormalizedDifference(float difference, float maximum)
	{
		// Example: a difference of -2 with a maximum of 8 gives 1 - 0.25 = 0.75, and a difference
		// of 10 clamps to 0.
		return Mathf.Clamp01(1 - Mathf.Abs(difference) / maximum);
	}

	/// <summary>
	/// True when both arrays hold the same set of strings, ignoring order and repeats; for example,
	/// {a, a, b} and {b, a} give true.
	/// </summary>
	public static bool NoStringOccursInOnlyOneOfTheArrays(string[] a, string[] b)
	{
		foreach (string s in a)
		{
			if (System.Array.IndexOf(b, s) < 0) return false;
		}
		foreach (string s in b)
		{
			if (System.Array.IndexOf(a, s) < 0) return false;
		}
		return true;
	}

	// Compares the number of living organisms some time ago (older) with the number now (newer).
	public static void UpdateStatusBasedOnNumbersOfLivingOrganisms(SpeciesDefinition species, int older, int newer)
	{
		// The checks run in order, so zero always means Extinct first. With older at 100, 111 is
		// Growing, 110 is Stable, 89 is Shrinking and 24 is Endangered. When older is 0, any
		// nonzero number counts as Growing.
		if (newer == 0)
			species.status = SpeciesStatus.Extinct;
		else if (newer > older * 1.1f)
			species.status = SpeciesStatus.Growing;
		else if (newer < older * 0.25f)
			species.status = SpeciesStatus.Endangered;
		else if (newer < older * 0.9f)
			species.status = SpeciesStatus.Shrinking;
		else
			species.status = SpeciesStatus.Stable;
	}
}
