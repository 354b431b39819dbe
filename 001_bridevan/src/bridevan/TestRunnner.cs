/*
 * Runs, on Start, every TestCollectionObject component on the same GameObject, skipping those
 * flagged skip. It then calls Application.Quit, which ends a built player and is ignored in the
 * editor. For each collection it calls every test from GetTests, resetting the collection's
 * assertion state first. It logs passes when verbose, and logs each failure with its recorded
 * assertions.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[System.Serializable]
	public class TestRunner : MonoBehaviour {

	public bool soloAllowed = false;

		virtual public void Start () {
			// The inspector value is overwritten here before the solo check below reads it.
			soloAllowed = false;
			var testCollectionObjects = GetComponents(typeof(TestCollectionObject));
			
			//For solo testing
			if (soloAllowed==true) {
				foreach (var o in testCollectionObjects) {
				if ((o as TestCollectionObject).solo == true) {
					// When it runs, the first collection marked solo replaces the whole list.
					testCollectionObjects = new [] {(o as TestCollectionObject)};
					break;
					}
				}
			}
			foreach (var o in testCollectionObjects) {
				if ((o as TestCollectionObject).skip == true) {
					Debug.Log("<color=red>"+(o as TestCollectionObject).GetType()+" skipped</color>");
				}
				else {
				RunTestsForScript(o as TestCollectionObject);
				}
			}
			Debug.Log("== Unit tests completed ==");
			Application.Quit();
		}
 
		virtual public void RunTestsForScript(TestCollectionObject testCollectionObject) {
			var functions = testCollectionObject.GetTests();
			var i = 1;
			var total = 0;
			var passed = 0;
			// A solo collection always logs verbosely.
			if (testCollectionObject.solo==true) {testCollectionObject.verbose=true;}
			
			if (testCollectionObject.verbose) {Debug.Log("<color=blue>=== START TESTING ROUND FOR " + testCollectionObject.GetType() + " ===</color>"); }
			foreach (var f in functions) {
				testCollectionObject.PrepareForNewTestMethod();
				// Reset before each call so assertions from one test do not leak into the next.
				var successful = (bool)f.Call(new object[0]);
			// successful is false, when the test method doesn't complete 
				if (successful) {
					if (testCollectionObject.verbose) {Debug.Log("<color=green>"+testCollectionObject.nameOfCurrentTestMethod+" passed</color>"); }
					passed+=1;
				}
				else { //assertion message are the interesting part
					Debug.Log("<color=red>"+testCollectionObject.nameOfCurrentTestMethod+" failed</color>");
					// Failures and their assertion details are logged even when verbose is off.
					foreach (FailedAssertion failedAssertion in testCollectionObject.failedAssertions) {
						if (failedAssertion.inverted) {
							Debug.Log("* Assertion "+failedAssertion.index+" failed: should not get "+failedAssertion.retrievedValue+"");
						}
						else {
							Debug.Log("* Assertion "+failedAssertion.index+" failed: expected "+failedAssertion.expectedValue+", got "+failedAssertion.retrievedValue+"");
						}
					}
				}
				total+=1;
				i+=1;
			}

			string colorName = null;
			string successString = null;

			// A collection with no tests has 0/0 and counts as passed.
			if (passed==total) {
				colorName = "green";
				successString = "passed";
			}
			else {
				colorName = "red";
				successString = "failed";
			}
			
			if (testCollectionObject.verbose) {
			Debug.Log("<color=" + colorName + ">"+passed+"/"+total+" tests passed</color>");
			Debug.Log("<color=blue>=== " + testCollectionObject.GetType() + ": "+ successString + " ===</color>");
			}
			else {
			// The non-verbose summary is a single line, for example "TestCollection: 2/3 tests
			// passed" in red.
			Debug.Log("<color=blue>===</color><color=" + colorName + "> " + testCollectionObject.GetType() + ": "+passed+"/"+total+" tests passed</color> <color=blue>===</color>");
			}
			
		}
	}
