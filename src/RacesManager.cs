using System.Collections.Generic;
using UnityEngine;

// The Purpose  of Races Manager is to spawn events and keep a track of 
// which races are unlocked at given time.
// So just a list of RaceEvent objects
[System.Serializable]
public class RacesManager 
{

	// Fields / Properties
	//
	private List<RaceEventItem> allEvents;
	public List<RaceEventItem> AllEvents { get { return this.allEvents; } }
	public List<RaceEventItem> EventsList { get { return this.allEvents; } }
	public List<RaceEventItem> ActiveEvents { get { return this.allEvents.FindAll( e => e.IsUnlocked ); } }


	// constructors;
	public RacesManager() { }

	public void Initialize( RacesManager givenManager )
	{
		Initialize( givenManager.allEvents );
	}

	private void Initialize( List<RaceEventItem> givenEventsList )
	{
		allEvents = givenEventsList;

		// override data with static variables; races the saved list lacks start fresh
		List<RaceData> eventsData = GameItemsCatalogue.RaceEventsData;
		for ( int i = 0; i < eventsData.Count; i++ )
		{
			if ( i >= allEvents.Count )
			{
				allEvents.Add( new RaceEventItem() );
				allEvents[i].Initialize( eventsData[i] );
				allEvents[i].ResetCarIDToUse();
			}
			allEvents[i].SetProperties( eventsData[i] );
		}
	}

	//
	// Public Methods
	//
	public void UpdateEventStatuses()
	{
		Debug.Log("DEBUG: <color=white>Updating Race Events....</color>");
		for ( int i = 0; i < allEvents.Count; i++ )
		{
			allEvents[i].UpdateStatusForTime( System.DateTime.Now );
		}
	}

	public void HandleRaceStarted( RaceEventItem givenEvent )
	{
		Debug.Log(GameController.instance.tutorialManager.GetTutorialStage());
		
		givenEvent.HandleRaceStart();

		ProgressManager.Stats.IncrementRacesStartedCount();

#if UNITY_DEBUG
		string resultString = string.Empty + CustomAnalyticsEvent.race_started.ToString();
		resultString += ", car_id: " + givenEvent.RequiredCarIDToUse.ToString();
		resultString += ", event_name: " + givenEvent.Name;
		resultString += ", cost_amount: " + givenEvent.EntryFee.Amount;
		resultString += ", cost_currency: " + givenEvent.EntryFee.Currency.ToString();
		resultString += ", total_races_started: " + ProgressManager.Stats.TotalRacesStarted;
		Debug.Log( "Analytics Event: " + resultString );
#endif

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add( "car_id", givenEvent.RequiredCarIDToUse.ToString() );
		parameters.Add( "event_name", givenEvent.Name );
		parameters.Add( "cost_amount", givenEvent.EntryFee.Amount );
		parameters.Add( "cost_currency", givenEvent.EntryFee.Currency.ToString() );
		parameters.Add( "total_races_started", ProgressManager.Stats.TotalRacesStarted );

		AnalyticsManager.instance.LogCustomEvent( CustomAnalyticsEvent.race_started.ToString(), parameters );

		SaveCurrentStateToDisk();
	}
	
	
 	public void HandleRaceEnded( RaceEventItem givenEvent, int racePosition )
	{
		givenEvent.HandleRaceEnd();
		
		ProgressManager.Stats.IncrementRacesEndedCount();

#if UNITY_DEBUG
		string resultString = string.Empty + CustomAnalyticsEvent.race_ended.ToString();
		resultString += ", car_id: " + givenEvent.RequiredCarIDToUse.ToString();
		resultString += ", event_name: " + givenEvent.Name;
		resultString += ", position: " + racePosition;
		resultString += ", total_races_ended: " + ProgressManager.Stats.TotalRacesEnded;
		Debug.Log( "Analytics Event: " + resultString );
#endif

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add( "car_id", givenEvent.RequiredCarIDToUse.ToString() );
		parameters.Add( "event_name", givenEvent.Name );
		parameters.Add( "position", racePosition );
		parameters.Add( "total_races_ended", ProgressManager.Stats.TotalRacesEnded );

		AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.race_ended.ToString(), parameters);

		SaveCurrentStateToDisk();

		if (racePosition == 1)
		{
			InventoryManager.SportsCars.HandleRaceWon(givenEvent.RequiredCarIDToUse);
		}
	}

	public void ExpediteRaceCooldown( RaceEventItem givenEvent )
	{
		givenEvent.ExpediteCooldownDuration();
	}

	public void SaveCurrentStateToDisk()
	{
		GameStateManager.CurrentState.RacesManager = this;
		GameStateManager.SaveCurrentState();
	}

	//
	// Static Methods
	//
	public static RacesManager GetDefaultValueObject()
	{
		RacesManager racesManager = new RacesManager();
		List<RaceData> eventsData = GameItemsCatalogue.RaceEventsData;
		List<RaceEventItem> events = new List<RaceEventItem>();

		for ( int i = 0; i < eventsData.Count; i++ )
		{
			RaceEventItem raceEvent = new RaceEventItem();
			raceEvent.Initialize( eventsData[i] );
			events.Add( raceEvent );
		}
		racesManager.Initialize( events );
		
		Debug.Log("DEBUG: RaceManager default value object constructed. Races: " + racesManager.allEvents.Count);
		return racesManager;
	}




}
