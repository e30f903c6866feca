/// <summary>
/// Numbering starts at 1, so cash is 2 and gold is 3; 0 has no name.
/// </summary>
public enum CurrencyAnimationType
{
    cog = 1,
    cash,
    gold
}
