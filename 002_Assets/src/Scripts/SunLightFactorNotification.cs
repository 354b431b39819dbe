/// <summary>
/// Reports the share of sunlight reaching the soil, printing the percentage with the float's
/// default string conversion.
/// </summary>
[System.Serializable]
public class SunLightFactorNotification : AbstractNotification
{
    public float percentage;

    public SunLightFactorNotification(float percentage)
    {
        this.percentage = percentage;
    }

    public override string GetTextualForm()
    {
        return "Only " + percentage + "% of sunlight currently reaches the soil.";
    }
}
