using UnityEngine;
using System;

/// <summary>
/// Missions store these values and compare them, so new entries belong before NumberOfEventTypes
/// and existing ones should keep their order.
/// </summary>
public enum MissionEventType
{ 
	Unspecified, 
	CollectInGameplay,		// Cash, Box
	CollectDailyRewardBonus,
	CompleteWeeklyRace,
	Score, 
	Evade,
	JumpOn, 		// jump off 8 cars in one run.	Cars, Other Players
	KnockOn, 		// knocked-off 8 cars			Cars, Other Players
	FinishRace, 
	Buy, 			// Coins, PremiumCurrency, CarParts, Car, Skin
	Upgrade,
	NumberOfEventTypes
};

[Serializable]
public class MissionEvent
{
	MissionEventType type;
	MissionEventData data;

    public MissionEvent(MissionEventType givenType, MissionEventData givenData)
    {
        type = givenType;
        data = givenData;
    }

	/// <summary>
	/// Type can be set, but Data cannot be replaced, only edited through its own setters.
	/// </summary>
	public MissionEventType Type { get {return type;} set { type = value;} }
	public MissionEventData Data { get {return data;} }

    /// <summary>
    /// Debug Purposes
    /// </summary>
	public string GetLogString()
	{
		var description = "Mission Event: ";
		description += " Type: " + type.ToString() + ", DataType: " + data.Type.ToString();

		return description;
	}
}
