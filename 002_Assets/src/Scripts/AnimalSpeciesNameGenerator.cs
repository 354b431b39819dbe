/*
 * Produces animal species names made of one starting and one ending syllable, drawn through the
 * replaceable randomInt callable. GenerateName redraws until the pair differs from every name this
 * instance has returned before, then records it in previouslyGeneratedNames.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class AnimalSpeciesNameGenerator
{
    public Array previouslyGeneratedNames = new Array();
	/// <summary>
	/// Wraps UnityEngine.Random.Range(int,int), whose upper bound is exclusive, so PickSyllable
	/// gets an index from 0 to Length - 1; any ICallable returning a boxed int in that range can be
	/// assigned instead.
	/// </summary>
	public ICallable randomInt = new RandomRangeCallable(delegate(int min, int max) { return UnityEngine.Random.Range(min,max);});
	public string[] startingSyllables = new [] { "Boo","Wee","Voo","Glee","Bee","Zo","Wol","Hy","O","Chee","Tal","Show","Xa","Fo","Pen","Ka","Ver","On" };
	public string[] endingSyllables = new [] { "dle", "gle", "dor","tor","lon","gerd","perd","pand","der","ling",	"low",	"ver",	"ro","son","sin","roo","roth","lox" };
	
    public virtual string PickSyllable(string[] syllables)
    {
		return syllables[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(randomInt.Call(new object[] { 0, syllables.Length }))];
    }
	
	public virtual string GenerateName(){
		string name = null;

		var nameIsCompleted = false;
		// Redraws both syllables whenever the pair equals an earlier name; string.Equals makes the
		// comparison case-sensitive.
		while(nameIsCompleted==false){
			name = Boo.Lang.Runtime.RuntimeServices.op_Addition(PickSyllable(startingSyllables),PickSyllable(endingSyllables));
			
			nameIsCompleted=true;
			foreach(var otherName in previouslyGeneratedNames){
				if(name.Equals(otherName))
				{
					nameIsCompleted=false;
					break;
				}
			}
		}
		// Recording the name here is what makes later calls avoid it.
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
