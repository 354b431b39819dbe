/*
 * Runs three checks against a fixed three-part example animal: GetTests hands each bool-returning
 * check to the test collection inside a TestMethod, and every check builds its own fresh animal,
 * asserts on one operation and ends by passing its own method to Complete.
 */
using System;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class AnimalDefinitionTests : TestCollectionObject{
	/// <summary>
	/// Adapts a parameterless bool check to the Boo callable interface; any arguments given to Call
	/// are ignored.
	/// </summary>
	private class TestMethod : Boo.Lang.ICallable {
		private Func<bool> method;

		public TestMethod(Func<bool> method){
			this.method = method;
		}

		public object Call(object[] args){
			return method();
		}
	}

	public override Boo.Lang.ICallable[] GetTests(){
	     return new Boo.Lang.ICallable[]{
	     		new TestMethod(CloningAnAnimalLeadsToThExactSameAnimal),
	             new TestMethod(TheCorrectMinifiedDescriptionIsCalculated),
	             new TestMethod(GetAllBodyPartsGetsAllBodyParts)
	     };
	 }

	/// <summary>
	/// Each torso part has displacement 0 and diameter 2; the tests below rely on this exact layout
	/// of one limb and four mouths and on the color 0.5.
	/// </summary>
	public virtual AnimalDefinition CreateExampleAnimal(){
		AnimalDefinition animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[]{
				new TorsoPartDefinition(0, 2),
				new TorsoPartDefinition(0, 2),
				new TorsoPartDefinition(0, 2),
			};
		animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb") ;
		animal.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		animal.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "basicMouth");
		animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		animal.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "basicMouth");
		animal.color = 0.5f;
		return animal;
	}

	public virtual bool CloningAnAnimalLeadsToThExactSameAnimal(){
		AnimalDefinition exampleAnimal = CreateExampleAnimal();
		AnimalDefinition clonedAnimal = exampleAnimal.Clone() as AnimalDefinition;
		AssertEquals(clonedAnimal.color, 0.5f);
		AssertEquals(clonedAnimal.torso.Length, 3);
		AssertEquals(exampleAnimal.torso[1].children[TorsoPartSide.Top].GetType(), typeof(MouthDefinition));
		AssertEquals(exampleAnimal.torso[0].children[TorsoPartSide.Side].GetType(), typeof(LimbDefinition));
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public virtual bool TheCorrectMinifiedDescriptionIsCalculated(){
		AnimalDefinition animal = CreateExampleAnimal();
		animal.color = 0.5f;
		// Traced: color 0.5, then per part t0,2 and the sides top, bottom, side, front, back; part
		// 0 gives m0,1 n l0,1 n n, part 1 gives m0,1 n m0,1 n n, part 2 gives n n n m0,1 n.
		AssertEquals(animal.CreateMinifiedDescription(), "0.5t0,2m0,1nl0,1nnt0,2m0,1nm0,1nnt0,2nnnm0,1n");
		return Complete(MethodBase.GetCurrentMethod());
	}
	
	public virtual bool GetAllBodyPartsGetsAllBodyParts(){
		AnimalDefinition animal = CreateExampleAnimal();
		BodyPartDefinition[] bodyParts = animal.GetAllBodyParts();
		// Five children in all, none of them branches; the mouth on top of part 0 is expected
		// before its side limb, following the side order that GetAllBodyParts walks.
		AssertEquals(bodyParts.Length, 5);
		AssertEquals(bodyParts[0].GetType(), typeof(MouthDefinition));
		AssertEquals(bodyParts[1].GetType(), typeof(LimbDefinition));
		return Complete(MethodBase.GetCurrentMethod());
	}
}
