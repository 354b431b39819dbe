/*
 * Holds the age, health and dying state shared by living things; a new instance starts with health
 * and maximum health both 10.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class LifeForm
{
	public int age;
	public float health;
	public float maximumHealth;
	public SoundDefinition stepSound;
	public bool dying;
	public int maximumAge;
	public bool manuallyAdded;
	public LifeForm() : base()
	{
		this.health = 10;
		this.maximumHealth = 10;
	}
}
