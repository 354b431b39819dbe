/*
 * Registers one test of how BarPickerView turns a cursor position into a value, using a bare
 * GameObject at x 60 with a bar size of 100.
 */
using System.Reflection;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class BarPickerViewTests : TestCollectionObject
{
	public BarPickerViewTests()
	{
	}
	
	public override ICallable[] GetTests()
	{
		return (new ICallable[]
		{
			new TestCallable(this.CursorPositionIsCorrectlyTranslatedToValue)
		});
	}
	
	public virtual bool CursorPositionIsCorrectlyTranslatedToValue()
	{
		GameObject gameObject = new GameObject(string.Empty);
		RectTransform rectTransform = (RectTransform)gameObject.AddComponent(typeof(RectTransform));
		BarPickerView barPickerView = (BarPickerView)gameObject.AddComponent(typeof(BarPickerView));
		int num = 60;
		Vector3 position = rectTransform.position;
		position.x = num;
		rectTransform.position = position;
		barPickerView.size.x = 100;
		// The expected values show clamping: a cursor at 0 yields 0 and one at 120 yields 1. A
		// cursor at 30 gives 0.2, or about 0.269 when the second argument is 1.3.
		this.AssertEquals(barPickerView.TranslateCursorPositionToValue(new Vector3(0f, 0f, 0f), 1f), 0);
		this.AssertEquals(barPickerView.TranslateCursorPositionToValue(new Vector3(30f, 0f, 0f), 1f), 0.2f);
		this.AssertApproximately(barPickerView.TranslateCursorPositionToValue(new Vector3(30f, 0f, 0f), 1.3f), 0.2692308f);
		this.AssertEquals(barPickerView.TranslateCursorPositionToValue(new Vector3(120f, 0f, 0f), 1f), 1);
		return this.Complete(MethodBase.GetCurrentMethod());
	}
}
