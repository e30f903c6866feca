/// <summary>
/// Eight ad placement values; None is last, so it equals 7, not 0.
/// </summary>
public enum AdLocation
{
    CashDoubler,
    SkipMission,
    PTC,
    MysteryBoxDoubler,
    GarageRepair,
    Repairs,
    MainMenu,
    None
}
