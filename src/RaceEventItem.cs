using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runtime state of one race: cooldown, attempt count and the car chosen for the next run, on top
/// of a private copy of its RaceData.
/// </summary>
[System.Serializable]
public class RaceEventItem
{

	// 
	//	Fields / Properties
	//
	// the static data
	private RaceData properties;
	public int ID { get { return this.properties.uid; } }
	public string Name { get { return this.properties.name; } }
	public int RequiredCarID { get { return this.properties.requiredCarID; } }

	private int carIDPerRace;
	public int RequiredCarIDToUse { get { return this.carIDPerRace; } }

	private System.DateTime lastRaceStartTimestamp;
	private System.DateTime cooldownCompletionTime;

	private System.DateTime lastAttemptTimestamp;
	private int attemptsCount;
	/// <summary>
	/// The premium cost is the event uid plus one, so event 0 costs 1 and event 11 costs 12.
	/// </summary>
	public Cost ExpediteCost { get { return new Cost( properties.uid + 1, CurrencyType.Premium ); } }
	public int AttemptsAllowed { get { return this.properties.attemptsAllowed; } }
	public Cost EntryFee { get { return this.properties.cost; } }
	public int Difficulty { get { return this.properties.difficulty; } }
	public int Distance { get { return this.properties.distance; } }

	public RaceLocation Location { get { return this.properties.location; } }
	public List<string> Opponents { get { return this.properties.opponentsNames; } }
	public List<int> ValidMonths { get { return this.properties.validMonths; } }
	public List<int> ValidDaysOfWeek { get { return this.properties.validDaysOfWeek; } }
	public List<int> ValidHours { get { return this.properties.validHours; } }

	/// <summary>
	/// This starts as true, so the UpdateStatusForTime call in Initialize can only lock the event,
	/// never run UnlockEvent.
	/// </summary>
	private bool isUnlocked = true;
	public bool IsUnlocked { get { return this.isUnlocked; } }

	public RaceEventItem() { }

	public void Initialize( RaceData givenData )
	{
		// The MinValue timestamps mean the cooldown is already over and the first attempt check
		// starts from a reset count.
		this.properties = new RaceData( givenData );
		lastRaceStartTimestamp = System.DateTime.MinValue;
		cooldownCompletionTime = System.DateTime.MinValue;
		lastAttemptTimestamp = System.DateTime.MinValue;

		UpdateStatusForTime( System.DateTime.Now );
		// hard coded values from races database
		if ( this.properties.requiredCarID >= 0 )
		{
			// Negative IDs such as -1 or -3 leave carIDPerRace at 0 here. It is resolved by
			// ResetCarIDToUse when the event unlocks, a race ends or a save lacking it is loaded.
			carIDPerRace = this.properties.requiredCarID;
		}
	}

	public void SetProperties( RaceData givenData )
	{
		// Only the static data is replaced. Cooldown, attempts and the car choice carry over, and
		// any location set through SetLocation is lost.
		this.properties = new RaceData( givenData );
	}

	//
	// Public Methods
	//
	public void UpdateStatusForTime( System.DateTime givenTime )
	{
		Debug.Log("DEBUG: <color=white>Updating: </color>" + GetLogString());

		if ( IsUnlockConditionMet( givenTime ) == true )
		{
			if ( this.isUnlocked == false )
			{
				// UnlockEvent runs only on a locked-to-unlocked change. This keeps the random car
				// choice from being rerolled on every update.
				UnlockEvent();
			}
		}

		else if ( this.isUnlocked == true )
		{
			LockEvent();
		}
	}

	public void UnlockEvent()
	{
		if ( this.isUnlocked == true )
		{
			return;
		}

		// The car is rolled before the event is marked unlocked.
		ResetCarIDToUse();
		this.isUnlocked = true;
		Debug.Log("DEBUG: <color=white>Event Unlocked!: </color>" + GetLogString());
	}

	public void LockEvent()
	{
		this.isUnlocked = false;

		Debug.Log("DEBUG: Locked Race Event: " + GetLogString());
	}

