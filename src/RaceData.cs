/*
 * Holds one race's definition: entry car, cooldown, attempts, cost, rewards, difficulty, distance,
 * location, opponents and optional month, weekday and hour lists. The copy constructor builds a
 * separate instance whose lists can be edited without touching the source. GetLogString turns the
 * data into one debug line, and a null or empty time list reads as "All".
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RaceData : IParsedObject
{
	public int uid;
	public string name;
	public int requiredCarID;
	public System.TimeSpan cooldownPeriod;
	public int attemptsAllowed;
	public Cost cost;
	public List<Cost> rewards;
	public int difficulty;
	public int distance;
	public RaceLocation location;
	public List<string> opponentsNames;
	public RaceScheduleType scheduleType;
	public List<int> validMonths;
	public List<int> validDaysOfWeek;
	public List<int> validHours;

	// constructors
	public RaceData( RaceData givenData )
	{
		this.uid = givenData.uid;
		this.name = givenData.name;
		this.requiredCarID = givenData.requiredCarID;
		this.cooldownPeriod = givenData.cooldownPeriod;
		this.attemptsAllowed = givenData.attemptsAllowed;
		// The rewards and opponentsNames lists are copied without a null check, and the List
		// constructor throws on null, so the source must have both lists set.
		this.cost = new Cost( givenData.cost );
		this.rewards = new List<Cost>( givenData.rewards );
		this.difficulty = givenData.difficulty;
		this.distance = givenData.distance;
		this.location = givenData.location;
		this.opponentsNames = new List<string>( givenData.opponentsNames );
		this.scheduleType = givenData.scheduleType;
		// A null list stays null, since null means no restriction.
		this.validMonths = givenData.validMonths == null ? null : new List<int>( givenData.validMonths );
		this.validDaysOfWeek = givenData.validDaysOfWeek == null ? null : new List<int>( givenData.validDaysOfWeek );
		this.validHours = givenData.validHours == null ? null : new List<int>( givenData.validHours );

	}

	/// <summary>
	/// Every field keeps its default, so all lists start null and cost is null until assigned.
	/// </summary>
	public RaceData() {}

	public string GetLogString()
	{
		// cost must be non-null here, because its Amount and Currency are read with no check.
		string log = "Race Data: [ " + uid + ": " + name + " ] Cooldown: " + cooldownPeriod.TotalMinutes + "m"
			+ ", Car: " + requiredCarID
			+ ", Cost: " + cost.Amount + " " + cost.Currency.ToString()
			+ ", Difficulty: " + difficulty
			+ ", Distance: " + distance
			+ ", Location: " + location.ToString() 
			+ ", Valid Time: "
			+ "Months: ";
		string monthsString = string.Empty;
		if( validMonths == null )
		{ 
			monthsString += "All";
		}
		else if( validMonths.Count <= 0 )
		{
			monthsString += "All";
		}
		else
		{
			// Joins the entries with ", " and puts no separator before the first one, so {1, 12}
			// gives "1, 12".
			for( int i = 0; i < validMonths.Count; i++ )
			{
				if( i > 0 )
				{
					monthsString += ", ";
				}

				monthsString += validMonths[i];
			}
		}

		string daysString = ", Days: ";
		if( validDaysOfWeek == null )
		{
			daysString += "All.";
		}
		else if( validDaysOfWeek.Count <= 0 )
		{
			daysString += "All.";
		}
		else
		{
			for( int i = 0; i < validDaysOfWeek.Count; i++ )
			{
				if( i > 0 )
				{
					daysString += ", ";
				}

				daysString += validDaysOfWeek[i];
			}
		}


		string hoursString = ", Hours: ";
		if( validHours == null )
		{
			hoursString += "All.";
		}
		else if( validHours.Count <= 0 )
		{
			hoursString += "All.";
		}
		else
		{
			for( int i = 0; i < validHours.Count; i++ )
			{
				if( i > 0 )
				{
					hoursString += ", ";
				}

				hoursString += validHours[i];
			}
		}

		// For example, months {3}, null days and empty hours end the line with "Months: 3, Days:
		// All., Hours: All.". The month part has no trailing period.
		log += monthsString + daysString + hoursString;

		return log;
	}
}
