// Moved here from Assets/Scripts/AnimalArmatureBuilderTests.cs (a game class that stood in a test file).

[System.Serializable]
public class AnimalLocation : OrganismLocation
{
	public int[] indices;
	public TorsoPartSide[] directions;

	public AnimalLocation(int[] indices, TorsoPartSide[] directions)
	{
		this.indices = indices;
		this.directions = directions;
	}
}
