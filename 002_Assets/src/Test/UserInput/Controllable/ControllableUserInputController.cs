/// <summary>
/// Stands in for real mouse input with fixed, settable values: both mouse deltas always return 1,
/// the cursor sits at x=0 with a settable height, and scroll returns the scrollMovement field.
/// </summary>
[System.Serializable]
public class ControllableUserInputController : AbstractUserInputController
{
    public int yPositionOfCursor;
    public int scrollMovement;

    public ControllableUserInputController()
    {
        yPositionOfCursor = 300;
    }

    public override float GetHorizontalMouseMovement()
    {
        return 1;
    }

    public override float GetVerticalMouseMovement()
    {
        return 1;
    }

    public override UnityEngine.Vector3 GetCursorPosition()
    {
        return new UnityEngine.Vector3(0, yPositionOfCursor, 0);
    }

    public override float GetScrollMovement()
    {
        // The int converts to float here, so scroll values are always whole numbers.
        return scrollMovement;
    }
}
