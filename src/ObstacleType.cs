/// <summary>
/// Two obstacle kinds: normal is 0 and spikes is 1.
/// </summary>
public enum ObstacleType
{
    normal,
    spikes
}
