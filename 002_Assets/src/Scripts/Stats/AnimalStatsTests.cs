/*
 * Checks AnimalStatsCalculator against a hand-built four-segment carnivore with two limbs, two
 * eyes, two ears and two mouths. It runs Calculate once and asserts the flags, the maxima and
 * minima, and the derived values. GetTests exposes this single check to the test collection
 * through a small ICallable adapter.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimalStatsTests : TestCollectionObject
{
	/// <summary>
	/// Wraps a bool method that takes no arguments as an ICallable; Call ignores its arguments and
	/// returns the boxed result.
	/// </summary>
	private sealed class TestCallable : Boo.Lang.ICallable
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

	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[]{new TestCallable(this.CorrectStatisticsAreCalculated)};
	}

	/// <summary>
	/// Only the pitch range is set here, so hearing distances come from the ear's default loudness
	/// range and are not asserted.
	/// </summary>
	public virtual EarDefinition CreateEarWithRange(Vector2 range)
	{
		EarDefinition ret = new EarDefinition(0, "basicEar");
		ret.pitchHearingRange = range;
		return ret;
	}

	public virtual EyeDefinition CreateEyeWithRange(Vector2 range)
	{
		EyeDefinition ret = new EyeDefinition(0, "basicEye");
		ret.colorSeeingRange = range;
		return ret;
	}

	public virtual AnimalDefinition CreateSimpleAnimalDefinition()
	{
		AnimalDefinition animal = new AnimalDefinition();
		// Read as displacements, these give running heights of 0.3, 0.8, 0.8 and 0.1.
		animal.torso = new TorsoPartDefinition[]{new TorsoPartDefinition(0.3f, 2), new TorsoPartDefinition(0.5f, 2), new TorsoPartDefinition(0, 2), new TorsoPartDefinition(-0.7f, 2)};
		LimbDefinition stepLimb = new LimbDefinition(0, "basicLimb");
		stepLimb.stepSize = 0.4f;
		MouthDefinition cryPartOne = new MouthDefinition(0, "canine");
		MouthDefinition cryPartTwo = new MouthDefinition(0, "canine");
		cryPartOne.cryPitch = 0.4f;
		cryPartOne.cryLoudness = 0.1f;
		cryPartOne.energyCreatedFromOneMeal = 2;
		cryPartOne.carnivore = true;
		cryPartTwo.cryPitch = 0.7f;
		cryPartTwo.cryLoudness = 0.5f;
		cryPartTwo.energyCreatedFromOneMeal = 5;
		cryPartTwo.carnivore = true;
		// Mouths on the first and last segments give cry pitches 0.4 then 0.7 and a top loudness
		// of 0.5. Both are carnivores, so eatsPlants must stay false.
		animal.torso[0].children[TorsoPartSide.Top] = cryPartOne;
		animal.torso[0].children[TorsoPartSide.Side] = stepLimb;
		animal.torso[1].children[TorsoPartSide.Side] = CreateEyeWithRange(new Vector2(0.3f, 0.5f));
		animal.torso[1].children[TorsoPartSide.Top] = CreateEyeWithRange(new Vector2(0.4f, 0.7f));
		animal.torso[2].children[TorsoPartSide.Side] = CreateEarWithRange(new Vector2(0.2f, 0.6f));
		animal.torso[2].children[TorsoPartSide.Top] = CreateEarWithRange(new Vector2(0.5f, 0.9f));
		animal.torso[3].children[TorsoPartSide.Top] = cryPartTwo;
		// A new limb is created here because the first one is already attached; its step size of
		// 0.8 becomes the speed.
		stepLimb = new LimbDefinition(0, "basicLimb");
		stepLimb.stepSize = 0.8f;
		animal.torso[3].children[TorsoPartSide.Side] = stepLimb;
		animal.color = 0.5f;
		return animal;
	}

	public virtual bool CorrectStatisticsAreCalculated()
	{
		AnimalDefinition animal = CreateSimpleAnimalDefinition();
		AnimalStatsCalculator calculator = new AnimalStatsCalculator();
		calculator.Calculate(animal);
		this.AssertEquals(calculator.canWalk, true);
		this.AssertEquals(calculator.canSee, true);
		this.AssertEquals(calculator.canHear, true);
		this.AssertEquals(calculator.canEat, true);
		this.AssertEquals(calculator.eatsPlants, false);
		this.AssertEquals(calculator.eatsMeat, true);
		// Speed is the larger step size. The pitch bounds 0.2 to 0.9 and color bounds 0.3 to 0.7
		// cover both ears and both eyes, and energy is the larger meal value of 5.
		this.AssertEquals(calculator.speed, 0.8f);
		this.AssertEquals(calculator.lowestDetectablePitch, 0.2f);
		this.AssertEquals(calculator.highestDetectablePitch, 0.9f);
		this.AssertEquals(calculator.lowestDetectableColor, 0.3f);
		this.AssertEquals(calculator.highestDetectableColor, 0.7f);
		this.AssertEquals(calculator.energyCreatedFromOneMeal, 5);
		// An approximate comparison is used because 3.175 comes out of several float sums and
		// halvings.
		this.AssertApproximately(calculator.highestMouthHeight, 3.175f);
		// The loudest cry, 0.5, times distanceFactor 5.
		this.AssertEquals(calculator.crySound.loudness, 2.5f);
		this.AssertEquals(calculator.crySound.pitches[0], 0.4f);
		this.AssertEquals(calculator.crySound.pitches[1], 0.7f);
		return this.Complete(System.Reflection.MethodBase.GetCurrentMethod());
	}
}
