// The "PlantEditor" scene: the plant editor's controller with its 3-D view and its UI view on the overlay canvas
// (side bar with mode buttons, body-part tabs and the shape buttons generated into it, statistics panels and their
// tabs, species line, problem text, Ready and Cancel, bark toggle, tutorial messages), the main objective panel,
// the unlocked-shapes alert, input, sound and music. The controller initialises in its first Update, after its
// caller has set it up (the scenario's SaveGameController; played directly, the OverallController root starts it).
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes {
	static void PlantEditor() {
		var parts = new EditorParts(new Vector3(0f, 10f, -19f), new Vector3(7.6f, 0f, 0f));
		// Most editor UI below is parented to this transform.
		Transform canvas = parts.canvas.transform;

		// The scenario's SaveGameController: it persists from here on (another one coming with this scene destroys itself).
		new GameObject("SaveGameController").AddComponent<SaveGameController>();

		// 3-D view
		var view = new GameObject("PlantEditorView").AddComponent<PlantEditorView>();
		parts.SetUpView(view);
		view.distanceFromHandleToPlant = 3f;
		view.generalPlantModeCameraHeight = 10f;
		view.rootsModeCameraHeight = -5f;

		// UI view
		var ui = canvas.gameObject.AddComponent<PlantEditorUIView>();
		ui.uiCanvas = parts.canvas;
		ui.sideBarCollectionObject = parts.Ui("SideBar", canvas, 850f, 300f, 300f, 600f).GetComponent<RectTransform>();
		// The mode buttons are ordered Plant first, Roots second.
		ui.modeButtons = new[] { parts.Button("PlantModeButton", canvas, 40f, 520f, "Plant"), parts.Button("RootModeButton", canvas, 40f, 450f, "Roots") };
		// The tabs are ordered Ovule, Leaf, Branch, Organ. The two lines below pick tabs by index,
		// so changing this order changes which tab each of them means.
		ui.orderedTabButtons = new[] {
			parts.Button("OvuleTab", canvas, 760f, 470f), parts.Button("LeafTab", canvas, 820f, 470f),
			parts.Button("BranchTab", canvas, 880f, 470f), parts.Button("OrganTab", canvas, 940f, 470f)
		};
		ui.orderedTabButtons[3].gameObject.SetActive(false); // the plant organs' tab, shown when a scenario enables them
		// Of the four tabs, only the branch tab is listed as a complex body part tab.
		ui.complexBodyPartTabButtons = new[] { ui.orderedTabButtons[2] };
		parts.SetUpUIView(ui);

		// statistics: tabs, and one panel each
		ui.generalStatsTab = parts.Button("GeneralTab", canvas, 40f, 380f);
		ui.incomingResourcesTab = parts.Button("IncomeTab", canvas, 90f, 380f);
		ui.energyTab = parts.Button("EnergyTab", canvas, 140f, 380f);
		ui.environmentTab = parts.Button("EnvironmentTab", canvas, 190f, 380f);
		ui.edibilityTab = parts.Button("EdibilityTab", canvas, 240f, 380f);
		// This array follows the tab order general, income, energy, environment, edibility. The
		// leaf panel has no tab in it.
		ui.statsTabButtons = new[] { ui.generalStatsTab.gameObject, ui.incomingResourcesTab.gameObject, ui.energyTab.gameObject, ui.environmentTab.gameObject, ui.edibilityTab.gameObject };

		// All six stats panels share the position (150, 250) and overlap, so only one may be
		// active at a time.
		Transform general = (ui.generalStatsCollectionObject = parts.Panel("GeneralStats", 150f, 250f)).transform;
		ui.energyCreatedVisualization = parts.Energy("EnergyCreated", general, 150f, 330f);
		ui.energyUsedVisualization = parts.Energy("EnergyUsed", general, 150f, 300f);
		ui.energyProfitVisualization = parts.Energy("EnergyProfit", general, 150f, 270f);
		ui.energyNeededForFruitVisualization = parts.Energy("EnergyNeededForFruit", general, 150f, 240f);
		// The fruit count and the "none" text share (150, 210), so they overlap on screen.
		ui.expectedFruitsVisualization = parts.Amount("ExpectedFruits", general, 150f, 210f);
		ui.noneText = parts.Label("NoFruitsText", general, 150f, 210f, "none");
		ui.energyCreatedBarVisualization = parts.Bar("EnergyCreatedBar", general, 150f, 180f);

		Transform leaf = (ui.leafStatsCollectionObject = parts.Panel("LeafStats", 150f, 250f)).transform;
		ui.sunLightCaughtVisualization = parts.Amount("SunLightCaught", leaf, 150f, 330f);
		ui.waterLossVisualization = parts.Amount("WaterLoss", leaf, 150f, 300f);
		ui.leafWindResistanceVisualization = parts.Amount("LeafWindResistance", leaf, 150f, 270f);
		// The minimum and maximum labels sit side by side at x 100 and 200 on one row.
		ui.leafMinimumTemperateText = parts.Label("LeafMinimumTemperature", leaf, 100f, 240f, "");
		ui.leafMaximumTemperatureText = parts.Label("LeafMaximumTemperature", leaf, 200f, 240f, "");
		ui.parentImage = parts.Ui("LeafParent", leaf, 150f, 210f, 30f, 30f, typeof(Image)).GetComponent<Image>();
		ui.childrenImagesCollectionObject = parts.Ui("LeafChildren", leaf, 150f, 170f, 30f, 30f);

		Transform income = (ui.incomingResourcesStatsCollectionObject = parts.Panel("IncomingResourcesStats", 150f, 250f)).transform;
		ui.stemVisualization = parts.Amount("StemSunLight", income, 150f, 330f);
		ui.leavesVisualization = parts.Amount("LeavesSunLight", income, 150f, 300f);
		ui.rootsVisualization = parts.Amount("RootsWater", income, 150f, 270f);
		ui.usedSunLightVisualization = parts.Amount("UsedSunLight", income, 150f, 240f);
		ui.unusedSunLightVisualization = parts.Amount("UnusedSunLight", income, 150f, 210f);
		ui.usedWaterVisualization = parts.Amount("UsedWater", income, 150f, 180f);
		ui.unusedWaterVisualization = parts.Amount("UnusedWater", income, 150f, 150f);

		Transform energy = (ui.energyStatsCollectionObject = parts.Panel("EnergyStats", 150f, 250f)).transform;
		ui.resultingEnergyVisualization = parts.Energy("ResultingEnergy", energy, 150f, 330f);
		ui.resultingEnergyBarVisualization = parts.Bar("ResultingEnergyBar", energy, 150f, 300f);
		ui.energyUsedBarVisualization = parts.Bar("EnergyUsedBar", energy, 150f, 270f);
		ui.energyProfitBarVisualization = parts.Bar("EnergyProfitBar", energy, 150f, 240f);
		ui.energyNeededForFruitBarVisualization = parts.Bar("EnergyNeededForFruitBar", energy, 150f, 210f);

		Transform environment = (ui.environmentStatsCollectionObject = parts.Panel("EnvironmentStats", 150f, 250f)).transform;
		ui.plantMinimumTemperatureText = parts.Label("PlantMinimumTemperature", environment, 100f, 330f, "");
		ui.plantMaximumTemperatureText = parts.Label("PlantMaximumTemperature", environment, 200f, 330f, "");
		ui.plantWindResistanceVisualization = parts.Amount("PlantWindResistance", environment, 150f, 300f);
		ui.plantRequiredSoftnessVisualization = parts.Amount("PlantRequiredSoftness", environment, 150f, 270f);
		ui.rootDepthVisualization = parts.Line("RootDepth", environment, 150f, 240f);

		Transform edibility = (ui.edibilityStatsCollectionObject = parts.Panel("EdibilityStats", 150f, 250f)).transform;
		ui.stemEdibleVisualization = parts.Ui("StemEdible", edibility, 150f, 330f, 30f, 30f, typeof(Image)).GetComponent<Image>();
		// Index 0 is the "No" icon and index 1 is "Yes", in that order.
		ui.booleanVisualizationIcons = new[] { new Sprite { name = "No" }, new Sprite { name = "Yes" } };
		ui.ediblePartHeightVisualization = parts.Line("EdiblePartHeight", edibility, 150f, 300f);

		// the general statistics show first
		foreach (Transform panel in new[] { leaf, income, energy, environment, edibility }) panel.gameObject.SetActive(false);

		// The bark toggle is built as a child of this holder.
		GameObject barkHolder = parts.Ui("BarkToggleHolder", canvas, 60f, 130f, 60f, 60f);
		// ToggleView is added after the Image and HoverToDelegate exist on the same object.
		ui.barkToggle = parts.Ui("BarkToggle", barkHolder.transform, 60f, 130f, 40f, 40f, typeof(Image), typeof(HoverToDelegate)).AddComponent<ToggleView>();
		// Index 0 is the no-bark image and index 1 the bark image, in the same order as the
		// boolean icons.
		ui.barkToggle.images = new[] { new Sprite { name = "NoBark" }, new Sprite { name = "Bark" } };

		ui.smallAttentionGetterPrefab = parts.UiPrefab("SmallAttentionGetter", 60f, 60f, typeof(Image)).GetComponent<Image>();
		ui.largeAttentionGetterPrefab = parts.UiPrefab("LargeAttentionGetter", 120f, 120f, typeof(Image)).GetComponent<Image>();
		// Both tutorial messages share one position and size.
		ui.tutorialMessages = new[] {
			parts.Ui("DisplacementMessage", canvas, 500f, 300f, 200f, 80f, typeof(Image)).GetComponent<Image>(),
			parts.Ui("DiameterMessage", canvas, 500f, 300f, 200f, 80f, typeof(Image)).GetComponent<Image>()
		};
		// All tutorial messages start hidden.
		foreach (Image message in ui.tutorialMessages) message.gameObject.SetActive(false);

		// the scenario's main objective, shown by the caller
		var objective = new GameObject("MainObjectiveView").AddComponent<MainObjectiveView>();
		objective.collectionObject = parts.Ui("MainObjective", null, 500f, 300f, 300f, 250f, typeof(Image)); // the panel with its background
		// The description and the button are parented into the objective panel, so hiding the
		// panel hides them too.
		objective.description = parts.Label("MainObjectiveDescription", objective.collectionObject.transform, 500f, 330f, "");
		objective.letsGoButton = parts.Button("LetsGoButton", objective.collectionObject.transform, 500f, 230f, "Let's go");
		objective.collectionObject.SetActive(false);

		AlertViewController alerts = parts.Alerts();

		// the controller
		var controller = new GameObject("PlantEditorController").AddComponent<PlantEditorController>();
		controller.view = view;
		controller.uiView = ui;
		// This runs after view and uiView are assigned on the controller, and it receives both
		// directly.
		parts.SetUpController(controller, view, ui);
		controller.mainObjectiveView = objective;
		controller.alertViewController = alerts;
		controller.maximumDisplacementStarterPlant = 1f;
		// The starting length of 3 lies inside the 1 to 12 range.
		controller.minimumPlantLength = 1;
		controller.currentPlantLength = 3;
		controller.maximumPlantLength = 12;
		// Stem part diameters range from 0.3 to 4, and body part scales from 0.5 to 3.
		controller.minimumStemPartDiameter = 0.3f;
		controller.maximumStemPartDiameter = 4f;
		controller.minimumBodyPartScale = 0.5f;
		controller.maximumBodyPartScale = 3f;
		controller.newBranchPartDiameterProportion = 0.8f;
		controller.sculptingToolsAreUnlocked = true;

		// Played directly, the scene starts from its own OverallController root, made last so that its Start runs
		// after the editor's (entered from the menu, the menu's root persists and this one destroys itself).
		OverallControllerRoot();
	}
}
