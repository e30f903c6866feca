/*
 * Turns gameplay callbacks into mission events and hands each one to
 * ProgressManager.MissionsManager.HandleEvent, overwriting the fields of a single shared
 * MissionEvent before every send instead of allocating a new one. Public methods initialize
 * lazily, so they work even if called before Start has run. Update measures how long a cop chase,
 * a normal car jack and a sports car jack last while each flag is set and the game is not paused.
 * It reports whole seconds as Stay events and carries the remainder. Score and distance arrive as
 * running totals and are sent as differences, and RunStarted resets the timers that Update reads.
 */
using UnityEngine;

public class IngameTracker : MonoBehaviour
{
    public IngameTracker()
    {
    }

    private void Start()
    {
        this.Initialize();
    }

    private void Update()
    {
        // Paused frames add no time. Example: 0.98 s stored plus a 0.05 s frame gives 1.03, so one
        // second is reported and 0.03 carries into the next frame; a 2.4 s hitch reports 2 at once
        // and keeps 0.4.
        if (this.isCopChaseInProgress && !GameplayManager.instance.gamePaused)
        {
            this.copChaseDuration += Time.deltaTime;
            if (this.copChaseDuration >= 1f)
            {
                int wholeSeconds = Mathf.FloorToInt(this.copChaseDuration);
                this.SendCopChaseDurationEvent(wholeSeconds);
                this.copChaseDuration -= wholeSeconds;
            }
        }
        // Same whole-second accounting as the cop chase, for the traffic-vehicle timer that
        // JumpedOnNormalCar or RunStarted starts and JumpedOffNormalCar stops.
        if (this.isNormalCarJackInProgress && !GameplayManager.instance.gamePaused)
        {
            this.normalCarJackDuration += Time.deltaTime;
            if (this.normalCarJackDuration >= 1f)
            {
                int wholeSeconds = Mathf.FloorToInt(this.normalCarJackDuration);
                this.SendNormalCarJackDurationEvent(wholeSeconds);
                this.normalCarJackDuration -= wholeSeconds;
            }
        }
        // The sports car timer runs between JumpedOnSportsCar and JumpedOffSportsCar, with the
        // same carry of fractional seconds.
        if (this.isSportsCarJackInProgress && !GameplayManager.instance.gamePaused)
        {
            this.sportsCarJackDuration += Time.deltaTime;
            if (this.sportsCarJackDuration >= 1f)
            {
                int wholeSeconds = Mathf.FloorToInt(this.sportsCarJackDuration);
                this.SendSportsCarJackDurationEvent(wholeSeconds);
                this.sportsCarJackDuration -= wholeSeconds;
            }
        }
    }

    /// <summary>
    /// Builds the shared event once per instance. The event is static while the flag belongs to the
    /// instance, so the first call on each tracker replaces the shared object. Every public entry
    /// point checks the flag first because outside callers may reach the tracker before Start.
    /// </summary>
    private void Initialize()
    {
        if (this.isInitialized)
        {
            return;
        }

        // Types start as Unspecified and ID and value as null; every sender below overwrites all
        // four fields it uses, so nothing from an earlier event carries into the next.
        MissionEventData eventData = new MissionEventData(MissionEventDataType.Unspecified, null, null);
        IngameTracker.reusableEvent = new MissionEvent(MissionEventType.Unspecified, eventData);
        this.isInitialized = true;
    }

