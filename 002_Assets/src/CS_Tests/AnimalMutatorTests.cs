/*
 * Runs AnimalMutator's child and torso mutations against a fixed sample animal and checks where
 * parts are added, copied or removed. Each test builds a fresh animal with CreateExampleAnimal and
 * swaps the mutator's randomRangeInt for a stub, so every random pick it makes is fixed and the
 * outcome can be asserted. GetTests hands the four test methods to the TestCollectionObject base
 * as ICallable wrappers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Reflection;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
public class AnimalMutatorTests : TestCollectionObject
{
    /// <summary>
    /// Adapts a C# lambda to the ICallable interface. Call passes the argument array to the lambda
    /// unchanged and returns its result.
    /// </summary>
    private sealed class TestCallable : ICallable
    {
        private readonly Func<object[], object> body;

        public TestCallable(Func<object[], object> body)
        {
            this.body = body;
        }

        public object Call(object[] args)
        {
            return body(args);
        }
    }

    /// <summary>
    /// Each wrapper ignores its arguments and returns the test's bool from Complete.
    /// </summary>
    public override ICallable[] GetTests() {
        return new ICallable[] {
            new TestCallable(args => CopyChildCopiesTheCorrectChildToTheCorrectLocation()),
            new TestCallable(args => AddChildAddsTheCorrectChildToTheCorrectLocation()),
            new TestCallable(args => DeleteChildRemovesTheCorrectChild()),
            new TestCallable(args => TorsoModificationsWorkCorrectly())
        };
    }

    /// <summary>
    /// Builds five torso parts, each from (0, 2), with four children. Torso 0 has no side child,
    /// and torsos 2 and 4 have none at all. The tests rely on these empty slots as targets.
    /// </summary>
    public virtual AnimalDefinition CreateExampleAnimal() {
        var animal = new AnimalDefinition();
        animal.torso = new TorsoPartDefinition[] {
            new TorsoPartDefinition(0, 2),
            new TorsoPartDefinition(0, 2),
            new TorsoPartDefinition(0, 2),
            new TorsoPartDefinition(0, 2),
            new TorsoPartDefinition(0, 2)
            };
        animal.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
        animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "teeth");
        animal.torso[1].children[TorsoPartSide.Side] = new LimbDefinition(0,"slow");
        animal.torso[3].children[TorsoPartSide.Side] = new LimbDefinition(0,"slow");
        return animal;
    }

    public virtual bool CopyChildCopiesTheCorrectChildToTheCorrectLocation() {
        var animal = CreateExampleAnimal();
        // Saves the body part at index 2 before mutating, to compare against afterwards.
        var child = animal.GetAllBodyParts()[2];

        AssertEquals(animal.torso[2].children.ContainsKey(TorsoPartSide.Side), false);

        //source: 2, 0 > target: 2, 2
        var mutator = new AnimalMutator();
        // Every random pick the mutator makes now returns 2, so source and target are fixed.
        mutator.randomRangeInt = new TestCallable(args => {
            return 2; //our lucky number
        });
        mutator.CopyChild(animal);

        AssertEquals(animal.torso[2].children[TorsoPartSide.Side], child);

        return Complete(MethodBase.GetCurrentMethod());
    }

    public virtual bool AddChildAddsTheCorrectChildToTheCorrectLocation() {
        var animal = CreateExampleAnimal();
        AssertEquals(animal.torso[0].children.ContainsKey(TorsoPartSide.Side), false);

        //source: 1, 0 > target: 0, 2
        var assetBundleManager = new AssetBundleController();
        // Started by hand so that bodyPartBundles is filled before the next line hands it to the
        // mutator's importer.
        assetBundleManager.Start();

        var mutator = new AnimalMutator();
        mutator.organismObjectFileImporter.bodyPartBundles = assetBundleManager.bodyPartBundles;
        mutator.randomRangeInt = new TestCallable(args => {
            return 0; //except when choosing which bundle, in that case we get the last one.
        });
        mutator.AddChild(animal);

        var mouth = animal.torso[0].children[TorsoPartSide.Side] as MouthDefinition;
        AssertNotEquals(mouth, null);
        AssertEquals(mouth.shapeIndex, 1);
        AssertEquals(mouth.shapeName, "carnivore");

        mutator.randomRangeInt = new TestCallable(args => {
            // Returns one less than the second argument. For example, arguments (0, 5) give 4,
            // which matches the expected shapeIndex below.
            return (int)args[1] - 1; //last
        });
        AssertEquals(animal.torso[4].children.ContainsKey(TorsoPartSide.Side), false);
        mutator.AddChild(animal);

        var eye = animal.torso[4].children[TorsoPartSide.Side] as EyeDefinition;
        AssertNotEquals(eye, null);
        AssertEquals(eye.shapeIndex, 4);
        AssertEquals(eye.shapeName, "receptor");

        assetBundleManager.CloseAllBundles();
        return Complete(MethodBase.GetCurrentMethod());
    }

    public virtual bool DeleteChildRemovesTheCorrectChild() {
        var animal = CreateExampleAnimal();
        // Fills the empty side slot of torso 2, raising the body-part count from 4 to 5, so the
        // delete has a known target.
        animal.torso[2].children[TorsoPartSide.Side] = new LimbDefinition(0, "basicLimb");
        AssertEquals(animal.torso[2].children.ContainsKey(TorsoPartSide.Side), true);
        AssertEquals(animal.GetAllBodyParts().Length, 5);

        //source: 2, 0 > target: 2, 2
        var mutator = new AnimalMutator();
        mutator.randomRangeInt = new TestCallable(args => {
            return 2; //our lucky number
        });
        mutator.DeleteChild(animal);

        AssertEquals(animal.torso[2].children.ContainsKey(TorsoPartSide.Side), false);
        AssertEquals(animal.GetAllBodyParts().Length, 4);

        return Complete(MethodBase.GetCurrentMethod());
    }


    //specific to torso top level modification
    public virtual bool TorsoModificationsWorkCorrectly() {
        // No stub is set here, so the default randomRangeInt is used. Each call changes the torso
        // count by exactly one on the same animal, giving 5, 6, 7 and then 6.
        var mutator = new AnimalMutator();
        var animal = CreateExampleAnimal();
        AssertEquals(animal.torso.Length, 5);
        mutator.CopyTorso(animal);
        AssertEquals(animal.torso.Length, 6);
        mutator.AddTorso(animal);
        AssertEquals(animal.torso.Length, 7);
        mutator.DeleteTorso(animal);
        AssertEquals(animal.torso.Length, 6);
        return Complete(MethodBase.GetCurrentMethod());
    }
}
