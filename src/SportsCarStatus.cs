/// <summary>
/// Four statuses in declared order; Locked is 0 and the default.
/// </summary>
public enum SportsCarStatus
{
    Locked,
    Unlocked,
    Repaired,
    ProgressComplete
}
