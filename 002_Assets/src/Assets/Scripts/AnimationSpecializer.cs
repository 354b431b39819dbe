/*
 * Turns a keyframe file of per-bone positions and quaternions into an AnimationClip bound to a
 * given armature's bones. Specialize parses the file and splits each top-level key into a bone
 * query and a channel. It passes each channel to the position or rotation adder, which resolves
 * the query to paths with an ArmatureTraverser, converts frames to timed values in
 * CollectDataPerKeyFrame and sets curves built by CreateAnimationCurves. The adders and
 * CreateAnimationCurves read the armature, rotation tables, traverser and clip that Specialize
 * stores in fields first, so they depend on it having run. When exportPath is set, the same pass
 * also builds a JSON copy in exportResult.
 */
using UnityEngine;
using System.Collections;



[System.Serializable]
public class AnimationSpecializer {
    public bool useLegacyAnimationSystem = true;
    public string animationPath = "Resources/Animations/";
    public AnimationClip specializedAnimation;
    public ArmatureTraverser traverser;
    public Transform armature;
    /// <summary>
    /// Maps a bone path, in the form ArmatureTraverser.Query returns, to a Quaternion; Specialize
    /// replaces this table and boneRotationNormals with its arguments.
    /// </summary>
    public Hashtable boneRotations = new Hashtable();
    public Hashtable boneRotationNormals = new Hashtable();
    public string exportPath = string.Empty;
    /// <summary>
    /// A JSON object built as text: it starts as "{", each add call appends a comma-separated
    /// "path.channel" entry, and Specialize adds the closing brace only when writing.
    /// </summary>
    public string exportResult;
    public System.IO.StreamWriter streamWriter;
	
	public virtual AnimationClip Specialize (string animationName, Transform armature, Hashtable boneRotations, Hashtable boneRotationNormals) {
		this.exportResult = "{";
		this.armature = armature;
		this.boneRotations = boneRotations;
		this.boneRotationNormals = boneRotationNormals;
		this.traverser = new ArmatureTraverser(armature);
		specializedAnimation = new AnimationClip();
		specializedAnimation.name = "SpecializedAnimation";
		specializedAnimation.legacy = this.useLegacyAnimationSystem;
		
		// Keys look like "ChildBone:*:L:*.location"; a key with no '.' makes keyArr[1] throw, and
		// channels other than the two below are skipped.
		var keyFrameData = this.ReadJSONFile(animationName + ".gen_anim");
        foreach (string key in keyFrameData.Keys) {
			var keyArr = (key as string).Split("."[0]);
			var boneQuery = keyArr[0];
			var keyType = keyArr[1];
			
			var valuesPerFrame = keyFrameData[key];
            switch (keyType) {
                case "location":
				    this.AddPositionInfoToAnimation(valuesPerFrame, boneQuery);
                    break;
				case "rotation_quaternion":
				    this.AddRotationInfoToAnimation(valuesPerFrame, boneQuery);
                    break;
			}
		}
		
		// Flips quaternion key signs so neighbouring rotations interpolate the short way, so all
		// rotation curves must already be in the clip.
		specializedAnimation.EnsureQuaternionContinuity();
		
		if (this.exportPath != string.Empty) {
		    this.streamWriter = System.IO.File.CreateText(this.exportPath);
			this.streamWriter.WriteLine(this.exportResult + "}");
		    this.streamWriter.Close();
		}
		
		return specializedAnimation;
	}
	
	public virtual void AddPositionInfoToAnimation (SimpleJSON.JSONNode keyFramedData, string boneQuery) {
		// Spine and Root position channels get an extra sign flip in CollectDataPerKeyFrame; for
		// rotations, Head bones get it too.
		var dataPerKeyFrame = this.CollectDataPerKeyFrame(keyFramedData, (boneQuery.StartsWith("Spine", System.StringComparison.Ordinal) || boneQuery.StartsWith("Root", System.StringComparison.Ordinal)), false);
        var paths = traverser.Query(boneQuery);
		for (int i = 0, c = paths.Length; i < c; i++)
		{
			// The same frame data feeds every matching path, and each path adds its own stored
			// rotation and rest position.
			var curves = CreateAnimationCurves(false, paths[i], dataPerKeyFrame);
			specializedAnimation.SetCurve(paths[i], typeof(Transform), "localPosition.x", curves[0]);
			specializedAnimation.SetCurve(paths[i], typeof(Transform), "localPosition.y", curves[1]);
			specializedAnimation.SetCurve(paths[i], typeof(Transform), "localPosition.z", curves[2]);
			if (!string.IsNullOrEmpty(exportPath)) {
				if (this.exportResult != "{") this.exportResult += ",";
				this.exportResult += ("\"" + paths[i] + ".localPosition\":" + JSONNodeToJSONString(keyFramedData, false));
			}
		}
	}
	
