/*
 * Widens the object's RectTransform by delta units each frame and leaves its height unchanged, so
 * the growth rate depends on frame rate.
 */
using System;
using UnityEngine;

[Serializable]
public partial class GrowUI : MonoBehaviour
{
	public RectTransform rectTransform;
	public float delta;
	
	public GrowUI()
	{
		this.delta = 0.1f;
	}
	
	public virtual void Start()
	{
		this.rectTransform = this.gameObject.GetComponent<RectTransform>();
	}
	
	public virtual void Update()
	{
		this.rectTransform.sizeDelta += new Vector2(this.delta, 0);
	}
}
