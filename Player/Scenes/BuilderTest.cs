// The "BuilderTest" scene, the builders' playground: BuilderTestController builds its sample plants (one
// controller) and its sample animals with their rigs and a looping animation (another controller) at Start.
// `print` shows them; number keys 0-6 switch the animals' animation (Idle, Walk, Eat, Cry, Wiggle, Jump, Tap).
// Its inspector values as the scene would set them: the body-part bundles come from an AssetBundleController
// started before the controllers; focusOnAnimalWithIndex is -1, all the samples (its default shows one of them).
using System.Collections.Generic;
using UnityEngine;

static partial class Scenes {
	static void BuilderTest() {
		var bundles = new GameObject("AssetBundleController").AddComponent<AssetBundleController>();
		BuilderTestController(bundles, "PlantBuilderTest", false);
		BuilderTestController(bundles, "AnimalBuilderTest", true);
	}

	static void BuilderTestController(AssetBundleController bundles, string name, bool animals) {
		var go = new GameObject(name);
		go.SetActive(false);
		var controller = go.AddComponent<BuilderTestController>();
		controller.userInputController = go.AddComponent<UserInputController>();
		controller.assetBundleController = bundles;
		controller.animals = animals;
		controller.subdividerIterations = 1;
		controller.mouthShapeName = "herbivore";
		controller.limbShapeName = "knee";
		controller.animalColor = 0.5f;
		controller.animationNames = new[] { "Idle", "Walk", "Eat", "Cry", "Wiggle", "Jump", "Tap" };
		controller.focusOnAnimalWithIndex = -1;
		controller.animalSpeeds = new List<float>();
		go.SetActive(true);
	}
}
