/// <summary>
/// Explicit values run from 1 to 4, so 0 matches no named toggle.
/// </summary>
public enum SettingsToggleEnum
{
    Music=1,
    Sfx=2,
    Tutorial=3,
    Notification=4
}
