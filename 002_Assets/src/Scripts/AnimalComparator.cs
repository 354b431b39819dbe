/*
 * Scores how alike two animals are from their torso parts. Compare runs CompareOneWay in both
 * directions. Each pass resets the inherited allShapeNamesInCurrentOrganism list and, through
 * DetectNumberOfSimilarChildren, fills it with the shape names of the first animal's child body
 * parts, so Compare must copy the list right after each pass. A one-way score takes each of the
 * first animal's torso parts, finds its best match in the second animal, and averages those best
 * scores. A part match combines normalized diameter and displacement differences with a weighted
 * count of matching children. When a child shape occurs in only one animal, the score is 0.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class AnimalComparator:OrganismComparator
{
	/// <summary>
	/// Scales for CalculateNormalizedDifference: a diameter or displacement difference is measured
	/// against these values.
	/// </summary>
	public int maximumTorsoPartDiameter = 10;
	public int maximumTorsoPartDisplacement = 100;

	public virtual float Compare(AnimalDefinition animalA, AnimalDefinition animalB)
	{
		var result1 = CompareOneWay(animalA,animalB);
		// Copied now because the next CompareOneWay replaces the list.
		var shapeTypes1 = allShapeNamesInCurrentOrganism.ToBuiltin(typeof(string)) as string[];
		var result2 = CompareOneWay(animalB,animalA);
		var shapeTypes2 = allShapeNamesInCurrentOrganism.ToBuiltin(typeof(string)) as string[];

		//If both have a different part, don't match them
		if (SpeciesDefinition.NoStringOccursInOnlyOneOfTheArrays (shapeTypes1, shapeTypes2)) {
			return SpeciesDefinition.CalculateMean(result1,result2);
		}
		else
			return 0;
}


	public virtual float CompareOneWay (AnimalDefinition animalA, AnimalDefinition animalB)
	{
		allShapeNamesInCurrentOrganism = new Array();
		// One slot per torso part of animalA; animalB's torso may be a different length, since
		// each part is matched against all of it.
		var result = new float[animalA.torso.Length];
		var resultCounter = 0;
		foreach(TorsoPartDefinition torsoPart in animalA.torso)
		{
			result[resultCounter] = GetSimilarityScoreOfMostSimilarTorsoPart(torsoPart,animalB.torso);
			resultCounter++;
		}
		return SpeciesDefinition.CalculateMean(result);
	}

	public virtual float GetSimilarityScoreOfMostSimilarTorsoPart (TorsoPartDefinition baseTorsoPart,
	                                                               TorsoPartDefinition[] torsoPartsToCompare)
	{
		// Starts at zero and keeps the highest score, so an empty candidate list, or candidates
		// that all score zero or below, give 0.
		var mostSimilarTorsoPartScore = (float)0;
		var similairityScore = (float)0;
		
		foreach (TorsoPartDefinition torsoPartToCompare in torsoPartsToCompare) {
			similairityScore = CompareTorsoParts (baseTorsoPart, torsoPartToCompare);
			
			if (similairityScore > mostSimilarTorsoPartScore) {
				mostSimilarTorsoPartScore = similairityScore;
			}
		}
		return mostSimilarTorsoPartScore;
		
	}

	public virtual float CompareTorsoParts (TorsoPartDefinition torsoPartA,
	                                        TorsoPartDefinition torsoPartB)
	{
		var similarityDiameter = SpeciesDefinition.CalculateNormalizedDifference(
			torsoPartA.diameter-torsoPartB.diameter,			
			maximumTorsoPartDiameter);

		var similarityDisplacement = SpeciesDefinition.CalculateNormalizedDifference(
			torsoPartA.displacement-torsoPartB.displacement,
			maximumTorsoPartDisplacement);
		
		var calculatedScore = SpeciesDefinition.CalculateMean(similarityDiameter,similarityDisplacement);
		// The count stays at or below 4 when neither part has four or more children, and 0.25 maps
		// 4 to 1; for example, 2 matches with 3 children on the larger side give (2 + 1) * 0.25 =
		// 0.75.
		var calculatedChildrenSimilarityScore = 0.25f*DetectNumberOfSimilarChildren(torsoPartA.children,torsoPartB.children);

		// The children score is entered three times, against the shape score's once.
		return SpeciesDefinition.CalculateMean(calculatedScore,calculatedChildrenSimilarityScore,calculatedChildrenSimilarityScore,calculatedChildrenSimilarityScore);
		
	}
}
