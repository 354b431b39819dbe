/*
 * A handle drawn as a UI dot whose opacity marks its hover and drag states, paired with an
 * invisible hitbox object for pointer detection. The constructor creates the dot from a prefab
 * when one is given, always creates the hitbox, and puts both under the canvas when one is given.
 * SetPosition and SetActive keep the pair in step, while SetSize scales only the dot.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class JointDotView : HandleView{
    /// <summary>
    /// Set while hovered or dragged and cleared in the rest state, which leaves the current opacity
    /// unchanged.
    /// </summary>
    public bool fixedOpacity = false;
    public float hoveredJointDotOpacity;
    public float draggedJointDotOpacity;
    public GameObject hitbox;
    
    public JointDotView(GameObject jointDotPrefab, Vector3 screenPosition, float scale, Canvas canvas, float hoveredJointDotOpacity, float draggedJointDotOpacity){
        this.hoveredJointDotOpacity = hoveredJointDotOpacity;
        this.draggedJointDotOpacity = draggedJointDotOpacity;
        
        if(jointDotPrefab != null){
            this.gameObject = GameObject.Instantiate(jointDotPrefab, screenPosition, Quaternion.identity);
            // worldPositionStays false keeps the local values, so screenPosition becomes the dot's
            // position relative to the canvas.
            if(canvas != null)
                this.gameObject.transform.SetParent(canvas.transform, false);
            this.SetSize(scale);
        }
        
        // Created even when no prefab is given.
        this.hitbox = new GameObject("JointDotHitBox");
        this.hitbox.AddComponent(typeof(HoverToDelegate));
        RectTransform rectTransform = this.hitbox.AddComponent(typeof(RectTransform)) as RectTransform;
        rectTransform.position = screenPosition;
        // Scale is set once here; SetSize does not change it later.
        rectTransform.localScale = new Vector3(scale, scale, scale);
        Image myImage = this.hitbox.AddComponent(typeof(Image)) as Image;
        myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, 0); //Image has to have Raycast Target enabled to be highlightable
        
        if(canvas != null)
            this.hitbox.transform.SetParent(canvas.transform, false); //has to be in a canvas to be highlightable
    }
    
    /// <summary>
    /// Resets the color to white with the given alpha, replacing any tint in the prefab's Image.
    /// </summary>
    public virtual void SetOpacity(float opacity){
        if(this.gameObject != null){
            Image myImage = this.gameObject.GetComponent<Image>();
            myImage.color = new Color(1, 1, 1, opacity);
        }
    }
    
    public override void ShowRestState(){
        this.fixedOpacity = false;
    }
    
    public override void ShowHoveredState(){
        this.SetOpacity(hoveredJointDotOpacity);
        this.fixedOpacity = true;
    }
    
    public override void ShowDraggedState(){
        this.SetOpacity(draggedJointDotOpacity);
        this.fixedOpacity = true;
    }
    
    /// <summary>
    /// Reads the x scale only; SetSize keeps all three axes equal.
    /// </summary>
    public virtual float GetSize(){
        RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
        return rectTransform.localScale[0];
    }
    
    public virtual void SetSize(float scale){
        RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();
        rectTransform.localScale = new Vector3(scale, scale, scale);
    }
    
    /// <summary>
    /// Moves both objects in world space. Like GetSize, SetSize and SetActive, it needs the dot
    /// object, which a null prefab leaves unset.
    /// </summary>
    public virtual void SetPosition(Vector3 position){
        this.gameObject.transform.position = position;
        this.hitbox.transform.position = position;
    }
    
    public virtual void SetActive(bool activity){
        this.gameObject.SetActive(activity);
        this.hitbox.SetActive(activity);
    }
    
}
