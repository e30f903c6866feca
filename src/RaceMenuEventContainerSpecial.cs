/// <summary>
/// One of the two fixed events on the special race map: shows the held event as the location race
/// map's containers do.
/// </summary>
public class RaceMenuEventContainerSpecial : RaceMenuEventContainer
{
}
