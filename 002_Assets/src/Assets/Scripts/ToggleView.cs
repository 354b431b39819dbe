/*
 * Flips a boolean on each Toggle call, showing images[1] on this object's Image when it turns true
 * and images[0] when it turns false.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ToggleView : MonoBehaviour {
	public bool value;
	public Sprite[] images;

	public virtual void Toggle () {
		if (value)
		{
			gameObject.GetComponent<Image>().sprite = images[0];
			value = false;
		} else {
			gameObject.GetComponent<Image>().sprite = images[1];
			value = true;
		}
	}
}
