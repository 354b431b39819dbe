/*
 * Serializable pappus definition that only sets the inherited shape name.
 */
using UnityEngine;
using System;

[Serializable]
public class PappusDefinition : BodyPartDefinition
{
	public PappusDefinition(string shapeName) : base() {
		this.shapeName = shapeName;
	}
}
