using UnityEngine;
using UnityEngine.UI;

// The panel that shows the scenario's main objective over the plant editor until the player clicks its
// "let's go" button; while it is active the joint dots stay where they are (PlantEditorController).
[System.Serializable]
public class MainObjectiveView : MonoBehaviour
{
	public GameObject collectionObject; // the panel, holding the description and the button
	public Text description;
	public HoverToDelegate letsGoButton; // child 0 Image, child 1 Text
	public float fadeDuration = 0.5f;

	[HideInInspector]
	public bool active = false;

	public virtual void Activate(string objectiveDescription)
	{
		active = true;
		description.text = objectiveDescription;
		collectionObject.SetActive(true);
		UIAnimator.Fade(collectionObject.GetComponent<RectTransform>(), fadeDuration, 0, null);
	}

	public virtual void FadeAway()
	{
		UIAnimator.FadeOut(collectionObject.GetComponent<RectTransform>(), fadeDuration, 0, new CallableDelegate(delegate(object sender) {
			collectionObject.SetActive(false);
		}));
	}
}
