// Moved here from Assets/Scripts/AnimalArmatureBuilderTests.cs (a game class that stood in a test file).
using UnityEngine;

[System.Serializable]
public class EarDefinition : BodyPartDefinition, IClonable
{
	public Vector2 pitchHearingRange;
	public Vector2 loudnessHearingRange;

	public EarDefinition(int shapeIndex, string shapeName)
	{
		this.shapeName = shapeName;
		this.shapeIndex = shapeIndex;
	}

	public virtual object Clone()
	{
		var e = new EarDefinition(shapeIndex, shapeName);
		e.scale = scale;
		e.pitchHearingRange = pitchHearingRange;
		e.loudnessHearingRange = loudnessHearingRange;
		return e;
	}
}
