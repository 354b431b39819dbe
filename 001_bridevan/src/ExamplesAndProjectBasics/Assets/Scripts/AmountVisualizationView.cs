/*
 * Draws a numeric amount inside a UI rect, either as a row of one icon per unit (with optional
 * half and highlighted icons) or, above a threshold, as an "N x" label next to a single icon.
 * Start caches the screen size and calls UpdateView. UpdateView clears earlier children, rounds
 * the amount and picks one of the two builders. Layout reads the shared fields screenWidth,
 * canvasScaleFactor and objectSize, so they must be set before UpdateView runs.
 * lastPrefabWasHalvePrefab is left describing the last icon built.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AmountVisualizationView : MonoBehaviour{
    public GameObject prefab;
    public GameObject halvePrefab;
    /// <summary>
    /// Value shown. It is compared unrounded against maximumAmountWithoutText, so 6.2 with the
    /// default threshold of 6 goes to the text layout.
    /// </summary>
    public float amount = 0;
    public GameObject highlightedPrefab;
    /// <summary>
    /// Zero-based slot in the row that uses highlightedPrefab; it wins over the half icon at the
    /// same slot.
    /// </summary>
    public int indexToHighlight;
    public bool center = true;
    /// <summary>
    /// Spacing between icon positions: an absolute distance, or a fraction of screenWidth when
    /// screenSizeInfluencesDistanceBetweenObjects is set.
    /// </summary>
    public float distanceBetweenObjectsFactor = 0.02f;
    /// <summary>
    /// Fraction of the layout width at which the single icon is placed in the text layout.
    /// </summary>
    public float iconPositionWhenTextIsPresent = 0.75f;
    public bool screenSizeInfluencesDistanceBetweenObjects;
    public Vector3 objectSize = new Vector3(0.2f, 0.2f, 0);
    public int maximumAmountWithoutText = 6;
    public bool showTextIfNeeded = true;
    public bool alwaysShowSomething;
    [HideInInspector]
    public float canvasScaleFactor = 1;
    [HideInInspector]
    public float screenWidth;
    [HideInInspector]
    public float screenHeight;
    [HideInInspector]
    public bool lastPrefabWasHalvePrefab;

    public virtual void Start(){
        this.screenWidth = Screen.width;
        this.screenHeight = Screen.height;
        // A left-middle pivot makes the rect position its left edge, the origin both builders
        // offset from.
        this.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
        this.UpdateView();
    }

    public virtual void UpdateView(){
        UIAnimator uiAnimator = null;
        // Unity's Destroy is deferred to the end of the frame, so removed children still count in
        // childCount until then.
        foreach(Transform child in this.transform){
            uiAnimator = child.GetComponent<UIAnimator>();
            // Children are removed in order until one has an unfinished UIAnimator. The whole
            // rebuild is then skipped for this call, while the children visited before it are
            // already removed.
            if(uiAnimator == null || uiAnimator.done){
                GameObject.Destroy(child.gameObject);
            }else{
                return;
            }
        }
        if(this.amount <= this.maximumAmountWithoutText){
            float amountAfterRoundingUp = 0;
            if(halvePrefab == null){ //Round up to next full number
                amountAfterRoundingUp = Mathf.Ceil(this.amount);
            }else{ //Round up to next half number (1.3 -> 1.5, 1.6 -> 2), because it will show half objects
                amountAfterRoundingUp = Mathf.Ceil(this.amount * 2) / 2;
            }
            // Only an amount that rounds to exactly zero is raised to the smallest visible unit:
            // one full icon, or one half icon when halves exist.
            if(this.alwaysShowSomething && amountAfterRoundingUp == 0){
                if(halvePrefab == null){
                    amountAfterRoundingUp = 1;
                }else{
                    amountAfterRoundingUp = 0.5f;
                }
            }
            this.CreateViewWithoutText(amountAfterRoundingUp);
        }else{
            this.CreateViewWithText();
        }
    }

    public virtual void CreateViewWithoutText(float amount){
        float distanceBetweenObjects;
        if(this.screenSizeInfluencesDistanceBetweenObjects){
            // Example: screenWidth 100 and factor 0.025 give 2.5 units between icon positions.
            distanceBetweenObjects = this.screenWidth * this.distanceBetweenObjectsFactor;
        }else{
            distanceBetweenObjects = this.distanceBetweenObjectsFactor;
        }
        // Row width counts each started unit as a whole icon: amount 4 with spacing 2.5 and
        // objectSize.x 0.2 gives 3 * 2.5 + 4 * 0.2 = 8.3.
        float width = (Mathf.Ceil(amount) - 1) * distanceBetweenObjects + Mathf.Ceil(amount) * this.objectSize.x;
        // Half of the free space in the scaled rect. With a rect width of 100 and a row of 8.3
        // this is 45.85, so the fourth icon sits at 45.85 + 3 * 2.5 = 53.35.
        float widthAdjustment = 0.5f * (this.GetComponent<RectTransform>().rect.width * this.canvasScaleFactor - width);
        if(!this.center){
            widthAdjustment = 0;
        }
        Vector2 start = new Vector2(this.transform.position.x + widthAdjustment, this.transform.position.y);
        GameObject prefabToUse = null;
        GameObject instance = null;
        RectTransform instanceRect = null;
        for(int i = 0; i < amount; i++){ //Uses Ceiling so half of a prefab always gets rounded up to one whole
            // Reset for each icon, so after the loop the flag reports only the last icon.
            this.lastPrefabWasHalvePrefab = false;
            if(this.highlightedPrefab != null && i == this.indexToHighlight){
                prefabToUse = this.highlightedPrefab;
            }else if(this.halvePrefab != null && amount - i == 0.5f){
                prefabToUse = this.halvePrefab;
                this.lastPrefabWasHalvePrefab = true;
            }else{
                prefabToUse = this.prefab;
            }
            // Icons are offset from the start point by distanceBetweenObjects alone, one step per
            // slot.
            instance = GameObject.Instantiate(prefabToUse, start + new Vector2(i * distanceBetweenObjects, 0), Quaternion.identity);
            instanceRect = instance.GetComponent<RectTransform>();
            // worldPositionStays true keeps the computed world position under the new parent.
            instance.transform.SetParent(this.transform, true);
            instanceRect.localScale = this.objectSize; //Always Set the local scale of an object after changing its parent: https://answers.unity.com/questions/555577/unity-resets-effective-localscale-parent-change-to.html?childToView=617319#answer-617319 - They changed the localScale when changing the parent, because they forgot to reset it afterwards.
        }
    }

    public virtual void CreateViewWithText(){
        RectTransform rectTransform = this.GetComponent<RectTransform>();
        float width = rectTransform.sizeDelta.x;
        // Example: sizeDelta.x 100 and screenWidth 100 give a width of 10, putting the label at
        // +2.5 and the icon at +7.5.
        if(this.screenSizeInfluencesDistanceBetweenObjects){
            width = width * this.screenWidth * 0.001f; //slight adjustment because there is no distanceBetweenObjectsFactor
        }
        if(this.showTextIfNeeded){
            GameObject textGameObject = new GameObject("TextualAmountIndicator");
            textGameObject.transform.SetParent(this.transform, true);
            Text textComponent = null;
            RectTransform textRectTransform = null;
            textRectTransform = textGameObject.AddComponent(typeof(RectTransform)) as RectTransform;
            // The label starts a quarter of the width in and, with its left pivot and half-width
            // size, spans half the rect.
            textRectTransform.position = new Vector3(rectTransform.position.x + width * 0.25f, rectTransform.position.y, 0);
            textRectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x / 2, rectTransform.sizeDelta.y);
            textRectTransform.localScale = new Vector2(1, 1); //the local scale somehow changes to 0 in force directed graphs
            textRectTransform.pivot = new Vector2(0, 0.5f);
            textComponent = textGameObject.AddComponent<Text>();
            // For example, amount 7 shows "7 x".
            textComponent.text = this.amount + " x";
            textComponent.font = Resources.Load("Fonts/Muli") as Font;
            textComponent.color = new Color(1, 1, 1, 1);
            textComponent.alignment = TextAnchor.MiddleCenter;
        }
        // The icon always uses the plain prefab, never highlightedPrefab or halvePrefab, and is
        // placed at iconPositionWhenTextIsPresent of the width.
        GameObject instance = GameObject.Instantiate(this.prefab, new Vector3(rectTransform.position.x + width * this.iconPositionWhenTextIsPresent, rectTransform.position.y, 0), Quaternion.identity);
        RectTransform instanceRect = instance.GetComponent<RectTransform>();
        instance.transform.SetParent(this.transform, true);
        instanceRect.localScale = this.objectSize;
        instanceRect.pivot = new Vector2(0, 0.5f);
    }
}
