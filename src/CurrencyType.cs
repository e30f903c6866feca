/// <summary>
/// Seven currency kinds; Standard is 0 and CarParts is 6.
/// </summary>
public enum CurrencyType
{
    Standard,
    Premium,
    ClothingTop,
    ClothingBottom,
    ClothingAccessories,
    Footwear,
    CarParts
}
