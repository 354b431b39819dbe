/*
 * Applies one random mutation at a time to a PlantDefinition, changing it in place.
 * MutatePlantDefinition draws a PlantMutationType and hands the plant to one handler, which
 * changes whole-plant numbers, stem parts, branch parts or the children on stem sides. Every
 * random choice goes through the two ICallable fields randomRangeInt and randomRangeFloat, so
 * replacing them changes every draw the mutator makes. The static collectors flatten the stem's
 * side children and branches into arrays for the handlers to pick from, and
 * RotateChildrenInStemPart turns a part's children a quarter turn.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

[Serializable]
public class PlantMutator
{
	/// <summary>
	/// Wraps UnityEngine.Random.Range for ints, so the upper bound is exclusive: a call with 0 and
	/// 3 yields 0, 1 or 2. Most draws below depend on this.
	/// </summary>
	public ICallable randomRangeInt;
	/// <summary>
	/// Wraps the float overload of UnityEngine.Random.Range, whose upper bound is inclusive, so
	/// displacement and size jitters can land on either limit.
	/// </summary>
	public ICallable randomRangeFloat;
	/// <summary>
	/// Subtracted from the diameter of each stem part CopyStem appends, so a stem that keeps
	/// growing gets thinner toward its end.
	/// </summary>
	public float diameterDeltaForNewStemPartsInGrowingStem = 0.1f;
	public int minimumStemLength = 3;
	public int maximumStemLength = 12;
	public float minimumStemDiameter = 0.5f;
	public float maximumStemDiameter = 10;
	/// <summary>
	/// The plant diameter, root coverage and root depth limits are exclusive in
	/// ModifyWholeOrganism: a change that would reach either limit is dropped.
	/// </summary>
	public int minimumPlantDiameter = 1;
	public int maximumPlantDiameter = 30;
	public int minimumRootCoverage = 1;
	public int maximumRootCoverage = 4;
	public int minimumRootDepth = 1;
	public int maximumRootDepth = 4;
	public float maximumHeightDifferenceForBranchParts = 2f;
	public float maximumDiameterDifferenceForBranchParts = 2f;
	/// <summary>
	/// Half-width of the random offset CreateRandomVector2 adds to each axis.
	/// </summary>
	public float maximumDisplacementDifferenceForBranchParts = 3;
	public int maximumScaleDifferenceForBodyParts = 2;
	/// <summary>
	/// Used by CreateLeafThatCouldEmergeOnPlant to list leaf shapes and to read each shape's
	/// statistics.
	/// </summary>
	public OrganismObjectFileImporter organismObjectFileImporter;
	
	// Wraps a random range function so it can be called through the ICallable interface.
	private sealed class RandomRangeCallable : ICallable
	{
		private readonly Func<object[], object> body;
		
		public RandomRangeCallable(Func<object[], object> body)
		{
			this.body = body;
		}
		
		public object Call(object[] args)
		{
			return body(args);
		}
	}
	
	/// <summary>
	/// Binds the default random sources to Unity's generator, unboxing both arguments to the
	/// matching numeric type before the call.
	/// </summary>
	public PlantMutator()
	{
		randomRangeInt = new RandomRangeCallable(args => UnityEngine.Random.Range(RuntimeServices.UnboxInt32(args[0]), RuntimeServices.UnboxInt32(args[1])));
		randomRangeFloat = new RandomRangeCallable(args => UnityEngine.Random.Range(RuntimeServices.UnboxSingle(args[0]), RuntimeServices.UnboxSingle(args[1])));
		organismObjectFileImporter = new OrganismObjectFileImporter();
	}
	
	/// <summary>
	/// Adds an independent offset in [-3, 3] to each axis with the default settings: for example,
	/// (1, 1) with draws 2.5 and -3 becomes (3.5, -2).
	/// </summary>
	public virtual Vector2 CreateRandomVector2(Vector2 displacement)
	{
		float random = RuntimeServices.UnboxSingle(randomRangeFloat.Call(new object[]{(- maximumDisplacementDifferenceForBranchParts), maximumDisplacementDifferenceForBranchParts}));
		float random2 = RuntimeServices.UnboxSingle(randomRangeFloat.Call(new object[]{(- maximumDisplacementDifferenceForBranchParts), maximumDisplacementDifferenceForBranchParts}));
		return new Vector2((displacement.x + random), (displacement.y + random2));
	}
	
	// This function Mutates (changes) the given plant, and it is in charge of determining what kind of mutation will occur.
	// The types of mutation that can occur are determined by the Plant Mutation Type enum.
	public virtual void MutatePlantDefinition(PlantDefinition plant)
	{
		// Drops the cached description before any change so it will not describe the plant's old
		// shape.
		plant.cachedMinifiedDescription = null;
		// The exclusive upper bound makes every enum position from 0 to the count minus one
		// equally likely. The index is cast straight to the enum, so this depends on the values
		// running 0, 1, 2 and so on in order.
		PlantMutationType mutationType = ((PlantMutationType) randomRangeInt.Call(new object[]{0, (Enum.GetValues(typeof(PlantMutationType))).Length}));
		PlantMutationType mutation = mutationType;
		
		if (mutation == PlantMutationType.WholeOrganismModification)
		{
			ModifyWholeOrganism(plant);
		}
		else
		{
			if (mutation == PlantMutationType.ChildAddition)
			{
				AddChild(plant);
			}
			else
			{
				if (mutation == PlantMutationType.ChildCopy)
				{
					CopyChild(plant);
				}
				else
				{
					if (mutation == PlantMutationType.ChildDeletion)
					{
						DeleteChild(plant);
					}
					else
					{
						if (mutation == PlantMutationType.StemCopy)
						{
							CopyStem(plant);
						}
						else
						{
							if (mutation == PlantMutationType.StemDeletion)
							{
								DeleteStem(plant);
							}
							else
							{
								if (mutation == PlantMutationType.BranchPartCopy)
								{
									CopyBranchPart(plant);
								}
								else
								{
									if (mutation == PlantMutationType.BranchPartDeletion)
									{
									}
									else
									{
										if (mutation == PlantMutationType.BranchPartModification)
										{
											ModifyBranchPart(plant);
										}
										else
										{
											if (mutation == PlantMutationType.Bark)
											{
												ToggleBark(plant);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	// This function Mutates a plant by modifying it’s diameter, Root Coverage, Root Depth.
	// The amount of change is determined by the minimum and maximum bounds.
	public virtual void ModifyWholeOrganism(PlantDefinition plant)
	{
		int numberOfAttributesToModify = 4;
		// Draws 1, 2 or 3, because the bound of 4 is excluded. Each number picks one attribute
		// below.
		int randomAttribute = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{1, numberOfAttributesToModify}));
		int selectedAttribute = randomAttribute;
		
		if (selectedAttribute == 1)
		{
			// Draws -1, 0 or 1. An increment of 0 passes the checks and leaves the value
			// unchanged.
			int randomIncrement = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{(- 1), 2}));
			// Both checks are strict, so with limits 1 and 30 the diameter can only move within 2
			// to 29. A plant at 2 that draws -1 would reach 1, so it returns unchanged.
			if ((plant.diameter + randomIncrement) <= minimumPlantDiameter)
			{
				return;
			}
			if ((plant.diameter + randomIncrement) >= maximumPlantDiameter)
			{
				return;
			}
			plant.diameter = (plant.diameter + randomIncrement);
		}
		else
		{
			if (selectedAttribute == 2)
			{
				int randomIncrement3 = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{(- 1), 2}));
				// Must stay strictly between 1 and 4 by default, so coverage only moves between 2
				// and 3. A change that would leave that range is dropped.
				if (!((plant.rootCoverage + randomIncrement3) > minimumRootCoverage))
				{
					return;
				}
				if (!((plant.rootCoverage + randomIncrement3) < maximumRootCoverage))
				{
					return;
				}
				plant.rootCoverage = (plant.rootCoverage + randomIncrement3);
			}
			else
			{
				if (selectedAttribute == 3)
				{
					int randomIncrement4 = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{(- 1), 2}));
					// Kept strictly inside the same kind of exclusive range as root coverage, so
					// with the defaults root depth also only moves between 2 and 3.
					if (!((plant.rootDepth + randomIncrement4) > minimumRootDepth))
					{
						return;
					}
					if (!((plant.rootDepth + randomIncrement4) < maximumRootDepth))
					{
						return;
					}
					plant.rootDepth = (plant.rootDepth + randomIncrement4);
				}
			}
		}
	}
	
	// This function Mutates a plant by adding a child to it.
	// The mutator will either add a branch onto the stem of the plant, add a leaf onto an already existing branch, or add a leaf onto the stem.
	public virtual void AddChild(PlantDefinition plant)
	{
		IClonable child = null;
		BranchPartSide[] sidesToCheckForEmptyChild = null;
		BranchPartDefinition[] checkChildSpotsInParts = null;
		// Only branches hanging directly off main stem sides are found, so a leaf can only be
		// added on those branches or on the stem itself.
		BranchDefinition[] listOfBranchesOfStemParts = CollectBranchesOfPlantDefinition(plant).ToBuiltin(typeof(BranchDefinition)) as BranchDefinition[];
		// -1 stands for the main stem. The other draws pick one of the branches. With no branches
		// the draw is always -1, and with two branches the stem has a one-in-three chance.
		int selectedBranch = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{(- 1), listOfBranchesOfStemParts.Length}));
		int maxIndex = 0;
		
		if (selectedBranch == (- 1))
		{
			checkChildSpotsInParts = plant.stem;
			// Listing the leaf type three times makes a new branch one draw in four and a new leaf
			// three in four.
			System.Type[] typesOfPossibleChildren = new System.Type[] {typeof(BranchDefinition), typeof(LeafDefinition), typeof(LeafDefinition), typeof(LeafDefinition)};
			int indexOfTypeToAdd = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, typesOfPossibleChildren.Length}));
			System.Type typeToAdd = typesOfPossibleChildren[indexOfTypeToAdd];
			
			if (RuntimeServices.EqualityOperator(typeToAdd, typeof(BranchDefinition)))
			{
				// A new branch starts with two parts: one on the parent's axis and one offset by a
				// random displacement.
				BranchPartDefinition firstBranchPart = new BranchPartDefinition(5, new Vector2(0, 0), 0.8f);
				BranchPartDefinition secondBranchPart = new BranchPartDefinition(5, CreateRandomVector2(new Vector2(0, 0)), 0.8f);
				BranchDefinition newBranch = new BranchDefinition();
				newBranch.parts = (from part in new BranchPartDefinition[] {firstBranchPart, secondBranchPart}
				select part).ToList();
				child = newBranch;
				sidesToCheckForEmptyChild = new BranchPartSide[] {BranchPartSide.North, BranchPartSide.East, BranchPartSide.South, BranchPartSide.West};
				// New branches leave out the last stem part as a spot, while leaves can go on any
				// stem part.
				maxIndex = (checkChildSpotsInParts.Length - 1);
			}
			else
			{
				if (RuntimeServices.EqualityOperator(typeToAdd, typeof(LeafDefinition)))
				{
					child = CreateLeafThatCouldEmergeOnPlant(plant);
					sidesToCheckForEmptyChild = new BranchPartSide[] {BranchPartSide.North, BranchPartSide.East, BranchPartSide.South, BranchPartSide.West};
					maxIndex = checkChildSpotsInParts.Length;
				}
			}
		}
		else
		{
			checkChildSpotsInParts = listOfBranchesOfStemParts[selectedBranch].parts.ToArray();
			// On a branch only a default leaf is added, and only on its North or South side.
			child = new LeafDefinition(0, "BasicLeaf");
			sidesToCheckForEmptyChild = new BranchPartSide[] {BranchPartSide.North, BranchPartSide.South};
			maxIndex = checkChildSpotsInParts.Length;
		}
		
		// Gives up after ten random picks of part and side. If every picked slot is taken, the
		// plant is left unchanged and no error is raised.
		int attemptsToFindEmptyChild = 10;
		int checkIndex = 0;
		int indexOfStemPart = checkIndex;
		int sideToCheck = 0;
		
		for (; checkIndex < attemptsToFindEmptyChild; checkIndex++)
		{
			indexOfStemPart = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, maxIndex}));
			sideToCheck = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, sidesToCheckForEmptyChild.Length}));
			// A slot counts as empty when its key is missing or holds null. The Hashtable indexer
			// returns null for a missing key, so both cases pass this check.
			if (RuntimeServices.EqualityOperator(checkChildSpotsInParts[indexOfStemPart].children[sidesToCheckForEmptyChild[sideToCheck]], null))
			{
				checkChildSpotsInParts[indexOfStemPart].children[sidesToCheckForEmptyChild[sideToCheck]] = child;
				break;
			}
		}
	}
	
	// This function Mutates a plant by copying one of the plants children and applying it as a child for another stem part.
	public virtual void CopyChild(PlantDefinition plant)
	{
		Array allChildren = CollectChildrenOfPlantDefinition(plant);
		if (allChildren.Count == 0)
		{
			return;
		}
		// Picks from stem side children only. The chosen object is placed as it is, with no Clone
		// call, and it replaces whatever the target slot held.
		int indexOfChildToCopy = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, allChildren.Count}));
		int targetStemPart = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, plant.stem.Length}));
		// The exclusive bound of 3 limits the target to the enum values 0, 1 and 2.
		BranchPartSide targetStemPartSide = ((BranchPartSide) randomRangeInt.Call(new object[]{0, 3}));
		BranchPartDefinition branchPart = plant.stem[targetStemPart];
		
		branchPart.children[targetStemPartSide] = allChildren[indexOfChildToCopy];
	}
	
	// This function Mutates a plant by deleting one of the plants children (either branches or leaves).
	public virtual void DeleteChild(PlantDefinition plant)
	{
		int targetStemPart = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, plant.stem.Length}));
		// Uses the same 0-to-2 side range as CopyChild. If the chosen side is empty, Remove finds
		// nothing and the plant is unchanged.
		BranchPartSide targetStemPartSide = ((BranchPartSide) randomRangeInt.Call(new object[]{0, 3}));
		BranchPartDefinition branchPart = plant.stem[targetStemPart];
		
		branchPart.children.Remove(targetStemPartSide);
	}
	
	// This function Mutates a plant by modifying one of the plants children.
	// This child can be a leaf or a branch.
	public virtual void ModifyChild(PlantDefinition plant)
	{
		Array allChildren = CollectChildrenOfPlantDefinition(plant);
		if (allChildren.Count == 0)
		{
			return;
		}
		// Children that are not BodyPartDefinition become null through the as cast and are skipped
		// below.
		BodyPartDefinition childPart = (allChildren[RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, allChildren.Count}))] as BodyPartDefinition);
		if (RuntimeServices.EqualityOperator(childPart, null))
		{
			return;
		}
		
		// With the default of 2 the draw is -2, -1, 0 or 1, so scale moves down more often than
		// up. Any result of 0 or less is dropped.
		int increment = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{(- maximumScaleDifferenceForBodyParts), maximumScaleDifferenceForBodyParts}));
		if ((childPart.scale + increment) <= 0)
		{
			return;
		}
		childPart.scale = (childPart.scale + increment);
	}
	
	// This function Mutates a plant by copying the last stem part in the plant’s main stem, and adding it to the end of the plants main stem.
	public virtual void CopyStem(PlantDefinition plant)
	{
		// Only an exact match with the maximum stops growth.
		if (plant.stem.Length == maximumStemLength)
		{
			return;
		}
		
		BranchPartDefinition lastStemPartToCopy = plant.stem[plant.stem.Length - 1];
		// The copy takes the last part's settings and children, then is thinned and turned below
		// so it differs from the part it came from.
		BranchPartDefinition newStemPart = lastStemPartToCopy.Clone() as BranchPartDefinition;
		newStemPart.diameter = (newStemPart.diameter - diameterDeltaForNewStemPartsInGrowingStem);
		
		// Draws 1 or 2, but the loop runs while rotation is at most that number, so the children
		// turn two or three quarter turns. Two turns move a North child to South.
		int numberOfRotations = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{1, 3}));
		int rotation = 0;
		
		for (; rotation <= numberOfRotations; rotation++)
		{
			RotateChildrenInStemPart(newStemPart);
		}
		
		// The new part's displacement is drawn fresh around zero instead of jittering the copied
		// offset.
		newStemPart.displacement = CreateRandomVector2(Vector2.zero);
		// The stem is a fixed-size array, so growing it means building a longer array and
		// assigning it back.
		Array updatedStemPartsDefinition = new Array((IEnumerable) plant.stem);
		updatedStemPartsDefinition.Push(newStemPart);
		plant.stem = (updatedStemPartsDefinition.ToBuiltin(typeof(BranchPartDefinition)) as BranchPartDefinition[]);
	}
	
	// This function Mutates the plant by deleting the plants main stem’s last part.
	public virtual void DeleteStem(PlantDefinition plant)
	{
		// Like CopyStem, this checks for an exact match with the limit. Removing the last part
		// also drops every child attached to it.
		if (plant.stem.Length == minimumStemLength)
		{
			return;
		}
		
		Array updatedStemPartsDefinition2 = new Array((IEnumerable) plant.stem);
		updatedStemPartsDefinition2.RemoveAt(plant.stem.Length - 1);
		plant.stem = (updatedStemPartsDefinition2.ToBuiltin(typeof(BranchPartDefinition)) as BranchPartDefinition[]);
	}
	
	// This function Mutates a plant by modifying a (random) stem part on the plant or a stem part on a plants branch.
	// The stem part is modified by changing (randomly) it’s height, diameter, or displacement.

	public virtual void ModifyBranchPart(PlantDefinition plant)
	{
		BranchDefinition[] listOfBranchesOfStemParts = CollectBranchesOfPlantDefinition(plant).ToBuiltin(typeof(BranchDefinition)) as BranchDefinition[];
		// As in AddChild, -1 picks the main stem and any other value picks that branch.
		int choiceSpawnPlantStem = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{(- 1), listOfBranchesOfStemParts.Length}));
		int randomIndex = 0;
		BranchPartDefinition stemPart = null;
		
		if (choiceSpawnPlantStem == (- 1))
		{
			// The exclusive bound of Length-1 means the last stem part is never modified here. A
			// two-part stem always yields index 0.
			randomIndex = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, (plant.stem.Length - 1)}));
			stemPart = plant.stem[randomIndex];
		}
		else
		{
			// On a branch every part, including the last, can be chosen.
			randomIndex = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, listOfBranchesOfStemParts[choiceSpawnPlantStem].parts.Count}));
			stemPart = (listOfBranchesOfStemParts[choiceSpawnPlantStem].parts[randomIndex] as BranchPartDefinition);
		}
		
		int numberOfAttributesToModify = 3;
		int modifyAttribute = RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, numberOfAttributesToModify}));
		int selectedAttribute = modifyAttribute;
		
		if (selectedAttribute == 0)
		{
			float randomIncrementHeight = RuntimeServices.UnboxSingle(randomRangeFloat.Call(new object[]{(- maximumHeightDifferenceForBranchParts), maximumHeightDifferenceForBranchParts}));
			// Height has no bounds check, so repeated mutations can push it without limit,
			// including below zero.
			stemPart.height = (stemPart.height + randomIncrementHeight);
		}
		else
		{
			if (selectedAttribute == 1)
			{
				float randomIncrementDiameter = RuntimeServices.UnboxSingle(randomRangeFloat.Call(new object[]{(- maximumDiameterDifferenceForBranchParts), maximumDiameterDifferenceForBranchParts}));
				// The new diameter must land strictly between 0.5 and 10 by default, or the change
				// is dropped.
				if (!((stemPart.diameter + randomIncrementDiameter) > minimumStemDiameter))
				{
					return;
				}
				if (!((stemPart.diameter + randomIncrementDiameter) < maximumStemDiameter))
				{
					return;
				}
				stemPart.diameter = (stemPart.diameter + randomIncrementDiameter);
			}
			else
			{
				if (selectedAttribute == 2)
				{
					// Jitters the existing offset rather than replacing it, so displacement drifts
					// a little on each mutation.
					stemPart.displacement = CreateRandomVector2(stemPart.displacement);
				}
			}
		}
	}
	
	// This function Mutates a plant by copying the last part of a (random) branch and adding that copied stem part to the end of the branch.
	public virtual void CopyBranchPart(PlantDefinition plant)
	{
		// Only branches on the main stem are considered, and a plant without any is left
		// unchanged.
		BranchDefinition[] listOfBranchesOfStemParts = CollectBranchesOfPlantDefinition(plant).ToBuiltin(typeof(BranchDefinition)) as BranchDefinition[];
		if (listOfBranchesOfStemParts.Length <= 0)
		{
			return;
		}
		
		BranchDefinition randomBranch = listOfBranchesOfStemParts[RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, listOfBranchesOfStemParts.Length}))];
		// The new part copies the branch's current last part, with its offset jittered from that
		// part's own displacement.
		BranchPartDefinition branchPartToCopy = (randomBranch.parts[randomBranch.parts.Count - 1] as BranchPartDefinition);
		branchPartToCopy = branchPartToCopy.Clone() as BranchPartDefinition;
		branchPartToCopy.displacement = CreateRandomVector2(branchPartToCopy.displacement);
		randomBranch.parts.Add(branchPartToCopy);
	}
	
	public virtual LeafDefinition CreateLeafThatCouldEmergeOnPlant(PlantDefinition plant)
	{
		Array leafBodyPartShapesAppearableForPlant = new Array();
		// Fills the list with the leaf shape names available for this plant, based on the shape
		// names it already uses.
		OrganismDefinition.AddAvailableShapeNamesForBodyPart(plant.GetAllShapeNames(false), "Leaf", leafBodyPartShapesAppearableForPlant, organismObjectFileImporter);
		int shapeIndex = 0;
		object selectedShape = leafBodyPartShapesAppearableForPlant[RuntimeServices.UnboxInt32(randomRangeInt.Call(new object[]{0, leafBodyPartShapesAppearableForPlant.Count}))];
		string selectedShapeName = (string) RuntimeServices.Coerce(selectedShape, typeof(string));
		// Shape index is fixed at 0. Only the shape name varies, and the five statistics below are
		// read by that name.
		LeafDefinition leaf = new LeafDefinition(shapeIndex, selectedShapeName);
		leaf.sunLightCaught = organismObjectFileImporter.ImportStatisticForBodyPartShape(leaf.shapeName, "sunLightCaught");
		leaf.minimumTemperature = organismObjectFileImporter.ImportStatisticForBodyPartShape(leaf.shapeName, "minimumTemperature");
		leaf.maximumTemperature = organismObjectFileImporter.ImportStatisticForBodyPartShape(leaf.shapeName, "maximumTemperature");
		leaf.windResistance = organismObjectFileImporter.ImportStatisticForBodyPartShape(leaf.shapeName, "windResistance");
		leaf.waterLoss = organismObjectFileImporter.ImportStatisticForBodyPartShape(leaf.shapeName, "waterLoss");
		return leaf;
	}
	
	// This function Mutates a plant by having the plant either have its main stem covered, or have its main stem tree have no cover.
	public virtual void ToggleBark(PlantDefinition plant)
	{
		// Flips the flag, so two bark mutations in a row bring the plant back to where it started.
		if (plant.bark)
		{
			plant.bark = false;
		}
		else
		{
			plant.bark = true;
		}
	}
	
	// This function collects all of the children of a plant definition and stores it in an array.
	public static Array CollectChildrenOfPlantDefinition(PlantDefinition plant)
	{
		// Entries are taken in North, West, South, East order for each stem part, from first part
		// to last. A key present with a null value is still pushed.
		Array allChildren = new Array();
		
		int stemIndex = 0;
		BranchPartDefinition[] stemParts = plant.stem;
		int stemLength = stemParts.Length;
		
		for (; stemIndex < stemLength; stemIndex++)
		{
			if (stemParts[stemIndex].children.ContainsKey(BranchPartSide.North))
			{
				allChildren.Push(stemParts[stemIndex].children[BranchPartSide.North]);
			}
			
			if (stemParts[stemIndex].children.ContainsKey(BranchPartSide.West))
			{
				allChildren.Push(stemParts[stemIndex].children[BranchPartSide.West]);
			}
			
			if (stemParts[stemIndex].children.ContainsKey(BranchPartSide.South))
			{
				allChildren.Push(stemParts[stemIndex].children[BranchPartSide.South]);
			}
			
			if (stemParts[stemIndex].children.ContainsKey(BranchPartSide.East))
			{
				allChildren.Push(stemParts[stemIndex].children[BranchPartSide.East]);
			}
		}
		
		return allChildren;
	}
	
	// This function collects all of the branches in a plants definition, and stores them in an array.
	public static Array CollectBranchesOfPlantDefinition(PlantDefinition plant)
	{
		Array branches = new Array();
		int i;
		BranchPartSide[] directionsThatAreChildren;
		int num;
		
		int stemIndex = 0;
		BranchPartDefinition[] stemParts = plant.stem;
		int stemLength = stemParts.Length;
		
		for (; stemIndex < stemLength; stemIndex++)
		{
			i = 0;
			directionsThatAreChildren = new BranchPartSide[] {BranchPartSide.North, BranchPartSide.West, BranchPartSide.South, BranchPartSide.East};
			
			for (num = directionsThatAreChildren.Length; i < num; i++)
			{
				if (stemParts[stemIndex].children.ContainsKey(directionsThatAreChildren[i]))
				{
					// The exact type test leaves out leaves and any subclass of BranchDefinition.
					if (RuntimeServices.EqualityOperator(stemParts[stemIndex].children[directionsThatAreChildren[i]].GetType(), typeof(BranchDefinition)))
					{
						branches.Push(stemParts[stemIndex].children[directionsThatAreChildren[i]]);
					}
				}
			}
		}
		
		return branches;
	}
	
	// This function rotates all children in a stem part.
	public static void RotateChildrenInStemPart(BranchPartDefinition branchPart)
	{
		// Builds a new table instead of editing in place. A cloned part that shares its table with
		// the original therefore turns without changing the original.
		Hashtable rotatedChildren;
		rotatedChildren = new Hashtable();
		
		if (branchPart.children.ContainsKey(BranchPartSide.North))
		{
			// A quarter turn moves each child one side: North to West, West to South, South to
			// East, East to North.
			rotatedChildren[BranchPartSide.West] = branchPart.children[BranchPartSide.North];
		}
		
		if (branchPart.children.ContainsKey(BranchPartSide.West))
		{
			rotatedChildren[BranchPartSide.South] = branchPart.children[BranchPartSide.West];
		}
		
		if (branchPart.children.ContainsKey(BranchPartSide.South))
		{
			rotatedChildren[BranchPartSide.East] = branchPart.children[BranchPartSide.South];
		}
		
		if (branchPart.children.ContainsKey(BranchPartSide.East))
		{
			rotatedChildren[BranchPartSide.North] = branchPart.children[BranchPartSide.East];
		}
		
		// Only the four side keys are carried over, so any other key in the old table is dropped.
		branchPart.children = rotatedChildren;
	}
}
