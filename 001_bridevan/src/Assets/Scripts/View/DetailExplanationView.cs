/*
 * Builds a UI callout that runs from a circle at a given point, through a diagonal line and a
 * horizontal line, to a background holding a text label and a visualization of an amount. Draw
 * creates every piece under the parentObject that the constructor makes. It uses cfdX and cfdY as
 * ±1 signs so that one set of offsets serves all four left/right and up/down directions. It picks
 * the visualization by DetailExplanationType: energy dots, repeated objects, one or two BarViews
 * through DrawBar, or a plain number. The prefab and amount fields must be set before Draw is
 * called, and Remove destroys the pieces afterwards.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class DetailExplanationView  {
	
	public GameObject parentObject;
	public GameObject circle;
	public GameObject diagonalLine;
	public GameObject horizontalLine;
	public GameObject label;
	public GameObject secondLabel;
	public GameObject visualizationBackground;
	public GameObject visualization;
	public GameObject secondVisualization;

	/// <summary>
	/// The energy visualization uses both arrays, while the Amount and Leaf types use only
	/// objectPrefabs[0], so that array needs at least one entry for those types.
	/// </summary>
	public GameObject[] emptyObjectPrefabs;
	public GameObject[] objectPrefabs;
	public GameObject halveObjectPrefab;

	public float horizontalLineWidth = 3;
	public float horizontalLineLength = 100;
	public float darkStuffOpacity = 0.4f;

	public Vector2 labelSize = new Vector2(130, 30);
	public GameObject circlePrefab;
	public GameObject diagonalLinePrefab;

	public GameObject backgroundPrefab;
	public GameObject longBackgroundPrefab;

	/// <summary>
	/// This is added along the vertical direction sign, pushing the diagonal line further from the
	/// circle.
	/// </summary>
	public float verticalCorrectionForDiagonalLines = 2;
	/// <summary>
	/// This is added along the horizontal direction sign. Being negative, it pulls the horizontal
	/// line back toward the diagonal.
	/// </summary>
	public float horizontalCorrectionForHorizontalLines = -2;

	public GameObject barLeftBackGroundPrefab;
	public GameObject barRightBackGroundPrefab;
	public GameObject barLeftForeGroundPrefab;
	public GameObject barRightForeGroundPrefab;

	public Color barBackGroundColor = new Color(1, 1, 1, 0.62f);
	public Color barForeGroundColor;
	public Color secondBarForeGroundColor;
	
	public bool left, down;
	public Action animationFinishedCallBack;

	public int amount;
	public int maximumAmount;
	public String labelText;

	public int secondAmount;
	public int secondMaximumAmount;
	public String secondLabelText;
	
	public DetailExplanationView (GameObject circlePrefab, GameObject diagonalLinePrefab, GameObject backgroundPrefab) : base () {
		this.circlePrefab = circlePrefab;
		this.diagonalLinePrefab = diagonalLinePrefab;
		this.backgroundPrefab = backgroundPrefab;
		// The constructor creates the root at once, so every later piece can be parented to it and
		// Remove can destroy the whole callout.
		parentObject = new GameObject("DetailExplanation");
	}
	
	public virtual void Draw (Vector3 centerPoint, bool down, bool left, DetailExplanationType detailExplanationType, bool animated) {
		var pivot = new Vector2();

		// With pivot x at 1 the horizontal line grows leftward from its anchor point, and with 0
		// it grows rightward, toward the label.
		if (left) {
			pivot = new Vector2(1, 0.5f);
		} else {
			pivot = new Vector2(0, 0.5f);
		}
		
		circle = (GameObject) GameObject.Instantiate (circlePrefab, centerPoint, Quaternion.identity);
		circle.transform.parent = parentObject.transform;
		
		float cfdX = 1f;
		float cfdY = 1f;
		
		if (left) {
			cfdX = -1;
		}
		
		// cfdY is 1 when drawing down. Because the y offsets below are subtracted, down moves the
		// pieces to lower y.
		if (!down) {
			cfdY = -1;
		}
		
		var position = centerPoint;
		// The diagonal starts at the circle's edge: half the circle's width toward the chosen
		// side, and half its height plus the correction toward the chosen vertical direction.
		position.x += circle.transform.GetComponent<RectTransform>().rect.width * 0.5f * cfdX;
		position.y -= circle.transform.GetComponent<RectTransform>().rect.height * 0.5f * cfdY + verticalCorrectionForDiagonalLines * cfdY;
		
		diagonalLine = (GameObject) GameObject.Instantiate (diagonalLinePrefab, position, Quaternion.identity);

		
		// The x scale is set to -1 for the right side and the y scale to -1 for upward drawing,
		// keeping the other components. The prefab's unflipped orientation therefore points left
		// and down.
		if (!left) diagonalLine.GetComponent<RectTransform>().localScale = diagonalLine.GetComponent<RectTransform>().localScale = new Vector3(-1, diagonalLine.GetComponent<RectTransform>().localScale.y, diagonalLine.GetComponent<RectTransform>().localScale.z);
		
		
		if (!down) diagonalLine.GetComponent<RectTransform>().localScale = diagonalLine.GetComponent<RectTransform>().localScale = new Vector3(diagonalLine.GetComponent<RectTransform>().localScale.x , -1, diagonalLine.GetComponent<RectTransform>().localScale.z);
		
		diagonalLine.transform.parent = parentObject.transform;
		
		var horLPos = position;
		// The anchor is the diagonal's far end: half its rect width and half its height further
		// along the same signs, plus the horizontal correction.
		horLPos.x += diagonalLine.transform.GetComponent<RectTransform>().rect.width * 0.5f * cfdX + horizontalCorrectionForHorizontalLines * cfdX;
		horLPos.y -= diagonalLine.transform.GetComponent<RectTransform>().rect.height * 0.5f * cfdY;
		
		horizontalLine = new GameObject();
		horizontalLine.name = "DetailExplanationHorizontalLine";
		
		var horizontalLineRectTransform = (RectTransform) horizontalLine.AddComponent(typeof(RectTransform));
		horizontalLineRectTransform.position = horLPos;
		horizontalLineRectTransform.sizeDelta = new Vector2(horizontalLineLength, horizontalLineWidth);
		horizontalLineRectTransform.pivot = pivot;

		horizontalLine.AddComponent(typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, darkStuffOpacity);
		horizontalLine.transform.parent = parentObject.transform;

		var lPos = horLPos;
		// This is the label column's center: past the end of the line by half a label width, and
		// raised by a quarter of the label height.
		lPos.x += (horizontalLineLength + 0.5f * labelSize.x) * cfdX;
		lPos.y += labelSize.y * 0.25f;
		
		if (detailExplanationType == DetailExplanationType.DoubleBar || detailExplanationType == DetailExplanationType.Health) {
			// The two-bar types use the long background, lowered by 20 so that it can hold both
			// rows.
			visualizationBackground = (GameObject) GameObject.Instantiate (longBackgroundPrefab, lPos - new Vector3(0, 20, 0), Quaternion.identity);
		} else {
			visualizationBackground = (GameObject) GameObject.Instantiate (backgroundPrefab, lPos, Quaternion.identity);
		}
		
		visualizationBackground.transform.parent = parentObject.transform;
		
		var secondLPos = horLPos;
		secondLPos.x += (horizontalLineLength + 0.5f * labelSize.x) * cfdX;
		// The first label sits three quarters of the label height above the line. With the default
		// label height of 30 that is 22.5 up.
		secondLPos.y += labelSize.y * 0.75f;
		
		label = new GameObject();
		label.name = "DetailExplanationLabel";
		
		
		var labelRectTransform = (RectTransform) label.AddComponent(typeof(RectTransform));
		labelRectTransform.position = secondLPos;
		labelRectTransform.sizeDelta = labelSize;
		
		var textComponent = (Text) label.AddComponent(typeof(Text));
		textComponent.text = labelText;
		textComponent.font = Resources.Load("Fonts/Muli") as Font;
		textComponent.color = new Color(0, 0, 0, darkStuffOpacity);
		textComponent.alignment = TextAnchor.MiddleCenter;
		
		label.transform.parent = parentObject.transform;
		
		visualization = new GameObject();
		visualization.name = "DetailExplanationVisualization";
		
		var visualizationRectTransform = (RectTransform) visualization.AddComponent(typeof(RectTransform));
		visualizationRectTransform.position = secondLPos;

		// Types other than the bar types are shifted left by half a label width, so the content
		// starts at the label's left edge. HighNumber falls into this default and is re-centered
		// later.
		switch (detailExplanationType) {
		case DetailExplanationType.Bar:
		case DetailExplanationType.Hunger:
			break;
		case DetailExplanationType.DoubleBar:
		case DetailExplanationType.Health:
			break;
		default :
			visualizationRectTransform.position = new Vector3 (visualizationRectTransform.position.x - labelSize.x * 0.5f, visualizationRectTransform.position.y , visualizationRectTransform.position.z);
			break;
		}

		// Dropping by 0.75 of the label height cancels the label's raise. With a height of 30, the
		// visualization ends up level with the horizontal line while the label stays 22.5 above
		// it.
		visualizationRectTransform.position = new Vector3 (visualizationRectTransform.position.x, visualizationRectTransform.position.y - labelSize.y * 0.75f, visualizationRectTransform.position.z);
		
		visualizationRectTransform.sizeDelta = labelSize;
		
		switch (detailExplanationType) {
		case DetailExplanationType.Energy :
			var energyViewComponent = (EnergyVisualizationView) visualization.AddComponent(typeof(EnergyVisualizationView));
			
			energyViewComponent.orderedEmptyEnergyDotPrefabs = emptyObjectPrefabs;
			energyViewComponent.orderedEnergyDotPrefabs = objectPrefabs;
			energyViewComponent.halveEnergyDotPrefab = halveObjectPrefab;
			energyViewComponent.screenSizeInfluencesDistanceBetweenDots = false;
			energyViewComponent.distanceBetweenDotsFactor = 20;
			energyViewComponent.amountOfEnergy = amount;
			energyViewComponent.maximumAmountOfEnergy = maximumAmount;
			// Start and UpdateView are called in the same call as AddComponent, so the dots exist
			// as soon as Draw returns.
			energyViewComponent.Start();
			energyViewComponent.UpdateView();
			break;
		case DetailExplanationType.Amount :
		case DetailExplanationType.Leaf :
			
			var amountVisualisationComponent = (AmountVisualizationView) visualization.AddComponent(typeof(AmountVisualizationView));
			
			amountVisualisationComponent.prefab = objectPrefabs[0];

			amountVisualisationComponent.screenSizeInfluencesDistanceBetweenObjects = false;
			amountVisualisationComponent.distanceBetweenObjectsFactor = 20;
			amountVisualisationComponent.amount = amount;
			// The fourth argument to the Grow and Fade calls below rises 0, 0.5, 1 and 1.5 along
			// the chain circle, diagonal, line and background. The label and visualizations share
			// 1.5.
			amountVisualisationComponent.alwaysShowSomething = true;
			amountVisualisationComponent.Start();
			amountVisualisationComponent.UpdateView();
			break;
		case DetailExplanationType.Bar :
		case DetailExplanationType.Hunger :
			DrawBar(visualization, amount, maximumAmount, barForeGroundColor);
			break;
		case DetailExplanationType.DoubleBar :
		case DetailExplanationType.Health :
			DrawBar(visualization, amount, maximumAmount, barForeGroundColor);
			
			var secondLPosByDoubleBar = horLPos;
			secondLPosByDoubleBar.x += (horizontalLineLength + 0.5f * labelSize.x) * cfdX;
			// The second label sits 0.75 label heights below the line. The second bar goes 2.2
			// label heights below secondLPos; with a height of 30 that puts it 43.5 below the
			// line.
			secondLPosByDoubleBar.y -= labelSize.y * 0.75f;
			
			secondLabel = new GameObject();
			secondLabel.name = "DetailExplanationLabel (second)";
			
			
			var secondLabelRectTransform = (RectTransform) secondLabel.AddComponent(typeof(RectTransform));
			secondLabelRectTransform.position = secondLPosByDoubleBar;
			secondLabelRectTransform.sizeDelta = labelSize;
			
			var textComponentSecond = (Text) secondLabel.AddComponent(typeof(Text));
			textComponentSecond.text = secondLabelText;
			textComponentSecond.font = Resources.Load("Fonts/Muli") as Font;
			textComponentSecond.color = new Color(0, 0, 0, darkStuffOpacity);
			textComponentSecond.alignment = TextAnchor.MiddleCenter;
			
			secondLabel.transform.parent = parentObject.transform;
			
			secondVisualization = new GameObject();
			secondVisualization.name = "DetailExplanationVisualization (second)";
			
			var secondVisualizationRectTransform = (RectTransform) secondVisualization.AddComponent(typeof(RectTransform));
			secondVisualizationRectTransform.position = secondLPos;

			secondVisualizationRectTransform.position = new Vector3 (secondVisualizationRectTransform.position.x, secondVisualizationRectTransform.position.y - labelSize.y * 2.2f, secondVisualizationRectTransform.position.z);
			
			secondVisualizationRectTransform.sizeDelta = labelSize;
			
			DrawBar(secondVisualization, secondAmount, secondMaximumAmount, secondBarForeGroundColor);
			secondVisualization.transform.parent = parentObject.transform;
			break;
		case DetailExplanationType.HighNumber :
			
			var numberTextComponent = (Text) visualization.AddComponent(typeof(Text));
			numberTextComponent.text = string.Empty + amount;
			numberTextComponent.font = Resources.Load("Fonts/Muli") as Font;
			numberTextComponent.color = new Color(1, 1, 1);
			numberTextComponent.alignment = TextAnchor.MiddleCenter;
			
			// This restores the label column's center x, undoing the default half-width shift so
			// that the centered number lines up under the label.
			visualizationRectTransform.position = new Vector3 (secondLPos.x, visualizationRectTransform.position.y, visualizationRectTransform.position.z);
			break;
		}
		
		visualization.transform.parent = parentObject.transform;
		
		this.left = left;
		this.down = down;

		if (animated) {
			UIAnimator.Grow (circle.GetComponent<RectTransform>(), false, 2, 0, null);
			UIAnimator.Grow (diagonalLine.GetComponent<RectTransform>(), false, 2, 0.5f, null);
			UIAnimator.Grow (horizontalLine.GetComponent<RectTransform>(), false, 2, 1, null);
			UIAnimator.Grow (visualizationBackground.GetComponent<RectTransform>(), false, 2, 1.5f, null);
			UIAnimator.Fade (label.GetComponent<RectTransform>(), 2, 1.5f, null);
			UIAnimator.Fade (visualization.GetComponent<RectTransform>(), 2, 1.5f, null);

			// secondVisualization is assigned only by the DoubleBar and Health branch, so only
			// those callouts fade a second row.
			if (secondVisualization != null) {
				UIAnimator.Fade (secondLabel.GetComponent<RectTransform> (), 2, 1.5f, null);
				UIAnimator.Fade (secondVisualization.GetComponent<RectTransform> (), 2, 1.5f, null);
			}
		}
	}
	
	/// <summary>
	/// The bar has a fixed length of 100, with unitSize left at -1, so it draws no separators.
	/// BarView measures barLeftBackGroundPrefab's RectTransform, so that prefab must be set. A
	/// maximumAmount of 0 shows only the background.
	/// </summary>
	public virtual void DrawBar(GameObject gameObject, int amount, int maximumAmount, Color color) {
		var barView = (BarView) gameObject.AddComponent(typeof(BarView));
		barView.length = 100;
		barView.amount = amount;
		barView.maximumAmount = maximumAmount;
		barView.backgroundColor = barBackGroundColor;
		barView.foreGroundColor = color;
		barView.leftBackGroundPrefab = barLeftBackGroundPrefab;
		barView.rightBackGroundPrefab = barRightBackGroundPrefab;
		barView.leftForeGroundPrefab = barLeftForeGroundPrefab;
		barView.rightForeGroundPrefab = barRightForeGroundPrefab;
		barView.UpdateView();
	}
	
	public virtual void Remove () {
		// secondLabel and secondVisualization are not listed, but they are children of
		// parentObject, so destroying the root removes them as well.
		foreach (var obj in new GameObject[] {circle, diagonalLine, horizontalLine, label, visualizationBackground, visualization, parentObject}) {
			UnityEngine.Object.Destroy (obj);
		}
	}
}
