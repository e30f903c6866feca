using System;
using TMPro;
using UnityEngine;

/// <summary>
/// One event on the location race map: shows the held event's name and, while it is locked, the
/// time left until it unlocks.
/// </summary>
public class RaceMenuEventContainer : MonoBehaviour
{
	[SerializeField]
	TextMeshProUGUI eventName;
	[SerializeField]
	TextMeshProUGUI timeRemaining;

	RaceEventItem raceEventItem;

	public RaceLocation RaceType
	{
		get { return raceEventItem != null ? raceEventItem.Location : RaceLocation.City; }
	}

	public void SetRaceEventItem(RaceEventItem givenEvent)
	{
		raceEventItem = givenEvent;
		UpdateInformation();
	}

	public void UpdateInformation()
	{
		if (raceEventItem == null)
		{
			return;
		}
		eventName.text = raceEventItem.Name;
		timeRemaining.text = raceEventItem.IsUnlocked ? string.Empty : raceEventItem.GetTimeRemainingForUnlockString(DateTime.Now);
	}
}
