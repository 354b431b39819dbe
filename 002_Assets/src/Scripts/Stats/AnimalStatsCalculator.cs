/*
 * Derives an animal's abilities and its sensing, movement and feeding numbers by walking its torso
 * segments in order and folding each attached body part into running maxima and minima. Calculate
 * does this in one pass, with limbs, mouths, ears and eyes each updating their own fields. A value
 * of -1, or 999999 for mouth height, means that no part has set the field yet. After the pass,
 * distances and loudness are scaled by distanceFactor, and mouth height is measured again from the
 * lowest segment. Sound definitions are built only for parts that exist, and AddToPitches drops
 * duplicate pitches.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class AnimalStatsCalculator
{
	/// <summary>
	/// The -1 and 999999 values are markers that Calculate checks, so the first matching part sets
	/// a field outright. Speed starts at 0.25, so a limb only raises it with a larger stepSize.
	/// </summary>
	public AnimalStatsCalculator()
	{
		this.distanceFactor = 5f;
		this.energyCreatedFromOneMeal = ((float)-1);
		this.speed = ((float)0.25);
		this.lowestDetectablePitch = ((float)-1);
		this.highestDetectablePitch = ((float)-1);
		this.lowestDetectableColor = ((float)-1);
		this.highestDetectableColor = ((float)-1);
		this.closestHearingDistance = ((float)-1);
		this.furthestHearingDistance = ((float)-1);
		this.closestSeeingDistance = ((float)-1);
		this.furthestSeeingDistance = ((float)-1);
		this.highestMouthHeight = ((float)999999);
	}

	public virtual void Calculate(AnimalDefinition animal)
	{
		// Only the flags are cleared here; the numeric fields enter the pass with whatever values
		// the instance already holds.
		canWalk = false;
		canEat = false;
		canSee = false;
		canHear = false;
		eatsPlants = false;
		eatsMeat = false;
		// Loudness accumulators start at 0 rather than -1, so the scaling after the loop always
		// applies to them.
		float crySoundLoudness = ((float)0);
		float stepSoundLoudness = ((float)0);
		UnityScript.Lang.Array cryPitches = new UnityScript.Lang.Array();
		UnityScript.Lang.Array stepPitches = new UnityScript.Lang.Array();
		// Heights are running sums of segment displacements; lowestHeight uses -999999 as its
		// unset marker.
		float lastTorsoHeight = ((float)0);
		float currentHeight = ((float)0);
		float currentMouthHeight = ((float)0);
		float lowestHeight = ((float)-999999);
		TorsoPartDefinition[] torso = animal.torso;
		for (int i = 0; i < torso.Length; i++)
		{
			lastTorsoHeight = currentHeight;
			currentHeight += torso[i].displacement;
			// For displacements 0.3, 0.5, 0 and -0.7, the running heights are 0.3, 0.8, 0.8 and
			// 0.1, so lowestHeight ends at 0.1. The starting height of 0 is never compared.
			if (lowestHeight == ((float)-999999) || currentHeight < lowestHeight)
			{
				lowestHeight = currentHeight;
			}
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(torso[i].children);
			while (enumerator.MoveNext())
			{
				DictionaryEntry child = (DictionaryEntry)enumerator.Current;
				BodyPartDefinition currentBody = (BodyPartDefinition)child.Value;
				UnityRuntimeServices.Update(enumerator, child);
				// This compares exact types, so a subclass of any part type matches none of these
				// branches and is ignored.
				if (currentBody.GetType() == typeof(LimbDefinition))
				{
					LimbDefinition currentLimb = (LimbDefinition)currentBody;
					if (currentLimb.stepSize > speed)
					{
						speed = currentLimb.stepSize;
					}
					if (currentLimb.stepLoudness > stepSoundLoudness)
					{
						stepSoundLoudness = currentLimb.stepLoudness;
					}
					// Pitches stay distinct and keep the order in which segments are visited.
					stepPitches = AddToPitches(stepPitches, currentLimb.stepPitch);
					canWalk = true;
				}
				else if (currentBody.GetType() == typeof(MouthDefinition))
				{
					canEat = true;
					MouthDefinition currentMouth = (MouthDefinition)currentBody;
					if (currentMouth.carnivore)
					{
						eatsMeat = true;
					}
					else
					{
						eatsPlants = true;
					}
					if (currentMouth.cryLoudness > crySoundLoudness)
					{
						crySoundLoudness = currentMouth.cryLoudness;
					}
					cryPitches = AddToPitches(cryPitches, currentMouth.cryPitch);
					if (currentMouth.energyCreatedFromOneMeal > energyCreatedFromOneMeal)
					{
						energyCreatedFromOneMeal = currentMouth.energyCreatedFromOneMeal;
					}
					// A mouth sits halfway between the previous and the current running height. In
					// the example, a mouth on the first segment gets (0 + 0.3) / 2 = 0.15, and one
					// on the fourth gets (0.8 + 0.1) / 2 = 0.45.
					currentMouthHeight = 0.5f * (currentHeight + lastTorsoHeight);
					if (highestMouthHeight == ((float)999999) || currentMouthHeight > highestMouthHeight)
					{
						highestMouthHeight = currentMouthHeight;
					}
				}
				else if (currentBody.GetType() == typeof(EarDefinition))
				{
					canHear = true;
					EarDefinition currentEar = (EarDefinition)currentBody;
					if (lowestDetectablePitch == ((float)-1) || currentEar.pitchHearingRange.x < lowestDetectablePitch)
					{
						lowestDetectablePitch = currentEar.pitchHearingRange.x;
					}
					if (highestDetectablePitch == ((float)-1) || currentEar.pitchHearingRange.y > highestDetectablePitch)
					{
						highestDetectablePitch = currentEar.pitchHearingRange.y;
					}
					// Hearing distance is loudness inverted. The ear's upper loudness bound (y)
					// gives the closest distance and its lower bound (x) the furthest, so a range
					// of (0.2, 0.6) yields 0.4 and 0.8 before scaling.
					if (closestHearingDistance == ((float)-1) || 1 - currentEar.loudnessHearingRange.y < closestHearingDistance)
					{
						closestHearingDistance = 1 - currentEar.loudnessHearingRange.y;
					}
					if (furthestHearingDistance == ((float)-1) || 1 - currentEar.loudnessHearingRange.x > furthestHearingDistance)
					{
						furthestHearingDistance = 1 - currentEar.loudnessHearingRange.x;
					}
				}
				else if (currentBody.GetType() == typeof(EyeDefinition))
				{
					canSee = true;
					EyeDefinition currentEye = (EyeDefinition)currentBody;
					if (lowestDetectableColor == ((float)-1) || currentEye.colorSeeingRange.x < lowestDetectableColor)
					{
						lowestDetectableColor = currentEye.colorSeeingRange.x;
					}
					if (highestDetectableColor == ((float)-1) || currentEye.colorSeeingRange.y > highestDetectableColor)
					{
						highestDetectableColor = currentEye.colorSeeingRange.y;
					}
					if (closestSeeingDistance == ((float)-1) || currentEye.distanceSeeingRange.x < closestSeeingDistance)
					{
						closestSeeingDistance = currentEye.distanceSeeingRange.x;
					}
					if (furthestSeeingDistance == ((float)-1) || currentEye.distanceSeeingRange.y > furthestSeeingDistance)
					{
						furthestSeeingDistance = currentEye.distanceSeeingRange.y;
					}
				}
			}
		}
		// A value still at -1 means no ear or eye supplied it, and it is left unscaled. With
		// distanceFactor 5, a hearing distance of 0.4 becomes 2.
		if (closestHearingDistance != ((float)-1))
		{
			closestHearingDistance *= distanceFactor;
		}
		if (furthestHearingDistance != ((float)-1))
		{
			furthestHearingDistance *= distanceFactor;
		}
		if (crySoundLoudness != ((float)-1))
		{
			crySoundLoudness *= distanceFactor;
		}
		if (stepSoundLoudness != ((float)-1))
		{
			stepSoundLoudness *= distanceFactor;
		}
		if (closestSeeingDistance != ((float)-1))
		{
			closestSeeingDistance *= distanceFactor;
		}
		if (furthestSeeingDistance != ((float)-1))
		{
			furthestSeeingDistance *= distanceFactor;
		}
		// Mouth height is measured from the lowest segment, then halved and offset by 3. In the
		// example this gives 0.45 - 0.1 = 0.35, then 3 + 0.175 = 3.175.
		highestMouthHeight -= lowestHeight;
		highestMouthHeight = 3 + 0.5f * highestMouthHeight;
		// A sound is built only when a mouth or limb was found; the static pitch helpers treat a
		// missing sound as a pitch of 1.
		if (canEat)
		{
			crySound = new SoundDefinition(crySoundLoudness, (float[])cryPitches.ToBuiltin(typeof(float)));
		}
		if (canWalk)
		{
			stepSound = new SoundDefinition(stepSoundLoudness, (float[])stepPitches.ToBuiltin(typeof(float)));
		}
	}

	/// <summary>
	/// Scans the list with exact float equality and appends the pitch only if it is absent. The
	/// same array is changed and returned.
	/// </summary>
	public virtual UnityScript.Lang.Array AddToPitches(UnityScript.Lang.Array pitches, float pitch)
	{
		bool found = false;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(pitches);
		while (enumerator.MoveNext())
		{
			float existingPitch = RuntimeServices.UnboxSingle(enumerator.Current);
			if (pitch == existingPitch)
			{
				found = true;
				break;
			}
		}
		if (!found)
		{
			pitches.Push(pitch);
		}
		return pitches;
	}

	/// <summary>
	/// This multiplier is applied after the pass to hearing distances, seeing distances and sound
	/// loudness.
	/// </summary>
	public float distanceFactor;
	public bool canWalk;
	public bool canEat;
	public bool canSee;
	public bool canHear;
	public bool eatsPlants;
	public bool eatsMeat;
	public float energyCreatedFromOneMeal;
	public float speed;
	/// <summary>
	/// Pitch and color bounds cover all ears or eyes together: the lowest x and the highest y.
	/// </summary>
	public float lowestDetectablePitch;
	public float highestDetectablePitch;
	public float lowestDetectableColor;
	public float highestDetectableColor;
	public float closestHearingDistance;
	public float furthestHearingDistance;
	public float closestSeeingDistance;
	public float furthestSeeingDistance;
	public SoundDefinition crySound;
	public SoundDefinition stepSound;
	/// <summary>
	/// Holds the 999999 marker until the end of Calculate turns it into the final height.
	/// </summary>
	public float highestMouthHeight;
}
