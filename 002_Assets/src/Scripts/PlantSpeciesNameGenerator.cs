/*
 * Builds plant species names from one starting syllable, a random number of middle syllables and
 * one ending syllable, all drawn through the replaceable randomInt callable. GenerateName loops
 * until the assembled name differs from every name this instance has returned before, then records
 * it.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class PlantSpeciesNameGenerator
{
	public string[] startingSyllables = new []{"Wa","Al","Wal","Oo","Va","Bee","La","Da","Wil","Wum","Mil", "O", "Lai"};
	public string[] middleSyllables = new []{"ba","da","woo","ga","la","li"};
	public string[] endingSyllables = new []{"ba","bie","ly","doo","lia","ria","rie","pob","dab","sia","bab","ry", "la","pai"};

	/// <summary>
	/// Sets the exclusive upper bound of the middle-syllable draw to this minus 2, so the default
	/// of 4 allows 0 or 1 middle syllables and names of 2 or 3 syllables.
	/// </summary>
	public int maximumNumberOfSyllables = 4;
	public Array previouslyGeneratedNames = new Array();
	/// <summary>
	/// Wraps UnityEngine.Random.Range(int,int), whose upper bound is exclusive; any ICallable
	/// returning a boxed int within the requested range can be assigned instead.
	/// </summary>
	public ICallable randomInt = new RandomRangeCallable(delegate(int min, int max) { return UnityEngine.Random.Range(min,max);});

	public virtual string PickSyllable(string[] syllables)
	{
		return syllables[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(randomInt.Call(new object[] { 0, syllables.Length }))];
	}

	public virtual string GenerateName (PlantDefinition examplePlant)
	{
		string name = null;
		var middleSyllableAmount = default(int);

		var nameIsCompleted = false;
		while (!nameIsCompleted) {
			// Reset on each attempt so a rejected name's syllables are not carried into the next
			// one.
			name = string.Empty;
			// Random.Range excludes the maximum: with the default of 4, the draw is 0 or 1.
			middleSyllableAmount = Boo.Lang.Runtime.RuntimeServices.UnboxInt32(randomInt.Call(new object[] { 0, maximumNumberOfSyllables - 2 }));
			name = Boo.Lang.Runtime.RuntimeServices.op_Addition(name,PickSyllable (startingSyllables));
			
			for (var i = 1; i <= middleSyllableAmount; i++) {
				name += PickSyllable (middleSyllables);
			}
			name += PickSyllable (endingSyllables);
			
			nameIsCompleted = true;
			// Case-sensitive comparison against every earlier name; a match restarts the whole
			// name, including the middle-syllable count.
			foreach (var otherName in previouslyGeneratedNames) {
				if (name.Equals(otherName)) {
					nameIsCompleted = false;
					break;
				}
			}
		}
		previouslyGeneratedNames.Push(name);
		return name;
	}

	/// <summary>
	/// Adapts a two-int Func to ICallable; both arguments must be boxed ints, or the casts throw.
	/// </summary>
	private sealed class RandomRangeCallable : ICallable
	{
		private readonly Func<int, int, int> function;

		public RandomRangeCallable(Func<int, int, int> function)
		{
			this.function = function;
		}

		public object Call(object[] args)
		{
			return function((int)args[0], (int)args[1]);
		}
	}

}
