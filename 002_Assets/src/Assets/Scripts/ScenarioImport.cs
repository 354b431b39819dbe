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
		int num = 0;
		ProgressController controller = new ProgressController();
		int num2;
		if (useProgressFile)
		{
			num2 = controller.GetIndexOfHighestLevelPassed();
		}
		else
		{
			num2 = -1;
		}
		int num3 = num2;
		foreach (AssetBundle asset in bundles)
		{
			scenarioDefinition = ScenarioDefinition.ParsedJsonToScenario(JSON.Parse(asset.LoadAsset<TextAsset>("config.json").text) as JSONClass);
			scenarioDefinition.index = num;
			scenarioDefinition.milestones = ObjectiveDefinition.LoadAllMilestones("MILESTONES_KEY_PLACEHOLDER");
			int num4 = 0;
			MilestoneDefinition[] array = scenarioDefinition.milestones;
			int i = 0;
			while (i < array.Length)
			{
				if (num4 < scenarioDefinition.indexOfFirstMilestoneAvailable)
				{
					array[i].completed = true;
				}
				num4++;
				i++;
			}
			if (num <= num3 + 1)
			{
				scenarioDefinition.unlocked = true;
			}
			list.Push(scenarioDefinition);
			num++;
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
