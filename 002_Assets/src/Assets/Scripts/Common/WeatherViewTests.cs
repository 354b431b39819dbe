/*
 * Runs two checks on WeatherView with randomness replaced by constants, so cloud positions become
 * exact and can be compared to fixed vectors.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Reflection;

[System.Serializable]
public class WeatherViewTests : TestCollectionObject {

	public GameObject cloudPrefab;

	public override Boo.Lang.ICallable[] GetTests() {
		return new Boo.Lang.ICallable[] {
			new CallableFunction(args => UpdatingANumberOfTimesLeadsToCloudsOnTheCorrectPosition()),
			new CallableFunction(args => MovingToARandomStateMovesToTheExpectedState())
		};
	}

	public virtual WeatherView CreateNotRandomWeatherView() {
		var weatherView = new WeatherView();
		weatherView.cloudSpeed = 3;
		weatherView.minimumDistanceBetweenCloudsOnCloudDiractionAxis = 15; 
		weatherView.maximumDistanceFromSpawnPoint = 100; 
		weatherView.cloudPrefab = cloudPrefab;
		weatherView.clouds = new Array();
		weatherView.positionOnXAxisWhereToDie = weatherView.spawnPoint.x + weatherView.maximumDistanceFromSpawnPoint;
		// Every random call returns 1.4 whatever its range, so each spawn lands at the default
		// spawn point plus (1.4, 1.4, 1.4), which is (1.4, 36.4, 1.4).
		weatherView.randomInt = new CallableFunction(args => 3);
		weatherView.randomFloat = new CallableFunction(args => 1.4f);
		return weatherView;
	}

	public virtual bool UpdatingANumberOfTimesLeadsToCloudsOnTheCorrectPosition() {
		WeatherView weatherView = CreateNotRandomWeatherView();

		for (var i = 0; i < 100; i++) {
			weatherView.Update();
		}
		// A cloud moves 3 per update and is destroyed on its 33rd move, when x reaches 100.4.
		// Spawns therefore happen at updates 1-3, 34-36, 67-69 and 100. After update 100 the first
		// two entries are the clouds spawned at updates 68 and 69, at x 1.4+3*32=97.4 and 94.4.
		GameObject cloud1 = weatherView.clouds[0] as GameObject;
		GameObject cloud2 = weatherView.clouds[1] as GameObject;
		return AssertAndComplete(
			weatherView.clouds.Count == 3 && 
			Vector3.Distance(cloud1.transform.position, new Vector3(97.4f,  36.4f, 1.4f)) < 0.1f &&
			Vector3.Distance(cloud2.transform.position, new Vector3(94.4f,  36.4f, 1.4f)) < 0.1f
			, MethodBase.GetCurrentMethod());
	}

	public virtual bool MovingToARandomStateMovesToTheExpectedState() {
		WeatherView weatherView = CreateNotRandomWeatherView();

		// The x offset also returns 1.4 here, so the first cloud sits at the spawn point plus 1.4
		// on every axis.
		weatherView.MoveToRandomState();
		GameObject cloud1 = weatherView.clouds[0] as GameObject;
		return AssertAndComplete(
			weatherView.clouds.Count == 3 && 
			Vector3.Distance(cloud1.transform.position, new Vector3(1.4f,  36.4f, 1.4f)) < 0.1f
			, MethodBase.GetCurrentMethod());
	}
}
