/*
 * Drives an instinct editing panel with two parts. The first is a list of up to four rows, each
 * built from five template children: a number label, a trigger icon, a middle child, an action
 * icon and a button collected into trashCanButtons. The second is a composer that highlights the
 * chosen sense and action and shows a color or sound picker. UpdateInstinctList rebuilds the rows
 * and then may select one. SelectInstinctWithIndex tints that row and calls
 * UpdateInstinctComposer, which uses SetButtonSelected to fade unchosen buttons. The composer
 * applies detectable ranges only after Activate has replaced the -1 sentinels.
 */
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[System.Serializable]
public class InstinctView : MonoBehaviour
{
	public GameObject collectionObject;
	public RectTransform[] instinctListItems;
	public RectTransform instinctTemplate;
	public GameObject composerCollectionObject;
	public HoverToDelegate newInstinctButton;
	public Text stimulusText;
	public HoverToDelegate readyButton;
	public HoverToDelegate existingSpeciesColorButton;
	public HoverToDelegate existingSpeciesCryButton;
	public HoverToDelegate existingSpeciesNoiseButton;
	public Sprite[] orderedTriggerIcons;
	public Sprite[] orderedResultActionIcons;
	public HoverToDelegate[] orderedConditionSenseButtons;
	public HoverToDelegate[] orderedActionButtons;
	public BarPickerView colorPicker;
	public BarPickerView soundPicker;
	public List<HoverToDelegate> trashCanButtons;
	public Color selectionColor;
	/// <summary>
	/// Alpha given to composer buttons that are not chosen.
	/// </summary>
	public float opacityOfDeselectedItems;
	public float lowestDetectablePitch;
	public float highestDetectablePitch;
	public float lowestDetectableColor;
	public float highestDetectableColor;
	/// <summary>
	/// Last array passed to UpdateInstinctList. Row index, trashCanButtons index and instinct index
	/// all line up with it.
	/// </summary>
	[HideInInspector]public InstinctDefinition[] allInstincts;
	/// <summary>
	/// Row currently tinted, or -1. originalColorSelectedListItem holds that row's color from
	/// before tinting, so it can be restored when the selection moves.
	/// </summary>
	[HideInInspector]public int indexOfSelectedInstinct;
	[HideInInspector]public Color originalColorSelectedListItem;
	
	/// <summary>
	/// -1 marks each range as unknown and no row as selected; later code tests for these exact
	/// values.
	/// </summary>
	public InstinctView()
	{
		lowestDetectablePitch = -1f;
		highestDetectablePitch = -1f;
		lowestDetectableColor = -1f;
		highestDetectableColor = -1f;
		indexOfSelectedInstinct = -1;
	}
	
	/// <summary>
	/// Only stores the ranges. The pickers receive them the next time UpdateInstinctComposer runs.
	/// </summary>
	public virtual void Activate(float lowestDetectablePitch, float highestDetectablePitch, float lowestDetectableColor, float highestDetectableColor)
	{
		this.collectionObject.SetActive(true);
		this.lowestDetectableColor = lowestDetectableColor;
		this.highestDetectableColor = highestDetectableColor;
		this.lowestDetectablePitch = lowestDetectablePitch;
		this.highestDetectablePitch = highestDetectablePitch;
	}
	
	public virtual void Deactivate()
	{
		this.collectionObject.SetActive(false);
	}
	
