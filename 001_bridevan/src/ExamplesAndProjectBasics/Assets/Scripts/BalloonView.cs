/*
 * Builds a balloon-style UI element as three children: a colored background rectangle, a centered
 * text label and an arrow copied from a prefab in the background's color. UpdateView draws them in
 * that order, and each call adds a fresh set. Start replaces the font with one loaded from
 * Resources.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BalloonView : MonoBehaviour{
    [HideInInspector]
    public GameObject background;
    [HideInInspector]
    public GameObject textObject;
    [HideInInspector]
    public GameObject arrow;
    
    public string text;
    public bool up = true;
    public Color backgroundColor = new Color(1, 1, 1, 0.1f);
    /// <summary>
    /// Size of the background and text rects. Its height also sets how far above the view they are
    /// drawn.
    /// </summary>
    public Vector3 backgroundSize = new Vector3(40, 38, 0);
    public Font font;
    public float fontSize = 22;
    public GameObject arrowPrefab = null;

    public virtual void Start(){
        this.font = Resources.Load("Fonts/Muli") as Font;
    }

    public virtual void UpdateView(){
        this.DrawBackground();
        this.DrawText();
        this.DrawArrow();
    }

    public virtual GameObject CreateNewChildGameObject(string name){
        GameObject gameObject = new GameObject(name);
        // Children start one background height above the view; for example, y 200 with height 38
        // gives 238.
        gameObject.transform.position = this.transform.position + new Vector3(0, this.backgroundSize.y, 0);
        // Assigning transform.parent keeps the world position just set.
        gameObject.transform.parent = this.transform;
        return gameObject;
    }

    public virtual void DrawBackground(){
        this.background = this.CreateNewChildGameObject("BalloonBackground");
        // Adding an Image gives the object a RectTransform, which is read just below.
        Image backgroundImage = this.background.AddComponent(typeof(Image)) as Image;
        backgroundImage.color = this.backgroundColor;
        RectTransform rectTransform = this.background.GetComponent<RectTransform>();
        rectTransform.sizeDelta = this.backgroundSize;
    }

    public virtual void DrawText(){
        this.textObject = this.CreateNewChildGameObject("BalloonText");
        Text textInText = this.textObject.AddComponent(typeof(Text)) as Text;
        textInText.text = this.text;
        textInText.font = this.font;
        textInText.fontSize = (int)this.fontSize;
        textInText.alignment = TextAnchor.MiddleCenter;
        RectTransform rectTransform = this.textObject.GetComponent<RectTransform>();
        rectTransform.sizeDelta = this.backgroundSize;
        // The text sits 2 units above the background center.
        rectTransform.position = rectTransform.position + new Vector3(0, 2, 0);
    }

    public virtual void DrawArrow(){
        this.arrow = GameObject.Instantiate(this.arrowPrefab, this.transform.position, Quaternion.identity);
        this.arrow.transform.parent = this.transform;
        // Lifts the arrow so its center sits half the background height, minus half its own
        // height, above the view.
        this.arrow.transform.position = this.arrow.transform.position + new Vector3(0, this.backgroundSize.y * 0.5f - this.arrow.GetComponent<RectTransform>().rect.height * 0.5f, 0);
        this.arrow.GetComponent<Image>().color = this.backgroundColor;
    }
}
