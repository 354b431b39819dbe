/*
 * Holds a climate's means and deviations for sun and wind strength and produces weather states
 * from it. A new state uses the two means and a north wind. A following state is a clone of the
 * previous one in which only the wind direction changes, drawn through the callable in
 * getRandomWindDirection, which by default asks WorldArea for a random direction.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class Climate
{
	public float meanSunStrength;
	public float sunStrengthDeviation;
	public float meanWindStrength;
	public float windStrengthDeviation;
	/// <summary>
	/// Any ICallable that returns a WindDirection can replace this, for example to fix the
	/// direction in a test.
	/// </summary>
	public ICallable getRandomWindDirection;
	public int windDirectionCounter;
	public Climate(float meanSunStrength, float sunStrengthDeviation, float meanWindStrength, float windStrengthDeviation) : base()
	{
		this.meanSunStrength = meanSunStrength;
		this.sunStrengthDeviation = sunStrengthDeviation;
		this.meanWindStrength = meanWindStrength;
		this.windStrengthDeviation = windStrengthDeviation;
		this.getRandomWindDirection = new RandomWindDirectionCallable();
	}
	public virtual WeatherState CreateNewWeatherState ()
	{
		return new WeatherState(this.meanSunStrength, this.meanWindStrength, WindDirection.North);
	}
	public virtual WeatherState CreateWeatherStateFromWeatherState (WeatherState oldState)
	{
		// Sun and wind strength carry over unchanged, and the old state itself is not modified.
		WeatherState newState = oldState.Clone();
		newState.windDirection = (WindDirection)this.getRandomWindDirection.Call(new object[0]);
		return newState;
	}
	public static Climate CreateSimpleClimate ()
	{
		// Mean sun strength 1 with deviation 0.5, and no wind.
		return new Climate(1, 0.5f, 0, 0);
	}
	public virtual void Main ()
	{
	}

	private class RandomWindDirectionCallable : ICallable
	{
		public object Call (object[] args)
		{
			return WorldArea.GetRandomWindDirection();
		}
	}
}
