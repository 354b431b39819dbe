/// <summary>
/// Reports whether random mutations were switched on or off, with a fixed message for each state.
/// </summary>
[System.Serializable]
public class RandomMutationsNotification : AbstractNotification
{
    public bool on;

    public RandomMutationsNotification(bool on)
    {
        this.on = on;
    }

    public override string GetTextualForm()
    {
		return on ? "Random mutation on" : "Random mutations off";
	}
}