    /// <summary>
    /// Reports cash picked up during play, with the amount in DataValue and a fixed DataID of 0.
    /// </summary>
    public void CashCollected(int value)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.CollectInGameplay;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Currency;
        IngameTracker.reusableEvent.Data.DataID = 0;
        IngameTracker.reusableEvent.Data.DataValue = value;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Counts exactly one mystery box per call.
    /// </summary>
    public void MysteryBoxCollected()
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.CollectInGameplay;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.MysteryBox;
        IngameTracker.reusableEvent.Data.DataID = 0;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Converts a running score into a delta: with previousScore 120, a call with 150 sends 30 and
    /// stores 150. An equal score sends nothing, and a lower score sends a negative delta.
    /// previousScore starts at 0, so the first call sends the whole score.
    /// </summary>
    public void SetCurrentScore(int score)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        if (score != this.previousScore)
        {
            int deltaScore = score - this.previousScore;
            this.SubmitScoreEvent(deltaScore);
            this.previousScore = score;
        }
    }

    /// <summary>
    /// Same delta scheme as SetCurrentScore, for distance: reports of 40 then 55 send 40 and then
    /// 15.
    /// </summary>
    public void SetCurrentDistance(int distance)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        if (distance != this.previousDistance)
        {
            int deltaDistance = distance - this.previousDistance;
            this.SubmitDistanceCoveredEvent(deltaDistance);
            this.previousDistance = distance;
        }
    }

    /// <summary>
    /// Marks the normal car jack timer as running, so Update starts accumulating Stay time, and
    /// sends JumpOn with the traffic vehicle index as DataID.
    /// </summary>
    public void JumpedOnNormalCar(int vehicleIndex)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        this.isNormalCarJackInProgress = true;
        IngameTracker.reusableEvent.Type = MissionEventType.JumpOn;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.TrafficVehicle;
        IngameTracker.reusableEvent.Data.DataID = vehicleIndex;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Stops the timer Update reads; any fraction of a second already accumulated stays in
    /// normalCarJackDuration until RunStarted clears it.
    /// </summary>
    public void JumpedOffNormalCar(int vehicleIndex)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        this.isNormalCarJackInProgress = false;
        IngameTracker.reusableEvent.Type = MissionEventType.JumpOff;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.TrafficVehicle;
        IngameTracker.reusableEvent.Data.DataID = vehicleIndex;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// A continue is reported as a Revive event with no data type.
    /// </summary>
    public void ContinueUsed()
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Revive;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Unspecified;
        IngameTracker.reusableEvent.Data.DataID = 0;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Using a headstart counts as consuming one HeadStart item.
    /// </summary>
    public void HeadstartUsed()
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Consume;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.HeadStart;
        IngameTracker.reusableEvent.Data.DataID = 0;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Sends JumpOn tagged SportsCar with the car index, then starts the sports car timer used by
    /// Update.
    /// </summary>
    public void JumpedOnSportsCar(int sportsCarIndex)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.JumpOn;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.SportsCar;
        IngameTracker.reusableEvent.Data.DataID = sportsCarIndex;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
        this.isSportsCarJackInProgress = true;
    }

    /// <summary>
    /// Sends JumpOff tagged SportsCar, then stops the sports car timer; its unreported fraction is
    /// kept.
    /// </summary>
    public void JumpedOffSportsCar(int sportsCarIndex)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.JumpOff;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.SportsCar;
        IngameTracker.reusableEvent.Data.DataID = sportsCarIndex;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
        this.isSportsCarJackInProgress = false;
    }

    /// <summary>
    /// Only starts the cop chase timer; nothing is sent until Update has counted a whole second.
    /// </summary>
    public void CopChaseStarted()
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        this.isCopChaseInProgress = true;
    }

    /// <summary>
    /// Sends Busted, then stops the chase timer through HandleCopChaseEnd; the unreported fraction
    /// in copChaseDuration is kept, not cleared.
    /// </summary>
    public void Busted()
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Busted;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Unspecified;
        IngameTracker.reusableEvent.Data.DataID = 0;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
        this.HandleCopChaseEnd();
    }

    /// <summary>
    /// Same as Busted but with an Evade event; both paths end the chase.
    /// </summary>
    public void CopsEvaded()
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Evade;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Unspecified;
        IngameTracker.reusableEvent.Data.DataID = 0;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
        this.HandleCopChaseEnd();
    }

    /// <summary>
    /// One hit per call, with the obstacle index as DataID.
    /// </summary>
    public void GotHitByObstacle(int obstacleIndex)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Hit;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Obstacle;
        IngameTracker.reusableEvent.Data.DataID = obstacleIndex;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// The finishing position travels in DataID, not DataValue, which is fixed at 1.
    /// </summary>
    public void RaceEnded(int racePosition)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.FinishRace;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.RacePosition;
        IngameTracker.reusableEvent.Data.DataID = racePosition;
        IngameTracker.reusableEvent.Data.DataValue = 1;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Only logs an analytics event with no parameters. No mission event is sent, so it does not
    /// touch the shared event and skips the initialization check.
    /// </summary>
    public void PlayerQuitRace()
    {
        var eventParameters = new System.Collections.Generic.Dictionary<string, object>();
        AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.race_quit.ToString(), eventParameters);
    }

    /// <summary>
    /// Called from Update with whole seconds. DataID is set to null, so the time is not tied to a
    /// vehicle index.
    /// </summary>
    public void SendNormalCarJackDurationEvent(int givenDuration)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Stay;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.TrafficVehicle;
        IngameTracker.reusableEvent.Data.DataID = null;
        IngameTracker.reusableEvent.Data.DataValue = givenDuration;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Sports car counterpart of SendNormalCarJackDurationEvent, called from Update with whole
    /// seconds.
    /// </summary>
    public void SendSportsCarJackDurationEvent(int givenDuration)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Stay;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.SportsCar;
        IngameTracker.reusableEvent.Data.DataID = null;
        IngameTracker.reusableEvent.Data.DataValue = givenDuration;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Clears all three timers and their carried fractions so time from an earlier run is not
    /// reported. The normal car jack timer is set running, so Update counts traffic-vehicle time
    /// from the first frame of the run, while the cop chase and sports car timers start stopped.
    /// The RunStart event goes out before HandleRunStart is called.
    /// </summary>
    public void RunStarted(bool isRace)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        this.isCopChaseInProgress = false;
        this.copChaseDuration = 0.0f;
        this.isNormalCarJackInProgress = true;
        this.normalCarJackDuration = 0.0f;
        this.isSportsCarJackInProgress = false;
        this.sportsCarJackDuration = 0.0f;
        IngameTracker.reusableEvent.Type = MissionEventType.RunStart;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Unspecified;
        IngameTracker.reusableEvent.Data.DataID = null;
        IngameTracker.reusableEvent.Data.DataValue = null;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
        ProgressManager.MissionsManager.HandleRunStart();
    }

    /// <summary>
    /// Sends RunEnd and calls HandleRunEnd, then records run statistics and logs the endless-mode
    /// analytics event. The Update timers are left as they are.
    /// </summary>
    public void RunEnded(int distanceCovered, int cashCollected, string causeOfDeath, float runDuration)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        Debug.Log("DEBUG: RunEnded.");
        IngameTracker.reusableEvent.Type = MissionEventType.RunEnd;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Unspecified;
        IngameTracker.reusableEvent.Data.DataID = null;
        IngameTracker.reusableEvent.Data.DataValue = null;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
        ProgressManager.MissionsManager.HandleRunEnd();
        // Must come before the Stats values are read below, so total_runs_ended and
        // mean_run_duration already include this run.
        ProgressManager.Stats.RecordEndlessRunsEnded(runDuration);
        var eventParameters = new System.Collections.Generic.Dictionary<string, object>();
        eventParameters.Add("distance_covered", distanceCovered);
        eventParameters.Add("cash_collected", cashCollected);
        eventParameters.Add("death_type", causeOfDeath);
        eventParameters.Add("total_runs_ended", ProgressManager.Stats.TotalEndlessRunsEnded);
        eventParameters.Add("mean_run_duration", ProgressManager.Stats.AverageEndlessRunDuration);
        AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.endless_mode_ended.ToString(), eventParameters);
    }

    /// <summary>
    /// Shared end step for Busted and CopsEvaded.
    /// </summary>
    private void HandleCopChaseEnd()
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        this.isCopChaseInProgress = false;
    }

    private void SendCopChaseDurationEvent(int givenDuration)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Stay;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.CopChase;
        IngameTracker.reusableEvent.Data.DataID = null;
        IngameTracker.reusableEvent.Data.DataValue = givenDuration;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Only ensures initialization; pausing itself is handled by the gamePaused checks in Update.
    /// </summary>
    private void HandleGamePause()
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }
    }

    /// <summary>
    /// DataID is -1 here, unlike the 0 used by the collection events; the value is the delta from
    /// SetCurrentScore.
    /// </summary>
    private void SubmitScoreEvent(int givenDeltaScore)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.Score;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Score;
        IngameTracker.reusableEvent.Data.DataID = -1;
        IngameTracker.reusableEvent.Data.DataValue = givenDeltaScore;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Receives the distance delta from SetCurrentDistance, with DataID -1 as for score.
    /// </summary>
    private void SubmitDistanceCoveredEvent(int givenDeltaDistance)
    {
        if (!this.isInitialized)
        {
            this.Initialize();
        }

        IngameTracker.reusableEvent.Type = MissionEventType.DistanceCovered;
        IngameTracker.reusableEvent.Data.Type = MissionEventDataType.Distance;
        IngameTracker.reusableEvent.Data.DataID = -1;
        IngameTracker.reusableEvent.Data.DataValue = givenDeltaDistance;
        ProgressManager.MissionsManager.HandleEvent(IngameTracker.reusableEvent);
    }

    /// <summary>
    /// Static, so it is shared by every tracker instance; HandleEvent receives this same object
    /// each time, with its fields rewritten for each send.
    /// </summary>
    private static MissionEvent reusableEvent = null;

    private bool isInitialized = false;

    /// <summary>
    /// Seconds of the current chase not yet reported; between Update calls it stays below one
    /// second.
    /// </summary>
    private float copChaseDuration = 0.0f;

    private bool isCopChaseInProgress = false;

    private float normalCarJackDuration = 0.0f;

    private bool isNormalCarJackInProgress = false;

    private float sportsCarJackDuration = 0.0f;

    private bool isSportsCarJackInProgress = false;

    /// <summary>
    /// Last totals seen, used to turn the running totals into deltas.
    /// </summary>
    private int previousScore = 0;

    private int previousDistance = 0;
}
