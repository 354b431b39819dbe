/*
 * Base component for test collections. Subclasses return their tests from GetTests, wrapped as
 * ICallable. Before each test the runner calls PrepareForNewTestMethod. The Assert methods record
 * failures with a running index instead of throwing, so later assertions still execute. A test
 * ends by returning Complete or AssertAndComplete, which also store the method name the runner
 * logs.
 */
using UnityEngine; 
using System.Reflection;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;
[System.Serializable]
public class TestCollectionObject : MonoBehaviour {
	/// <summary>
	/// TestRunner reads verbose, solo and skip to choose logging and which collections run.
	/// </summary>
	public bool verbose = true;
	public bool solo = false;
	public bool skip = false;

    [HideInInspector]
	public string nameOfCurrentTestMethod;
    [HideInInspector]
	public Array failedAssertions;
    [HideInInspector]
	public int assertionIndex;

	virtual public void PrepareForNewTestMethod() {
		failedAssertions = new Array();
		assertionIndex = 0;
	}
	
	/// <summary>
	/// Returns the passed bool unchanged and does not consult failedAssertions.
	/// </summary>
	virtual public bool AssertAndComplete(bool testSucceeded, MethodBase methodBase) {

		nameOfCurrentTestMethod = (methodBase as MethodInfo).Name;
		return testSucceeded;
	}

	//Asserts provided variables are equal
	virtual public void AssertEquals(object retrievedValue, object expectedValue) {
		if (!RuntimeServices.EqualityOperator(expectedValue, retrievedValue)) {
			failedAssertions.Push(new FailedAssertion(assertionIndex, expectedValue, retrievedValue, false));
			}
		assertionIndex+=1;
	}

	virtual public void AssertNotEquals(object retrievedValue, object expectedValue) {
		if (RuntimeServices.EqualityOperator(expectedValue, retrievedValue)) {
			failedAssertions.Push(new FailedAssertion(assertionIndex, expectedValue, retrievedValue, true));
			}
		assertionIndex+=1;
	}

	virtual public void AssertApproximately(float retrievedValue, float expectedValue) {
		if (!Mathf.Approximately(retrievedValue, expectedValue)) {
			failedAssertions.Push(new FailedAssertion(assertionIndex, expectedValue, retrievedValue, false));
			}
		assertionIndex+=1;
	}

	virtual public void AssertSmallDistance(Vector3 retrievedValue, Vector3 expectedValue) {
		if (!(Vector3.Distance(retrievedValue, expectedValue) < 0.1f)) {
			failedAssertions.Push(new FailedAssertion(assertionIndex, expectedValue, retrievedValue, false));
			}
		assertionIndex+=1;
	}
	
	virtual public void AssertSmallAngle(Quaternion retrievedValue, Quaternion expectedValue) {
		// Passes when the two rotations are less than 37 degrees apart.
		if (!(Quaternion.Angle(retrievedValue, expectedValue) < 37)) {
			failedAssertions.Push(new FailedAssertion(assertionIndex, expectedValue, retrievedValue, false));
			}
		assertionIndex+=1;
	}
	
	virtual public void AssertSameColor(Color retrievedValue, Color expectedValue) {
		if (!(Approximately(retrievedValue.r, expectedValue.r)
		&& Approximately(retrievedValue.g, expectedValue.g)
		&& Approximately(retrievedValue.b, expectedValue.b)
		&& Approximately(retrievedValue.a, expectedValue.a))) {
			failedAssertions.Push(new FailedAssertion(assertionIndex, expectedValue, retrievedValue, false));
			}
		assertionIndex+=1;
	}
	
	virtual public bool Approximately(float a, float b) {
		// The tolerance is 0.001 and exclusive: 0.5 against 0.5009 passes, 0.5 against 0.502
		// fails.
		return (a-b<0.001f && a-b>-0.001f) ? true:false;
	}

	virtual public bool Complete(MethodBase methodBase) {
		nameOfCurrentTestMethod = (methodBase as MethodInfo).Name;
		// A test that ran no assertions returns false here even with no failures.
		return (failedAssertions.Count==0 && assertionIndex!=0 ? true : false);
	}

	virtual public ICallable[] GetTests() { return null; }
}

[System.Serializable]
public class FailedAssertion {
	public int index;
	public object expectedValue;
	public object retrievedValue;
	/// <summary>
	/// Set to true only by AssertNotEquals, which makes the runner log "should not get" instead of
	/// the expected value.
	/// </summary>
	public bool inverted;

	public FailedAssertion (int index, object expectedValue, object retrievedValue, bool inverted) {
		this.index = index;
		this.expectedValue = expectedValue;
		this.retrievedValue = retrievedValue;
		this.inverted = inverted;
	}
}

//wraps a test method so it can be called by the TestRunner
public class TestCallable : ICallable {
	private System.Func<bool> test;

	public TestCallable (System.Func<bool> test) {
		this.test = test;
	}

	/// <summary>
	/// Ignores args and returns the test's bool boxed as object, which the runner casts back.
	/// </summary>
	public object Call(object[] args) {
		return test();
	}
}
