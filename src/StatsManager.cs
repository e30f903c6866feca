using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class StatsManager 
{
	//
	// Fields & Properties
	//
	private int scoreMultiplier;
	public int ScoreMultiplier { get { return this.scoreMultiplier; } }

	private int localHighscore;
	public int LocalHighscore { get { return this.localHighscore; } }

	private int totalDistanceCovered;
	public int TotalDistanceCovered { get { return this.totalDistanceCovered; } }

	private int totalAppLaunches;
	public int TotalAppLaunches { get { return this.totalAppLaunches; } }

	private int totalEndlessRunsStarted;
	public int TotalEndlessRunsStarted { get { return this.totalEndlessRunsStarted; } }

	private int totalEndlessRunsEnded;
	public int TotalEndlessRunsEnded { get { return this.totalEndlessRunsEnded; } }

	private float averageEndlessRunDuration;
	public float AverageEndlessRunDuration { get { return this.averageEndlessRunDuration; } }

	private int totalRacesStarted;
	public int TotalRacesStarted { get { return this.totalRacesStarted; } }

	private int totalRacesEnded;
	public int TotalRacesEnded { get { return this.totalRacesEnded; } }

	private int totalInAppPurchases;
	public int TotalInAppPurchases { get { return this.totalInAppPurchases; } }

	private int totalAdsViewed;
	public int TotalAdsViewed { get { return this.totalAdsViewed; } }


	//
	// Public Methods
	//
	public void Initialize( StatsManager givenStatsManager )
	{
		this.scoreMultiplier = givenStatsManager.scoreMultiplier;
		this.localHighscore = givenStatsManager.localHighscore;
		this.totalDistanceCovered = givenStatsManager.totalDistanceCovered;
		this.totalAppLaunches = givenStatsManager.totalAppLaunches;
		this.totalEndlessRunsStarted = givenStatsManager.totalEndlessRunsStarted;
		this.totalEndlessRunsEnded = givenStatsManager.totalEndlessRunsEnded;
		this.averageEndlessRunDuration = givenStatsManager.averageEndlessRunDuration;
		this.totalRacesStarted = givenStatsManager.totalRacesStarted;
		this.totalRacesEnded = givenStatsManager.totalRacesEnded;
		this.totalInAppPurchases = givenStatsManager.totalInAppPurchases;
		this.totalAdsViewed = givenStatsManager.totalAdsViewed;
	}

	public void IncrementScoreMultiplier()
	{
		this.scoreMultiplier++;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add( "multiplier_value", this.scoreMultiplier );

#if UNITY_DEBUG
		string resultString = string.Empty + CustomAnalyticsEvent.score_multiplier_increased.ToString();
		foreach( KeyValuePair<string, object> eachParameter in parameters )
		{
			resultString += ", " + eachParameter.Key + ": " + eachParameter.Value;
		}
		Debug.Log( "Analytics Event: " + resultString );
#endif

		AnalyticsManager.instance.LogCustomEvent( CustomAnalyticsEvent.score_multiplier_increased.ToString(), parameters );

		SaveCurrentStateToDisk();
	}

	public void SetNewHighscore( int newHighscore )
	{
		if( newHighscore > this.localHighscore )
		{
			this.localHighscore = newHighscore;
			SaveCurrentStateToDisk();
		}
	}

	public void AddToDistanceCovered( int givenDeltaDistance )
	{
		totalDistanceCovered += Mathf.Max( givenDeltaDistance, 0 );

		SaveCurrentStateToDisk();
	}

	public void IncrementAppLaunchCount()
	{
		this.totalAppLaunches++;
		SaveCurrentStateToDisk();

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add( "launch_count", this.totalAppLaunches );

#if UNITY_DEBUG
		string resultString = string.Empty + CustomAnalyticsEvent.app_launch.ToString();
		foreach( KeyValuePair<string, object> eachParameter in parameters )
		{
			resultString += ", " + eachParameter.Key + ": " + eachParameter.Value;
		}
		Debug.Log( "Analytics Event: " + resultString );
#endif

		AnalyticsManager.instance.LogCustomEvent( CustomAnalyticsEvent.app_launch.ToString(), parameters );
	}

	public void IncrementEndlessRunsStartedCount()
	{
		this.totalEndlessRunsStarted++;
		SaveCurrentStateToDisk();
	}

	public void RecordEndlessRunsEnded( float runDuration )
	{
		averageEndlessRunDuration = ( ( totalEndlessRunsEnded * averageEndlessRunDuration ) + runDuration)/( totalEndlessRunsEnded + 1 );
		this.totalEndlessRunsEnded++;
		SaveCurrentStateToDisk();
	}

	public void IncrementRacesStartedCount()
	{
		this.totalRacesStarted++;
		SaveCurrentStateToDisk();
	}

	public void IncrementRacesEndedCount()
	{
		this.totalRacesEnded++;
		SaveCurrentStateToDisk();
	}

	public void IncrementTotalInAppPurchasesCompleted()
	{
		this.totalInAppPurchases++;
		SaveCurrentStateToDisk();
	}

	public void IncrementTotalAdViewsCompleted()
	{
		this.totalAdsViewed++;
		SaveCurrentStateToDisk();
	}

	public void SaveCurrentStateToDisk()
	{
		GameStateManager.CurrentState.Stats = this;
		GameStateManager.SaveCurrentState();
	}

	//
	// Static Methods
	//
	public static StatsManager GetDefaultValueObject()
	{
		return new StatsManager
		{
			scoreMultiplier = 1,
			localHighscore = 0,
			totalDistanceCovered = 0,
			totalAppLaunches = 0,
			totalEndlessRunsStarted = 0,
			totalEndlessRunsEnded = 0,
			averageEndlessRunDuration = 0f,
			totalRacesEnded = 0,
			totalRacesStarted = 0,
			totalInAppPurchases = 0,
			totalAdsViewed = 0
		};
	}


}