	public virtual void AddRotationInfoToAnimation (SimpleJSON.JSONNode keyFramedData, string boneQuery) {
		var dataPerKeyFrame = this.CollectDataPerKeyFrame(keyFramedData, (boneQuery.StartsWith("Spine", System.StringComparison.Ordinal) || boneQuery.StartsWith("Root", System.StringComparison.Ordinal) || boneQuery.StartsWith("Head", System.StringComparison.Ordinal)), true);
        var paths = this.traverser.Query(boneQuery);
		for (int i = 0, c = paths.Length; i < c; i++) {
			var curves = this.CreateAnimationCurves(true, paths[i], dataPerKeyFrame);
			this.specializedAnimation.SetCurve(paths[i], typeof(Transform), "localRotation.x", curves[0]);
			this.specializedAnimation.SetCurve(paths[i], typeof(Transform), "localRotation.y", curves[1]);
			this.specializedAnimation.SetCurve(paths[i], typeof(Transform), "localRotation.z", curves[2]);
			this.specializedAnimation.SetCurve(paths[i], typeof(Transform), "localRotation.w", curves[3]);
			if (!string.IsNullOrEmpty(this.exportPath)) {
				if (this.exportResult != "{") this.exportResult += ",";
				this.exportResult += ("\"" + paths[i] + ".localRotation\":" + JSONNodeToJSONString(keyFramedData, true));
			}
		}
	}

	
	/// <summary>
	/// Turns each frame key into seconds at ten frames per second and reads the frame's "global"
	/// array into a Hashtable from time to Vector3 or Quaternion. Positions take (g[0], -g[2],
	/// g[1]), and flagged bones negate y and z again, giving (g[0], g[2], -g[1]); quaternions are
	/// stored w first, and flagged bones swap to y = -g[3], z = g[2]. Example: frame "20" with
	/// global [1, 2, 3] gives time 2.0 and (1, -3, 2), or (1, 3, -2) when flagged. Frame keys that
	/// parse to the same number share one entry.
	/// </summary>
	public virtual System.Collections.Hashtable CollectDataPerKeyFrame (SimpleJSON.JSONNode keyFramedData, bool spineOrRootBone, bool quaternion)
    {
        var dataPerKeyFrame = new Hashtable();
        var frameRate = 1.0f / 10.0f;
        float time = default(float);
        float x = default(float);
        float y = default(float);
		float z = default(float);
		float w = default(float);
		foreach (string index in keyFramedData.Keys) {
			time = float.Parse((string)index) * frameRate;
			if (!quaternion) {
				x = keyFramedData[index]["global"][0].AsFloat;
				y = -1 * keyFramedData[index]["global"][2].AsFloat;
				z = keyFramedData[index]["global"][1].AsFloat;
				if (spineOrRootBone) {
					y = -y;
				    z = -z;
				}
				dataPerKeyFrame[time] = new Vector3(x, y, z);
			} else {
				w = keyFramedData[index]["global"][0].AsFloat;
				x = keyFramedData[index]["global"][1].AsFloat;
				y = keyFramedData[index]["global"][2].AsFloat;
				z = keyFramedData[index]["global"][3].AsFloat;
				if (spineOrRootBone) {
				    var aux = y;
				    y = -z;
				    z = aux;
                }
                dataPerKeyFrame[time]= new Quaternion(x, y, z, w);
            }
        }
        
        return dataPerKeyFrame;
    }
    
