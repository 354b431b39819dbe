// Moved here from Assets/Scripts/AnimalArmatureBuilderTests.cs (a game class that stood in a test file).

[System.Serializable]
public class MouthDefinition : BodyPartDefinition, IClonable
{
	public float cryPitch;
	public float cryLoudness;
	public float energyCreatedFromOneMeal;
	public bool carnivore;

	public MouthDefinition(int shapeIndex, string shapeName)
	{
		this.shapeName = shapeName;
		this.shapeIndex = shapeIndex;
	}

	public virtual object Clone()
	{
		var m = new MouthDefinition(shapeIndex, shapeName);
		m.scale = scale;
		m.cryLoudness = cryLoudness;
		m.cryPitch = cryPitch;
		m.energyCreatedFromOneMeal = energyCreatedFromOneMeal;
		m.carnivore = carnivore;
		return m;
	}
}
