using System;
using UnityEngine;

/// <summary>
/// Hands local notifications to the device's notification service. A notification with the id of
/// one already scheduled replaces it; race notifications add the race id to RACE_NOTIF_ID.
/// </summary>
public class LocalNotificationManager : MonoBehaviour
{
	public static LocalNotificationManager instance;

	public int RACE_NOTIF_ID = 100;
	public int REPAIR_NOTIF_ID = 1;

	void Awake()
	{
		// A second copy removes only itself; the first is kept across scene loads.
		if (instance != null)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void ScheduleLocalNotification(DateTime when, string title, string text, int id)
	{
		// Nothing is scheduled while the setting is off. PlayerProfile's key is read here, as the
		// first call comes before GameController is awake; unset, it is on, as at first launch.
		if (PlayerPrefs.GetInt("GetCanSeenNotification", 1) == 0)
		{
			return;
		}
		UTNotifications.LocalNotifications.Schedule(when, title, text, id);
	}

	public void CancelAllNotifications()
	{
		UTNotifications.LocalNotifications.CancelAll();
	}
}
