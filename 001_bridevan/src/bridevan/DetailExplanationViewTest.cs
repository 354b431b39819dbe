/*
 * Builds DetailExplanationView objects from the prefabs assigned in the inspector, gives each its
 * amounts and label, and draws each at a different anchor with different flags and explanation
 * types. It then checks the world positions of the parts each Draw call creates. The checks are
 * recorded through the base class's assertions rather than stopping at the first failure, and a
 * single Complete call reports the overall result.
 */
using System.Reflection;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
	public class DetailExplanationViewTests : TestCollectionObject {
		public GameObject circlePrefab;
		public GameObject diagonalLinePrefab;
		public GameObject backGroundPrefab;

		public GameObject exampleGameObject;
		
		override public ICallable[] GetTests() {
			return new ICallable[] { new TestCallable(AllElementsAreCreatedAtTheirCorrectPositions)};
		}

		/// <summary>
		/// Every object and bar slot gets the same example prefab, and both background slots get
		/// the background prefab. Only the three constructor prefabs and exampleGameObject need to
		/// be assigned in the inspector.
		/// </summary>
		virtual public DetailExplanationView CreateDetailExplanationView() {
			var view = new DetailExplanationView(circlePrefab, diagonalLinePrefab, backGroundPrefab);
			view.emptyObjectPrefabs = new[] { exampleGameObject, exampleGameObject };
			view.objectPrefabs = new[] { exampleGameObject, exampleGameObject };
			view.halveObjectPrefab = exampleGameObject;
			view.longBackgroundPrefab = backGroundPrefab;
			view.barLeftBackGroundPrefab = exampleGameObject;
			view.barRightBackGroundPrefab = exampleGameObject;
			view.barLeftForeGroundPrefab = exampleGameObject;
			view.barRightForeGroundPrefab = exampleGameObject;
			return view;
		}

		virtual public bool AllElementsAreCreatedAtTheirCorrectPositions() {
		    var view = CreateDetailExplanationView();
		    view.amount = 5;
		    view.maximumAmount = 10;
		    view.labelText = "testA";
		    view.Draw(new Vector3(10, 10, 10), true, true, DetailExplanationType.Energy, false);
		    var circlePosition = view.circle.transform.position;
		    var diagonalLinePosition = view.diagonalLine.transform.position;
		    var horizontalLinePosition = view.horizontalLine.transform.position;
		    var visualizationBackgroundPosition = view.visualizationBackground.transform.position;
		    var labelPosition = view.label.transform.position;
		    var visualizationPosition = view.visualization.transform.position;
		    
		    // View 2 differs from view 1 in its first boolean and its type, and its expected
		    // offsets mirror view 1 vertically: the diagonal line sits at (-10,+12) from the
		    // anchor instead of (-10,-12), and the horizontal line at (-14,+18) instead of
		    // (-14,-18).
		    var view2 = CreateDetailExplanationView();
			view2.amount = 2;
			view2.maximumAmount = 4;
			view2.labelText = "testB";
			view2.Draw(new Vector3(100, 100, 100), false, true, DetailExplanationType.Amount, false);
			var circlePosition2 = view2.circle.transform.position;
			var diagonalLinePosition2 = view2.diagonalLine.transform.position;
			var horizontalLinePosition2 = view2.horizontalLine.transform.position;
			var visualizationBackgroundPosition2 = view2.visualizationBackground.transform.position;
			var labelPosition2 = view2.label.transform.position;
			var visualizationPosition2 = view2.visualization.transform.position;
			
			// View 3 differs from view 1 only in its second boolean, and its expected offsets
			// mirror view 1 horizontally: the diagonal line sits at (+10,-12) from the anchor and
			// the horizontal line at (+14,-18).
			var view3 = CreateDetailExplanationView();
			view3.amount = 1;
			view3.maximumAmount = 6;
			view3.labelText = "testC";
			view3.Draw(new Vector3(50, 0, 0), true, false, DetailExplanationType.Energy, false);

			var circlePosition3 = view3.circle.transform.position;
			var diagonalLinePosition3 = view3.diagonalLine.transform.position;
			var horizontalLinePosition3 = view3.horizontalLine.transform.position;
			var visualizationBackgroundPosition3 = view3.visualizationBackground.transform.position;
			var labelPosition3 = view3.label.transform.position;
			var visualizationPosition3 = view3.visualization.transform.position;
			
			var view4 = CreateDetailExplanationView();
			view4.amount = 5;
			view4.maximumAmount = 0;
			view4.labelText = "testD";
			view4.Draw(new Vector3(200, 200, 0), true, false, DetailExplanationType.HighNumber, false);
			
			// Views 1 to 3 share fixed relations. The background center is 165 from the horizontal
			// line in x and 7.5 above it, the label is 15 above the background, and the
			// visualization is at the line's height and 65 left of the background center. For view
			// 1 that gives x values of -4, -169 and -234.
			AssertEquals(circlePosition, new Vector3(10,10,10));
			AssertEquals(diagonalLinePosition, new Vector3(0,-2,10));
			AssertEquals(horizontalLinePosition, new Vector3(-4, -8, 10));
			AssertEquals(visualizationBackgroundPosition, new Vector3(-169, -0.5f, 10));
			AssertEquals(labelPosition, new Vector3(-169, 14.5f, 10));
			AssertEquals(visualizationPosition, new Vector3(-234, -8, 10));
			AssertEquals(circlePosition2,new Vector3(100,100,100));
			AssertEquals(diagonalLinePosition2,new Vector3(90,112,100));
			AssertEquals(horizontalLinePosition2,new Vector3(86,118,100));
			AssertEquals(visualizationBackgroundPosition2,new Vector3(-79,125.5f,100));
			AssertEquals(labelPosition2,new Vector3(-79,140.5f,100));
			AssertEquals(visualizationPosition2,new Vector3(-144,118,100));
			AssertEquals(circlePosition3,new Vector3(50,0,0));
			AssertEquals(diagonalLinePosition3,new Vector3(60,-12,0));
			AssertEquals(horizontalLinePosition3,new Vector3(64,-18,0));
			AssertSmallDistance(visualizationBackgroundPosition3,new Vector3(229,-10.5f,0));	
			AssertEquals(labelPosition3,new Vector3(229,4.5f,0));
			AssertEquals(visualizationPosition3,new Vector3(164,-18,0));
			// With the HighNumber type, the visualization is expected to carry a Text showing the
			// amount. Its offset from the anchor is (179,-18), 65 further right than view 3's
			// (114,-18).
			AssertEquals(view4.visualization.GetComponent<UnityEngine.UI.Text>().text, "5");
			AssertSmallDistance(view4.visualization.transform.position, new Vector3(379,182,0));
			
			//testing DoubleBar
			var view5 = CreateDetailExplanationView();
			view5.amount = 5;
		    view5.maximumAmount = 10;
		    view5.labelText = "testE1";
			view5.secondAmount = 19;
			view5.secondMaximumAmount = 20;
			view5.secondLabelText = "testE2";
			view5.Draw(new Vector3(200, 200, 0), true, false, DetailExplanationType.DoubleBar, false);
			// The second bar is expected 43.5 below the first, and child 2 of each bar 40 to the
			// right of its bar.
			AssertSmallDistance(view5.visualization.transform.position, new Vector3(379,182,0));
			AssertSmallDistance(view5.secondVisualization.transform.position, new Vector3(379,138.5f,0));
			AssertSmallDistance(view5.visualization.transform.GetChild(2).position, new Vector3(419,182,0));
			AssertSmallDistance(view5.secondVisualization.transform.GetChild(2).position, new Vector3(419,138.5f,0));
			
			// Returns true only if at least one assertion ran and none were recorded as failed.
			return Complete(MethodBase.GetCurrentMethod());
		}
	}
