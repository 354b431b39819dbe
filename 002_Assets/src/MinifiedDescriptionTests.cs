/*
 * Checks that a plant and an animal come back unchanged after a round trip through their minified
 * description. Each organism is built from an example and given non-default values, then written
 * with CreateMinifiedDescription, read back through MinifiedDescription and written again, and the
 * two strings must match. GetTests hands this single test to the TestCollectionObject runner.
 * Beyond string equality, the test checks that one body part read back has its concrete definition
 * type: a leaf on a branch for the plant and an eye on the torso for the animal.
 */
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class MinifiedDescriptionTests : TestCollectionObject
{
	public override ICallable[] GetTests()
	{
		return new ICallable[] { new TestCallable(MinifiedDescriptionsAreReadBackUnchanged) };
	}

	public virtual bool MinifiedDescriptionsAreReadBackUnchanged()
	{
		PlantDefinition plant = PlantDefinition.CreateSimplePlant();
		plant.bark = true;
		plant.stem[0].displacement = new Vector2(-0.00001f, 2.5f);
		LeafDefinition leaf = new LeafDefinition(2, "leaf");
		leaf.scale = 1.5f;
		plant.stem[1].children[BranchPartSide.West] = leaf;
		plant.stem[2].children[BranchPartSide.North] = new OvuleDefinition("ovule");
		BranchDefinition branch = new BranchDefinition();
		branch.parts.Add(new BranchPartDefinition(3, new Vector2(3, 0), 0.9f));
		branch.parts.Add(new BranchPartDefinition(6, new Vector2(8, -3), 0.7f));
		// The same LeafDefinition object is also attached to stem part 1, so the description holds
		// it twice.
		branch.parts[1].children[BranchPartSide.South] = leaf;
		plant.stem[0].children[BranchPartSide.East] = branch;
		string plantDescription = plant.CreateMinifiedDescription();
		PlantDefinition readPlant = MinifiedDescription.MinifiedDescriptionToPlant(plantDescription, new Hashtable(), "Resources\\BodyParts\\");
		AssertEquals(readPlant.CreateMinifiedDescription(), plantDescription);
		AssertEquals(readPlant.GetAllBranches()[0].parts[1].children[BranchPartSide.South].GetType(), typeof(LeafDefinition));

		AnimalDefinition animal = AnimalDefinition.CreateExampleAnimal();
		animal.color = 0.3f;
		animal.torso[1].displacement = -1.5f;
		animal.torso[2].children[TorsoPartSide.Top] = new EarDefinition(1, "ear");
		animal.torso[2].children[TorsoPartSide.Back] = new EyeDefinition(2, "eye");
		string animalDescription = animal.CreateMinifiedDescription();
		AnimalDefinition readAnimal = MinifiedDescription.MinifiedDescriptionToAnimal(animalDescription, new Hashtable(), "Resources/BodyParts/");
		AssertEquals(readAnimal.CreateMinifiedDescription(), animalDescription);
		AssertEquals(readAnimal.torso[2].children[TorsoPartSide.Back].GetType(), typeof(EyeDefinition));
		return Complete(MethodBase.GetCurrentMethod());
	}
}
