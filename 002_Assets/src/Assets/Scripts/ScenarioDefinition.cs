/*
 * Describes a playable scenario and its meteorite events, and builds both from SimpleJSON trees.
 * ParsedJsonToScenario reads the scalar settings, then hands the objective, the per-area float
 * grids, the camera button vectors and the events to the static ParsedJsonTo* helpers, each of
 * which turns string JSON values into typed fields. Clone makes a copy whose area arrays, vector
 * arrays and events are new, while the milestone array and objective are shared with the source.
 * Milestone progress is read through GetIndexOfFirstNonCompletedMilestone, which
 * GetObjectiveToFocusOn uses to choose between a milestone objective and the scenario-wide one.
 * ScenarioIndexToName maps an index to a zero-padded asset name.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;
using UnityEngine;

/// <summary>
/// A timed world event. ParsedJsonToEvents fills one from each entry of a scenario's events array,
/// and the JSON key soundEffect lands in soundEffectLocation.
/// </summary>
[Serializable]
public class MeteoriteEvent
{
	/// <summary>
	/// Year at which the event happens, as shown in the description text.
	/// </summary>
	public int time;
	public float sunLightFactor;
	public bool lockCreation;
	public bool hideWhiteClouds;
	public string soundEffectLocation;
	public MeteoriteEvent(int time, float sunLightFactor, bool lockCreation, bool hideWhiteClouds, string soundEffectLocation)
	{
		this.time = time;
		this.sunLightFactor = sunLightFactor;
		this.lockCreation = lockCreation;
		this.hideWhiteClouds = hideWhiteClouds;
		this.soundEffectLocation = soundEffectLocation;
	}
	/// <summary>
	/// Builds the player-facing sentence from time alone: for time 500 it yields "A meteorite will
	/// hit your world in the year 500."
	/// </summary>
	public virtual string GetFullTextualDescription()
	{
		return "A meteorite will hit your world in the year " + this.time + ".";
	}
	/// <summary>
	/// Copies every field into a new instance; all fields are value types or strings, so the copy
	/// shares no mutable state with the original.
	/// </summary>
	public virtual MeteoriteEvent Clone()
	{
		return new MeteoriteEvent(this.time, this.sunLightFactor, this.lockCreation, this.hideWhiteClouds, this.soundEffectLocation);
	}
}

[Serializable]
public class ScenarioDefinition
{
	public string name;
	public string description;
	/// <summary>
	/// Position in import order, set by the importer rather than read from JSON.
	/// </summary>
	public int index;
	/// <summary>
	/// Set by the importer on the final scenario it loads.
	/// </summary>
	public bool lastScenario;
	public bool sandBoxModus;
	public bool evolutionEnabled;
	public bool bodyPartTabsEnabled;
	public bool sexualPlantOrgansEnabled;
	public bool environmentFeaturesEnabled;
	public bool edibilityFeaturesEnabled;
	public string tutorialName;
	/// <summary>
	/// Scenario-wide objective, used by GetObjectiveToFocusOn when no open milestone objective
	/// applies.
	/// </summary>
	public ObjectiveDefinition objective;
	/// <summary>
	/// Milestones in order; at import, entries before indexOfFirstMilestoneAvailable are marked
	/// completed.
	/// </summary>
	public MilestoneDefinition[] milestones;
	public int indexOfFirstMilestoneAvailable;
	public int indexOfLastMilestoneAvailable;
	/// <summary>
	/// Count of entries in the JSON softness array; the other grids use their own counts when
	/// parsed.
	/// </summary>
	public int numberOfAreas;
	/// <summary>
	/// Per-area feature values: suffixes 0, 1 and 2 are the first three areas, and an area absent
	/// from the JSON leaves its array null.
	/// </summary>
	public float[] softness0;
	public float[] softness1;
	public float[] softness2;
	public float[] shallowGroundWater0;
	public float[] shallowGroundWater1;
	public float[] shallowGroundWater2;
	public float[] deepGroundWater0;
	public float[] deepGroundWater1;
	public float[] deepGroundWater2;
	public float[] temperature0;
	public float[] temperature1;
	public float[] temperature2;
	public float[] windStrength0;
	public float[] windStrength1;
	public float[] windStrength2;
	public float sunLightFactor;
	public Vector2[] cameraPresetButtonPositions;
	public Vector2[] cameraPresetButtonSizes;
	public MeteoriteEvent[] events;
	public bool unlocked;
	public bool completed;
	public ScenarioDefinition()
	{
		// Only sunLightFactor gets a non-default start value; every other field keeps its type
		// default until parsing or cloning fills it.
		this.sunLightFactor = 1f;
	}
	/// <summary>
	/// Walks the milestones in order and returns the index of the first one not completed, or -1
	/// once a completed milestone at indexOfLastMilestoneAvailable is passed or the array runs out.
	/// With completed flags [true, true, false], a last index of 1 gives -1 because index 1 is
	/// completed and equals the limit, while a last index of 2 gives 2.
	/// </summary>
	public virtual int GetIndexOfFirstNonCompletedMilestone()
	{
		int milestoneIndex = 0;
		MilestoneDefinition[] array = this.milestones;
		for (int i = 0; i < array.Length; i++)
		{
			if (!array[i].completed)
			{
				return milestoneIndex;
			}
			// The completed check comes first, so a non-completed milestone exactly at the limit
			// is still returned.
			if (milestoneIndex == this.indexOfLastMilestoneAvailable)
			{
				return -1;
			}
			milestoneIndex++;
		}
		return -1;
	}
	public virtual ObjectiveDefinition GetObjectiveToFocusOn()
	{
		int indexOfFirstNonCompletedMilestone = this.GetIndexOfFirstNonCompletedMilestone();
		// Falls back to the scenario objective when no open milestone is found; otherwise it
		// focuses on objectives[0] of the first open milestone, so that milestone needs at least
		// one objective.
		return (indexOfFirstNonCompletedMilestone != -1 && indexOfFirstNonCompletedMilestone <= this.indexOfLastMilestoneAvailable) ? this.milestones[indexOfFirstNonCompletedMilestone].objectives[0] : this.objective;
	}
	/// <summary>
	/// Copies element by element into a new array of the same length; a null input stays null,
	/// which keeps absent areas absent in clones.
	/// </summary>
	public virtual float[] CloneListOfFloats(float[] l)
	{
		if (l == null)
		{
			return null;
		}
		float[] array = new float[l.Length];
		int num = 0;
		float[] array2 = l;
		int i = 0;
		while (i < array2.Length)
		{
			array[num] = array2[i];
			num++;
			i++;
		}
		return array;
	}
	/// <summary>
	/// Same copy for Vector2 arrays; Vector2 is a struct, so the new array holds independent
	/// values.
	/// </summary>
	public virtual Vector2[] CloneListOfVectors(Vector2[] l)
	{
		Vector2[] array = new Vector2[l.Length];
		int num = 0;
		Vector2[] array2 = l;
		int i = 0;
		while (i < array2.Length)
		{
			array[num] = array2[i];
			num++;
			i++;
		}
		return array;
	}
	/// <summary>
	/// Builds a new instance field by field. The float and vector arrays and each event are copied,
	/// so edits to the clone's grids or events leave the source untouched. Milestones and objective
	/// are assigned directly, so the clone refers to the same milestone array and objective as the
	/// source.
	/// </summary>
	public virtual ScenarioDefinition Clone()
	{
		ScenarioDefinition scenarioDefinition = new ScenarioDefinition();
		scenarioDefinition.numberOfAreas = this.numberOfAreas;
		scenarioDefinition.softness0 = this.CloneListOfFloats(this.softness0);
		scenarioDefinition.softness1 = this.CloneListOfFloats(this.softness1);
		scenarioDefinition.softness2 = this.CloneListOfFloats(this.softness2);
		scenarioDefinition.shallowGroundWater0 = this.CloneListOfFloats(this.shallowGroundWater0);
		scenarioDefinition.shallowGroundWater1 = this.CloneListOfFloats(this.shallowGroundWater1);
		scenarioDefinition.shallowGroundWater2 = this.CloneListOfFloats(this.shallowGroundWater2);
		scenarioDefinition.deepGroundWater0 = this.CloneListOfFloats(this.deepGroundWater0);
		scenarioDefinition.deepGroundWater1 = this.CloneListOfFloats(this.deepGroundWater1);
		scenarioDefinition.deepGroundWater2 = this.CloneListOfFloats(this.deepGroundWater2);
		scenarioDefinition.temperature0 = this.CloneListOfFloats(this.temperature0);
		scenarioDefinition.temperature1 = this.CloneListOfFloats(this.temperature1);
		scenarioDefinition.temperature2 = this.CloneListOfFloats(this.temperature2);
		scenarioDefinition.windStrength0 = this.CloneListOfFloats(this.windStrength0);
		scenarioDefinition.windStrength1 = this.CloneListOfFloats(this.windStrength1);
		scenarioDefinition.windStrength2 = this.CloneListOfFloats(this.windStrength2);
		scenarioDefinition.sunLightFactor = this.sunLightFactor;
		scenarioDefinition.name = this.name;
		scenarioDefinition.description = this.description;
		scenarioDefinition.index = this.index;
		scenarioDefinition.lastScenario = this.lastScenario;
		scenarioDefinition.sandBoxModus = this.sandBoxModus;
		scenarioDefinition.evolutionEnabled = this.evolutionEnabled;
		scenarioDefinition.bodyPartTabsEnabled = this.bodyPartTabsEnabled;
		scenarioDefinition.sexualPlantOrgansEnabled = this.sexualPlantOrgansEnabled;
		scenarioDefinition.environmentFeaturesEnabled = this.environmentFeaturesEnabled;
		scenarioDefinition.edibilityFeaturesEnabled = this.edibilityFeaturesEnabled;
		scenarioDefinition.tutorialName = this.tutorialName;
		scenarioDefinition.objective = this.objective;
		scenarioDefinition.milestones = this.milestones;
		scenarioDefinition.indexOfFirstMilestoneAvailable = this.indexOfFirstMilestoneAvailable;
		scenarioDefinition.indexOfLastMilestoneAvailable = this.indexOfLastMilestoneAvailable;
		scenarioDefinition.unlocked = this.unlocked;
		scenarioDefinition.completed = this.completed;
		scenarioDefinition.cameraPresetButtonPositions = this.CloneListOfVectors(this.cameraPresetButtonPositions);
		scenarioDefinition.cameraPresetButtonSizes = this.CloneListOfVectors(this.cameraPresetButtonSizes);
		// Each event is copied through its own virtual Clone, so an override in a subclass is the
		// one that runs.
		scenarioDefinition.events = new MeteoriteEvent[this.events.Length];
		int num = 0;
		MeteoriteEvent[] array = this.events;
		int i = 0;
		while (i < array.Length)
		{
			scenarioDefinition.events[num] = array[i].Clone();
			num++;
			i++;
		}
		return scenarioDefinition;
	}
	/// <summary>
	/// Reads a scenario config object. Integer fields arrive as strings and go through parseInt,
	/// and flags go through ParsedJsonToBoolean. Each area feature (softness, shallow and deep
	/// ground water, temperature, wind strength) is an array of per-area arrays: index 0 is always
	/// read, indices 1 and 2 only when present, and any further areas are ignored. index,
	/// milestones, unlocked and lastScenario are left for the caller to set.
	/// </summary>
	public static ScenarioDefinition ParsedJsonToScenario(JSONClass parsedJson)
	{
		ScenarioDefinition scenarioDefinition = new ScenarioDefinition();
		scenarioDefinition.name = (string)parsedJson["name"];
		scenarioDefinition.description = (string)parsedJson["description"];
		scenarioDefinition.indexOfFirstMilestoneAvailable = UnityScript.Lang.UnityBuiltins.parseInt((string)parsedJson["indexOfFirstMilestoneAvailable"]);
		scenarioDefinition.indexOfLastMilestoneAvailable = UnityScript.Lang.UnityBuiltins.parseInt((string)parsedJson["indexOfLastMilestoneAvailable"]);
		scenarioDefinition.evolutionEnabled = ScenarioDefinition.ParsedJsonToBoolean(parsedJson["evolutionEnabled"] as JSONData);
		scenarioDefinition.bodyPartTabsEnabled = ScenarioDefinition.ParsedJsonToBoolean(parsedJson["bodyPartTabsEnabled"] as JSONData);
		scenarioDefinition.sexualPlantOrgansEnabled = ScenarioDefinition.ParsedJsonToBoolean(parsedJson["sexualPlantOrgansEnabled"] as JSONData);
		scenarioDefinition.environmentFeaturesEnabled = ScenarioDefinition.ParsedJsonToBoolean(parsedJson["environmentFeaturesEnabled"] as JSONData);
		scenarioDefinition.edibilityFeaturesEnabled = ScenarioDefinition.ParsedJsonToBoolean(parsedJson["edibilityFeaturesEnabled"] as JSONData);
		scenarioDefinition.tutorialName = (string)parsedJson["tutorialName"];
		scenarioDefinition.cameraPresetButtonPositions = ScenarioDefinition.ParsedJsonToListsOfVector2s(parsedJson["cameraPresetButtonPositions"] as JSONArray);
		scenarioDefinition.cameraPresetButtonSizes = ScenarioDefinition.ParsedJsonToListsOfVector2s(parsedJson["cameraPresetButtonSizes"] as JSONArray);
		scenarioDefinition.objective = ScenarioDefinition.ParsedJsonToObjective(parsedJson["objective"] as JSONClass);
		// numberOfAreas comes from softness only; for softness [[...], [...]] it is 2, and
		// softness2 stays null.
		scenarioDefinition.numberOfAreas = parsedJson["softness"].Count;
		scenarioDefinition.softness0 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["softness"][0] as JSONArray);
		if (parsedJson["softness"].Count > 1)
		{
			scenarioDefinition.softness1 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["softness"][1] as JSONArray);
		}
		if (parsedJson["softness"].Count > 2)
		{
			scenarioDefinition.softness2 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["softness"][2] as JSONArray);
		}
		scenarioDefinition.shallowGroundWater0 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["shallowGroundWater"][0] as JSONArray);
		if (parsedJson["shallowGroundWater"].Count > 1)
		{
			scenarioDefinition.shallowGroundWater1 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["shallowGroundWater"][1] as JSONArray);
		}
		if (parsedJson["shallowGroundWater"].Count > 2)
		{
			scenarioDefinition.shallowGroundWater2 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["shallowGroundWater"][2] as JSONArray);
		}
		scenarioDefinition.deepGroundWater0 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["deepGroundWater"][0] as JSONArray);
		if (parsedJson["deepGroundWater"].Count > 1)
		{
			scenarioDefinition.deepGroundWater1 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["deepGroundWater"][1] as JSONArray);
		}
		if (parsedJson["deepGroundWater"].Count > 2)
		{
			scenarioDefinition.deepGroundWater2 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["deepGroundWater"][2] as JSONArray);
		}
		scenarioDefinition.temperature0 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["temperature"][0] as JSONArray);
		if (parsedJson["temperature"].Count > 1)
		{
			scenarioDefinition.temperature1 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["temperature"][1] as JSONArray);
		}
		if (parsedJson["temperature"].Count > 2)
		{
			scenarioDefinition.temperature2 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["temperature"][2] as JSONArray);
		}
		scenarioDefinition.windStrength0 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["windStrength"][0] as JSONArray);
		if (parsedJson["windStrength"].Count > 1)
		{
			scenarioDefinition.windStrength1 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["windStrength"][1] as JSONArray);
		}
		if (parsedJson["windStrength"].Count > 2)
		{
			scenarioDefinition.windStrength2 = ScenarioDefinition.ParsedJsonToListOfFloats(parsedJson["windStrength"][2] as JSONArray);
		}
		scenarioDefinition.events = ScenarioDefinition.ParsedJsonToEvents(parsedJson["events"] as JSONArray);
		return scenarioDefinition;
	}
	/// <summary>
	/// Builds an objective from its JSON object. The first loop stops at whichever of deadline or
	/// measurementTime it meets first in key order, so when both keys are present only one is read.
	/// objectiveType is matched by exact string; an unmatched value leaves objectiveType unset, and
	/// goal-species keys are read only for NumberOfGoalSpecies.
	/// </summary>
	public static ObjectiveDefinition ParsedJsonToObjective(JSONClass parsedJson)
	{
		ObjectiveDefinition objectiveDefinition = new ObjectiveDefinition();
		foreach (string current in parsedJson.Keys)
		{
			if (current == "deadline")
			{
				objectiveDefinition.deadline = UnityScript.Lang.UnityBuiltins.parseInt((string)parsedJson["deadline"]);
				break;
			}
			if (current == "measurementTime")
			{
				objectiveDefinition.measurementTime = UnityScript.Lang.UnityBuiltins.parseInt((string)parsedJson["measurementTime"]);
				break;
			}
		}
		objectiveDefinition.requiredNumber = UnityScript.Lang.UnityBuiltins.parseInt((string)parsedJson["requiredNumber"]);
		string objectiveType = (string)parsedJson["objectiveType"];
		switch (objectiveType)
		{
		case "NumberOfSpeciesThatAreACenturyOld":
		{
			objectiveDefinition.objectiveType = ObjectiveType.NumberOfSpeciesThatAreACenturyOld;
			break;
		}
		case "NumberOfGoalSpecies":
		{
			objectiveDefinition.objectiveType = ObjectiveType.NumberOfGoalSpecies;
			// Goal-species keys are optional, and an absent key leaves its field as the
			// constructor set it. A flag key counts as set only for the exact string "true".
			foreach (string current2 in parsedJson.Keys)
			{
				if (current2 == "goalSpeciesAge")
				{
					objectiveDefinition.goalSpeciesAge = UnityScript.Lang.UnityBuiltins.parseInt((string)parsedJson["goalSpeciesAge"]);
				}
				else if (current2 == "goalSpeciesRequireLeaves")
				{
					string text3 = (string)parsedJson["goalSpeciesRequireLeaves"];
					objectiveDefinition.goalSpeciesRequireLeaves = (text3 == "true");
				}
				else if (current2 == "goalSpeciesRequiresBranches")
				{
					string text4 = (string)parsedJson["goalSpeciesRequiresBranches"];
					objectiveDefinition.goalSpeciesRequiresBranches = (text4 == "true");
				}
				else if (current2 == "goalSpeciesIsAnimal")
				{
					string text5 = (string)parsedJson["goalSpeciesIsAnimal"];
					objectiveDefinition.goalSpeciesIsAnimal = (text5 == "true");
				}
				else if (current2 == "goalSpeciesRequireLocationWithIndex")
				{
					objectiveDefinition.goalSpeciesRequireLocationWithIndex = UnityScript.Lang.UnityBuiltins.parseInt((string)parsedJson["goalSpeciesRequireLocationWithIndex"]);
				}
				else if (current2 == "goalSpeciesLocationName")
				{
					objectiveDefinition.goalSpeciesLocationName = (string)parsedJson["goalSpeciesLocationName"];
				}
			}
			break;
		}
		}
		return objectiveDefinition;
	}
	/// <summary>
	/// Turns each element of the events array, cast to JSONClass, into a MeteoriteEvent and keeps
	/// JSON order; time is parsed as an integer and sunLightFactor as a float.
	/// </summary>
	public static MeteoriteEvent[] ParsedJsonToEvents(JSONArray parsedJson)
	{
		List<MeteoriteEvent> list = new List<MeteoriteEvent>();
		foreach (JSONClass eventJson in parsedJson)
		{
			list.Add(new MeteoriteEvent(UnityScript.Lang.UnityBuiltins.parseInt((string)eventJson["time"]), UnityScript.Lang.UnityBuiltins.parseFloat((string)eventJson["sunLightFactor"]), ScenarioDefinition.ParsedJsonToBoolean((JSONData)eventJson["lockCreation"]), ScenarioDefinition.ParsedJsonToBoolean((JSONData)eventJson["hideWhiteClouds"]), (string)eventJson["soundEffect"]));
		}
		return list.ToArray();
	}
	/// <summary>
	/// Parses each element's string value to a float and keeps order; an empty JSON array gives an
	/// empty float array.
	/// </summary>
	public static float[] ParsedJsonToListOfFloats(JSONArray parsedJson)
	{
		float[] array = new float[parsedJson.Count];
		string text = null;
		int num = 0;
		foreach (JSONNode item in parsedJson)
		{
			text = (string)item;
			array[num] = UnityScript.Lang.UnityBuiltins.parseFloat(text);
			num++;
		}
		return array;
	}
	/// <summary>
	/// Each element is a two-item array [x, y], and items past the second are ignored. For [[10,
	/// 20]] the result is one Vector2(10, 20).
	/// </summary>
	public static Vector2[] ParsedJsonToListsOfVector2s(JSONArray parsedJson)
	{
		Vector2[] array = new Vector2[parsedJson.Count];
		string text = null;
		string text2 = null;
		int num = 0;
		foreach (JSONArray pair in parsedJson)
		{
			text = (string)pair[0];
			text2 = (string)pair[1];
			array[num] = new Vector2(UnityScript.Lang.UnityBuiltins.parseFloat(text), UnityScript.Lang.UnityBuiltins.parseFloat(text2));
			num++;
		}
		return array;
	}
	/// <summary>
	/// Only the exact string "true" gives true; "True", "1" or any other value gives false.
	/// </summary>
	public static bool ParsedJsonToBoolean(JSONData parsedJson)
	{
		string text = (string)parsedJson;
		return text == "true";
	}
	/// <summary>
	/// Returns "sandbox" for 999. Otherwise it returns "scenario" plus the index left-padded with
	/// zeros to three digits: 7 gives "scenario007" and 42 gives "scenario042". An index of four or
	/// more digits is used unpadded, so 1234 gives "scenario1234".
	/// </summary>
	public static string ScenarioIndexToName(int i)
	{
		string result;
		if (i == 999)
		{
			result = "sandbox";
		}
		else
		{
			string text = "scenario";
			string text2 = string.Empty + i;
			while (text2.Length < 3)
			{
				text2 = "0" + text2;
			}
			result = text + text2;
		}
		return result;
	}
}
