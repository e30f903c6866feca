/// <summary>
/// Elephant is 0 here but 2 in AngryType, so integer casts between them swap it with Ostrich.
/// </summary>
public enum NormalVehicleType
{
    Elephant,
    Bull,
    Ostrich    
}
