/// <summary>
/// Three states: Free is 0, Mounted is 1 and Justleft is 2.
/// </summary>
public enum MountedState
{
    Free,
    Mounted,
    Justleft
}
