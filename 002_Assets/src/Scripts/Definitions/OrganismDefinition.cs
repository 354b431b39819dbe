// What plants and animals have in common: a colour, a cached identity string ("minified description"),
// and the catalogue of body-part shapes (one asset bundle per shape in <dataPath>/<folder>/<Class>/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class OrganismDefinition : IClonable
{
	public float color;

	// null = not computed since the last change
	public string cachedMinifiedDescription;

	public int randomSeed;

	private const string bodyPartsFolder = "Resources/BodyParts/";

	public virtual object Clone()
	{
		return null;
	}

	public virtual string CreateMinifiedDescription()
	{
		return string.Empty;
	}

	public virtual void Main()
	{
	}

	// The shape names of one body-part class: the bundle files of its folder, without extension, lower-cased,
	// in alphabetical order. A body part's shapeIndex is its position in this list.
	public static string[] GetShapeNamesForBodyPartClass(string folder, string className)
	{
		string directory = Path.Combine(Application.dataPath, (folder + className).Replace('\\', '/'));
		List<string> names = new List<string>();
		if (!Directory.Exists(directory))
		{
			return names.ToArray();
		}
		foreach (FileInfo file in new DirectoryInfo(directory).GetFiles())
		{
			if (file.Extension == ".manifest" || file.Extension == ".meta" || file.Extension == ".db")
			{
				continue;
			}
			names.Add(Path.GetFileNameWithoutExtension(file.Name).ToLower());
		}
		names.Sort(string.CompareOrdinal);
		return names.ToArray();
	}

	public static int ShapeNameToShapeIndex(string shapeName, string className)
	{
		return Array.IndexOf(GetShapeNamesForBodyPartClass(bodyPartsFolder, className), shapeName == null ? null : shapeName.ToLower());
	}

	// Adds the shapes of a class that can appear on an organism with the given shapes: the shapes it already has,
	// the shapes without a parent, and the shapes whose parent it has.
	public static void AddAvailableShapeNamesForBodyPart(string[] organismShapeNames, string className, UnityScript.Lang.Array availableShapeNames, OrganismObjectFileImporter organismObjectFileImporter)
	{
		List<string> present = new List<string>();
		foreach (string shapeName in organismShapeNames)
		{
			if (shapeName != null)
			{
				present.Add(shapeName.ToLower());
			}
		}
		foreach (string shapeName in GetShapeNamesForBodyPartClass(organismObjectFileImporter.bodyPartsFolderPath, className))
		{
			string parentName = organismObjectFileImporter.ImportParentName(shapeName).ToLower();
			if (parentName == string.Empty || present.Contains(parentName) || present.Contains(shapeName))
			{
				availableShapeNames.Push(shapeName);
			}
		}
	}

	public static string[] GetAvailableBodyPartShapesForChildOfOrganism(OrganismDefinition organism, OrganismObjectFileImporter organismObjectFileImporter)
	{
		UnityScript.Lang.Array availableShapeNames = new UnityScript.Lang.Array();
		PlantDefinition plant = organism as PlantDefinition;
		if (plant != null)
		{
			AddAvailableShapeNamesForBodyPart(plant.GetAllShapeNames(false), "Leaf", availableShapeNames, organismObjectFileImporter);
		}
		AnimalDefinition animal = organism as AnimalDefinition;
		if (animal != null)
		{
			foreach (string className in new string[] { "Mouth", "Limb", "Ear", "Eye" })
			{
				AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), className, availableShapeNames, organismObjectFileImporter);
			}
		}
		return availableShapeNames.ToBuiltin(typeof(string)) as string[];
	}
}
