/*
 * Base for small living objects: an age plus a plant definition that is left out of serialization.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class LivingParticle
{
	public int age;
	[System.NonSerialized]
	public PlantDefinition plantDefinition;
	public LivingParticle() : base()
	{
	}
}
