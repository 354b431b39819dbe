/// <summary>
/// Base notification whose text is null; each subclass overrides GetTextualForm to return its
/// message.
/// </summary>
[System.Serializable]
public class AbstractNotification
{

    public virtual string GetTextualForm()
    {
        return null;
    }
}
