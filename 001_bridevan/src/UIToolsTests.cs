/*
 * Checks that each image hover effect and its removal take a half-transparent mid-gray button away
 * from its starting color and back, asserting the color after every step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

[System.Serializable]
public class UIToolsTests : TestCollectionObject{

	public override Boo.Lang.ICallable[] GetTests()
	{
		return new Boo.Lang.ICallable[]
		{
			new TestCallable(HoverEffectsWorkCorreclty)
		};
	}

	public virtual bool HoverEffectsWorkCorreclty()
	{
		Image button = new GameObject("TestButton").AddComponent<Image>();
		button.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		
		UITools.AddDarkHoverEffect(button);
		// Brightness 0.5 minus 0.08 gives 0.42 on every channel because gray has zero saturation,
		// while alpha stays 0.5.
		AssertSameColor(button.color, new Color(0.42f, 0.42f, 0.42f, 0.5f));
		
		UITools.RemoveDarkHoverEffect(button);
		AssertSameColor(button.color, new Color(0.5f, 0.5f, 0.5f, 0.5f));
		
		UITools.AddMoreOpaqueHoverEffectToImage(button);
		AssertSameColor(button.color, new Color(0.5f, 0.5f, 0.5f, 0.7f));
		
		UITools.RemoveMoreOpaqueHoverEffectToImage(button);
		AssertSameColor(button.color, new Color(0.5f, 0.5f, 0.5f, 0.5f));
		
		return Complete(MethodBase.GetCurrentMethod());
	}
}
