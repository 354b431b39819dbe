/*
 * A sample collection with one test that returns true, reported as 1/1 passed.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
	public class TestCollection2 : TestCollectionObject {

		override public ICallable[] GetTests() => new ICallable[] { new TestCallable(ThisIsTrue) };
		virtual public bool ThisIsTrue() => true;
	
	}
