// The Tests scene's inspector fields for the plant and animal editor tests: the scene's "Main Camera" (looking
// along +z, which PlantEditorViewTests find by name and move from test to test, and which both plant editor test
// collections use as their editor camera), a step handle prefab, a joint dot prefab, a shape button prefab and a
// canvas.
using UnityEngine;
using UnityEngine.UI;

namespace Fixtures {
	static class Editors {
		public static void Configure(GameObject tests) {
			var prefabs = new GameObject("EditorTestPrefabs");
			prefabs.SetActive(false);
			GameObject handle = Prefab(prefabs, "StepHandle", typeof(MeshRenderer), typeof(BoxCollider), typeof(HoverToDelegate));
			GameObject jointDot = Prefab(prefabs, "JointDot", typeof(Image));
			GameObject shapeButton = Prefab(prefabs, "ShapeButton", typeof(Image), typeof(HoverToDelegate));

			GameObject cameraObject = GameObject.Find("Main Camera") ?? new GameObject("Main Camera");
			Camera camera = cameraObject.GetComponent<Camera>() ?? cameraObject.AddComponent<Camera>();
			var canvas = new GameObject("EditorTestCanvas", typeof(Canvas)).GetComponent<Canvas>();

			var controllerTests = tests.GetComponent<PlantEditorControllerTests>();
			controllerTests.editorCamera = camera;
			controllerTests.stepHandlePrefab = handle;
			controllerTests.jointDotPrefab = jointDot;
			controllerTests.bodyPartShapeButtonPrefab = shapeButton;
			var viewTests = tests.GetComponent<PlantEditorViewTests>();
			viewTests.editorCamera = camera;
			viewTests.stepHandlePrefab = handle;
			viewTests.jointDotPrefab = jointDot;
			var uiViewTests = tests.GetComponent<PlantEditorUIViewTests>();
			uiViewTests.buttonPrefab = shapeButton;
			uiViewTests.canvas = canvas;
		}

		static GameObject Prefab(GameObject holder, string name, params System.Type[] components) {
			var prefab = new GameObject(name, components);
			prefab.transform.SetParent(holder.transform, false);
			return prefab;
		}
	}
}
