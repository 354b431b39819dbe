/*
 * A sample collection whose OneIsTwo returns false, so running it reports 2/3 tests passed.
 */
using UnityEngine;
using Boo.Lang;

[System.Serializable]
	public class TestCollection : TestCollectionObject {

		override public ICallable[] GetTests() => new ICallable[] { new TestCallable(OneIsOne), new TestCallable(OneIsTwo), new TestCallable(TwoIsTwo) };
		virtual public bool OneIsOne() => true;
		virtual public bool OneIsTwo() => false;
		virtual public bool TwoIsTwo() => true;
	}
