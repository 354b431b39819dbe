/*
 * Tests for the animal editor controller, run by handing each test method to the test collection
 * wrapped in a callable. One test builds a seven-part torso, removes the last two parts and adds
 * two back. It checks that the re-added parts still carry their top children until a
 * left-button-up event fires, and that a part re-added after that event comes back with no
 * children. The other test sorts shape names with the controller's comparison and checks that the
 * order follows how many children each name has in the controller's hashtable.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class AnimalEditorControllerTests: TestCollectionObject {

	/// <summary>
	/// Adapts a parameterless bool test method to the Boo callable interface; Call ignores its
	/// arguments and returns the test's result, boxed.
	/// </summary>
	private sealed class TestCallable: Boo.Lang.ICallable {
		private readonly Func<bool> test;

		public TestCallable(Func<bool> test) {
			this.test = test;
		}

		public object Call(object[] args) {
			return test();
		}
	}

	/// <summary>
	/// A test method is part of what GetTests returns only if it is wrapped and listed in this
	/// array.
	/// </summary>
	override public Boo.Lang.ICallable[] GetTests() {
		return (new Boo.Lang.ICallable[] {
			new TestCallable(RemovedTorsoPartsAreRememberedUntilYouLeaveTheMouseButton),
			new TestCallable(ShapeNamesCanBeSortedBasedOnNumberOfChildren)
		});		
	}
	
	virtual public AnimalEditorController CreateSimpleAnimalEditorController() {
		return new AnimalEditorController();
	}

	/// <summary>
	/// All seven parts are built with the same arguments. Parts 5 and 6 both have a top child,
	/// which the removal test relies on. Parts 3 and 4 have no children at all.
	/// </summary>
	virtual public AnimalDefinition CreateSimpleAnimalWithLegs() {
		AnimalDefinition animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[] {
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2)
		};
		animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		animal.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animal.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
		animal.torso[2].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animal.torso[5].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");
		animal.torso[6].children[TorsoPartSide.Side] = new MouthDefinition(0, "hole");
		animal.torso[6].children[TorsoPartSide.Top] = new MouthDefinition(0, "hole");																					
		return animal;
	}	

	/// <summary>
	/// The first half removes parts 5 and 6 and adds two parts back. It expects the parts now at
	/// positions 5 and 6 to still have non-null top children, which means the removed parts were
	/// brought back rather than rebuilt empty.
	/// </summary>
	virtual public bool RemovedTorsoPartsAreRememberedUntilYouLeaveTheMouseButton() {
		AnimalEditorController sut = CreateSimpleAnimalEditorController();
		sut.animalDefinition = CreateSimpleAnimalWithLegs();
		TorsoPartDefinition removedTorsoPart1 = sut.animalDefinition.torso[5];
		TorsoPartDefinition removedTorsoPart2 = sut.animalDefinition.torso[6];

		sut.RemoveTorsoPartFromAnimalDefinition();
		sut.RemoveTorsoPartFromAnimalDefinition();
		sut.AddTorsoPartToAnimalDefinition(0);
		sut.AddTorsoPartToAnimalDefinition(0);
		TorsoPartDefinition revivedTorsoPart1 = sut.animalDefinition.torso[5];
		TorsoPartDefinition revivedTorsoPart2 = sut.animalDefinition.torso[6];
		AssertNotEquals(revivedTorsoPart1.children[TorsoPartSide.Top], null);
		AssertNotEquals(revivedTorsoPart2.children[TorsoPartSide.Top], null);

		// The second half removes part 6 again and wires a fresh input controller and a dragged
		// handle so that BindAllMouseActions can hook the left-button-up callback. Calling that
		// callback directly simulates releasing the mouse. The part added afterwards at position 6
		// is expected to have zero children.
		sut.RemoveTorsoPartFromAnimalDefinition();
		sut.userInputController = new GameObject("Input controller").AddComponent(typeof(UserInputController)) as UserInputController;
		sut.handleCurrentlyBeingDragged = new StepHandleController();
		sut.BindAllMouseActions();
		sut.userInputController.leftButtonUpDetected.Call(new object[] { new Vector3() });
		sut.AddTorsoPartToAnimalDefinition(0);
		revivedTorsoPart2 = sut.animalDefinition.torso[6];
		AssertEquals(revivedTorsoPart2.children.Count, 0);
		return Complete(MethodInfo.GetCurrentMethod());
	}

	/// <summary>
	/// "a" is mapped to two children, "b" to one, and "c" is absent from the table. Sorting ["c",
	/// "b", "a"] is therefore expected to give a, b, c: more children sort first, and a name
	/// missing from the table sorts last.
	/// </summary>
	virtual public bool ShapeNamesCanBeSortedBasedOnNumberOfChildren() {
		AnimalEditorController sut = CreateSimpleAnimalEditorController();
		sut.parentChildRelationsForShapesInCurrentBodyPartTab = new Hashtable();
		sut.parentChildRelationsForShapesInCurrentBodyPartTab["a"] = new string[] { "2", "3" };
		sut.parentChildRelationsForShapesInCurrentBodyPartTab["b"] = new string[] { "1" };
		string[] array = new string[] { "c", "b", "a" };
		System.Array.Sort(array, new Comparison<string>(sut.CompareNrOfChildrenForBodyPartShapeNames));
		AssertEquals(array[0], "a");
		AssertEquals(array[1], "b");
		AssertEquals(array[2], "c");
		return Complete(MethodInfo.GetCurrentMethod());
	}
}
