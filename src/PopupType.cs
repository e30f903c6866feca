/// <summary>
/// Popups asked for through EventManager's EVENT_SHOW_POPUP.
/// </summary>
public enum PopupType
{
	ACQUIRED_POPUP,
	FINAL_RACE_LOADOUT
}
