/*
 * Base class for the animal and plant comparators, holding the shape-name list they share and the
 * children-matching count. allShapeNamesInCurrentOrganism must already hold an Array when
 * DetectNumberOfSimilarChildren runs, because each non-branch child of the first set has its shape
 * name pushed into it. Subclasses reset the list at the start of each one-way comparison.
 */
using System;
using System.Collections;
using UnityScript.Lang;
using System.Linq;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class OrganismComparator
{
	/// <summary>
	/// Filled as a side effect of child matching and read by the subclasses' Compare; null until a
	/// subclass assigns it.
	/// </summary>
	public Array allShapeNamesInCurrentOrganism;
	
	
	/// <summary>
	/// Counts the children of childrenA that have at least one counterpart in childrenB. A
	/// BranchDefinition matches any other BranchDefinition, a body part matches a body part with
	/// the same shapeName, and a branch never matches a body part. The break limits each child of
	/// childrenA to adding at most 1.
	/// </summary>
	public virtual int DetectNumberOfSimilarChildren (Hashtable childrenA, Hashtable childrenB)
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
			// When both sets have fewer than four children, the empty slots up to four count as
			// matches: with 1 and 3 children, 4 - 3 = 1 is added, and two empty sets score 4.
			similarChildren = similarChildren + (4 - Math.Max (childrenA.Count, childrenB.Count));
		}

		return similarChildren;
	}
}