	public int ResetCarIDToUse()
	{
		int lastRepairedCarID = InventoryManager.SportsCars.LastRepairedSportsCarID;

		// Values of -1 and -3 or below have special meaning. A value of -2 falls through and is
		// used as a literal ID.
		if ( properties.requiredCarID == -1 )
		{
			// use most recently repaired car
			carIDPerRace = Mathf.Clamp(InventoryManager.SportsCars.LastRepairedSportsCarID, 0, 11);
		}
		else if( properties.requiredCarID <= -3 )
		{
			// use a random related car
			// if last repaired car is 0, then use 0..1
			// if last repaired car is 11 then use 10..11
			// otherwise use a random neighbor
			int lowerRelatedCarID = Mathf.Clamp(lastRepairedCarID - 1, 0, 11);
			int upperRelatedCarID = Mathf.Clamp(lastRepairedCarID + 1, 0, 11);

			// Random.Range with int arguments excludes the upper bound, hence the +1. With last
			// repaired car 5 the range is 4..6; with 0 it is 0..1.
			carIDPerRace = Random.Range( lowerRelatedCarID, upperRelatedCarID + 1 );
		}
		else
		{
			// use the specified ID
			carIDPerRace = properties.requiredCarID;
		}

		Debug.Log("DEBUG: Last Repaired Car: " + lastRepairedCarID);
		Debug.Log("DEBUG: <color=yellow>Reset Car For Race Event: " + GetLogString() + "  [ " + properties.requiredCarID + ", " + carIDPerRace + " ]</color>" );
		return carIDPerRace;
	}

	public void HandleRaceStart()
	{
		lastRaceStartTimestamp = System.DateTime.Now;
		// Cooldown is measured from race start, not race end.
		cooldownCompletionTime = System.DateTime.Now + properties.cooldownPeriod;
		LockEvent();

		// The count must be adjusted against the previous lastAttemptTimestamp before that
		// timestamp moves. Otherwise a new hour or day would never reset it.
		AdjustAttemptsCountForTime( System.DateTime.Now );
		lastAttemptTimestamp = System.DateTime.Now;
		attemptsCount++;

		Debug.Log("DEBUG: Race started: " + GetLogString());
	}

	public void HandleRaceEnd()
	{
		ResetCarIDToUse();
	}

	public void SetLocation( RaceLocation givenLocation )
	{
		properties.location = givenLocation;
	}

	public void ExpediteCooldownDuration()
	{
		// this method decreases the remaining cooldown by two cooldown intervals
		System.TimeSpan cooldownReduce = properties.cooldownPeriod + properties.cooldownPeriod;
		// Each expedite takes off two full cooldown periods. With a 30-minute cooldown, the end
		// moves 60 minutes earlier and can go past now.
		cooldownCompletionTime = cooldownCompletionTime - cooldownReduce;
		// Check time condition to unlock race
		UpdateStatusForTime( System.DateTime.Now );
	}

	public bool IsUnlockConditionMet( System.DateTime givenTime )
	{
		return IsTimeConditionMet( givenTime ) && IsAttemptsConditionMet( givenTime );
	}

	public bool IsTimeConditionMet( System.DateTime givenTime )
	{
		// This is strict, so the event is still cooling down at the exact completion instant.
		bool cooldownConditionMet = givenTime > cooldownCompletionTime;

		return cooldownConditionMet && IsTimeValid( givenTime );
	}

	public bool IsAttemptsConditionMet( System.DateTime givenTime )
	{
		bool conditionMet = false;

		// This check is not read-only: it can reset attemptsCount to zero.
		AdjustAttemptsCountForTime( givenTime );
		conditionMet = attemptsCount < properties.attemptsAllowed;

		return conditionMet;
	}

	private void AdjustAttemptsCountForTime( System.DateTime givenTime )
	{
		if ( properties.scheduleType == RaceScheduleType.Hourly )
		{
			// if hour is different in any way, then we are on diff attempts slot
			if ( givenTime.Hour != lastAttemptTimestamp.Hour )
			{
				attemptsCount = 0;
			}

			// if they are the same hour, we still need to check if the day is diff or something
			else if ( AbsoluteTimeDifferenceInHours( givenTime, lastAttemptTimestamp ) > 1 )
			{
				attemptsCount = 0;
			}
		}
		else if ( properties.scheduleType == RaceScheduleType.Daily )
		{
			if ( givenTime.DayOfWeek != lastAttemptTimestamp.DayOfWeek )
			{
				//we are on different day. So reset attempts.
				attemptsCount = 0;
			}

			// if the day is same, check if the difference is > 1 day
			else if ( AbsoluteTimeDifferenceInDays( givenTime, lastAttemptTimestamp ) > 1 )
			{
				//we are on different day. So reset attempts.
				attemptsCount = 0;
			}
		}
		else if ( properties.scheduleType == RaceScheduleType.Weekly )
		{
			// last time we showed the event
			int lastShowDayOfWeek = (int)lastAttemptTimestamp.DayOfWeek;
			// Sunday is remapped so that a weekly slot ends after Sunday. A Wednesday attempt gets
			// 1 + (7 - 3) = 5 days.
			if ( lastShowDayOfWeek == 0)
			{
				// make sunday 7, so mon..sun = 1..7 instead of sun..sat = 0..6
				lastShowDayOfWeek = 7;
			}

			// if we last show on sunday, then next show is one day after its start = (1 + (7 - 7))
			// if we last show on monday, then next show is 7 days after its start = (1 + (7 - 1))
			int daysToNextShow = 1 + ( 7 - lastShowDayOfWeek );

			if ( AbsoluteTimeDifferenceInDays( givenTime, lastAttemptTimestamp.Date ) > daysToNextShow )
			{
				attemptsCount = 0;
			}

		}
		else if ( properties.scheduleType == RaceScheduleType.Weekend )
		{
			// for weekends we just need to find if we are on Sat or Sun
			// then, if difference is > 2, reset attempts.
			// else, don't do anything
			if ( givenTime.DayOfWeek != System.DayOfWeek.Saturday && givenTime.DayOfWeek != System.DayOfWeek.Sunday )
			{
				attemptsCount = 0;
			}

			// if the day is same, check if the difference is > 2 days
			else if ( AbsoluteTimeDifferenceInDays( givenTime, lastAttemptTimestamp ) > 2 )
			{
				//we are on different day. So reset attempts.
				attemptsCount = 0;
			}
		}

	}

