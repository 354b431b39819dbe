// Until the start issue (12) brings OverallController and SaveGameController into the editor scenes, this
// Player-side component does for an editor scene played directly what OverallController does when it finds an
// editor (OverallController.InjectFunctionIntoPlantEditorController / InjectFunctionsIntoAnimalEditorController):
// it hands the body-part bundles that the scene's AssetBundleController loaded to the editor and its views.
// It starts after the editor (so the editor's importer exists) and before the editor's first Update.
using UnityEngine;

class EditorSceneStarter : MonoBehaviour {
	public AssetBundleController bundles;
	public PlantEditorController plantEditor;
	public AnimalEditorController animalEditor;

	public static void Add(AssetBundleController bundles, MonoBehaviour editor) {
		var starter = new GameObject("EditorSceneStarter").AddComponent<EditorSceneStarter>();
		starter.bundles = bundles;
		starter.plantEditor = editor as PlantEditorController;
		starter.animalEditor = editor as AnimalEditorController;
	}

	void Start() {
		bundles.Start();
		if (plantEditor != null) {
			plantEditor.bodyPartBundles = bundles.bodyPartBundles;
			plantEditor.organismObjectFileImporter.bodyPartBundles = bundles.bodyPartBundles;
			plantEditor.view.bodyPartBundles = bundles.bodyPartBundles;
			plantEditor.view.organismObjectFileImporter.bodyPartBundles = bundles.bodyPartBundles;
			plantEditor.uiView.bodyPartBundles = bundles.bodyPartBundles;
		}
		if (animalEditor != null) {
			animalEditor.bodyPartBundles = bundles.bodyPartBundles;
			animalEditor.organismObjectFileImporter.bodyPartBundles = bundles.bodyPartBundles;
			animalEditor.view.bodyPartBundles = bundles.bodyPartBundles;
			animalEditor.view.organismObjectFileImporter.bodyPartBundles = bundles.bodyPartBundles;
			animalEditor.uiView.bodyPartBundles = bundles.bodyPartBundles;
		}
	}
}
