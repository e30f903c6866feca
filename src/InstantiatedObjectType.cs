/// <summary>
/// Four object kinds numbered 0 to 3 in declared order.
/// </summary>
public enum InstantiatedObjectType
{
    PatchBasic,
    PatchVisuals,
    Obstacles,
    Vehicles
}
