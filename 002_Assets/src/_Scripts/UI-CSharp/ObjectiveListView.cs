using UnityEngine;
using UnityEngine.UI;
using System;
using Array = UnityScript.Lang.Array;

[Serializable]
public class ObjectiveListView : MonoBehaviour, IUIView {
	//The following properties are exposed to the Unity Editor
	[HideInInspector]
	public bool active = false;
	[HideInInspector]
	public bool showingMainObjective = false;
	[HideInInspector]
	public float screenWidth = 0;
	[HideInInspector]
	public float screenHeight = 0;
	[HideInInspector]
	public bool sliderNeeded = false;
	[HideInInspector]
	public int transparentBackGroundMaterialFadeDirection = 0;
	public Transform modelsCanvas;
	public GameObject objectiveListViewCollectionObject;
	public Transform scrollViewContent;
	public Slider slider;
	public HoverToDelegate closeCross;
	public HoverToDelegate milestonesButton;
	public HoverToDelegate mainObjectiveButton;
	public HoverToDelegate milestonesLabel;
	public HoverToDelegate mainObjectiveLabel;
	public GameObject labelUnderline;
	public GameObject objectivePassedPrefab;
	public GameObject objectiveNotYetPassedPrefab;
	public GameObject deadlineIconPrefab;
	public float distanceOfLineBelowLabel = 15;
	public float deselectedButtonOpacity = 0.7f;
	public float titleFontSize = 22;
	public float normalTextFontSize = 18;
	public float distanceBetweenMilestones = 200;
	public float distanceBetweenLines = 20;
	public float unlocksDescriptionOpacity = 0.8f;
	public float distanceObjectivePassedMarkFromCenter = 120;
	public float distanceDeadlineIconFromCenter = 110;
	public Vector3 smallTextBlockSize = new Vector3(400,60,0);
	public Vector3 largeTextBlockSize = new Vector3(500,60,0);
	public Vector3 strikeThroughSize = new Vector3(320,3,0);
	public Color strikeThroughColor = new Color(0.49f, 0.72f, 0.34f);
	public float opacityWhenMilestoneIsNotYetAvailable = 0.3f;
	public Vector2 objectiveIconOffset = new Vector2(5,26);
	public float deadlineIconOffset = 5;
	public string deadlineText = " years left";
	public string notAvailableText = "(not available in this scenario)";
	public Color notAvailableTextColor = new Color(0.72f, 0.59f, 0.28f);
	public Array milestoneItems = new Array();
	public Array mainObjectiveItems = new Array();
	public Array objectiveIconsToBeRepositioned = new Array();
	public Material transparantBackGroundMaterial;
	public float minimumBackgroundDarkness = 0.3f;
	public float maximumBackgroundDarkness = 0.9f;
	public string measurementTimeString = "it is the year";

	//The following methods are inherited from MonoBehaviour
	public new virtual void Start() {
		// The screen size is read once here and is not updated if the window is resized.
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		UpdateWhetherSliderIsNeeded();
	}

	public new virtual void Update() {
		//Update transparent background darkness
		if (transparentBackGroundMaterialFadeDirection != 0) {
			// Moves 2 units per second toward the target. With the default limits, going from 0.9
			// down to 0.3 takes 0.3 s.
			float newBackgroundDarkness = GetTransparentBackGroundDarkness() + 2 * transparentBackGroundMaterialFadeDirection * Time.deltaTime;
			//Bring back to maximum
			if (transparentBackGroundMaterialFadeDirection == 1 && (newBackgroundDarkness >= maximumBackgroundDarkness)) {
				transparentBackGroundMaterialFadeDirection = 0;
				newBackgroundDarkness = maximumBackgroundDarkness;
				modelsCanvas.Find("DarkTransparentBackground").gameObject.SetActive(false);
			}
			//Bring back to minimum
			else if (transparentBackGroundMaterialFadeDirection == -1 && (newBackgroundDarkness <= minimumBackgroundDarkness)) {
				transparentBackGroundMaterialFadeDirection = 0;
				newBackgroundDarkness = minimumBackgroundDarkness;
			}
			SetTransparentBackGroundDarkness(newBackgroundDarkness);
		}	
		//If some of the objective icons are yet to be positioned then do so.
		//Replacing these objectiveIcons is necessary when the size of the parent container is not known at the
		//moment the icon is instantiated. This is the case for the milestones of the scenario
		//(in which extrapolations non modelling sources are shown):
		//we need the size of the previous milestone to be known before we can instantiate the next milestone,
		//but this size is only known after it has been instantiated.
		if (objectiveIconsToBeRepositioned.Count != 0) {
			foreach (Transform objectiveIcon in objectiveIconsToBeRepositioned) {
				// Puts the icon just left of its parent's left edge. For a parent 400 wide and the
				// default x offset of 5, the icon goes to local x -205.
				var moveDistance = objectiveIcon.parent.gameObject.GetComponent<RectTransform>().sizeDelta.x * -0.5f - objectiveIconOffset.x;
				objectiveIcon.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(moveDistance,
					objectiveIcon.gameObject.GetComponent<RectTransform>().localPosition.y,
					objectiveIcon.gameObject.GetComponent<RectTransform>().localPosition.z);
			}
			// Each queued icon is moved once only. The list is replaced, so icons queued later are
			// handled in a later frame.
			objectiveIconsToBeRepositioned = new Array();
		}
	}

