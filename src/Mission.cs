/*
 * Tracks one kind of game event and counts matching occurrences until a target count is reached,
 * then marks itself completed, raises a static event and asks the missions manager to save. The
 * manager forwards each reported event to HandleEvent. HandleEvent filters it through MatchEvents,
 * adds its value to the progress counter, and lets UpdateStatus decide between failure and
 * completion. CountAttempt is driven once per run start and fails the mission when its attempts
 * are used up. HandleEvent and CountAttempt do nothing unless ActivateMission has first set the
 * status to Active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using P31Extensions;

[Serializable]
public class Mission : IParsedObject
{
	/// <summary>
	/// Static, so one subscription hears every mission; the bool is true when completion came from
	/// a paid skip rather than from progress.
	/// </summary>
	public static event Action<Mission, bool> MissionCompletedEvent;

    private int uid;
    private MissionEvent trackedEvent;
    private int targetCount;
    /// <summary>
    /// UpdateStatus treats any value below 1 as unlimited, and CountAttempt only checks the limit
    /// when it is above 0.
    /// </summary>
    private int attemptsLimit = -1;	// should be set to -ve if indefinite
	private Cost skipCost;

	private string title;
	private string descripttion;
	private Cost reward;

	/// <summary>
	/// Both counters are zeroed by ResetProgress and are not copied by the copy constructor, so a
	/// copy starts with no progress.
	/// </summary>
	int progressCounter;
	int attemptsCounter;

	bool isCompletedBySkip;

	MissionStatus status;

	/// Accessors
	public int ID { get{ return uid; } }
	public MissionStatus Status { get{ return status;} }

	public int AttemptsLimit { get{ return attemptsLimit; } }

	public string Title { get{ return title; } }
	public string Descripttion { get{ return descripttion; } }

	public Cost Reward { get { return reward;} }
	public MissionEvent Event { get { return trackedEvent; } }
	public Cost SkipCost { get { return skipCost; } }

	public bool CompletedBySkip { get { return isCompletedBySkip; } }

	public int StepsCompleted { get { return progressCounter; } }
	public int TotalSteps { get { return targetCount; } }

	/// <summary>
	/// Copies definition fields only; status, counters and the skip flag stay at their defaults.
	/// The event and its data are rebuilt, and the reward goes through the Cost copy constructor,
	/// while skipCost is assigned as is.
	/// </summary>
	public Mission(Mission givenMisison)
	{
		var newData = new MissionEventData(givenMisison.Event.Data.Type, givenMisison.Event.Data.DataID, givenMisison.Event.Data.DataValue);
		var givenEvent = new MissionEvent(givenMisison.Event.Type, newData);
		trackedEvent = givenEvent;

		uid = givenMisison.uid;
		targetCount = givenMisison.targetCount;
		attemptsLimit = givenMisison.attemptsLimit;
		skipCost = givenMisison.skipCost;
		reward = new Cost(givenMisison.reward);
		title = givenMisison.title;
		descripttion = givenMisison.descripttion;
	}

    public Mission(MissionEvent givenEvent,
		int givenID, 
		int givenTargetCount, 
		int givenAttemptsLimit, 
		Cost givenSkipCost,
		Cost givenReward,
		string givenTitle,
		string givenDescription)
    {
        // The event and its data are rebuilt so the mission owns its own instances;
        // givenEvent.Data must be non-null because the data copy constructor reads its fields.
        trackedEvent = new MissionEvent(givenEvent.Type, new MissionEventData(givenEvent.Data));
		uid = givenID;
		targetCount = givenTargetCount;
		attemptsLimit = givenAttemptsLimit;
		
		skipCost = givenSkipCost;
		reward = new Cost(givenReward);

		title = givenTitle;
		descripttion = givenDescription;
    }

	public void ResetProgress()
	{
		progressCounter = 0;
		attemptsCounter = 0;
	}

	public void SkipMission()
	{
		MissionAccomplished(isSkipped: true);
	}

	/// <summary>
	/// Reactivating an already active mission also wipes its progress and attempts, because
	/// ResetProgress runs here.
	/// </summary>
	public void ActivateMission()
	{
		status = MissionStatus.Active;
		ResetProgress();
	}

	public void SetRewardCollected()
	{
		status = MissionStatus.RewardCollected;
	}

    public void HandleEvent(MissionEvent givenEvent)
    {
		// Completed, RewardCollected and not-yet-activated missions ignore events, so progress
		// cannot grow past completion.
		if(status != MissionStatus.Active)	return;

        if(MatchEvents(trackedEvent, givenEvent))
        {
			// An event with DataValue 25 adds 25 steps, for example collected cash; an event with
			// no data, or with data but no value, adds 1.
			var stepCount = 1;
			if(givenEvent.Data != null)
				if(givenEvent.Data.DataValue.HasValue)
					stepCount = givenEvent.Data.DataValue.Value;
            progressCounter += stepCount;
            UpdateStatus();
        }
    }

    private void UpdateStatus()
    {
		if(trackedEvent == null)	return;

		// Uses >=, so an overshoot still completes: with target 48, a jump from 40 to 50
		// completes.
		var missionCompleted = (progressCounter >= targetCount);
		// With limit 1, a counter of 1 passes and a counter of 2 fails. With limit -1, the check
		// always passes.
		var attemptsOk = (attemptsCounter <= attemptsLimit || attemptsLimit < 1);

        // Failure only resets the counters; the status stays Active, so the mission can be
        // retried.
        if(!attemptsOk)
        {
            MissionFailed();
        }
        else if(missionCompleted && attemptsOk)
        {
            
            Dictionary<string, object> logParams = new Dictionary<string, object>();
			logParams.Add(key: "mission_id", value: uid.ToString());

            AnalyticsManager.instance.LogCustomEvent(eventName: CustomAnalyticsEvent.mission_completed.ToString(), eventData: logParams);

            // The extra analytics event fires only when this mission's ID equals the last index of
            // the manager's full list.
            if(uid == ProgressManager.MissionsManager.MissionsList.Count -1)
            {
                
                Dictionary<string, object> logParamsAllMissions = new Dictionary<string, object>();
                AnalyticsManager.instance.LogCustomEvent(eventName: CustomAnalyticsEvent.all_missions_completed.ToString(), eventData: logParamsAllMissions);
            }

            MissionAccomplished();
        }
    }

	public void CountAttempt()
	{
		// The check happens before the increment. With limit 1, the first run start sees 0 and
		// sets the counter to 1. The next run start sees 1, which is at least 1, so it fails and
		// resets, then increments back to 1, so each run starts fresh.
		if(status != MissionStatus.Active)	return;

		if(attemptsLimit > 0)
		{
			Debug.Log("DEBUG: [ Mission " + ID + " ] Updating attempts count to: " + attemptsCounter);

			if(attemptsCounter >= attemptsLimit)
			{
				MissionFailed();
			}
		}

		attemptsCounter ++;
	}

	private void MissionFailed()
	{
		Debug.Log("DEBUG: <color=white>Mission ( " + ID + " ) Failed.</color> Resetting....");
		ResetProgress();
		ProgressManager.MissionsManager.SaveMissionsProgressToDisk();
	}

	/// <summary>
	/// The skip path arrives here directly, bypassing the target check and the completion analytics
	/// in UpdateStatus.
	/// </summary>
	private void MissionAccomplished(bool isSkipped = false)
	{
		Debug.Log("DEBUG: <color=white>Mission " + ID + " Completed Successfuly.</color>");
		status = MissionStatus.Completed;

		isCompletedBySkip = isSkipped;

		if(MissionCompletedEvent != null)
		{
			MissionCompletedEvent(this, isSkipped);
		}

		ProgressManager.MissionsManager.SaveMissionsProgressToDisk();
	}

    /// <summary>
    /// Returns false when exactly one side is null. A reference with data type Unspecified accepts
    /// any data. Otherwise the data types must be equal, and a reference ID, if present, must equal
    /// the given ID: reference ID 1 matches a given DataID of 1, but not 2 or null.
    /// </summary>
    private bool MatchEvents(MissionEvent reference, MissionEvent givenEvent)
    {
		var nullCheck = (null == reference) == (null == givenEvent); // Equivalent to XNOR
		if(!nullCheck)	return false;

        if(reference.Type == givenEvent.Type)
        {
			// reference.Data is read without a null check; both constructors always build the
			// tracked event with a data object.
			if(reference.Data.Type == MissionEventDataType.Unspecified)
				return true;
            
            if(givenEvent.Data != null && reference.Data.Type == givenEvent.Data.Type)
            {
				var dataMatched = false;
                if(reference.Data.DataID.HasValue)
                    dataMatched = reference.Data.DataID == givenEvent.Data.DataID;
				else
					dataMatched = true;

				return dataMatched;
            }
        }
        return false;
    }

    /// <summary>
    /// Debug Purposes
    /// </summary>
	public string GetLogString()
	{
		var description = "";

		// Attempts print as counter / limit, so an unlimited mission shows something like 3 / -1.
		description += "[ Mission " + uid + ": " + status.ToString() + ", Skipped? " + isCompletedBySkip + " ( Attempts: " + attemptsCounter + " / " + attemptsLimit + " ) ( Progress: " + progressCounter + " / " + targetCount + " ) ]";
		description += ": Type: " + trackedEvent.Type.ToString();

		if(trackedEvent.Data != null)
		{
			description += ", DATA: " + trackedEvent.Data.Type.ToString();
			if(trackedEvent.Data.DataID.HasValue)
			{
				description += ", ID: " + trackedEvent.Data.DataID;
			}
			if(trackedEvent.Data.DataValue.HasValue)
			{
				description += ", Value: " + trackedEvent.Data.DataValue;
			}
		}

		description += ", [ Reward: " + reward.Amount + " " + reward.Currency.ToString() + " ]";


		return description;
	}
}
