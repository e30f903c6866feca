/// <summary>
/// Three statuses; an unset field reads as Locked, value 0.
/// </summary>
public enum ClothingItemStatus
{
    Locked,
    Unlocked,
    Equipped
}
