/*
 * Checks that cloning a weather state keeps its sun strength, wind strength and wind direction.
 * GetTests wraps each test method in a small ICallable adapter, so the test collection can call it
 * through Call and receive its bool result as an object.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class ClimateTests : TestCollectionObject
{
	public ClimateTests() : base()
	{
	}
	public override ICallable[] GetTests ()
	{
		return new ICallable[]
		{
			new TestCallable(CloningAWeatherStateLeadsToTheSameWeatherState)
		};
	}
	public virtual bool CloningAWeatherStateLeadsToTheSameWeatherState ()
	{
		WeatherState state = new WeatherState(1, 2, WindDirection.SouthEast);
		WeatherState newState = state.Clone();
		// Exact float equality holds here because Clone passes the stored values through
		// unchanged.
		return AssertAndComplete((newState.sunStrength == 1) && (newState.windStrength == 2) && (newState.windDirection == WindDirection.SouthEast), System.Reflection.MethodBase.GetCurrentMethod());
	}

	private class TestCallable : ICallable
	{
		private readonly Func<bool> test;
		public TestCallable (Func<bool> test)
		{
			this.test = test;
		}
		public object Call (object[] args)
		{
			return test();
		}
	}
}
