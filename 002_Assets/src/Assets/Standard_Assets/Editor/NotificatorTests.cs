/*
 * Unit tests for the notification logic, run from the editor through the Boo-based test collection
 * base class. GetTests wraps each test method in a callable. Each test builds its own Notificator
 * with fixed per-species death-cause arrays and three fresh species definitions. It then feeds
 * successive species states to ProcessNewState and checks the latest notification text, the
 * history count, or the most common death cause.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine.Events;
using UnityEngine;

[System.Serializable] /* Because UnityScript subclasses can't be instantiated from a Unity editor instance unless serializable */
public class NotificatorTests : TestCollectionObject{

    /// <summary>
    /// Adapts a parameterless bool-returning method to the Boo ICallable interface that the base
    /// class expects from GetTests.
    /// </summary>
    private class TestCallable : Boo.Lang.ICallable {
        private readonly Func<bool> test;

        public TestCallable(Func<bool> test) {
            this.test = test;
        }

        /// <summary>
        /// Any arguments are ignored; the boxed bool result of the wrapped test is returned.
        /// </summary>
        public object Call(object[] args) {
            return test();
        }
    }

    /// <summary>
    /// The order of this array is the order in which the three tests are handed to the runner.
    /// </summary>
    public override Boo.Lang.ICallable[] GetTests() {
        return new Boo.Lang.ICallable[] { new TestCallable(CorrectBirthAndDeathNotificationsAreReturned), new TestCallable(CorrectSpeciesRiseNotificationsAreReturned), new TestCallable(MostCommonDeathCauseIsReturned) };
    }

    /** Have to override the base class functions to ensure that we get instances of subclasses...*/

    public virtual Notificator CreateNotificator() {
        var not = new Notificator(0);
        // Species 0 causes: OldAge four times, NotEnoughSpace three times, DamagedByWind once.
        // MostCommonDeathCauseIsReturned expects NotEnoughSpace for this species when the flag is
        // true.
        not.recentDeathCausesPlantSpecies[0] = new DeathCause[] {
                DeathCause.DamagedByWind, DeathCause.NotEnoughSpace, DeathCause.OldAge, DeathCause.OldAge,
                DeathCause.NotEnoughSpace, DeathCause.NotEnoughSpace, DeathCause.OldAge, DeathCause.OldAge};
        // Species 1 causes: DamagedByWind five times, GroundTooHard twice, NotEnoughSpace once, so
        // DamagedByWind is the expected most common cause.
        not.recentDeathCausesPlantSpecies[1] = new DeathCause[] {
                DeathCause.DamagedByWind, DeathCause.NotEnoughSpace, DeathCause.DamagedByWind, DeathCause.DamagedByWind,
                DeathCause.GroundTooHard, DeathCause.GroundTooHard, DeathCause.DamagedByWind, DeathCause.DamagedByWind };
        return not;
    }

    /** Creates a simple species definition. Will have identical plant definitions for each invocation. */

    public virtual SpeciesDefinition CreateSpeciesDefinition(String name) {
        // Each call builds new part, plant and species objects. The tests change
        // numberOfLivingOrganisms on the returned species, so sharing instances would leak counts
        // between tests.
        var partDef = new BranchPartDefinition(15, Vector2.zero, 0.8f);
        var subPartDef = new BranchPartDefinition(15, Vector2.zero, 0.7f);
        var subPartDef2 = new BranchPartDefinition(15, Vector2.zero, 0.7f);
        var plantDef = new PlantDefinition(5);
        plantDef.stem = new BranchPartDefinition[] { partDef, subPartDef, subPartDef2 };
        return new SpeciesDefinition(plantDef, name, 0);
    }

    public virtual bool CorrectBirthAndDeathNotificationsAreReturned() {
        var not = CreateNotificator();
        var spec = CreateSpeciesDefinition("a");
        var spec2 = CreateSpeciesDefinition("b");
        var spec3 = CreateSpeciesDefinition("c");
        // This first call only records the starting counts; the later calls are compared against
        // it.
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3}, new SpeciesDefinition[] {}, new Hashtable(), new Hashtable());
        // Check that second invocation with new babies of species 2 returns correct notification

        spec2.numberOfLivingOrganisms = 2;
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());
        AssertEquals(not.GetLatestNotification().GetTextualForm(), "The first b was born.");
        // Check that third invocation with new babies of species 3 returns correct notification

        spec3.numberOfLivingOrganisms = 4;
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());
        AssertEquals(not.GetLatestNotification().GetTextualForm(), "The first c was born."); 

        spec2.numberOfLivingOrganisms = 1;
        spec3.numberOfLivingOrganisms = 20;
        // b falls from 2 to 1 and c rises from 4 to 20. Neither is a first birth or an extinction,
        // so no notification is expected.
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());
        AssertEquals(not.GetLatestNotification(), null);

        // Set the second species to zero, that should result in a notification

        spec2.numberOfLivingOrganisms = 0;
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());

        // The expected reason matches DamagedByWind, the most common entry in the species 1 array.
        AssertEquals(not.GetLatestNotification().GetTextualForm(), "b went extinct because the strong wind damaged its leaves.");

        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }

    public virtual bool CorrectSpeciesRiseNotificationsAreReturned() {
        var not = CreateNotificator();
        // With a threshold of 3, only a species that crosses above 3 is expected to produce a rise
        // notification.
        not.onlyNotificationsAboveNrOfOrganisms = 3;
        var spec = CreateSpeciesDefinition("a");
        var spec2 = CreateSpeciesDefinition("b");
        var spec3 = CreateSpeciesDefinition("c");
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());

        spec2.numberOfLivingOrganisms = 2;
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());
        AssertEquals(not.GetLatestNotification(), null); // no notifications will be made for any below 3
        spec3.numberOfLivingOrganisms = 4;
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());
        AssertEquals(not.GetLatestNotification().GetTextualForm(), "There are 4 cs alive right now!"); // spec3 is newly above 3, should show notification
        spec3.numberOfLivingOrganisms = 8;
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());
        // c rising from 4 to 8 is expected to give no notification, because it was already above
        // the threshold.
        AssertEquals(not.GetLatestNotification(), null); 
        spec2.numberOfLivingOrganisms = 10;
        not.ProcessNewState(new SpeciesDefinition[] { spec, spec2, spec3 }, new SpeciesDefinition[] { }, new Hashtable(), new Hashtable());
        AssertEquals(not.GetLatestNotification().GetTextualForm(), "There are 10 bs alive right now!");
        // Only two notifications are expected in history: c at 4 and b at 10.
        AssertEquals(not.history.Count, 2);
        return Complete(System.Reflection.MethodBase.GetCurrentMethod());

    }

    public virtual bool MostCommonDeathCauseIsReturned() {
        var not = CreateNotificator();
        // The second argument is true in both calls, and the expected results are the ones given
        // above for the fixed arrays.
        AssertEquals(not.GetMostCommonDeathCauseForSpecies(0, true), DeathCause.NotEnoughSpace);
        AssertEquals(not.GetMostCommonDeathCauseForSpecies(1, true), DeathCause.DamagedByWind);
        return Complete(System.Reflection.MethodBase.GetCurrentMethod());
    }
}