	/// <summary>
	/// Row 0 reuses the template's own children in place, with the trigger and action icons
	/// reparented to it; later rows get clones of all five. instincts must not outnumber
	/// instinctListItems, since every row is looked up by its index.
	/// </summary>
	public virtual void UpdateInstinctList(InstinctDefinition[] instincts)
	{
		this.allInstincts = instincts;
		this.trashCanButtons = new List<HoverToDelegate>();
		int num = 0;
		RectTransform[] array = this.instinctListItems;
		int i = 0;
		int num2 = array.Length;
		while (i < num2)
		{
			// Row 0 is skipped because its children belong to the template and are reused. The
			// new-instinct button is spared so it can be moved below.
			if (num != 0)
			{
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(array[i].gameObject.transform);
				while (enumerator.MoveNext())
				{
					object obj = enumerator.Current;
					// The enumerator yields plain objects, so each child is coerced to Transform
					// before comparison.
					if (!(obj is Transform))
					{
						obj = RuntimeServices.Coerce(obj, typeof(Transform));
					}
					Transform transform = (Transform)obj;
					if (transform == this.newInstinctButton.transform)
					{
						continue;
					}
					// Unity's Destroy takes effect at the end of the frame, so the children stay
					// enumerable while this loop runs.
					UnityEngine.Object.Destroy(transform.gameObject);
					UnityRuntimeServices.Update(enumerator, transform);
				}
			}
			num++;
			i++;
		}
		num = 0;
		InstinctDefinition[] array2 = instincts;
		for (int j = 0; j < array2.Length; j++)
		{
			if (num > 0)
			{
				// The label shows the 1-based number; for example, row 1 shows "2".
				int instinctNumber = num + 1;
				Transform transform2 = this.instinctTemplate.gameObject.transform.GetChild(0);
				Transform transform3 = UnityEngine.Object.Instantiate<Transform>(transform2);
				transform3.GetComponent<Text>().text = string.Empty + instinctNumber;
				transform3.SetParent(this.instinctListItems[num], false);
			}
			int conditionSenseIndex = (int)array2[j].conditionSense;
			Transform transform4;
			if (num > 0)
			{
				Transform transform5 = this.instinctTemplate.gameObject.transform.GetChild(1);
				transform4 = UnityEngine.Object.Instantiate<Transform>(transform5);
			}
			else
			{
				transform4 = this.instinctTemplate.gameObject.transform.GetChild(1);
			}
			if (this.orderedTriggerIcons != null)
			{
				// Sprite arrays are indexed by the enum's integer value. When set, they need an
				// entry for each value that occurs.
				transform4.GetComponent<Image>().sprite = this.orderedTriggerIcons[conditionSenseIndex];
			}
			transform4.SetParent(this.instinctListItems[num], false);
			if (num > 0)
			{
				Transform transform6 = this.instinctTemplate.gameObject.transform.GetChild(2);
				Transform transform7 = UnityEngine.Object.Instantiate<Transform>(transform6);
				transform7.SetParent(this.instinctListItems[num], false);
			}
			int actionIndex = (int)array2[j].action;
			Transform transform8;
			if (num > 0)
			{
				Transform transform9 = this.instinctTemplate.gameObject.transform.GetChild(3);
				transform8 = UnityEngine.Object.Instantiate<Transform>(transform9);
			}
			else
			{
				transform8 = this.instinctTemplate.gameObject.transform.GetChild(3);
			}
			if (this.orderedResultActionIcons != null)
			{
				transform8.GetComponent<Image>().sprite = this.orderedResultActionIcons[actionIndex];
			}
			transform8.SetParent(this.instinctListItems[num], false);
			Transform transform10;
			if (num > 0)
			{
				Transform transform11 = this.instinctTemplate.gameObject.transform.GetChild(4);
				transform10 = UnityEngine.Object.Instantiate<Transform>(transform11);
				transform10.SetParent(this.instinctListItems[num], false);
			}
			else
			{
				transform10 = this.instinctTemplate.gameObject.transform.GetChild(4);
			}
			// Added for every row, row 0 included, so trashCanButtons[i] belongs to instinct i.
			this.trashCanButtons.Add(transform10.gameObject.GetComponent<HoverToDelegate>());
			num++;
		}
		// With no instincts, the template's children and the composer are hidden, leaving at most
		// the new-instinct button in row 0.
		if (instincts.Length == 0)
		{
			this.SetTemplateActivity(false);
			if (this.composerCollectionObject != null)
			{
				this.composerCollectionObject.SetActive(false);
			}
		}
		else
		{
			this.SetTemplateActivity(true);
			if (this.composerCollectionObject != null)
			{
				this.composerCollectionObject.SetActive(true);
			}
		}
		// The add button goes into the first free row; for example, after two instincts it goes
		// into row 2. With four rows filled it is hidden.
		if (num < 4)
		{
			this.newInstinctButton.gameObject.transform.SetParent(this.instinctListItems[num], false);
			this.newInstinctButton.gameObject.SetActive(true);
		}
		else
		{
			this.newInstinctButton.gameObject.SetActive(false);
		}
		// Equal length means the selected row just fell off the end, for example selection 2 after
		// the list shrank to two. That case and the -1 case fall back to row 0. Any other index is
		// kept without refreshing the composer.
		if (instincts.Length == this.indexOfSelectedInstinct)
		{
			this.SelectInstinctWithIndex(0);
		}
		else
		{
			if (this.indexOfSelectedInstinct == -1)
			{
				this.SelectInstinctWithIndex(0);
			}
		}
	}
	
	/// <summary>
	/// Shows or hides the five template children, which are row 0's visible contents.
	/// </summary>
	public virtual void SetTemplateActivity(bool active)
	{
		this.instinctTemplate.gameObject.transform.GetChild(0).gameObject.SetActive(active);
		this.instinctTemplate.gameObject.transform.GetChild(1).gameObject.SetActive(active);
		this.instinctTemplate.gameObject.transform.GetChild(2).gameObject.SetActive(active);
		this.instinctTemplate.gameObject.transform.GetChild(3).gameObject.SetActive(active);
		this.instinctTemplate.gameObject.transform.GetChild(4).gameObject.SetActive(active);
	}
	
