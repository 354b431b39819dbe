// Moved here from Assets/Scripts/AnimalArmatureBuilderTests.cs (a game class that stood in a test file).
using UnityEngine;

[System.Serializable]
public class EyeDefinition : BodyPartDefinition, IClonable
{
	public Vector2 colorSeeingRange;
	public Vector2 distanceSeeingRange;

	public EyeDefinition(int shapeIndex, string shapeName)
	{
		this.shapeName = shapeName;
		this.shapeIndex = shapeIndex;
	}

	public virtual object Clone()
	{
		var e = new EyeDefinition(shapeIndex, shapeName);
		e.scale = scale;
		e.colorSeeingRange = colorSeeingRange;
		e.distanceSeeingRange = distanceSeeingRange;
		return e;
	}
}
