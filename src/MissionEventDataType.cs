/// <summary>
/// Eleven data kinds; Unspecified is 0 and so the default.
/// </summary>
public enum MissionEventDataType
{
    Unspecified,
    Currency,
    MysteryBox,
    HeadStart,
    Score,
    Distance,
    TrafficVehicle,
    SportsCar,
    Obstacle,
    CopChase,
    RacePosition
}
