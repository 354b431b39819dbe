/*
 * Keeps a fixed number of cloud objects drifting along one direction. Start scatters the first
 * clouds along x. Each Update then moves every cloud by cloudSpeed, destroys those past
 * positionOnXAxisWhereToDie and spawns at most one replacement near spawnPoint. Random offsets
 * come through the randomFloat callable, which tests can swap for a fixed-value CallableFunction.
 * SetCloudHeight and SetActivity change every live cloud at once.
 */
using UnityEngine;
using UnityScript.Lang;

/*
 * Creates clouds that move in the same direction and rotation.
 * Clouds spawn on the specified spawn point with a variation that is specified in spawnPointVariation.
 * They are destroyed as soon as they pass the configured x value of the spawn point + a configured distance.
 */
[System.Serializable]
public class WeatherView : MonoBehaviour {
	public bool active = true;
	public int numberOfClouds = 3;
	public Vector3 cloudDirection = Vector3.right;
	public float cloudSpeed = 0.01f;
	public GameObject cloudPrefab;
	public Vector3 spawnPoint = new Vector3(0, 35, 0);
	public Vector3 spawnPointVariation = new Vector3(0, 0, 35);
	public float minimumDistanceBetweenCloudsOnCloudDiractionAxis;
	public float maximumDistanceFromSpawnPoint;

	/// <summary>
	/// Called with a two-element argument array {min, max} and expected to return a number, which
	/// Update and MoveToRandomState convert to float.
	/// </summary>
	public Boo.Lang.ICallable randomFloat;
	public Boo.Lang.ICallable randomInt;

	[HideInInspector]
	public Array clouds;
	/// <summary>
	/// Cached once in Start from spawnPoint.x + maximumDistanceFromSpawnPoint, so later changes to
	/// either do not move it.
	/// </summary>
	[HideInInspector]
	public float positionOnXAxisWhereToDie;

	public virtual void Start () {
		clouds = new Array();
		randomFloat = new CallableFunction(args => Random.Range(System.Convert.ToSingle(args[0]), System.Convert.ToSingle(args[1])));
		randomInt = new CallableFunction(args => Random.Range(System.Convert.ToInt32(args[0]), System.Convert.ToInt32(args[1])));
		positionOnXAxisWhereToDie = spawnPoint.x + maximumDistanceFromSpawnPoint;
		// Must run after randomFloat and clouds are assigned, since MoveToRandomState uses both.
		MoveToRandomState();
	}

	public virtual void Update () {
		if (!active)
			return;
		// Survivors are copied into a fresh array rather than removed in place, so the loop never
		// iterates a list it is shrinking.
		var newCloudsArray = new Array();
		foreach (GameObject cloud in clouds) {
			// The step is per call, not scaled by frame time: with the default 0.01 speed and
			// direction right, a cloud gains 0.01 on x each Update.
			cloud.transform.position = cloud.transform.position + cloudDirection * cloudSpeed;

			if (cloud.transform.position.x > positionOnXAxisWhereToDie) {
				Destroy (cloud);
				continue;
			}
			
			newCloudsArray.Push(cloud);
		}
		clouds = newCloudsArray;

		var length = 0;
		if (clouds != null) {
			length = clouds.Count;	
		}
		// Only one cloud is added per call, so a shortfall of several clouds is refilled over
		// several frames.
		if (randomFloat != null && length < numberOfClouds) {
			float xVar = System.Convert.ToSingle(randomFloat.Call(new object[] { -spawnPointVariation.x, spawnPointVariation.x }));
			float yVar = System.Convert.ToSingle(randomFloat.Call(new object[] { -spawnPointVariation.y, spawnPointVariation.y }));
			float zVar = System.Convert.ToSingle(randomFloat.Call(new object[] { -spawnPointVariation.z, spawnPointVariation.z }));

			var position = new Vector3(spawnPoint.x + xVar, spawnPoint.y + yVar, spawnPoint.z + zVar);
			clouds.Push(Instantiate(cloudPrefab, position, Quaternion.identity));
		}
	}

	public virtual bool AllCloudsAreFarEnoughFromTheSide() {
		foreach (GameObject cloud in clouds) {
			// Compares each cloud's absolute x to the threshold, and an empty list yields true.
			if (cloud.transform.position.x < minimumDistanceBetweenCloudsOnCloudDiractionAxis) {
				return false;
			}
		}
		return true;
	}

	public virtual void MoveToRandomState() {
		foreach (GameObject cloud in clouds) {
			Destroy (cloud);
		}
		clouds = new Array();
		Vector3 position;

		float xVar;
		float yVar;
		float zVar;

		for (var i = 0; i < numberOfClouds; i++) {
			// Unlike Update, x is spread over 0 to maximumDistanceFromSpawnPoint, so the initial
			// clouds already cover the whole path instead of starting together.
			xVar = System.Convert.ToSingle(randomFloat.Call(new object[] { 0, maximumDistanceFromSpawnPoint }));
			yVar = System.Convert.ToSingle(randomFloat.Call(new object[] { -spawnPointVariation.y, spawnPointVariation.y }));
			zVar = System.Convert.ToSingle(randomFloat.Call(new object[] { -spawnPointVariation.z, spawnPointVariation.z }));

			position = new Vector3(spawnPoint.x + xVar, spawnPoint.y + yVar, spawnPoint.z + zVar);
			clouds.Push( Instantiate(cloudPrefab, position, Quaternion.identity) );
		}
	}

	public virtual void SetCloudHeight(float height) {
		// Future spawns still add the random y offset, while existing clouds are set to exactly
		// this height.
		spawnPoint.y = height;
		foreach (GameObject cloud in clouds) {
			Vector3 position = cloud.transform.position;
			position.y = height;
			cloud.transform.position = position;
		}
	}

	public virtual void SetActivity(bool active) {
		// While false, Update returns early, so hidden clouds neither move nor respawn.
		this.active = active;
		foreach (GameObject cloud in clouds) {
			cloud.SetActive(active);
		}
	}
}

/// <summary>
/// Adapts a delegate to ICallable so lambdas can serve as random sources and as test entries.
/// </summary>
internal sealed class CallableFunction : Boo.Lang.ICallable {
	private readonly System.Func<object[], object> function;

	public CallableFunction(System.Func<object[], object> function) {
		this.function = function;
	}

	public object Call(object[] args) {
		return function(args);
	}
}