	private bool IsTimeValid( System.DateTime givenTime )
	{
		bool validMonth = false;
		if ( this.properties.validMonths == null )
		{
			validMonth = true;
		}
		else if( this.properties.validMonths.Count <= 0 )
		{
			validMonth = true;
		}
		else
		{
			validMonth = properties.validMonths.Contains( givenTime.Month );
		}

		bool validDayOfWeek = false;
		if ( this.properties.validDaysOfWeek == null )
		{
			validDayOfWeek = true;
		}
		else if ( this.properties.validDaysOfWeek.Count <= 0 )
		{
			validDayOfWeek = true;
		}
		else
		{
			// Day values follow System.DayOfWeek, with Sunday as 0 and Saturday as 6.
			validDayOfWeek = this.properties.validDaysOfWeek.Contains( (int)givenTime.DayOfWeek );
		}

		bool validHour = false;
		if ( this.properties.validHours == null )
		{
			validHour = true;
		}
		else if ( this.properties.validHours.Count <= 0 )
		{
			validHour = true;
		}
		else
		{
			validHour = this.properties.validHours.Contains( givenTime.Hour );
		}

		bool result = validMonth && validDayOfWeek && validHour;
		return result;
	}

	public Cost GetRewardValue( int givenRacePosition )
	{
		// Positions start at 1: position 1 maps to rewards[0]. Out-of-range positions return zero
		// premium.
		givenRacePosition--;
		if ( givenRacePosition >= 0 && givenRacePosition < properties.rewards.Count )
		{
			return properties.rewards[ givenRacePosition ];
		}
		return new Cost( 0, CurrencyType.Premium );
	}

	public System.TimeSpan GetTimeRemainingForUnlock( System.DateTime givenTime )
	{
		System.TimeSpan result = System.TimeSpan.Zero;

		if ( cooldownCompletionTime > givenTime )
		{
			result = cooldownCompletionTime - givenTime;
		}

		// When the cooldown ends outside the allowed months, days or hours, or is over with the
		// attempts used up, the wait for the next valid slot is added on top.
		if ( IsTimeValid( givenTime + result ) == false || ( result == System.TimeSpan.Zero && IsAttemptsConditionMet( givenTime ) == false ) )
		{
			System.TimeSpan remainingTimeForValidSlot = GetTimeRemainingForValidSlot( givenTime + result );
			result += remainingTimeForValidSlot;
		}

		return result;
	}

