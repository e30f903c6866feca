/// <summary>
/// Six input states; BeforeStrafe is 0 and so the default.
/// </summary>
public enum InputState
    {
        BeforeStrafe,
        Strafing,
        InJump,
        GoingTowardsCar,
        Death,
        WaitBeforeInput
    }
