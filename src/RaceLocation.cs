/// <summary>
/// Five locations numbered 0 to 4 in declared order.
/// </summary>
public enum RaceLocation
{
    City,
    Desert,
    Day,
    Night,
    Snow
}
