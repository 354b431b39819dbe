/*
 * Drives the in-game world HUD: time-speed and time-jump controls, the top row of creation and
 * view buttons, the plant and animal detail view with its visualizations and on-screen explanation
 * callouts, the soil legend, attention-getter markers, camera preset buttons loaded from scenario
 * asset bundles, and timed notifications. Start builds the button and visualization groups that
 * the opacity and activeness methods later loop over, then switches to the no-detail mode. The
 * focus fields (energy, water, health, hunger, screen positions, closest body part) are never
 * assigned in this class, except age through UpdateAgeOfOrganismInFocus. They must be filled
 * before SetDetailModus or the Update...DetailExplanations methods read them. A busy counter plus
 * a delayed Invoke throttles animated explanation rebuilds. Only one notification is kept: each
 * ShowNotification replaces the current one, and a callback removes it when its fade finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class WorldUIView : MonoBehaviour
{
    /// <summary>
    /// Parent transform for every detail explanation callout and for each cloned notification.
    /// </summary>
    public GameObject canvas;
    /// <summary>
    /// Captured once in Start from Screen.width and not refreshed afterwards;
    /// UpdatePlantDetailExplanations compares callout x positions against half of it.
    /// </summary>
    [HideInInspector]
    public float screenWidth;
    /// <summary>
    /// Gates the fades and fly-ins; when false, elements are only activated, with no animation.
    /// </summary>
    public bool animated = true;
    /// <summary>
    /// Written by SetSandBoxModus; when true, the objective button and panel stay hidden, the
    /// sandbox panel is shown instead, and FlyInUI skips the objective elements.
    /// </summary>
    public bool sandBoxModus;
    /// <summary>
    /// When true, the detail view shows neither the mutate text nor the no-mutation text, whatever
    /// mutateButtonIsActive says.
    /// </summary>
    public bool lockCreation;
    /// <summary>
    /// SetTimeSpeedModus treats index 0 as paused, 1 as normal and 2 as fastest. Start uses a null
    /// element 0 as the sign that the button groups should be left empty.
    /// </summary>
    public HoverToDelegate[] timeSpeedButtons = new HoverToDelegate[3];
    /// <summary>
    /// Unselected sprites, indexed in parallel with timeSpeedButtons, so it needs at least as many
    /// entries as that array.
    /// </summary>
    public Sprite[] timeSpeedButtonImages;
    /// <summary>
    /// SetTimeSpeedModus reads indexes 0, 1 and 3 of this array, so it must hold at least four
    /// sprites.
    /// </summary>
    public Sprite[] selectedTimeSpeedButtonImages;
    public Sprite randomMutationsButtonSprite;
    public Sprite selectedRandomMutationsButtonSprite;
    public GameObject timePanel;
    public Text milleniaIndicator;
    public Text yearsIndicator;
    public HoverToDelegate objectiveButton;
    public HoverToDelegate createPlantButton;
    public HoverToDelegate createAnimalButton;
    public HoverToDelegate worldViewModusButton;
    public HoverToDelegate cellInfoButton;
    public HoverToDelegate speciesListViewButton;
    public HoverToDelegate closeCross;
    public HoverToDelegate timeJumpButton;
    public HoverToDelegate randomMutationsButton;
    public GameObject timeJumpWaitingView;
    public Text timeJumpWittyText;
    /// <summary>
    /// Templates for the time-jump waiting text; the {{NR_OF_DAYS_TO_JUMP}} placeholder is replaced
    /// with nrOfDaysToDoInCurrentTimeJump.
    /// </summary>
    public string[] timeJumpWittyTextContents = new[]
    {
        "Please wait while we simulate {{NR_OF_DAYS_TO_JUMP}} years of nature selecting.",
        "Please wait while we simulate {{NR_OF_DAYS_TO_JUMP}} years of life struggling.",
        "Please wait while we simulate {{NR_OF_DAYS_TO_JUMP}} years of the fittest surviving."
    };
    /// <summary>
    /// Holds the template picked when the waiting view opened, so later day-count updates reuse the
    /// same sentence instead of picking a new one.
    /// </summary>
    public string chosenWittySentence = string.Empty;
    /// <summary>
    /// Read by UpdateNrOfDaysInTimeJumpWaitingView; set it before calling that method so the
    /// displayed number changes.
    /// </summary>
    public int nrOfDaysToDoInCurrentTimeJump;
    public Text speciesLabel;
    public Text ageLabel;
    /// <summary>
    /// Labels drawn at the dimmed alpha: SetOpacityOfPlantDetailViewItems gives them opacity times
    /// darkLabelOpacity.
    /// </summary>
    public Text[] darkDetailViewTextLabels = new Text[0];
    /// <summary>
    /// Labels that receive the full opacity passed to SetOpacityOfPlantDetailViewItems.
    /// </summary>
    public Text[] lightDetailViewTextLabels = new Text[0];
    public Text speciesNameIntroductionDuringPlacement;
    /// <summary>
    /// Prefix placed in front of nextSpeciesName during placement, e.g. "You are introducing
    /// species: " + "Fern".
    /// </summary>
    public string introducingSpeciesText = "You are introducing species: ";
    public string nextSpeciesName = string.Empty;
    public float deactivatedButtonAlpha = 0.3f;
    /// <summary>
    /// Multiplier for secondary text: at opacity 1 the dark detail labels and the years indicator
    /// get alpha 0.6, and at opacity 0.5 they get 0.3.
    /// </summary>
    public float darkLabelOpacity = 0.6f;
    /// <summary>
    /// Multiplier for the stat panel and time panel backgrounds, so an opacity of 1 leaves those
    /// panels at alpha 0.17.
    /// </summary>
    public float backgroundPanelOpacity = 0.17f;
    /// <summary>
    /// Alpha of the mutate-fruit button when mutating is allowed; the inactive value below is used
    /// when it is not, or when creation is locked.
    /// </summary>
    public float opacityOfActiveMutateFruitButton = 0.25f;
    public float opacityOfInactiveMutateFruitButton = 0.12f;
    /// <summary>
    /// Alpha given to the cell info, create plant and create animal buttons when their
    /// Set...ButtonActiveness method receives false.
    /// </summary>
    public float inactiveTopRowButtonOpacity = 0.4f;
    public GameObject statPanel;
    public HoverToDelegate mutateFruitButton;
    public Text mutateFruitText;
    public Text noMutationText;
    public HoverToDelegate doneButton;
    public HoverToDelegate redesignButton;
    public EnergyVisualizationView energyCreatedVisualization;
    public EnergyVisualizationView energyUsedVisualization;
    public AmountVisualizationView expectedNumberOfFruitsVisualization;
    public AmountVisualizationView availableGroundWaterVisualization;
    public AmountVisualizationView groundWaterExtractionCapacityVisualization;
    public GameObject detailExplanationCirclePrefab;
    public GameObject detailExplanationDiagonalLinePrefab;
    public GameObject visualizationBackgroundPrefab;
    public GameObject longVisualizationBackgroundPrefab;
    public GameObject halveEnergyDotPrefab;
    /// <summary>
    /// Ordered dot prefabs handed to every DetailExplanationView built by CreateDetailExplanation,
    /// as its empty and filled object prefabs.
    /// </summary>
    public GameObject[] orderedEmptyEnergyDotPrefabs;
    public GameObject[] orderedEnergyDotPrefabs;
    public GameObject sunLightPrefab;
    public Image objectiveCompletedPrefab;
    public GameObject truePrefab;
    public GameObject falsePrefab;
    public GameObject healthBarLeftBackGroundPrefab;
    public GameObject healthBarRightBackGroundPrefab;
    public GameObject healthBarLeftForeGroundPrefab;
    public GameObject healthBarRightForeGroundPrefab;
    public Color healthBarBackGroundColor;
    public Color healthBarForeGroundColor;
    public Color energyBarForeGroundColor;
    public Color ageBarForeGroundColor;
    /// <summary>
    /// Singular and plural suffixes appended to a number; the singular form is used only when the
    /// number is exactly 1.
    /// </summary>
    public string singularAgeLabelText = " day old";
    public string pluralAgeLabelText = " days old";
    public string singularMilleniaIndicatorText = " millenium";
    public string pluralMilleniaIndicatorText = " millenia";
    public string singularYearsIndicatorText = " year";
    public string pluralYearsIndicatorText = " years";
    public Image blackBackground;
    public Image legend;
    public Text leftLegendLabel;
    public Text rightLegendLabel;
    /// <summary>
    /// Looked up by SoilInfoModus in ShowLegendWithGradient; a mode missing from this table makes
    /// the Hashtable indexer return null, which leaves the label text empty.
    /// </summary>
    public Hashtable leftTegendLabelTexts = new Boo.Lang.Hash()
    {
        {SoilInfoModus.Softness, "rock"},
        {SoilInfoModus.Temperature, "-50°"},
        {SoilInfoModus.ShallowGroundWater, "none"},
        {SoilInfoModus.DeepGroundWater, "none"},
        {SoilInfoModus.WindStrength, "weak"}
    };
    /// <summary>
    /// Right-end legend captions, keyed the same way as the left-end table.
    /// </summary>
    public Hashtable rightTegendLabelTexts = new Boo.Lang.Hash()
    {
        {SoilInfoModus.Softness, "clay"},
        {SoilInfoModus.Temperature, "50°"},
        {SoilInfoModus.ShallowGroundWater, "plenty"},
        {SoilInfoModus.DeepGroundWater, "plenty"},
        {SoilInfoModus.WindStrength, "storm"}
    };
    /// <summary>
    /// Delay before Invoke calls AnimationNoLongerBusy. Until then, every call to an
    /// Update...DetailExplanations method returns without doing anything.
    /// </summary>
    public float estimatedTimeOfDetailExplanationAnimation = 4f;
    public Image smallAttentionGetterPrefab;
    public Image largeAttentionGetterPrefab;
    /// <summary>
    /// Indexed by scenario in ShowCameraPresetButtons; each bundle must contain sprites named
    /// preset0, preset0_hovered, preset0_selected and so on.
    /// </summary>
    public List<AssetBundle> scenarioBundles;
    public string scenarioBundlePath = "Resources/Scenarios/";
    /// <summary>
    /// Parent of the generated camera preset buttons, and the anchor for the camera-preset
    /// attention getter.
    /// </summary>
    public Transform cameraPresetPlaceHolder;
    public Image objectivePanel;
    public Image sandBoxPanel;
    /// <summary>
    /// Cloned for each notification. It must have children named NotificationText and
    /// NotificationButton, because ShowNotification looks them up by name.
    /// </summary>
    public RectTransform notificationTemplate;
    public int notificationDuration = 4;
    [HideInInspector]
    public GameObject[] visualizations;
    [HideInInspector]
    public HoverToDelegate[] noDetailButtons;
    [HideInInspector]
    public HoverToDelegate[] topRowButtons;
    [HideInInspector]
    public DetailExplanationView[] detailExplanationViews = new DetailExplanationView[0];
    /// <summary>
    /// SetDetailModus(Plant) copies this and the other plant values below into the visualizations.
    /// Callers must update them first, or stale numbers are shown.
    /// </summary>
    [HideInInspector]
    public float energyUsedOfPlantInFocus;
    [HideInInspector]
    public float energyCreatedOfPlantInFocus;
    [HideInInspector]
    public int expectedAmountOfFruitsOfPlantInFocus;
    [HideInInspector]
    public string speciesNameOfOrganismInFocus = string.Empty;
    [HideInInspector]
    public int ageOfOrganismInFocus;
    [HideInInspector]
    public int maximumAgeOfOrganismInFocus;
    [HideInInspector]
    public float waterExtractionCapacityOfPlantInFocus;
    [HideInInspector]
    public float waterAvailableForPlantInFocus;
    [HideInInspector]
    public float healthOfFocusedPlant;
    [HideInInspector]
    public float maximumHealthOfFocusedPlant;
    [HideInInspector]
    public float hungerOfFocusedAnimal;
    [HideInInspector]
    public float maximumHungerOfFocusedAnimal;
    /// <summary>
    /// Screen positions where callouts are anchored. In UpdatePlantDetailExplanations, Vector3.zero
    /// means "no position" for the left-most and right-most search, and for deciding whether to
    /// draw the body-part callout.
    /// </summary>
    [HideInInspector]
    public Vector3 hungerDetailExplanationScreenPosition;
    [HideInInspector]
    public Vector3 healthDetailExplanationScreenPosition;
    [HideInInspector]
    public Vector3 ovuleDetailExplanationScreenPosition;
    [HideInInspector]
    public Vector3 leafDetailExplanationScreenPosition;
    [HideInInspector]
    public Vector3 stigmaDetailExplanationScreenPosition;
    [HideInInspector]
    public Vector3 stamenDetailExplanationScreenPosition;
    /// <summary>
    /// Overwritten with the leaf, stamen or stigma position to match
    /// dynamicBodyPartClosestToCamera; for any other value it keeps its previous contents.
    /// </summary>
    [HideInInspector]
    public Vector3 dynamicBodyPartDetailExplanationScreenPosition;
    [HideInInspector]
    public float energySavedInOvuleClosestToCamera;
    [HideInInspector]
    public float energyNeededForFruitProductionInFocusedPlant;
    [HideInInspector]
    public float sunlightCollectedInLeafClosestToCamera;
    [HideInInspector]
    public bool pollinatedStigmaClosestToCamera;
    [HideInInspector]
    public int pollenSpreadByStamenClosestToCamera;
    /// <summary>
    /// Compared for equality with typeof(LeafDefinition), typeof(StamenDefinition) and
    /// typeof(StigmaDefinition), so the plant callouts react only when it holds one of those Type
    /// values.
    /// </summary>
    [HideInInspector]
    public object dynamicBodyPartClosestToCamera;
    /// <summary>
    /// Together with lockCreation, decides whether ActivateDetailViewUI shows the mutate button at
    /// its active or its inactive alpha.
    /// </summary>
    [HideInInspector]
    public bool mutateButtonIsActive = true;
    /// <summary>
    /// Stays above zero from the start of an animated explanation rebuild until
    /// AnimationNoLongerBusy runs; while it does, rebuild requests are dropped.
    /// </summary>
    [HideInInspector]
    public int numberOfAnimationsCurrentlyBusy;
    /// <summary>
    /// Every attention getter created by PutAttentionGetterOnLocation, kept so that
    /// DismissAllAttentionGetters can destroy them all.
    /// </summary>
    [HideInInspector]
    public UnityScript.Lang.Array currentAttentionGetters = new UnityScript.Lang.Array();
    /// <summary>
    /// These four arrays run in parallel, one slot per preset, and are rebuilt together by
    /// ShowCameraPresetButtons.
    /// </summary>
    [HideInInspector]
    public HoverToDelegate[] cameraPresetButtons;
    [HideInInspector]
    public Sprite[] cameraPresetButtonSpritesNormal;
    [HideInInspector]
    public Sprite[] cameraPresetButtonSpritesHovered;
    [HideInInspector]
    public Sprite[] cameraPresetButtonSpritesSelected;
    /// <summary>
    /// Index of the selected preset button, or -1 when none is selected; hovering skips this button
    /// so it keeps its selected sprite.
    /// </summary>
    [HideInInspector]
    public int indexOfSelectedCameraPresetButton = -1;
    /// <summary>
    /// Position stored in Start so that RemoveLegend can put the legend back after a fly-in has
    /// moved it.
    /// </summary>
    [HideInInspector]
    public Vector3 originalLegendPosition;
    /// <summary>
    /// The notification now on screen, or null/destroyed; ShowNotification removes it before
    /// cloning a new one.
    /// </summary>
    [HideInInspector]
    public RectTransform currentNotification;
    [HideInInspector]
    public HoverToDelegate currentNotificationButton;

    /// <summary>
    /// Builds the button groups before calling SetDetailModus(NoDetail), because that call goes
    /// through SetTopRowButtonsActiveness, which loops over topRowButtons.
    /// </summary>
    public void Start()
    {
        screenWidth = Screen.width;
        if (legend != null)
            originalLegendPosition = legend.gameObject.transform.position;
        // A null first time-speed button is taken as "time UI not wired"; both groups then become
        // empty, so the loops over them do nothing.
        if (timeSpeedButtons[0] != null)
        {
            noDetailButtons = new[]
            {
                timeSpeedButtons[0],
                timeSpeedButtons[1],
                timeSpeedButtons[2],
                timeJumpButton,
                createPlantButton,
                createAnimalButton,
                worldViewModusButton,
                cellInfoButton,
                speciesListViewButton
            };
            topRowButtons = new[]
            {
                objectiveButton,
                createPlantButton,
                createAnimalButton,
                worldViewModusButton,
                cellInfoButton,
                speciesListViewButton
            };
        }
        else
        {
            noDetailButtons = new HoverToDelegate[0];
            topRowButtons = new HoverToDelegate[0];
        }
        // Only energyCreatedVisualization is checked; when it is set, the energy-used and fruit
        // visualizations must be set too.
        if (energyCreatedVisualization != null)
            visualizations = new[]
            {
                energyCreatedVisualization.gameObject,
                energyUsedVisualization.gameObject,
                expectedNumberOfFruitsVisualization.gameObject
            };
        else
            visualizations = new GameObject[0];
        // Hides the detail objects, shows the top row and the time panel, and clears any callouts.
        SetDetailModus(DetailModus.NoDetail);
        if (blackBackground != null)
            UITools.FadeInScene(blackBackground);
        // Resets the throttle so the first explanation rebuild is allowed.
        numberOfAnimationsCurrentlyBusy = 0;
    }

    /// <summary>
    /// Switches between the objective panel and button and the sandbox panel, and stores the flag
    /// for later top-row and fly-in calls.
    /// </summary>
    public void SetSandBoxModus(bool sandBoxModus)
    {
        objectivePanel.gameObject.SetActive(!sandBoxModus);
        objectiveButton.gameObject.SetActive(!sandBoxModus);
        sandBoxPanel.gameObject.SetActive(sandBoxModus);
        this.sandBoxModus = sandBoxModus;
    }

    /// <summary>
    /// Shows the selected or the normal sprite on the random-mutations button.
    /// </summary>
    public void SetRandomMutationsModus(bool active)
    {
        if (active)
            randomMutationsButton.gameObject.GetComponent<Image>()
                .sprite = selectedRandomMutationsButtonSprite;
        else
            randomMutationsButton.gameObject.GetComponent<Image>()
                .sprite = randomMutationsButtonSprite;
    }

    /// <summary>
    /// Full alpha when active, otherwise inactiveTopRowButtonOpacity (0.4 by default). The color
    /// stays white, so only transparency changes.
    /// </summary>
    public void SetCellInfoButtonActiveness(bool active)
    {
        if (active)
            cellInfoButton.gameObject.GetComponent<Image>()
                .color = new Color(1, 1, 1, 1);
        else
            cellInfoButton.gameObject.GetComponent<Image>()
                .color = new Color(1, 1, 1, inactiveTopRowButtonOpacity);
    }

    public void SetCreatePlantButtonActiveness(bool active)
    {
        if (active)
            createPlantButton.gameObject.GetComponent<Image>()
                .color = new Color(1, 1, 1, 1);
        else
            createPlantButton.gameObject.GetComponent<Image>()
                .color = new Color(1, 1, 1, inactiveTopRowButtonOpacity);
    }

    public void SetCreateAnimalButtonActiveness(bool active)
    {
        if (active)
            createAnimalButton.gameObject.GetComponent<Image>()
                .color = new Color(1, 1, 1, 1);
        else
            createAnimalButton.gameObject.GetComponent<Image>()
                .color = new Color(1, 1, 1, inactiveTopRowButtonOpacity);
    }

    /// <summary>
    /// First resets every button to its unselected sprite, then highlights the one for the mode. A
    /// mode other than these three leaves every button unselected.
    /// </summary>
    public void SetTimeSpeedModus(TimeSpeedModus modus)
    {
        var i = 0;
        HoverToDelegate[] buttons = timeSpeedButtons;
        for (var count = buttons.Length; i < count; i++)
        {
            var button = buttons[i];
            button.gameObject.GetComponent<Image>()
                .sprite = timeSpeedButtonImages[i];
        }

        if (modus == TimeSpeedModus.Paused)
            timeSpeedButtons[0].GetComponent<Image>()
                .sprite = selectedTimeSpeedButtonImages[0];
        else if (modus == TimeSpeedModus.Normal)
            timeSpeedButtons[1].GetComponent<Image>()
                .sprite = selectedTimeSpeedButtonImages[1];
        else if (modus == TimeSpeedModus.Fastest)
            timeSpeedButtons[2].GetComponent<Image>()
                .sprite = selectedTimeSpeedButtonImages[3];
    }

    /// <summary>
    /// Plant mode pushes the focus values into the visualizations and opens the detail UI with the
    /// stat panel. Animal mode opens it without the stat panel. NoDetail hides the detail objects,
    /// restores the top row and time panel, and removes the callouts.
    /// </summary>
    public void SetDetailModus(DetailModus modus)
    {
        if (DetailModus.Plant == modus)
        {
            // Only three visualizations are checked; the two ground-water visualizations are used
            // right after and must be set as well.
            if (energyCreatedVisualization != null && energyUsedVisualization != null &&
                expectedNumberOfFruitsVisualization != null)
            {
                energyCreatedVisualization.amountOfEnergy = energyCreatedOfPlantInFocus;
                energyUsedVisualization.amountOfEnergy = energyUsedOfPlantInFocus;
                expectedNumberOfFruitsVisualization.amount = expectedAmountOfFruitsOfPlantInFocus;
                availableGroundWaterVisualization.amount = waterAvailableForPlantInFocus;
                groundWaterExtractionCapacityVisualization.amount = waterExtractionCapacityOfPlantInFocus;
                energyCreatedVisualization.UpdateView();
                energyUsedVisualization.UpdateView();
                expectedNumberOfFruitsVisualization.UpdateView();
                availableGroundWaterVisualization.UpdateView();
                // UpdateView runs after all amounts are assigned, so each visualization redraws
                // from the new values.
                groundWaterExtractionCapacityVisualization.UpdateView();
            }

            ActivateDetailViewUI(true);
        }
        else if (DetailModus.Animal == modus)
        {
            ActivateDetailViewUI(false);
        }
        else if (DetailModus.NoDetail == modus)
        {
            // Missing mutate button or age label means the scene has no detail UI; the hiding step
            // is skipped, but the time panel and callouts are still handled.
            if (mutateFruitButton != null && ageLabel != null)
            {
                var i = 0;
                GameObject[] detailObjects =
                {
                    mutateFruitButton.gameObject,
                    ageLabel.gameObject,
                    speciesLabel.gameObject,
                    statPanel,
                    timePanel,
                    closeCross.gameObject
                };
                var count = detailObjects.Length;
                while (i < count)
                {
                    // Individual entries may be null and are skipped; speciesLabel and closeCross
                    // must still be non-null, because the array reads their gameObject while it is
                    // built.
                    if (null != detailObjects[i])
                        detailObjects[i].SetActive(false);
                    i++;
                }

                SetTopRowButtonsActiveness(true);
            }

            // Shows the time panel again even in scenes without detail UI.
            if (timePanel != null)
                timePanel.SetActive(true);
            RemoveDetailExplanations();
        }
    }

    /// <summary>
    /// Turns on the detail UI: it sets the mutate button state, fades in the labels and panels, and
    /// hides the time panel and top row. The species text and age label are updated even when the
    /// scene lacks the detail widgets.
    /// </summary>
    public void ActivateDetailViewUI(bool showStatPanel)
    {
        if (mutateFruitButton != null && ageLabel != null)
        {
            // Mutating is offered only when it is allowed and creation is not locked; when
            // creation is locked, both explanatory texts stay hidden.
            if (mutateButtonIsActive && !lockCreation)
            {
                mutateFruitButton.GetComponent<Image>()
                    .color = new Color(1, 1, 1, opacityOfActiveMutateFruitButton);
                noMutationText.gameObject.SetActive(false);
                mutateFruitText.gameObject.SetActive(true);
            }
            else
            {
                mutateFruitButton.GetComponent<Image>()
                    .color = new Color(1, 1, 1, opacityOfInactiveMutateFruitButton);
                mutateFruitText.gameObject.SetActive(false);
                if (!lockCreation)
                    noMutationText.gameObject.SetActive(true);
            }

            var i = 0;
            Text[] labels = {ageLabel, speciesLabel};
            var count = labels.Length;
            while (i < count)
            {
                labels[i]
                    .gameObject.SetActive(true);
                // Setting the CanvasRenderer alpha to 0 first makes CrossFadeAlpha run from
                // invisible to opaque over 2 seconds; ignoreTimeScale is false, so the fade slows
                // or stops with Time.timeScale.
                labels[i]
                    .gameObject.GetComponent<CanvasRenderer>()
                    .SetAlpha(0);
                labels[i]
                    .CrossFadeAlpha(1, 2, false);
                i++;
            }

            // The mutate button and close cross always fade in; the stat panel joins them only for
            // plants.
            var fadingObjects = new UnityScript.Lang.Array(new[]
            {
                mutateFruitButton.gameObject,
                closeCross.gameObject
            });
            if (showStatPanel)
                fadingObjects.Push(statPanel.gameObject);
            var enumerator =
                UnityRuntimeServices.GetEnumerator(fadingObjects);
            while (enumerator.MoveNext())
            {
                // Each element is coerced back to GameObject because the UnityScript Array stores
                // plain objects.
                var fadingObject = RuntimeServices.Coerce(enumerator.Current, typeof(GameObject)) as GameObject;
                fadingObject.SetActive(true);
                if (animated)
                    UIAnimator.Fade(fadingObject.GetComponent<RectTransform>(), 2, 0, null);
            }

            // The time panel and top row are hidden only in scenes that have the detail widgets,
            // so the detail view never shares the screen with them.
            timePanel.SetActive(false);
            SetTopRowButtonsActiveness(false);
        }

        if (speciesLabel != null)
            speciesLabel.text = speciesNameOfOrganismInFocus;
        // Rewrites the age label from the stored age, so it matches the focus even when nothing
        // else changed.
        UpdateAgeOfOrganismInFocus(ageOfOrganismInFocus);
    }

    /// <summary>
    /// Fades the no-detail buttons to the given alpha, then the time panel. SetOpacityOfTimePanel
    /// reads timeSpeedButtons[0..2] directly, so that array must keep at least three slots.
    /// </summary>
    public void SetOpacityOfNoDetailViewItems(float opacity)
    {
        var i = 0;
        HoverToDelegate[] buttons = noDetailButtons;
        for (var count = buttons.Length; i < count; i++)
        {
            var button = buttons[i];
            SetOpacityOfGameObject(opacity, button.gameObject);
        }

        SetOpacityOfTimePanel(opacity);
    }

    /// <summary>
    /// Light labels take the opacity as given, dark labels take it scaled by darkLabelOpacity, and
    /// the stat panel takes it scaled by backgroundPanelOpacity. For example, 0.5 gives 0.5, 0.3
    /// and 0.085.
    /// </summary>
    public void SetOpacityOfPlantDetailViewItems(float opacity)
    {
        var i = 0;
        Text[] lightLabels = lightDetailViewTextLabels;
        var lightCount = lightLabels.Length;
        while (i < lightCount)
        {
            var label = lightLabels[i];
            // Only the alpha is replaced, so each label keeps its own RGB; SetOpacityOfGameObject
            // below instead resets the color to white.
            var color = label.color;
            color.a = opacity;
            label.color = color;
            i++;
        }

        var j = 0;
        Text[] darkLabels = darkDetailViewTextLabels;
        var darkCount = darkLabels.Length;
        while (j < darkCount)
        {
            var label = darkLabels[j];
            var color = label.color;
            color.a = opacity * darkLabelOpacity;
            label.color = color;
            j++;
        }

        var k = 0;
        var visualizationObjects = visualizations;
        var visualizationCount = visualizationObjects.Length;
        while (k < visualizationCount)
        {
            var visualization = visualizationObjects[k];
            // Every direct child of each visualization must carry an Image, because
            // SetOpacityOfGameObject writes to it without checking.
            var enumerator = UnityRuntimeServices.GetEnumerator(visualization.transform);
            while (enumerator.MoveNext())
            {
                var child = RuntimeServices.Coerce(enumerator.Current, typeof(Transform)) as Transform;
                SetOpacityOfGameObject(opacity, child.gameObject);
            }

            k++;
        }

        if (mutateFruitButton != null)
            SetOpacityOfGameObject(opacity, mutateFruitButton.gameObject);
        if (statPanel != null)
            SetOpacityOfGameObject(opacity * backgroundPanelOpacity, statPanel);
    }

    /// <summary>
    /// Null time buttons are skipped, and the panel background is scaled by backgroundPanelOpacity.
    /// The years indicator is drawn dimmer than the millenia indicator.
    /// </summary>
    public void SetOpacityOfTimePanel(float opacity)
    {
        var i = 0;
        HoverToDelegate[] timeButtons =
        {
            timeSpeedButtons[0],
            timeSpeedButtons[1],
            timeSpeedButtons[2],
            timeJumpButton
        };
        var count = timeButtons.Length;
        while (i < count)
        {
            if (null != timeButtons[i])
                SetOpacityOfGameObject(opacity, timeButtons[i].gameObject);
            i++;
        }

        if (timePanel != null)
            SetOpacityOfGameObject(opacity * backgroundPanelOpacity, timePanel);
        if (milleniaIndicator != null)
        {
            milleniaIndicator.color = new Color(1, 1, 1, opacity);
            // yearsIndicator is assumed present whenever milleniaIndicator is.
            yearsIndicator.color = new Color(1, 1, 1, opacity * darkLabelOpacity);
        }
    }

    /// <summary>
    /// Stores the age even when there is no label, so ActivateDetailViewUI and the health callout
    /// can use it later.
    /// </summary>
    public void UpdateAgeOfOrganismInFocus(int age)
    {
        ageOfOrganismInFocus = age;
        if (ageLabel != null)
        {
            // RuntimeServices.op_Addition concatenates the number and the suffix: 1 gives "1 day
            // old", while 0 and 12 give "0 days old" and "12 days old".
            if (age == 1)
                ageLabel.text = RuntimeServices.op_Addition(age, singularAgeLabelText);
            else
                ageLabel.text = RuntimeServices.op_Addition(age, pluralAgeLabelText);
        }
    }

    /// <summary>
    /// Splits a year count into whole millennia and the remainder. For example, 2345 gives "2
    /// millenia" and "345 years", and 1001 gives "1 millenium" and "1 year".
    /// </summary>
    public void UpdateTimeIndicators(int numberOfYears)
    {
        var millenia = (int) Mathf.Floor(numberOfYears * 1f / 1000f);
        var years = numberOfYears % 1000;
        if (millenia == 1)
            milleniaIndicator.text = RuntimeServices.op_Addition(millenia, singularMilleniaIndicatorText);
        else
            milleniaIndicator.text = RuntimeServices.op_Addition(millenia, pluralMilleniaIndicatorText);
        if (years == 1)
            yearsIndicator.text = RuntimeServices.op_Addition(years, singularYearsIndicatorText);
        else
            yearsIndicator.text = RuntimeServices.op_Addition(years, pluralYearsIndicatorText);
    }

    /// <summary>
    /// Rebuilds the plant callouts: a health/age bar and, for a leaf, a sunlight callout. Positions
    /// are matched left, right or middle to decide each callout's side.
    /// </summary>
    public void UpdatePlantDetailExplanations(bool animated)
    {
        // Any rebuild requested while an animated one is counted as busy is dropped entirely, not
        // queued.
        if (numberOfAnimationsCurrentlyBusy > 0)
            return;
        // Only animated rebuilds start the lock. A non-animated call runs and leaves the counter
        // at zero, so it never blocks the next call.
        if (numberOfAnimationsCurrentlyBusy == 0 && animated)
        {
            Invoke("AnimationNoLongerBusy", estimatedTimeOfDetailExplanationAnimation);
            numberOfAnimationsCurrentlyBusy++;
        }

        RemoveDetailExplanations();
        var bodyPartType = dynamicBodyPartClosestToCamera;
        if (RuntimeServices.EqualityOperator(bodyPartType, typeof(LeafDefinition)))
            dynamicBodyPartDetailExplanationScreenPosition = leafDetailExplanationScreenPosition;
        else if (RuntimeServices.EqualityOperator(bodyPartType, typeof(StamenDefinition)))
            dynamicBodyPartDetailExplanationScreenPosition = stamenDetailExplanationScreenPosition;
        else if (RuntimeServices.EqualityOperator(bodyPartType, typeof(StigmaDefinition)))
            dynamicBodyPartDetailExplanationScreenPosition = stigmaDetailExplanationScreenPosition;
        // Only two positions are considered: the health anchor and the body-part anchor.
        var screenPositions = new[]
        {
            healthDetailExplanationScreenPosition,
            dynamicBodyPartDetailExplanationScreenPosition
        };
        var leftMostPosition = Vector3.zero;
        var rightMostPosition = Vector3.zero;
        var middlePosition = Vector3.zero;
        var isOutermost = false;
        var positionCount = screenPositions.Length;
        // Vector3.zero serves as "unset" for left-most and right-most. Example: with health at
        // (100,200) and a leaf at (300,150), the first pass sets left and right to health; the
        // second moves right to the leaf and middle to health.
        for (var i = 0; i < positionCount; i++)
        {
            var position = screenPositions[i];
            isOutermost = false;
            if (!(leftMostPosition != Vector3.zero) || position.x < leftMostPosition.x)
            {
                middlePosition = leftMostPosition;
                leftMostPosition = position;
                isOutermost = true;
            }

            if (!(rightMostPosition != Vector3.zero) || position.x > rightMostPosition.x)
            {
                middlePosition = rightMostPosition;
                rightMostPosition = position;
                isOutermost = true;
            }

            if (!isOutermost)
                middlePosition = position;
        }

        // The middle callout points down when it is below the outer point on its own half of the
        // screen: the left-most point when on the left half, the right-most point otherwise.
        var middleOnLeftHalf = middlePosition.x < screenWidth * 0.5f;
        var middleIsLower = middleOnLeftHalf;
        if (middleOnLeftHalf)
        {
            middleIsLower = middlePosition.y < leftMostPosition.y;
        }

        if (!middleIsLower)
        {
            middleIsLower = !middleOnLeftHalf;
            if (!middleOnLeftHalf)
            {
                middleIsLower = middlePosition.y < rightMostPosition.y;
            }
        }

        var middlePointsDown = middleIsLower;
        var healthToLeft = false;
        var healthPointsDown = false;
        // The first match wins. Because middle can equal an outer point, as in the example above,
        // the left-most and right-most checks are made before the middle check.
        if (healthDetailExplanationScreenPosition == leftMostPosition)
        {
            healthToLeft = true;
        }
        else if (healthDetailExplanationScreenPosition == rightMostPosition)
        {
            healthToLeft = false;
        }
        else if (healthDetailExplanationScreenPosition == middlePosition)
        {
            healthToLeft = middleOnLeftHalf;
            healthPointsDown = middlePointsDown;
        }

        // Whatever the branches above chose, the health callout is drawn with pointsDown false.
        healthPointsDown = false;
        var healthExplanation = CreateDetailExplanation();
        healthExplanation.barLeftBackGroundPrefab = healthBarLeftBackGroundPrefab;
        healthExplanation.barRightBackGroundPrefab = healthBarRightBackGroundPrefab;
        healthExplanation.barLeftForeGroundPrefab = healthBarLeftForeGroundPrefab;
        healthExplanation.barRightForeGroundPrefab = healthBarRightForeGroundPrefab;
        healthExplanation.barForeGroundColor = healthBarForeGroundColor;
        healthExplanation.secondBarForeGroundColor = ageBarForeGroundColor;
        // Casting to int drops the fraction, so 7.9 health shows as 7. Age is drawn as a second
        // bar against the maximum age.
        healthExplanation.amount = (int) healthOfFocusedPlant;
        healthExplanation.maximumAmount = (int) maximumHealthOfFocusedPlant;
        healthExplanation.labelText = "Health";
        healthExplanation.secondAmount = ageOfOrganismInFocus;
        healthExplanation.secondMaximumAmount = maximumAgeOfOrganismInFocus;
        healthExplanation.secondLabelText = "Age";
        healthExplanation.Draw(healthDetailExplanationScreenPosition, healthPointsDown, healthToLeft,
            DetailExplanationType.Health, animated);
        var bodyPartExplanation = CreateDetailExplanation();
        // Replaces the dot prefabs from CreateDetailExplanation with a single slot, which the leaf
        // case fills with the sunlight prefab.
        bodyPartExplanation.objectPrefabs = new GameObject[1];
        var bodyPartToLeft = false;
        var bodyPartPointsDown = false;
        if (dynamicBodyPartDetailExplanationScreenPosition == leftMostPosition)
        {
            bodyPartToLeft = true;
        }
        else if (dynamicBodyPartDetailExplanationScreenPosition == rightMostPosition)
        {
            bodyPartToLeft = false;
        }
        else if (dynamicBodyPartDetailExplanationScreenPosition == middlePosition)
        {
            bodyPartToLeft = middleOnLeftHalf;
            bodyPartPointsDown = middlePointsDown;
        }

        // Whatever the branches above chose, the body-part callout is drawn pointing down.
        bodyPartPointsDown = true;
        // Drawing happens only for a non-zero position and a leaf; for the other body-part types
        // the callout is created but stays undrawn.
        if (dynamicBodyPartDetailExplanationScreenPosition != Vector3.zero)
        {
            var closestBodyPartType = dynamicBodyPartClosestToCamera;
            if (RuntimeServices.EqualityOperator(closestBodyPartType, typeof(LeafDefinition)))
            {
                bodyPartExplanation.objectPrefabs[0] = sunLightPrefab;
                bodyPartExplanation.amount = (int) sunlightCollectedInLeafClosestToCamera;
                bodyPartExplanation.labelText = "Sunlight collected";
                bodyPartExplanation.Draw(dynamicBodyPartDetailExplanationScreenPosition, bodyPartPointsDown,
                    bodyPartToLeft, DetailExplanationType.Leaf, animated);
            }
        }

        // The ovule callout is created without being drawn. All three callouts are stored so
        // RemoveDetailExplanations disposes of each one on the next rebuild or mode change.
        var ovuleExplanation = CreateDetailExplanation();
        detailExplanationViews = new[]
        {
            healthExplanation,
            bodyPartExplanation,
            ovuleExplanation
        };
    }

    /// <summary>
    /// Same throttle as the plant version. It draws a single hunger bar at the hunger anchor,
    /// placed to the left and not pointing down, with the bar colored ageBarForeGroundColor.
    /// </summary>
    public void UpdateAnimalDetailExplanations(bool animated)
    {
        if (numberOfAnimationsCurrentlyBusy > 0)
            return;
        if (numberOfAnimationsCurrentlyBusy == 0 && animated)
        {
            Invoke("AnimationNoLongerBusy", estimatedTimeOfDetailExplanationAnimation);
            numberOfAnimationsCurrentlyBusy++;
        }

        RemoveDetailExplanations();
        var detailExplanationView = CreateDetailExplanation();
        detailExplanationView.barLeftBackGroundPrefab = healthBarLeftBackGroundPrefab;
        detailExplanationView.barRightBackGroundPrefab = healthBarRightBackGroundPrefab;
        detailExplanationView.barLeftForeGroundPrefab = healthBarLeftForeGroundPrefab;
        detailExplanationView.barRightForeGroundPrefab = healthBarRightForeGroundPrefab;
        detailExplanationView.barForeGroundColor = ageBarForeGroundColor;
        // Hunger values are truncated to int before drawing, e.g. 3.6 of 10 shows as 3 of 10.
        detailExplanationView.amount = (int) hungerOfFocusedAnimal;
        detailExplanationView.maximumAmount = (int) maximumHungerOfFocusedAnimal;
        detailExplanationView.labelText = "Hunger";
        detailExplanationView.Draw(hungerDetailExplanationScreenPosition, false, true, DetailExplanationType.Hunger,
            animated);
        detailExplanationViews = new[]
        {
            detailExplanationView
        };
    }

    /// <summary>
    /// Configures a new callout with the shared prefabs and parents its root under the canvas.
    /// Callers must keep the returned view in detailExplanationViews, or RemoveDetailExplanations
    /// will never remove it.
    /// </summary>
    public DetailExplanationView CreateDetailExplanation()
    {
        var explanation = new DetailExplanationView(detailExplanationCirclePrefab, detailExplanationDiagonalLinePrefab,
            visualizationBackgroundPrefab);
        explanation.emptyObjectPrefabs = orderedEmptyEnergyDotPrefabs;
        explanation.objectPrefabs = orderedEnergyDotPrefabs;
        explanation.halveObjectPrefab = halveEnergyDotPrefab;
        explanation.longBackgroundPrefab = longVisualizationBackgroundPrefab;
        explanation.parentObject.transform.parent = canvas.transform;
        return explanation;
    }

    /// <summary>
    /// Calls Remove on every stored callout, then empties the array, so a second call in a row does
    /// nothing.
    /// </summary>
    public void RemoveDetailExplanations()
    {
        var i = 0;
        DetailExplanationView[] views = detailExplanationViews;
        for (var count = views.Length; i < count; i++)
        {
            var detailExplanationView = views[i];
            detailExplanationView.Remove();
        }

        detailExplanationViews = new DetailExplanationView[0];
    }

    /// <summary>
    /// Called by name through Invoke in the two Update...DetailExplanations methods, so renaming it
    /// breaks the throttle release.
    /// </summary>
    public void AnimationNoLongerBusy()
    {
        numberOfAnimationsCurrentlyBusy--;
    }

    /// <summary>
    /// Dereferences timePanel directly, so it must be assigned before this is called.
    /// </summary>
    public void SetTimePanelActiveness(bool activiness)
    {
        timePanel.SetActive(activiness);
    }

    /// <summary>
    /// Shows or hides each top-row button. In sandbox mode the objective button is then hidden
    /// again and the sandbox panel follows the flag; otherwise the objective panel follows it.
    /// </summary>
    public void SetTopRowButtonsActiveness(bool activiness)
    {
        var i = 0;
        HoverToDelegate[] buttons = topRowButtons;
        for (var count = buttons.Length; i < count; i++)
        {
            var button = buttons[i];
            button.gameObject.SetActive(activiness);
        }

        if (sandBoxModus)
        {
            objectiveButton.gameObject.SetActive(false);
            sandBoxPanel.gameObject.SetActive(activiness);
        }
        else if (objectivePanel != null)
        {
            objectivePanel.gameObject.SetActive(activiness);
        }
    }

    /// <summary>
    /// Runs the scene fade-out on the black background when one is assigned; without one it does
    /// nothing.
    /// </summary>
    public void FadeOut()
    {
        if (blackBackground != null)
            UITools.FadeOutScene(blackBackground);
    }

    /// <summary>
    /// Toggles the done button (and the redesign button when asked) and the "introducing species"
    /// text. When turned on with animation, the buttons fly in from fixed offsets.
    /// </summary>
    public void SetPlacementViewActivity(bool active, bool includeRedesignButton)
    {
        if (doneButton != null)
        {
            doneButton.gameObject.SetActive(active);
            if (includeRedesignButton)
                redesignButton.gameObject.SetActive(active);
            if (active && animated)
            {
                UIAnimator.FlyInFrom(doneButton.GetComponent<RectTransform>(), new Vector3(60, 117, 0), 10, 0, null);
                if (includeRedesignButton)
                    UIAnimator.FlyInFrom(redesignButton.GetComponent<RectTransform>(), new Vector3(-70, -47, 0), 10,
                        0, null);
            }
        }

        if (speciesNameIntroductionDuringPlacement != null)
        {
            // The text is rebuilt on every call, so nextSpeciesName must be set before it.
            speciesNameIntroductionDuringPlacement.text = RuntimeServices.op_Addition(introducingSpeciesText,
                nextSpeciesName);
            speciesNameIntroductionDuringPlacement.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Flies in the time panel, then the top-row buttons staggered by 0.2 delay steps (0 to 0.8).
    /// The objective button follows at 1, and the objective panel fades in, unless in sandbox mode.
    /// </summary>
    public void FlyInUI()
    {
        UIAnimator.FlyInFrom(timePanel.GetComponent<RectTransform>(), new Vector3(-95, 40, 0), 10, 0, null);
        FlyInTopRowButton(createPlantButton, 0);
        FlyInTopRowButton(createAnimalButton, 0.2f);
        FlyInTopRowButton(worldViewModusButton, 0.4f);
        FlyInTopRowButton(cellInfoButton, 0.6f);
        FlyInTopRowButton(speciesListViewButton, 0.8f);
        if (!sandBoxModus)
        {
            FlyInTopRowButton(objectiveButton, 1);
            UIAnimator.Fade(objectivePanel.gameObject.GetComponent<RectTransform>(), 0.5f, 1, null);
        }
    }

    /// <summary>
    /// Passes a starting point 75 units above the button's anchored position, so the button arrives
    /// from above its resting place.
    /// </summary>
    public void FlyInTopRowButton(HoverToDelegate button, float delay)
    {
        var component = button.gameObject.GetComponent<RectTransform>();
        UIAnimator.FlyInFrom(component, component.anchoredPosition + new Vector2(0, 75), 1, delay, null);
    }

    /// <summary>
    /// Bakes the gradient into a 100-by-1 texture and shows it as the legend sprite, with
    /// mode-specific end captions.
    /// </summary>
    public void ShowLegendWithGradient(Gradient gradient, SoilInfoModus modus)
    {
        // The earlier active state is read before activation, so the fly-in plays only when the
        // legend was hidden, not when the gradient is merely swapped.
        var activeSelf = legend.gameObject.activeSelf;
        legend.gameObject.SetActive(true);
        var textureWidth = 100;
        var texture2D = new Texture2D(textureWidth, 1, TextureFormat.ARGB32, false);
        for (var i = 0; i < textureWidth; i++)
            texture2D.SetPixel(i, 0, gradient.Evaluate(1f * i / (1f * textureWidth)));
        texture2D.Apply();
        // 100 pixels per unit with a centered pivot; a new texture and sprite are created on every
        // call.
        legend.sprite = Sprite.Create(texture2D,
            new Rect(0, 0, texture2D.width, texture2D.height),
            new Vector2(0.5f, 0.5f),
            100);
        leftLegendLabel.text = (leftTegendLabelTexts[modus] as string);
        rightLegendLabel.text = (rightTegendLabelTexts[modus] as string);
        if (animated && !activeSelf)
        {
            var component = legend.GetComponent<RectTransform>();
            UIAnimator.FlyInFrom(component, new Vector3(-196, -43, 0), 3, 0, null);
        }
    }

    /// <summary>
    /// Hides the legend. If a UIAnimator is attached, it restores the position stored in Start and
    /// destroys that component, so the next fly-in starts from the original place.
    /// </summary>
    public void RemoveLegend()
    {
        legend.gameObject.SetActive(false);
        var uiAnimator =
            legend.GetComponent<UIAnimator>();
        if (uiAnimator != null)
        {
            legend.gameObject.GetComponent<RectTransform>()
                .position = originalLegendPosition;
            Destroy(uiAnimator);
        }
    }

    /// <summary>
    /// Uses a large attention getter parented to the cell info button, so the marker moves and
    /// hides with it.
    /// </summary>
    public void PutAttentionGetterOnCellInfoButton()
    {
        PutAttentionGetterOnLocation(cellInfoButton.GetComponent<RectTransform>().position, false,
            cellInfoButton.transform);
    }

    /// <summary>
    /// Marks the fastest time-speed button (index 2).
    /// </summary>
    public void PutAttentionGetterOnTimeSpeedPanel()
    {
        PutAttentionGetterOnLocation(
            timeSpeedButtons[2].GetComponent<RectTransform>().position, false, timeSpeedButtons[2].transform);
    }

    /// <summary>
    /// Adds a fixed offset to the placeholder position before placing a large marker there.
    /// </summary>
    public void PutAttentionGetterOnCameraPresetButton()
    {
        var vector3 = new Vector3(2.8f, 7.1f, 0);
        PutAttentionGetterOnLocation(cameraPresetPlaceHolder.GetComponent<RectTransform>().position + vector3, false,
            cameraPresetPlaceHolder);
    }

    /// <summary>
    /// Creates a small or large marker at the given position. When a parent is given it is attached
    /// with worldPositionStays true, which keeps the location, and resized to 100 by 100. Every
    /// marker is recorded for later dismissal.
    /// </summary>
    public Image PutAttentionGetterOnLocation(Vector3 location, bool small, Transform parent)
    {
        Image image = null;
        if (small)
            image = Instantiate(smallAttentionGetterPrefab, location, Quaternion.identity);
        else
            image = Instantiate(largeAttentionGetterPrefab, location, Quaternion.identity);
        if (parent != null)
        {
            image.transform.SetParent(parent, true);
            image.GetComponent<RectTransform>()
                .sizeDelta = new Vector2(100, 100);
        }

        currentAttentionGetters.Push(image);
        return image;
    }

    /// <summary>
    /// Destroys every recorded marker's GameObject, then starts a fresh list, so markers already
    /// gone are simply dropped.
    /// </summary>
    public void DismissAllAttentionGetters()
    {
        if (!RuntimeServices.EqualityOperator(currentAttentionGetters, null))
        {
            var enumerator = UnityRuntimeServices.GetEnumerator(currentAttentionGetters);
            while (enumerator.MoveNext())
            {
                var image = RuntimeServices.Coerce(enumerator.Current, typeof(Image)) as Image;
                if (image.gameObject != null)
                {
                    Destroy(image.gameObject);
                    UnityRuntimeServices.Update(enumerator, image);
                }
            }

            currentAttentionGetters = new UnityScript.Lang.Array();
        }
    }

    /// <summary>
    /// Builds one button per entry in positions, loading its normal, hovered and selected sprites
    /// from the scenario's bundle. Index 2, for example, loads "preset2", "preset2_hovered" and
    /// "preset2_selected".
    /// </summary>
    public void ShowCameraPresetButtons(int scenarioIndex, Vector2[] positions, Vector2[] sizes)
    {
        // Scenario index 999 is mapped to bundle 0; any other index must be within
        // scenarioBundles.
        if (scenarioIndex == 999)
            scenarioIndex = 0;
        cameraPresetButtons = new HoverToDelegate[positions.Length];
        cameraPresetButtonSpritesNormal = new Sprite[positions.Length];
        cameraPresetButtonSpritesHovered = new Sprite[positions.Length];
        // The arrays are sized from positions, and sizes is read with the same index, so sizes
        // needs at least as many entries.
        cameraPresetButtonSpritesSelected = new Sprite[positions.Length];
        var presetIndex = 0;
        GameObject gameObject = null;
        var assetBundle = scenarioBundles[scenarioIndex];
        var array = positions;
        var length = array.Length;
        for (var i = 0; i < length; i++)
        {
            cameraPresetButtonSpritesNormal[presetIndex] =
                assetBundle.LoadAsset<Sprite>(RuntimeServices.op_Addition("preset", presetIndex));
            cameraPresetButtonSpritesHovered[presetIndex] =
                assetBundle.LoadAsset<Sprite>(RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition("preset", presetIndex), "_hovered"));
            cameraPresetButtonSpritesSelected[presetIndex] =
                assetBundle.LoadAsset<Sprite>(RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition("preset", presetIndex), "_selected"));
            gameObject = new GameObject("CameraPresetButton");
            gameObject.transform.SetParent(cameraPresetPlaceHolder);
            (gameObject.AddComponent(typeof(Image)) as Image).sprite = cameraPresetButtonSpritesNormal[presetIndex];
            var component = gameObject.GetComponent<RectTransform>();
            component.localPosition = new Vector3(array[i].x, array[i].y, 0);
            component.sizeDelta = sizes[presetIndex];
            // Anchor and pivot are the top-right corner, so each localPosition is measured from
            // that corner of the placeholder.
            component.anchorMin = new Vector2(1, 1);
            component.anchorMax = new Vector2(1, 1);
            component.pivot = new Vector2(1, 1);
            cameraPresetButtons[presetIndex] =
                (gameObject.AddComponent(typeof(HoverToDelegate)) as HoverToDelegate);
            presetIndex++;
        }
    }

    /// <summary>
    /// Requires ShowCameraPresetButtons to have run first; before that cameraPresetButtons is
    /// unassigned.
    /// </summary>
    public void SetCameraPresetButtonActivity(bool active)
    {
        var i = 0;
        HoverToDelegate[] buttons = cameraPresetButtons;
        for (var count = buttons.Length; i < count; i++)
        {
            var presetButton = buttons[i];
            presetButton.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// The selected button is skipped so it keeps its selected sprite. Among the others, the
    /// hovered one gets the hovered sprite and the rest return to normal.
    /// </summary>
    public void HoverCameraPresetButton(HoverToDelegate button)
    {
        var presetIndex = 0;
        var i = 0;
        HoverToDelegate[] buttons = cameraPresetButtons;
        for (var count = buttons.Length; i < count; i++)
        {
            var presetButton = buttons[i];
            if (presetIndex == indexOfSelectedCameraPresetButton)
            {
                presetIndex++;
                continue;
            }

            if (button == presetButton)
                presetButton.gameObject.GetComponent<Image>().sprite = cameraPresetButtonSpritesHovered[presetIndex];
            else
                presetButton.gameObject.GetComponent<Image>().sprite = cameraPresetButtonSpritesNormal[presetIndex];
            presetIndex++;
        }
    }

    /// <summary>
    /// Highlights the matching button and records its index. If no button matches, all are reset to
    /// normal and the previous index is kept.
    /// </summary>
    public void SelectCameraPresetButton(HoverToDelegate button)
    {
        var presetIndex = 0;
        var i = 0;
        HoverToDelegate[] buttons = cameraPresetButtons;
        for (var count = buttons.Length; i < count; i++)
        {
            var presetButton = buttons[i];
            if (button == presetButton)
            {
                presetButton.gameObject.GetComponent<Image>().sprite = cameraPresetButtonSpritesSelected[presetIndex];
                indexOfSelectedCameraPresetButton = presetIndex;
            }
            else
            {
                presetButton.gameObject.GetComponent<Image>().sprite = cameraPresetButtonSpritesNormal[presetIndex];
            }

            presetIndex++;
        }
    }

    /// <summary>
    /// Index -1 means "no selection" and is ignored, as is any index past the end of the button
    /// array.
    /// </summary>
    public void SelectCameraPresetButtonWithIndex(int index)
    {
        if (index == -1)
            return;
        if (index >= cameraPresetButtons.Length)
            return;
        SelectCameraPresetButton(cameraPresetButtons[index]);
    }

    /// <summary>
    /// Writes to the first child Text of the objective panel. Text under 50 characters uses size 12
    /// and longer text size 10, so 49 characters gives 12 and 50 gives 10.
    /// </summary>
    public void UpdateObjectiveText(string objectiveDescription)
    {
        var component = objectivePanel.gameObject.transform.GetChild(0).gameObject
            .GetComponent<Text>();
        component.text = objectiveDescription;
        if (objectiveDescription.Length < 50)
            component.fontSize = 12;
        else
            component.fontSize = 10;
    }

    public void ShowNotification(AbstractNotification notification)
    {
        // Removing first keeps at most one notification on screen.
        RemoveCurrentNotification();
        currentNotification = Instantiate(notificationTemplate);
        // worldPositionStays false keeps the template's local layout under the canvas instead of
        // its world placement.
        currentNotification.gameObject.transform.SetParent(canvas.transform, false);
        currentNotification.gameObject.SetActive(true);
        UIAnimator.FlyInFrom(currentNotification, new Vector3(0, -85, 0), 2, 0, null);
        // NotificationRemover is passed to the fade-out as its completion callback, so the
        // notification destroys itself when the fade ends.
        UIAnimator.FadeOut(currentNotification, 2, notificationDuration, new NotificationRemover(this));
        currentNotification.transform.Find("NotificationText").gameObject.GetComponent<Text>()
            .text = notification.GetTextualForm();
        // The button is exposed so other code can react to clicks on the current notification.
        currentNotificationButton =
            (currentNotification.transform.Find("NotificationButton").gameObject
                .GetComponent<HoverToDelegate>());
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so any template in the array can be
    /// picked; the sentence is chosen only when the view opens.
    /// </summary>
    public void ToggleTimeJumpWaitingView(bool active)
    {
        timeJumpWaitingView.SetActive(active);
        if (active)
        {
            chosenWittySentence = timeJumpWittyTextContents[
                UnityEngine.Random.Range(0, timeJumpWittyTextContents.Length)];
            UpdateNrOfDaysInTimeJumpWaitingView();
        }
    }

    public void UpdateNrOfDaysInTimeJumpWaitingView()
    {
        // Concatenating with an empty string turns the count into text, e.g. 365 gives
        // "...simulate 365 years of nature selecting."
        timeJumpWittyText.text = chosenWittySentence.Replace("{{NR_OF_DAYS_TO_JUMP}}",
            RuntimeServices.op_Addition(string.Empty, nrOfDaysToDoInCurrentTimeJump));
    }

    /// <summary>
    /// Destroying the GameObject also makes the field compare equal to null under Unity's overload,
    /// so a later call skips the destroy.
    /// </summary>
    public void RemoveCurrentNotification()
    {
        if (currentNotification != null)
            Destroy(currentNotification.gameObject);
    }

    /// <summary>
    /// Replaces the whole color with white at the given alpha. The object must have an Image, since
    /// no null check is made.
    /// </summary>
    public void SetOpacityOfGameObject(float opacity, GameObject gameObject)
    {
        Image image = null;
        image = gameObject.GetComponent<Image>();
        image.color = new Color(1, 1, 1, opacity);
    }

    /// <summary>
    /// Adapter that lets UIAnimator call back into the view through Boo's ICallable interface; Call
    /// ignores its arguments and removes the current notification.
    /// </summary>
    private class NotificationRemover : Boo.Lang.ICallable
    {
        private readonly WorldUIView view;

        public NotificationRemover(WorldUIView view)
        {
            this.view = view;
        }

        public object Call(object[] args)
        {
            view.RemoveCurrentNotification();
            return null;
        }
    }
}
