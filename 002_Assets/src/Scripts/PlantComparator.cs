/*
 * Scores how alike two plants are from their stems, branches and root measures, reusing the
 * children counting and shape-name list of OrganismComparator. Compare runs CompareOneWay in both
 * directions and copies allShapeNamesInCurrentOrganism after each pass, since every pass resets
 * it. It returns 0 when a child shape occurs in only one plant or when exactly one plant has
 * branches. A one-way score averages the best match for each of the first plant's stem parts and
 * branches together with four whole-plant terms. A branch's score is the mean of its parts' best
 * matches, and branch parts are matched on height, diameter, displacement and children.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using System.Linq;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class PlantComparator:OrganismComparator
{
	/// <summary>
	/// Normalizing scales: each difference passed to CalculateNormalizedDifference is measured
	/// against the matching maximum here, with displacement split into x and y.
	/// </summary>
	public float maximumBranchPartHeight = 5;
	public float maximumBranchPartDiameter = 10;
	public Vector2 maximumBranchPartDisplacement = new Vector2(5,5);
	public float maximumLength = 10;
	public float maximumRootDepth = 10;
	public float maximRootCoverage = 10;

	public virtual float Compare (PlantDefinition plantA,
	                              PlantDefinition plantB)
	{

		var result1 = CompareOneWay (plantA, plantB);
		var shapeTypes1 = allShapeNamesInCurrentOrganism.ToBuiltin (typeof(string)) as string[];
		
		var result2 = CompareOneWay (plantB, plantA);
		var shapeTypes2 = allShapeNamesInCurrentOrganism.ToBuiltin (typeof(string)) as string[];
		
		//If both have a different part, don't match them
		if (SpeciesDefinition.NoStringOccursInOnlyOneOfTheArrays (shapeTypes1, shapeTypes2)) {
			// Rejects the pair when exactly one plant has branches; two branchless plants still
			// get the mean.
			if (!((plantA.GetAllBranches ().Length == 0 && plantB.GetAllBranches ().Length != 0) ||
				(plantA.GetAllBranches ().Length != 0 && plantB.GetAllBranches ().Length == 0))) {
				return SpeciesDefinition.CalculateMean (result1, result2);
			} else {
				return 0;
			}
		} else {
			return 0;
		}
	}

	public virtual float CompareOneWay (PlantDefinition plantA,
	                                    PlantDefinition plantB)
	{
		allShapeNamesInCurrentOrganism = new Array();
		var branchesA = plantA.GetAllBranches ();
		var allBranches = plantB.GetAllBranches ();
		// One slot per stem part and per branch of plantA, plus four plant-level terms; for
		// example, 3 stem parts and 2 branches give 9 slots.
		var result = new float[(plantA.stem.Length + branchesA.Length + 4)];

		var resultCounter = 0;
		foreach (BranchPartDefinition branchPart in plantA.stem) {
			// Stem parts are matched only against plantB's stem, not against its branches.
			result [resultCounter] = GetSimilarityScoreOfMostSimilarBranchPart (branchPart, plantB.stem);
			resultCounter++;
		}
		
		foreach (BranchDefinition branch in branchesA) {
			// Each branch is matched against every branch of plantB; if plantB has none, the score
			// is 0.
			result [resultCounter] = GetSimilarityScoreOfMostSimilarBranch (branch, allBranches);
			resultCounter++;
		}

        

		// The four closing terms follow the last per-part slot: stem length difference, a fixed 1,
		// root depth difference and root coverage difference.
		result [resultCounter] = SpeciesDefinition.CalculateNormalizedDifference (
			plantA.stem.Length - plantB.stem.Length,
				maximumLength			
			);
	
		result [resultCounter + 1] = 1;
		result [resultCounter + 2] = SpeciesDefinition.CalculateNormalizedDifference (
			plantA.rootDepth - plantB.rootDepth,
				this.maximumRootDepth
			);
		result [resultCounter + 3] = SpeciesDefinition.CalculateNormalizedDifference (
			plantA.rootCoverage - plantB.rootCoverage,
				this.maximRootCoverage
			);

		return SpeciesDefinition.CalculateMean(result);
	}

	/// <summary>
	/// Scores baseBranch against each candidate as the mean of its parts' best matches within that
	/// candidate, and keeps the highest; an empty candidate list returns 0.
	/// </summary>
	public virtual float GetSimilarityScoreOfMostSimilarBranch (BranchDefinition baseBranch,
	                                                            BranchDefinition[] branchesToCompare)
	{
		var mostSimilarBranchScore = (float)0;
		var similarityScore = (float)0;
		
		foreach (BranchDefinition branch in branchesToCompare) {
			// CompareStemOrBranch returns a UnityScript Array, which is converted to float[] for
			// CalculateMean.
			similarityScore = SpeciesDefinition.CalculateMean ((float[])(CompareStemOrBranch (baseBranch.parts.ToArray (),
			                                                                        branch.parts.ToArray ())).ToBuiltin (typeof(float)));
			if (similarityScore > mostSimilarBranchScore) {
				mostSimilarBranchScore = similarityScore;
			}
		}
		return mostSimilarBranchScore;
		
	}

	/// <summary>
	/// Produces one best-match score per part of branchA, in branchA's order; an empty branchA
	/// gives an empty Array.
	/// </summary>
	public virtual Array CompareStemOrBranch (BranchPartDefinition[] branchA,
	                                          BranchPartDefinition[] branchB)
	{
		var branchPartScoreToStem = new Array();

		foreach (var branchPart in branchA) {
			branchPartScoreToStem.Push(GetSimilarityScoreOfMostSimilarBranchPart(branchPart, branchB));
		}

		return branchPartScoreToStem;
	}

	/// <summary>
	/// Same max-keeping search as for torso parts: it starts at 0, so no candidates, or only
	/// non-positive scores, return 0.
	/// </summary>
	public virtual float GetSimilarityScoreOfMostSimilarBranchPart (BranchPartDefinition baseBranchPart,
	                                                                BranchPartDefinition[] branchPartsToCompare)
	{
		var mostSimilarBranchPartScore = (float)0;
		var similairityScore = (float)0;
		
		
		foreach (BranchPartDefinition branchPartToCompare in branchPartsToCompare) {
			similairityScore = CompareBranchParts (baseBranchPart, branchPartToCompare);

			if (similairityScore > mostSimilarBranchPartScore) {
				mostSimilarBranchPartScore = similairityScore;
			}
		}
		return mostSimilarBranchPartScore;
		
	}

	public virtual float CompareBranchParts (BranchPartDefinition branchPartA,
	                                         BranchPartDefinition branchPartB)
	{
		
		var similairityScore = SpeciesDefinition.CalculateNormalizedDifference (
			branchPartA.height - branchPartB.height,
			maximumBranchPartHeight			
			);
		
		var similairityScore2 = SpeciesDefinition.CalculateNormalizedDifference (
			branchPartA.diameter - branchPartB.diameter,
			maximumBranchPartDiameter			
			);
		
		var displacementX = SpeciesDefinition.CalculateNormalizedDifference (
			branchPartA.displacement.x - branchPartB.displacement.x,
			maximumBranchPartDisplacement.x);

		var displacementY = SpeciesDefinition.CalculateNormalizedDifference (
			branchPartA.displacement.y - branchPartB.displacement.y,
			maximumBranchPartDisplacement.y);

		// Height, diameter and both displacement axes each count once in the shape score.
		var calculatedScore = SpeciesDefinition.CalculateMean(similairityScore,similairityScore2,displacementX,displacementY);
		// As for animals, 0.25 maps a child count of 4 to 1, and the children score is then
		// entered three times against the shape score's once.
		var calculatedChildrenSimilarityScore = 0.25f*DetectNumberOfSimilarChildren(branchPartA.children,branchPartB.children);
		
		return SpeciesDefinition.CalculateMean(calculatedScore,calculatedChildrenSimilarityScore,calculatedChildrenSimilarityScore,calculatedChildrenSimilarityScore);
	}
	
	/// <summary>
	/// Repeats the base-class counting and padding step for step; a change to the matching rule has
	/// to be made in both places, or animals and plants will be matched differently.
	/// </summary>
	public override int DetectNumberOfSimilarChildren (Hashtable childrenA, Hashtable childrenB)
	{
		
		var similarChildren = 0;
		
		foreach (DictionaryEntry childA in childrenA) {				
			if (childA.Value.GetType () != typeof(BranchDefinition)) {
				//Collect all types
				allShapeNamesInCurrentOrganism.Push((childA.Value as BodyPartDefinition).shapeName);
			}
			foreach (DictionaryEntry childB in childrenB) {

				if (childA.Value.GetType () == typeof(BranchDefinition) || childB.Value.GetType () == typeof(BranchDefinition)) {
					if (childA.Value.GetType () == typeof(BranchDefinition) && childB.Value.GetType () == typeof(BranchDefinition)) {
						similarChildren++;
						break;
					}
				} else {
					var bodyPartA = childA.Value as BodyPartDefinition;
					var bodyPartB = childB.Value as BodyPartDefinition;

					if (bodyPartA.shapeName == bodyPartB.shapeName) {
						similarChildren++;
						break;
					}
				}
				
				
			}
		}
		
		//Imagine there are no childen those should also be considered for calculating similarities
		if (childrenA.Count < 4 && childrenB.Count < 4) {
			similarChildren = similarChildren + (4 - Math.Max (childrenA.Count, childrenB.Count));
		}

		return similarChildren;
	}
}
