// Until the start issue (12) brings OverallController and SaveGameController into the editor scenes, this
// Player-side component does for an editor scene played directly what OverallController does when it finds an
// editor (OverallController.InjectFunctionIntoPlantEditorController / InjectFunctionsIntoAnimalEditorController):
// it hands the body-part bundles that the scene's AssetBundleController loaded to the editor and its views.
// It starts after the editor (so the editor's importer exists) and before the editor's first Update. Once the
// editor has made its starter organism, it gives the editor the species a world would already hold, as the
// scenario's SaveGameController does when it opens an editor: here one, the starter organism's, named by the
// game's name generator, so that the species line has a species to match. Ready and Cancel, which the
// SaveGameController answers by loading the world, end here in a log line naming the organism.
using UnityEngine;

class EditorSceneStarter : MonoBehaviour {
	public AssetBundleController bundles;
	public PlantEditorController plantEditor;
	public AnimalEditorController animalEditor;
	bool speciesGiven;

	public static void Add(AssetBundleController bundles, MonoBehaviour editor) {
		var starter = new GameObject("EditorSceneStarter").AddComponent<EditorSceneStarter>();
		starter.bundles = bundles;
		starter.plantEditor = editor as PlantEditorController;
		starter.animalEditor = editor as AnimalEditorController;
	}

	void Start() {
		bundles.Start();
		if (plantEditor != null) {
			plantEditor.plantReady = new CallableDelegate(() => Debug.Log("Plant ready: " + plantEditor.plantDefinition.CreateMinifiedDescription()));
			plantEditor.cancelEditor = new CallableDelegate(() => Debug.Log("Plant editor cancelled"));
			plantEditor.bodyPartBundles = bundles.bodyPartBundles;
			plantEditor.organismObjectFileImporter.bodyPartBundles = bundles.bodyPartBundles;
			plantEditor.view.bodyPartBundles = bundles.bodyPartBundles;
			plantEditor.view.organismObjectFileImporter.bodyPartBundles = bundles.bodyPartBundles;
			plantEditor.uiView.bodyPartBundles = bundles.bodyPartBundles;
		}
		if (animalEditor != null) {
			animalEditor.animalReady = new CallableDelegate(() => Debug.Log("Animal ready: " + animalEditor.animalDefinition.CreateMinifiedDescription()));
			animalEditor.cancelEditor = new CallableDelegate(() => Debug.Log("Animal editor cancelled"));
			animalEditor.bodyPartBundles = bundles.bodyPartBundles;
			animalEditor.organismObjectFileImporter.bodyPartBundles = bundles.bodyPartBundles;
			animalEditor.view.bodyPartBundles = bundles.bodyPartBundles;
			animalEditor.view.organismObjectFileImporter.bodyPartBundles = bundles.bodyPartBundles;
			animalEditor.uiView.bodyPartBundles = bundles.bodyPartBundles;
		}
	}

	void Update() {
		if (speciesGiven) return;
		if (plantEditor != null && plantEditor.initialized) {
			PlantDefinition plant = plantEditor.plantDefinition.Clone() as PlantDefinition;
			var species = new SpeciesDefinition(plant, new PlantSpeciesNameGenerator().GenerateName(plant), 0);
			plantEditor.existingPlantSpecies = new[] { species };
			plantEditor.allExistingSpecies = new[] { species };
			plantEditor.UpdateSpeciesForPlantDefinition();
			speciesGiven = true;
		}
		if (animalEditor != null && animalEditor.initialized) {
			AnimalDefinition animal = animalEditor.animalDefinition.Clone() as AnimalDefinition;
			var species = new SpeciesDefinition(animal, new AnimalSpeciesNameGenerator().GenerateName(), 0);
			animalEditor.existingAnimalSpecies = new[] { species };
			animalEditor.allExistingSpecies = new[] { species };
			animalEditor.UpdateSpeciesForAnimalDefinition();
			speciesGiven = true;
		}
	}
}
