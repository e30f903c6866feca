/// <summary>
/// Four statuses in declared order; Unstarted is 0 and the default.
/// </summary>
public enum MissionStatus
{
    Unstarted,
    Active,
    Completed,
    RewardCollected    
}
