/*
 * Fills a panel that shows a cell's temperature, wind, ground water and softness, each next to a
 * pass or fail icon, plus a summary line saying whether something will survive there. The caller
 * passes in both the measured values and the verdicts, so the panel judges nothing itself and only
 * shows what it is given. Activate shows the panel with a fly-in animation and Deactivate hides it
 * again.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class CellMeetsRequirementsPanelView : MonoBehaviour
{
	public GameObject collectionObject;

	public Text temperatureVisualization;

	public AmountVisualizationView windVisualization;

	public AmountVisualizationView groundWaterVisualization;

	public AmountVisualizationView softnessVisualization;

	public Sprite okaySprite;

	public Sprite notOkaySprite;

	public Image temperatureOkayIcon;

	public Image windOkayIcon;

	public Image softnessOkayIcon;

	public Image groundWaterOkayIcon;

	public Text survivalText;

	public string willSurviveHereText;

	public string willNotSurviveHereText;

	public Color willSurviveHereColor;

	public Color willNotSurviveHereColor;

	/// <summary>
	/// Defaults for the two summary texts; values set in the Inspector replace them when the
	/// component is deserialized.
	/// </summary>
	public CellMeetsRequirementsPanelView()
	{
		willSurviveHereText = "Will survive here";
		willNotSurviveHereText = "Will not survive here";
	}

	public virtual void Activate()
	{
		collectionObject.SetActive(true);
		// Shows the panel first so UIAnimator can fly its RectTransform in from the offset (-120,
		// 115, 0).
		UIAnimator.FlyInFrom(collectionObject.GetComponent<RectTransform>(), new Vector3(-120f, 115f, 0f), 2f, 0f, null);
	}

	public virtual void Deactivate()
	{
		collectionObject.SetActive(false);
	}

	public virtual void UpdateView(float temperature, bool temperatureOkay, float windStrength, bool windStrengthOkay, float groundWater, bool groundWaterOkay, float softness, bool softnessOkay)
	{
		// The temperature is shown as a whole number followed by the degree Celsius suffix.
		temperatureVisualization.text = UnityBuiltins.parseInt(temperature) + " °C";
		// Each amount view is given its new value and then told to redraw through its own
		// UpdateView.
		windVisualization.amount = windStrength;
		windVisualization.UpdateView();
		groundWaterVisualization.amount = groundWater;
		groundWaterVisualization.UpdateView();
		softnessVisualization.amount = softness;
		softnessVisualization.UpdateView();
		if (temperatureOkay)
		{
			temperatureOkayIcon.sprite = okaySprite;
		}
		else
		{
			temperatureOkayIcon.sprite = notOkaySprite;
		}
		if (windStrengthOkay)
		{
			windOkayIcon.sprite = okaySprite;
		}
		else
		{
			windOkayIcon.sprite = notOkaySprite;
		}
		if (groundWaterOkay)
		{
			groundWaterOkayIcon.sprite = okaySprite;
		}
		else
		{
			groundWaterOkayIcon.sprite = notOkaySprite;
		}
		if (softnessOkay)
		{
			softnessOkayIcon.sprite = okaySprite;
		}
		else
		{
			softnessOkayIcon.sprite = notOkaySprite;
		}
		// The survive text and color appear only when all four verdicts are true; any single false
		// flag selects the other text and color.
		if (temperatureOkay && windStrengthOkay && groundWaterOkay && softnessOkay)
		{
			survivalText.text = willSurviveHereText;
			this.survivalText.color = willSurviveHereColor;
		}
		else
		{
			survivalText.text = willNotSurviveHereText;
			this.survivalText.color = willNotSurviveHereColor;
		}
	}

	public virtual void Main()
	{
	}
}
