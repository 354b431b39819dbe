/*
 * Toggles an escape menu panel and its save confirmation. Start caches the panel's anchored
 * position and the save text colour, which ToggleActivation and ShowSuccessfulSaveFeedback
 * restore, so Start must run before either of them is used.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class EscMenuView : MonoBehaviour {

	public GameObject collectionObject;
	public HoverToDelegate[] buttons;
	public Text saveText;
	public Image saveCheck;
	public Color saveFeedBackTextColor;
	public bool active;
	public bool showingFeedback;

	[HideInInspector]
	public Vector3 baseLocation;
	[HideInInspector]
	public Color baseColor;

	public void Start () {
		baseLocation = collectionObject.GetComponent<RectTransform>().anchoredPosition;
		baseColor = saveText.color;
	}

	public void ToggleActivation () {
		// Feedback is cleared on every toggle, whether the menu is opening or closing, so an old
		// save check is not shown on the next open.
		ShowSuccessfulSaveFeedback(false);
		if(!active) {
			collectionObject.SetActive(true);
			UIAnimator animator = collectionObject.GetComponent<UIAnimator>();
			// Removing a leftover animator and resetting to baseLocation makes each fly-in start
			// from the same place, even if the previous one was cut short.
			if(animator != null) Destroy(animator);
			collectionObject.GetComponent<RectTransform>().anchoredPosition = baseLocation;
			UIAnimator.FlyInFrom (collectionObject.GetComponent<RectTransform>(), new Vector3(16,160,0), 3, 0, null);
			active = true;
		} else {
			collectionObject.SetActive(false);
			active = false;
		}
	}

	public void ShowSuccessfulSaveFeedback(bool show) {
		saveCheck.gameObject.SetActive(show);
		if(show) saveText.color = saveFeedBackTextColor;
		else saveText.color = baseColor;
		showingFeedback = show;
	}
}
