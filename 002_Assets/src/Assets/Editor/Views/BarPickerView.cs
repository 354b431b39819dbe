/*
 * A horizontal bar control that holds a value and draws an indicator and an optional boundary box
 * at positions proportional to the bar's width. Setting the boundaries clamps the current value
 * into them. Translating a cursor x position gives a clamped value, which is also applied to the
 * bar.
 */
using System;
using UnityEngine;

[Serializable]
public class BarPickerView: MonoBehaviour {
	public float value = 0; // between 0 and 1
	public RectTransform indicator;
	public RectTransform boundaryBox;
	public bool selected = false;
	public float minimum = 0;
	public float maximum = 1;
	[HideInInspector]
	public Vector2 size;

	public virtual void Start() {
		RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
		size = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
	}

	/// <summary>
	/// The width is re-read on every call, so the indicator follows size changes; a value of 0.25
	/// on a bar 200 wide puts the indicator at x 50. The value is not clamped here.
	/// </summary>
	public virtual void SetValue(float value) {
		RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
		size = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
		this.value = value;
		if(indicator != null) {
			float indicatorXPosition = value * size.x;
			Vector2 indicatorPosition = indicator.anchoredPosition;
			indicatorPosition.x = indicatorXPosition;
			indicator.anchoredPosition = indicatorPosition;
		}
	}

	/// <summary>
	/// The box starts at minimum times the width and spans (maximum - minimum) times the width: 0.2
	/// to 0.6 on a bar 200 wide gives x 40 and width 80. A current value outside the new range is
	/// moved to the nearest bound.
	/// </summary>
	public virtual void SetBoundaries(float minimum, float maximum) {
		RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
		size = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
		if(boundaryBox != null) {
			float boundaryBoxXPosition = minimum * size.x;
			Vector2 boundaryBoxPosition = boundaryBox.anchoredPosition;
			boundaryBoxPosition.x = boundaryBoxXPosition;
			boundaryBox.anchoredPosition = boundaryBoxPosition;

			float boundaryBoxWidth = (maximum - minimum) * size.x;
			Vector2 boundaryBoxSize = boundaryBox.sizeDelta;
			boundaryBoxSize.x = boundaryBoxWidth;
			boundaryBox.sizeDelta = boundaryBoxSize;
		}
		this.minimum = minimum;
		this.maximum = maximum;
		if(value > this.maximum) {
			SetValue(this.maximum);
		} else if(value < this.minimum) {
			SetValue(this.minimum);
		}
		
	}

	/// <summary>
	/// Uses the size stored by the last Start or Set call and takes the bar's position as its
	/// horizontal center. Example: center 300, width 200 and scale 1 give a left edge at 200, so a
	/// cursor at 250 yields 0.25.
	/// </summary>
	public virtual float TranslateCursorPositionToValue(Vector3 cursorPosition, float canvasScaleFactor) {
		RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
		float leftEdge = rectTransform.position.x - 0.5f * (size.x * canvasScaleFactor);
		float value = (cursorPosition.x - leftEdge) / (size.x * canvasScaleFactor);
		if(value < minimum) {
			value = minimum;
		} else if(value > maximum) {
			value = maximum;
		}
		this.SetValue(value);
		return value;
	}
}
