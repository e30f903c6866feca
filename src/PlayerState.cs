/// <summary>
/// Four states; Mounted is 0 and so the default value.
/// </summary>
public enum PlayerState
    {
        Mounted,
        InJump,
        GoingTowardsCar,
        Death
    }
