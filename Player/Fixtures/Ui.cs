// The Tests scene's inspector fields for the 001 UI, handle, visualization and music tests: placeholder prefabs
// with the components and sizes those tests read, a LineAmountView already in the scene, and a mixer.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Fixtures {
	static class Ui {
		/// <summary>
		/// Expects each listed test component to be on the tests object, as every GetComponent
		/// result is written to directly; Builders.Configure, by contrast, returns when its
		/// component is missing.
		/// </summary>
		public static void Configure(GameObject tests) {
			// Prefabs: kept under an inactive holder, as assets are outside the scene; their clones are active.
			var prefabs = new GameObject("UiPrefabs");
			prefabs.SetActive(false);
			GameObject handle = Prefab(prefabs, "StepHandle", typeof(MeshRenderer), typeof(Collider), typeof(HoverToDelegate));
			GameObject jointDot = Prefab(prefabs, "JointDot", typeof(Image));
			// The amount and energy dots need only a RectTransform; the tests receive them as
			// pairs, normal and highlighted or energy and full.
			GameObject dot = Prefab(prefabs, "AmountIcon", typeof(RectTransform));
			GameObject highlightedDot = Prefab(prefabs, "HighlightedAmountIcon", typeof(RectTransform));
			GameObject energyDot = Prefab(prefabs, "EnergyDot", typeof(RectTransform));
			GameObject fullEnergyDot = Prefab(prefabs, "FullEnergyDot", typeof(RectTransform));
			GameObject balloonArrow = Prefab(prefabs, "BalloonArrow", typeof(Image));
			Size(balloonArrow, 14.4f, 14.4f);
			GameObject barPiece = Prefab(prefabs, "BarPiece", typeof(Image));
			Size(barPiece, 9f, 15f);
			GameObject circle = Prefab(prefabs, "DetailCircle", typeof(Image));
			Size(circle, 20f, 20f);
			GameObject diagonalLine = Prefab(prefabs, "DetailDiagonalLine", typeof(Image));
			Size(diagonalLine, 12f, 12f);
			GameObject background = Prefab(prefabs, "DetailBackground", typeof(Image));
			Size(background, 130f, 30f);
			GameObject detailIcon = Prefab(prefabs, "DetailIcon", typeof(Image));
			Size(detailIcon, 20f, 20f);

			// The handle and joint dot prefabs are shared by the handle controller tests and the
			// handle view tests.
			var handleControllerTests = tests.GetComponent<HandleControllerTests>();
			handleControllerTests.handleViewPrefab = handle;
			handleControllerTests.jointDotPrefab = jointDot;
			var handleViewTests = tests.GetComponent<HandleViewTests>();
			handleViewTests.handleViewPrefab = handle;
			handleViewTests.jointDotPrefab = jointDot;
			var amountTests = tests.GetComponent<AmountVisualizationViewTests>();
			amountTests.prefab = dot;
			amountTests.highlightedPrefab = highlightedDot;
			var energyTests = tests.GetComponent<EnergyVisualizationViewTests>();
			energyTests.prefab1 = energyDot;
			energyTests.prefab2 = fullEnergyDot;
			// The balloon, bar and detail tests each take one sized Image as their example object.
			tests.GetComponent<BalloonViewTests>().exampleGameObject = balloonArrow;
			tests.GetComponent<BarViewTests>().exampleGameObject = barPiece;
			var detailTests = tests.GetComponent<DetailExplanationViewTests>();
			detailTests.circlePrefab = circle;
			detailTests.diagonalLinePrefab = diagonalLine;
			detailTests.backGroundPrefab = background;
			detailTests.exampleGameObject = detailIcon;

			// A line amount view in the scene, started before the tests run: a 194 px line at (152, 46.3).
			var line = new GameObject("LineAmountView");
			var lineRect = line.AddComponent<RectTransform>();
			// The 10 px height is set together with the width, and the position is given in world
			// coordinates.
			lineRect.sizeDelta = new Vector2(194f, 10f);
			lineRect.position = new Vector3(152f, 46.3f, 0f);
			tests.GetComponent<LineAmountViewTests>().view = line.AddComponent<LineAmountView>();

			// ConductorTests gets a mixer object named MusicMixer, built in code rather than
			// loaded as an asset.
			tests.GetComponent<ConductorTests>().mixer = new AudioMixer("epicnessVolume") { name = "MusicMixer" };
		}

		/// <summary>
		/// Creates the object with the given components and parents it under the inactive holder;
		/// worldPositionStays false keeps its local transform unchanged by the parent.
		/// </summary>
		static GameObject Prefab(GameObject holder, string name, params Type[] components) {
			var prefab = new GameObject(name, components);
			prefab.transform.SetParent(holder.transform, false);
			return prefab;
		}

		/// <summary>
		/// Sets width and height through sizeDelta, which needs the RectTransform that the prefab's
		/// Image brings; for example, the detail background becomes 130 by 30.
		/// </summary>
		static void Size(GameObject prefab, float width, float height) {
			prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
		}
	}
}
