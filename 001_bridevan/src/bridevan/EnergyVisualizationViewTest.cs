/*
 * Adds an EnergyVisualizationView to a fresh object, sets 14 energy with no maximum, calls
 * UpdateView directly instead of waiting for Start, and checks the dot count and one dot's
 * position.
 */
using System.Reflection;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
	public class EnergyVisualizationViewTests : TestCollectionObject {
		
		public GameObject prefab1;
		public GameObject prefab2;

		override public ICallable[] GetTests() {
			return new ICallable[] {new TestCallable(UpdatingTheViewLeadsToTheCorrectObjectsOnTheCorrectLocation)};
		}
		
		virtual public bool UpdatingTheViewLeadsToTheCorrectObjectsOnTheCorrectLocation() {
			var viewHolder = new GameObject("visualization holder");
			viewHolder.AddComponent<EnergyVisualizationView>();
			var rectTransform = viewHolder.AddComponent<RectTransform>();		
			rectTransform.localScale = new Vector3(100,100,100); //needed because Screen.width results in 1000
			var view = viewHolder.GetComponent<EnergyVisualizationView>();
			view.amountOfEnergy = 14;
			view.screenWidth = 100;
			view.screenHeight = 100;
			view.distanceBetweenDotsFactor = 2;
			// For 14, UpdateView draws floor(14/5)=2 dots from prefab2 and 4 from prefab1. A
			// maximum of 0 means the unset empty-dot prefabs are never read. Six dots spaced 2
			// apart span 10, so child 3 at x 51 means a left margin of 45, which is half of a
			// 100-wide rect minus 10.
			view.orderedEnergyDotPrefabs = new[] {prefab1, prefab2};
			view.UpdateView();
			
			return AssertAndComplete
				(view.transform.childCount==6 
					&& Vector3.Distance(view.transform.GetChild(3).position, new Vector3(51f,0,0)) < 0.1f 
					&& view.orderedEnergyDotPrefabs[1]==prefab2 
					&& view.orderedEnergyDotPrefabs[0]==prefab1 
					, MethodBase.GetCurrentMethod());
			
			
		}
	}
