/*
 * Reads JSON descriptions of body parts and turns them into engine values: mesh changes for a
 * named shape parameter, attach-face indices, float statistics, booleans, parent names and bone
 * data. Each method that takes a file location calls ReadJSONFile, which opens and parses the file
 * again on every call, so nothing is cached between calls. The bone methods instead take an
 * armature node that is already parsed. They all walk the same "bones" array, so their results
 * line up by bone index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using SimpleJSON;
using System.IO;

[Serializable]
public class JSONMeshDataImporter : MeshDataImporter {

	public JSONMeshDataImporter(){}

	/// <summary>
	/// Resolves filePath against Application.dataPath, reads the whole file into one string and
	/// returns SimpleJSON's parse of it; a missing file makes the StreamReader constructor throw
	/// before anything is parsed.
	/// </summary>
	public virtual JSONNode ReadJSONFile (string filePath) {
		string file = Path.Combine(Application.dataPath, filePath);
		StreamReader fileReader = new StreamReader(file);
		
		string completeFile = fileReader.ReadToEnd();
		fileReader.Close();
		return JSON.Parse(completeFile);
	}

	//MESH MODIFIERS
	public override MeshChange[] ImportMeshChangesForShapeParameter (string fileLocation, string shapeParameterName){

		JSONNode json = ReadJSONFile(fileLocation);
		JSONNode shapeParameters = json["shapeParameters"];

		// An unknown parameter name yields an empty array rather than null, so callers can iterate
		// the result without a null check.
		if(shapeParameters[shapeParameterName] == null) {
			return new MeshChange[0];
		}
		
		List<MeshChange> meshChanges = new List<MeshChange>();
		MeshChange newMeshChange;

		string changeTypeName;

		foreach (JSONClass dict in shapeParameters[shapeParameterName]["meshChanges"].Childs) {

			newMeshChange = new MeshChange();

			string iChange = dict["changeVector"]["x"];
			string jChange = dict["changeVector"]["y"];
			string kChange = dict["changeVector"]["z"];

			newMeshChange.changeVector = new Vector3( UnityBuiltins.parseInt(iChange), UnityBuiltins.parseInt(jChange), UnityBuiltins.parseInt(kChange) );

			JSONNode indicesOfVerticesAffected = dict["indicesOfVerticesAffected"];
			// The array is sized from the JSON array's Count and filled in the order of its
			// children, so slot i holds the i-th listed vertex index.
			newMeshChange.indicesOfVerticesAffected = new int[indicesOfVerticesAffected.Count];
			int index = 0;

			foreach (JSONNode indexOfVertexAffected in indicesOfVerticesAffected.Childs) {
				newMeshChange.indicesOfVerticesAffected[index] = UnityBuiltins.parseInt((string)indexOfVertexAffected);
				index++;
			}

			changeTypeName = dict["changeType"];

			// Only "move" and "scale" are recognised; any other string leaves changeType as the
			// freshly constructed MeshChange had it.
			switch (changeTypeName) {
		      case "move":
		        newMeshChange.changeType = MeshChangeType.Move;
		        break;

		      case "scale":
		        newMeshChange.changeType = MeshChangeType.Scale;
		        break;
		    }

		    

		    meshChanges.Add(newMeshChange);

		}


		return meshChanges.ToArray();

	}

	public override int ImportIndexOfFaceToAttachForBodyPartShape (string fileLocation){

		JSONNode json = ReadJSONFile(fileLocation);
		return json["indexOfFaceToAttach"].AsInt;

	}


	public virtual float ImportStatistic(string fileLocation, string statisticName){

		JSONNode json = ReadJSONFile(fileLocation);
		return json[statisticName].AsFloat;

	}


	public virtual bool ImportBoolean(string fileLocation, string statisticName){

		string statistic = ReadJSONFile(fileLocation)[statisticName];
		// Only the exact lowercase string "true" gives true; "True", "1" or an absent key all give
		// false.
		return statistic == "true" ? true : false;

	}

	public virtual string ImportParentName(string fileLocation){

		JSONNode json = ReadJSONFile(fileLocation);
		return json["parent"];

	}

	public virtual string[] ImportBoneNames (JSONNode json){

		// Names, locations and weights are all read from this array in the same order, so entry i
		// of each result describes the same bone.
		JSONArray bones = (JSONArray)json["bones"];

		List<string> returnArray = new List<string>();

		foreach (JSONNode bone in bones) {

			string boneName = bone["name"];
			returnArray.Add(boneName);
		}


		return returnArray.ToArray();
	}


	public virtual Vector3[] ImportBoneLocations (JSONNode json){

		JSONArray bones = (JSONArray)json["bones"];
		List<Vector3> returnArray = new List<Vector3>();

		foreach (JSONNode bone in bones) {

			string x = bone["position"][0];
			string z = bone["position"][2];

			string y = bone["position"][1];
			
			// Axes are reordered: x comes from position[0], y from position[2], and z is the
			// negated position[1]; e.g. [1, 2, 3] becomes (1, 3, -2).
			returnArray.Add(new Vector3(UnityBuiltins.parseFloat(x), UnityBuiltins.parseFloat(z), UnityBuiltins.parseFloat(y) * -1)); //Flip this here.

		}

		
		return returnArray.ToArray();
	}

	public virtual Hashtable[] ImportBoneWeights (JSONNode json){

		JSONArray bones = (JSONArray)json["bones"];
		List<Hashtable> returnArray = new List<Hashtable>();
		Hashtable boneWeights;

		foreach (JSONNode bone in bones) {

			boneWeights = new Hashtable();

			// Each weights key is parsed as an int and its value as a float, so {"12": "0.5"}
			// stores 0.5f under the int key 12 in this bone's table.
			foreach (string boneWeightIndex in bone["weights"].Keys) {
				boneWeights[UnityBuiltins.parseInt(boneWeightIndex)] = UnityBuiltins.parseFloat((string)bone["weights"][boneWeightIndex]);
			}

			returnArray.Add(boneWeights);
		}

		return returnArray.ToArray();
	}

	public virtual int[] ImportChildBoneIndices (JSONNode json) {

		JSONArray indices 		  = (JSONArray)json["bones_for_children"];
		List<int> returnArray = new List<int>();

		foreach (JSONNode index in indices) {
			returnArray.Add(UnityBuiltins.parseInt((string)index));
		}

		return returnArray.ToArray();
	}

	public virtual float[] ImportArrayOfFloats (string fileLocation, string keyName){

		JSONNode json = ReadJSONFile(fileLocation);

		// The key is looked for by scanning json.Keys; when it is absent an empty array is
		// returned instead of walking the children of a missing node.
		bool keyExists = false;
		foreach (string key in json.Keys){
			if (key==keyName){
				keyExists = true;
				break;
			}
		}
		if(!keyExists){ 
			return new float[0]; 
		}

		List<float> returnArray = new List<float>();
		foreach (JSONNode valueAtIndex in json[keyName].Childs){
			returnArray.Add(UnityBuiltins.parseFloat((string)valueAtIndex));
		}

		return returnArray.ToArray();

	}
}
