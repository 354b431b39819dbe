/*
 * Checks DropDownView by assembling a five-option drop-down from bare GameObjects and running
 * Start directly. It then asserts on clone positions, a clone's label and the selection index
 * after a sequence of select calls.
 */
using System;
using System.Reflection;
using Boo.Lang;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class DropDownViewTests : TestCollectionObject
{
	/// <summary>
	/// Adapts a bool-returning test method to ICallable for GetTests; arguments passed to Call are
	/// ignored.
	/// </summary>
	private class TestCallable : ICallable
	{
		private readonly Func<bool> test;

		public TestCallable(Func<bool> test)
		{
			this.test = test;
		}

		public object Call(object[] args)
		{
			return test();
		}
	}

	public Sprite testSprite;

	public DropDownViewTests()
	{
	}

	public override ICallable[] GetTests()
	{
		return new ICallable[2]
		{
			new TestCallable(this.ExtraItemsAreCreatedAtTheCorrectPositions),
			new TestCallable(this.SelectingAndDeselectingWorksCorreclty)
		};
	}

	public virtual DropDownView CreateDropDownView()
	{
		DropDownView dropDownView = new DropDownView();
		dropDownView.collectionObject = new GameObject("dropdown collection");
		dropDownView.firstItemTemplate = new GameObject("first item parent");
		// Adding an Image gives each template the RectTransform that Start reads for row spacing.
		dropDownView.firstItemTemplate.AddComponent(typeof(Image));
		dropDownView.secondItemTemplate = new GameObject("second item parent");
		dropDownView.secondItemTemplate.AddComponent(typeof(Image));
		dropDownView.firstItemTextTemplate = (Text)new GameObject("textItem").AddComponent(typeof(Text));
		dropDownView.firstItemIconTemplate = (Image)new GameObject("iconItem").AddComponent(typeof(Image));
		// The second template's children reuse the first template's names, because Start finds the
		// text and icon children by the names it reads from the first template.
		Text secondTextItem = (Text)new GameObject("textItem").AddComponent(typeof(Text));
		Image secondIconItem = (Image)new GameObject("iconItem").AddComponent(typeof(Image));
		dropDownView.optionLabels = new string[5] { "a", "b", "c", "d", "e" };
		dropDownView.optionIcons = new Sprite[5] { testSprite, testSprite, testSprite, testSprite, testSprite };
		dropDownView.hoveredItemColor = new Color(0.1f, 0.2f, 0.3f);
		dropDownView.selectedItemColor = new Color(0.4f, 0.5f, 0.6f);
		dropDownView.markedTextColor = new Color(0.6f, 0.5f, 0.4f);
		dropDownView.markedItemColor = new Color(1f, 0.8f, 0.7f);
		// The templates sit 20 apart on y, so every further row steps by another 20.
		dropDownView.firstItemTemplate.GetComponent<RectTransform>().position = new Vector3(10f, 10f, 10f);
		dropDownView.secondItemTemplate.GetComponent<RectTransform>().position = new Vector3(10f, 30f, 10f);
		dropDownView.firstItemTemplate.transform.SetParent(dropDownView.collectionObject.transform);
		dropDownView.secondItemTemplate.transform.SetParent(dropDownView.collectionObject.transform);
		dropDownView.firstItemTextTemplate.transform.SetParent(dropDownView.firstItemTemplate.transform);
		dropDownView.firstItemIconTemplate.transform.SetParent(dropDownView.firstItemTemplate.transform);
		secondTextItem.transform.SetParent(dropDownView.secondItemTemplate.transform);
		secondIconItem.transform.SetParent(dropDownView.secondItemTemplate.transform);
		dropDownView.Start();
		return dropDownView;
	}

	public virtual bool ExtraItemsAreCreatedAtTheCorrectPositions()
	{
		DropDownView dropDownView = CreateDropDownView();
		// Trace: the step is 10 - 30 = -20, so items[2] is at 30 + 20 = 50 and items[4] at 30 + 3
		// * 20 = 90, with label "e" from optionLabels[4].
		AssertEquals(dropDownView.items[2].transform.position, new Vector3(10f, 50f, 10f));
		AssertEquals(dropDownView.items[4].transform.position, new Vector3(10f, 90f, 10f));
		Text component = dropDownView.items[4].transform.Find("textItem").gameObject.GetComponent<Text>();
		AssertEquals(component.text, "e");
		return Complete(MethodBase.GetCurrentMethod());
	}

	public virtual bool SelectingAndDeselectingWorksCorreclty()
	{
		DropDownView dropDownView = CreateDropDownView();
		// Selecting 3, then 2, then 2 again checks both switching the selection and toggling it
		// back to -1.
		dropDownView.indexOfHoveredItem = 3;
		dropDownView.SelectCurrentlyHoveredItem();
		AssertEquals(dropDownView.indexOfSelectedItem, 3);
		dropDownView.indexOfHoveredItem = 2;
		dropDownView.SelectCurrentlyHoveredItem();
		AssertEquals(dropDownView.indexOfSelectedItem, 2);
		dropDownView.SelectCurrentlyHoveredItem();
		AssertEquals(dropDownView.indexOfSelectedItem, -1);
		return Complete(MethodBase.GetCurrentMethod());
	}
}