	public virtual void SelectInstinctWithIndex(int index)
	{
		// An out-of-range index, including 0 on an empty list, changes nothing.
		if (this.allInstincts.Length <= index)
		{
			return;
		}
		if (this.indexOfSelectedInstinct != -1)
		{
			// Restores the old row's color before saving the new one's, since only one original
			// color is kept.
			this.instinctListItems[this.indexOfSelectedInstinct].GetComponent<Image>().color = this.originalColorSelectedListItem;
		}
		Image component = this.instinctListItems[index].GetComponent<Image>();
		// A row without an Image still becomes the selection, but it stays untinted.
		if (component != null)
		{
			this.originalColorSelectedListItem = component.color;
			component.color = this.selectionColor;
		}
		this.indexOfSelectedInstinct = index;
		if (this.composerCollectionObject != null)
		{
			this.UpdateInstinctComposer(this.allInstincts[index]);
		}
	}
	
	public virtual void UpdateInstinctComposer(InstinctDefinition instinct)
	{
		// Buttons are matched to the sense by position, so orderedConditionSenseButtons must
		// follow the enum's order.
		int conditionSenseIndex = (int)instinct.conditionSense;
		int buttonIndex = 0;
		HoverToDelegate[] array = this.orderedConditionSenseButtons;
		for (int i = 0; i < array.Length; i++)
		{
			this.SetButtonSelected(array[i], buttonIndex == conditionSenseIndex);
			buttonIndex++;
		}
		// Only See and Hear switch pickers. Any other sense leaves the pickers, stimulus text and
		// species buttons as they were.
		if (instinct.conditionSense == InstinctConditionSense.See)
		{
			this.soundPicker.gameObject.SetActive(false);
			this.colorPicker.gameObject.SetActive(true);
			// Boundaries are set only once Activate has supplied both ends; otherwise the picker
			// keeps its current ones.
			if (this.lowestDetectableColor != -1f && this.highestDetectableColor != -1f)
			{
				this.colorPicker.SetBoundaries(this.lowestDetectableColor, this.highestDetectableColor);
			}
			// The same conditionValue feeds whichever picker is shown.
			this.colorPicker.SetValue(instinct.conditionValue);
			this.stimulusText.text = "the color";
			this.existingSpeciesNoiseButton.gameObject.SetActive(false);
			this.existingSpeciesCryButton.gameObject.SetActive(false);
			this.existingSpeciesColorButton.gameObject.SetActive(true);
		}
		else
		{
			if (instinct.conditionSense == InstinctConditionSense.Hear)
			{
				this.colorPicker.gameObject.SetActive(false);
				this.soundPicker.gameObject.SetActive(true);
				if (this.lowestDetectablePitch != -1f && this.highestDetectablePitch != -1f)
				{
					this.soundPicker.SetBoundaries(this.lowestDetectablePitch, this.highestDetectablePitch);
				}
				this.soundPicker.SetValue(instinct.conditionValue);
				this.stimulusText.text = "the sound";
				this.existingSpeciesNoiseButton.gameObject.SetActive(true);
				this.existingSpeciesCryButton.gameObject.SetActive(true);
				this.existingSpeciesColorButton.gameObject.SetActive(false);
			}
		}
		buttonIndex = 0;
		// Action buttons are matched by position in the same way as the sense buttons, so
		// orderedActionButtons must follow InstinctAction's order.
		int actionIndex = (int)instinct.action;
		array = this.orderedActionButtons;
		for (int j = 0; j < array.Length; j++)
		{
			this.SetButtonSelected(array[j], buttonIndex == actionIndex);
			buttonIndex++;
		}
	}
	
	/// <summary>
	/// Expects child 0 of the button to hold an Image and child 1 a Text. Both are tinted white,
	/// fully opaque when selected and at opacityOfDeselectedItems otherwise.
	/// </summary>
	public virtual void SetButtonSelected(HoverToDelegate button, bool selected)
	{
		float opacity = 1f;
		if (!selected)
		{
			opacity = this.opacityOfDeselectedItems;
		}
		Image icon = button.gameObject.transform.GetChild(0).gameObject.GetComponent<Image>();
		Text label = button.gameObject.transform.GetChild(1).gameObject.GetComponent<Text>();
		icon.color = new Color(1f, 1f, 1f, opacity);
		label.color = new Color(1f, 1f, 1f, opacity);
	}
}