	//The following methods are defined in IUIView
	public virtual void UpdateWhetherSliderIsNeeded() {
		//If the height of the scrollViewContent is larger than the height of the screen then we need the slider for scrolling
		if (scrollViewContent != null && slider != null)
			if (scrollViewContent.GetComponent<RectTransform>().sizeDelta.y > screenHeight) {
				sliderNeeded = true;
			}
	}
	public virtual void SetSliderActivity(Boolean active) {	
		// Does nothing unless UpdateWhetherSliderIsNeeded has found the content taller than the
		// screen.
		if (!sliderNeeded) return;
		if (scrollViewContent != null && slider != null) slider.gameObject.SetActive(active);
	}

	public virtual void SetShowingMainObjective(Boolean showingMainObjective, ScenarioDefinition scenario) {
		// Old items are removed before either tab is rebuilt. When milestonesButton is null,
		// nothing is repopulated and the list stays empty.
		CleanAllItems();
		//Set the state
		this.showingMainObjective = showingMainObjective;
		Vector3 labelCenter = new Vector3();
		if (milestonesButton != null) {
			//Change opacity and color of the two buttons and texts
			if (this.showingMainObjective) {
				SetOpacityOfImage(milestonesButton, deselectedButtonOpacity);
				SetOpacityOfImage(mainObjectiveButton, 1);
				SetOpacityOfText(milestonesLabel, deselectedButtonOpacity);
				SetOpacityOfText(mainObjectiveLabel, 1);
				labelCenter = mainObjectiveLabel.GetComponent<RectTransform>().position;
				//Repopulate the scrollview
				ShowMainObjective(scenario);
			}
			else {
				SetOpacityOfImage(milestonesButton, 1);
				SetOpacityOfImage(mainObjectiveButton, deselectedButtonOpacity);
				SetOpacityOfText(milestonesLabel, 1);
				SetOpacityOfText(mainObjectiveLabel, deselectedButtonOpacity);
				labelCenter = milestonesLabel.GetComponent<RectTransform>().position;
				//Repopulate the scrollview
				ShowMilestones(scenario.milestones, scenario.indexOfFirstMilestoneAvailable, scenario.indexOfLastMilestoneAvailable);
			}
			//Shift the underline to the two buttons
			labelUnderline.GetComponent<RectTransform>().position = labelCenter - new Vector3(0, distanceOfLineBelowLabel, 0);
		}

	}
	public virtual void ShowMilestones(MilestoneDefinition[] milestones, int indexOfFirstMileStoneAvailable, int indexOfLastMilestoneAvailable) {
		//Empty the scrollViewContent before filling it
		CleanAllItems();
		GameObject milestoneNameItem = null;
		GameObject milestoneUnlocksDescriptionItem = null;
		GameObject objectiveDescriptionItem = null;
		GameObject objectiveIcon = null;
		GameObject strikeThrough = null;
		Image strikeThroughImage = null;
		Vector3 milestoneNamePosition = new Vector3();
		Vector3 objectiveDesriptionPosition = new Vector3();
		Vector2 contentSize = scrollViewContent.GetComponent<RectTransform>().sizeDelta;
		//Iterate trough all milestones to create both the objects and their text and icon components
		int totalMilestoneCounter = 0;
		int availableMilestoneCounter = 0;
		int objectiveCounter;
		float milestoneNameOpacity;
		float unlocksDescriptionOpacity;
		bool foundMilestoneToBeShown = false;
		RectTransform strikeThroughRectTransform = null;
		// totalMilestoneCounter indexes into the whole array and is compared with the first and
		// last available index. availableMilestoneCounter counts only shown milestones and sets
		// their vertical spacing.
		foreach (MilestoneDefinition milestone in milestones) {
			if (totalMilestoneCounter < indexOfFirstMileStoneAvailable) {
				totalMilestoneCounter++;
				continue;
			}
			//Determine opacity of the name and description of the milestone
			if (foundMilestoneToBeShown) {
				milestoneNameOpacity = opacityWhenMilestoneIsNotYetAvailable;
				unlocksDescriptionOpacity = opacityWhenMilestoneIsNotYetAvailable;
			}
			else {
				milestoneNameOpacity = 1.0f;
				unlocksDescriptionOpacity = this.unlocksDescriptionOpacity;
			}
			//Create the milestone name
			milestoneNamePosition = new Vector3(0, contentSize.y - availableMilestoneCounter * distanceBetweenMilestones, 0);
			milestoneNameItem = CreateTextGameObject("MileStoneTitle", milestone.name, milestoneNamePosition, titleFontSize, new Color(1, 1, 1, milestoneNameOpacity));
			//Inform the user that this milestone is not available in the current scenario
			if (totalMilestoneCounter > indexOfLastMilestoneAvailable) {
				milestoneNamePosition -= new Vector3(0, distanceBetweenLines, 0);
				milestoneItems.Push(CreateTextGameObject("NotAvailableText", notAvailableText, milestoneNamePosition, normalTextFontSize, notAvailableTextColor));
			}
			//Create the description of what the milestone unlocks.	
			milestoneUnlocksDescriptionItem = CreateTextGameObject("UnlocksDescription", ObjectiveDefinition.UnlockTypeToStringDescription(milestone.unlocks[0], false), milestoneNamePosition - new Vector3(0, distanceBetweenLines, 0), normalTextFontSize, new Color(1, 1, 1, unlocksDescriptionOpacity));
			//Draw a line underneath achieved milestones.
			if (milestone.completed) {
				strikeThrough = new GameObject("StrikeThrough");
				strikeThroughRectTransform = (RectTransform)strikeThrough.AddComponent(typeof(RectTransform));
				//Set the size and position
				strikeThroughRectTransform.anchorMin = new Vector2(0.5f, 0);
				strikeThroughRectTransform.anchorMax = new Vector2(0.5f, 0);
				strikeThroughRectTransform.pivot = new Vector2(0.5f, 1f);
				// Puts the top of the line under the name block. With the default sizes it lands
				// 60*0.5 + 3 = 33 below the name position.
				strikeThroughRectTransform.position = new Vector3(milestoneNamePosition.x,
					milestoneNamePosition.y - largeTextBlockSize.y * 0.5f - strikeThroughSize.y,
					milestoneNamePosition.z);
				strikeThroughRectTransform.sizeDelta = strikeThroughSize;
				//Set the image and color
				strikeThroughImage = (Image)strikeThrough.AddComponent(typeof(Image));
				strikeThroughImage.color = strikeThroughColor;
				strikeThrough.transform.SetParent(scrollViewContent.transform, false);

				milestoneItems.Push(strikeThrough);
			}
			//Add these items to the milestoneItems array
			milestoneItems.Push(milestoneNameItem);
			milestoneItems.Push(milestoneUnlocksDescriptionItem);
			if (totalMilestoneCounter <= indexOfLastMilestoneAvailable) {
				//Create all the objectives of the milestone 
				objectiveCounter = 2;
				foreach (ObjectiveDefinition objective in milestone.objectives) {
					objectiveDesriptionPosition = milestoneNamePosition - new Vector3(0, distanceBetweenLines * objectiveCounter, 0);
					objectiveDescriptionItem = CreateTextGameObject("ObjectiveDescription", objective.GetTextualUpdate(), objectiveDesriptionPosition, normalTextFontSize, new Color(1, 1, 1, milestoneNameOpacity));
					//Make the background box around the text fit to the text
					objectiveDescriptionItem.AddComponent(typeof(ContentSizeFitter));
					((ContentSizeFitter)objectiveDescriptionItem.GetComponent(typeof(ContentSizeFitter))).horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
					milestoneItems.Push(objectiveDescriptionItem);
					//Instantiate the objectiveIcon image
					if (objective.currentlyMet) objectiveIcon = objectivePassedPrefab;
					else objectiveIcon = objectiveNotYetPassedPrefab;
					GameObject objectiveIconInstantiated = (GameObject)(Instantiate(objectiveIcon, new Vector3(0, objectiveIconOffset.y, 0), Quaternion.identity));
					// Parenting with false makes the instantiate position local to the description
					// item.
					objectiveIconInstantiated.transform.SetParent(objectiveDescriptionItem.transform, false);
					milestoneItems.Push(objectiveIconInstantiated);
					//If the parent of this objectiveIcon may change its size, then reposition this icon later.
					objectiveIconsToBeRepositioned.Push(objectiveIconInstantiated.transform);
					SetPivotOfItem(objectiveIconInstantiated);
					objectiveCounter++;
				}
			}
			// Set after this milestone is drawn. The first uncompleted milestone therefore stays
			// at full opacity, and every milestone after it is dimmed.
			if (foundMilestoneToBeShown == false && milestone.completed == false) foundMilestoneToBeShown = true;
			totalMilestoneCounter++;
			availableMilestoneCounter++;
		}
		//Done populating, enable the slider if needed
		SetSliderActivity(true);
	}
	public virtual void ShowMainObjective(ScenarioDefinition scenario) {
		Vector2 contentSize = scrollViewContent.GetComponent<RectTransform>().sizeDelta;
		Vector3 mainObjectiveNamePosition = new Vector3(0, contentSize.y, 0);
		//one and a half line height above the mainObjective
		float gap = (smallTextBlockSize.y * 3);
		GameObject scenarioDescriptionItem = CreateTextGameObject("ScenarioDescription", scenario.description, mainObjectiveNamePosition, titleFontSize, new Color(1, 1, 1));
		scenarioDescriptionItem.transform.SetParent(scrollViewContent.transform, false);
		//Scenario description text may be more than twice as large as the standard description text and icon size.
		scenarioDescriptionItem.GetComponent<RectTransform>().sizeDelta = largeTextBlockSize + new Vector3(0, largeTextBlockSize.y, 0);
		mainObjectiveItems.Push(scenarioDescriptionItem);
		mainObjectiveNamePosition.y -= gap;
		GameObject objectiveDescriptionItem = null;
		GameObject objectiveIcon = null;
		// -1 marks an unset measurement time or deadline. With a measurement time set, the
		// objective also counts as passed when currentNumber equals requiredNumber.
		if (scenario.objective.currentlyMet || 
			(scenario.objective.measurementTime != -1 && scenario.objective.requiredNumber == scenario.objective.currentNumber)) objectiveIcon = objectivePassedPrefab;
		else objectiveIcon = objectiveNotYetPassedPrefab;
		objectiveDescriptionItem = CreateTextGameObject("ObjectiveDescription", scenario.objective.GetTextualUpdate(), mainObjectiveNamePosition, normalTextFontSize, new Color(1, 1, 1));
		//Change the width to the smaller textblock size for text sake
		objectiveDescriptionItem.GetComponent<RectTransform>().sizeDelta = smallTextBlockSize;
		objectiveDescriptionItem.transform.SetParent(scrollViewContent.transform, false);
		mainObjectiveItems.Push(objectiveDescriptionItem);
		GameObject objectiveIconInstantiated = (GameObject)(Instantiate(objectiveIcon, Vector3.zero, Quaternion.identity));
		objectiveIconInstantiated.transform.SetParent(objectiveDescriptionItem.transform, false);
		mainObjectiveItems.Push(objectiveIconInstantiated);
		//If the parent of this objectiveIcon may change its size, then reposition this icon later.
		objectiveIconsToBeRepositioned.Push(objectiveIconInstantiated.transform);


		//one line height below the mainObjective
		mainObjectiveNamePosition.y -= gap * 0.5f;
		if (scenario.objective.deadline != -1) {
			// For a deadline of 2050 at current time 2030 this shows "20/2050 years left".
			int years = scenario.objective.deadline - scenario.objective.currentTime;
			var deadlineLine = years + "/" + scenario.objective.deadline + deadlineText;
			//Add the deadline text
			GameObject deadlineItem = CreateTextGameObject("DeadlineDescription", deadlineLine, mainObjectiveNamePosition, normalTextFontSize, new Color(1, 1, 1));
			deadlineItem.transform.SetParent(scrollViewContent.transform, false);
			mainObjectiveItems.Push(deadlineItem);
			//Add the deadline icon. A pivot is required for rotation.
			GameObject deadlineIcon = (GameObject)(Instantiate(deadlineIconPrefab, mainObjectiveNamePosition - new Vector3(distanceDeadlineIconFromCenter, deadlineIconPrefab.GetComponent<RectTransform>().sizeDelta.y + deadlineIconOffset, 0), Quaternion.identity));
			SetPivotOfItem(deadlineIcon);
			deadlineIcon.transform.SetParent(scrollViewContent.transform, false);
			mainObjectiveItems.Push(deadlineIcon);
		}
		if (scenario.objective.measurementTime != -1) {
			GameObject objectiveMeasurementTimeItem = CreateTextGameObject("measurementTimeDescription", 
				measurementTimeString 
				+ " " 
				+ scenario.objective.measurementTime, 
				mainObjectiveNamePosition, normalTextFontSize, new Color(1, 1, 1));
			//Change the width to the smaller textblock size for text sake
			objectiveMeasurementTimeItem.GetComponent<RectTransform>().sizeDelta = smallTextBlockSize;
			objectiveMeasurementTimeItem.transform.SetParent(scrollViewContent.transform, false);
			mainObjectiveItems.Push(objectiveMeasurementTimeItem);

			// This icon is always the not-yet-passed prefab, whatever the objective state.
			GameObject objectiveMeasurementTimeIconInstantiated = (GameObject)(Instantiate(objectiveNotYetPassedPrefab, Vector3.zero, Quaternion.identity));
			objectiveMeasurementTimeIconInstantiated.transform.SetParent(objectiveMeasurementTimeItem.transform, false);
			mainObjectiveItems.Push(objectiveMeasurementTimeIconInstantiated);
			//If the parent of this objectiveIcon may change its size, then reposition this icon later.
			objectiveIconsToBeRepositioned.Push(objectiveMeasurementTimeIconInstantiated.transform);
		}
		//Reset the slider to the top
		if (slider != null) slider.value = 1;
		//Disable the slider if needed
		SetSliderActivity(false);
	}
	public virtual void SetOpacityOfImage(HoverToDelegate image, float opacity) {
		var imageOpacity = opacity;
		// The HoverToDelegate object must carry an Image component; SetOpacityOfText likewise
		// needs a Text. Only alpha changes and the RGB is kept.
		Color tmpColor = image.gameObject.GetComponent<Image>().color;
		tmpColor.a = imageOpacity;
		image.gameObject.GetComponent<Image>().color = tmpColor;

	}
	public virtual void SetOpacityOfText(HoverToDelegate text, float opacity) {
		var textOpacity = opacity;
		Color tmpColor = text.gameObject.GetComponent<Text>().color;
		tmpColor.a = textOpacity;
		text.gameObject.GetComponent<Text>().color = tmpColor;
	}
	public virtual GameObject CreateTextGameObject(string name, string text, Vector3 position, float fontSize, Color color) {
		GameObject tEmpty = new GameObject(name);
		Text tText = null;
		RectTransform rectTransform = null;
		//RectTransform controls how a gameObject (particularly UI CanvasItems) is rendered
		rectTransform = (RectTransform)tEmpty.AddComponent(typeof(RectTransform));
		//Set anchors to bottom center
		rectTransform.anchorMin = new Vector2(0.5f, 0);
		rectTransform.anchorMax = new Vector2(0.5f, 0);
		//Set UI rendering object position
		rectTransform.position = position;
		//Set UI rendering object's width and height
		rectTransform.sizeDelta = largeTextBlockSize;
		//Set pivot position to top center 
		rectTransform.pivot = new Vector2(0.5f, 1f);
		//Set parent & local space
		tEmpty.transform.SetParent(scrollViewContent.transform, false);
		//Create the text object
		tText = tEmpty.AddComponent<Text>();
		tText.text = text;
		// Loaded on every call. Resources.Load gives null if the font is missing, and the cast
		// with "as" gives null for a non-font asset.
		tText.font = Resources.Load("Fonts/Muli") as Font;
		tText.fontSize = (int)fontSize;
		tText.color = color;
		tText.alignment = TextAnchor.MiddleCenter;

		//Returns the gameObject
		return tEmpty;
	}

