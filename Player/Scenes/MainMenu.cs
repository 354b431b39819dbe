// The "MainMenu" scene, the game's first: a root tagged OverallController carrying AssetBundleController and
// OverallController (only that root persists), the MainMenuController with its views, music, input and sound, the menu
// camera with its light and the two halves of the backdrop, and a canvas with the intro screens, the main menu, the
// scenario list and a black fade panel, each item a named Text or Image as the views read them; and an EventSystem.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static partial class Scenes {
	// The root tagged OverallController: AssetBundleController, which loads the bundles before OverallController.Start
	// uses them, and OverallController (only this root persists; a later one destroys itself).
	static void OverallControllerRoot() {
		// The root is tagged and named as it is built, so it carries both before any component is
		// added to it.
		var overall = new GameObject("OverallController") { tag = "OverallController" };
		// The AssetBundleController is added first and passed straight to OverallController, so
		// OverallController does not have to look for it.
		var assetBundleController = overall.AddComponent<AssetBundleController>();
		overall.AddComponent<OverallController>().assetBundleController = assetBundleController;
	}

	static void MainMenu() {
		// The menu makes its root first. The editor scene makes its root last, for the Start order
		// described there.
		OverallControllerRoot();

		// the backdrop the menu camera pans over
		var cameraObject = new GameObject("MainMenuCamera");
		// Camera.main returns an enabled camera with this tag. The Camera itself is added further
		// down, when the view takes it.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 2f, -10f);
		var sunshafts = new GameObject("Sunshafts");
		sunshafts.AddComponent<Light>();
		// The view receives the Light through GetComponent, which also works on an inactive
		// object.
		sunshafts.SetActive(false);
		var treeLeft = new GameObject("TreeLeft");
		// The two halves of the backdrop sit at ±20 on x, one on each side of the camera's x of 0.
		treeLeft.transform.position = new Vector3(-20f, 0f, 0f);
		var treeRight = new GameObject("TreeRight");
		treeRight.transform.position = new Vector3(20f, 0f, 0f);
		var view = new GameObject("MainMenuView").AddComponent<MainMenuView>();
		view.mainMenuCamera = cameraObject.AddComponent<Camera>();
		view.cameraSpeed = 0.5f;
		view.sunshafts = sunshafts.GetComponent<Light>();
		view.treeLeft = treeLeft.transform;
		view.treeRight = treeRight.transform;

		var musicObject = new GameObject("MainMenuMusic");
		// The AudioSource is added before MainMenuMusic, so it already exists when AddComponent
		// runs MainMenuMusic's Awake at once on this active object.
		musicObject.AddComponent<AudioSource>();
		var music = musicObject.AddComponent<MainMenuMusic>();
		music.introMusic = new AudioClip { name = "MainMenuIntro" };
		music.mainLoop = new AudioClip { name = "MainMenuLoop" };

		// the canvas: intro screens, main menu, scenario list
		var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
		// This is a world position. Every item below is parented with local values kept, so the
		// items are placed relative to it.
		canvas.transform.position = new Vector3(500f, 300f, 0f);
		var ui = new GameObject("MainMenuUIView").AddComponent<MainMenuUIView>();
		ui.greyBackground = Image(canvas, "GreyBackground", 0f, 0f);
		ui.greyBackground.gameObject.SetActive(false);
		ui.greyLogo = Image(canvas, "GreyLogo", 0f, 100f);
		ui.greyLogo.gameObject.SetActive(false);
		ui.disclaimerViewCollectionObject = Collection(canvas, "Disclaimer", "This game is a work of fiction.");
		ui.creditsViewCollectionObject = Collection(canvas, "Credits", "Credits");
		// The collection hangs under the credits. Collection deactivated it, and even once
		// reactivated it only shows while the credits collection is active.
		ui.graphicsCollectionObject = Collection(ui.creditsViewCollectionObject, "Graphics", "Graphics");
		ui.graphicsCollectionObject.SetActive(true); // shown with the credits: FadeInGraphics only fades it in
		// Unlike Graphics, these two stay inactive after Collection.
		ui.programmingCollectionObject = Collection(ui.creditsViewCollectionObject, "Programming", "Programming");
		ui.musicCollectionObject = Collection(ui.creditsViewCollectionObject, "Music", "Music");
		// With null text, Collection adds no Text child. The title image and subtitle below are
		// its only children.
		ui.titleViewCollectionObject = Collection(canvas, "TitleScreen", null);
		ui.title = Image(ui.titleViewCollectionObject, "Title", 0f, 150f);
		ui.subtitle = Text(ui.titleViewCollectionObject, "Subtitle", "Design plants and animals, and watch them evolve", 0f, 100f);

		// This is built directly rather than through Collection, so it stays active: the main menu
		// is visible from the start.
		ui.mainViewCollectionObject = new GameObject("MainView", typeof(RectTransform));
		ui.mainViewCollectionObject.transform.SetParent(canvas.transform, false);
		ui.newGameButton = Button(ui.mainViewCollectionObject, "NewGameButton", "New game", 0f);
		ui.loadGameButton = Button(ui.mainViewCollectionObject, "LoadGameButton", "Load game", -50f);
		ui.exitButton = Button(ui.mainViewCollectionObject, "ExitButton", "Exit", -100f);
		ui.linuxWarningText = Text(ui.mainViewCollectionObject, "LinuxWarningText", "Leave full screen if the game does not respond", 0f, -250f);

		ui.scenarioViewCollectionObject = new GameObject("ScenarioView", typeof(RectTransform));
		ui.scenarioViewCollectionObject.transform.SetParent(canvas.transform, false);
		// The viewport and the area are both children of ScenarioView. The area is not nested in
		// the viewport.
		ui.scenarioScrollingViewPort = new GameObject("ScenarioViewPort", typeof(RectTransform));
		ui.scenarioScrollingViewPort.transform.SetParent(ui.scenarioViewCollectionObject.transform, false);
		ui.scenarioAreaObject = new GameObject("ScenarioArea", typeof(RectTransform));
		ui.scenarioAreaObject.transform.SetParent(ui.scenarioViewCollectionObject.transform, false);
		// The world position is set after parenting, so the parent's position does not offset it.
		ui.scenarioAreaObject.transform.position = new Vector3(400f, 500f, 0f);
		// With null content, Button makes an empty panel. The title, description and icon below
		// become that panel's children.
		ui.sandBoxButton = Button(ui.scenarioViewCollectionObject, "SandBoxButton", null, -250f);
		Text(ui.sandBoxButton.gameObject, "SandBoxTitle", "Sandbox", 0f, 0f);
		Text(ui.sandBoxButton.gameObject, "SandBoxDescription", "Every tool unlocked and no deadline", 0f, -30f);
		Image(ui.sandBoxButton.gameObject, "SandBoxIcon", -60f, 0f);
		ui.backButton = Button(ui.scenarioViewCollectionObject, "BackButton", "Back", -300f);
		// ScenarioView is deactivated after its children are built. The children keep their own
		// active flags and show again when it is activated.
		ui.scenarioViewCollectionObject.SetActive(false);

		// Built after the other canvas children, so as the last sibling it draws over all of them.
		ui.blackBackground = Image(canvas, "BlackBackground", 0f, 0f);
		ui.blackBackground.color = Color.black;
		ui.blackBackground.gameObject.SetActive(false); // the fades activate it

		var controllerObject = new GameObject("MainMenuController");
		var controller = controllerObject.AddComponent<MainMenuController>();
		controller.view = view;
		controller.music = music;
		controller.uiView = ui;
		controller.userInputController = controllerObject.AddComponent<UserInputController>();
		var soundObject = new GameObject("SoundEffectController");
		soundObject.AddComponent<AudioSource>();
		// As with the music, the AudioSource is added before the component that plays through it.
		controller.soundEffectController = soundObject.AddComponent<SoundEffectController>();
		controller.soundEffectController.clickSound = new AudioClip { name = "Click" };

		new GameObject("EventSystem").AddComponent<EventSystem>();
	}

	// A collection of intro texts: the views fade each child, an Image or a Text. Inactive until the intro shows it.
	static GameObject Collection(GameObject parent, string name, string text) {
		// Example: name "Credits" gives a collection "Credits" with a Text child "CreditsText".
		var collection = new GameObject(name, typeof(RectTransform));
		collection.transform.SetParent(parent.transform, false);
		if (text != null) Text(collection, name + "Text", text, 0f, 0f);
		// Deactivated after its Text is built, which hides the Text with it.
		collection.SetActive(false);
		return collection;
	}

	static Image Image(GameObject parent, string name, float x, float y) {
		// Image needs a RectTransform, so adding it turns the plain Transform into one. That is
		// why rectTransform can be used below.
		var image = new GameObject(name).AddComponent<Image>();
		// With worldPositionStays false, the anchoredPosition set next is relative to the parent.
		image.transform.SetParent(parent.transform, false);
		image.rectTransform.anchoredPosition = new Vector2(x, y);
		return image;
	}

	static Text Text(GameObject parent, string name, string content, float x, float y) {
		var text = new GameObject(name).AddComponent<Text>();
		text.transform.SetParent(parent.transform, false);
		text.rectTransform.anchoredPosition = new Vector2(x, y);
		text.text = content;
		// The font is loaded again for each Text. Resources.Load returns null when the asset is
		// missing.
		text.font = Resources.Load<Font>("Fonts/Muli");
		return text;
	}

	// A menu button: a HoverToDelegate on a Text (or, with no text, on an empty panel for the sandbox's children).
	static HoverToDelegate Button(GameObject parent, string name, string content, float y) {
		// A text button is a Text placed at (0, y) that is already parented. With no text, the
		// button is a bare RectTransform.
		GameObject button = content != null ? Text(parent, name, content, 0f, y).gameObject : new GameObject(name, typeof(RectTransform));
		// Only the bare panel still needs a parent and a position. Text buttons are drawn white at
		// 75% alpha.
		if (content == null) {
			button.transform.SetParent(parent.transform, false);
			((RectTransform)button.transform).anchoredPosition = new Vector2(0f, y);
		}
		else button.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0.75f);
		// HoverToDelegate goes on the Text or panel itself, so that object is what the pointer
		// hovers.
		return button.AddComponent<HoverToDelegate>();
	}
}