	private System.TimeSpan GetTimeRemainingForValidSlot( System.DateTime givenTime )
	{
		// The schedule branches only apply when the time is valid but attempts are used up.
		// Otherwise the month, day and hour search below runs.
		if ( IsTimeConditionMet( givenTime ) && IsAttemptsConditionMet( givenTime ) == false )
		{
			if ( properties.scheduleType == RaceScheduleType.Hourly )
			{
				// calculate time to next valid hour
				// Eg. time now is 11:45, next valid hour is 1400. => 2h15 = (2h + 15m)
				// Eg. time now is 17:15, next valid hour is 1030. => 16h45 = (16h + 45)
				// Eg. time now is 08:55, next valid hour is 0900. => 0h 05m = 0h 05m

				// first find how long till this hour is over.
				System.TimeSpan timeTillHourCompletes = System.TimeSpan.FromMinutes( 60d ) - new System.TimeSpan( 0, givenTime.Minute, givenTime.Second );
				int nextValidHourDeltaTime = 0;
				if ( properties.validHours != null && properties.validHours.Count > 0 )
				{
					int minDeltaHour = 24;

					for ( int i = 0; i < properties.validHours.Count; i++ )
					{
						int deltaTime = properties.validHours[i] - ( givenTime.Hour + 1 );
						if ( deltaTime < 0 )
						{
							// add a day in hours
							deltaTime += 24;
						}
						if ( deltaTime < minDeltaHour )
						{
							minDeltaHour = deltaTime;
						}
					}
					nextValidHourDeltaTime += minDeltaHour;
				}
				else
				{
					// With no hour list every hour is valid, so the wait ends with this hour.
					nextValidHourDeltaTime = 0;
				}

				System.TimeSpan remainingTimeTillNextLimit = timeTillHourCompletes + System.TimeSpan.FromHours( nextValidHourDeltaTime );

				return remainingTimeTillNextLimit;
			}
			else if ( properties.scheduleType == RaceScheduleType.Daily )
			{
				// This gives the time to the next midnight. At 18:30:00 it returns 5h30m.
				System.TimeSpan remainingTimeTillNextLimit = System.TimeSpan.FromHours( 24d ) - new System.TimeSpan( givenTime.Hour, givenTime.Minute, givenTime.Second );
				return remainingTimeTillNextLimit;
				// any time this is an everyday event
				// next valid slot is always next day ( 12:00 am).
			}
			else if ( properties.scheduleType == RaceScheduleType.Weekly )
			{
				// any time is it is after first day;
				// next day is always a valid slot

				// time left till day ends
				System.TimeSpan remainingTimeTillNextLimit = System.TimeSpan.FromHours( 24d ) - new System.TimeSpan( givenTime.Hour, givenTime.Minute, givenTime.Second );

				int currentDayOfWeek = (int)givenTime.DayOfWeek;
				if ( currentDayOfWeek == 0)
				{
					// make sunday 7, so mon..sun = 1..7 instead of sun..sat = 0..6
					currentDayOfWeek = 7;
				}

				//make day of week
				int daysToAdd = (7 - (currentDayOfWeek));
				if ( daysToAdd < 0 )
				{
					daysToAdd += 7;
				}
				System.TimeSpan remainingTimeForValidDay = new System.TimeSpan( daysToAdd, 0, 0, 0 );

				return remainingTimeTillNextLimit + remainingTimeForValidDay;
			}
			else if ( properties.scheduleType == RaceScheduleType.Weekend )
			{
				// this is an everyweekend. So, if today is saturday or sunday, 
				// CheckTime would have returned false, and so we wont be here
				// set next day = saturday

				// time left till day ends
				System.TimeSpan remainingTimeTillNextLimit = System.TimeSpan.FromHours( 24d ) - new System.TimeSpan( givenTime.Hour, givenTime.Minute, givenTime.Second );

				int currentDayOfWeek = (int)givenTime.DayOfWeek;
				if ( currentDayOfWeek == 0)
				{
					// make sunday 7, so mon..sun = 1..7 instead of sun..sat = 0..6
					currentDayOfWeek = 7;
				}

				// days from the end of today until saturday starts
				int daysToAdd = ( 5 - ( currentDayOfWeek ));
				if ( daysToAdd < 0 )
				{
					daysToAdd += 7;
				}
				System.TimeSpan remainingTimeForValidDay = System.TimeSpan.FromDays( daysToAdd );

				return remainingTimeTillNextLimit + remainingTimeForValidDay;
			}
		}

		int monthDeltaTime = 0;
		// A null list counts as empty here, as in IsTimeValid.
		if ( properties.validMonths != null && properties.validMonths.Count > 0 )
		{
			int deltaMonth = 12;

			for ( int i = 0; i < properties.validMonths.Count; i++ )
			{
				// Month gaps wrap around the year. From month 11, valid month 2 gives 3.
				int deltaTime = properties.validMonths[i] - givenTime.Month;
				if ( deltaTime < 0 )
				{
					deltaTime += 12;
				}
				if ( deltaTime < deltaMonth )
				{
					deltaMonth = deltaTime;
				}
			}
			monthDeltaTime += deltaMonth;
		}

		int dayDeltaTime = 0;
		if ( properties.validDaysOfWeek != null && properties.validDaysOfWeek.Count > 0 )
		{
			int deltaDay = 7;

			for ( int i = 0; i < properties.validDaysOfWeek.Count; i++ )
			{
				int deltaTime = properties.validDaysOfWeek[i] - (int)givenTime.DayOfWeek;
				if ( deltaTime < 0 )
				{
					deltaTime += 7;
				}
				if ( deltaTime < deltaDay )
				{
					deltaDay = deltaTime;
				}
			}
			dayDeltaTime += deltaDay;
		}

		int hourDeltaTime = 0;
		if ( properties.validHours != null && properties.validHours.Count > 0 )
		{
			int deltaHour = 24;

			for ( int i = 0; i < properties.validHours.Count; i++ )
			{
				int deltaTime = properties.validHours[i] - givenTime.Hour;
				if ( deltaTime < 0 )
				{
					deltaTime += 24;
				}
				if ( deltaTime < deltaHour )
				{
					deltaHour = deltaTime;
				}
			}
			hourDeltaTime += deltaHour;
		}
		else
		{
			hourDeltaTime = 24 - givenTime.Hour;
		}

		// The carry chain below turns the separate field gaps into a countdown to the slot start.
		// One borrowed unit is taken from each larger field whenever a smaller one is non-zero.
		int minuteDeltaTime = 60 - givenTime.Minute;

		int secondDeltaTime = 60 - givenTime.Second;
		if ( secondDeltaTime > 0 )
		{
			minuteDeltaTime--;
			if ( minuteDeltaTime < 0 )
			{
				minuteDeltaTime += 60;
				hourDeltaTime--;
				if ( hourDeltaTime < 0 )
				{
					hourDeltaTime += 24;
					dayDeltaTime--;
					if ( dayDeltaTime < 0 )
					{
						dayDeltaTime = 0;
					}
				}
			}
		}

		if ( minuteDeltaTime > 0 )
		{
			hourDeltaTime--;
			if ( hourDeltaTime < 0 )
			{
				hourDeltaTime += 24;
				dayDeltaTime--;
				if ( dayDeltaTime < 0 )
				{
					dayDeltaTime = 0;
				}
			}

		}

		if ( hourDeltaTime > 0 )
		{
			dayDeltaTime--;
			if ( dayDeltaTime < 0 )
			{
				dayDeltaTime = 0;
			}
		}

		System.TimeSpan remainingTime 
			= new System.TimeSpan( ( 30 * monthDeltaTime ) + dayDeltaTime , hourDeltaTime, minuteDeltaTime, secondDeltaTime );

		return remainingTime;
	}