	public virtual void CleanAllItems() {
		// Destroy takes effect at the end of the frame. The arrays are replaced at once, so later
		// calls never see items that are being destroyed.
		DestroyAllItems(milestoneItems);
		milestoneItems = new Array();
		DestroyAllItems(mainObjectiveItems);
		mainObjectiveItems = new Array();
	}

	public virtual void DestroyAllItems(Array items) {
		// Every element is cast to GameObject, so only GameObjects may be pushed into these
		// arrays.
		foreach (GameObject item in items) {
			UnityEngine.Object.Destroy(item);
		}
	}

	public virtual void MoveSlider(float movementDelta) {
		// Slider clamps the value to its range, so repeated deltas stop at the ends.
		slider.value = slider.value + movementDelta;
	}

	public virtual void Activate(Boolean animated, ScenarioDefinition scenario) {
		active = true;
		//Show the 3D models 
		if (modelsCanvas != null) {
			// All direct children are reactivated, including the dark background that a finished
			// fade-out hides.
			foreach (Transform model in modelsCanvas.transform) {
				model.gameObject.SetActive(true);
			}
		}
		//Show the List
		if (objectiveListViewCollectionObject != null) objectiveListViewCollectionObject.SetActive(true);
		//Load the data
		SetShowingMainObjective(true, scenario);
		//Fade in the white transparent background material
		if (animated && transparantBackGroundMaterial != null) FadeInTransparentBackGround();
	}

