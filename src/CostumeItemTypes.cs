/// <summary>
/// Four costume slots numbered 0 to 3 in declared order.
/// </summary>
public enum CostumeItemTypes
{
    Accessories,
    Top,
    Bottom,
    Shoes
}
