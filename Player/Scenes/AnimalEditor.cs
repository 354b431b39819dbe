// The "AnimalEditor" scene: the animal editor's controller with its 3-D view (and the stage the animal stands on)
// and its UI view on the overlay canvas (side bar with the body / instinct mode buttons, the Limb, Mouth, Ear and
// Eye tabs and the shape buttons generated into them, statistics panels with their sense matrices, the colour bar
// picker, species line, problem text, Ready and Cancel), the instinct view with its list, composer and pickers,
// the existing-species list it opens, the unlocked-shapes alert, input, sound and music. The controller
// initialises in its first Update, after its caller (the scenario's SaveGameController) has set it up.
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes {
	/// <summary>
	/// Build order matters. EditorParts comes first, as every maker places UI on its canvas, and
	/// the controller comes last, once every view it points at exists.
	/// </summary>
	static void AnimalEditor() {
		// The camera sits at (-22, 14, -22), pitched down 25° and turned 45°, so it looks
		// diagonally across the xz plane towards the origin.
		var parts = new EditorParts(new Vector3(-22f, 14f, -22f), new Vector3(25f, 45f, 0f));
		Transform canvas = parts.canvas.transform;

		// SaveGameController: the scenario's object "SaveGameController" comes from the plant editor.

		// 3-D view
		var view = new GameObject("AnimalEditorView").AddComponent<AnimalEditorView>();
		parts.SetUpView(view);
		view.stage = new GameObject("Stage");

		// UI view
		var ui = canvas.gameObject.AddComponent<AnimalEditorUIView>();
		ui.uiCanvas = parts.canvas;
		// Centred at x 850 and 300 wide, the side bar spans x 700 to 1000, the screen's right
		// edge. At 600 high and y 300, it covers the full height.
		ui.sideBarCollectionObject = parts.Ui("SideBar", canvas, 850f, 300f, 300f, 600f).GetComponent<RectTransform>();
		ui.modeButtons = new[] { parts.Button("BodyModeButton", canvas, 40f, 520f, "Body"), parts.Button("InstinctModeButton", canvas, 40f, 450f, "Instincts") };
		// The array order is Limb, Mouth, Ear, Eye, 60 px apart from x 760.
		ui.orderedTabButtons = new[] {
			parts.Button("LimbTab", canvas, 760f, 470f), parts.Button("MouthTab", canvas, 820f, 470f),
			parts.Button("EarTab", canvas, 880f, 470f), parts.Button("EyeTab", canvas, 940f, 470f)
		};
		parts.SetUpUIView(ui);

		// statistics panels
		Transform general = (ui.generalStatsCollectionObject = parts.Panel("GeneralStats", 150f, 250f)).transform;
		parts.Label("GeneralStatsTitle", general, 150f, 330f, "Animal");
		// Every statistics panel, the general one included, sits at the same place, (150, 250).
		Transform limb = (ui.limbStatsCollectionObject = parts.Panel("LimbStats", 150f, 250f)).transform;
		ui.speedVisualization = parts.Amount("Speed", limb, 150f, 330f);
		ui.stepNoiseMatrix = SenseMatrix(parts, "StepNoise", limb);
		Transform mouth = (ui.mouthStatsCollectionObject = parts.Panel("MouthStats", 150f, 250f)).transform;
		ui.energyCreatedVisualization = parts.Energy("EnergyCreated", mouth, 150f, 330f);
		ui.energyCreatedBarVisualization = parts.Bar("EnergyCreatedBar", mouth, 150f, 300f);
		ui.energyCreatedLabel = parts.Label("EnergyCreatedLabel", mouth, 150f, 270f, "");
		ui.energyCreatedTexts = new[] { "Energy from one plant", "Energy from one animal" };
		ui.cryMatrix = SenseMatrix(parts, "Cry", mouth);
		Transform ear = (ui.earStatsCollectionObject = parts.Panel("EarStats", 150f, 250f)).transform;
		ui.hearingRangeMatrix = SenseMatrix(parts, "HearingRange", ear);
		Transform eye = (ui.eyeStatsCollectionObject = parts.Panel("EyeStats", 150f, 250f)).transform;
		ui.seeingRangeMatrix = SenseMatrix(parts, "SeeingRange", eye);
		ui.seeingRangeMatrix.gameObject.AddComponent<Image>();
		ui.colorSeeingGradient = new Gradient();
		// Fully opaque throughout, going from red at 0 to blue at 1.
		ui.colorSeeingGradient.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.blue, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		ui.colorPicker = ColorBar(parts, "ColorPicker", canvas, 500f, 110f);
		// the general statistics show first
		foreach (Transform panel in new[] { limb, mouth, ear, eye }) panel.gameObject.SetActive(false);

		// the instinct view: four list items (the first holds the template's five parts: number, sense icon,
		// arrow, action icon, trash can), the composer with sense and action buttons, colour and sound pickers
		var instincts = new GameObject("InstinctView").AddComponent<InstinctView>();
		GameObject instinctPanel = parts.Panel("Instincts", 500f, 300f);
		instincts.collectionObject = instinctPanel;
		instincts.instinctListItems = new RectTransform[4];
		for (int i = 0; i < 4; i++) {
			// Items stack downwards 50 px apart, at y 450, 400, 350 and 300.
			GameObject item = parts.Ui("InstinctListItem" + i, instinctPanel.transform, 300f, 450f - 50f * i, 250f, 40f, typeof(Image), typeof(HoverToDelegate));
			instincts.instinctListItems[i] = item.GetComponent<RectTransform>();
		}
		RectTransform template = instincts.instinctListItems[0];
		instincts.instinctTemplate = template;
		// The template's parts sit on item 0's row, y 450, at x 200 to 380.
		parts.Label("InstinctNumber", template, 200f, 450f, "1");
		parts.Ui("InstinctSense", template, 240f, 450f, 30f, 30f, typeof(Image));
		parts.Ui("InstinctArrow", template, 280f, 450f, 30f, 30f, typeof(Image));
		parts.Ui("InstinctAction", template, 320f, 450f, 30f, 30f, typeof(Image));
		parts.Ui("InstinctTrashCan", template, 380f, 450f, 30f, 30f, typeof(Image), typeof(HoverToDelegate));
		instincts.newInstinctButton = parts.Ui("NewInstinctButton", instinctPanel.transform, 300f, 450f, 200f, 30f, typeof(Text), typeof(HoverToDelegate)).GetComponent<HoverToDelegate>();
		instincts.newInstinctButton.GetComponent<Text>().text = "+ new instinct";
		GameObject composer = parts.Ui("InstinctComposer", instinctPanel.transform, 650f, 300f, 300f, 300f);
		instincts.composerCollectionObject = composer;
		instincts.stimulusText = parts.Label("StimulusText", composer.transform, 650f, 380f, "");
		instincts.orderedConditionSenseButtons = new[] { parts.Button("HearButton", composer.transform, 600f, 430f, "Hear"), parts.Button("SeeButton", composer.transform, 700f, 430f, "See") };
		instincts.orderedActionButtons = new[] {
			parts.Button("GoTowardsButton", composer.transform, 580f, 250f, "Go towards"), parts.Button("GoAwayFromButton", composer.transform, 650f, 250f, "Go away from"),
			parts.Button("CryButton", composer.transform, 720f, 250f, "Cry")
		};
		// The colour and sound pickers share one place in the composer, as do the existing-species
		// colour and cry buttons below.
		instincts.colorPicker = ColorBar(parts, "InstinctColorPicker", composer.transform, 650f, 330f);
		instincts.soundPicker = ColorBar(parts, "InstinctSoundPicker", composer.transform, 650f, 330f);
		instincts.existingSpeciesColorButton = parts.Ui("ExistingSpeciesColorButton", composer.transform, 800f, 330f, 40f, 40f, typeof(Image), typeof(HoverToDelegate)).GetComponent<HoverToDelegate>();
		instincts.existingSpeciesCryButton = parts.Ui("ExistingSpeciesCryButton", composer.transform, 800f, 330f, 40f, 40f, typeof(Image), typeof(HoverToDelegate)).GetComponent<HoverToDelegate>();
		instincts.existingSpeciesNoiseButton = parts.Ui("ExistingSpeciesNoiseButton", composer.transform, 850f, 330f, 40f, 40f, typeof(Image), typeof(HoverToDelegate)).GetComponent<HoverToDelegate>();
		instincts.readyButton = parts.Ui("InstinctsReadyButton", instinctPanel.transform, 920f, 50f, 120f, 40f, typeof(Image), typeof(HoverToDelegate)).GetComponent<HoverToDelegate>();
		instincts.orderedTriggerIcons = new[] { new Sprite { name = "See" }, new Sprite { name = "Hear" } };
		instincts.orderedResultActionIcons = new[] { new Sprite { name = "GoTowards" }, new Sprite { name = "GoAwayFrom" }, new Sprite { name = "Cry" } };
		instincts.selectionColor = new Color(1f, 1f, 0.6f, 1f);
		instincts.opacityOfDeselectedItems = 0.4f;
		instinctPanel.SetActive(false);

		AlertViewController alerts = parts.Alerts();

		// the existing species list the instinct composer opens: the world's, its models on a canvas of their own
		var modelsCanvas = new GameObject("ModelsCanvas", typeof(Canvas));
		// The dark background is sized to the screen and centred at (500, 300), the middle of the
		// 1000 x 600 screen.
		parts.Ui("DarkTransparentBackground", modelsCanvas.transform, 500f, 300f, Screen.width, Screen.height, typeof(Image));
		SpeciesListView speciesList = WorldScene.SpeciesListView(parts.prefabs, canvas, modelsCanvas.transform, parts.camera, alerts);

		// the controller
		var controller = new GameObject("AnimalEditorController").AddComponent<AnimalEditorController>();
		// The concrete views are set here, and SetUpController also sets them as the abstract
		// references, so both name the same objects.
		controller.view = view;
		controller.uiView = ui;
		parts.SetUpController(controller, view, ui);
		controller.instinctView = instincts;
		controller.speciesListView = speciesList;
		controller.alertViewController = alerts;
		controller.starterAnimalSizeBounds = new[] { new Vector2(1.5f, 2.5f), new Vector2(2f, 3f), new Vector2(1.5f, 2.5f) };
		controller.startColor = 0.3f;
		controller.senseBodyPartsAreUnlocked = true;

	}

	// A sense matrix: a square whose child 0 marks a range or a point.
	static SenseMatrixUIView SenseMatrix(EditorParts parts, string name, Transform parent) {
		// The marker starts at the square's centre, a 10 x 10 mark inside 100 x 100.
		GameObject matrix = parts.Ui(name + "Matrix", parent, 150f, 200f, 100f, 100f);
		parts.Ui(name + "Marker", matrix.transform, 150f, 200f, 10f, 10f, typeof(Image));
		return matrix.AddComponent<SenseMatrixUIView>();
	}

	// A bar picker: a hoverable bar with an indicator and a boundary box.
	static BarPickerView ColorBar(EditorParts parts, string name, Transform parent, float x, float y) {
		// The 6 x 24 indicator reaches 2 px above and below the 20 px bar. The boundary box
		// matches the bar's 300 x 20.
		GameObject bar = parts.Ui(name, parent, x, y, 300f, 20f, typeof(Image), typeof(HoverToDelegate));
		var picker = bar.AddComponent<BarPickerView>();
		picker.indicator = parts.Ui(name + "Indicator", bar.transform, x, y, 6f, 24f, typeof(Image)).GetComponent<RectTransform>();
		picker.boundaryBox = parts.Ui(name + "Boundaries", bar.transform, x, y, 300f, 20f, typeof(Image)).GetComponent<RectTransform>();
		return picker;
	}
}
