/*
 * Describes one instinct as a sense, a value to match and an action. It tests whether an organism
 * or a sound triggers that instinct, and converts the instinct to and from a small JSON object. A
 * match means a value lies strictly inside conditionValue plus or minus flexibilityInterval. See
 * compares against an organism's color. Hear compares against the step-sound pitches from
 * AnimalStatsCalculator, or against the pitches of a given sound. Smell never triggers on an
 * organism, while SoundMatchesInstinctTrigger treats it like Hear.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class InstinctDefinition : IClonable
{
    public InstinctConditionSense conditionSense;
    public float conditionValue;
    public InstinctAction action;

    public InstinctDefinition(InstinctConditionSense conditionSense, float conditionValue, InstinctAction action)
    {
	this.conditionSense = conditionSense;
	this.conditionValue = conditionValue;
	this.action = action;
    }

    public virtual object Clone()
    {
	return new InstinctDefinition(conditionSense, conditionValue, action);
    }

    /// <summary>
    /// Example: with conditionValue 0.5 and flexibility 0.1, a color must lie strictly between 0.4
    /// and 0.6, so exactly 0.4 does not match.
    /// </summary>
    public static bool OrganismMatchesInstinctTrigger(InstinctDefinition instinct, OrganismDefinition possibleTriggerOrganism, float flexibilityInterval)
    {
	if (instinct.conditionSense == InstinctConditionSense.See && possibleTriggerOrganism.color > instinct.conditionValue - flexibilityInterval && possibleTriggerOrganism.color < instinct.conditionValue + flexibilityInterval)
	   return true;

	// The exact runtime type is compared, so plants never match Hear.
	if (instinct.conditionSense == InstinctConditionSense.Hear && possibleTriggerOrganism.GetType().Equals(typeof(AnimalDefinition)))
	{
	    var animal = (AnimalDefinition)possibleTriggerOrganism;

	    if (animal == null)
		return false;

	    var calculator = new AnimalStatsCalculator();
	    calculator.Calculate(animal);

	    // An animal without a step sound cannot be heard.
	    if (calculator.stepSound != null)
	    {
		var item = default(float);

		foreach (float item_ in calculator.stepSound.pitches) 
		{
		    item = item_;

		    if (item > instinct.conditionValue - flexibilityInterval && item < instinct.conditionValue + flexibilityInterval) 
			return true;
		}
	    }
	}

	return false;
    }
 
    public static bool SoundMatchesInstinctTrigger(InstinctDefinition instinct, SoundDefinition sound, float flexibilityInterval)
    {
	// Every sense other than See, Smell included, is compared against the pitches.
	if (instinct.conditionSense == InstinctConditionSense.See)
	    return false;

	var item = default(float);

	foreach (float item_ in sound.pitches) 
	{
	    item = item_;

	    if (item > instinct.conditionValue - flexibilityInterval && item < instinct.conditionValue + flexibilityInterval) 
		return true;
	}

	return false;
    }

    public virtual string CreateJsonRepresentation()
    {
	string conditionSense = null;
	string action = null;

	switch (this.conditionSense)
	{
		case InstinctConditionSense.Hear:
		{
		    conditionSense = "hear";
		    break;
		}

		case InstinctConditionSense.See:
		{
		    conditionSense = "see";
		    break;
		}

		case InstinctConditionSense.Smell:
		{
		    conditionSense = "smell";
		    break;
		}
	}
	
	switch (this.action)
	{
		case InstinctAction.GoTowards:
		{
		    action = "gotowards";
		    break;
		}

		case InstinctAction.GoAwayFrom:
		{
		    action = "goawayfrom";
		    break;
		}

		case InstinctAction.Cry:
		{
		    action = "cry";
		    break;
		}
	}

	// Invariant culture keeps '.' as the decimal point whatever the locale. An unrecognised enum
	// value leaves its field null, which concatenates as an empty string.
	return "{\"sense\":\"" + conditionSense + "\",\"conditionValue\":" + conditionValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",\"action\":\"" + action + "\"}";
    }

    public static InstinctDefinition JsonToInstinct(SimpleJSON.JSONClass json)
    {
	   var conditionSense = default(InstinctConditionSense);
	   var action = default(InstinctAction);
      
	   var sense = (string)json["sense"];
	   var _action = (string)json["action"];

	   // A string that matches no case leaves the enum at its zero value.
	   switch (sense)
	   {
		   case "see":
		   {
			conditionSense = InstinctConditionSense.See;
			break;
		   }

		   case "hear":
		   {
			conditionSense = InstinctConditionSense.Hear;
			break;
		   }

		   case "smell":
		   {
			conditionSense = InstinctConditionSense.Smell;
			break;
		   }
	    }
	
	    switch (_action)
	    {
		   case "gotowards":
		   {
			action = InstinctAction.GoTowards;
			break;
		   }

		   case "goawayfrom":
		   {
			action = InstinctAction.GoAwayFrom;
			break;
		   }

		   case "cry":
		   {
			action = InstinctAction.Cry;
			break;
		   }
	    }
  
	    Debug.Log(conditionSense + " " + action);
	    return new InstinctDefinition(conditionSense, UnityBuiltins.parseFloat((string)json["conditionValue"]), action);
    }
}
