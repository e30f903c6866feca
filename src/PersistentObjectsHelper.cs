/*
 * Keeps one persistent object across scene loads that starts the disk, state, inventory and
 * progress systems once. It then schedules a local notification for each locked race event at its
 * unlock time. It also logs quit, pause and focus changes, and sends a final analytics event on
 * quit.
 */
using UnityEngine;
using System;
using P31Extensions;

public class PersistentObjectsHelper : MonoBehaviour
{
	static PersistentObjectsHelper instance = null;

	void Awake()
	{
		if(!instance)
		{
			instance = this;
		}
		else
		{
			// The duplicate is destroyed and goes no further, so Initialize runs only once.
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		Initialize();
	}

	void Initialize()
	{
		Debug.Log("DEBUG: <color=white>PersistentObjectsHelper.Initialize</color>");
		// Order matters: ProgressManager.Initialize reads GameStateManager.CurrentState, so
		// GameStateManager must be initialized before it.
		DiskDataReader.Initialize();
		GameStateManager.Initialize();
		InventoryManager.Initialize();
		ProgressManager.Initialize();

		for (int i = 0; i < ProgressManager.RacesManager.AllEvents.Count; i++)
		{
			if(!ProgressManager.RacesManager.AllEvents[i].IsUnlocked)
			{
				TimeSpan timeRemainingForNextEvent = ProgressManager.RacesManager.AllEvents[i].GetTimeRemainingForUnlock(System.DateTime.Now);
				

				Debug.Log("DEBUG: Local Notifications Instance: " + LocalNotificationManager.instance);

				// Each notification's ID is a base value plus the event's ID, so every locked
				// event gets its own ID.
				LocalNotificationManager.instance.ScheduleLocalNotification(DateTime.Now.Add(timeRemainingForNextEvent), 
																			"Race Available", 
																			ProgressManager.RacesManager.AllEvents[i].Name + " race event is available now!",
																			LocalNotificationManager.instance.RACE_NOTIF_ID + ProgressManager.RacesManager.AllEvents[i].ID);
			}
		}
	}

	void OnApplicationQuit() 
	{
		Debug.Log("DEBUG: Application Quit.");
		AnalyticsManager.instance.LogLastEventBeforeQuit();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("DEBUG: Application Pause: " + pauseStatus);
	}
	void OnApplicationFocus(bool focusStatus)
	{
		Debug.Log("DEBUG: Application Focus: " + focusStatus);
	}
}
