/*
 * Tests for mesh and shape data loading: the first two read a JSON test file directly through
 * JSONMeshDataImporter, and the rest build an OrganismObjectFileImporter from asset bundles and
 * query it by shape name. A test runs through the runner only if GetTests wraps it in a
 * TestCallable. Each test that opens bundles calls CloseAllBundles on the controller kept in the
 * field.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using System.Reflection;

[System.Serializable]
public class OrganismObjectFileImporterTests : TestCollectionObject
{
   
    public AssetBundleController assetBundleController;
    
    override public ICallable[] GetTests() { return new ICallable[] { new TestCallable(AllMeshChangesFromAJSONFileAreImportedAndHaveTheSpecifiedInfo), new TestCallable(ImportingTheIndexOfTheFaceToAttachLeadsToTheCorrectIndex), new TestCallable(ImportingACachedMeshLeadsToTheCorrectMesh), new TestCallable(ImportingACachedIndexOfFaceToAttachLeadsToTheCorrectIndex), new TestCallable(LeafStatsAreImportedCorrectly), new TestCallable(ParentsOfShapesAreCorrectlyImported) }; } 

	/// <summary>
	/// Builds a plant with three stem parts of height 15 and zero displacement, with diameters .8,
	/// .7 and .7.
	/// </summary>
	virtual public PlantDefinition CreatePlantDefinitionWithThreeBranchParts() {
		var firstBranchPart = new BranchPartDefinition(15, new Vector2(0, 0), .8f);
		var secondBranchPart = new BranchPartDefinition(15, new Vector2(0, 0), .7f);
		var thirdBranchPart = new BranchPartDefinition(15, new Vector2(0, 0), .7f);
		var plantDefinition = new PlantDefinition(5);
		plantDefinition.stem = new BranchPartDefinition[] { firstBranchPart, secondBranchPart, thirdBranchPart };
		return plantDefinition;
	}

	/// <summary>
	/// The controller is stored in the field so that the calling test can close its bundles later.
	/// Start must run before bodyPartBundles is read, and the bundles must be assigned before
	/// ImportAllFiles.
	/// </summary>
	virtual public OrganismObjectFileImporter CreateImporterWithImportedFiles() {
		assetBundleController = new AssetBundleController();
		assetBundleController.Start();
		var importer = new OrganismObjectFileImporter();
		importer.bodyPartBundles = assetBundleController.bodyPartBundles;
		importer.ImportAllFiles();
		return importer;
	}

	virtual public bool AllMeshChangesFromAJSONFileAreImportedAndHaveTheSpecifiedInfo() {
		var meshFileReader = new JSONMeshDataImporter();
		var meshChanges = meshFileReader.ImportMeshChangesForShapeParameter("Resources/TestBodyParts/folder1/Test/test.json", "width");
		// Expects two changes for the width parameter: first a Scale by (0, -10, 0) on vertices 2
		// and 3, then a Move by (10, 0, 10) on vertices 0 and 1. The index arrays are compared
		// with Boo's RuntimeServices.op_Equality, not with C# reference equality.
		return AssertAndComplete(meshChanges[0].changeVector == new Vector3(0, -10, 0) && 
								meshChanges[1].changeVector == new Vector3(10, 0, 10) &&
								RuntimeServices.op_Equality(meshChanges[0].indicesOfVerticesAffected, new int[] { 2, 3 }) &&
								RuntimeServices.op_Equality(meshChanges[1].indicesOfVerticesAffected, new int[] { 0, 1 }) &&
								meshChanges[0].changeType == MeshChangeType.Scale && 
								meshChanges[1].changeType == MeshChangeType.Move, MethodBase.GetCurrentMethod());
	}

	virtual public bool ImportingTheIndexOfTheFaceToAttachLeadsToTheCorrectIndex() {
		var meshFileReader = new JSONMeshDataImporter();
		var indexOfFace = meshFileReader.ImportIndexOfFaceToAttachForBodyPartShape("Resources/TestBodyParts/folder1/Test/test.json");
		// The face index read from test.json must be 123.
		return AssertAndComplete(indexOfFace == 123, MethodBase.GetCurrentMethod());
	}

	virtual public bool ImportingACachedMeshLeadsToTheCorrectMesh() {
		var importer = CreateImporterWithImportedFiles();
		var mesh = importer.GetMeshFromObjFileWithTitle("basicLeaf");
		// The cached basicLeaf mesh must have 20 vertices, and its first vertex must lie close to
		// (-.1, -.1, -.9).
		AssertEquals(mesh.vertices.Length, 20);
		AssertSmallDistance(mesh.vertices[0].position, new Vector3(-.1f, -.1f, -.9f));
		assetBundleController.CloseAllBundles();
		return Complete(MethodBase.GetCurrentMethod());
	}

	virtual public bool ImportingACachedIndexOfFaceToAttachLeadsToTheCorrectIndex() {
		var importer = CreateImporterWithImportedFiles();
		// When looked up by shape name, the face index for basicLeaf is 3, not the 123 read from
		// the raw test file.
		AssertEquals(importer.ImportIndexOfFaceToAttachForBodyPartShape("basicLeaf"), 3);
		assetBundleController.CloseAllBundles();
		return Complete(MethodBase.GetCurrentMethod());
	}

	virtual public bool ImportingCachedMeshChangesLeadToTheCorrectMeshChanges() {
		var importer = CreateImporterWithImportedFiles();
		// Expects the same two width changes as the direct JSON test, but looked up by the shape
		// name basicLeaf.
		var meshChanges = importer.ImportMeshChangesForShapeParameter("basicLeaf", "width");
		assetBundleController.CloseAllBundles();
		return AssertAndComplete(meshChanges[0].changeVector == new Vector3(0, -10, 0) && 
								meshChanges[1].changeVector == new Vector3(10, 0, 10) &&
								RuntimeServices.op_Equality(meshChanges[0].indicesOfVerticesAffected, new int[] { 2, 3 }) &&
								RuntimeServices.op_Equality(meshChanges[1].indicesOfVerticesAffected, new int[] { 0, 1 }) &&
								meshChanges[0].changeType == MeshChangeType.Scale && 
								meshChanges[1].changeType == MeshChangeType.Move, MethodBase.GetCurrentMethod());
	}

	virtual public bool LeafStatsAreImportedCorrectly() {
		var importer = CreateImporterWithImportedFiles();
		// The bundles are closed before the statistics are queried, so these values must come from
		// data that ImportAllFiles already loaded.
		assetBundleController.CloseAllBundles();
		// basicLeaf must report sunLightCaught 2 and maximumTemperature 10.
		return AssertAndComplete(importer.ImportStatisticForBodyPartShape("basicLeaf", "sunLightCaught") == 2 &&
								 importer.ImportStatisticForBodyPartShape("basicLeaf", "maximumTemperature") == 10, MethodBase.GetCurrentMethod());
	}

	virtual public bool ParentsOfShapesAreCorrectlyImported() {
		var importer = CreateImporterWithImportedFiles();
		assetBundleController.CloseAllBundles();
		// basicLeaf must name testy-test as its parent, and primitive must return string.Empty.
		return AssertAndComplete(importer.ImportParentName("basicLeaf") == "testy-test" && importer.ImportParentName("primitive") == string.Empty, 
								MethodBase.GetCurrentMethod());
	}

	virtual public bool ImportsAreDoneFromTheCorrectDirectory() {
		var importer = CreateImporterWithImportedFiles();
		// The number of shapes with a sunlight entry serves as the count of imported files.
		var filesImported = importer.sunLightCaughtForBodyPartShape.Keys.Count;
		importer = new OrganismObjectFileImporter();
		importer.bodyPartBundles = assetBundleController.bodyPartBundles;
        importer.ImportAllFiles();
		var filesImportedFromAssetBundles = importer.sunLightCaughtForBodyPartShape.Keys.Count;
		assetBundleController.CloseAllBundles();
		// Expects 8 entries from the first import and 2 from the second import over the same
		// bundles.
		return AssertAndComplete(filesImported == 8 &&
								 filesImportedFromAssetBundles == 2, MethodBase.GetCurrentMethod());
	}
}
