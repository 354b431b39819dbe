/*
 * Owns the scene's alert panel widgets and opens preset alerts on them. CreateAlert makes a fresh
 * GameObject with an AlertView under the canvas, hands it the controller's widget references, and
 * stores it as currentAlert. Each Show method calls CreateAlert, also keeps the result in its own
 * field, and then calls currentAlert.Show with its preset title, color, icon and button labels.
 * Every alert gets the same widgets, so a new alert redraws the one panel, and DismissPopup
 * reaches only the newest alert through currentAlert.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;          

[System.Serializable]        
public class AlertViewController : MonoBehaviour {
    // Auto-inserted refs
    public GameObject collectionObject;
    public Text title;
    public Text body;
    public Image topBar;
    public Image topBarIcon;
    public HoverToDelegate okayButtonDefault;
    public HoverToDelegate okayButtonCancelPresent;
    public HoverToDelegate okayButtonExtraSection;
    public HoverToDelegate cancelButton;
    public RectTransform shapeIconArea;
    public Image extraSection;
    public Text[] extraSectionTitles;
    public Text[] extraSectionBodies;
    public RectTransform extraSectionShapeIconArea;
    public Canvas canvas;

    // SerializeFields       
    [HideInInspector]
    public AlertView currentAlert;
    [HideInInspector]
    public AlertView newMileStoneAlert;
    [HideInInspector]
    public AlertView completedMileStoneAlert;
    [HideInInspector]
    public AlertView exterminateSpeciesAlert;
    [HideInInspector]
    public AlertView unlockedShapeNamesAlert;
    public Color newMileStoneAlertColor = new Color(0, 0, 0, 0);
    public Sprite newMileStoneAlertIcon;
    public string newMilestoneOkayButtonText;
    /// <summary>
    /// ShowNewMilestoneAlert indexes this array with mileStoneIndex, so with these four entries the
    /// valid indexes are 0 to 3.
    /// </summary>
    public string[] newMileStoneTitles = new [] { "Your first milestone", "Milestone: Pretty Plants", "Milestone: Vibrant Variety", "Milestone: Amazing Animals" };
    public string[] newMilestoneExtraSectionTitles = new [] { "Task", "Reward" };
    public Color completedMilestoneAlertColor = new Color(0, 0, 0, 0);
    public Sprite completedMilestoneAlertIcon;
    public string completedMilestoneOkayButtonText;
    public string completedMileStoneTitleText = "Completed milestone: ";
    public Color exterminateSpeciesAlertColor = new Color(0.73f, 0.42f, 0.42f);
    public Sprite exterminateSpeciesAlertIcon;
    public string exterminateSpeciesOkayButtonText = "Exterminate";
    public string cancelButtonText = "Cancel";
    public string exterminateSpeciesTitle = "Are you sure you want to exterminate this species?";
    public string exterminateSpeciesBody = "This cannot be undone.";
    public Color unlockedShapeNamesAlertColor = new Color(0, 0, 0, 0);
    public Sprite unlockedShapeNamesAlertIcon;
    public string unlockedShapeNamesTitle = "New bodyparts unlocked!";
    /// <summary>
    /// Element 0 becomes the main body of the unlocked-shapes alert, and element 1 its single
    /// extra-section body.
    /// </summary>
    public string[] unlockedShapeNamesBody = new [] { "You are for the first time mutating a plant with", "which can evolve into" };
    public string unlockedShapeNamesOkayButtonText = "Okay";
    /// <summary>
    /// Maps a shape name to an AssetBundle holding that shape's icon.png sprite. It needs an entry
    /// for every name passed to ShowUnlockedShapeNamesAlert.
    /// </summary>
    public Hashtable bodyPartBundles;

    /// <summary>
    /// The new AlertView only borrows these references; the panel objects stay in the scene, which
    /// is why Dismiss hides them instead of destroying them.
    /// </summary>
    public virtual AlertView CreateAlert() {
         currentAlert = (AlertView) (new GameObject("AlertView").AddComponent(typeof(AlertView)));
        currentAlert.gameObject.transform.SetParent(this.canvas.transform);
        currentAlert.collectionObject = this.collectionObject;
        currentAlert.title = this.title;
        currentAlert.body = this.body;
        currentAlert.topBar = this.topBar;
        currentAlert.topBarIcon = this.topBarIcon;
        currentAlert.okayButtonDefault = this.okayButtonDefault;
        currentAlert.okayButtonCancelPresent = this.okayButtonCancelPresent;
        currentAlert.okayButtonExtraSection = this.okayButtonExtraSection;
        currentAlert.cancelButton = this.cancelButton;
        currentAlert.shapeIconArea = this.shapeIconArea;
        currentAlert.extraSection = this.extraSection;
        currentAlert.extraSectionTitles = this.extraSectionTitles;
        currentAlert.extraSectionBodies = this.extraSectionBodies;
        currentAlert.extraSectionShapeIconArea = this.extraSectionShapeIconArea;
        return currentAlert;
    }

    public virtual void ShowExterminateSpeciesAlert() {
        exterminateSpeciesAlert = this.CreateAlert();
        // A non-empty cancelButtonText together with empty extra bodies selects the
        // okay-and-cancel layout in AlertView.Show.
        currentAlert.Show(exterminateSpeciesTitle, exterminateSpeciesBody, exterminateSpeciesAlertColor, exterminateSpeciesAlertIcon, exterminateSpeciesOkayButtonText, cancelButtonText, new Sprite[] {}, new string[] {}, new string[] {}, new Sprite[] {});
    }

    public virtual void ShowNewMilestoneAlert(int mileStoneIndex, string mileStoneDescription, string[] extraSectionBodies) {
        newMileStoneAlert = this.CreateAlert();
        // The empty cancel label rules out the cancel pair. A non-empty extraSectionBodies gives
        // the extra-section layout with the Task and Reward headings; an empty one gives a lone
        // okay button.
        currentAlert.Show(newMileStoneTitles[mileStoneIndex], mileStoneDescription, newMileStoneAlertColor, newMileStoneAlertIcon, newMilestoneOkayButtonText, string.Empty, new Sprite[] {}, newMilestoneExtraSectionTitles, extraSectionBodies, new Sprite[] {});
    }

    public virtual void ShowCompletedMileStoneAlert(string mileStoneTitle, string unlockedDescription) {
        completedMileStoneAlert = this.CreateAlert();
        // With mileStoneTitle "Pretty Plants" the title reads Completed milestone: 'Pretty
        // Plants'.
        currentAlert.Show(((completedMileStoneTitleText + "\'") + mileStoneTitle) + "\'", unlockedDescription, completedMilestoneAlertColor, completedMilestoneAlertIcon, completedMilestoneOkayButtonText, string.Empty, new Sprite[] {}, new string[] {}, new string[] {}, new Sprite[] {});
    }

    /// <summary>
    /// Icons for the current shapes go into the main icon row and icons for the new shapes into the
    /// extra-section row, in the order the names are given.
    /// </summary>
    public virtual void ShowUnlockedShapeNamesAlert(string[] currentShapeNames, string[] newShapeNames) {
        Sprite[] currentShapeNamesIcons = new Sprite[currentShapeNames.Length];
        Sprite[] newShapeNamesIcons = new Sprite[newShapeNames.Length];
        int index = 0;
        AssetBundle assetBundle = null;
        foreach (var current in currentShapeNames) {
            // If the key is missing or its value is not an AssetBundle, assetBundle becomes null,
            // and the LoadAsset call then throws a NullReferenceException.
            assetBundle = (this.bodyPartBundles[current] as AssetBundle);
            currentShapeNamesIcons[index] = assetBundle.LoadAsset<Sprite>("icon.png");
            ++index;
        }
        index = 0;
        foreach (var current_0 in newShapeNames) {
            assetBundle = (this.bodyPartBundles[current_0] as AssetBundle);
            newShapeNamesIcons[index] = assetBundle.LoadAsset<Sprite>("icon.png");
            ++index;
        }
        unlockedShapeNamesAlert = this.CreateAlert();
        // The one-element bodies array switches on the extra section. Its titles array is empty,
        // so no heading text changes.
        currentAlert.Show(unlockedShapeNamesTitle, unlockedShapeNamesBody[0], unlockedShapeNamesAlertColor, unlockedShapeNamesAlertIcon, unlockedShapeNamesOkayButtonText, string.Empty, currentShapeNamesIcons, new string[] {}, new [] { unlockedShapeNamesBody[1] }, newShapeNamesIcons);
    }

    /// <summary>
    /// If no alert has been created yet, currentAlert is null and the call does nothing.
    /// </summary>
    public virtual void DismissPopup() {
        if ((currentAlert != null)) {
            currentAlert.Dismiss();
        }
    }
}
