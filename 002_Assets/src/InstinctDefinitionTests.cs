using System;
using System.Reflection;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class InstinctDefinitionTests : TestCollectionObject
{
    /// <summary>
    /// Adapts a bool-returning test to ICallable. Call ignores its arguments.
    /// </summary>
    private class TestCallable : ICallable
    {
	private readonly Func<bool> test;

	public TestCallable(Func<bool> test)
	{
	    this.test = test;
	}

	public object Call(object[] args)
	{
	    return test();
	}
    }

    public override ICallable[] GetTests()
    {
	return new ICallable[] 
	{
	    new TestCallable(InstinctActivatesAtCorrectTimes)
	};
    }

    /// <summary>
    /// A plant is never heard, because Hear requires an AnimalDefinition.
    /// </summary>
    public virtual bool InstinctActivatesAtCorrectTimes()
    {
	var plant = new PlantDefinition(0);
	plant.color = 0.5f;

	// See a flora of a specific color
	AssertEquals(InstinctDefinition.OrganismMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.See, 0.5f, InstinctAction.Cry), plant, 0.1f),
		    true);

	// Do not hear a flora
	AssertEquals(InstinctDefinition.OrganismMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.Hear, 0.5f, InstinctAction.Cry), plant, 0.1f),
		    false);

	// Do not see it unless the color matches
	AssertEquals(InstinctDefinition.OrganismMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.See, 0.1f, InstinctAction.Cry), plant, 0.1f),
		    false);

	var animal = new AnimalDefinition();
	animal.color = 0.5f;
	animal.torso = new TorsoPartDefinition[] 
	{
	    new TorsoPartDefinition(0, 2),
	    new TorsoPartDefinition(0, 2),
	    new TorsoPartDefinition(0, 2)
	};

	// The Hear cases expect this step pitch of 0.5 to show up in the calculator's step sound.
	var limb = new LimbDefinition(0, "basiclimb");
	limb.stepPitch = 0.5f;
	animal.torso[1].children[TorsoPartSide.Side] = limb;

	// See an animal of a specific color
	AssertEquals(InstinctDefinition.OrganismMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.See, 0.5f, InstinctAction.Cry), animal, 0.1f),
		    true);

	// Do not see it unless the color matches
	AssertEquals(InstinctDefinition.OrganismMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.See, 0.7f, InstinctAction.Cry), animal, 0.1f),
		    false);

	// Hear an animal
	AssertEquals(InstinctDefinition.OrganismMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.Hear, 0.5f, InstinctAction.Cry), animal, 0.1f),
		    true);

	// Do not hear it unless the sound matches
	AssertEquals(InstinctDefinition.OrganismMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.Hear, 0.7f, InstinctAction.Cry), animal, 0.1f),
		    false);

	// With flexibility 0.2, value 0.3 matches pitch 0.3, and 0.6 matches pitch 0.5 since 0.4 < 0.5
	// < 0.8. Value 0.8 misses both pitches.
	var sound = new SoundDefinition(1, new float[] { 0.3f, 0.5f });

	// Hear a sound
	AssertEquals(InstinctDefinition.SoundMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.Hear, 0.3f, InstinctAction.Cry), sound, 0.2f),
		    true);

	// Hear a sound
	AssertEquals(InstinctDefinition.SoundMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.Hear, 0.6f, InstinctAction.Cry), sound, 0.2f),
		    true);

	// Do not hear it unless the sound matches
	AssertEquals(InstinctDefinition.SoundMatchesInstinctTrigger(
		    new InstinctDefinition(InstinctConditionSense.Hear, 0.8f, InstinctAction.Cry), sound, 0.2f),
		    false);

	// The method returns what Complete returns for this method.
	return Complete(MethodInfo.GetCurrentMethod());
    }
}
