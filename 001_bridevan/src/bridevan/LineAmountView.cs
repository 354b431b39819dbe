/*
 * Turns its own object into a background Image and creates an Indicator child Image. The indicator
 * is a square whose side is the background height times ratioIndicatorSizeLineHeight, for example
 * 10 × 3 = 30. Start records the background width as lineLength and then places the indicator
 * through SetToPosition, which maps a fraction of the line to a local x.
 */
using UnityEngine; 
using UnityEngine.UI;
[System.Serializable]
public class LineAmountView : MonoBehaviour {
	public Sprite  backGroundImage;
	public Sprite  indicatorImage;
	public float indicatorOffset= 3;
	public float initalValue = 0.22f;
	
	//internal
	[HideInInspector]
	public GameObject indicator;

	[HideInInspector]
	public float ratioIndicatorSizeLineHeight = 3; //ratio to controll indicator size width with sprite maintain ratio
    [HideInInspector]
	public float lineLength;
	
	virtual public void Start () {

		//background
		gameObject.AddComponent(typeof(Image)); 
		gameObject.GetComponent<Image>().sprite = backGroundImage;
		var background = gameObject.GetComponent<RectTransform>();
		//indicator
		indicator = new GameObject("Indicator");
		indicator.AddComponent(typeof(Image));
		indicator.GetComponent<Image>().sprite = indicatorImage;
		var rectTransform = indicator.GetComponent<RectTransform>();
		rectTransform.sizeDelta = new Vector2(background.sizeDelta.y*ratioIndicatorSizeLineHeight, background.sizeDelta.y*ratioIndicatorSizeLineHeight);
		// Passing false keeps the indicator's local values, so its position is relative to the
		// line.
		indicator.transform.SetParent(gameObject.transform, false);

		lineLength = background.sizeDelta.x;
		//set indicator to Initial Position	
		SetToPosition(initalValue);
	}
		

	virtual public void SetToPosition(float relativePosition) {

		if (indicator != null) {
			// Only exactly -1 hides the indicator. Other values, including negatives and values
			// over 1, are placed unclamped, for example 0.5 on a 200-long line gives local x 100.
			if (relativePosition == -1) {
				indicator.SetActive(false);
				}
			else {
				indicator.SetActive(true);
				indicator.GetComponent<RectTransform>().localPosition = new Vector2(relativePosition*lineLength, indicatorOffset);	
				}
			}
		else { initalValue = relativePosition; }
	}
}
