/*
 * Registers one test that checks whether requests from the game reach the server. It sends a
 * blocking GET carrying a session-derived number, then fetches the log URL built from that number
 * and passes only on the exact body "OK".
 */
using System;
using UnityEngine;

using Hash = Boo.Lang.Hash;
using Runtime = Boo.Lang.Runtime;

[Serializable]
public class OverallControllerTests : TestCollectionObject
{
	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[]
		{
			new TestCallable(TheGameCanMakeTheServerDoWriteActions)
		};
	}
	
	public virtual bool TheGameCanMakeTheServerDoWriteActions()
	{
						
		var controller = new OverallController();
		// Start never runs on this instance, so systemID is null and the number hashes only the
		// hh:mm:ss time.
		var sessionIDAsString = string.Empty + controller.GetSessionID();
		
		controller.HTTPGET("http://sapling-server.example/thesapling/test.php?random_number=" + sessionIDAsString, false);
		
		return AssertAndComplete (controller.HTTPGET("http://sapling-server.example/thesapling/test_logs/" + sessionIDAsString + ".log", false) == "OK" , System.Reflection.MethodBase.GetCurrentMethod());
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
