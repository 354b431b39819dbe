// Class that defines what constitutes an animal .
// Animals have a torso, which ordinary body parts attach to. These attached body parts can then have body parts attached to them.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[System.Serializable]
// An animal consists of a torso and other body parts
// Aside from being defined in terms of body-parts, it also has some animal-specific properties.
// This includes
	// whether the animal should have an instinct ( but not why or which instinct (and how), this is determined by the shape of its appendages)
public class AnimalDefinition : OrganismDefinition, IClonable {
	public TorsoPartDefinition[] torso;
	public InstinctDefinition[] instincts;   // not applicable to all animals, instincts[] is an array and not just one instinct, because all animals should have the same interface.

	/// <summary>
	/// Only locations one level deep are handled; deeper ones are ignored. indices and directions
	/// must each hold at least one element, since index 0 is read before the length check. A clone
	/// is stored, so the caller's child stays separate from the animal.
	/// </summary>
	public virtual void AddChildOnLocation(IClonable child, AnimalLocation location){
		int x = location.indices[0];
		TorsoPartSide direction = location.directions[0];
		if (location.indices.Length == 1){
			// Limbs may only go on Side; any other child type may take any side. The exact type
			// test means subclasses of LimbDefinition are not held to this.
			if ( (direction == TorsoPartSide.Side) || (!(child.GetType() == typeof(LimbDefinition))) ) {
					torso[x].children[direction] = child.Clone();
				}
		}
	}

	/// <summary>
	/// Returns null when the location is deeper than one level, or when the removed child is not
	/// IClonable. At one level the side is cleared either way.
	/// </summary>
	public virtual IClonable RemoveChildOnLocation(AnimalLocation location){
		int x = location.indices[0];
		TorsoPartSide direction = location.directions[0];
		IClonable removedChild = null;
		if (location.indices.Length == 1){
			removedChild = torso[x].children[direction] as IClonable;
			torso[x].children.Remove(direction);
		}
		return removedChild;
	}

	public virtual BodyPartDefinition[] GetAllBodyParts(){
		List<BodyPartDefinition> allBodyParts = new List<BodyPartDefinition>();
		foreach(TorsoPartDefinition s in torso){
			// Order is torso part by torso part, then TorsoPartSide values as Enum.GetValues
			// returns them. The tests expect a part on Top to come before one on Side.
			foreach(TorsoPartSide side in Enum.GetValues(typeof(TorsoPartSide))){ // sides in order (Unity's Mono Hashtable order)
				// Empty sides and branches are skipped; any other child must be a
				// BodyPartDefinition or the cast throws.
				if(s.children[side] != null && s.children[side].GetType() != typeof(BranchDefinition)){
					allBodyParts.Add((BodyPartDefinition)s.children[side]);	
				}
			}
		}
		return allBodyParts.ToArray();
	}

	public virtual LimbDefinition[] GetAllLimbs(){
		List<LimbDefinition> allLimbs = new List<LimbDefinition>();
		foreach(TorsoPartDefinition s in torso){
			// Order here follows the dictionary's enumeration, not the side order of
			// GetAllBodyParts. Only exact LimbDefinition instances are collected.
			foreach(DictionaryEntry child in s.children){
				if(child.Value.GetType() == typeof(LimbDefinition)){
					allLimbs.Add((LimbDefinition) child.Value);
				}
			}
		}
		return allLimbs.ToArray();
	}

	public virtual string[] GetAllShapeNames(){
		// One name per body part, duplicates kept, in GetAllBodyParts order.
		BodyPartDefinition[] bodyParts = GetAllBodyParts();
		string[] shapeNames = new string[bodyParts.Length];
		int i = 0;
		foreach(BodyPartDefinition s in bodyParts){
			shapeNames[i] = s.shapeName;
			i += 1;
		}
		return shapeNames;
	}

