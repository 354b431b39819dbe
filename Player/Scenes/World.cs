// The "World" scene: the world screen's objects and the references the scene sets: the world
// camera (tagged MainCamera, with its highlighting renderer and image effects), the sun, the clouds, the ground
// plane, the pollen, the WorldController with its views and input, the UI canvas with its buttons, panels, drop-down
// menus and alert, a canvas for the species models, an EventSystem, the music Conductor and the sound effects.
// Placeholders stand for the art: blank sprites, plain materials, two-colour gradients, prefabs with the components
// the code reads. The scenario, its terrain and its time line come from the SaveGameController (entering from an
// editor), which calls the WorldController's SetScenario/SetTimeLine and binds its callbacks.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using HighlightingSystem;
using UnityStandardAssets.ImageEffects;

static partial class Scenes {
	/// <summary>
	/// Registered as "World" in RegisterAll. It hands the work to WorldScene.Build, which keeps
	/// helper names such as Button, Label, Sprite and Material out of the Scenes partial class.
	/// </summary>
	static void World() { WorldScene.Build(); }
}

/// <summary>
/// Builds every object of the world screen and hands each one to the WorldController or to the view
/// that reads it. The helpers at the bottom (Prefab, Ui, Button, Label, Sprite, Material, Gradient)
/// make the placeholder objects and assets that the builders wire together.
/// </summary>
static class WorldScene {
	/// <summary>
	/// Order matters here. The prefab holder, camera, sun, weather, ground and pollen come first,
	/// because WorldView takes them as arguments. Next come the two canvases that the UI views
	/// parent themselves to. The controller is filled in while it is inactive and is switched on
	/// last.
	/// </summary>
	public static void Build() {
		// Assets kept outside the scene: an inactive holder; their clones are active.
		var prefabs = new GameObject("WorldPrefabs");
		// Children created under this holder keep activeSelf true but are inactive in the
		// hierarchy. Templates parked here therefore render nothing and run no component code
		// until they are copied.
		prefabs.SetActive(false);

		// The component types passed to the constructor are added at once, so the GetComponent
		// calls below find them. The MainCamera tag is what Camera.main looks up.
		var cameraObject = new GameObject("WorldCamera", typeof(Camera), typeof(HighlightingRenderer), typeof(DepthOfField), typeof(ColorCorrectionCurves));
		cameraObject.tag = "MainCamera";
		// From (0, 100, -100), LookAt(Vector3.zero) aims along (0, -100, 100). That gives the
		// camera a 45 degree downward pitch toward the world origin.
		cameraObject.transform.position = new Vector3(0f, 100f, -100f);
		cameraObject.transform.LookAt(Vector3.zero);
		// Depth of field starts switched off. The ColorCorrectionCurves effect added alongside it
		// stays enabled.
		cameraObject.GetComponent<DepthOfField>().enabled = false;
		// Kept in a local because WorldView and SpeciesListView both receive this same camera.
		Camera worldCamera = cameraObject.GetComponent<Camera>();
		// A bare transform with no components, handed to WorldView as its cameraScout.
		var cameraScout = new GameObject("CameraScout").transform;
		var sun = new GameObject("Sun", typeof(Light));
		// Euler(50, -30, 0) tilts the directional light 50 degrees down and turns it 30 degrees
		// about the vertical axis.
		sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);

		var weather = new GameObject("Weather").AddComponent<WeatherView>();
		// The cloud template lives under the inactive holder, so it never shows in the scene
		// itself.
		weather.cloudPrefab = Prefab(prefabs, "Cloud", typeof(MeshFilter), typeof(MeshRenderer));
		// The field name is used as declared on WeatherView. The two distances set here are 15 and
		// 300.
		weather.minimumDistanceBetweenCloudsOnCloudDiractionAxis = 15f;
		weather.maximumDistanceFromSpawnPoint = 300f;

		var groundPlane = new GameObject("GroundPlane", typeof(MeshFilter), typeof(MeshRenderer));
		// AddComponent returns the ParticleSystem itself, which is what WorldView's
		// pollenParticleSystem takes.
		var pollen = new GameObject("Pollen").AddComponent<ParticleSystem>();

		// The UI canvas, its event system, and the canvas the species list and objectives put their models on.
		var canvas = new GameObject("Canvas", typeof(Canvas));
		// The size comes from Screen.width and Screen.height when the scene is built; a later
		// window resize does not update it. Rect adds a RectTransform only if the canvas lacks
		// one.
		Rect(canvas).sizeDelta = new Vector2(Screen.width, Screen.height);
		Transform ui = canvas.transform;
		// Not stored anywhere. It only has to exist in the scene for the UI's pointer events.
		new GameObject("EventSystem", typeof(EventSystem));
		var modelsCanvas = new GameObject("ModelsCanvas", typeof(Canvas));
		// The species list and objective list draw their models on this second canvas. The dark
		// background is its first child.
		Ui(modelsCanvas.transform, "DarkTransparentBackground", typeof(Image));

