/*
 * Builds a complete alert at runtime out of generated Images, Texts and HoverToDelegate buttons,
 * laid out in screen pixels around the screen centre. Start caches the screen size. Activate reads
 * the public fields and creates, in order, a dimming overlay, the panel background, the top bar
 * and its icon, the title and body, an optional objective line with an icon, an optional row of
 * extra-section columns, and the buttons with their labels. AddTextBlock and AddButton create each
 * text and button as children of this object and place it. Vertical positions are fractions of the
 * panel height, measured down from its top edge.
 */
using System; 
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AlertViewLegacy : MonoBehaviour {
    // Auto-inserted refs
    public Image topBarIconPrefab;
    public Image objectiveCompletedPrefab;

    // SerializeFields       
    public string titleString;
    public string bodyString;
    public string[] extraSectionTitles;
    public string[] extraSectionBodies;
    public string okayButtonString = "Okay";
    public string cancelButtonString = "Cancel";
    public bool cancelActionAvailable = false;
    public Color topBarColor = new Color(0.47f, 0.73f, 0.42f);
    public Color textColor = new Color(0, 0, 0, 0.6f);
    public float alphaValueCancelButton = 0.4f;
    public float darkEnvironmentOpacity = 0.7f;
    /// <summary>
    /// Panel size in pixels. Activate enlarges its height when an extra section is shown, and
    /// AddTextBlock takes each text's width from it.
    /// </summary>
    public Vector2 size = new Vector2(500, 300);
    public Vector3 buttonSize = new Vector3(100, 30, 0);
    public Vector3 objectivePassedIconSize = new Vector3(15, 15, 0);
    /// <summary>
    /// Each button's centre sits this fraction of buttonSize.x from the centre line: 0.6 × 100 = 60
    /// pixels to the left for okay and to the right for cancel.
    /// </summary>
    public float relativeDistanceBetweenButtons = 0.6f;
    public float percentageOfSizeForTopbar = 0.35f;
    /// <summary>
    /// These relative positions are fractions of size.y measured down from the panel's top edge;
    /// 0.5 of 300 puts the title 150 pixels below the top.
    /// </summary>
    public float relativePositionTitle = 0.5f;
    public float relativePositionBody = 0.65f;
    public float relativePositionObjective = 0.75f;
    public float relativePositionExtraSection = 0.6f;
    public float relativePositionButton = 0.9f;
    public float extraSectionRelativeSize = 0.6f;
    /// <summary>
    /// Subtracted from the title and body positions when an objective exists, which moves both up
    /// to make room for the objective line.
    /// </summary>
    public float correctionUpwardsWhenThereIsAnObjective = 0.05f;
    public float titleFontSize = 22;
    public float extraTitlesFontSize = 18;
    public float bodyFontSize = 14;
    public float objectiveFontSize = 12;
    public float textBlockHeight = 80;
    public float relativeTextBlockWidth = 0.8f;
    public float relativeHorizontalPositionObjectiveCompletedIcon = 0.3f;
    public Color extraSectionColor = new Color(0.82f, 0.82f, 0.82f);
    public Vector3 buttonTextPositionCorrection = new Vector3(0, 2, 0);
    public ObjectiveDefinition objective;
    [HideInInspector]
    public Image darkEnvironment;
    [HideInInspector]
    public Image background;
    [HideInInspector]
    public Image topBar;
    [HideInInspector]
    public Image topBarIcon;
    [HideInInspector]
    public Text title;
    [HideInInspector]
    public Text body;
    [HideInInspector]
    public HoverToDelegate okayButton;
    [HideInInspector]
    public Text okayButtonText;
    [HideInInspector]
    public HoverToDelegate cancelButton;
    [HideInInspector]
    public Text cancelButtonText;
    [HideInInspector]
    public Text objectiveText;
    [HideInInspector]
    public Image objectiveCompletedIcon;
    /// <summary>
    /// Screen size cached by Start. Zero means it has not been read yet, and Activate reads it
    /// then.
    /// </summary>
    [HideInInspector]
    public float screenWidth;
    [HideInInspector]
    public float screenHeight;

    public virtual void Start() {
        screenHeight = Screen.height;
        screenWidth = Screen.width;
    }

    public virtual void Update() {
    }

    /// <summary>
    /// The field changes made here persist: relativePositionTitle and relativePositionBody are
    /// lowered and size grows. A second Activate on the same instance therefore starts from the
    /// changed values.
    /// </summary>
    public virtual void Activate() {
        // Activate can run before Start has cached the screen size, so a zero value is read from
        // Screen at this point.
        if ((screenWidth == 0)) {
            screenWidth = Screen.width;
        }
        if ((screenHeight == 0)) {
            screenHeight = Screen.height;
        }
        if ((objective != null)) {
            relativePositionTitle -= correctionUpwardsWhenThereIsAnObjective;
            relativePositionBody -= correctionUpwardsWhenThereIsAnObjective;
        }
        Vector3 centralPosition = new Vector3(screenWidth * 0.5f, screenHeight * 0.5f, 0);
        RectTransform tempRT = null;
        // Created first so that later siblings draw over it. It covers the whole screen at
        // darkEnvironmentOpacity alpha, behind the panel.
        darkEnvironment = (Image) (new GameObject("DarkEnvironment").AddComponent(typeof(Image)));
        darkEnvironment.color = new Color(0, 0, 0, darkEnvironmentOpacity);
        darkEnvironment.gameObject.transform.parent = transform;
        tempRT = darkEnvironment.gameObject.GetComponent<RectTransform>();
        tempRT.sizeDelta = new Vector3(screenWidth, screenHeight, 0);
        tempRT.position = centralPosition;
        background = (Image) (new GameObject("Background").AddComponent(typeof(Image)));
        background.gameObject.transform.parent = transform;
        tempRT = background.gameObject.GetComponent<RectTransform>();
        tempRT.sizeDelta = new Vector3(size.x, size.y, 0);
        tempRT.position = centralPosition;
        // The top bar spans the panel width and percentageOfSizeForTopbar of its height. It is
        // shifted so its top edge meets the panel's top: with size.y 300 it is 105 high and its
        // centre is 150 − 52.5 = 97.5 above the screen centre.
        Vector3 topBarSize = new Vector3(size.x, size.y * percentageOfSizeForTopbar, 0);
        Vector3 topBarPosition = new Vector3(centralPosition.x, (centralPosition.y + (size.y * 0.5f)) - (topBarSize.y * 0.5f), 0);
        topBar = (Image) (new GameObject("TopBar").AddComponent(typeof(Image)));
        topBar.color = topBarColor;
        topBar.gameObject.transform.parent = transform;
        tempRT = topBar.gameObject.GetComponent<RectTransform>();
        tempRT.sizeDelta = topBarSize;
        tempRT.position = topBarPosition;
        topBarIcon = (Image) GameObject.Instantiate(topBarIconPrefab, topBarPosition, Quaternion.identity);
        topBarIcon.transform.parent = transform;
        // Each y is centre + size.y/2 − size.y × fraction. With size.y 300 and centre y 300, title
        // 0.5 gives 300 and body 0.65 gives 255; after the 0.05 objective correction they become
        // 315 and 270.
        title = AddTextBlock(titleString, new Color(0, 0, 0), titleFontSize, new Vector3(centralPosition.x, (centralPosition.y + (size.y * 0.5f)) - (size.y * relativePositionTitle), 0));
        body = AddTextBlock(bodyString, textColor, bodyFontSize, new Vector3(centralPosition.x, (centralPosition.y + (size.y * 0.5f)) - (size.y * relativePositionBody), 0));
        if ((objective != null)) {
            Vector3 objectiveTextPosition = new Vector3(centralPosition.x, (centralPosition.y + (size.y * 0.5f)) - (size.y * relativePositionObjective), 0);
            objectiveText = AddTextBlock(objective.GetTextualUpdate(), textColor, objectiveFontSize, objectiveTextPosition);
            // The completion icon sits size.x × 0.3 = 150 pixels left of the objective text's
            // centre and 1 pixel lower.
            objectiveCompletedIcon = (Image) GameObject.Instantiate(objectiveCompletedPrefab, new Vector3((objectiveTextPosition.x - (size.x * relativeHorizontalPositionObjectiveCompletedIcon)), (objectiveTextPosition.y - 1), 0), Quaternion.identity);
            objectiveCompletedIcon.transform.parent = transform;
            objectiveCompletedIcon.GetComponent<RectTransform>().sizeDelta = objectivePassedIconSize;
        }
        // Extra columns are counted from extraSectionTitles. extraSectionBodies is read at each
        // title's index, so it needs at least as many entries.
        if ((extraSectionTitles.Length > 0)) {
            var extraSectionBackground = (Image) (new GameObject("Extra sections background").AddComponent(typeof(Image)));
            extraSectionBackground.color = extraSectionColor;
            extraSectionBackground.gameObject.transform.SetParent(transform);
            tempRT = extraSectionBackground.gameObject.GetComponent<RectTransform>();
            tempRT.sizeDelta = new Vector2(size.x, size.y * extraSectionRelativeSize);
            // The background is centred size.y × extraSectionRelativeSize below the screen centre,
            // which is 180 pixels for 300 × 0.6.
            tempRT.position = new Vector3(centralPosition.x, centralPosition.y - (size.y * relativePositionExtraSection), 0);
            // Growing size here makes the column text and buttons below use the taller panel. For
            // example 300 becomes 480, so the buttons move from 120 to 192 pixels below the screen
            // centre.
            size += new Vector2(0, size.y * extraSectionRelativeSize);
            int index4 = 0;
            var tempPosition = new Vector3();
            // The columns split the width into n + 1 equal steps and sit on the inner n
            // boundaries; two titles on a 500-pixel panel go 166.7 and 333.3 pixels from its left
            // edge.
            float sectionsSize = size.x / (extraSectionTitles.Length + 1);
            foreach (var extraSectionTitle in this.extraSectionTitles) {
                // y is centre + size.y/2 − 0.75 × size.y, which is 120 below the centre once
                // size.y is 480.
                tempPosition = new Vector3((centralPosition.x - (size.x * 0.5f)) + ((1 + index4) * sectionsSize), (centralPosition.y + (size.y * 0.5f)) - (size.y * 0.75f), 0);
                tempRT = AddTextBlock(extraSectionTitle, textColor, extraTitlesFontSize, tempPosition).gameObject.GetComponent<RectTransform>();
                // Each column's text width is the default block width divided by the column count:
                // 400 / 2 = 200 for two columns.
                float extraSectionTitleNewX = tempRT.sizeDelta.x / extraSectionTitles.Length;
                var extraSectionTitleNewSize = tempRT.sizeDelta;
                extraSectionTitleNewSize.x = extraSectionTitleNewX;
                tempRT.sizeDelta = extraSectionTitleNewSize;
                // Each body is placed at its title's position offset by 10 in y.
                tempRT = AddTextBlock(extraSectionBodies[index4], textColor, bodyFontSize, (tempPosition + new Vector3(0, 10, 0))).gameObject.GetComponent<RectTransform>();
                float extraSectionBodyNewX = tempRT.sizeDelta.x / extraSectionTitles.Length;
                var extraSectionBodyNewSize = tempRT.sizeDelta;
                extraSectionBodyNewSize.x = extraSectionBodyNewX;
                tempRT.sizeDelta = extraSectionBodyNewSize;
                ++index4;
            }
        }
        var okayPosition = new Vector3();
        var cancelPosition = new Vector3();
        // With a cancel action, okay and cancel sit side by side on the same row; otherwise okay
        // is centred horizontally.
        if (cancelActionAvailable) {
            okayPosition = new Vector3((centralPosition.x - (buttonSize.x * relativeDistanceBetweenButtons)), (centralPosition.y + (size.y * 0.5f)) - (size.y * relativePositionButton), 0);
            cancelPosition = new Vector3((centralPosition.x + (buttonSize.x * relativeDistanceBetweenButtons)), (centralPosition.y + (size.y * 0.5f)) - (size.y * relativePositionButton), 0);
            // The cancel button uses the accent color at alphaValueCancelButton opacity, 0.4 by
            // default, while the okay button is fully opaque.
            cancelButton = AddButton(cancelPosition, alphaValueCancelButton);
        }
        else {
            okayPosition = new Vector3(centralPosition.x, (centralPosition.y + (size.y * 0.5f)) - (size.y * relativePositionButton), 0);
        }
        okayButton = AddButton(okayPosition, 1);
        okayButtonText = AddTextBlock(okayButtonString, new Color(1, 1, 1, 1), bodyFontSize, (okayPosition + buttonTextPositionCorrection));
        okayButtonText.GetComponent<RectTransform>().sizeDelta = buttonSize;
        // Labels stop receiving raycasts, so pointer events fall through to the button underneath.
        okayButtonText.raycastTarget = false;
        cancelButtonText = AddTextBlock(cancelButtonString, new Color(1, 1, 1, 1), bodyFontSize, (cancelPosition + buttonTextPositionCorrection));
        cancelButtonText.GetComponent<RectTransform>().sizeDelta = buttonSize;
        cancelButtonText.raycastTarget = false;
    }

    /// <summary>
    /// Every block is centred on the given position and loads the Fonts/Muli font from Resources.
    /// It is size.x × relativeTextBlockWidth wide (500 × 0.8 = 400) and textBlockHeight high.
    /// </summary>
    public virtual Text AddTextBlock(string text, Color color, float fontSize, Vector3 position) {
        Text textBox = (Text) (new GameObject("Text").AddComponent(typeof(Text)));
        textBox.text = text;
        textBox.color = color;
        textBox.fontSize = ((int) fontSize);
        textBox.alignment = TextAnchor.MiddleCenter;
        textBox.font = (Resources.Load("Fonts/Muli") as Font);
        // Setting transform.parent keeps the object's world placement; the absolute position
        // assigned just after is what actually places it.
        textBox.gameObject.transform.parent = transform;
        RectTransform tempRT = textBox.GetComponent<RectTransform>();
        tempRT.sizeDelta = new Vector3(size.x * relativeTextBlockWidth, textBlockHeight, 0);
        tempRT.position = position;
        return textBox;
    }

    /// <summary>
    /// Each button takes the top bar's color with the given alpha and is buttonSize large. Its
    /// hover handlers are set to do nothing.
    /// </summary>
    public virtual HoverToDelegate AddButton(Vector3 position, float alpha) {
        HoverToDelegate button = (HoverToDelegate) (new GameObject("Button").AddComponent(typeof(HoverToDelegate)));
        Image buttonImage = (Image) button.gameObject.AddComponent(typeof(Image));
        buttonImage.color = new Color(topBarColor.r, topBarColor.g, topBarColor.b, alpha);
        button.gameObject.transform.parent = transform;
        RectTransform tempRT = button.gameObject.GetComponent<RectTransform>();
        tempRT.sizeDelta = buttonSize;
        tempRT.position = position;
        button.cursorEntered = new CallableDelegate((object sender) => {
        });
        button.cursorLeft = new CallableDelegate((object sender) => {
        });
        return button;
    }
}
