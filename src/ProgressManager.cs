/*
 * Static holder for the mission, race and stats managers, built from the current saved game state,
 * plus the distance left before the next sports car. Initialize must run after GameStateManager is
 * ready, and before anything reads these managers.
 */
using UnityEngine;
using P31Extensions;

public static class ProgressManager
{
    static MissionsManager missionsManager;
    static RacesManager racesManager;
	static StatsManager statsManager;

	static float distanceRemainingForNextSportsCar;
	/// <summary>
	/// Not restored from saved state, unlike the remaining distance, so it is always 500 after
	/// startup.
	/// </summary>
	static float totalDistanceToNextSportsCar = 500f;
    
    /// Accessors

    public static MissionsManager MissionsManager { get{ return missionsManager; } }
    public static RacesManager RacesManager { get{ return racesManager; } }

    public static StatsManager Stats { get { return statsManager; } set { statsManager = value; } }

	public static float DistanceRemainingForNextSportsCar { get{ return distanceRemainingForNextSportsCar; } set { distanceRemainingForNextSportsCar = value; } }
	public static float TotalDistanceToNextSportsCar { get{ return totalDistanceToNextSportsCar; } }

    public static void Initialize()
    {
		GameState state = GameStateManager.CurrentState;

        missionsManager = new MissionsManager();
		// The saved manager is passed in, and a fresh manager copies its mission list and rebuilds
		// the active slots.
		missionsManager.Initialize(state.MissionsManager);

		racesManager = new RacesManager();
		racesManager.Initialize(state.RacesManager);

		Stats = new StatsManager();
		Stats.Initialize(state.Stats);

		distanceRemainingForNextSportsCar = state.DistanceRemainingForNextSportsCar;
    }

    /// METHODS
	
	public static void UpdateRemainingDistanceToNextSportsCar(float givenRemainingDistance)
	{
		// Updates both the static field and the shared state, then saves immediately, so every
		// call causes a disk write.
		distanceRemainingForNextSportsCar = givenRemainingDistance;
		GameStateManager.CurrentState.DistanceRemainingForNextSportsCar = distanceRemainingForNextSportsCar;

		GameStateManager.SaveCurrentState();
	}
}
