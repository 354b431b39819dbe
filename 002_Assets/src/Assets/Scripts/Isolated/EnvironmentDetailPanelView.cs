/*
 * Drives an environment detail panel. Activate shows the panel with a fly-in animation only while
 * it is hidden. Deactivate finishes any running animation at its target and hides the panel.
 * UpdateView writes one temperature label and four amount readings into their child views.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class EnvironmentDetailPanelView : MonoBehaviour {

	public bool active;
	public GameObject collectionObject;
	public Text temperatureVisualization;
	public AmountVisualizationView windVisualization;
	public AmountVisualizationView deepGroundWaterVisualization;
	public AmountVisualizationView shallowGroundWaterVisualization;
	public AmountVisualizationView softnessVisualization;

	public void Activate () {
		if(!active) {
			collectionObject.SetActive(true);
			UIAnimator.FlyInFrom (collectionObject.GetComponent<RectTransform>(), new Vector3(-120,210,0), 2, 0, null);
			active = true;
		}
	}

	public void Deactivate () {
		// A leftover animator means a fly-in was cut short, so the panel is moved to the
		// animation's goal position before the animator is destroyed, rather than being left
		// midway.
		UIAnimator animator = collectionObject.GetComponent<UIAnimator>();
		if(animator != null){
			collectionObject.transform.position = animator.goalPosition;
			Destroy(animator);
		}
		active = false;
		collectionObject.SetActive(false);
	}

	public void UpdateView(float temperature, float windStrength, float deepGroundWater, float shallowGroundWater, float softness) {
		// The int cast truncates toward zero, so 21.7 shows as "21 °C" and -3.6 shows as "-3 °C".
		temperatureVisualization.text = (int)temperature + " °C";
		windVisualization.amount = windStrength;
		windVisualization.UpdateView();
		deepGroundWaterVisualization.amount = deepGroundWater;
		deepGroundWaterVisualization.UpdateView();
		shallowGroundWaterVisualization.amount = shallowGroundWater;
		shallowGroundWaterVisualization.UpdateView();
		softnessVisualization.amount = softness;
		softnessVisualization.UpdateView();
	}
}
