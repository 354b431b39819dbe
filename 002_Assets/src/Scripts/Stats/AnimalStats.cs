/*
 * Runs a fresh AnimalStatsCalculator over an animal and returns the first distinct pitch of its
 * step or cry sound. It returns 1 when the animal has no walking limb or no mouth.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimalStats : MonoBehaviour
{
	public static float GetNoisePitchForAnimal(AnimalDefinition animal)
	{
		AnimalStatsCalculator calculator = new AnimalStatsCalculator();
		calculator.Calculate(animal);
		if (calculator.stepSound == null)
		{
			return 1f;
		}
		// Index 0 is the first distinct pitch met while walking the torso segments in order.
		return calculator.stepSound.pitches[0];
	}

	public static float GetCryPitchForAnimal(AnimalDefinition animal)
	{
		AnimalStatsCalculator calculator = new AnimalStatsCalculator();
		calculator.Calculate(animal);
		if (calculator.crySound == null)
		{
			return 1f;
		}
		return calculator.crySound.pitches[0];
	}

	public virtual void Main()
	{
	}
}
