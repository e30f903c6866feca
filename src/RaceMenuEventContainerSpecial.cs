using System;
using TMPro;
using UnityEngine;

/// <summary>
/// One of the two fixed events on the special race map: shows the held event's name and, while it
/// is locked, the time left until it unlocks.
/// </summary>
public class RaceMenuEventContainerSpecial : MonoBehaviour
{
	[SerializeField]
	TextMeshProUGUI eventName;
	[SerializeField]
	TextMeshProUGUI timeRemaining;

	RaceEventItem raceEventItem;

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
