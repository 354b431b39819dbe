/*
 * Registers two checks on Travel with the test collection. One checks the direction computed from
 * pairs of cell indices. The other checks how GetProgressOfYesterday follows repeated Progress
 * calls and the finished flag. Each test method is wrapped in an adapter so the collection can
 * invoke it through the Boo callable interface.
 */
using System;
using System.Reflection;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class TravelTests : TestCollectionObject
{
    /// <summary>
    /// Adapts a parameterless bool delegate to the Boo callable interface; Call ignores its
    /// arguments and returns the delegate's result.
    /// </summary>
    private class TestCallable : Boo.Lang.ICallable
    {
        private readonly Func<bool> test;

        public TestCallable(Func<bool> test) {
            this.test = test;
        }

        public object Call(object[] args) {
            return test();
        }
    }

    // Constructor
    public TravelTests() {
    }

    // Methods
    public override Boo.Lang.ICallable[] GetTests() { return new Boo.Lang.ICallable[] {new TestCallable(TravelsKnowTheirDirections), new TestCallable(ProgressOfYesterdayIsCorrectlyCalculated)}; }
    
    /// <summary>
    /// Builds a three-part animal with speed forced to 0.25, so every Progress call in the tests
    /// moves progress by exactly a quarter.
    /// </summary>
    public virtual LivingAnimal CreateAnimal() {
        AnimalDefinition animalDef = new AnimalDefinition();
        animalDef.torso = new TorsoPartDefinition[3] {new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(0, 2)};
        animalDef.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "slow");
        animalDef.torso[0].children[TorsoPartSide.Back] = new MouthDefinition(0, "basicMouth");
        animalDef.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "carnivore");
        animalDef.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
        animalDef.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "carnivore");
        LivingAnimal animal = new LivingAnimal(animalDef, false);
        animal.speed = 0.25f;
        return animal;
    }
    
    public virtual bool @TravelsKnowTheirDirections() {
        AssertEquals(Travel.FigureOutTravelDirectionFromCellIndices(1, 2), WindDirection.North);
        AssertEquals(Travel.FigureOutTravelDirectionFromCellIndices(2, 1), WindDirection.South);

        AssertEquals(Travel.FigureOutTravelDirectionFromCellIndices(31, 32), WindDirection.North);
        AssertEquals(Travel.FigureOutTravelDirectionFromCellIndices(32, 31), WindDirection.South);
        AssertEquals(Travel.FigureOutTravelDirectionFromCellIndices(22, 32), WindDirection.West);
        AssertEquals(Travel.FigureOutTravelDirectionFromCellIndices(22, 33), WindDirection.NorthWest);
        // 61 to 50 lowers both the tens digit (6 to 5) and the units digit (1 to 0), giving
        // SouthEast; 44 to 35 lowers the tens digit but raises the units digit, giving NorthEast.
        AssertEquals(Travel.FigureOutTravelDirectionFromCellIndices(61, 50), WindDirection.SouthEast);
        AssertEquals(Travel.FigureOutTravelDirectionFromCellIndices(44, 35), WindDirection.NorthEast);
        return Complete(MethodBase.GetCurrentMethod());
    }
    public virtual bool @ProgressOfYesterdayIsCorrectlyCalculated() {
        Travel travel = new Travel(CreateAnimal(), 15, 16);
        travel.Progress();
        // After one step progress is 0.25, so the value before that step is 0.
        AssertEquals(travel.GetProgressOfYesterday(), 0);
        travel.Progress();
        AssertEquals(travel.GetProgressOfYesterday(), 0.25f);
        travel.Progress();
        AssertEquals(travel.GetProgressOfYesterday(), 0.5f);
        travel.Progress();
        AssertEquals(travel.GetProgressOfYesterday(), 0.75f);
        travel.Progress();
        travel.finished = true;
        // Progress is now 1.25; with finished set, the result is exactly 1.
        AssertEquals(travel.GetProgressOfYesterday(), 1);
        travel.finished = false;
        travel.Progress();
        // With finished cleared, progress 1.5 minus one step is 1.25, which is not below 1, so the
        // cap still returns 1.
        AssertEquals(travel.GetProgressOfYesterday(), 1);
        return Complete(MethodBase.GetCurrentMethod());
    }
}
