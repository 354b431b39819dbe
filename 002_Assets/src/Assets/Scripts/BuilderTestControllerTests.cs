/*
 * Runs one test: it builds an inactive animal BuilderTestController on a fresh
 * AssetBundleController and calls Start by hand. It then destroys the organisms that were made and
 * checks that the last one is named AnimalInFocus, with one speed and one rest pose per organism.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class BuilderTestControllerTests : TestCollectionObject {

	public override Boo.Lang.ICallable[] GetTests() {
		return new Boo.Lang.ICallable[] { new TestCallable(ByDefaultTheAnimalsSceneAlsoBuildsTheAnimalInFocus) };
	}

	public virtual bool ByDefaultTheAnimalsSceneAlsoBuildsTheAnimalInFocus() {
		var assetBundleController = new AssetBundleController();
		assetBundleController.Start();
		var gameObject = new GameObject("AnimalBuilderTest");
		// Kept inactive so Unity does not call the component's Start itself; the test calls Start
		// directly below.
		gameObject.SetActive(false);
		var controller = gameObject.AddComponent<BuilderTestController>();
		controller.userInputController = gameObject.AddComponent<UserInputController>();
		controller.assetBundleController = assetBundleController;
		controller.animals = true;
		controller.animationNames = new [] { "Idle" };
		controller.animalSpeeds = new List<float>();
		controller.Start();
		assetBundleController.CloseAllBundles();
		var shownAnimals = controller.organismGameObjects;
		// Unity defers Destroy until after the current frame, so the asserts below can still read
		// these objects.
		foreach (GameObject shownAnimal in shownAnimals) Destroy(shownAnimal);
		AssertEquals(shownAnimals[shownAnimals.Count - 1].name, "AnimalInFocus");
		AssertEquals(controller.animalSpeeds.Count, shownAnimals.Count);
		AssertEquals(controller.restPoses.Count, shownAnimals.Count);
		return Complete(MethodBase.GetCurrentMethod());
	}
}
