using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

// The offspring of two parent plants (LivingPlant.Pollinate): a copy of the first parent,
// each trait (bark, roots, each stem part) taken from either parent at random.
[System.Serializable]
public class OrganismBlender
{
	public OrganismBlender() : base()
	{
	}
	public virtual OrganismDefinition BlendOrganisms (OrganismDefinition first, OrganismDefinition second)
	{
		PlantDefinition child = first.Clone() as PlantDefinition;
		PlantDefinition other = second as PlantDefinition;
		if((child == null) || (other == null))
			return first.Clone() as OrganismDefinition;
		if(UnityEngine.Random.value < 0.5f)
			child.bark = other.bark;
		if(UnityEngine.Random.value < 0.5f)
			child.rootDepth = other.rootDepth;
		if(UnityEngine.Random.value < 0.5f)
			child.rootCoverage = other.rootCoverage;
		for(int stemIndex = 0; (stemIndex < child.stem.Length) && (stemIndex < other.stem.Length); ++stemIndex)
		{
			if(UnityEngine.Random.value < 0.5f)
				child.stem[stemIndex] = other.stem[stemIndex].Clone() as BranchPartDefinition;
		}
		child.cachedMinifiedDescription = null;
		return child;
	}
}
