/*
 * Checks that the animal editor view centers the animal it shows. The view is built with its own
 * file importer and given body-part bundles loaded by an asset bundle controller. It is then asked
 * to show a short three-part animal and afterwards a longer seven-part one. After each, the animal
 * position recorded by the view must lie close to an expected point, and the bundles are closed at
 * the end.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class AnimalEditorViewTests: TestCollectionObject {

	/// <summary>
	/// Adapts a parameterless bool test method to the Boo callable interface; Call ignores its
	/// arguments and returns the test's result.
	/// </summary>
	private sealed class TestCallable: Boo.Lang.ICallable {
		private readonly Func<bool> test;

		public TestCallable(Func<bool> test) {
			this.test = test;
		}

		public object Call(object[] args) {
			return test();
		}
	}

	override public Boo.Lang.ICallable[] GetTests() {
		return (new Boo.Lang.ICallable[] {
			new TestCallable(AnimalIsAlwaysAtTheCenter)
		});		
	}

	virtual public AnimalEditorView CreateSimpleAnimalEditorView() {
		AnimalEditorView animalEditorView = new AnimalEditorView();
		OrganismObjectFileImporter organismObjectFileImporter = new OrganismObjectFileImporter();
		animalEditorView.organismObjectFileImporter = organismObjectFileImporter;
		return animalEditorView;
	}

	/// <summary>
	/// Adds camera speeds, zoom distances and vertical rotation limits on top of the simple view;
	/// the centering test uses only the simple view.
	/// </summary>
	virtual public AnimalEditorView ConstructFullAnimalEditorView() {
		AnimalEditorView animalEditorView = CreateSimpleAnimalEditorView();
		animalEditorView.horizontalCameraSpeed = 500;
		animalEditorView.verticalCameraSpeed = 250;
		animalEditorView.zoomSpeed = 10;
		animalEditorView.maximumZoomDistance = 50;
		animalEditorView.minimumZoomDistance = 10;
		animalEditorView.maximumVerticalRotation = 8;
		animalEditorView.minimumVerticalRotation = -30;
		return animalEditorView;
	}

	virtual public AnimalDefinition CreateShortExampleAnimal() {
		AnimalDefinition animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[] {
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2)
		};
		animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		animal.torso[0].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		animal.torso[1].children[TorsoPartSide.Side] = new MouthDefinition(0, "basicMouth");
		animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		animal.torso[2].children[TorsoPartSide.Front] = new MouthDefinition(0, "basicMouth");
		animal.color = 0.5f;
		return animal;		
	}

	/// <summary>
	/// Seven torso parts, two of them built with different arguments from the rest, giving a longer
	/// body than the short example.
	/// </summary>
	virtual public AnimalDefinition CreateLongExampleAnimal() {
		AnimalDefinition animal = new AnimalDefinition();
		animal.torso = new TorsoPartDefinition[] {
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(2, 3),
			new TorsoPartDefinition(0, 2),
			new TorsoPartDefinition(2, 5)
		};
		animal.torso[0].children[TorsoPartSide.Side] = new LimbDefinition(0, "basiclimb");
		animal.torso[1].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		animal.torso[2].children[TorsoPartSide.Side] = new MouthDefinition(0, "basicMouth");
		animal.torso[3].children[TorsoPartSide.Top] = new MouthDefinition(0, "basicMouth");
		animal.torso[4].children[TorsoPartSide.Front] = new MouthDefinition(0, "basicMouth");
		animal.color = 0.5f;
		return animal;	
	}

	/// <summary>
	/// In both expected points, x is 0 and y is -5, the negated default heightFromTorsoToGround
	/// that ShowAnimalForAnimalDefinition writes into y. The z value comes from the mesh bounds
	/// center, so the longer animal's offset lies further along z (7.1 against 2.9). The bundles
	/// are given to both the view and its importer before anything is shown.
	/// </summary>
	virtual public bool AnimalIsAlwaysAtTheCenter() {
		AnimalEditorView sut = CreateSimpleAnimalEditorView();
		AssetBundleController assetBundleController = new AssetBundleController();
		assetBundleController.Start();
		sut.bodyPartBundles = assetBundleController.bodyPartBundles;
		sut.organismObjectFileImporter.bodyPartBundles = assetBundleController.bodyPartBundles;
		sut.ShowAnimalForAnimalDefinition(CreateShortExampleAnimal());
		AssertSmallDistance(sut.animalPosition, new Vector3(0, -5, 2.9f));
		sut.ShowAnimalForAnimalDefinition(CreateLongExampleAnimal());
		AssertSmallDistance(sut.animalPosition, new Vector3(0, -5, 7.1f));
		// Closes the bundles opened by Start, after both animals have used them.
		assetBundleController.CloseAllBundles();
		return Complete(MethodInfo.GetCurrentMethod());
	}
}
