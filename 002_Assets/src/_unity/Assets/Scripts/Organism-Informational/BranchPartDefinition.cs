/*
 * Serializable stem segment with height, a 2D displacement, a diameter and a Hashtable of children
 * keyed by side. The Hashtable is created in the constructor, so children is never null for a new
 * part.
 */
using System.Collections;

[System.Serializable]
public class BranchPartDefinition : IClonable
{
    // Class variables
    public float height;

    public UnityEngine.Vector2 displacement;

    public float diameter;

    public Hashtable children;

	public BranchPartDefinition(float height, UnityEngine.Vector2 displacement, float diameter) {
        children = new Hashtable();
        this.height = height;
        this.displacement = displacement;
        this.diameter = diameter;
	}

	/// <summary>
	/// Builds a part with the same size and displacement, then stores a Clone of every child under
	/// the same key. Every child value must implement IClonable; otherwise the as-cast gives null
	/// and the Clone call throws. A BranchDefinition stored under several keys becomes separate
	/// copies.
	/// </summary>
	public virtual object Clone()
	{
		BranchPartDefinition newDefinition = new BranchPartDefinition(height, displacement, diameter);

		IClonable child = null;

		foreach (object key in children.Keys)
			{
				 child = children[key] as IClonable;
				newDefinition.children[key] = child.Clone();
			}
		return newDefinition;

	}
}
