/*
 * Serializable plant location given as parallel arrays of indices and branch part sides.
 */
using UnityEngine;
using System;

[Serializable]
public class PlantLocation: OrganismLocation {

	public int[] indices;

	public BranchPartSide[] directions;

	public PlantLocation(int[] indices, BranchPartSide[] directions) {
		this.indices = indices;
		this.directions = directions;
	}
	

}
