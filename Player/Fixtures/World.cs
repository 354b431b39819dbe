// The Tests scene's inspector fields for the world screen's tests: the world camera (tagged MainCamera, with its
// image effects, the depth of field off), a ground plane, a terrain block on layer 9 whose top is at height 100
// around (100, 100) (the terrain-height tests cast rays down there), and placeholder prefabs with the components
// and sizes the tests read.
using System;
using UnityEngine;
using UnityEngine.UI;
using HighlightingSystem;
using UnityStandardAssets.ImageEffects;

namespace Fixtures {
	static class World {
		/// <summary>
		/// Scenes.Tests finds and calls this by name through reflection, so it must stay public and
		/// static and take the Tests object as its only argument. That object is still inactive
		/// while this runs, and it is activated only after every fixture has set its fields.
		/// </summary>
		public static void Configure(GameObject tests) {
			var prefabs = new GameObject("WorldPrefabs");
			// Keeps the placeholder prefabs parented under it inactive in the hierarchy, so they
			// sit aside as templates rather than as live scene objects.
			prefabs.SetActive(false);

			var cameraObject = new GameObject("WorldCamera", typeof(Camera), typeof(HighlightingRenderer), typeof(DepthOfField), typeof(ColorCorrectionCurves));
			// The tag is what Camera.main looks for, and Pointer.ScreenPosition uses Camera.main
			// to put the pointer over world objects.
			cameraObject.tag = "MainCamera";
			cameraObject.transform.position = new Vector3(0f, 0f, -18f);
			cameraObject.GetComponent<DepthOfField>().enabled = false;
			Camera worldCamera = cameraObject.GetComponent<Camera>();

			var groundPlane = new GameObject("GroundPlane", typeof(BoxCollider));
			// A unit box scaled to 1000 by 0.01 by 1000 at the origin is a thin slab whose top is
			// at height 0.005, reaching 500 from the origin in x and z.
			groundPlane.transform.localScale = new Vector3(1000f, 0.01f, 1000f);

			var terrain = new GameObject("TestTerrain", typeof(BoxCollider));
			terrain.layer = 9;
			// A unit box scaled by 100 and centred at height 50 spans 0 to 100 in height and 50 to
			// 150 in x and z, so a ray cast straight down at (100, 100) meets its top at 100.
			terrain.transform.position = new Vector3(100f, 50f, 100f);
			terrain.transform.localScale = new Vector3(100f, 100f, 100f);

			// The button prefab waits under the inactive holder, while ExampleButton below is a
			// live object under a canvas, handed to the UI view tests.
			GameObject button = Prefab(prefabs, "Button", typeof(Image), typeof(HoverToDelegate));
			var canvas = new GameObject("Canvas", typeof(Canvas));
			var example = new GameObject("ExampleButton", typeof(Image), typeof(HoverToDelegate));
			// With worldPositionStays false, the children take the canvas as their frame and keep
			// their local position, rather than holding their world position.
			example.transform.SetParent(canvas.transform, false);
			var exampleText = new GameObject("ExampleText", typeof(Text));
			exampleText.transform.SetParent(canvas.transform, false);

			var worldControllerTests = tests.GetComponent<WorldControllerTests>();
			worldControllerTests.buttonPrefab = button.GetComponent<HoverToDelegate>();
			worldControllerTests.worldCamera = worldCamera;

			var worldViewTests = tests.GetComponent<WorldViewTests>();
			worldViewTests.worldCamera = worldCamera;
			worldViewTests.groundPlane = groundPlane;

			tests.GetComponent<WeatherViewTests>().cloudPrefab = Prefab(prefabs, "Cloud", typeof(MeshFilter), typeof(MeshRenderer));
			tests.GetComponent<DemographicsGraphViewTests>().exampleGameObject = Prefab(prefabs, "DataPoint", typeof(Image));

			var objectiveListViewTests = tests.GetComponent<ObjectiveListViewTests>();
			objectiveListViewTests.objectivePassedPrefab = Prefab(prefabs, "ObjectivePassedIcon", typeof(Image));
			// Only the passed icon gets a 25 by 25 size; the not-yet-passed icon keeps whatever
			// size its RectTransform starts with.
			objectiveListViewTests.objectivePassedPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2(25f, 25f);
			objectiveListViewTests.objectiveNotYetPassedPrefab = Prefab(prefabs, "ObjectiveNotYetPassedIcon", typeof(Image));

			var speciesListViewTests = tests.GetComponent<SpeciesListViewTests>();
			// This canvas is separate from the one the UI view tests get, so the two sets of tests
			// don't share children.
			speciesListViewTests.canvas = new GameObject("SpeciesListCanvas", typeof(Canvas)).transform;
			speciesListViewTests.worldCamera = worldCamera;

			var worldUIViewTests = tests.GetComponent<WorldUIViewTests>();
			worldUIViewTests.canvas = canvas;
			worldUIViewTests.exampleGameObject = example;
			worldUIViewTests.exampleHoverToDelegate = example.GetComponent<HoverToDelegate>();
			worldUIViewTests.exampleText = exampleText.GetComponent<Text>();
		}

		/// <summary>
		/// Creates a named object with the given components under the holder, keeping its local
		/// coordinates; under the inactive holder it stays inactive in the hierarchy.
		/// </summary>
		static GameObject Prefab(GameObject holder, string name, params Type[] components) {
			var prefab = new GameObject(name, components);
			prefab.transform.SetParent(holder.transform, false);
			return prefab;
		}
	}
}
