/// <summary>
/// Two collectable kinds: Cash is 0 and MysteryBox is 1.
/// </summary>
public enum CollectableType
{
    Cash,
    MysteryBox
}
