/*
 * Checks BarView's layout by building a bar on a fresh GameObject, running UpdateView and
 * comparing the world positions of chosen children against expected points. PrepareBarView
 * supplies the shared setup, with exampleGameObject serving as every cap prefab, and GetTests
 * exposes the single test method.
 */
using UnityEngine;
using System;
using System.Reflection;

[Serializable]
public class BarViewTests : TestCollectionObject {
	/// <summary>
	/// Used for all four cap prefabs, so it must carry an Image and a RectTransform; its
	/// RectTransform width becomes the cap width that BarView lays out with.
	/// </summary>
	public GameObject exampleGameObject;

	public override Boo.Lang.ICallable[] GetTests () {
		return new Boo.Lang.ICallable[] { new TestCallable(UpdatingABarViewCreatesTheCorrectObjectsInTheCorrectPositions) };
	}

	public virtual BarView PrepareBarView () {
		var gameObject = new GameObject ();
		// Added before BarView because UpdateView sets the pivot through
		// GetComponent<RectTransform>.
		gameObject.AddComponent (typeof(RectTransform));
		gameObject.transform.position = new Vector3 (10, 20, 30);
		var barView = (BarView) gameObject.AddComponent (typeof(BarView));
		barView.length = 100;
		// maximumAmount keeps its constructor default of 100, so the foreground is 0.4 of the
		// padded length: 0.4 * (100 - 2 * 2) = 38.4.
		barView.amount = 40;
		barView.backgroundColor = new Color (1, 1, 1);
		barView.foreGroundColor = new Color (1, 1, 1);
		barView.leftBackGroundPrefab = exampleGameObject;
		barView.rightBackGroundPrefab = exampleGameObject;
		barView.leftForeGroundPrefab = exampleGameObject;
		barView.rightForeGroundPrefab = exampleGameObject;

		return barView;
	}

	public virtual bool UpdatingABarViewCreatesTheCorrectObjectsInTheCorrectPositions () {
		var barView = PrepareBarView ();
		// With maximumAmount 100 this gives 50 units, so 49 separators are drawn 2 apart, starting
		// 2 to the right of the left cap's center.
		barView.unitSize = 2;

		// Children are fetched by index, so the expectations rely on UpdateView's creation order:
		// three background pieces, then three foreground pieces, then separators. The y and z
		// values stay at 20 and 30 for every piece.
		barView.UpdateView ();

		//test the basic pivot (which should be 0, 0.5)
		var leftBackGroundChild = barView.transform.GetChild (0);
		var rightBackGroundChild = barView.transform.GetChild (2);
		var leftForeGroundChild = barView.transform.GetChild (5);
		var centerForeGroundChild = barView.transform.GetChild (6);
		var rightForeGroundChild = barView.transform.GetChild (7);

		AssertSmallDistance (leftBackGroundChild.position, new Vector3 (-35.5f, 20, 30));
		AssertSmallDistance (rightBackGroundChild.position, new Vector3 (55.5f, 20, 30));
		AssertSmallDistance (leftForeGroundChild.position, new Vector3 (-4.1f, 20, 30));
		AssertSmallDistance (centerForeGroundChild.position, new Vector3 (-33.5f, 20, 30));
		AssertSmallDistance (rightForeGroundChild.position, new Vector3 (-31.5f, 20, 30));

		//now try to let it draw from the back
		barView = PrepareBarView ();
		// Here 100 / 20 gives 5 units, so 4 separators are drawn 20 apart after the six bar
		// pieces.
		barView.unitSize = 20;
		barView.fromTheBack = true;

		barView.UpdateView ();

		rightForeGroundChild = barView.transform.GetChild (3); // should be first because gets drawn first
		centerForeGroundChild = barView.transform.GetChild (5);
		leftForeGroundChild = barView.transform.GetChild (6);
		rightBackGroundChild = barView.transform.GetChild (7);

		AssertSmallDistance (centerForeGroundChild.position, new Vector3 (22.1f, 20, 30));
		AssertSmallDistance (rightForeGroundChild.position, new Vector3 (51.5f, 20, 30));
		AssertSmallDistance (leftForeGroundChild.position, new Vector3 (-15.5f, 20, 30));
		AssertSmallDistance (rightBackGroundChild.position, new Vector3 (4.5f, 20, 30));

		return Complete(System.Reflection.MethodInfo.GetCurrentMethod());
	}
}
