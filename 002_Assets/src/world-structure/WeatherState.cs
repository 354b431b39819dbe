/*
 * Holds sun strength, wind strength and wind direction. Clone returns a new instance with the same
 * three values, so changes to the copy leave the original as it was.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class WeatherState
{
	public float sunStrength;
	public float windStrength;
	public WindDirection windDirection;
	public WeatherState(float sunStrength, float windStrength, WindDirection windDirection) : base()
	{
		this.sunStrength = sunStrength;
		this.windStrength = windStrength;
		this.windDirection = windDirection;
	}
	public virtual WeatherState Clone ()
	{
		return new WeatherState(this.sunStrength, this.windStrength, this.windDirection);
	}
}
