/// <summary>
/// Four areas, numbered from City at 0 to CityDesertConnector at 3.
/// </summary>
public enum EnvArea  
{
    City,
    Highway,
    Desert, 
    CityDesertConnector
}
