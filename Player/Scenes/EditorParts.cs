// What the two editor scenes (PlantEditor, AnimalEditor) hold alike: the camera, the event system, the overlay
// canvas, input, sound and music objects, the prefabs their views instantiate (kept under an inactive holder, as
// assets are outside the scene) and small makers for the UI objects their inspector fields point at.
// The canvas is an overlay on the 1000 x 600 screen, so a UI element's position is its place in screen pixels.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static partial class Scenes {
	/// <summary>
	/// Built first in each editor scene, because its constructor makes the canvas and the inactive
	/// prefab holder that every maker below places objects under.
	/// </summary>
	class EditorParts {
		public Camera camera;
		public Canvas canvas;
		public GameObject prefabs;
		public UserInputController input;
		public SoundEffectController sound;
		public Conductor music;

		public EditorParts(Vector3 cameraPosition, Vector3 cameraRotation) {
			// Tagged MainCamera so that Camera.main finds it.
			var cameraObject = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
			cameraObject.transform.position = cameraPosition;
			cameraObject.transform.rotation = Quaternion.Euler(cameraRotation);
			camera = cameraObject.GetComponent<Camera>();

			// UI hover and click events go through the scene's EventSystem.
			new GameObject("EventSystem", typeof(EventSystem));
			var canvasObject = new GameObject("Canvas", typeof(Canvas));
			// Sized to the screen and centred at its middle, so a child's world position is its
			// screen pixel. For example, (500, 300) is the centre of 1000 x 600.
			canvasObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
			canvasObject.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			canvas = canvasObject.GetComponent<Canvas>();

			// Inactive, so its prefabs neither render nor run Update. Each prefab itself stays
			// activeSelf, so Instantiate gives active clones.
			prefabs = new GameObject("EditorPrefabs");
			prefabs.SetActive(false);

			input = new GameObject("UserInputController").AddComponent<UserInputController>();
			// The AudioSource comes with the object, so it exists before AddComponent runs the
			// controller's Awake.
			sound = new GameObject("SoundEffectController", typeof(AudioSource)).AddComponent<SoundEffectController>();
			sound.clickSound = Clip("Click");
			sound.bodyExtendSound = Clip("ExtendBody");
			sound.rootExtendSound = Clip("ExtendRoot");
			// Index 0 is the off sound and index 1 the on sound.
			sound.toggleSounds = new[] { Clip("ToggleOff"), Clip("ToggleOn") };

			music = new GameObject("Conductor").AddComponent<Conductor>();
			music.pathToTrackDir = "Music/Editor/";
			music.active = true;
			music.mixer = new AudioMixer("epicnessVolume") { name = "EditorMixer" };
			music.attentionGetterAudio = Clip("AttentionGetter");
		}

		// The 3-D view's settings that both editors share: camera, canvas, handle materials, handle and joint-dot prefabs.
		public void SetUpView(AbstractEditorView view) {
			view.editorCamera = camera;
			view.uiCanvas = canvas;
			view.subdividerIterations = 1;
			view.normalHandleMaterial = new Material(Shader.Find("Standard")) { name = "Handle" };
			view.handleMaterialWhenHovered = new Material(Shader.Find("Standard")) { name = "HandleHovered" };
			view.handleMaterialWhenDragged = new Material(Shader.Find("Standard")) { name = "HandleDragged" };
			GameObject handle = Prefab("StepHandle", typeof(MeshRenderer), typeof(BoxCollider), typeof(HoverToDelegate));
			handle.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
			view.stepHandlePrefab = handle;
			view.jointDotPrefab = UiPrefab("JointDot", 20f, 20f, typeof(Image));
			view.cursorDistanceToJointDotOpacityFactor = 0.5f;
			view.diameterToJointDotSizeFactor = 0.5f;
			view.minimumJointDotSize = 0.3f;
			view.hoveredJointDotOpacity = 0.8f;
			view.draggedJointDotOpacity = 1f;
		}

		// The UI view's settings that both editors share: shape-button layout and prefabs, species line, Ready, Cancel,
		// problem text and the black fade panel, on the canvas.
		public void SetUpUIView(AbstractEditorUIView ui) {
			// This shadows the field and holds the canvas's transform, the parent of everything
			// made here.
			Transform canvas = this.canvas.transform;
			ui.bodyPartShapeButtonPrefab = UiPrefab("ShapeButton", 100f, 100f, typeof(Image), typeof(HoverToDelegate));
			ui.lockPrefab = UiPrefab("Lock", 30f, 30f, typeof(Image)).GetComponent<Image>();
			ui.buttonAreaRelativeLeft = 0.78f;
			ui.buttonAreaRelativeTop = 0.65f;
			ui.horizontalDistanceBetweenBodyPartShapeButtons = 0.06f;
			ui.verticalDistanceBetweenBodyPartShapeButtons = 0.07f;
			ui.lineColor = new Color(1f, 1f, 1f, 0.5f);
			ui.speciesText = Label("SpeciesText", canvas, 500f, 570f, "");
			ui.readyButton = Ui("ReadyButton", canvas, 920f, 50f, 120f, 40f, typeof(Image), typeof(HoverToDelegate)).GetComponent<HoverToDelegate>();
			ui.readyButtonText = Label("ReadyButtonText", canvas, 920f, 50f, "Ready");
			ui.problemText = Label("ProblemText", canvas, 760f, 50f, "");
			ui.cancelButton = Button("CancelButton", canvas, 60f, 50f, "Cancel");
			// Later siblings draw over earlier ones, so objects put on the canvas after this call
			// draw above the black panel.
			ui.blackBackground = Ui("BlackBackground", canvas, 500f, 300f, Screen.width, Screen.height, typeof(Image)).GetComponent<Image>();
			ui.blackBackground.color = Color.black;
		}

		// The controller's references that both editors share: its views as the abstract editor sees them, sound,
		// input and music.
		public void SetUpController(AbstractEditorController controller, AbstractEditorView view, AbstractEditorUIView ui) {
			controller.abstractView = view;
			controller.abstractUIView = ui;
			controller.soundEffectController = sound;
			controller.userInputController = input;
			controller.musicConductor = music;
		}

		static AudioClip Clip(string name) { return new AudioClip { name = name }; }

		// A prefab: an object under the inactive holder (its clones are active).
		public GameObject Prefab(string name, params Type[] components) {
			var prefab = new GameObject(name, components);
			// SetParent with false keeps the new object's local values.
			prefab.transform.SetParent(prefabs.transform, false);
			return prefab;
		}

		public GameObject UiPrefab(string name, float width, float height, params Type[] components) {
			GameObject prefab = Prefab(name, components);
			// UI graphics such as Image and Text bring a RectTransform with them. Otherwise it is
			// added here, replacing the plain Transform.
			if (prefab.GetComponent<RectTransform>() == null) prefab.AddComponent<RectTransform>();
			prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
			return prefab;
		}

		// A UI object at screen position (x, y) under parent (the canvas when null).
		public GameObject Ui(string name, Transform parent, float x, float y, float width, float height, params Type[] components) {
			var go = new GameObject(name, components);
			if (go.GetComponent<RectTransform>() == null) go.AddComponent<RectTransform>();
			// The parent is set first and the world position after it, so x and y stay screen
			// pixels whatever the parent. A label at (150, 330) in a panel at (150, 250) thus sits
			// 80 px above the panel's centre.
			go.transform.SetParent(parent ?? canvas.transform, false);
			RectTransform rect = go.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(width, height);
			rect.position = new Vector3(x, y, 0f);
			return go;
		}

		/// <summary>
		/// Every label is 160 x 30.
		/// </summary>
		public Text Label(string name, Transform parent, float x, float y, string text) {
			Text label = Ui(name, parent, x, y, 160f, 30f, typeof(Text)).GetComponent<Text>();
			label.text = text;
			return label;
		}

		// A button: a HoverToDelegate with an icon (child 0 Image) and, when labelled, a label (child 1 Text).
		public HoverToDelegate Button(string name, Transform parent, float x, float y, string label = null) {
			GameObject button = Ui(name, parent, x, y, 50f, 40f, typeof(Image), typeof(HoverToDelegate));
			// The icon is 40 x 40 inside the 50 x 40 button, and the label sits 25 px below it.
			Ui(name + "Icon", button.transform, x, y, 40f, 40f, typeof(Image));
			if (label != null) Label(name + "Label", button.transform, x, y - 25f, label);
			return button.GetComponent<HoverToDelegate>();
		}

		/// <summary>
		/// A 300 x 250 panel placed straight on the canvas.
		/// </summary>
		public GameObject Panel(string name, float x, float y) { return Ui(name, null, x, y, 300f, 250f); }

		// The visualizations of 001: rows of icons, energy dots, bars and lines, with their placeholder prefabs.
		GameObject icon, halfIcon, energyDot, fullEnergyDot, emptyEnergyDot, fullEmptyEnergyDot, halfEnergyDot, barPiece;
		Sprite lineSprite, indicatorSprite;

		/// <summary>
		/// Made on the first visualization asked for. Later calls return at the first check, so the
		/// prefabs are made only once.
		/// </summary>
		void MakeVisualizationPrefabs() {
			if (icon != null) return;
			icon = UiPrefab("Icon", 40f, 40f, typeof(Image));
			halfIcon = UiPrefab("HalfIcon", 40f, 40f, typeof(Image));
			energyDot = UiPrefab("EnergyDot", 40f, 40f, typeof(Image));
			fullEnergyDot = UiPrefab("FullEnergyDot", 40f, 40f, typeof(Image));
			emptyEnergyDot = UiPrefab("EmptyEnergyDot", 40f, 40f, typeof(Image));
			fullEmptyEnergyDot = UiPrefab("FullEmptyEnergyDot", 40f, 40f, typeof(Image));
			halfEnergyDot = UiPrefab("HalfEnergyDot", 40f, 40f, typeof(Image));
			barPiece = UiPrefab("BarPiece", 9f, 15f, typeof(Image));
			lineSprite = new Sprite { name = "Line" };
			indicatorSprite = new Sprite { name = "LineIndicator" };
		}

		public AmountVisualizationView Amount(string name, Transform parent, float x, float y) {
			MakeVisualizationPrefabs();
			var view = Ui(name, parent, x, y, 200f, 30f).AddComponent<AmountVisualizationView>();
			view.prefab = icon;
			view.halvePrefab = halfIcon;
			return view;
		}

		public EnergyVisualizationView Energy(string name, Transform parent, float x, float y) {
			MakeVisualizationPrefabs();
			var view = Ui(name, parent, x, y, 200f, 30f).AddComponent<EnergyVisualizationView>();
			view.orderedEnergyDotPrefabs = new[] { energyDot, fullEnergyDot };
			view.orderedEmptyEnergyDotPrefabs = new[] { emptyEnergyDot, fullEmptyEnergyDot };
			view.halveEnergyDotPrefab = halfEnergyDot;
			return view;
		}

		public BarView Bar(string name, Transform parent, float x, float y) {
			MakeVisualizationPrefabs();
			var view = Ui(name, parent, x, y, 200f, 15f).AddComponent<BarView>();
			// Matches the 200 px width of its object.
			view.length = 200f;
			view.leftBackGroundPrefab = view.rightBackGroundPrefab = barPiece;
			view.leftForeGroundPrefab = view.rightForeGroundPrefab = barPiece;
			view.backgroundColor = new Color(1f, 1f, 1f, 0.3f);
			view.foreGroundColor = Color.white;
			view.separatorColor = Color.black;
			return view;
		}

		public LineAmountView Line(string name, Transform parent, float x, float y) {
			MakeVisualizationPrefabs();
			var view = Ui(name, parent, x, y, 194f, 10f).AddComponent<LineAmountView>();
			view.backGroundImage = lineSprite;
			view.indicatorImage = indicatorSprite;
			return view;
		}

		// The alert the editors show when shapes are unlocked for the first time (AlertViewController), hidden.
		public AlertViewController Alerts() {
			var controller = new GameObject("AlertViewController").AddComponent<AlertViewController>();
			controller.canvas = canvas;
			// The panel is centred on the screen and hidden only after all its children are made.
			GameObject panel = Panel("AlertPanel", 500f, 300f);
			controller.collectionObject = panel;
			controller.title = Label("AlertTitle", panel.transform, 500f, 400f, "");
			controller.body = Label("AlertBody", panel.transform, 500f, 340f, "");
			controller.topBar = Ui("AlertTopBar", panel.transform, 500f, 420f, 300f, 30f, typeof(Image)).GetComponent<Image>();
			controller.topBarIcon = Ui("AlertTopBarIcon", panel.transform, 370f, 420f, 30f, 30f, typeof(Image)).GetComponent<Image>();
			controller.okayButtonDefault = Button("AlertOkayButton", panel.transform, 500f, 200f, "Okay");
			// With Cancel present, Okay moves to x 550 and Cancel sits at 450, 50 px either side
			// of the default Okay at 500.
			controller.okayButtonCancelPresent = Button("AlertOkayButtonWithCancel", panel.transform, 550f, 200f, "Okay");
			controller.okayButtonExtraSection = Button("AlertOkayButtonExtraSection", panel.transform, 500f, 150f, "Okay");
			controller.cancelButton = Button("AlertCancelButton", panel.transform, 450f, 200f, "Cancel");
			// Button makes the icon child 0 and the label child 1. All four buttons here are
			// labelled, whereas an unlabelled one would have no child 1.
			foreach (HoverToDelegate button in new[] { controller.okayButtonDefault, controller.okayButtonCancelPresent, controller.okayButtonExtraSection, controller.cancelButton }) {
				// ActivateButton reads the label as child 0's Text: the label goes first
				button.transform.GetChild(1).SetSiblingIndex(0);
			}
			controller.shapeIconArea = Ui("AlertShapeIcons", panel.transform, 500f, 300f, 250f, 40f).GetComponent<RectTransform>();
			controller.extraSection = Ui("AlertExtraSection", panel.transform, 500f, 250f, 300f, 80f, typeof(Image)).GetComponent<Image>();
			controller.extraSectionTitles = new[] { Label("AlertExtraTitle0", controller.extraSection.transform, 450f, 270f, ""), Label("AlertExtraTitle1", controller.extraSection.transform, 550f, 270f, "") };
			controller.extraSectionBodies = new[] { Label("AlertExtraBody0", controller.extraSection.transform, 450f, 250f, ""), Label("AlertExtraBody1", controller.extraSection.transform, 550f, 250f, "") };
			controller.extraSectionShapeIconArea = Ui("AlertExtraShapeIcons", controller.extraSection.transform, 500f, 230f, 250f, 40f).GetComponent<RectTransform>();
			// the one alert the editors show: new body parts unlocked (as the world's)
			controller.unlockedShapeNamesAlertIcon = new Sprite { name = "UnlockedShapesIcon" };
			controller.unlockedShapeNamesAlertColor = new Color(0.42f, 0.6f, 0.73f);
			panel.SetActive(false);
			return controller;
		}
	}
}