	public virtual void Deactivate(Boolean animated) {
		active = false;
		//Hide the List
		if (objectiveListViewCollectionObject != null) objectiveListViewCollectionObject.SetActive(false);
		//Fade out the white transparent background material
		if (animated && transparantBackGroundMaterial != null) FadeOutTransparentBackGround();
	}

	public virtual void ActivityToggle(Boolean animated, ScenarioDefinition scenario) {
		if (GetActivity())
			Deactivate(animated);
		else
			Activate(animated, scenario);
	}

	public virtual Boolean GetActivity() {
		return active;
	}

	//The following methods are used within this Script
	public virtual void SetPivotOfItem(GameObject item) {
		var rectTransform = item.GetComponent<RectTransform>();
		rectTransform.anchorMin = new Vector2(0.5f, 0);
		rectTransform.anchorMax = new Vector2(0.5f, 0);
		rectTransform.pivot = new Vector2(0.5f, 0.5f);
	}

	public virtual void FadeInTransparentBackGround() {
		// Skipped when already at the minimum. Otherwise it jumps to the maximum and Update fades
		// it down to the minimum.
		if (GetTransparentBackGroundDarkness() == minimumBackgroundDarkness) return;
		SetTransparentBackGroundDarkness(maximumBackgroundDarkness);
		transparentBackGroundMaterialFadeDirection = -1;
		transparantBackGroundMaterial.SetInt("_Size", 50);
	}

