/*
 * Builds and drives a vertical drop-down list from two item objects placed in the scene, cloning
 * the first for any further options and stacking each clone one step below the last. Start must
 * run before any hover or selection call, because it records the text and icon child names and
 * their normal colors and fills items. SetHoveredOption and SelectCurrentlyHoveredItem recolor
 * items through MarkItemWithDarkColor and RemoveItemMarking. indexOfSelectedItem and
 * indexOfHoveredItem are positions in items, with -1 meaning none.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using Object = UnityEngine.Object;

[Serializable]
public class DropDownView : MonoBehaviour
{
	public bool active;

	public GameObject collectionObject;

	public GameObject firstItemTemplate;

	public GameObject secondItemTemplate;

	public Text firstItemTextTemplate;

	public Image firstItemIconTemplate;

	public string[] optionLabels;

	public Sprite[] optionIcons;

	public Color hoveredItemColor;

	public Color selectedItemColor;

	public Color markedTextColor;

	public Color markedItemColor;

	[HideInInspector]
	public string textObjectName;

	[HideInInspector]
	public string iconObjectName;

	[HideInInspector]
	public float distanceBetweenItems;

	[HideInInspector]
	public int indexOfSelectedItem;

	[HideInInspector]
	public int indexOfHoveredItem;

	[HideInInspector]
	public HoverToDelegate[] items;

	[HideInInspector]
	public bool menuHasBeenBuiltUp;

	[HideInInspector]
	public Color textColor;

	[HideInInspector]
	public Color iconColor;

	public DropDownView()
	{
		indexOfSelectedItem = -1;
		indexOfHoveredItem = -1;
	}

	public virtual void Start()
	{
		textObjectName = this.firstItemTextTemplate.gameObject.name;
		iconObjectName = this.firstItemIconTemplate.gameObject.name;
		textColor = this.firstItemTextTemplate.color;
		iconColor = this.firstItemIconTemplate.color;
		// Names and default colors are re-read on every Start, but the menu is built only once, so
		// a second Start does not duplicate items.
		if (menuHasBeenBuiltUp)
		{
			return;
		}
		// The step between rows comes from the two templates, and later rows repeat it. This needs
		// at least two labels and an optionIcons array at least as long as optionLabels.
		distanceBetweenItems = firstItemTemplate.GetComponent<RectTransform>().localPosition.y - secondItemTemplate.GetComponent<RectTransform>().localPosition.y;
		items = new HoverToDelegate[optionLabels.Length];
		this.firstItemTemplate.transform.Find(textObjectName).gameObject.GetComponent<Text>().text = this.optionLabels[0];
		this.secondItemTemplate.transform.Find(textObjectName).gameObject.GetComponent<Text>().text = this.optionLabels[1];
		this.firstItemTemplate.transform.Find(iconObjectName).gameObject.GetComponent<Image>().sprite = this.optionIcons[0];
		this.secondItemTemplate.transform.Find(iconObjectName).gameObject.GetComponent<Image>().sprite = this.optionIcons[1];
		// HoverToDelegate is added to the first template before cloning, so each clone already
		// carries one and GetComponent can fetch it in the loop.
		items[0] = (HoverToDelegate)firstItemTemplate.AddComponent(typeof(HoverToDelegate));
		items[1] = (HoverToDelegate)secondItemTemplate.AddComponent(typeof(HoverToDelegate));
		GameObject item = null;
		for (int i = 0; i < optionLabels.Length - 2; i++)
		{
			item = (Object.Instantiate((Object)firstItemTemplate) as GameObject);
			item.name = "Item";
			// Row i + 2 sits (i + 1) steps past the second template: with the first template at y
			// 10 and the second at y 30 the step is -20, so the third row lands at 30 + 20 = 50.
			item.GetComponent<RectTransform>().localPosition = secondItemTemplate.GetComponent<RectTransform>().localPosition - new Vector3(0f, (i + 1) * distanceBetweenItems, 0f);
			item.transform.Find(textObjectName).gameObject.GetComponent<Text>().text = optionLabels[i + 2];
			item.transform.Find(iconObjectName).gameObject.GetComponent<Image>().sprite = optionIcons[i + 2];
			// Passing false keeps the local position assigned above instead of preserving the
			// clone's world position.
			item.transform.SetParent(collectionObject.transform, false);
			items[i + 2] = item.GetComponent<HoverToDelegate>();
		}
		menuHasBeenBuiltUp = true;
	}

	public virtual void Activate()
	{
		collectionObject.SetActive(true);
		active = true;
	}

	public virtual void Deactivate()
	{
		collectionObject.SetActive(false);
		active = false;
	}

	public virtual void ToggleActiveness()
	{
		if (active)
		{
			Deactivate();
		}
		else
		{
			Activate();
		}
	}

	/// <summary>
	/// The selected item keeps the selected color even while hovered, the hovered one gets the
	/// hover color, and all others lose their marking. If hoveredOption is not in items,
	/// indexOfHoveredItem stays -1.
	/// </summary>
	public virtual void SetHoveredOption(HoverToDelegate hoveredOption)
	{
		indexOfHoveredItem = -1;
		int index = 0;
		HoverToDelegate[] array = items;
		for (int i = 0; i < array.Length; i++)
		{
			HoverToDelegate item = array[i];
			if (index == indexOfSelectedItem)
			{
				MarkItemWithDarkColor(item, selectedItemColor);
				if (item == hoveredOption)
				{
					indexOfHoveredItem = index;
				}
				index++;
			}
			else
			{
				if (item == hoveredOption)
				{
					indexOfHoveredItem = index;
					MarkItemWithDarkColor(item, hoveredItemColor);
				}
				else
				{
					RemoveItemMarking(item);
				}
				index++;
			}
		}
	}

	/// <summary>
	/// Clears all marking, then toggles: choosing the already selected item resets the selection to
	/// -1, and otherwise the hovered item becomes selected. Expects indexOfHoveredItem to point at
	/// an item.
	/// </summary>
	public virtual void SelectCurrentlyHoveredItem()
	{
		DeselectAll();
		if (indexOfSelectedItem == indexOfHoveredItem)
		{
			RemoveItemMarking(items[indexOfSelectedItem]);
			indexOfSelectedItem = -1;
		}
		else
		{
			MarkItemWithDarkColor(items[indexOfHoveredItem], selectedItemColor);
			indexOfSelectedItem = indexOfHoveredItem;
		}
	}

	public virtual void MarkItemWithDarkColor(HoverToDelegate item, Color color)
	{
		item.GetComponent<Image>().color = color;
		item.transform.Find(textObjectName).GetComponent<Text>().color = markedTextColor;
		item.transform.Find(iconObjectName).GetComponent<Image>().color = markedItemColor;
	}

	public virtual void RemoveItemMarking(HoverToDelegate item)
	{
		// The background becomes fully transparent, and the text and icon return to the colors
		// captured in Start.
		item.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		item.transform.Find(textObjectName).GetComponent<Text>().color = textColor;
		item.transform.Find(iconObjectName).GetComponent<Image>().color = iconColor;
	}

	public virtual void DeselectAll()
	{
		HoverToDelegate[] array = items;
		for (int i = 0; i < array.Length; i++)
		{
			HoverToDelegate item = array[i];
			RemoveItemMarking(item);
		}
	}

	public virtual void Main()
	{
	}
}