		var controllerObject = new GameObject("WorldController");
		// WorldController is added while its GameObject is inactive. Unity then holds back its
		// Awake and OnEnable until the object is activated, so those run with every reference
		// below already set.
		controllerObject.SetActive(false);
		var controller = controllerObject.AddComponent<WorldController>();
		// The input controller sits on the same GameObject. It stays dormant until the final
		// activation too.
		controller.userInputController = controllerObject.AddComponent<UserInputController>();
		controller.numberOfDaysToJumpAhead = 100;
		// Each builder makes its own GameObject and returns the component. Only the sun's Light
		// component is passed on, not the sun object.
		controller.view = WorldView(prefabs, worldCamera, cameraScout, sun.GetComponent<Light>(), weather, groundPlane, pollen);
		controller.uiView = WorldUIView(prefabs, canvas);
		// Built before the species list because SpeciesListView receives this controller as an
		// argument.
		controller.alertViewController = AlertViewController(ui);
		// The list and the controller share the same AlertViewController instance.
		controller.speciesListView = SpeciesListView(prefabs, ui, modelsCanvas.transform, worldCamera, controller.alertViewController);
		controller.demographicsGraphView = DemographicsGraphView(prefabs, ui, modelsCanvas.transform);
		controller.objectiveListView = ObjectiveListView(prefabs, ui, modelsCanvas.transform);
		controller.successView = SuccessView(ui);
		// The option strings become the drop-down's labels, and their count sets how many icon
		// sprites DropDownView creates. The soil menu's five options, for example, give
		// SoilInfoDropDownOption0 to SoilInfoDropDownOption4.
		controller.createPlantDropDownView = DropDownView(ui, "CreatePlantDropDown", "New plant", "Existing species");
		controller.createAnimalDropDownView = DropDownView(ui, "CreateAnimalDropDown", "New animal", "Existing species");
		controller.soilInfoDropDownView = DropDownView(ui, "SoilInfoDropDown", "Shallow ground water", "Deep ground water", "Softness", "Temperature", "Wind strength");
		controller.worldViewDropDownView = DropDownView(ui, "WorldViewDropDown", "Species", "Health");
		controller.cellMeetsRequirementsPanelView = CellMeetsRequirementsPanelView(prefabs, ui);
		controller.environmentDetailPanelView = EnvironmentDetailPanelView(prefabs, ui);
		controller.speciesLegendPanelView = SpeciesLegendView(ui);
		controller.escMenuView = EscMenuView(ui);
		// The music Conductor gets its own GameObject, built by the Conductor helper.
		controller.musicConductor = Conductor();
		// Placeholder clips with names only; no audio data is loaded.
		controller.mileStoneCompletedSound = new AudioClip { name = "MileStoneCompleted" };
		controller.scenarioVictorySound = new AudioClip { name = "ScenarioVictory" };
		controller.soundEffectController = SoundEffectController();
		// Activating the controller starts its Awake and OnEnable, now with every field above
		// filled in.
		controllerObject.SetActive(true);
	}

	/// <summary>
	/// Creates the WorldView and sets its inspector fields. Scene objects come from Build; colours,
	/// gradients, materials, sprites and templates are made here. All prefabs go under the inactive
	/// holder.
	/// </summary>
	static WorldView WorldView(GameObject prefabs, Camera worldCamera, Transform cameraScout, Light sun, WeatherView weather, GameObject groundPlane, ParticleSystem pollen) {
		var view = new GameObject("WorldView").AddComponent<WorldView>();
		view.worldCamera = worldCamera;
		view.cameraScout = cameraScout;
		view.sunLight = sun;
		view.weatherView = weather;
		view.groundPlane = groundPlane;
		view.pollenParticleSystem = pollen;
		// The zoom limits are distances of 10 and 150, with a zoom speed of 10.
		view.zoomSpeed = 10;
		view.minimumZoomDistance = 10;
		view.maximumZoomDistance = 150;
		view.horizontalRotationSpeed = 100;
		view.verticalRotationSpeed = 50;
		// Three cell sizes, all 3.
		view.cellSizesPerArea = new float[] { 3f, 3f, 3f };
		// Wind animation speeds and rising icon speeds each have four entries, counted from 0.
		view.windAnimationSpeeds = new float[] { 0f, 1f, 2f, 3f };
		view.risingIconSpeeds = new float[] { 0f, 2f, 4f, 8f };
		view.stylisticFogBandColors = new Color[] { new Color(0.6f, 0.7f, 0.6f), new Color(0.7f, 0.8f, 0.7f), new Color(0.8f, 0.85f, 0.8f) };
		view.droughtHighLightColor = new Color(0.9f, 0.7f, 0.2f);
		view.burningHighLightColor = new Color(1f, 0.3f, 0.1f);
		view.freezingHighLightColor = new Color(0.5f, 0.8f, 1f);
		view.windDamageHighLightColor = new Color(0.8f, 0.8f, 0.8f);
		view.dangerColor = new Color(0.9f, 0.2f, 0.2f);
		// Eight species colours: the six named Unity colours, then orange (1, 0.5, 0) and violet
		// (0.5, 0, 1).
		view.speciesColors = new Color[] { Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.magenta, new Color(1f, 0.5f, 0f), new Color(0.5f, 0f, 1f) };
		// Each material is a new Standard-shader material that only carries the given name.
		view.waterMaterial = Material("Water");
		view.brownRockMaterial = Material("BrownRock");
		view.greyRockMaterial = Material("GreyRock");
		view.groundLocationMarkerMaterialOkay = Material("MarkerOkay");
		view.groundLocationMarkerMaterialNotOkay = Material("MarkerNotOkay");
		// Every gradient has two keys, fully opaque at both ends. At time 0.5, healthGradient
		// blends linearly to (0.5, 0.5, 0.2).
		view.softnessGradient = Gradient(new Color(0.55f, 0.4f, 0.25f), new Color(0.9f, 0.8f, 0.6f));
		view.shallowGroundWaterGradient = Gradient(new Color(0.9f, 0.9f, 0.8f), new Color(0.2f, 0.4f, 0.9f));
		view.deepGroundWaterGradient = Gradient(new Color(0.9f, 0.9f, 0.8f), new Color(0.1f, 0.2f, 0.6f));
		view.temperatureGradient = Gradient(new Color(0.3f, 0.5f, 1f), new Color(1f, 0.3f, 0.2f));
		view.windStrengthGradient = Gradient(new Color(0.9f, 0.9f, 0.9f), new Color(0.4f, 0.4f, 0.5f));
		view.healthGradient = Gradient(new Color(0.8f, 0.2f, 0.2f), new Color(0.2f, 0.8f, 0.2f));
		view.skyColorsHigh = Gradient(new Color(0.4f, 0.6f, 0.9f), new Color(0.05f, 0.05f, 0.2f));
		view.skyColorsMedium = Gradient(new Color(0.6f, 0.75f, 0.95f), new Color(0.1f, 0.1f, 0.3f));
		view.skyColorsLow = Gradient(new Color(0.85f, 0.9f, 1f), new Color(0.2f, 0.15f, 0.3f));
		view.sunColors = Gradient(new Color(1f, 0.95f, 0.85f), new Color(0.3f, 0.3f, 0.5f));
		// Color does not clamp on construction, so the negative components of the end key are kept
		// as written.
		view.colorGradingColors = Gradient(new Color(0f, 0f, 0f), new Color(-0.1f, -0.1f, 0.1f));
		// An empty profile that only carries a name.
		view.profile = new PostProcessingProfile { name = "WorldProfile" };
		view.deadIcon = Sprite("DeadIcon");
		view.frozenIcon = Sprite("FrozenIcon");
		view.burnedIcon = Sprite("BurnedIcon");
		view.windIcon = Sprite("WindIcon");
		view.droughtIcon = Sprite("DroughtIcon");
		view.cryIcon = Sprite("CryIcon");
		// These templates sit under the inactive holder with just the components named here.
		view.groundLocationMarkingPrefab = Prefab(prefabs, "GroundLocationMarking", typeof(MeshFilter), typeof(MeshRenderer));
		view.debugBall = Prefab(prefabs, "DebugBall", typeof(MeshFilter), typeof(MeshRenderer));
		view.firePrefab = Prefab(prefabs, "Fire", typeof(ParticleSystem));
		view.smokePrefab = Prefab(prefabs, "Smoke", typeof(ParticleSystem));
		view.smokeCloudPrefab = Prefab(prefabs, "SmokeCloud", typeof(ParticleSystem));
		// The dust template carries both a ParticleSystem and the DustEffectView.
		GameObject dust = Prefab(prefabs, "DustEffect", typeof(ParticleSystem), typeof(DustEffectView));
		ParticleSystem dustParticles = dust.GetComponent<ParticleSystem>();
		// With looping off and both duration and start lifetime set to 1, each copy plays a single
		// cycle of about one second.
		dustParticles.loop = false;
		dustParticles.duration = 1f;
		dustParticles.startLifetime = 1f;
		view.dustEffectWhenLandingPrefab = dust;
		// Resources.Load returns null when no RuntimeAnimatorController exists at that path under
		// a Resources folder.
		view.animalAnimatorController = Resources.Load<RuntimeAnimatorController>("AnimalAnimatorController");
		return view;
	}

	/// <summary>
	/// Builds the world HUD under the main canvas. Panels that should start hidden are switched off
	/// once their children are in place. The finished buttons are grouped at the end into the
	/// arrays the view iterates over.
	/// </summary>
	static WorldUIView WorldUIView(GameObject prefabs, GameObject canvas) {
		Transform ui = canvas.transform;
		var view = new GameObject("WorldUIView").AddComponent<WorldUIView>();
		view.canvas = canvas;

		view.timePanel = Ui(ui, "TimePanel", typeof(Image));
		// Buttons TimeSpeedButton0 to TimeSpeedButton2 are written into the timeSpeedButtons
		// array. This line does not allocate that array.
		for (int i = 0; i < 3; i++) view.timeSpeedButtons[i] = Button(view.timePanel.transform, "TimeSpeedButton" + i);
		// Sprites gives TimeSpeed0 to TimeSpeed3 and TimeSpeedSelected0 to TimeSpeedSelected3.
		view.timeSpeedButtonImages = Sprites("TimeSpeed", 4);
		view.selectedTimeSpeedButtonImages = Sprites("TimeSpeedSelected", 4);
		view.timeJumpButton = Button(view.timePanel.transform, "TimeJumpButton");
		view.milleniaIndicator = Label(view.timePanel.transform, "MilleniaIndicator", "0 millenia");
		view.yearsIndicator = Label(view.timePanel.transform, "YearsIndicator", "0 years");
		view.randomMutationsButton = Button(ui, "RandomMutationsButton");
		view.randomMutationsButtonSprite = Sprite("RandomMutations");
		view.selectedRandomMutationsButtonSprite = Sprite("RandomMutationsSelected");
		view.objectiveButton = Button(ui, "ObjectiveButton");
		view.createPlantButton = Button(ui, "CreatePlantButton");
		view.createAnimalButton = Button(ui, "CreateAnimalButton");
		view.worldViewModusButton = Button(ui, "WorldViewModusButton");
		view.cellInfoButton = Button(ui, "CellInfoButton");
		view.speciesListViewButton = Button(ui, "SpeciesListViewButton");
		view.closeCross = Button(ui, "DetailCloseCross");
		view.timeJumpWaitingView = Ui(ui, "TimeJumpWaitingView", typeof(Image));
		// The text is empty at build time and the waiting view starts hidden.
		view.timeJumpWittyText = Label(view.timeJumpWaitingView.transform, "TimeJumpWittyText", "");
		view.timeJumpWaitingView.SetActive(false);

		view.statPanel = Ui(ui, "StatPanel", typeof(Image));
		Transform stats = view.statPanel.transform;
		view.speciesLabel = Label(stats, "SpeciesLabel", "");
		view.ageLabel = Label(stats, "AgeLabel", "");
		// Both stat labels go into the dark-text group. The light-text group is an empty array
		// rather than null, so loops over it do nothing.
		view.darkDetailViewTextLabels = new[] { view.speciesLabel, view.ageLabel };
		view.lightDetailViewTextLabels = new Text[0];
		view.speciesNameIntroductionDuringPlacement = Label(ui, "SpeciesNameIntroduction", "");
		view.mutateFruitButton = Button(stats, "MutateFruitButton");
		view.mutateFruitText = Label(stats, "MutateFruitText", "Mutate");
		view.noMutationText = Label(stats, "NoMutationText", "");
		// Ui is called with no component types, so the holder has only a RectTransform before the
		// view is added.
		view.energyCreatedVisualization = Ui(stats, "EnergyCreated").AddComponent<EnergyVisualizationView>();
		view.energyUsedVisualization = Ui(stats, "EnergyUsed").AddComponent<EnergyVisualizationView>();
		view.expectedNumberOfFruitsVisualization = Ui(stats, "ExpectedNumberOfFruits").AddComponent<AmountVisualizationView>();
		view.availableGroundWaterVisualization = Ui(stats, "AvailableGroundWater").AddComponent<AmountVisualizationView>();
		view.groundWaterExtractionCapacityVisualization = Ui(stats, "GroundWaterExtractionCapacity").AddComponent<AmountVisualizationView>();
		// The five visualization GameObjects collected in one array, in the order they were
		// created.
		view.visualizations = new[] { view.energyCreatedVisualization.gameObject, view.energyUsedVisualization.gameObject,
			view.expectedNumberOfFruitsVisualization.gameObject, view.availableGroundWaterVisualization.gameObject, view.groundWaterExtractionCapacityVisualization.gameObject };
		view.doneButton = Button(ui, "DoneButton", "Done");
		view.redesignButton = Button(ui, "RedesignButton", "Redesign");
		// Done and Redesign both start hidden.
		view.doneButton.gameObject.SetActive(false);
		view.redesignButton.gameObject.SetActive(false);

		// Sized sets the template's RectTransform sizeDelta and returns the same GameObject, so
		// the call can be chained.
		view.detailExplanationCirclePrefab = Sized(Prefab(prefabs, "DetailCircle", typeof(Image)), 20f, 20f);
		view.detailExplanationDiagonalLinePrefab = Sized(Prefab(prefabs, "DetailDiagonalLine", typeof(Image)), 12f, 12f);
		view.visualizationBackgroundPrefab = Sized(Prefab(prefabs, "DetailBackground", typeof(Image)), 130f, 30f);
		view.longVisualizationBackgroundPrefab = Sized(Prefab(prefabs, "DetailLongBackground", typeof(Image)), 130f, 60f);
		view.halveEnergyDotPrefab = Sized(Prefab(prefabs, "HalveEnergyDot", typeof(Image)), 10f, 10f);
		// A dot for one unit and one for five.
		view.orderedEmptyEnergyDotPrefabs = new[] { Sized(Prefab(prefabs, "EmptyEnergyDot", typeof(Image)), 10f, 10f), Sized(Prefab(prefabs, "EmptyFiveEnergyDot", typeof(Image)), 14f, 14f) };
		// Index 0 is the single-unit dot at 10 by 10, and index 1 the five-unit dot at 14 by 14,
		// matching the empty dots above.
		view.orderedEnergyDotPrefabs = new[] { Sized(Prefab(prefabs, "EnergyDot", typeof(Image)), 10f, 10f), Sized(Prefab(prefabs, "FiveEnergyDot", typeof(Image)), 14f, 14f) };
		view.sunLightPrefab = Sized(Prefab(prefabs, "SunLightIcon", typeof(Image)), 10f, 10f);
		// Both energy views receive the very same template objects and arrays that WorldUIView
		// holds, not separate copies.
		foreach (EnergyVisualizationView energy in new[] { view.energyCreatedVisualization, view.energyUsedVisualization }) {
			energy.halveEnergyDotPrefab = view.halveEnergyDotPrefab;
			energy.orderedEmptyEnergyDotPrefabs = view.orderedEmptyEnergyDotPrefabs;
			energy.orderedEnergyDotPrefabs = view.orderedEnergyDotPrefabs;
		}
		// The three amount views already exist, so Visualization reuses them. Each one gets an
		// icon template named after its holder, for example ExpectedNumberOfFruitsIcon.
		foreach (AmountVisualizationView amount in new[] { view.expectedNumberOfFruitsVisualization, view.availableGroundWaterVisualization, view.groundWaterExtractionCapacityVisualization })
			Visualization(prefabs, amount.gameObject);
		// Stored as its Image component, not as the GameObject.
		view.objectiveCompletedPrefab = Prefab(prefabs, "ObjectiveCompleted", typeof(Image)).GetComponent<Image>();
		view.truePrefab = Prefab(prefabs, "True", typeof(Image));
		view.falsePrefab = Prefab(prefabs, "False", typeof(Image));
		view.healthBarForeGroundColor = new Color(0.4f, 0.8f, 0.3f);
		view.ageBarForeGroundColor = new Color(0.9f, 0.8f, 0.4f);
		// The four health bar pieces are all 9 by 15.
		view.healthBarLeftBackGroundPrefab = Sized(Prefab(prefabs, "HealthBarLeftBackGround", typeof(Image)), 9f, 15f);
		view.healthBarRightBackGroundPrefab = Sized(Prefab(prefabs, "HealthBarRightBackGround", typeof(Image)), 9f, 15f);
		view.healthBarLeftForeGroundPrefab = Sized(Prefab(prefabs, "HealthBarLeftForeGround", typeof(Image)), 9f, 15f);
		view.healthBarRightForeGroundPrefab = Sized(Prefab(prefabs, "HealthBarRightForeGround", typeof(Image)), 9f, 15f);
		view.smallAttentionGetterPrefab = Prefab(prefabs, "SmallAttentionGetter", typeof(Image)).GetComponent<Image>();
		view.largeAttentionGetterPrefab = Prefab(prefabs, "LargeAttentionGetter", typeof(Image)).GetComponent<Image>();

		view.blackBackground = Ui(ui, "BlackBackground", typeof(Image)).GetComponent<Image>();
		// Black with alpha 0, so the background starts fully transparent.
		view.blackBackground.color = new Color(0f, 0f, 0f, 0f);
		view.legend = Ui(ui, "Legend", typeof(Image)).GetComponent<Image>();
		view.leftLegendLabel = Label(view.legend.transform, "LeftLegendLabel", "");
		view.rightLegendLabel = Label(view.legend.transform, "RightLegendLabel", "");
		view.legend.gameObject.SetActive(false);
		// An empty RectTransform under the canvas, stored as a Transform.
		view.cameraPresetPlaceHolder = Ui(ui, "CameraPresetPlaceHolder").transform;
		view.objectivePanel = Ui(ui, "ObjectivePanel", typeof(Image)).GetComponent<Image>();
		// The objective text label is created under the panel but not kept in a field.
		Label(view.objectivePanel.transform, "ObjectiveText", "");
		view.sandBoxPanel = Ui(ui, "SandBoxPanel", typeof(Image)).GetComponent<Image>();
		view.sandBoxPanel.gameObject.SetActive(false);
		// A template notification made of an Image, a NotificationText child and a
		// NotificationButton child. It is hidden and stored as its RectTransform.
		GameObject notification = Ui(ui, "NotificationTemplate", typeof(Image));
		Label(notification.transform, "NotificationText", "");
		Button(notification.transform, "NotificationButton");
		notification.SetActive(false);
		view.notificationTemplate = Rect(notification);

		// noDetailButtons holds seven buttons, including the random mutations button.
		// topRowButtons holds the same first six without it.
		view.noDetailButtons = new[] { view.objectiveButton, view.createPlantButton, view.createAnimalButton, view.worldViewModusButton,
			view.cellInfoButton, view.speciesListViewButton, view.randomMutationsButton };
		view.topRowButtons = new[] { view.objectiveButton, view.createPlantButton, view.createAnimalButton, view.worldViewModusButton,
			view.cellInfoButton, view.speciesListViewButton };
		return view;
	}

	/// <summary>
	/// Builds the alert panel under the main canvas, with three variants of the Okay button and an
	/// extra section. The panel is stored as the collection object and starts hidden.
	/// </summary>
	static AlertViewController AlertViewController(Transform ui) {
		var alerts = new GameObject("AlertViewController").AddComponent<AlertViewController>();
		// The Canvas read here is the main UI canvas whose transform is passed in.
		alerts.canvas = ui.GetComponent<Canvas>();
		GameObject panel = Ui(ui, "AlertPanel", typeof(Image));
		Transform p = panel.transform;
		alerts.collectionObject = panel;
		alerts.title = Label(p, "Title", "");
		alerts.body = Label(p, "Body", "");
		alerts.topBar = Ui(p, "TopBar", typeof(Image)).GetComponent<Image>();
		alerts.topBarIcon = Ui(p, "TopBarIcon", typeof(Image)).GetComponent<Image>();
		// Three Okay buttons with the same label but separate objects, named for the default
		// layout, the layout with Cancel, and the layout with the extra section.
		alerts.okayButtonDefault = Button(p, "OkayButton", "Okay");
		alerts.okayButtonCancelPresent = Button(p, "OkayButtonCancelPresent", "Okay");
		alerts.okayButtonExtraSection = Button(p, "OkayButtonExtraSection", "Okay");
		alerts.cancelButton = Button(p, "CancelButton", "Cancel");
		alerts.shapeIconArea = Rect(Ui(p, "ShapeIconArea"));
		alerts.extraSection = Ui(p, "ExtraSection", typeof(Image)).GetComponent<Image>();
		// The extra section has two title labels and two body labels, indexed 0 and 1.
		alerts.extraSectionTitles = new[] { Label(alerts.extraSection.transform, "ExtraTitle0", ""), Label(alerts.extraSection.transform, "ExtraTitle1", "") };
		alerts.extraSectionBodies = new[] { Label(alerts.extraSection.transform, "ExtraBody0", ""), Label(alerts.extraSection.transform, "ExtraBody1", "") };
		alerts.extraSectionShapeIconArea = Rect(Ui(alerts.extraSection.transform, "ExtraSectionShapeIconArea"));
		alerts.newMileStoneAlertIcon = Sprite("NewMilestoneIcon");
		alerts.completedMilestoneAlertIcon = Sprite("CompletedMilestoneIcon");
		alerts.exterminateSpeciesAlertIcon = Sprite("ExterminateIcon");
		alerts.unlockedShapeNamesAlertIcon = Sprite("UnlockedShapesIcon");
		alerts.newMilestoneOkayButtonText = "Okay";
		alerts.completedMilestoneOkayButtonText = "Okay";
		// New and completed milestone alerts use the same green. Unlocked shapes use a blue.
		alerts.newMileStoneAlertColor = new Color(0.47f, 0.73f, 0.42f);
		alerts.completedMilestoneAlertColor = new Color(0.47f, 0.73f, 0.42f);
		alerts.unlockedShapeNamesAlertColor = new Color(0.42f, 0.6f, 0.73f);
		panel.SetActive(false);
		return alerts;
	}

	// The species list; the animal editor's is the same.
	public static SpeciesListView SpeciesListView(GameObject prefabs, Transform ui, Transform modelsCanvas, Camera worldCamera, AlertViewController alerts) {
		// The only public builder in this class, so code outside WorldScene can call it.
		var view = new GameObject("SpeciesListView").AddComponent<SpeciesListView>();
		view.regularCanvas = ui;
		view.organismModelsCanvas = modelsCanvas;
		view.worldCamera = worldCamera;
		view.alertViewController = alerts;
		view.speciesListViewCollectionObject = Ui(ui, "SpeciesList", typeof(Image));
		Transform list = view.speciesListViewCollectionObject.transform;
		// A plain root GameObject outside both canvases.
		view.speciesExamplesParent = new GameObject("SpeciesExamples");
		// The page indicator is an AmountVisualizationView on an empty UI object. It has a
		// page-dot template and a separate current-page-dot template, both 10 by 10.
		view.pageIndicator = Ui(list, "PageIndicator").AddComponent<AmountVisualizationView>();
		view.pageIndicator.prefab = Sized(Prefab(prefabs, "PageDot", typeof(Image)), 10f, 10f);
		view.pageIndicator.highlightedPrefab = Sized(Prefab(prefabs, "CurrentPageDot", typeof(Image)), 10f, 10f);
		// The start position and the cell width and height are stored as given here.
		view.speciesExampleModelStartPosition = new Vector3(0.25f, 0.3f, 0f);
		view.tableCellWidth = 0.25f;
		view.tableCellHeight = 0.4f;
		// White at alpha 0.4.
		view.speciesNotClickableColor = new Color(1f, 1f, 1f, 0.4f);
		view.closeCross = Button(list, "SpeciesListCloseCross");
		view.leftArrowButton = Button(list, "LeftArrow");
		view.rightArrowButton = Button(list, "RightArrow");
		view.notAvailableIconPrefab = Prefab(prefabs, "NotAvailableIcon", typeof(Image)).GetComponent<Image>();
		view.exterminateIconPrefab = Prefab(prefabs, "ExterminateIcon", typeof(Image)).GetComponent<Image>();
		// The option buttons under a hovered species: copy, redesign, exterminate, graph.
		view.orderedSpeciesOptionButtonPrefabs = new[] { Button(prefabs.transform, "CopyButton"), Button(prefabs.transform, "SpeciesRedesignButton"),
			Button(prefabs.transform, "ExterminateButton"), Button(prefabs.transform, "GraphButton") };
		view.transparantBackGroundMaterial = Material("TransparantBackGround");
		// The list starts hidden; the buttons and labels under it are hidden with it.
		view.speciesListViewCollectionObject.SetActive(false);
		return view;
	}

	/// <summary>
	/// Builds the demographics graph panel with its labels, its two templates, its line material
	/// and its three buttons, then hides it.
	/// </summary>
	static DemographicsGraphView DemographicsGraphView(GameObject prefabs, Transform ui, Transform modelsCanvas) {
		var view = new GameObject("DemographicsGraphView").AddComponent<DemographicsGraphView>();
		view.modelsCanvas = modelsCanvas;
		view.demographicsGraphViewCollectionObject = Ui(ui, "DemographicsGraph", typeof(Image));
		Transform graph = view.demographicsGraphViewCollectionObject.transform;
		// The two age labels are stored as GameObjects. The species name label is stored as its
		// Text.
		view.todayLabel = Label(graph, "TodayLabel", "Today").gameObject;
		view.yearsAgoLabel = Label(graph, "YearsAgoLabel", "").gameObject;
		view.speciesNameLabel = Label(graph, "SpeciesNameLabel", "");
		view.dataPointPrefab = Sized(Prefab(prefabs, "DataPoint", typeof(Image)), 10f, 10f);
		// The balloon arrow template is 14.4 by 14.4, while the data point is 10 by 10.
		view.balloonArrowPrefab = Sized(Prefab(prefabs, "BalloonArrow", typeof(Image)), 14.4f, 14.4f);
		view.lineMaterial = Material("GraphLine");
		view.crossCloseButton = Button(graph, "GraphCloseCross");
		view.scopeSmallerButton = Button(graph, "ScopeSmaller");
		view.scopeLargerButton = Button(graph, "ScopeLarger");
		view.demographicsGraphViewCollectionObject.SetActive(false);
		return view;
	}

	/// <summary>
	/// Builds the objective list panel with its scroll content, slider, buttons, labels, icon
	/// templates and material, then hides it.
	/// </summary>
	static ObjectiveListView ObjectiveListView(GameObject prefabs, Transform ui, Transform modelsCanvas) {
		var view = new GameObject("ObjectiveListView").AddComponent<ObjectiveListView>();
		view.modelsCanvas = modelsCanvas;
		view.objectiveListViewCollectionObject = Ui(ui, "ObjectiveList", typeof(Image));
		Transform list = view.objectiveListViewCollectionObject.transform;
		view.scrollViewContent = Ui(list, "ScrollViewContent").transform;
		// The Slider is added to an otherwise empty UI object.
		view.slider = Ui(list, "Slider").AddComponent<Slider>();
		view.closeCross = Button(list, "ObjectiveListCloseCross");
		view.milestonesButton = Button(list, "MilestonesButton");
		view.mainObjectiveButton = Button(list, "MainObjectiveButton");
		// HoverToDelegate is added to the Text objects themselves, so each label gets the same
		// hover component the buttons carry.
		view.milestonesLabel = Label(list, "MilestonesLabel", "Milestones").gameObject.AddComponent<HoverToDelegate>();
		view.mainObjectiveLabel = Label(list, "MainObjectiveLabel", "Main objective").gameObject.AddComponent<HoverToDelegate>();
		view.labelUnderline = Ui(list, "LabelUnderline", typeof(Image));
		// The three objective icon templates are each 25 by 25.
		view.objectivePassedPrefab = Sized(Prefab(prefabs, "ObjectivePassedIcon", typeof(Image)), 25f, 25f);
		view.objectiveNotYetPassedPrefab = Sized(Prefab(prefabs, "ObjectiveNotYetPassedIcon", typeof(Image)), 25f, 25f);
		view.deadlineIconPrefab = Sized(Prefab(prefabs, "DeadlineIcon", typeof(Image)), 25f, 25f);
		view.transparantBackGroundMaterial = Material("TransparantBackGround");
		view.objectiveListViewCollectionObject.SetActive(false);
		return view;
	}

	/// <summary>
	/// Builds the success panel with a title, a description and three buttons, then hides it.
	/// </summary>
	static SuccessView SuccessView(Transform ui) {
		var view = new GameObject("SuccessView").AddComponent<SuccessView>();
		view.collectionObject = Ui(ui, "Success", typeof(Image));
		Transform s = view.collectionObject.transform;
		view.title = Label(s, "Title", "");
		view.description = Label(s, "Description", "");
		// Each button holds its label (child 0) and its icon (child 1), which WorldController's hover effects read.
		view.backToGameButton = Button(s, "BackToGameButton");
		view.backToGameLabel = Label(view.backToGameButton.transform, "BackToGameLabel", "Back to game");
		view.backToGameIcon = Ui(view.backToGameButton.transform, "BackToGameIcon", typeof(Image)).GetComponent<Image>();
		view.menuButton = Button(s, "SuccessMenuButton");
		view.menuLabel = Label(view.menuButton.transform, "MenuLabel", "Menu");
		view.menuIcon = Ui(view.menuButton.transform, "MenuIcon", typeof(Image)).GetComponent<Image>();
		view.newScenarioButton = Button(s, "NewScenarioButton");
		view.newScenarioLabel = Label(view.newScenarioButton.transform, "NewScenarioLabel", "");
		view.newScenarioIcon = Ui(view.newScenarioButton.transform, "NewScenarioIcon", typeof(Image)).GetComponent<Image>();
		// Two sprites the view can show on the new-scenario icon, named for next and retry.
		view.nextScenarioIcon = Sprite("NextScenario");
		view.retryScenarioIcon = Sprite("RetryScenario");
		view.collectionObject.SetActive(false);
		return view;
	}

	// A drop-down menu: two item templates (an Image and a HoverToDelegate added at Start, with a "Text" and an
	// "Icon" child) that the view names its items after and copies for the other options.
	static DropDownView DropDownView(Transform ui, string name, params string[] options) {
		// The view sits on its own GameObject named after the menu, such as
		// CreatePlantDropDownView. The menu panel itself takes the bare name.
		var view = new GameObject(name + "View").AddComponent<DropDownView>();
		view.collectionObject = Ui(ui, name, typeof(Image));
		Transform menu = view.collectionObject.transform;
		// The second template sits 30 units below the first.
		view.firstItemTemplate = Item(menu, 0f);
		view.secondItemTemplate = Item(menu, -30f);
		// Find depends on the child names that Item gives. If a child is renamed, Find returns
		// null and the GetComponent call throws.
		view.firstItemTextTemplate = view.firstItemTemplate.transform.Find("Text").GetComponent<Text>();
		view.firstItemIconTemplate = view.firstItemTemplate.transform.Find("Icon").GetComponent<Image>();
		view.optionLabels = options;
		// One sprite per option. The world view menu's two options give WorldViewDropDownOption0
		// and WorldViewDropDownOption1.
		view.optionIcons = Sprites(name + "Option", options.Length);
		view.hoveredItemColor = new Color(1f, 1f, 1f, 0.3f);
		view.selectedItemColor = new Color(1f, 1f, 1f, 0.6f);
		// Marked items and marked text are both black.
		view.markedTextColor = Color.black;
		view.markedItemColor = Color.black;
		view.collectionObject.SetActive(false);
		return view;
	}

	/// <summary>
	/// Both templates are named "Item". Each has an Image, a "Text" child and an "Icon" child, the
	/// names DropDownView looks up.
	/// </summary>
	static GameObject Item(Transform menu, float y) {
		GameObject item = Ui(menu, "Item", typeof(Image));
		Rect(item).anchoredPosition = new Vector2(0f, y);
		Label(item.transform, "Text", "");
		Ui(item.transform, "Icon", typeof(Image));
		return item;
	}

	/// <summary>
	/// Builds the requirements panel. Temperature is a plain Text, while wind, ground water and
	/// softness are amount views with icon templates. It also adds okay/not-okay sprites and icons,
	/// then hides the panel.
	/// </summary>
	static CellMeetsRequirementsPanelView CellMeetsRequirementsPanelView(GameObject prefabs, Transform ui) {
		var view = new GameObject("CellMeetsRequirementsPanelView").AddComponent<CellMeetsRequirementsPanelView>();
		view.collectionObject = Ui(ui, "CellMeetsRequirementsPanel", typeof(Image));
		Transform p = view.collectionObject.transform;
		view.temperatureVisualization = Label(p, "Temperature", "");
		// Visualization adds the AmountVisualizationView to the new holder and returns the holder,
		// so GetComponent fetches that component.
		view.windVisualization = Visualization(prefabs, Ui(p, "Wind")).GetComponent<AmountVisualizationView>();
		view.groundWaterVisualization = Visualization(prefabs, Ui(p, "GroundWater")).GetComponent<AmountVisualizationView>();
		view.softnessVisualization = Visualization(prefabs, Ui(p, "Softness")).GetComponent<AmountVisualizationView>();
		view.okaySprite = Sprite("Okay");
		view.notOkaySprite = Sprite("NotOkay");
		view.temperatureOkayIcon = Ui(p, "TemperatureOkay", typeof(Image)).GetComponent<Image>();
		view.windOkayIcon = Ui(p, "WindOkay", typeof(Image)).GetComponent<Image>();
		view.softnessOkayIcon = Ui(p, "SoftnessOkay", typeof(Image)).GetComponent<Image>();
		view.groundWaterOkayIcon = Ui(p, "GroundWaterOkay", typeof(Image)).GetComponent<Image>();
		view.survivalText = Label(p, "SurvivalText", "");
		// The same green as the alert colours, against a muted red.
		view.willSurviveHereColor = new Color(0.47f, 0.73f, 0.42f);
		view.willNotSurviveHereColor = new Color(0.73f, 0.42f, 0.42f);
		view.collectionObject.SetActive(false);
		return view;
	}

	/// <summary>
	/// Builds the same kind of panel as above, with deep and shallow ground water as separate
	/// amount views and no okay icons.
	/// </summary>
	static EnvironmentDetailPanelView EnvironmentDetailPanelView(GameObject prefabs, Transform ui) {
		var view = new GameObject("EnvironmentDetailPanelView").AddComponent<EnvironmentDetailPanelView>();
		view.collectionObject = Ui(ui, "EnvironmentDetailPanel", typeof(Image));
		Transform p = view.collectionObject.transform;
		view.temperatureVisualization = Label(p, "Temperature", "");
		view.windVisualization = Visualization(prefabs, Ui(p, "Wind")).GetComponent<AmountVisualizationView>();
		view.deepGroundWaterVisualization = Visualization(prefabs, Ui(p, "DeepGroundWater")).GetComponent<AmountVisualizationView>();
		view.shallowGroundWaterVisualization = Visualization(prefabs, Ui(p, "ShallowGroundWater")).GetComponent<AmountVisualizationView>();
		view.softnessVisualization = Visualization(prefabs, Ui(p, "Softness")).GetComponent<AmountVisualizationView>();
		view.collectionObject.SetActive(false);
		return view;
	}

	static SpeciesLegendView SpeciesLegendView(Transform ui) {
		var view = new GameObject("SpeciesLegendView").AddComponent<SpeciesLegendView>();
		view.collectionObject = Ui(ui, "SpeciesLegend", typeof(Image));
		// Both arrays hold six entries. The loop fills them with SpeciesName0 to SpeciesName5 and
		// SpeciesIcon0 to SpeciesIcon5.
		view.texts = new Text[6];
		view.icons = new Image[6];
		for (int i = 0; i < 6; i++) {
			view.texts[i] = Label(view.collectionObject.transform, "SpeciesName" + i, "");
			view.icons[i] = Ui(view.collectionObject.transform, "SpeciesIcon" + i, typeof(Image)).GetComponent<Image>();
		}
		view.collectionObject.SetActive(false);
		return view;
	}

	// The Esc menu: buttons 0, 1, 2 are save, menu and quit.
	static EscMenuView EscMenuView(Transform ui) {
		var view = new GameObject("EscMenuView").AddComponent<EscMenuView>();
		view.collectionObject = Ui(ui, "EscMenu", typeof(Image));
		Transform menu = view.collectionObject.transform;
		view.buttons = new[] { Button(menu, "SaveButton", "Save"), Button(menu, "MenuButton", "Menu"), Button(menu, "QuitButton", "Quit") };
		// A save feedback text and a check image, tinted with the same green.
		view.saveText = Label(menu, "SaveText", "");
		view.saveCheck = Ui(menu, "SaveCheck", typeof(Image)).GetComponent<Image>();
		view.saveFeedBackTextColor = new Color(0.47f, 0.73f, 0.42f);
		view.collectionObject.SetActive(false);
		return view;
	}

	/// <summary>
	/// The mixer, its two groups and its two snapshots are placeholders that all point at the one
	/// mixer. The Conductor is marked active.
	/// </summary>
	static Conductor Conductor() {
		var conductor = new GameObject("Conductor").AddComponent<Conductor>();
		// The string passed to the constructor is kept apart from the object's name, which is set
		// to MusicMixer.
		conductor.mixer = new AudioMixer("epicnessVolume") { name = "MusicMixer" };
		conductor.baseUpMixerGroup = new AudioMixerGroup { name = "BaseUp", audioMixer = conductor.mixer };
		conductor.epicMixerGroup = new AudioMixerGroup { name = "Epic", audioMixer = conductor.mixer };
		conductor.normalSnapshot = new AudioMixerSnapshot { name = "Normal", audioMixer = conductor.mixer };
		conductor.bassUpSnapshot = new AudioMixerSnapshot { name = "BassUp", audioMixer = conductor.mixer };
		// The track directory path, with a trailing slash.
		conductor.pathToTrackDir = "Music/World/";
		// The fade between snapshots is set to 1.
		conductor.fadeDurationBetweenMixerSnapshots = 1;
		conductor.active = true;
		conductor.attentionGetterAudio = new AudioClip { name = "AttentionGetter" };
		return conductor;
	}

	static SoundEffectController SoundEffectController() {
		// The AudioSource is added through the constructor, so it sits on the same object as the
		// controller.
		var sounds = new GameObject("SoundEffectController", typeof(AudioSource)).AddComponent<SoundEffectController>();
		sounds.clickSound = new AudioClip { name = "Click" };
		sounds.landingSound = new AudioClip { name = "Landing" };
		sounds.bodyExtendSound = new AudioClip { name = "BodyExtend" };
		sounds.rootExtendSound = new AudioClip { name = "RootExtend" };
		// Two toggle clips, Toggle0 and Toggle1.
		sounds.toggleSounds = new[] { new AudioClip { name = "Toggle0" }, new AudioClip { name = "Toggle1" } };
		return sounds;
	}

	// An amount visualization placeholder: its icon prefab.
	static GameObject Visualization(GameObject prefabs, GameObject holder) {
		// Reuses the holder's AmountVisualizationView when it already has one, as WorldUIView's
		// amount views do. Otherwise it adds one, as for the panels' Wind, GroundWater and
		// Softness.
		var amount = holder.GetComponent<AmountVisualizationView>() ?? holder.AddComponent<AmountVisualizationView>();
		// The icon template's name is the holder's name plus "Icon", so a holder named Wind gets
		// WindIcon, 10 by 10.
		amount.prefab = Sized(Prefab(prefabs, holder.name + "Icon", typeof(Image)), 10f, 10f);
		return holder;
	}

	static GameObject Prefab(GameObject holder, string name, params Type[] components) {
		// The components are added at construction, then the object is parented to the holder.
		var prefab = new GameObject(name, components);
		// Passing false for worldPositionStays keeps the object's local position, rotation and
		// scale rather than its world ones.
		prefab.transform.SetParent(holder.transform, false);
		return prefab;
	}

	static GameObject Ui(Transform parent, string name, params Type[] components) {
		var go = new GameObject(name, components);
		// RectTransform is added after the listed components, so every UI object ends up with one
		// for Rect, Sized and anchoredPosition to use.
		go.AddComponent<RectTransform>();
		// Passing false keeps the local layout at its defaults relative to the parent.
		go.transform.SetParent(parent, false);
		return go;
	}

	static HoverToDelegate Button(Transform parent, string name, string label = null) {
		// Every button is an Image plus a HoverToDelegate. The HoverToDelegate is the handle the
		// views store.
		GameObject button = Ui(parent, name, typeof(Image), typeof(HoverToDelegate));
		// A "Text" child label is added only when a label is given. Buttons built without one,
		// such as the time speed buttons, get no Text child.
		if (label != null) Label(button.transform, "Text", label);
		return button.GetComponent<HoverToDelegate>();
	}

	static Text Label(Transform parent, string name, string text) {
		// Label strings are set as given; an empty string leaves the Text blank.
		Text label = Ui(parent, name, typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Returns the existing RectTransform, or adds one when the object lacks it.
	/// </summary>
	static RectTransform Rect(GameObject go) { return go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>(); }
	static GameObject Sized(GameObject go, float width, float height) { Rect(go).sizeDelta = new Vector2(width, height); return go; }
	static Sprite Sprite(string name) { return new Sprite { name = name }; }
	/// <summary>
	/// Names are suffixed from 0: ("TimeSpeed", 4) gives TimeSpeed0 to TimeSpeed3. A count of 0
	/// gives an empty array.
	/// </summary>
	static Sprite[] Sprites(string name, int count) {
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++) sprites[i] = Sprite(name + i);
		return sprites;
	}
	/// <summary>
	/// Shader.Find looks up the Standard shader by name. The material only carries the given name.
	/// </summary>
	static Material Material(string name) { return new Material(Shader.Find("Standard")) { name = name }; }
	static Gradient Gradient(Color from, Color to) {
		var gradient = new Gradient();
		// The colour keys sit at times 0 and 1, and both alpha keys are 1, so the gradient is
		// opaque along its whole length.
		gradient.SetKeys(new[] { new GradientColorKey(from, 0f), new GradientColorKey(to, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
		return gradient;
	}
}
