/// <summary>
/// Seventeen stages numbered 0 to 16 in declared order; TutorialComplete is last and has the
/// highest value.
/// </summary>
public enum TutorialStage
{
    ShowStory,
    ShowInGameTutorial,
    FriendMessagePopup,
    CopChase,
    CaptureSportsCar,
    RepairCar,
    PreviewRace,
    RaceTime,
    TapOnRacingTutorial,
    RaceResults,
    Repair,
    UpgradeSpeed,
    UpgradeHealth,
    UpgradeTyre,
    UpgradeComplete,
    UnlockComplete,
    TutorialComplete
}