	public string GetTimeRemainingForUnlockString( System.DateTime givenTime )
	{
		System.TimeSpan remainingTimeToShow = GetTimeRemainingForUnlock( givenTime );
		if ( remainingTimeToShow < System.TimeSpan.Zero )
		{
			remainingTimeToShow = System.TimeSpan.Zero;
		}
		string result = "";

		int days = Mathf.Abs( remainingTimeToShow.Days );
		if ( days > 0 )
		{
			result += days + "d";
		}

		int hours = Mathf.Abs( remainingTimeToShow.Hours );
		// Hours are hidden from 30 days up, minutes show only under a day, and seconds only under
		// an hour. For example, 1d 3h shows with no minutes.
		if ( hours > 0 && days < 30 )
		{
			result += " " + hours + "h";
		}

		int minutes = Mathf.Abs( remainingTimeToShow.Minutes );
		if ( minutes > 0 && days <= 0 )
		{
			result += " " + minutes + "m";
		}

		int seconds = Mathf.Abs( remainingTimeToShow.Seconds );
		if ( seconds >= 0 && hours <= 0 && days <= 0 )
		{
			result += " " + seconds + " s";
		}


		return result;
	}

	private float AbsoluteTimeDifferenceInHours( System.DateTime givenTime, System.DateTime timeToSubtract )
	{
		 // Subtracting MinValue gives a very large span, so a first-ever attempt always counts as
		 // more than 1 hour or day apart.
		 System.TimeSpan diff = givenTime - timeToSubtract;

		float result = (float)diff.TotalHours;

		return Mathf.Abs( result );
	}

	private float AbsoluteTimeDifferenceInDays( System.DateTime givenTime, System.DateTime timeToSubtract )
	{
		System.TimeSpan diff = givenTime - timeToSubtract;

		float result = (float)diff.TotalDays;

		return Mathf.Abs( result );
	}

	public string GetLogString()
	{
		string log =
			"Race Event: [ " + this.properties.GetLogString() + " ]"
			+ " Unlocked ? " + this.isUnlocked
			+ ", Last Played At: " + this.lastRaceStartTimestamp.ToString()
			+ ", Cooldown Ends at: " + this.cooldownCompletionTime.ToString()
			+ ", Attempts: " + this.attemptsCount + " / " + properties.attemptsAllowed;

		return log;
	}




}
