/*
 * Plots a population history as a line graph, using data-point objects joined by line renderers
 * and scaled to the screen inside a padding margin. Start captures the screen size and precomputes
 * the graph size, point spacing and origin. DrawGraph then uses these to place the newest values,
 * at most maximumNumberOfDataPointsInGraph of them, from left to right. Activate turns on the
 * graph and every child of modelsCanvas, draws dataPoints and sets the labels; Deactivate hides
 * them and destroys the point objects and the value balloon. DrawValueBalloonAtDataPointWithIndex
 * maps a shown point back to its entry in dataPoints, so it relies on DrawGraph having drawn
 * dataPoints.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
using Object = UnityEngine.Object;

[Serializable]
public class DemographicsGraphView : MonoBehaviour
{
	[HideInInspector]
	public bool active;

	[HideInInspector]
	public Vector2 graphSize;

	[HideInInspector]
	public Vector3 startingPositionForGraph;

	[HideInInspector]
	public float horizontalDistanceBetweenDataPoints;

	/// <summary>
	/// Hover components on the point objects of the current graph, ordered left to right; each
	/// DrawGraph call replaces them.
	/// </summary>
	[HideInInspector]
	public HoverToDelegate[] dataPointObjects;

	/// <summary>
	/// Line objects created by DrawLine; DrawGraph destroys every object held here before it
	/// redraws.
	/// </summary>
	[HideInInspector]
	public Array lines;

	[HideInInspector]
	public GameObject valueBalloon;

	[HideInInspector]
	public float screenWidth;

	[HideInInspector]
	public float screenHeight;

	public GameObject demographicsGraphViewCollectionObject;

	public Transform modelsCanvas;

	public GameObject todayLabel;

	public GameObject yearsAgoLabel;

	public Text speciesNameLabel;

	public GameObject dataPointPrefab;

	public GameObject balloonArrowPrefab;

	/// <summary>
	/// Values to plot, oldest first; the last entries are the most recent and land at the right
	/// edge of the graph.
	/// </summary>
	public int[] dataPoints;

	public int startingScope;

	public float percentageOfScreenUsedForPadding;

	public int maximumNumberOfDataPointsInGraph;

	public float lineWidth;

	public Material lineMaterial;

	public HoverToDelegate crossCloseButton;

	public HoverToDelegate scopeSmallerButton;

	public HoverToDelegate scopeLargerButton;

	public string yearsAgoText;

	public string singularMilleniaIndicatorText;

	public string pluralMilleniaIndicatorText;

	public string singularYearsIndicatorText;

	public string pluralYearsIndicatorText;

	public string demographicsText;

	public DemographicsGraphView()
	{
		dataPointObjects = new HoverToDelegate[0];
		lines = new Array();
		startingScope = 10;
		percentageOfScreenUsedForPadding = 0.1f;
		maximumNumberOfDataPointsInGraph = 10;
		lineWidth = 0.08f;
		yearsAgoText = " ago";
		singularMilleniaIndicatorText = " millenium";
		pluralMilleniaIndicatorText = " millenia";
		singularYearsIndicatorText = " year";
		pluralYearsIndicatorText = " years";
		demographicsText = "Number of living";
	}

	public virtual void Start()
	{
		screenWidth = Screen.width;
		// The screen size is read once here and reused by PerformGraphPrecalculations and by
		// DrawLine.
		screenHeight = Screen.height;
		PerformGraphPrecalculations();
	}

	public virtual void Update()
	{
	}

	public virtual void Activate(string speciesName)
	{
		active = true;
		demographicsGraphViewCollectionObject.SetActive(true);
		Transform child = null;
		// Enables every child of modelsCanvas, which includes the line objects that DrawLine
		// parents there.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.modelsCanvas.transform);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			child = (Transform)current;
			child.gameObject.SetActive(true);
			UnityRuntimeServices.Update(enumerator, child);
		}
		DrawGraph(dataPoints);
		UpdateScopeLabel(startingScope);
		// The title joins demographicsText, the species name and a plural "s".
		speciesNameLabel.text = demographicsText + " " + speciesName + "s";
	}

	public virtual void Deactivate()
	{
		demographicsGraphViewCollectionObject.SetActive(false);
		Transform child = null;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.modelsCanvas.transform);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			child = (Transform)current;
			child.gameObject.SetActive(false);
			UnityRuntimeServices.Update(enumerator, child);
		}
		// Lines stay under modelsCanvas and are only switched off above; they are destroyed at the
		// next DrawGraph.
		HoverToDelegate[] points = dataPointObjects;
		for (int i = 0; i < points.Length; i++)
		{
			HoverToDelegate point = points[i];
			if (point != null)
			{
				Object.Destroy(point.gameObject);
			}
		}
		RemoveValueBalloon();
		active = false;
	}

	/// <summary>
	/// Leaves padding on each side of the screen and spreads the points over the rest. With the
	/// defaults on a 1920 by 1080 screen, the usable fraction is 1 - 0.1 * 2 = 0.8, the graph is
	/// 1536 by 864, the spacing is 1536 / 9 ≈ 170.7 and the origin is (192, 108). The spacing
	/// divides by the point count minus one, which puts the first point on the left edge and the
	/// last on the right; a count of 1 divides by zero.
	/// </summary>
	public virtual void PerformGraphPrecalculations()
	{
		float usableFraction = 1 - percentageOfScreenUsedForPadding * 2;
		graphSize = new Vector2(usableFraction * screenWidth, usableFraction * screenHeight);
		horizontalDistanceBetweenDataPoints = graphSize.x / (maximumNumberOfDataPointsInGraph - 1);
		startingPositionForGraph = new Vector3(percentageOfScreenUsedForPadding * screenWidth, percentageOfScreenUsedForPadding * screenHeight, 0f);
	}

	/// <summary>
	/// Clears the previous points, lines and balloon, then plots the tail of valuesToPlot.
	/// </summary>
	public virtual void DrawGraph(int[] valuesToPlot)
	{
		HoverToDelegate[] oldPoints = dataPointObjects;
		for (int i = 0; i < oldPoints.Length; i++)
		{
			HoverToDelegate point = oldPoints[i];
			if (point != null)
			{
				Object.Destroy(point.gameObject);
			}
		}
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(lines);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is GameObject))
			{
				current = RuntimeServices.Coerce(current, typeof(GameObject));
			}
			GameObject line = (GameObject)current;
			Object.Destroy(line);
			UnityRuntimeServices.Update(enumerator, line);
		}
		RemoveValueBalloon();
		Array newPoints = new Array();
		// The vertical scale maps the largest value to the full graph height; all-zero data gets
		// scale 0, so every point sits on the baseline instead of dividing by zero.
		int maxValue = Mathf.Max(valuesToPlot);
		float verticalScale = default(float);
		if (maxValue == 0)
		{
			verticalScale = 0f;
		}
		else
		{
			verticalScale = graphSize.y / (float)maxValue;
		}
		// The starting index is negative when there are fewer values than slots, and each negative
		// index skips a slot. This pushes short series to the right so their last value still
		// lands in the final slot: 6 values with 20 slots start at index -14, so the first value
		// takes slot 14.
		int index = valuesToPlot.Length - maximumNumberOfDataPointsInGraph;
		int slot = 0;
		int value = default(int);
		Vector3 position = default(Vector3);
		Vector3 previousPosition = default(Vector3);
		GameObject dataPoint = default(GameObject);
		for (; index < valuesToPlot.Length; index++)
		{
			if (index < 0)
			{
				slot++;
				continue;
			}
			value = valuesToPlot[index];
			if (RuntimeServices.EqualityOperator(value, null))
			{
				slot++;
				continue;
			}
			// x advances by slot rather than by value index, so skipped slots still take up space;
			// y is the baseline plus value times scale.
			position = new Vector3(startingPositionForGraph.x + (float)slot * horizontalDistanceBetweenDataPoints, startingPositionForGraph.y + verticalScale * (float)value, startingPositionForGraph.z);
			dataPoint = (Object.Instantiate((Object)dataPointPrefab, position, Quaternion.identity) as GameObject);
			dataPoint.transform.parent = demographicsGraphViewCollectionObject.transform;
			newPoints.Push(dataPoint.transform.gameObject.AddComponent<HoverToDelegate>());
			// The first plotted point has no predecessor because previousPosition is still zero,
			// so only consecutive points are joined and n points give n - 1 lines.
			if (previousPosition != Vector3.zero)
			{
				DrawLine(previousPosition, position);
			}
			previousPosition = position;
			slot++;
		}
		dataPointObjects = newPoints.ToBuiltin(typeof(HoverToDelegate)) as HoverToDelegate[];
		Vector3 yearsAgoPosition = yearsAgoLabel.transform.position;
		yearsAgoPosition.x = startingPositionForGraph.x;
		yearsAgoLabel.transform.position = yearsAgoPosition;
		Vector3 todayPosition = todayLabel.transform.position;
		// The today label lines up with the last plotted point, and the years-ago label with the
		// left edge of the graph.
		todayPosition.x = position.x;
		todayLabel.transform.position = todayPosition;
	}

	/// <summary>
	/// Endpoints arrive as coordinates measured from the bottom-left of the screen. With
	/// useWorldSpace off, they are shifted by half the screen size into the local space of the line
	/// object under modelsCanvas.
	/// </summary>
	public virtual void DrawLine(Vector3 pointA, Vector3 pointB)
	{
		GameObject lineObject = new GameObject("Line");
		lineObject.transform.parent = modelsCanvas.transform;
		lines.Push(lineObject);
		RectTransform rectTransform = (RectTransform)lineObject.AddComponent(typeof(RectTransform));
		rectTransform.localScale = new Vector3(1f, 1f, 1f);
		rectTransform.localPosition = Vector3.zero;
		rectTransform.localRotation = Quaternion.identity;
		LineRenderer lineRenderer = (LineRenderer)lineObject.AddComponent(typeof(LineRenderer));
		lineRenderer.useWorldSpace = false;
		((Renderer)lineRenderer).receiveShadows = false;
		((Renderer)lineRenderer).shadowCastingMode = ShadowCastingMode.Off;
		((Renderer)lineRenderer).material = lineMaterial;
		lineRenderer.SetWidth(lineWidth, lineWidth);
		lineRenderer.SetVertexCount(2);
		lineRenderer.SetPosition(0, new Vector3(pointA.x - 0.5f * screenWidth, pointA.y - 0.5f * screenHeight, -4f));
		lineRenderer.SetPosition(1, new Vector3(pointB.x - 0.5f * screenWidth, pointB.y - 0.5f * screenHeight, -4f));
	}

	/// <summary>
	/// The index counts shown points, and offsetting by dataPoints.Length - dataPointObjects.Length
	/// finds the matching value: 25 values with 10 shown points make index 3 read dataPoints[18].
	/// Any earlier balloon is removed first.
	/// </summary>
	public virtual void DrawValueBalloonAtDataPointWithIndex(int index)
	{
		RemoveValueBalloon();
		valueBalloon = new GameObject("ValueBalloon");
		valueBalloon.transform.position = dataPointObjects[index].transform.position;
		valueBalloon.transform.parent = demographicsGraphViewCollectionObject.transform;
		BalloonView balloon = (BalloonView)valueBalloon.AddComponent(typeof(BalloonView));
		balloon.text = string.Empty + dataPoints[dataPoints.Length - dataPointObjects.Length + index];
		balloon.arrowPrefab = balloonArrowPrefab;
		balloon.UpdateView();
	}

	public virtual void RemoveValueBalloon()
	{
		Object.Destroy(valueBalloon);
	}

	/// <summary>
	/// Splits scope into whole millennia and remaining years and prepends each non-zero part, using
	/// the singular word for exactly 1. For 2500 this gives 2 millennia and 500 years, so "2
	/// millenia" is placed directly before "500 years ago" with no separator; 0 leaves just " ago".
	/// </summary>
	public virtual void UpdateScopeLabel(int scope)
	{
		int millenia = (int)Mathf.Floor((float)scope * 1f / 1000f);
		int years = scope % 1000;
		string text = yearsAgoText;
		if (years == 1)
		{
			text = "1" + singularYearsIndicatorText + text;
		}
		else if (years > 0)
		{
			text = years + pluralYearsIndicatorText + text;
		}
		if (millenia == 1)
		{
			text = millenia + singularMilleniaIndicatorText + text;
		}
		else if (millenia > 0)
		{
			text = millenia + pluralMilleniaIndicatorText + text;
		}
		this.yearsAgoLabel.GetComponent<Text>().text = text;
	}

	public virtual void Main()
	{
	}
}
