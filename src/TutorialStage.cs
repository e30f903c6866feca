/// <summary>
/// Tutorial stages run in the listed order, ending at TutorialComplete.
/// </summary>
public enum TutorialStage
{
    ShowStory,
    ShowInGameTutorial,
    FriendMessagePopup,
    CopChase,
    CaptureSportsCar,
    RepairCar,
    RaceTime,
    UpgradeSpeed,
    UpgradeHealth,
    UpgradeTyre,
    UpgradeComplete,
    UnlockComplete,
    TutorialComplete
}
