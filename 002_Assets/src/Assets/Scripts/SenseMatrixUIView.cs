/*
 * Positions its first child as a marker inside this rect, scaling 0-to-1 fractions by the size
 * cached in Start. Until Start runs, the size is zero.
 */
using UnityEngine;

[System.Serializable]
public class SenseMatrixUIView : MonoBehaviour
{
	[HideInInspector]public Vector2 size;
	
	public SenseMatrixUIView()
	{
	}
	
	public virtual void Start()
	{
		this.size = new Vector2(this.gameObject.GetComponent<RectTransform>().rect.width, this.gameObject.GetComponent<RectTransform>().rect.height);
	}
	
	public virtual void ShowRange(Vector2 horizontal, Vector2 vertical)
	{
		RectTransform component = this.gameObject.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
		component.anchoredPosition = new Vector3(horizontal.x * this.size.x, vertical.x * this.size.y, 0f);
		// Each vector holds a (start, end) pair of fractions. For example, horizontal (0.2, 0.5)
		// on a 200-wide rect gives x 40 and width 60.
		component.sizeDelta = new Vector3((horizontal.y - horizontal.x) * this.size.x, (vertical.y - vertical.x) * this.size.y, 0f);
	}
	
	public virtual void ShowPoint(float x, float y)
	{
		RectTransform component = this.gameObject.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
		component.anchoredPosition = new Vector3(x * this.size.x, y * this.size.y, 0f);
	}
}
