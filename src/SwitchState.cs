/// <summary>
/// Four states; CanSwitch is 0 and so the default value.
/// </summary>
public enum SwitchState
{
    CanSwitch,
    Rotating,
    Rotatingback,
    SwitchDisabled
}
