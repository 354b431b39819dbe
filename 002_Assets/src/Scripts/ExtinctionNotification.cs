/// <summary>
/// Turns a species extinction into a sentence. It stores the species name and a DeathCause, and
/// GetTextualForm maps that cause through a switch to a fixed phrase appended after "went extinct
/// because". Notificator creates these with the most common recent death cause it has tracked for
/// the species.
/// </summary>
[System.Serializable]
public class ExtinctionNotification : AbstractNotification
{
    public string speciesName;
    public DeathCause reason;

    public ExtinctionNotification(string speciesName, DeathCause reason)
    {
        this.speciesName = speciesName;
        this.reason = reason;
    }

    public override string GetTextualForm()
    {
        // Stays null for any cause without a case below, for example OldAge. String concatenation
        // then inserts nothing, giving "X went extinct because ."
        string reasonText = null;

        switch (reason)
        {
            case DeathCause.NotEnoughSpace:
                reasonText = "there was not enough space to grow";
                break;

            case DeathCause.Eaten:
                reasonText = "it was eaten by other organisms";
                break;

            case DeathCause.DamagedByWind:
                reasonText = "the strong wind damaged its leaves";
                break;

            case DeathCause.DamagedByHighTemperature:
                reasonText = "it was too hot";
                break;

            case DeathCause.DamagedByLowTemperature:
                reasonText = "the cold froze its leafs";
                break;

            case DeathCause.NothingToEat:
                reasonText = "it did not eat enough";
                break;

            case DeathCause.GroundTooHard:
                reasonText = "the ground was too hard for its wide roots";
                break;

            case DeathCause.Exterminated:
                reasonText = "you exterminated it";
                break;

            case DeathCause.NotEnoughGroundWater:
                reasonText = "there was not enough groundwater";
                break;

            case DeathCause.NotEnoughSunLight:
                reasonText = "there was not enough sunlight";
                break;

            case DeathCause.NotEnoughEnergyForOffspring:
                reasonText = "it could not collect enough energy for offspring";
                break;
        }

        // For example, speciesName "Fern" with reason Eaten gives "Fern went extinct because it
        // was eaten by other organisms."
        return speciesName + " went extinct because " + reasonText + ".";
    }
}
