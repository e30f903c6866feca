/*
 * Pairs an event type with its optional data; missions compare these pairs to decide whether a
 * reported event counts toward their progress.
 */
using UnityEngine;
using System;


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

	public MissionEventType Type { get {return type;} set { type = value;} }
	public MissionEventData Data { get {return data;} }

    /// <summary>
    /// Debug Purposes
    /// </summary>
	public string GetLogString()
	{
		var description = "Mission Event: ";
		// Reads data.Type directly, so this needs an event built with non-null data.
		description += " Type: " + type.ToString() + ", DataType: " + data.Type.ToString();

		return description;
	}
}
