/*
 * A living particle that keeps the plant definition given to its constructor.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class LivingPollen : LivingParticle
{
	public LivingPollen(PlantDefinition definition) : base()
	{
		this.plantDefinition = definition;
	}
}
