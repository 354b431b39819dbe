/*
 * Changes an AnimalDefinition in place by one random step: MutateAnimalDefinition clears the
 * cached description, draws a mutation kind and hands the animal to one of the methods below,
 * which edit the torso array or the children attached to its parts. Random integers come from the
 * randomRangeInt callable, with an exclusive upper bound. New or reshaped body parts take their
 * shape names from OrganismDefinition.AddAvailableShapeNamesForBodyPart and their statistics from
 * the shared organismObjectFileImporter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimalMutator{ 	
	private class RangeFunction : Boo.Lang.ICallable {
		private Func<object[], object> function;

		public RangeFunction(Func<object[], object> function){
			this.function = function;
		}

		public object Call(object[] args){
			return function(args);
		}
	}

	/// <summary>
	/// Called with {from, to}; UnityEngine.Random.Range on ints excludes the upper bound, so {0, 3}
	/// yields 0, 1 or 2. As a public field it can be replaced by any callable taking the same two
	/// arguments, which changes the randomness of every method here.
	/// </summary>
	public Boo.Lang.ICallable randomRangeInt = new RangeFunction(args => UnityEngine.Random.Range(Convert.ToInt32(args[0]), Convert.ToInt32(args[1])));
	
	public Boo.Lang.ICallable randomRangeFloat = new RangeFunction(args => UnityEngine.Random.Range(Convert.ToSingle(args[0]), Convert.ToSingle(args[1])));
		
	public int minimumTorsoLength = 2;
	public int maximumTorsoLength = 10;
	/// <summary>
	/// Diameter limits are exclusive in ModifyTorso: a new diameter must lie strictly between 1 and
	/// 20.
	/// </summary>
	public int minimumTorsoDiameter = 1;
	public int maximumTorsoDiameter = 20;
	/// <summary>
	/// Bound on the diameter step in ModifyTorso; with 10 the step is an integer from -10 to 9.
	/// </summary>
	public int maximumDiameterDifferenceForTorsoParts = 10;
	
	public OrganismObjectFileImporter organismObjectFileImporter = new OrganismObjectFileImporter();

	/// <summary>
	/// Example: RandomInt(0, 2) returns 0 or 1, never 2.
	/// </summary>
	private int RandomInt(int from, int to){
		return Convert.ToInt32(randomRangeInt.Call(new object[]{from, to}));
	}

	// Mutation methods:
	// copy-child, add-child, delete-child, upgrade-child, torso-modification, delete-torso, add-torso, change-color
		
	public virtual void MutateAnimalDefinition(AnimalDefinition animal){
		// A description cached before the change would no longer match the animal, so it is
		// cleared first.
		animal.cachedMinifiedDescription = null;
		// Draws an index below the number of AnimalMutationType members and casts it to the enum;
		// the switch then runs at most one mutation.
		AnimalMutationType mutationType = (AnimalMutationType) RandomInt(0, System.Enum.GetValues(typeof(AnimalMutationType)).Length);
		switch(mutationType){
			case AnimalMutationType.ChildCopy:
				CopyChild(animal);
				break;
			case AnimalMutationType.ChildAddition:
				AddChild(animal);
				break;
			case AnimalMutationType.ChildDeletion:
				DeleteChild(animal);
				break;
			case AnimalMutationType.ChildUpgrade:
				UpgradeChild(animal);
				break;
			case AnimalMutationType.TorsoModification:
				ModifyTorso(animal);
				break;
			case AnimalMutationType.TorsoDeletion:
				DeleteTorso(animal);
				break;
			case AnimalMutationType.TorsoAddition:
				AddTorso(animal);
				break;
			case AnimalMutationType.Color:
				ChangeColor(animal);
				break;
		}
	}

	// copies an arbitraty child in the hierarchy structure and puts it somewhere
	// else
	public virtual void CopyChild(AnimalDefinition animal){
		// Branch children are not among these parts, so only body parts are copied; with none
		// there is nothing to do.
		BodyPartDefinition[] allBodyParts = animal.GetAllBodyParts();
		if (allBodyParts.Length == 0){
			return;
		}
		int chosenIndex = RandomInt(0, allBodyParts.Length);
		int chosenTorsoIndex = RandomInt(0, animal.torso.Length);
		// Mouths get a one-in-two chance to go to the Back of the first part or the Front of the
		// last part; every other copy, and a mouth chosen for a middle part, goes to the Side. A
		// one-part torso counts as first, so it gets Back.
		TorsoPartSide side = TorsoPartSide.Side;	
		if (allBodyParts[chosenIndex].GetType() == typeof(MouthDefinition)){
			int chance = RandomInt(0, 2);
			if (chance == 0){
				if (chosenTorsoIndex == 0){
					side = TorsoPartSide.Back;
				} else if (chosenTorsoIndex == animal.torso.Length - 1){
					side = TorsoPartSide.Front;
				}
			}
		}
		TorsoPartDefinition torsoPart = animal.torso[chosenTorsoIndex];
		// Overwrites whatever was on that side and stores the same object rather than a Clone, so
		// both slots then share one part and a later UpgradeChild on it changes both.
		torsoPart.children[side] = allBodyParts[chosenIndex];
	}
	
	// adds new child somewhere in the structure
	public virtual void AddChild(AnimalDefinition animal){
		IClonable child = null;
		TorsoPartSide[] sides = null; 
		System.Type[] bodyPartTypes = new System.Type[]{typeof(MouthDefinition), typeof(LimbDefinition), typeof(EarDefinition), typeof(EyeDefinition)};
		// Each of the four kinds is equally likely; the part is built before any slot is chosen.
		int bodyPartTypeIndex = RandomInt(0, bodyPartTypes.Length);
		System.Type bodyPartType = bodyPartTypes[bodyPartTypeIndex];
		if (bodyPartType == typeof(MouthDefinition)){
			child = CreateMouthThatCouldEmergeOnAnimal(animal);
			sides = new TorsoPartSide[]{TorsoPartSide.Side};
		} else if (bodyPartType == typeof(LimbDefinition)){
			child = CreateLimbThatCouldEmergeOnAnimal(animal);
			sides = new TorsoPartSide[]{TorsoPartSide.Side};
		} else if (bodyPartType == typeof(EarDefinition)){
			child = CreateEarThatCouldEmergeOnAnimal(animal);
			sides = new TorsoPartSide[]{TorsoPartSide.Side};
		} else if (bodyPartType == typeof(EyeDefinition)){
			child = CreateEyeThatCouldEmergeOnAnimal(animal);
			sides = new TorsoPartSide[]{TorsoPartSide.Side};
		}
		
		// Up to ten random slots are tried; if all of them are taken, the new part is dropped and
		// the animal stays as it was.
		for (int i = 0; i < 10; i++){
			int torsoPartIndex = RandomInt(0, animal.torso.Length);
			
			sides = new TorsoPartSide[]{TorsoPartSide.Side};
			// Mouths may also use Back on the first part or Front on the last; for a three-part
			// torso, index 2 gives {Side, Front}, each picked with chance 1/2.
			if (child.GetType() == typeof(MouthDefinition)){
				if (torsoPartIndex == 0){
					sides = new TorsoPartSide[]{TorsoPartSide.Side, TorsoPartSide.Back};
				} else if (torsoPartIndex == animal.torso.Length - 1){
					sides = new TorsoPartSide[]{TorsoPartSide.Side, TorsoPartSide.Front};
				}
			}

			int sideIndex = RandomInt(0, sides.Length);
			// Only a slot whose lookup gives null takes the child, so existing parts are never
			// replaced here.
			if (animal.torso[torsoPartIndex].children[sides[sideIndex]] == null){
				animal.torso[torsoPartIndex].children[sides[sideIndex]] = child;
				break; // don't keep iterating, that's just a waste
			}
		}
	}

	// deletes an arbitraty child
	public virtual void DeleteChild(AnimalDefinition animal){
		int torsoPartIndex = RandomInt(0, animal.torso.Length);
		// Only enum values 0 to 2 are drawn, so only those sides can lose their child; removing a
		// side with no child changes nothing, and a branch there is removed like any part.
		TorsoPartSide sideIndex = (TorsoPartSide) RandomInt(0, 3);
	
		TorsoPartDefinition torsoPart = animal.torso[torsoPartIndex];
		torsoPart.children.Remove(sideIndex);
	}

	// upgrades an arbitraty child
	public virtual void UpgradeChild(AnimalDefinition animal){
		BodyPartDefinition[] allBodyParts = animal.GetAllBodyParts();
		if (allBodyParts.Length == 0){
			return;
		}
		// The part is changed in place: a new shape of the same kind is drawn from the available
		// names, its index is recomputed, and that kind's statistics are reread under the new
		// name.
		BodyPartDefinition chosenBP = allBodyParts[RandomInt(0, allBodyParts.Length)];
		UnityScript.Lang.Array shapeNames = new UnityScript.Lang.Array();
		// Types are compared exactly, so a subclass of these definitions matches no branch and is
		// left unchanged.
		if (chosenBP.GetType() == typeof(MouthDefinition)){
			OrganismDefinition.AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), "Mouth", shapeNames, organismObjectFileImporter);
			chosenBP.shapeName = (string)shapeNames[RandomInt(0, shapeNames.Count)];
			chosenBP.shapeIndex = OrganismDefinition.ShapeNameToShapeIndex(chosenBP.shapeName, "Mouth");
			
			MouthDefinition mBP = chosenBP as MouthDefinition;
			mBP.cryPitch = organismObjectFileImporter.ImportStatisticForBodyPartShape(mBP.shapeName, "callPitch");
			mBP.cryLoudness = organismObjectFileImporter.ImportStatisticForBodyPartShape(mBP.shapeName, "callLoudness");
			mBP.energyCreatedFromOneMeal = organismObjectFileImporter.ImportStatisticForBodyPartShape(mBP.shapeName, "energyCreatedFromOneMeal");
			mBP.carnivore = organismObjectFileImporter.ImportBooleanForBodyPartShape(mBP.shapeName, "carnivore");
		} else if (chosenBP.GetType() == typeof(LimbDefinition)){
			OrganismDefinition.AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), "Limb", shapeNames, organismObjectFileImporter);
			chosenBP.shapeName = (string)shapeNames[RandomInt(0, shapeNames.Count)];
			chosenBP.shapeIndex = OrganismDefinition.ShapeNameToShapeIndex(chosenBP.shapeName, "Limb");
			
			LimbDefinition lBP = chosenBP as LimbDefinition;
			lBP.stepSize = organismObjectFileImporter.ImportStatisticForBodyPartShape(lBP.shapeName, "stepSize");
			lBP.stepPitch = organismObjectFileImporter.ImportStatisticForBodyPartShape(lBP.shapeName, "stepPitch");
			lBP.stepLoudness = organismObjectFileImporter.ImportStatisticForBodyPartShape(lBP.shapeName, "stepLoudness");
		} else if (chosenBP.GetType() == typeof(EarDefinition)){
			OrganismDefinition.AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), "Ear", shapeNames, organismObjectFileImporter);
			chosenBP.shapeName = (string)shapeNames[RandomInt(0, shapeNames.Count)];
			chosenBP.shapeIndex = OrganismDefinition.ShapeNameToShapeIndex(chosenBP.shapeName, "Ear");
			
			EarDefinition eBP = chosenBP as EarDefinition;
			// Ears and eyes read range statistics rather than single values.
			eBP.loudnessHearingRange = organismObjectFileImporter.ImportRangeStatisticForBodyPartShape(eBP.shapeName, "loudnessHearingRange");
			eBP.pitchHearingRange = organismObjectFileImporter.ImportRangeStatisticForBodyPartShape(eBP.shapeName, "pitchHearingRange");
		} else if (chosenBP.GetType() == typeof(EyeDefinition)){
			OrganismDefinition.AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), "Eye", shapeNames, organismObjectFileImporter);
			chosenBP.shapeName = (string)shapeNames[RandomInt(0, shapeNames.Count)];
			chosenBP.shapeIndex = OrganismDefinition.ShapeNameToShapeIndex(chosenBP.shapeName, "Eye");
			
			EyeDefinition eyeBP = chosenBP as EyeDefinition;
			eyeBP.colorSeeingRange = organismObjectFileImporter.ImportRangeStatisticForBodyPartShape(eyeBP.shapeName, "colorSeeingRange");
			eyeBP.distanceSeeingRange = organismObjectFileImporter.ImportRangeStatisticForBodyPartShape(eyeBP.shapeName, "distanceSeeingRange");
		}
	}
	
	// copies the last torso part and appends the copy to the end of the torso,
	// as long as the torso has not reached its maximum length
	public virtual void CopyTorso(AnimalDefinition animal){
		if (animal.torso.Length != maximumTorsoLength){
			TorsoPartDefinition torsoPart = animal.torso[animal.torso.Length - 1];
			TorsoPartDefinition clone = torsoPart.Clone() as TorsoPartDefinition;

			// The torso array cannot grow, so it is rebuilt through a list with the clone of the
			// last part appended.
			List<TorsoPartDefinition> copiedTorso = new List<TorsoPartDefinition>(animal.torso); // iterable to list conversion
			copiedTorso.Add(clone);
		
			animal.torso = copiedTorso.ToArray();
		}
	}
	
	// modifies the torso at random
	public virtual void ModifyTorso(AnimalDefinition animal){
		int torsoPartIndex = RandomInt(0, animal.torso.Length);
		TorsoPartDefinition torsoPart = animal.torso[torsoPartIndex] as TorsoPartDefinition;
		
		// Draws an integer step from -10 to 9 with the default bound and converts it to float.
		float diameterDelta = Convert.ToSingle(randomRangeInt.Call(new object[]{-maximumDiameterDifferenceForTorsoParts, maximumDiameterDifferenceForTorsoParts}));
		// Results out of range are not clamped; the mutation is skipped instead. Example: diameter
		// 2 with step -1 gives 1, which is not above the minimum, so nothing changes, while step
		// +5 gives 7 and is kept.
		if (torsoPart.diameter + diameterDelta <= minimumTorsoDiameter || torsoPart.diameter + diameterDelta >= maximumTorsoDiameter){
			return;
		}
		
		torsoPart.diameter += diameterDelta;
	}
		
	// deletes the last torso part, if torso is long enough
	public virtual void DeleteTorso(AnimalDefinition animal){
		// Drops the last part together with its children; a torso of 3 parts becomes 2, and one of
		// 2 parts stays as it is.
		if (animal.torso.Length != minimumTorsoLength){
			List<TorsoPartDefinition> animalSlice = new List<TorsoPartDefinition>(animal.torso);
			animalSlice.RemoveAt(animal.torso.Length-1);
			animal.torso = animalSlice.ToArray();
		}
	}
		
	// inserts a new torso part, with the same diameter, after a randomly chosen torso part
	public virtual void AddTorso(AnimalDefinition animal){ 
		List<TorsoPartDefinition> copiedTorso = new List<TorsoPartDefinition>();
		
		// The upper bound Length-1 is exclusive, so the new part never goes after the last one:
		// with three parts the index is 0 or 1, and 1 gives p0, p1, new, p2.
		int torsoPartIndex = RandomInt(0, animal.torso.Length-1);
		
		int i = 0;
		foreach (TorsoPartDefinition torsoPart in animal.torso){
			copiedTorso.Add(torsoPart);
			if (i == torsoPartIndex){
				// The inserted part has displacement 0, the same diameter as its predecessor and
				// no children; the existing parts are kept as the same objects.
				copiedTorso.Add(new TorsoPartDefinition(0, torsoPart.diameter));
			}
			i+=1;
		}
		
		animal.torso = copiedTorso.ToArray();
	}
		
	// adds or removes from the color, within 0 - 1
	public virtual void ChangeColor(AnimalDefinition animal){
		// Example: 0.95 plus 0.1 gives 1.05 and is clamped to 1; 0.05 minus 0.1 is clamped to 0.
		if (RandomInt(0, 2) == 1){
			animal.color += 0.1f; 
			if (animal.color > 1){
				animal.color = 1;
			}
		} else {
			animal.color -= 0.1f;
			if (animal.color < 0){
				animal.color = 0;
			}
		}
	}
	
	// Some useful, more special methods
	
	// Obtains a new Limb that could arise on the animal based on the shape-names found in the objects folder, in combination with 
	// the statistics found in appendages.json
	public virtual LimbDefinition CreateLimbThatCouldEmergeOnAnimal(AnimalDefinition animal){
		UnityScript.Lang.Array availablePartTypes = new UnityScript.Lang.Array();
		// The animal's current shape names are passed along with the importer to fill the list of
		// limb shapes to pick from.
		OrganismDefinition.AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), "Limb", availablePartTypes, organismObjectFileImporter);
		int chosenIndex = RandomInt(0, availablePartTypes.Count);
		int shapeIndex = OrganismDefinition.ShapeNameToShapeIndex((string)availablePartTypes[chosenIndex], "Limb");
		LimbDefinition limb = new LimbDefinition(shapeIndex, (string)availablePartTypes[chosenIndex]);
		// Only stepSize is loaded here, while UpgradeChild also rereads stepPitch and
		// stepLoudness.
		limb.stepSize = organismObjectFileImporter.ImportStatisticForBodyPartShape(limb.shapeName, "stepSize");
		return limb;
	}
	
	// Obtains a new Mouth that could arise on the animal based on the shape-names found in the objects folder
	public virtual MouthDefinition CreateMouthThatCouldEmergeOnAnimal(AnimalDefinition animal){
		UnityScript.Lang.Array availablePartTypes = new UnityScript.Lang.Array();
		OrganismDefinition.AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), "Mouth", availablePartTypes, organismObjectFileImporter);
		int chosenIndex = RandomInt(0, availablePartTypes.Count);
		int shapeIndex = OrganismDefinition.ShapeNameToShapeIndex((string)availablePartTypes[chosenIndex], "Mouth");
		// Mouths, ears and eyes made by these methods carry only a shape index and name; none of
		// their statistics are read.
		return new MouthDefinition(shapeIndex, (string)availablePartTypes[chosenIndex]);
	}
		
	public virtual EarDefinition CreateEarThatCouldEmergeOnAnimal(AnimalDefinition animal){
		UnityScript.Lang.Array availablePartTypes = new UnityScript.Lang.Array();
		OrganismDefinition.AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), "Ear", availablePartTypes, organismObjectFileImporter);
		int chosenIndex = RandomInt(0, availablePartTypes.Count);
		int shapeIndex = OrganismDefinition.ShapeNameToShapeIndex((string)availablePartTypes[chosenIndex], "Ear");
		return new EarDefinition(shapeIndex, (string)availablePartTypes[chosenIndex]);
	}
		
	public virtual EyeDefinition CreateEyeThatCouldEmergeOnAnimal(AnimalDefinition animal){
		UnityScript.Lang.Array availablePartTypes = new UnityScript.Lang.Array();
		OrganismDefinition.AddAvailableShapeNamesForBodyPart(animal.GetAllShapeNames(), "Eye", availablePartTypes, organismObjectFileImporter);
		int chosenIndex = RandomInt(0, availablePartTypes.Count);
		int shapeIndex = OrganismDefinition.ShapeNameToShapeIndex((string)availablePartTypes[chosenIndex], "Eye");
		return new EyeDefinition(shapeIndex, (string)availablePartTypes[chosenIndex]);
	}
}
