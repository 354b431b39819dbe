/// <summary>
/// Lets callers deactivate a view, with or without animation, and read a boolean activity flag.
/// </summary>
public interface IUIView
{
    void Deactivate(bool animated);
    bool GetActivity();
}