	/// <summary>
	/// bonePath is looked up under armature.parent, so it must start with the armature's own name,
	/// as Query paths do; an unresolved path throws in the position branch at bone.localPosition.
	/// </summary>
	public virtual AnimationCurve[] CreateAnimationCurves (bool quaternion, string bonePath, Hashtable positionsOrOrientationsPerKeyFrame)
    {
		var xCurve = new AnimationCurve();
		var yCurve = new AnimationCurve();
		var zCurve = new AnimationCurve();
		var wCurve = new AnimationCurve();
		var bone = this.armature.parent.Find(bonePath);
		var addedPosition = default(Vector3);
        var originalBoneRotation = default(Quaternion);
        var originalBoneRotationNormal = default(Vector3);
        
        if (this.boneRotations[bonePath] != null) originalBoneRotation = (Quaternion) this.boneRotations[bonePath];
        else originalBoneRotation = UnityEngine.Quaternion.identity;
        
        if (this.boneRotationNormals[bonePath] != null) originalBoneRotationNormal = (Vector3) this.boneRotationNormals[bonePath];
        else originalBoneRotationNormal = UnityEngine.Vector3.back;
        
		// Hashtable order is unspecified, but AddKey inserts by time, so the keys end up sorted; a
		// second key at an existing time is not added.
		foreach (float time in positionsOrOrientationsPerKeyFrame.Keys) {
			if (!quaternion) {
					addedPosition = (Vector3) positionsOrOrientationsPerKeyFrame[time];
				    // The frame value is an offset: it is rotated by the stored rotation (identity
				    // if none), then added to the bone's rest localPosition.
				    if (originalBoneRotation != null) addedPosition = originalBoneRotation * addedPosition + bone.localPosition;
					xCurve.AddKey(time, addedPosition.x); yCurve.AddKey(time, addedPosition.y); zCurve.AddKey(time, addedPosition.z);
				} else {
				var orientation = (Quaternion) positionsOrOrientationsPerKeyFrame[time];
				// Non-identity orientations are conjugated by the turn from Vector3.back to the
				// stored normal, which moves the rotation axis but keeps the angle; with the
				// default normal the tweak is identity.
				if (originalBoneRotation != null && orientation != Quaternion.identity) {
				    var rotationTweak = UnityEngine.Quaternion.FromToRotation(Vector3.back, originalBoneRotationNormal);
					orientation = rotationTweak * orientation * Quaternion.Inverse(rotationTweak);
				}
				// Zero tangents, unlike the automatic ones on position keys, make each rotation
				// component ease in and out at every key.
				xCurve.AddKey(AnimationSpecializer.CreateKeyFrame(time,orientation.x)); yCurve.AddKey(AnimationSpecializer.CreateKeyFrame(time, orientation.y)); zCurve.AddKey(AnimationSpecializer.CreateKeyFrame(time, orientation.z)); wCurve.AddKey(AnimationSpecializer.CreateKeyFrame(time, orientation.w));
			}
		}
		
		return new AnimationCurve[] { xCurve, yCurve, zCurve, wCurve };
	
    }
	
