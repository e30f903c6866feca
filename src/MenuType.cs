/// <summary>
/// Eleven menu screens, from MainMenuScreen at 0 to LoadingScreen at 10.
/// </summary>
public enum MenuType
{
    MainMenuScreen,
    DeathScreen,
    PauseScreen,
    SettingsScreen,
    GarageScreen,
    GearScreen,
    ShopScreen,
    RaceScreen,
    Leaderboard,
    MysteryBoxScreen,
    LoadingScreen
}
