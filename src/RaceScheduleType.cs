/// <summary>
/// Five schedule kinds; Cooldown is 0 and so the default.
/// </summary>
public enum RaceScheduleType
{
    Cooldown,
    Hourly,
    Daily,
    Weekly,
    Weekend
}
