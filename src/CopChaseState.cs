/// <summary>
/// Six chase states; NotStarted is 0 and so the default.
/// </summary>
public enum CopChaseState
{
    NotStarted,
    StartingCopChase,
    NormalChase,
    SportsChase,
    Busted,
    RacingCop
}
