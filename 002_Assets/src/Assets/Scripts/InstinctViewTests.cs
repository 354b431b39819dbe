/*
 * Registers one test that builds a four-row instinct list by hand. It checks how
 * UpdateInstinctList fills the rows and where it places the new-instinct button.
 */
using System.Reflection;
using Boo.Lang;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class InstinctViewTests : TestCollectionObject
{
	public InstinctViewTests()
	{
	}
	
	public override ICallable[] GetTests()
	{
		return (new ICallable[]
		{
			new TestCallable(this.ListViewAndNewInstinctButtonArePlacedCorrectly)
		});
	}
	
	/// <summary>
	/// Adds a child holding a Text or an Image, mirroring the layout InstinctView reads: child 0 is
	/// the Text number label and children 1 to 4 are Images.
	/// </summary>
	public virtual void AddChild(Transform parent, bool addImage)
	{
		GameObject gameObject = new GameObject(string.Empty);
		gameObject.AddComponent<RectTransform>();
		if (addImage)
		{
			gameObject.AddComponent<Image>();
		}
		else
		{
			gameObject.AddComponent<Text>();
		}
		gameObject.transform.SetParent(parent, true);
	}
	
	public virtual bool ListViewAndNewInstinctButtonArePlacedCorrectly()
	{
		GameObject gameObject = new GameObject(string.Empty);
		RectTransform rectTransform = (RectTransform)gameObject.AddComponent(typeof(RectTransform));
		// The first row doubles as the template, so these five children become row 0's contents.
		this.AddChild(rectTransform.gameObject.transform, false);
		this.AddChild(rectTransform.gameObject.transform, true);
		this.AddChild(rectTransform.gameObject.transform, true);
		this.AddChild(rectTransform.gameObject.transform, true);
		this.AddChild(rectTransform.gameObject.transform, true);
		GameObject gameObject2 = new GameObject(string.Empty);
		RectTransform rectTransform2 = (RectTransform)gameObject2.AddComponent(typeof(RectTransform));
		GameObject gameObject3 = new GameObject(string.Empty);
		RectTransform rectTransform3 = (RectTransform)gameObject3.AddComponent(typeof(RectTransform));
		GameObject gameObject4 = new GameObject(string.Empty);
		RectTransform rectTransform4 = (RectTransform)gameObject4.AddComponent(typeof(RectTransform));
		// The icon arrays and composer stay null, so UpdateInstinctList skips the sprites and
		// selecting row 0 leaves the composer alone. That row has no Image, so it is not tinted
		// either.
		InstinctView instinctView = new InstinctView();
		instinctView.instinctListItems = new RectTransform[]
		{
			rectTransform,
			rectTransform2,
			rectTransform3,
			rectTransform4
		};
		instinctView.instinctTemplate = rectTransform;
		GameObject gameObject5 = new GameObject("button");
		instinctView.newInstinctButton = (HoverToDelegate)gameObject5.AddComponent(typeof(HoverToDelegate));
		instinctView.UpdateInstinctList(new InstinctDefinition[]
		{
			new InstinctDefinition(InstinctConditionSense.Hear, 0.8f, InstinctAction.GoTowards),
			new InstinctDefinition(InstinctConditionSense.Hear, 0.8f, InstinctAction.GoTowards)
		});
		// Two instincts are expected to fill the rows this way: row 0 keeps its five template
		// children and row 1 gets five clones. Row 2 holds only the new-instinct button, and row 3
		// stays empty.
		this.AssertEquals(rectTransform.gameObject.transform.childCount, 5);
		this.AssertEquals(rectTransform2.gameObject.transform.childCount, 5);
		this.AssertEquals(rectTransform3.gameObject.transform.childCount, 1);
		this.AssertEquals(rectTransform4.gameObject.transform.childCount, 0);
		this.AssertEquals(instinctView.newInstinctButton.gameObject.transform.parent, rectTransform3.gameObject.transform);
		return this.Complete(MethodBase.GetCurrentMethod());
	}
}
