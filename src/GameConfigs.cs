using UnityEngine;

/// <summary>
/// Scene settings for the race maps: how many unlocked events a map's containers expect.
/// </summary>
public class GameConfigs : MonoBehaviour
{
	public int maxUnlockedRaceEvents = 2;
}
