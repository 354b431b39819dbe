using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine.UI;

/* The view showing the species legend when the mouse hovers over a plant's icon. */
[System.Serializable()]
public class SpeciesLegendView : MonoBehaviour
{
    /* The part of the view that can be moved on and off-screen. */
    public GameObject collectionObject = null;

    public Text[] texts = null;

    public Image[] icons = null;

    public SpeciesLegendView() : base()
    {
    }

    /* Call this when the mouse cursor hovers over the plant's icon. Takes the species names and an array of colors for the icons. */
    public virtual void Activate(string[] speciesNames, Color[] colors)
    {
        // Hides every row first so rows from an earlier, longer list do not stay visible. icons
        // needs at least as many entries as texts.
        int hiddenIndex = 0;
        foreach (Text text in this.texts)
        {
            text.gameObject.SetActive(false);
            this.icons[hiddenIndex].gameObject.SetActive(false);
            ++hiddenIndex;
        }
        hiddenIndex = 0;
        // Names beyond the number of rows are dropped. colors is indexed by the row number, which
        // here equals the name index, so it needs an entry for each shown name.
        for (int index = 0; index < speciesNames.Length; ++index)
        {

            if (hiddenIndex == this.texts.Length)
            {
                break;
            }
            this.texts[hiddenIndex].text = speciesNames[index];
            this.icons[hiddenIndex].color = colors[hiddenIndex];
            this.texts[hiddenIndex].gameObject.SetActive(true);
            this.icons[hiddenIndex].gameObject.SetActive(true);
            ++hiddenIndex;
        }
        this.collectionObject.SetActive(true);
        UIAnimator.FlyInFrom(this.collectionObject.GetComponent<RectTransform>(), new Vector3(-120, 180, 0), 2, 0, null);
    }

    /* Call this when the mouse cursor stops hovering over the plant's icon.*/
    public virtual void Deactivate()
    {
        this.collectionObject.SetActive(false);
        // A leftover animator is finished by jumping to its goal position and is then removed, so
        // the panel is left at its goal and not partway through the fly-in.
        UIAnimator animator = this.collectionObject.GetComponent<UIAnimator>();
        if (animator != null)
        {
            this.collectionObject.transform.position = animator.goalPosition;
            UnityEngine.Object.Destroy(animator);
        }
    }
}
