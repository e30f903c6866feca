/// <summary>
/// Names of the events sent through EventManager.
/// </summary>
public static class Constants
{
	public const string EVENT_SHOW_MENU = "EVENT_SHOW_MENU";
	public const string EVENT_SHOW_POPUP = "EVENT_SHOW_POPUP";
}
