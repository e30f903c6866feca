/// <summary>
/// Nine data file kinds; the trailing comma after Races adds no member.
/// </summary>
public enum DataFileType  
{
    ControlMechanics,
    Vehicles,
    SportsCars,
    ClothingTops,    
    ClothingBottom,
    ClothingAccessories,
    ClothingFootwear,
    Missions,
    Races,
}
