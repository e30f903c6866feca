/// <summary>
/// Six skin values, numbered 0 to 5 in declared order.
/// </summary>
public enum CharacterSkinType
{
    SyleTra1,
    SyleTra2,
    SyleTra3,
    SyleTra4,
    SyleTra5,
    SyleTra6
}