    /// <summary>
    /// Handles location channels only: it takes the first two frames each channel enumerates and
    /// joins them with straight lines per axis, applying the base axis swap but no Spine/Root flip
    /// and no normals. The traverser and clip stay local, so the instance fields are untouched.
    /// </summary>
    public virtual AnimationClip SpecializeTwoFrames (string animationName, Transform armature, Hashtable boneRotations) {
        var traverser = new ArmatureTraverser(armature);
		var clip = new AnimationClip();
		clip.name = "SpecializedAnimation";
		
		AnimationCurve xCurve = null;
		Transform bone = null;
		
		var keyFrameData = this.ReadJSONFile(animationName + ".gen_anim");
        foreach (string key in keyFrameData.Keys) {
			var keyArr = (key as string).Split("."[0]);
			var boneQuery = keyArr[0];
			var keyType = keyArr[1];
			if (keyType != "location") {
				continue;
			} else {
				var valuesPerFrame = keyFrameData[key];
				float firstTime = default(float);
				float secondTime = default(float);
				Vector3 firstLocalPosition = default(Vector3);
				Vector3 secondLocalPosition = default(Vector3);
				var firstLocalPositionFound = false;
				
				foreach (string frameKey in valuesPerFrame.Keys) {
					var x = valuesPerFrame[frameKey]["global"][0].AsFloat;
					var y = -1 * valuesPerFrame[frameKey]["global"][2].AsFloat;
					var z = valuesPerFrame[frameKey]["global"][1].AsFloat;
					if (!firstLocalPositionFound) {
						firstTime = (float.Parse((string) frameKey) * 0.1f);
						firstLocalPosition = new Vector3(x, y, z);
						firstLocalPositionFound = true;
					} else {
						secondTime = (float.Parse((string) frameKey) * 0.1f);
						secondLocalPosition = new Vector3(x, y, z);
						break;
					}
                }
				
				var firstAddedPosition = default(Vector3);
				var secondAddedPosition = default(Vector3);
				var pathRotation = new Quaternion();
				var paths = traverser.Query(boneQuery);
				for (int i = 0, c = paths.Length; i < c; i++)
				{
				bone = armature.parent.Find(paths[i]);
				pathRotation = boneRotations[paths[i]] != null ? (Quaternion) boneRotations[paths[i]] : Quaternion.identity;
				firstAddedPosition = pathRotation * firstLocalPosition + bone.localPosition;
				secondAddedPosition = pathRotation * secondLocalPosition + bone.localPosition;
				
				xCurve = AnimationCurve.Linear(firstTime, firstAddedPosition.x, secondTime, secondAddedPosition.x);
				clip.SetCurve(paths[i], typeof(Transform), "localPosition.x", xCurve);
				xCurve = AnimationCurve.Linear(firstTime, firstAddedPosition.y, secondTime, secondAddedPosition.y);
				clip.SetCurve(paths[i], typeof(Transform), "localPosition.y", xCurve);
				xCurve = AnimationCurve.Linear(firstTime, firstAddedPosition.z, secondTime, secondAddedPosition.z);
				clip.SetCurve(paths[i], typeof(Transform), "localPosition.z", xCurve);
				}
			}
		}
		
		return clip;
	}
	
    public virtual SimpleJSON.JSONNode ReadJSONFile (string filePath) {
        // For example, "Walk" reads Application.dataPath/Resources/Animations/Walk.gen_anim.
        var gameAssetsPath = System.IO.Path.Combine(UnityEngine.Application.dataPath, animationPath);
        var streamReader = new System.IO.StreamReader(System.IO.Path.Combine(gameAssetsPath, filePath));
        var json = streamReader.ReadToEnd();
        streamReader.Close();
        
        return SimpleJSON.JSON.Parse(json);
	}
	
	public static UnityEngine.Keyframe CreateKeyFrame (float time, float value) {
        return new UnityEngine.Keyframe(time, value){inTangent = 0, outTangent = 0};
	}
	
	/// <summary>
	/// Writes {"frame":[...]} from each frame's "local" array, with four values for rotations;
	/// frame keys stay as written rather than being turned into seconds.
	/// </summary>
	public static string JSONNodeToJSONString (SimpleJSON.JSONNode node, bool rotation) {
		string result = "{";
		SimpleJSON.JSONNode values;
        foreach (string key in node.Keys) {
			if (result != "{") result += ",";
			result += "\"" + key + "\":[";
			values = node[key];
			if (!rotation)
				result += ((string)values["local"][0] + "," + (string)values["local"][1] + "," + (string)values["local"][2] + "]");
			else
				result += ((string)values["local"][0] + "," + (string)values["local"][1] + "," + (string)values["local"][2] + "," + (string)values["local"][3] + "]");
		}
		return result + "}";
	}
	
	/// <summary>
	/// Writes one entry per x key, keyed by its time; y, z and w are read at the same index, so
	/// those curves need at least as many keys, and a null wCurve gives three values per entry.
	/// </summary>
	public static string CurvesToJSON (AnimationCurve xCurve, AnimationCurve yCurve, AnimationCurve zCurve, AnimationCurve wCurve) {
		var result = "{";
		var index = 0;
		var keys = xCurve.keys;
        for (int i = 0, c = keys.Length; i < c; i++)
        {
            if (result != "{") result += ",";
            result += ("\"" + keys[i].time + "\":[" + keys[i].value + "," + yCurve.keys[index].value + "," + zCurve.keys[index].value);
            if (wCurve == null) result += "]"; else result += ("," + wCurve[index].value + "]");
			index++;
		}
		return result + "}";
	}
}
