/// <summary>
/// Four vehicle kinds; Normal is 0 and so the default.
/// </summary>
public enum VehicleType  
{
    Normal,
    SportsCar,
    Cop,
    SportsCarAI
}
