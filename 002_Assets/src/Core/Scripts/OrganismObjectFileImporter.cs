/*
 * Loads every body-part shape once and serves its mesh, statistics and armature data by lowercase
 * shape name. ImportAllFiles walks the subfolders of Resources/BodyParts under
 * Application.dataPath. For each file it looks up an AssetBundle by the file's base name and reads
 * config.json, model and an optional armature.json from that bundle. The results go into one
 * Hashtable per kind of data. Each getter first runs the import if importFinished is still false,
 * then lowercases the name and casts the stored object back to its type. So the tables fill lazily
 * on first use, and bodyPartBundles must be assigned before any getter is called.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using SimpleJSON;

[Serializable]
public class OrganismObjectFileImporter {

	/// <summary>
	/// Set only after ImportAllFiles has walked every folder; getters test it to decide whether to
	/// run the import.
	/// </summary>
	public bool importFinished;
	public string bodyPartsFolderName;
	public string bodyPartsFolderPath;
	/// <summary>
	/// Maps lowercase shape name to its AssetBundle. The constructor leaves it null, so it must be
	/// assigned before the first import or the lookup in ImportAllFiles throws.
	/// </summary>
	public Hashtable bodyPartBundles;
	public JSONMeshDataImporter jsonMeshDataImporter;
	public Hashtable meshesFromObjFiles;
	public Hashtable indicesOfFacesToAttachForBodyPartShape;
	public Hashtable meshChangesForShapeParameters;
	public Hashtable sunLightCaughtForBodyPartShape;
	public Hashtable minimumTemperatureForBodyPartShape;
	public Hashtable maximumTemperatureForBodyPartShape;
	public Hashtable windResistanceForBodyPartShape;
	public Hashtable waterLossForBodyPartShape;
	public Hashtable verticalCorrectionForBodyPartShapeName;
	public Hashtable stepSizeForBodyPartShapeName;
	public Hashtable stepLoudnessForBodyPartShapeName;
	public Hashtable stepPitchForBodyPartShapeName;
	public Hashtable loudnessHearingRangesForBodyPartShapeName;
	public Hashtable pitchHearingRangesForBodyPartShapeName;
	public Hashtable callLoudnessForBodyPartShapeName;
	public Hashtable callPitchForBodyPartShapeName;
	public Hashtable colorSeeingRangesForBodyPartShapeName;
	public Hashtable distanceSeeingRangesForBodyPartShapeName;
	public Hashtable energyCreatedFromOneMealForBodyPartShapeName;
	public Hashtable carnivoreForBodyPartShapeName;
	public Hashtable boneNamesForBodyPartShape;
	public Hashtable bonePositionsForBodyPartShape;
	public Hashtable boneWeightsForBodyPartShape;
	public Hashtable childBoneIndicesForBodyPartShape;
	public Hashtable parentName;

	/// <summary>
	/// Creates an empty table for every kind of data except bodyPartBundles. Folder paths are
	/// relative to Application.dataPath.
	/// </summary>
	public OrganismObjectFileImporter() {
		bodyPartsFolderName = "Resources/BodyParts/";
		bodyPartsFolderPath = bodyPartsFolderName;
		jsonMeshDataImporter = new JSONMeshDataImporter();
		meshesFromObjFiles = new Hashtable();
		indicesOfFacesToAttachForBodyPartShape = new Hashtable();
		meshChangesForShapeParameters = new Hashtable();
		sunLightCaughtForBodyPartShape = new Hashtable();
		minimumTemperatureForBodyPartShape = new Hashtable();
		maximumTemperatureForBodyPartShape = new Hashtable();
		windResistanceForBodyPartShape = new Hashtable();
		waterLossForBodyPartShape = new Hashtable();
		verticalCorrectionForBodyPartShapeName = new Hashtable();
		stepSizeForBodyPartShapeName = new Hashtable();
		stepLoudnessForBodyPartShapeName = new Hashtable();
		stepPitchForBodyPartShapeName = new Hashtable();
		loudnessHearingRangesForBodyPartShapeName = new Hashtable();
		pitchHearingRangesForBodyPartShapeName = new Hashtable();
		callLoudnessForBodyPartShapeName = new Hashtable();
		callPitchForBodyPartShapeName = new Hashtable();
		colorSeeingRangesForBodyPartShapeName = new Hashtable();
		distanceSeeingRangesForBodyPartShapeName = new Hashtable();
		energyCreatedFromOneMealForBodyPartShapeName = new Hashtable();
		carnivoreForBodyPartShapeName = new Hashtable();
		boneNamesForBodyPartShape = new Hashtable();
		bonePositionsForBodyPartShape = new Hashtable();
		boneWeightsForBodyPartShape = new Hashtable();
		childBoneIndicesForBodyPartShape = new Hashtable();
		parentName = new Hashtable();
	}

	/// <summary>
	/// The folder names drive the mapping. A subfolder's name picks which statistics are read from
	/// each config, and a file's name only selects the bundle. The files' own contents are never
	/// opened here.
	/// </summary>
	public virtual void ImportAllFiles() {

		DirectoryInfo[] bodyPartFolders = new DirectoryInfo(Path.Combine(Application.dataPath, bodyPartsFolderPath)).GetDirectories();

		foreach (DirectoryInfo bodyPartFolder in bodyPartFolders) {

			// The Branch folder contributes no shapes, so its bundles are never looked up.
			if (bodyPartFolder.Name == "Branch") {
				continue;
			}

			FileInfo[] files = new DirectoryInfo(bodyPartFolder.ToString()).GetFiles();

			foreach (FileInfo file in files) {

				// Unity sidecar and database files are skipped; the comparison is case-sensitive,
				// so ".META" would not be skipped.
				if (file.Extension == ".manifest" || file.Extension == ".meta" || file.Extension == ".db") {
					continue;
				}

				// The lowercase base name is the key for every table, e.g. "Fern_A.bundle" gives
				// "fern_a"; getters lowercase their argument to match.
				string bodyPartShapeName = Path.GetFileNameWithoutExtension(file.Name).ToLower();

				// A file with no matching bundle gives null here, and the LoadAsset call on the
				// next line then throws, which aborts the whole import.
				AssetBundle bundle = (AssetBundle)bodyPartBundles[bodyPartShapeName];
				JSONNode config = JSON.Parse(bundle.LoadAsset<TextAsset>("config.json").text);

				indicesOfFacesToAttachForBodyPartShape[bodyPartShapeName] = config["indexOfFaceToAttach"].AsInt;
				parentName[bodyPartShapeName] = (string)config["parent"];

				// Statistics are stored only for the folder type that defines them, so a Leaf
				// shape has no step or call entries and later casts of those entries fail.
				if (bodyPartFolder.Name == "Leaf") {
					sunLightCaughtForBodyPartShape[bodyPartShapeName] = config["sunLightCaught"].AsFloat;
					minimumTemperatureForBodyPartShape[bodyPartShapeName] = config["minimumTemperature"].AsFloat;
					maximumTemperatureForBodyPartShape[bodyPartShapeName] = config["maximumTemperature"].AsFloat;
					windResistanceForBodyPartShape[bodyPartShapeName] = config["windResistance"].AsFloat;
					waterLossForBodyPartShape[bodyPartShapeName] = config["waterLoss"].AsFloat;
				} else if (bodyPartFolder.Name == "Limb") {
					stepSizeForBodyPartShapeName[bodyPartShapeName] = config["stepSize"].AsFloat;
					stepPitchForBodyPartShapeName[bodyPartShapeName] = config["stepPitch"].AsFloat;
					stepLoudnessForBodyPartShapeName[bodyPartShapeName] = config["stepLoudness"].AsFloat;
				} else if (bodyPartFolder.Name == "Mouth") {
					callPitchForBodyPartShapeName[bodyPartShapeName] = config["callPitch"].AsFloat;
					callLoudnessForBodyPartShapeName[bodyPartShapeName] = config["callLoudness"].AsFloat;
					energyCreatedFromOneMealForBodyPartShapeName[bodyPartShapeName] = config["energyCreatedFromOneMeal"].AsFloat;
					carnivoreForBodyPartShapeName[bodyPartShapeName] = JSONTools.JSONToBool(config["carnivore"]);
				} else if (bodyPartFolder.Name == "Ear") {
					// Each range is stored as a Vector2 with the minimum in x and the maximum in
					// y.
					pitchHearingRangesForBodyPartShapeName[bodyPartShapeName] = new Vector2(config["hearing_range_min_pitch"].AsFloat, config["hearing_range_max_pitch"].AsFloat);
					loudnessHearingRangesForBodyPartShapeName[bodyPartShapeName] = new Vector2(config["hearing_range_min_loudness"].AsFloat, config["hearing_range_max_loudness"].AsFloat);
					verticalCorrectionForBodyPartShapeName[bodyPartShapeName] = config["verticalCorrection"].AsFloat;
				} else if (bodyPartFolder.Name == "Eye") {
					colorSeeingRangesForBodyPartShapeName[bodyPartShapeName] = new Vector2(config["seeing_range_min_color"].AsFloat, config["seeing_range_max_color"].AsFloat);
					distanceSeeingRangesForBodyPartShapeName[bodyPartShapeName] = new Vector2(config["seeing_range_min_distance"].AsFloat, config["seeing_range_max_distance"].AsFloat);
					// Ear and Eye shapes share the verticalCorrection table, so names must be
					// unique across both folders.
					verticalCorrectionForBodyPartShapeName[bodyPartShapeName] = config["verticalCorrection"].AsFloat;
				}

				// The model asset's text is split on '\n' and passed line by line to the OBJ
				// converter.
				meshesFromObjFiles[bodyPartShapeName] = ObjFileImporter.ObjStringsToQuadMeshWithSubmeshes(bundle.LoadAsset<TextAsset>("model").text.Split('\n'));

				TextAsset armature = bundle.LoadAsset<TextAsset>("armature.json");

				// The armature is optional; without it the shape has no entries in the four bone
				// tables.
				if (armature != null) {
					JSONNode armatureJson = JSON.Parse(armature.text);
					boneNamesForBodyPartShape[bodyPartShapeName] = jsonMeshDataImporter.ImportBoneNames(armatureJson);
					bonePositionsForBodyPartShape[bodyPartShapeName] = jsonMeshDataImporter.ImportBoneLocations(armatureJson);
					childBoneIndicesForBodyPartShape[bodyPartShapeName] = jsonMeshDataImporter.ImportChildBoneIndices(armatureJson);
					boneWeightsForBodyPartShape[bodyPartShapeName] = jsonMeshDataImporter.ImportBoneWeights(armatureJson);
				}
			}
		}

		// Reached only if no file threw. After a failure the flag stays false, and the next getter
		// re-runs the import, overwriting entries already stored.
		importFinished = true;
	}

	/// <summary>
	/// A title with no mesh gives null from the "as" cast; otherwise the caller receives
	/// mesh.Clone() rather than the cached reference.
	/// </summary>
	public virtual QuadMesh GetMeshFromObjFileWithTitle(string title) {
		if (!importFinished) ImportAllFiles();
		QuadMesh mesh = meshesFromObjFiles[title.ToLower()] as QuadMesh;
		return mesh.Clone();
	}

	public virtual int ImportIndexOfFaceToAttachForBodyPartShape(string bodyPartShapeName) {
		if (!importFinished) ImportAllFiles();
		// Unboxing to int throws if the shape has no entry.
		return (int)indicesOfFacesToAttachForBodyPartShape[bodyPartShapeName.ToLower()];
	}

	public virtual float ImportStatisticForBodyPartShape(string bodyPartShapeName, string statisticName) {
		if (!importFinished) ImportAllFiles();
		bodyPartShapeName = bodyPartShapeName.ToLower();

		// Statistic names match the JSON keys. An unrecognised name falls through to 0. A
		// recognised name for a shape of another folder type unboxes null and throws. For example,
		// "stepSize" for a Leaf shape throws. verticalCorrection has its own method and is not
		// handled here.
		switch (statisticName) {
			case "sunLightCaught":
				return (float)sunLightCaughtForBodyPartShape[bodyPartShapeName];
			case "minimumTemperature":
				return (float)minimumTemperatureForBodyPartShape[bodyPartShapeName];
			case "maximumTemperature":
				return (float)maximumTemperatureForBodyPartShape[bodyPartShapeName];
			case "windResistance":
				return (float)windResistanceForBodyPartShape[bodyPartShapeName];
			case "waterLoss":
				return (float)waterLossForBodyPartShape[bodyPartShapeName];
			case "stepSize":
				return (float)stepSizeForBodyPartShapeName[bodyPartShapeName];
			case "stepPitch":
				return (float)stepPitchForBodyPartShapeName[bodyPartShapeName];
			case "stepLoudness":
				return (float)stepLoudnessForBodyPartShapeName[bodyPartShapeName];
			case "callPitch":
				return (float)callPitchForBodyPartShapeName[bodyPartShapeName];
			case "callLoudness":
				return (float)callLoudnessForBodyPartShapeName[bodyPartShapeName];
			case "energyCreatedFromOneMeal":
				return (float)energyCreatedFromOneMealForBodyPartShapeName[bodyPartShapeName];
		}

		return 0;
	}

	public virtual Vector2 ImportRangeStatisticForBodyPartShape(string bodyPartShapeName, string statisticName) {
		if (!importFinished) ImportAllFiles();
		bodyPartShapeName = bodyPartShapeName.ToLower();

		// An unrecognised range name returns a zero Vector2; a shape without that range makes the
		// unboxing cast throw.
		switch (statisticName) {
			case "loudnessHearingRange":
				return (Vector2)loudnessHearingRangesForBodyPartShapeName[bodyPartShapeName];
			case "pitchHearingRange":
				return (Vector2)pitchHearingRangesForBodyPartShapeName[bodyPartShapeName];
			case "distanceSeeingRange":
				return (Vector2)distanceSeeingRangesForBodyPartShapeName[bodyPartShapeName];
			case "colorSeeingRange":
				return (Vector2)colorSeeingRangesForBodyPartShapeName[bodyPartShapeName];
		}

		return new Vector2();
	}

	public virtual string[] ImportBoneNamesForBodyPartShape(string bodyPartShapeName) {
		if (!importFinished) ImportAllFiles();
		return (string[])boneNamesForBodyPartShape[bodyPartShapeName.ToLower()];
	}

	public virtual Vector3[] ImportBonePositionsForBodyPartShape(string bodyPartShapeName) {
		if (!importFinished) ImportAllFiles();
		Vector3[] bonePositions = (Vector3[])bonePositionsForBodyPartShape[bodyPartShapeName.ToLower()];
		// Unlike the other bone getters, a shape without an armature yields an empty array instead
		// of null.
		return bonePositions == null ? new Vector3[0] : bonePositions;
	}

	public virtual Hashtable[] ImportBoneWeightsForBodyPartShape(string bodyPartShapeName) {
		if (!importFinished) ImportAllFiles();
		// Returns null when the shape had no armature.
		return (Hashtable[])boneWeightsForBodyPartShape[bodyPartShapeName.ToLower()];
	}

	public virtual int[] ImportChildBoneIndicesForBodyPartShape(string bodyPartShapeName) {
		if (!importFinished) ImportAllFiles();
		return (int[])childBoneIndicesForBodyPartShape[bodyPartShapeName.ToLower()];
	}

	public virtual string ImportParentName(string bodyPartShapeName) {
		if (!importFinished) ImportAllFiles();
		bodyPartShapeName = bodyPartShapeName.ToLower();

		// A missing entry gives string.Empty rather than null.
		if (parentName[bodyPartShapeName] != null) {
			return (string)parentName[bodyPartShapeName];
		}

		return string.Empty;
	}

	public virtual bool ImportBooleanForBodyPartShape(string bodyPartShapeName, string statisticName) {
		if (!importFinished) ImportAllFiles();
		// Reads carnivoreForBodyPartShapeName, which holds entries only for Mouth shapes; for any
		// other shape the unboxing cast throws.
		return (bool)carnivoreForBodyPartShapeName[bodyPartShapeName.ToLower()];
	}

	public virtual float ImportVerticalCorrectionForBodyPartShape(string bodyPartShapeName) {
		if (!importFinished) ImportAllFiles();
		bodyPartShapeName = bodyPartShapeName.ToLower();

		// Shapes that are neither Ear nor Eye have no entry and get 0.
		return verticalCorrectionForBodyPartShapeName[bodyPartShapeName] != null ? (float)verticalCorrectionForBodyPartShapeName[bodyPartShapeName] : 0;
	}

	public virtual MeshChange[] ImportMeshChangesForShapeParameter(string bodyPartShapeName, string shapeParameterName) {
		if (!importFinished) ImportAllFiles();
		// The key joins the shape name and the parameter with a dot, e.g. "fin.length", keeping
		// the caller's casing. A missing key yields an empty array.
		string key = bodyPartShapeName + "." + shapeParameterName;

		return !meshChangesForShapeParameters.ContainsKey(key) ? new MeshChange[0] : meshChangesForShapeParameters[key] as MeshChange[];
	}
}
