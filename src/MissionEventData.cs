/*
 * Holds the kind of data, an optional ID that missions use for matching, and an optional value
 * used as the step count; the copy constructor lets each mission keep its own instance.
 */
using UnityEngine;
using System;


[Serializable]
public class MissionEventData
{
	MissionEventDataType dataType;
	int? id;
	int? value;
	
	public MissionEventData(MissionEventDataType givenType, int? givenID, int? givenValue)
	{
		dataType = givenType;
		id = givenID;
		value = givenValue;
	}

	public MissionEventData(MissionEventData givenData)
	{
		dataType = givenData.dataType;
		id = givenData.id;
		value = givenData.value;
	}

	public MissionEventDataType Type { get {return dataType;} set { dataType = value; }}
	public int? DataID { get{ return id; } set { id = value; } }
	public int? DataValue { get{ return value; } set { this.value = value; } }
}