	public virtual void FadeOutTransparentBackGround() {
		// Update fades up to the maximum and then hides the background object.
		if (GetTransparentBackGroundDarkness() == maximumBackgroundDarkness) return;
		transparentBackGroundMaterialFadeDirection = 1;
		transparantBackGroundMaterial.SetInt("_Size", 0);
	}

	/// <summary>
	/// Reads back the HSV value channel of the material colour, the same channel
	/// SetTransparentBackGroundDarkness writes.
	/// </summary>
	public virtual float GetTransparentBackGroundDarkness() {
		float tH = 0;
		float tS = 0;
		float tV = 0;

		Color.RGBToHSV(transparantBackGroundMaterial.color, out tH, out tS, out tV);
		return tV;
	}

	/// <summary>
	/// The value is stored as the HSV value channel of the material colour, with hue and saturation
	/// kept. HSVToRGB returns an opaque colour, so the old alpha is buffered and written back
	/// afterwards.
	/// </summary>
	public virtual void SetTransparentBackGroundDarkness(float darkness) {
		float tH = 0;
		float tS = 0;
		float tV = 0;
		var alphaBuffer = transparantBackGroundMaterial.color.a;

		Color.RGBToHSV(transparantBackGroundMaterial.color, out tH, out tS, out tV);
		transparantBackGroundMaterial.color = Color.HSVToRGB(tH, tS, darkness);
		var tmpColor = transparantBackGroundMaterial.color;
		tmpColor.a = alphaBuffer;
		transparantBackGroundMaterial.color = tmpColor;
	}
}
