/// <summary>
/// Twelve tutorial steps in declared order, from WaitBeforeInit at 0 to Empty at 11.
/// </summary>
public enum InGameTutState
{
    WaitBeforeInit,
    Init,
    WaitBeforeTouchAndHold,
    TouchAndHold,
    WaitBeforeRelease,
    Release,
    WaitForMountableVehicle,
    TapAndHoldToLand,
    WaitForDrag,
    Drag,
    End,
    Empty
}
