/// <summary>
/// Three values; Ostrich is 0 and so the default when unassigned.
/// </summary>
public enum AngryType
{
    Ostrich,
    Bull,
    Elephant
}
