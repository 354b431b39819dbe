/// <summary>
/// Announces the first organism of a species, for example "The first Fern was born."
/// </summary>
[System.Serializable]
public class SpeciesBirthNotification : AbstractNotification
{
    public string speciesName;

    public SpeciesBirthNotification(string speciesName)
    {
        this.speciesName = speciesName;
    }

    public override string GetTextualForm()
    {
        return "The first " + speciesName + " was born.";
    }
}
