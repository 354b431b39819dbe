/*
 * Loads every scenario from a list of asset bundles, one config.json per bundle, in list order. It
 * then sets the fields the parser leaves open: a sequential index, the milestone list, completion
 * of milestones before the first available one, unlock state from saved progress, and the
 * lastScenario flag on the final entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.IO;

[Serializable]
public class ScenarioImporter
{
	public ScenarioImporter()
	{
	}
	public virtual ScenarioDefinition[] ImportAllScenarios(List<AssetBundle> bundles, bool useProgressFile)
	{
		UnityScript.Lang.Array list = new UnityScript.Lang.Array();
		ScenarioDefinition scenarioDefinition = null;
		int scenarioIndex = 0;
		ProgressController controller = new ProgressController();
		int indexOfHighestLevelPassed;
		if (useProgressFile)
		{
			indexOfHighestLevelPassed = controller.GetIndexOfHighestLevelPassed();
		}
		else
		{
			indexOfHighestLevelPassed = -1;
		}
		foreach (AssetBundle asset in bundles)
		{
			scenarioDefinition = ScenarioDefinition.ParsedJsonToScenario(JSON.Parse(asset.LoadAsset<TextAsset>("config.json").text) as JSONClass);
			scenarioDefinition.index = scenarioIndex;
			scenarioDefinition.milestones = ObjectiveDefinition.LoadAllMilestones("MILESTONES_KEY_PLACEHOLDER");
			int milestoneIndex = 0;
			MilestoneDefinition[] array = scenarioDefinition.milestones;
			int i = 0;
			while (i < array.Length)
			{
				if (milestoneIndex < scenarioDefinition.indexOfFirstMilestoneAvailable)
				{
					array[i].completed = true;
				}
				milestoneIndex++;
				i++;
			}
			// Scenarios up to one past the highest passed are unlocked. With a highest of 2,
			// indices 0 to 3 unlock; without the progress file the value is -1, so only index 0
			// does.
			if (scenarioIndex <= indexOfHighestLevelPassed + 1)
			{
				scenarioDefinition.unlocked = true;
			}
			list.Push(scenarioDefinition);
			scenarioIndex++;
		}
		if (scenarioDefinition != null)
		{
			scenarioDefinition.lastScenario = true;
		}
		return list.ToBuiltin(typeof(ScenarioDefinition)) as ScenarioDefinition[];
	}
	public virtual JSONNode ReadJSONFile(string filePath)
	{
		StreamReader streamReader = new StreamReader(filePath);
		string json = streamReader.ReadToEnd();
		streamReader.Close();
		return JSON.Parse(json);
	}
}