	public override object Clone(){
		// Only color, torso and instincts are carried over; other fields keep a new
		// AnimalDefinition's defaults. Torso parts and instincts are cloned one by one. A null
		// instincts array stays null.
		AnimalDefinition clone = new AnimalDefinition();
		clone.color = color;
		clone.torso = new TorsoPartDefinition[torso.Length];
		int i = 0;
		foreach(TorsoPartDefinition s in torso){
			clone.torso[i] = s.Clone() as TorsoPartDefinition;
			i += 1;
		}
		if(instincts != null){
			clone.instincts = new InstinctDefinition[instincts.Length];
			i = 0;
			foreach(InstinctDefinition s in instincts){
				clone.instincts[i] = s.Clone() as InstinctDefinition;
				i += 1;
			}
		}
		return clone;
	}

	// The minified description consists of the color, followed by each torso part as
	// t<displacement>,<diameter> and, for the sides top, bottom, side, front and back,
	// either the description of the attached child or "n" when the side is empty.
	public override string CreateMinifiedDescription(){
		// Invariant culture keeps "." as the decimal separator, so 0.5 gives "0.5" and never
		// "0,5", which would clash with the comma separators.
		string minifiedDescription = color.ToString(CultureInfo.InvariantCulture); // toString
		foreach(TorsoPartDefinition torsoPart in torso){
			minifiedDescription += "t"+torsoPart.displacement.ToString(CultureInfo.InvariantCulture)+","+torsoPart.diameter.ToString(CultureInfo.InvariantCulture); // t, displacement, comma, diameter
			// This side order is fixed apart from the enum, so changing it changes every
			// description. E.g. color 0.5 and a part t0,2 with a mouth on top and a limb on the
			// side give "0.5t0,2m0,1nl0,1nn".
			TorsoPartSide[] loop = new TorsoPartSide[]{TorsoPartSide.Top, TorsoPartSide.Bottom, TorsoPartSide.Side, TorsoPartSide.Front, TorsoPartSide.Back};
			foreach(TorsoPartSide h in loop){
				if(torsoPart.children.ContainsKey(h)){
					minifiedDescription += ChildToMinifiedDescription(torsoPart.children[h]);
				} else {
					minifiedDescription += "n";
				}
			}
		}
		return minifiedDescription;
	}

	/// <summary>
	/// Matches exact types only. Any other child, such as a branch, yields an empty fragment, so
	/// its side gets no "n" either.
	/// </summary>
	public virtual string ChildToMinifiedDescription(object child){
		System.Type type = child.GetType();
		string childDescriptionFragment = String.Empty;
		if(type == typeof(LimbDefinition)){
			LimbDefinition limb = child as LimbDefinition;
			childDescriptionFragment += "l"+limb.shapeIndex+","+limb.scale.ToString(CultureInfo.InvariantCulture); // l, index, comma, scale
		} else if (type == typeof(MouthDefinition)){
			MouthDefinition mouth = child as MouthDefinition;
			childDescriptionFragment += "m"+mouth.shapeIndex+","+mouth.scale.ToString(CultureInfo.InvariantCulture);  // m, index, comma, scale
		} else if (type == typeof(EarDefinition)){
			EarDefinition ear = child as EarDefinition;
			childDescriptionFragment += "e"+ear.shapeIndex+","+ear.scale.ToString(CultureInfo.InvariantCulture);// e, index, comma, scale
		} else if (type == typeof(EyeDefinition)){
			EyeDefinition eye = child as EyeDefinition;
			childDescriptionFragment += "o"+eye.shapeIndex+","+eye.scale.ToString(CultureInfo.InvariantCulture);// o, index, comma, scale
		}
		return childDescriptionFragment;
	} 
	
	/// <summary>
	/// Three torso parts with displacement 0 and diameter 2, carrying five body parts; color keeps
	/// its default.
	/// </summary>
	public static AnimalDefinition CreateExampleAnimal(){
		AnimalDefinition animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[]{
				new TorsoPartDefinition(0, 2),
				new TorsoPartDefinition(0, 2),
				new TorsoPartDefinition(0, 2),
			};
		animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		animal.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animal.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animal.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "hole");
		return animal;
	}
}
