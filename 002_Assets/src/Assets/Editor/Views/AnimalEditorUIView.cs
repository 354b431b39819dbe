/*
 * Drives the animal editor's side panel. It holds the general, ear, eye, mouth and limb detail
 * panels and the sense matrices, bars and labels inside them. Each Show...Stats method first hides
 * every detail panel, then activates its own and fills its widgets, so at most one detail panel is
 * visible at a time. Start copies the canvas scale factor into the visualizations, registers the
 * messages for organism problems and sets the color picker to its default. Further methods toggle
 * the ear and eye tabs, dim the instinct mode button, and show or hide the whole sidebar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AnimalEditorUIView: AbstractEditorUIView {
	public Canvas uiCanvas;
	public GameObject generalStatsCollectionObject;
	public GameObject earStatsCollectionObject;
	public GameObject eyeStatsCollectionObject;
	public GameObject mouthStatsCollectionObject;
	public GameObject limbStatsCollectionObject;

	public SenseMatrixUIView hearingRangeMatrix;
	public SenseMatrixUIView seeingRangeMatrix;
	public SenseMatrixUIView cryMatrix;
	public SenseMatrixUIView stepNoiseMatrix;

	public AmountVisualizationView speedVisualization;

	public EnergyVisualizationView energyCreatedVisualization;
	public BarView energyCreatedBarVisualization;
	public Text energyCreatedLabel;
	/// <summary>
	/// Index 0 is shown for non-carnivores and index 1 for carnivores, so this array needs at least
	/// two entries.
	/// </summary>
	public string[] energyCreatedTexts;

	public Gradient colorSeeingGradient;
	public BarPickerView colorPicker;
	public float defaultColorValue = 0.3f;

	/// <summary>
	/// Alpha values applied to both the image and the text of the instinct button, for the
	/// unavailable and available states.
	/// </summary>
	public float unavailableTabButtonOpacity = 0.2f;
	public float deselectedTabButtonOpacity = 0.8f;

	/// <summary>
	/// Problem messages are stored before base.Start runs, while the color picker value is set only
	/// after it.
	/// </summary>
	override public void Start() {
		speedVisualization.canvasScaleFactor = uiCanvas.scaleFactor;
		energyCreatedVisualization.canvasScaleFactor = uiCanvas.scaleFactor;
		energyCreatedBarVisualization.scaleFactor = uiCanvas.scaleFactor;
		Boo.Lang.Hash problemStringsByProblem = new Boo.Lang.Hash();
		problemStringsByProblem.Add(OrganismProblem.NoMovement, "This animal has no way to move!");
		problemStringsByProblem.Add(OrganismProblem.NoMouth, "This animal has no mouth to eat!");
		problemStringsByProblem.Add(OrganismProblem.FeetDoNotTouchTheGround, "This animal's feet don't touch the ground!");
		problemStrings = problemStringsByProblem;
		base.Start();
		colorPicker.SetValue(defaultColorValue);
	}	

	/// <summary>
	/// Null panel references are skipped. ShowGeneralStats is the only Show method that does not
	/// itself check its panel for null.
	/// </summary>
	virtual public void DeactivateAllDetailModi() {
		foreach(GameObject collectionObject in new GameObject[] {generalStatsCollectionObject, earStatsCollectionObject, mouthStatsCollectionObject, limbStatsCollectionObject, eyeStatsCollectionObject}) {
			if(collectionObject != null) {
				collectionObject.SetActive(false);
			}
		}
	}

	virtual public void ShowGeneralStats() {
		DeactivateAllDetailModi();
		generalStatsCollectionObject.SetActive(true);
	}

	virtual public void ShowEarStats(Vector2 pitchHearingRange, Vector2 loudnessHearingRange) {
		DeactivateAllDetailModi();
		if(earStatsCollectionObject != null) {
			earStatsCollectionObject.SetActive(true);
			// The loudness range is passed first and the pitch range second, the reverse of this
			// method's parameter order.
			hearingRangeMatrix.ShowRange(loudnessHearingRange, pitchHearingRange);
		}
	}

	virtual public void ShowMouthStats(float cryPitch, float cryLoudness, float energyCreated, bool carnivore) {
		DeactivateAllDetailModi();
		if(mouthStatsCollectionObject != null) {
			mouthStatsCollectionObject.SetActive(true);
			// As with the ear matrix, loudness comes first and pitch second.
			cryMatrix.ShowPoint(cryLoudness, cryPitch); 
			energyCreatedBarVisualization.amount = energyCreated;
			energyCreatedBarVisualization.UpdateView();
			// The carnivore flag only chooses the label text; the bar shows energyCreated either
			// way.
			if(carnivore) {
				energyCreatedLabel.text = energyCreatedTexts[1];
			} else {
				energyCreatedLabel.text = energyCreatedTexts[0];
			}
		}
	}

	virtual public void ShowLimbStats(float stepSize, float stepPitch, float stepLoudness) {
		DeactivateAllDetailModi();
		float speedMultiplier = 5;
		if(limbStatsCollectionObject != null) {
			limbStatsCollectionObject.SetActive(true);
			stepNoiseMatrix.ShowPoint(stepLoudness, stepPitch);
			// Speed is the step size times 5, rounded down: a step size of 0.9 gives floor(4.5) =
			// 4.
			speedVisualization.amount = Mathf.Floor(stepSize * speedMultiplier);
			speedVisualization.UpdateView();
		}
	}

	virtual public void ShowEyeStats(Vector2 colorSeeingRange, Vector2 distanceSeeingRange) {
		DeactivateAllDetailModi();
		if(eyeStatsCollectionObject != null) {
			eyeStatsCollectionObject.SetActive(true);
			seeingRangeMatrix.ShowRange(distanceSeeingRange, colorSeeingRange);
			// Builds a 1x100 texture whose row i holds the gradient sampled at i/100. The samples
			// run from 0 to 0.99, so the gradient's value at 1 is never used. The texture then
			// becomes the seeing matrix's sprite, with a centered pivot at 100 pixels per unit.
			int colorImageResolution = 100;
			Texture2D colorGradientTexture = new Texture2D(1, colorImageResolution, TextureFormat.ARGB32, false);
			for(int i=0; i<colorImageResolution; i++) {
				colorGradientTexture.SetPixel(0, i, colorSeeingGradient.Evaluate((1f * i) / (1f * colorImageResolution)));
			}
			colorGradientTexture.Apply();
			seeingRangeMatrix.GetComponent<Image>().sprite = Sprite.Create(colorGradientTexture, new Rect(0, 0, colorGradientTexture.width, colorGradientTexture.height), new Vector2(0.5f, 0.5f), 100);
		} 
	}

	/// <summary>
	/// Only the buttons at indices 2 and 3 of orderedTabButtons are toggled, as ears and eyes;
	/// every other tab keeps its state.
	/// </summary>
	virtual public void SetSenseBodyPartTabsVisibility(bool activity) {
		int ears = 2;
		int eyes = 3;
		orderedTabButtons[ears].gameObject.SetActive(activity);
		orderedTabButtons[eyes].gameObject.SetActive(activity);
	}

	/// <summary>
	/// modeButtons[1] is treated as the instinct button. Only the alpha of its first child's Image
	/// and its second child's Text changes, while their RGB stays as it was.
	/// </summary>
	virtual public void SetInstinctButtonAvailability(bool active) {
		float instinctButtonOpacity;

		if(active) {
			instinctButtonOpacity = deselectedTabButtonOpacity;
		} else {
			instinctButtonOpacity = unavailableTabButtonOpacity;
		}

		Image instinctButtonImage = modeButtons[1].gameObject.transform.GetChild(0).gameObject.GetComponent<Image>();
		Color instinctButtonImageColor = instinctButtonImage.color;
		instinctButtonImageColor.a = instinctButtonOpacity;
		instinctButtonImage.color = instinctButtonImageColor;
		Text instinctButtonText = modeButtons[1].gameObject.transform.GetChild(1).gameObject.GetComponent<Text>();
		Color instinctButtonTextColor = instinctButtonText.color;
		instinctButtonTextColor.a = instinctButtonOpacity;
		instinctButtonText.color = instinctButtonTextColor;
	}

	/// <summary>
	/// Shows or hides the sidebar together with both mode buttons and the cancel button.
	/// </summary>
	virtual public void SetSideBarVisibility(bool visible) {
		sideBarCollectionObject.gameObject.SetActive(visible);
		modeButtons[0].gameObject.SetActive(visible);
		modeButtons[1].gameObject.SetActive(visible);
		cancelButton.gameObject.SetActive(visible);
	}
}
