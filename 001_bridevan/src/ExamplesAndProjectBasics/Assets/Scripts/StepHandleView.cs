/*
 * Handle view that keeps three materials for its normal, hovered and dragged looks and, when a
 * prefab is given, instantiates it at the world origin.
 */
using UnityEngine;

[System.Serializable]
public class StepHandleView : HandleView{
    public StepHandleView(Material normalMaterial, Material materialWhenHovered, Material materialWhenDragged, GameObject stepHandlePrefab){
        this.normalMaterial = normalMaterial;
        this.materialWhenHovered = materialWhenHovered;
        this.materialWhenDragged = materialWhenDragged;
        if(stepHandlePrefab != null)
            this.gameObject = GameObject.Instantiate(stepHandlePrefab, Vector3.zero, Quaternion.identity);
    }
}
