/*
 * Drives the plant editor's side panel. It pushes plant statistics into energy, amount, bar and
 * line visualizations, switches which stats panel and tab is shown, and places attention-getter
 * markers and tutorial messages for guided steps. Start fills the problem text table, hands over
 * to the base class, then copies the canvas scale factor into the visualizations. Each Show*Stats
 * method first calls DeactivateAllDetailModi, which hides every detail panel and grays every stats
 * tab button, then turns one panel back on. Markers made by PutAttentionGetterOnLocation stay in
 * currentAttentionGetters until DismissAttentionGetters destroys them and starts a new empty list.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

/// <summary>
/// Members used here but not declared in this class (orderedTabButtons, bodyPartShapeButtons,
/// problemStrings, sideBarCollectionObject, cancelButton, shapeChildrenIconSize, LoadIconForShape)
/// come from the AbstractEditorUIView base chain.
/// </summary>
[Serializable]
public class PlantEditorUIView : AbstractEditorUIView
{

	public Canvas uiCanvas;
	/// <summary>
	/// Only touched by HideComplexBodyPartTabs, which hides every entry.
	/// </summary>
	public HoverToDelegate[] complexBodyPartTabButtons;
	/// <summary>
	/// Positions 0 to 4 are used by ShowGeneralStats, ShowIncomingResourcesStats, ShowEnergyStats,
	/// ShowEnvironmentStats and ShowEdibilityStats in that order. Selection is shown through the
	/// alpha of the Image on each button's first child, so each button needs such a child.
	/// </summary>
	public GameObject[] statsTabButtons;
	public GameObject generalStatsCollectionObject;
	public GameObject leafStatsCollectionObject;
	public GameObject incomingResourcesStatsCollectionObject;
	public GameObject energyStatsCollectionObject;
	public GameObject environmentStatsCollectionObject;
	public GameObject edibilityStatsCollectionObject;
	public HoverToDelegate generalStatsTab;
	public HoverToDelegate incomingResourcesTab;
	public HoverToDelegate energyTab;
	public HoverToDelegate environmentTab;
	public HoverToDelegate edibilityTab;
	public EnergyVisualizationView energyCreatedVisualization;
	public EnergyVisualizationView energyUsedVisualization;
	public EnergyVisualizationView energyProfitVisualization;
	public EnergyVisualizationView energyNeededForFruitVisualization;
	public AmountVisualizationView expectedFruitsVisualization;
	public BarView energyCreatedBarVisualization;
	public BarView energyUsedBarVisualization;
	public BarView energyProfitBarVisualization;
	public BarView energyNeededForFruitBarVisualization;
	public AmountVisualizationView stemVisualization;
	public AmountVisualizationView leavesVisualization;
	public AmountVisualizationView rootsVisualization;
	public AmountVisualizationView usedSunLightVisualization;
	public AmountVisualizationView unusedSunLightVisualization;
	public AmountVisualizationView usedWaterVisualization;
	public AmountVisualizationView unusedWaterVisualization;
	public EnergyVisualizationView resultingEnergyVisualization;
	public BarView resultingEnergyBarVisualization;
	public Image smallAttentionGetterPrefab;
	public Image largeAttentionGetterPrefab;
	/// <summary>
	/// Holds the marker Images made by PutAttentionGetterOnLocation.
	/// UpdateAttentionGetterAndTutorialMessagePosition moves only the entry at index 0.
	/// </summary>
	public UnityScript.Lang.Array currentAttentionGetters = new UnityScript.Lang.Array();
	public Text leafMinimumTemperateText;
	public Text leafMaximumTemperatureText;
	public AmountVisualizationView sunLightCaughtVisualization;
	public AmountVisualizationView waterLossVisualization;
	public AmountVisualizationView leafWindResistanceVisualization;
	public Image parentImage;
	public GameObject childrenImagesCollectionObject;
	public Text noneText;
	public Text plantMinimumTemperatureText;
	public Text plantMaximumTemperatureText;
	public AmountVisualizationView plantWindResistanceVisualization;
	public AmountVisualizationView plantRequiredSoftnessVisualization;
	public LineAmountView rootDepthVisualization;
	/// <summary>
	/// Index 1 is shown when the stem is edible and index 0 when it is not, so the array needs at
	/// least two sprites.
	/// </summary>
	public Sprite[] booleanVisualizationIcons;
	public Image stemEdibleVisualization;
	public LineAmountView ediblePartHeightVisualization;
	public float numberOfSecondsToWaitBeforeAttentionGetter = 10f;
	/// <summary>
	/// These three flags are ANDed with the requested state in SetStatsTabButtonActivity, so a
	/// disabled tab stays hidden even when the stats tabs are shown.
	/// </summary>
	public bool resourcesTabsEnabled = false;
	public bool environmentTabEnabled = false;
	public bool edibilityFeaturesEnabled = false;
	public ToggleView barkToggle;
	/// <summary>
	/// Indexed directly by ShowTutorialMessageWithIndexOnLocation, and all entries are moved or
	/// hidden together by the other tutorial methods.
	/// </summary>
	public Image[] tutorialMessages;

	public override void Start()
	{
		// The player-facing problem texts are keyed by OrganismProblem values and assigned to
		// problemStrings before base.Start is called.
		Hashtable problems = new Hash();
		problems.Add(OrganismProblem.NoOvules, "This plant has no ovules to grow fruits!");
		problems.Add(OrganismProblem.NotEnoughWater, "This plant is too large, it needs more water!");
		problems.Add(OrganismProblem.UsingTooMuchEnergy, "This plant uses too much energy because of its size!");
		problems.Add(OrganismProblem.NotEnoughSunLight, "This plant needs more sunlight!");
		this.problemStrings = problems;
		base.Start();
		// Each energy view gets the canvas scale factor once at startup, so later UpdateView calls
		// size against the current canvas scaling.
		foreach (EnergyVisualizationView visualization in new EnergyVisualizationView[] { this.energyCreatedVisualization, this.energyUsedVisualization, this.energyNeededForFruitVisualization, this.energyProfitVisualization }) {
			visualization.canvasScaleFactor = this.uiCanvas.scaleFactor;
		}
		// This list also holds the leaf visualizations that ShowLeafStats fills, so they are
		// scaled even though UpdateStatistics never refreshes them.
		foreach (AmountVisualizationView amountVisualization in new AmountVisualizationView[] {
			this.expectedFruitsVisualization,
			this.sunLightCaughtVisualization,
			this.waterLossVisualization,
			this.leafWindResistanceVisualization,
			this.stemVisualization,
			this.leavesVisualization,
			this.rootsVisualization,
			this.usedSunLightVisualization,
			this.unusedSunLightVisualization,
			this.usedWaterVisualization,
			this.unusedWaterVisualization,
			this.plantRequiredSoftnessVisualization,
			this.plantWindResistanceVisualization
		}) {
			amountVisualization.canvasScaleFactor = this.uiCanvas.scaleFactor;
		}
	}

	/// <summary>
	/// All values are assigned first, a few are clamped, and only then is UpdateView called on
	/// every view, so each redraw sees the complete set. The energy bars all take energyCreated as
	/// their maximum. For example, with 100 created and 40 used, the used bar is filled to 40 of
	/// 100.
	/// </summary>
	public virtual void UpdateStatistics(float energyCreated, float energyUsed, float energyProfit, float energyNeededPerFruit, int expectedNumberOfFruits, float sunLightCollectedByStem, float sunLightCollectedByLeaves, float waterCollectedByRoots, float sunLightUsed, float unusedSunLight, float waterUsed, float unusedWater, float minimumTemperature, float maximumTemperature, float windResistance, float requiredSoilSoftness, float relativeRootDepth, bool edible, float lowestEdiblePart)
	{
		this.energyCreatedVisualization.amountOfEnergy = energyCreated;
		this.energyUsedVisualization.amountOfEnergy = energyUsed;
		this.energyProfitVisualization.amountOfEnergy = energyProfit;
		this.energyNeededForFruitVisualization.amountOfEnergy = energyNeededPerFruit;
		this.expectedFruitsVisualization.amount = Mathf.Round((float)expectedNumberOfFruits);
		// The scale factor is copied again on every update because the bar views are not covered
		// by the loops in Start.
		this.energyUsedBarVisualization.scaleFactor = this.uiCanvas.scaleFactor;
		this.energyUsedBarVisualization.maximumAmount = energyCreated;
		this.energyUsedBarVisualization.amount = energyUsed;
		this.energyProfitBarVisualization.scaleFactor = this.uiCanvas.scaleFactor;
		this.energyProfitBarVisualization.maximumAmount = energyCreated;
		this.energyProfitBarVisualization.amount = energyProfit;
		this.energyNeededForFruitBarVisualization.scaleFactor = this.uiCanvas.scaleFactor;
		this.energyNeededForFruitBarVisualization.maximumAmount = energyCreated;
		this.energyNeededForFruitBarVisualization.amount = energyNeededPerFruit;
		this.stemVisualization.amount = Mathf.Round(sunLightCollectedByStem);
		this.leavesVisualization.amount = Mathf.Round(sunLightCollectedByLeaves);
		this.rootsVisualization.amount = Mathf.Round(waterCollectedByRoots);
		// Used and unused parts are scaled against the rounded total, not rounded on their own, so
		// the parts line up with the rounded total shown for stem plus leaves.
		this.usedSunLightVisualization.amount = this.RoundTakingIntoAccountARoundedTotal(sunLightUsed, sunLightCollectedByLeaves + sunLightCollectedByStem);
		this.unusedSunLightVisualization.amount = this.RoundTakingIntoAccountARoundedTotal(unusedSunLight, sunLightCollectedByLeaves + sunLightCollectedByStem);
		this.usedWaterVisualization.amount = this.RoundTakingIntoAccountARoundedTotal(waterUsed, waterCollectedByRoots);
		this.unusedWaterVisualization.amount = this.RoundTakingIntoAccountARoundedTotal(unusedWater, waterCollectedByRoots);
		this.resultingEnergyBarVisualization.scaleFactor = this.uiCanvas.scaleFactor;
		this.resultingEnergyBarVisualization.maximumAmount = energyCreated;
		// The resulting-energy bar always sits full, because amount and maximum are both
		// energyCreated.
		this.resultingEnergyBarVisualization.amount = energyCreated;
		// Wind resistance is capped at 5 and temperatures are held within -50 to 50 before
		// display. For example, a minimum of -80 is shown as "-50°".
		if (windResistance > 5f) {
			windResistance = 5f;
		}
		if (minimumTemperature < -50f) {
			minimumTemperature = -50;
		}
		if (maximumTemperature > 50f) {
			maximumTemperature = 50;
		}
		// Boo's op_Addition joins the float and the degree sign into the label text.
		this.plantMinimumTemperatureText.text = RuntimeServices.op_Addition(minimumTemperature, "°");
		this.plantMaximumTemperatureText.text = RuntimeServices.op_Addition(maximumTemperature, "°");
		this.plantWindResistanceVisualization.amount = windResistance;
		// Soil softness is multiplied by 5 for the amount view. For example, 0.4 is shown as 2.
		this.plantRequiredSoftnessVisualization.amount = requiredSoilSoftness * 5;
		this.rootDepthVisualization.SetToPosition(relativeRootDepth);
		if (edible) {
			this.stemEdibleVisualization.sprite = this.booleanVisualizationIcons[1];
		}
		else {
			this.stemEdibleVisualization.sprite = this.booleanVisualizationIcons[0];
		}
		this.ediblePartHeightVisualization.SetToPosition(lowestEdiblePart);
		// Views are refreshed only after every field above is set.
		foreach (EnergyVisualizationView visualization in new EnergyVisualizationView[] {
			this.energyCreatedVisualization,
			this.energyUsedVisualization,
			this.energyProfitVisualization,
			this.energyNeededForFruitVisualization
		}) {
			visualization.UpdateView();
		}
		this.energyUsedBarVisualization.UpdateView();
		this.energyProfitBarVisualization.UpdateView();
		this.energyNeededForFruitBarVisualization.UpdateView();
		this.resultingEnergyBarVisualization.UpdateView();
		// The leaf visualizations are left out here. ShowLeafStats refreshes them when a leaf is
		// selected.
		foreach (AmountVisualizationView amountVisualization in new AmountVisualizationView[] {
			this.expectedFruitsVisualization,
			this.stemVisualization,
			this.leavesVisualization,
			this.rootsVisualization,
			this.usedSunLightVisualization,
			this.unusedSunLightVisualization,
			this.usedWaterVisualization,
			this.unusedWaterVisualization,
			this.plantWindResistanceVisualization,
			this.plantRequiredSoftnessVisualization
		}) {
			amountVisualization.UpdateView();
		}
		// The "none" label appears only when zero fruits are expected.
		this.noneText.gameObject.SetActive(expectedNumberOfFruits == 0);
	}

	/// <summary>
	/// Rounds a part in proportion to its rounded total, so that complementary parts tend to add up
	/// to the rounded total. For example, with parts 3.6 and 3.8 of a total of 7.4, the rounded
	/// total is 7. 3.6 gives 7 × 0.486 = 3.40, rounded to 3, and 3.8 gives 7 × 0.514 = 3.59,
	/// rounded to 4, for a sum of 7. Rounding each part alone would give 4 + 4 = 8.
	/// </summary>
	public virtual float RoundTakingIntoAccountARoundedTotal(float valueToRound, float totalToRound)
	{
		// A zero value or a zero total returns 0 before the division, so a zero total never
		// divides.
		if (valueToRound == 0 || totalToRound == 0) {
			return 0;
		}
		float roundedTotal = Mathf.Round(totalToRound);
		float ratio = valueToRound / totalToRound;
		float resultValue = (roundedTotal * ratio);
		return Mathf.Round(resultValue);
	}

	/// <summary>
	/// When hiding, every tab in orderedTabButtons is deactivated. When showing, tabs are activated
	/// in order until the first excluded index. The return then ends the loop, so that tab and all
	/// later ones keep their previous state. For example, with complex parts excluded, only tabs 0
	/// and 1 are shown, even if plant organs are enabled.
	/// </summary>
	public virtual void SetBodyPartTabsVisibility(bool visible, bool includeComplexBodyParts, bool sexualPlantOrgansEnabled)
	{
		int complexBodyPartIndex = 2;
		int plantOrganIndex = 3;
		int index = 0;
		Debug.Log(RuntimeServices.op_Addition("including complex body parts ", includeComplexBodyParts));
		// The index counts positions in orderedTabButtons, so tab order in that array decides
		// which tabs the cutoffs hit.
		foreach (HoverToDelegate tabButton in this.orderedTabButtons) {
			if (visible && !includeComplexBodyParts && index == complexBodyPartIndex) {
				return;
			}
			if (visible && !sexualPlantOrgansEnabled && index == plantOrganIndex) {
				return;
			}
			tabButton.gameObject.SetActive(visible);
			index++;
		}
	}

	public virtual void HideComplexBodyPartTabs()
	{
		foreach (HoverToDelegate tabButton in this.complexBodyPartTabButtons) {
			tabButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys the GameObject of each tracked marker, skipping entries that are null or already
	/// gone. It then swaps in a fresh empty list, so later position updates find nothing to move.
	/// </summary>
	public virtual void DismissAttentionGetters()
	{
		if (RuntimeServices.EqualityOperator(this.currentAttentionGetters, null)) {
			return;
		}
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.currentAttentionGetters);
		while (enumerator.MoveNext()) {
			object getterObj;
			getterObj = enumerator.Current;
			// List entries are untyped, so each one is coerced to Image before use.
			if (!(getterObj is Image)) {
				getterObj = RuntimeServices.Coerce(getterObj, typeof(Image));
			}
			Image getter = (Image)getterObj;
			if (getter != null && getter.gameObject != null) {
				Destroy(getter.gameObject);
				UnityRuntimeServices.Update(enumerator, getter);
			}
		}
		this.currentAttentionGetters = new UnityScript.Lang.Array();
	}

	/// <summary>
	/// Tab buttons get the small marker and shape buttons get the large one. The index must be
	/// within the range of the respective button array.
	/// </summary>
	public virtual Image PutAttentionGetterOnBodyPartWithIndex(int index)
	{
		return this.PutAttentionGetterOnLocation(this.orderedTabButtons[index].transform.position, true);
	}

	public virtual Image PutAttentionGetterOnBodyPartShapeWithIndex(int index)
	{
		return this.PutAttentionGetterOnLocation(this.bodyPartShapeButtons[index].transform.position, false);
	}

	public virtual Image PutAttentionGetterOnBarkToggle()
	{
		return this.PutAttentionGetterOnLocation(this.barkToggle.gameObject.transform.position, false);
	}

	public virtual Image PutAttentionGetterOnEnvironmentTab()
	{
		return this.PutAttentionGetterOnLocation(this.environmentTab.gameObject.transform.position, true);
	}

	/// <summary>
	/// The marker is created at the given world position. SetParent with worldPositionStays true
	/// keeps that position while moving it under the canvas. Without a canvas it stays at the scene
	/// root. It is still recorded in currentAttentionGetters, so DismissAttentionGetters can remove
	/// it.
	/// </summary>
	public virtual Image PutAttentionGetterOnLocation(Vector3 location, bool small)
	{
		Image getter = null;
		if (small) {
			getter = (Image)Instantiate(this.smallAttentionGetterPrefab, location, Quaternion.identity);
		}
		else {
			getter = (Image)Instantiate(this.largeAttentionGetterPrefab, location, Quaternion.identity);
		}
		if (this.uiCanvas != null) {
			getter.transform.SetParent(this.uiCanvas.transform, true);
		}
		this.currentAttentionGetters.Push(getter);
		return getter;
	}

	/// <summary>
	/// Only the first tracked marker is moved, while every tutorial message is moved to the same
	/// position.
	/// </summary>
	public virtual void UpdateAttentionGetterAndTutorialMessagePosition(Vector3 position)
	{
		if (this.currentAttentionGetters.Count > 0) {
			Image getter = this.currentAttentionGetters[0] as Image;
			getter.gameObject.transform.position = position;
		}
		foreach (Image tutorialMessage in this.tutorialMessages) {
			tutorialMessage.gameObject.transform.position = position;
		}
	}

	/// <summary>
	/// Grays every stats tab button to alpha 0.5 and hides every detail panel, skipping unassigned
	/// panels. Callers then re-enable one panel and raise its button's alpha back to 1.
	/// </summary>
	public virtual void DeactivateAllDetailModi()
	{
		if (this.statsTabButtons != null) {
			foreach (GameObject button in this.statsTabButtons) {
				float grayOutAlpha = 0.5f;
				// Color is a struct, so it is read, changed and written back to the Image to take
				// effect.
				Color buttonColor = button.transform.GetChild(0).gameObject.GetComponent<Image>().color;
				buttonColor.a = grayOutAlpha;
				button.transform.GetChild(0).gameObject.GetComponent<Image>().color = buttonColor;
			}
		}
		GameObject[] detailCollectionObjects = new GameObject[] {
			this.generalStatsCollectionObject,
			this.leafStatsCollectionObject,
			this.incomingResourcesStatsCollectionObject,
			this.energyStatsCollectionObject,
			this.environmentStatsCollectionObject,
			this.edibilityStatsCollectionObject
		};
		foreach (GameObject go in detailCollectionObjects) {
			if (go != null) {
				go.SetActive(false);
			}
		}
	}

	/// <summary>
	/// generalStatsCollectionObject must be assigned, since this method uses it without the null
	/// check the other panels get.
	/// </summary>
	public virtual void ShowGeneralStats()
	{
		this.DeactivateAllDetailModi();
		this.SetStatsTabButtonActivity(true);
		this.generalStatsCollectionObject.SetActive(true);
		float selectedAlpha = 1f;
		Color buttonColor = this.statsTabButtons[0].transform.GetChild(0).gameObject.GetComponent<Image>().color;
		buttonColor.a = selectedAlpha;
		this.statsTabButtons[0].transform.GetChild(0).gameObject.GetComponent<Image>().color = buttonColor;
	}

	/// <summary>
	/// Leaf details replace the stats tabs, so the tabs are hidden by passing false. The leaf
	/// values are written and refreshed directly, and the parent and child shape icons are rebuilt.
	/// </summary>
	public virtual void ShowLeafStats(float sunLightCaught, float waterLoss, float windResistance, float minimumTemperate, float maximumTemperature, string parentName, string[] childrenNames)
	{
		this.DeactivateAllDetailModi();
		this.SetStatsTabButtonActivity(false);
		if (this.leafStatsCollectionObject != null) {
			this.leafStatsCollectionObject.SetActive(true);
			this.sunLightCaughtVisualization.amount = sunLightCaught;
			this.sunLightCaughtVisualization.UpdateView();
			this.leafWindResistanceVisualization.amount = Mathf.RoundToInt(windResistance);
			this.leafWindResistanceVisualization.UpdateView();
			this.waterLossVisualization.amount = Mathf.RoundToInt(waterLoss);
			this.waterLossVisualization.UpdateView();
			this.leafMinimumTemperateText.text = RuntimeServices.op_Addition(minimumTemperate, "°");
			this.leafMaximumTemperatureText.text = RuntimeServices.op_Addition(maximumTemperature, "°");
		}
		if (this.parentImage != null) {
			// An empty parent name hides the parent icon. Otherwise the icon is loaded for the
			// named leaf shape.
			if (parentName != string.Empty) {
				this.parentImage.gameObject.SetActive(true);
				this.parentImage.sprite = this.LoadIconForShape("Leaf", parentName);
			}
			else {
				this.parentImage.gameObject.SetActive(false);
			}
		}
		// Old child icons are destroyed before new ones are built. Unity's Destroy takes effect at
		// the end of the frame, so the old objects still exist while this loop runs.
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.childrenImagesCollectionObject.transform);
		while (enumerator.MoveNext()) {
			object childObj;
			childObj = enumerator.Current;
			if (!(childObj is Transform)) {
				childObj = RuntimeServices.Coerce(childObj, typeof(Transform));
			}
			Transform child = (Transform)childObj;
			Destroy(child.gameObject);
			UnityRuntimeServices.Update(enumerator, child);
			Destroy(child);
			UnityRuntimeServices.Update(enumerator, child);
		}
		// With a null childrenNames array, no child icons are created and the collection is left
		// empty.
		if (!RuntimeServices.EqualityOperator(childrenNames, null)) {
			GameObject newPart = null;
			RectTransform newPartRT = null;
			Image newPartImage = null;
			float iconSize = this.childrenImagesCollectionObject.GetComponent<RectTransform>().sizeDelta.x;
			// The layout width is computed from the icon width: 0.6 of an icon per child plus 0.5
			// of an icon per gap. For example, with 3 children and an icon width of 100, this
			// gives 180 + 100 = 280, so the first x is the collection's center minus 140.
			float totalSize = childrenNames.Length * (0.6f * iconSize) + ((childrenNames.Length - 1) * (0.5f * iconSize));
			float firstPointXPos = this.childrenImagesCollectionObject.transform.position.x - totalSize * 0.5f;
			int i = 0;
			foreach (string childName in childrenNames) {
				newPart = new GameObject(childName);
				newPart.transform.parent = this.childrenImagesCollectionObject.transform;
				newPartRT = (RectTransform)newPart.AddComponent(typeof(RectTransform));
				// Icons are stepped 1.5 icon widths apart from that first x, all at the
				// collection's height. For example, with a width of 100, they sit at -140, 10 and
				// 160 relative to the center.
				newPartRT.position = new Vector3(firstPointXPos + i * (1.5f * iconSize), this.childrenImagesCollectionObject.transform.position.y, 0);
				newPartRT.sizeDelta = this.childrenImagesCollectionObject.GetComponent<RectTransform>().sizeDelta;
				// Each icon is scaled uniformly by shapeChildrenIconSize after taking the
				// collection's size.
				newPartRT.localScale = new Vector3(this.shapeChildrenIconSize, this.shapeChildrenIconSize, this.shapeChildrenIconSize);
				newPartImage = (Image)newPart.AddComponent(typeof(Image));
				newPartImage.sprite = this.LoadIconForShape("Leaf", childName);
				i += 1;
			}
		}
	}

	/// <summary>
	/// Selects stats tab button 1 and shows the incoming-resources panel if it is assigned.
	/// </summary>
	public virtual void ShowIncomingResourcesStats()
	{
		this.DeactivateAllDetailModi();
		this.SetStatsTabButtonActivity(true);
		if (this.incomingResourcesStatsCollectionObject != null) {
			this.incomingResourcesStatsCollectionObject.SetActive(true);
		}
		float selectedAlpha = 1f;
		Color buttonColor = this.statsTabButtons[1].transform.GetChild(0).gameObject.GetComponent<Image>().color;
		buttonColor.a = selectedAlpha;
		this.statsTabButtons[1].transform.GetChild(0).gameObject.GetComponent<Image>().color = buttonColor;
	}

	/// <summary>
	/// Selects button 2, and redraws the resulting-energy bar so it reflects the values from the
	/// last UpdateStatistics call.
	/// </summary>
	public virtual void ShowEnergyStats()
	{
		this.DeactivateAllDetailModi();
		this.SetStatsTabButtonActivity(true);
		if (this.energyStatsCollectionObject != null) {
			this.energyStatsCollectionObject.SetActive(true);
		}
		this.resultingEnergyBarVisualization.UpdateView();
		float selectedAlpha = 1f;
		Color buttonColor = this.statsTabButtons[2].transform.GetChild(0).gameObject.GetComponent<Image>().color;
		buttonColor.a = selectedAlpha;
		this.statsTabButtons[2].transform.GetChild(0).gameObject.GetComponent<Image>().color = buttonColor;
	}

	/// <summary>
	/// Selects button 3 and shows the environment panel if it is assigned.
	/// </summary>
	public virtual void ShowEnvironmentStats()
	{
		this.DeactivateAllDetailModi();
		this.SetStatsTabButtonActivity(true);
		if (this.environmentStatsCollectionObject != null) {
			this.environmentStatsCollectionObject.SetActive(true);
		}
		float selectedAlpha = 1f;
		Color buttonColor = this.statsTabButtons[3].transform.GetChild(0).gameObject.GetComponent<Image>().color;
		buttonColor.a = selectedAlpha;
		this.statsTabButtons[3].transform.GetChild(0).gameObject.GetComponent<Image>().color = buttonColor;
	}

	/// <summary>
	/// Selects button 4 and shows the edibility panel if it is assigned.
	/// </summary>
	public virtual void ShowEdibilityStats()
	{
		this.DeactivateAllDetailModi();
		this.SetStatsTabButtonActivity(true);
		if (this.edibilityStatsCollectionObject != null) {
			this.edibilityStatsCollectionObject.SetActive(true);
		}
		float selectedAlpha = 1f;
		Color buttonColor = this.statsTabButtons[4].transform.GetChild(0).gameObject.GetComponent<Image>().color;
		buttonColor.a = selectedAlpha;
		this.statsTabButtons[4].transform.GetChild(0).gameObject.GetComponent<Image>().color = buttonColor;
	}

	/// <summary>
	/// The general tab simply follows the active flag. The other tabs also need their feature flag.
	/// The whole block is skipped when generalStatsTab is unassigned, but the other tab references
	/// are then used without checks.
	/// </summary>
	public virtual void SetStatsTabButtonActivity(bool active)
	{
		if (this.generalStatsTab != null) {
			this.generalStatsTab.gameObject.SetActive(active);
			this.energyTab.gameObject.SetActive((active && this.resourcesTabsEnabled));
			this.incomingResourcesTab.gameObject.SetActive((active && this.resourcesTabsEnabled));
			this.environmentTab.gameObject.SetActive((active && this.environmentTabEnabled));
			this.edibilityTab.gameObject.SetActive((active && this.edibilityFeaturesEnabled));
		}
	}

	public virtual void FlyInSideBar()
	{
		UIAnimator.FlyInFrom(this.sideBarCollectionObject, new Vector2(200, 0), 3, 1, null);
	}

	public virtual void SetCancelButtonActivity(bool active)
	{
		this.cancelButton.gameObject.SetActive(active);
	}

	/// <summary>
	/// The flag is stored as well, so later calls to SetStatsTabButtonActivity keep this tab in the
	/// chosen state.
	/// </summary>
	public virtual void SetEnvironmentTabActivity(bool active)
	{
		this.environmentTab.gameObject.SetActive(active);
		this.environmentTabEnabled = active;
	}

	/// <summary>
	/// The flag is stored as well, so later calls to SetStatsTabButtonActivity keep the edibility
	/// tab in the chosen state.
	/// </summary>
	public virtual void SetEdibilityTabActivity(bool active)
	{
		this.edibilityTab.gameObject.SetActive(active);
		this.edibilityFeaturesEnabled = active;
	}

	/// <summary>
	/// The toggle's parent object is switched too, so the toggle's surroundings appear and
	/// disappear with it.
	/// </summary>
	public virtual void SetBarkToggleActivity(bool active)
	{
		if (this.barkToggle != null) {
			this.barkToggle.gameObject.SetActive(active);
			this.barkToggle.gameObject.transform.parent.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// The message is activated before the grow animation starts on its RectTransform, then moved
	/// to the given location. The index must be within tutorialMessages.
	/// </summary>
	public virtual void ShowTutorialMessageWithIndexOnLocation(int index, Vector3 location)
	{
		this.tutorialMessages[index].gameObject.SetActive(true);
		UIAnimator.Grow(this.tutorialMessages[index].gameObject.GetComponent<RectTransform>(), false, 2, 0, null);
		this.tutorialMessages[index].gameObject.transform.position = location;
	}

	/// <summary>
	/// Hides every tutorial message without removing any, so ShowTutorialMessageWithIndexOnLocation
	/// can show them again.
	/// </summary>
	public virtual void DisableTutorialMessages()
	{
		foreach (Image tutorialMessage in this.tutorialMessages) {
			tutorialMessage.gameObject.SetActive(false);
		}
	}
}
