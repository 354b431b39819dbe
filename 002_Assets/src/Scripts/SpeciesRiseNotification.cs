/// <summary>
/// Announces a species' population count, pluralising with an appended "s"; for example, 20 and
/// "Fern" give "There are 20 Ferns alive right now!"
/// </summary>
[System.Serializable]
public class SpeciesRiseNotification : AbstractNotification
{
    public string speciesName;
    public int numberOfLivingOrganisms;

    public SpeciesRiseNotification(string speciesName, int numberOfLivingOrganisms)
    {
        this.speciesName = speciesName;
        this.numberOfLivingOrganisms = numberOfLivingOrganisms;
    }

    public override string GetTextualForm()
    {
        return "There are " + numberOfLivingOrganisms + " " + speciesName + "s alive right now!";
    }
}
