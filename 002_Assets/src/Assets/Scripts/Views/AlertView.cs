/*
 * Shows and removes a modal alert panel built from Unity UI parts. Show fills the title, body,
 * top-bar colour and icon, hides the buttons, then turns on the okay and cancel buttons that fit
 * the arguments and records the chosen okay button in currentOkayButton. DisplayIconArea lays out
 * a centred row of icons, and DisplayIcon creates each one as a child Image. Dismiss destroys
 * those spawned icons and then the view's own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]        
public class AlertView : MonoBehaviour {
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

    // SerializeFields
    [HideInInspector]         
    public HoverToDelegate currentOkayButton;

    public virtual void Show(string title, string body, Color color, Sprite icon, string okayButtonText, string cancelButtonText, Sprite[] bodyIcons, string[] extraSectionTitles, string[] extraSectionBodies, Sprite[] extraSectionBodyIcons) {
        int index = 0;
        collectionObject.SetActive(true);
        UIAnimator.Grow(collectionObject.GetComponent<RectTransform>(), true, 0.5f, 0, null);
        this.title.text = title;
        this.body.text = body;
        this.topBar.color = color;
        topBarIcon.sprite = icon;
        this.okayButtonDefault.gameObject.SetActive(false);
        if (this.okayButtonCancelPresent != null)           
            this.okayButtonCancelPresent.gameObject.SetActive(false);
        if ((this.okayButtonExtraSection != null))            this.okayButtonExtraSection.gameObject.SetActive(false);
        if ((this.cancelButton != null))            this.cancelButton.gameObject.SetActive(false);
        // Body icons are laid out only when the array is non-empty; a null array would throw on
        // Length.
        if ((bodyIcons.Length > 0))            this.DisplayIconArea(bodyIcons, this.shapeIconArea);
        if ((extraSectionBodies.Length > 0)) {
            this.extraSection.gameObject.SetActive(true);
            index = 0;
            // Each argument element goes into the field slot at the same position, so neither
            // argument array may be longer than its field array. Slots past the argument's length
            // keep whatever text they already had.
            foreach (var current in extraSectionTitles) {
                this.extraSectionTitles[index].text = current;
                ++index;
            }
            index = 0;
            foreach (var current_0 in extraSectionBodies) {
                this.extraSectionBodies[index].text = current_0;
                ++index;
            }
            if ((extraSectionBodyIcons.Length > 0))                this.DisplayIconArea(extraSectionBodyIcons, this.extraSectionShapeIconArea);
            // No cancel button is turned on in this branch, even if cancelButtonText is set. If
            // okayButtonExtraSection is null, no okay button is shown and currentOkayButton keeps
            // its old value.
            if (this.okayButtonExtraSection != null) {
                this.ActivateButton(this.okayButtonExtraSection, okayButtonText, color);
                this.currentOkayButton = this.okayButtonExtraSection;
            }
        } else {
            if ((this.extraSection != null))                this.extraSection.gameObject.SetActive(false);
            // Only an exactly empty label picks the lone okay button; a null label is not equal to
            // string.Empty and takes the cancel branch.
            if ((cancelButtonText == string.Empty)) {
                this.ActivateButton(this.okayButtonDefault, okayButtonText, color);
                this.currentOkayButton = this.okayButtonDefault;
            } else {
                this.ActivateButton(this.okayButtonCancelPresent, okayButtonText, color);
                // The cancel button uses the same RGB as the okay button at alpha 0.5.
                this.ActivateButton(this.cancelButton, cancelButtonText, new Color(color.r, color.g, color.b, 0.5f));
                this.currentOkayButton = this.okayButtonCancelPresent;
            }
        }
    }

    public virtual void Dismiss() {
        foreach (Transform icon in shapeIconArea) Destroy(icon.gameObject);
        foreach (Transform icon in extraSectionShapeIconArea) Destroy(icon.gameObject);
        collectionObject.SetActive(false);
        Destroy(this.gameObject);
    }

    public virtual void ActivateButton(HoverToDelegate button, string text, Color color) {
        button.gameObject.SetActive(true);
        button.gameObject.GetComponent<Image>().color = color;
        // Both hover callbacks are replaced with empty delegates, which drops any handlers set
        // earlier.
        button.cursorEntered = new CallableDelegate((object sender) => {
        });
        button.cursorLeft = new CallableDelegate((object sender) => {
        });
        // The button's label must be a Text on its first child.
        Text buttonText = button.gameObject.transform.GetChild(0).GetComponent<Text>();
        buttonText.text = text;
    }

    public virtual void DisplayIcon(Sprite icon, Transform parent, Vector3 position) {
        GameObject go = new GameObject("BodyPartShapeIcon");
        go.transform.SetParent(parent, false);
        RectTransform rt = (RectTransform)go.AddComponent(typeof(RectTransform));
        rt.localPosition = position;
        // Each icon is a square whose side equals the parent's height.
        rt.sizeDelta = new Vector2(parent.gameObject.GetComponent<RectTransform>().sizeDelta.y, parent.gameObject.GetComponent<RectTransform>().sizeDelta.y);
        Image img = (Image)go.AddComponent(typeof(Image));
        img.sprite = icon;
    }

    public virtual void DisplayIconArea(Sprite[] icons, Transform iconArea) {
        int index = 0;
        var iconSize = iconArea.GetComponent<RectTransform>().sizeDelta.y;
        var padding = iconSize * 0.5f;
        // For 3 icons of height 40, padding is 20 and the row is 3*40+2*20=160 wide. The start
        // offset is 20-80=-60, so the icons sit at x=-60, 0 and 60, centred on the parent's
        // origin.
        var countActual = (icons.Length * iconSize) + ((icons.Length - 1) * padding);
        var horizontal = (iconSize * 0.5f) + (countActual * 0.5f * -1);
        foreach (var current in icons) {
            var position = Vector3.zero;
            position.x = (index * iconSize) + (index * padding) + horizontal;
            this.DisplayIcon(current, iconArea, position);
            ++index;
        }
    }
}
