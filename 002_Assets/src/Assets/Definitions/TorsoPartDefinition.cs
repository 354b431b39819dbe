// Moved here from Assets/Scripts/AnimalArmatureBuilderTests.cs (a game class that stood in a test file).
using System.Collections;

[System.Serializable]
public class TorsoPartDefinition : IClonable
{
	public float displacement;
	public float diameter;
	/// <summary>
	/// Body parts attached to this torso part, keyed by side; Clone calls Clone on every value, so
	/// each value has to implement IClonable.
	/// </summary>
	public Hashtable children;
	
	public TorsoPartDefinition(float displacement, float diameter)
	{
		children = new Hashtable();
		this.displacement = displacement;
		this.diameter = diameter;
	}

	public virtual object Clone()
	{
		var definition = new TorsoPartDefinition(displacement, diameter);
		IClonable childObject = null;
		// Keys are reused as they are while each child value is cloned, so the copy's children can
		// change independently.
		foreach(var child in children.Keys)
		{
			childObject = children[child] as IClonable;
			definition.children[child] = childObject.Clone();
		}
		definition.displacement = displacement;
		definition.diameter = diameter;

		return definition;
	}
}
