/*
 * Swaps the object's MeshRenderer material to hoverMaterial while the cursor is over it and back
 * to normalMaterial when the cursor leaves.
 */
using UnityEngine;

[System.Serializable]
public class ChangeMaterialOnHover : MonoBehaviour 
{
	public Material normalMaterial;
	
	public Material hoverMaterial;

	public virtual void Start()
	{}
	
	
	public virtual void Update() 
	{}
	
	/// <summary>
	/// Unity sends this callback only to objects that have a Collider.
	/// </summary>
	public virtual void OnMouseEnter()
	{
		MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
		renderer.material = hoverMaterial;
	}
	
	public virtual void OnMouseExit()
	{
		MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
		renderer.material = normalMaterial;
	}
}
