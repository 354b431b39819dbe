// Moved here from Assets/Scripts/AnimalArmatureBuilderTests.cs (a game class that stood in a test file).

[System.Serializable]
public class LimbDefinition : BodyPartDefinition, IClonable
{
	public float stepSize;
	public float stepPitch;
	public float stepLoudness;

	public LimbDefinition(int shapeIndex, string shapeName)
	{
		this.shapeName = shapeName;
		this.shapeIndex = shapeIndex;
	}

	public virtual object Clone()
	{
		var l = new LimbDefinition(shapeIndex, shapeName);
		l.scale = scale;
		l.stepSize = stepSize;
		l.stepPitch = stepPitch;
		l.stepLoudness = stepLoudness;
		return l;
	}
}
