/*
 * Checks that ProgressController keeps only the highest level. It points the controller at its own
 * test file, saves 4, 2 and 9 in turn and expects 4, 4 and 9 back.
 */
using System;
using UnityEngine;
using System.IO;

using Runtime = Boo.Lang.Runtime;
using Object = UnityEngine.Object;

[Serializable]
public class ProgressControllerTests : TestCollectionObject
{	
	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[]
		{
			new TestCallable(TheProgressControllerSavesAndLoadsProgressCorrectly)
		};
	}
	
	public virtual bool TheProgressControllerSavesAndLoadsProgressCorrectly()
	{
		var path = Path.Combine(Application.persistentDataPath, "test_progress.save");
		// Starting without the file makes the first read give -1, so values left over from earlier
		// runs can't hide a failed save.
		File.Delete(path);
		var controller = new ProgressController();
		// Replaces the default path set by the constructor, so the real progress file is not
		// touched.
		controller.progressFilePath = path;
		
		controller.SavePassedLevelIfHighest(4);
		AssertEquals(controller.GetIndexOfHighestLevelPassed(), 4);
		
		controller.SavePassedLevelIfHighest(2);
		AssertEquals(controller.GetIndexOfHighestLevelPassed(), 4);
		
		controller.SavePassedLevelIfHighest(9);
		AssertEquals(controller.GetIndexOfHighestLevelPassed(), 9);
		
		return Complete( System.Reflection.MethodBase.GetCurrentMethod() );
	}
	
	private class TestCallable : Boo.Lang.ICallable
	{
		private readonly Func<bool> test;
		
		public TestCallable(Func<bool> test)
		{
			this.test = test;
		}
		
		public object Call(object[] args)
		{
			return test();
		}
	}
}
