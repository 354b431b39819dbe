/*
 * Runs three checks on DemographicsGraphView through the TestCollectionObject interface. Each
 * check builds a fresh view with a 200 by 200 screen and 20 point slots, then compares computed
 * spacing, positions, line counts or label strings with fixed expected values and reports through
 * AssertAndComplete.
 */
using System;
using System.Collections;
using System.Reflection;
using Boo.Lang;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DemographicsGraphViewTests : TestCollectionObject
{
	/// <summary>
	/// Wraps a bool-returning test method as an ICallable so it can go into the array GetTests
	/// returns; any call arguments are ignored.
	/// </summary>
	private class TestCallable : ICallable
	{
		private readonly Func<bool> test;

		public TestCallable(Func<bool> test)
		{
			this.test = test;
		}

		public object Call(object[] args)
		{
			return test();
		}
	}

	public GameObject exampleGameObject;

	public DemographicsGraphViewTests()
	{
	}

	public override ICallable[] GetTests()
	{
		return new ICallable[3]
		{
			new TestCallable(this.PerformGraphPrecalculationsSetsValuesCorrectly),
			new TestCallable(this.DrawGraphCreatesDotsAndLinesInTheCorrectPosition),
			new TestCallable(this.UpdateScopeLabelResultsInTheCorrectString)
		};
	}

	/// <summary>
	/// The graphSize set here is overwritten by PerformGraphPrecalculations, which recomputes it
	/// from the 200 by 200 screen as 160 by 160. exampleGameObject serves as both the point prefab
	/// and the today label.
	/// </summary>
	public virtual DemographicsGraphView CreateDemographicsGraphView()
	{
		DemographicsGraphView demographicsGraphView = new DemographicsGraphView();
		demographicsGraphView.graphSize = new Vector2(100f, 100f);
		demographicsGraphView.maximumNumberOfDataPointsInGraph = 20;
		demographicsGraphView.screenWidth = 200f;
		demographicsGraphView.screenHeight = 200f;
		demographicsGraphView.dataPointPrefab = exampleGameObject;
		demographicsGraphView.todayLabel = exampleGameObject;
		demographicsGraphView.demographicsGraphViewCollectionObject = new GameObject("CollectionObject");
		demographicsGraphView.yearsAgoLabel = new GameObject("YearsAgo");
		demographicsGraphView.yearsAgoLabel.AddComponent<Text>();
		demographicsGraphView.modelsCanvas = new GameObject("ModelsCanvas").transform; // the lines' parent, added to the view after this test
		demographicsGraphView.PerformGraphPrecalculations();
		return demographicsGraphView;
	}

	public virtual bool PerformGraphPrecalculationsSetsValuesCorrectly()
	{
		DemographicsGraphView demographicsGraphView = CreateDemographicsGraphView();
		// 160 / (20 - 1) ≈ 8.421053 is the spacing, and 0.1 * 200 = 20 is the origin on both axes.
		bool flag = Mathf.Approximately(demographicsGraphView.horizontalDistanceBetweenDataPoints, 8.421053f);
		if (flag)
		{
			flag = demographicsGraphView.startingPositionForGraph == new Vector3(20f, 20f, 0f);
		}
		return AssertAndComplete(flag, MethodBase.GetCurrentMethod());
	}

	public virtual bool DrawGraphCreatesDotsAndLinesInTheCorrectPosition()
	{
		DemographicsGraphView demographicsGraphView = CreateDemographicsGraphView();
		// Trace: a maximum of 60 gives scale 160 / 60 ≈ 2.667, and the start index is 6 - 20 =
		// -14. Value 2 sits in slot 15 at x = 20 + 15 * 8.421 ≈ 146.3, y = 20 + 2 * 2.667 ≈ 25.3,
		// and value 50 sits in slot 18 at about (171.6, 153.3). Six points are joined by five
		// lines.
		demographicsGraphView.DrawGraph(new int[6] { 1, 2, 3, 40, 50, 60 });
		GameObject gameObject = demographicsGraphView.dataPointObjects[1].gameObject;
		GameObject gameObject2 = demographicsGraphView.dataPointObjects[4].gameObject;
		bool flag = Vector3.Distance(gameObject.transform.position, new Vector3(146.3f, 25.3f)) < 0.1f;
		if (flag)
		{
			flag = Vector3.Distance(gameObject2.transform.position, new Vector3(171.6f, 153.3f)) < 0.1f;
		}
		if (flag)
		{
			flag = demographicsGraphView.lines.Count == 5;
		}
		return AssertAndComplete(flag, MethodBase.GetCurrentMethod());
	}

	public virtual bool UpdateScopeLabelResultsInTheCorrectString()
	{
		DemographicsGraphView demographicsGraphView = CreateDemographicsGraphView();
		demographicsGraphView.UpdateScopeLabel(0);
		string text = demographicsGraphView.yearsAgoLabel.GetComponent<Text>().text;
		demographicsGraphView.UpdateScopeLabel(1);
		string text2 = demographicsGraphView.yearsAgoLabel.GetComponent<Text>().text;
		demographicsGraphView.UpdateScopeLabel(500);
		string text3 = demographicsGraphView.yearsAgoLabel.GetComponent<Text>().text;
		demographicsGraphView.UpdateScopeLabel(1000);
		string text4 = demographicsGraphView.yearsAgoLabel.GetComponent<Text>().text;
		demographicsGraphView.UpdateScopeLabel(2500);
		string text5 = demographicsGraphView.yearsAgoLabel.GetComponent<Text>().text;
		// The expected strings follow the concatenation in UpdateScopeLabel, including "2
		// millenia500 years ago" for a scope of 2500.
		bool flag = text == " ago";
		if (flag)
		{
			flag = text2 == "1 year ago";
		}
		if (flag)
		{
			flag = text3 == "500 years ago";
		}
		if (flag)
		{
			flag = text4 == "1 millenium ago";
		}
		if (flag)
		{
			flag = text5 == "2 millenia500 years ago";
		}
		return AssertAndComplete(flag, MethodBase.GetCurrentMethod());
	}
}
