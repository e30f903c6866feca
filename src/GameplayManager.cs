using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Master class that controls the game.
/// Holds references to most of the manager scripts and game objects in the game, like the player, chasers, and vehicles.
/// Controls pattern generation, score, combos and other game sequences
/// </summary>
public class GameplayManager : MonoBehaviour
{
	/// <summary>
	/// Reference to itself for instance calls
	/// </summary>
	public static GameplayManager instance;
	/// <summary>
	/// Reference to the pool manager
	/// </summary>
	public static PoolManager poolManager;
	/// <summary>
	/// Reference to the player
	/// </summary>
	public static Character character;
	/// <summary>
	/// Reference to the vehicle manager
	/// </summary>
	public static VehicleManager vehicleManager;
	/// <summary>
	/// Reference to the input controller
	/// </summary>
	public static InputController inputController;
	/// <summary>
	/// Reference to the player position - can be depreciated
	/// </summary>
	public static Transform playerTransform;
	/// <summary>
	/// Reference to the randomizer script
	/// </summary>
	public static Randomizer randomizer;
	/// <summary>
	/// Reference to the cop chase script
	/// </summary>
	public static CopChase copChase;
	/// <summary>
	/// Reference to the racing mode script
	/// </summary>
	public static RacingModeManager racingModeManager;
	/// <summary>
	/// Reference to the post effects script
	/// </summary>
	public static PostEffects postEffects;
	/// <summary>
	/// Reference to the ingame menu controller script
	/// </summary>
	public static IngameMenuController ingameMenuController;
	/// <summary>
	/// Reference to the ingame tracker script
	/// </summary>
	public static IngameTracker ingameTracker;
	/// <summary>
	/// Reference to the main camera in the gameplay scene
	/// </summary>
	public static Camera mainCamera;
	/// <summary>
	/// Reference to the patch generator script, that spawns ground and scenery
	/// </summary>
	public static PatchGenerator patchGenerator;
	/// <summary>
	/// Reference to the tutorial script in the game
	/// </summary>
	public static InGameTutorial inGameTutorial;

	/// <summary>
	/// returns the animation curve bouncy growth values for use in menues
	/// </summary>
	/// <returns></returns>
	public AnimationCurve GetElasticIn()
	{
		return elasticIn;
	}

	/// <summary>
	/// returns the animation curve bouncy shrink values for use in menus
	/// </summary>
	/// <returns></returns>
	public AnimationCurve GetElasticOut()
	{
		return elasticOut;
	}

	/// <summary>
	/// Number of lanes to be instantiated in a threshold distance ahead of the player, usually going backwards once passed.
	/// </summary>
	[SerializeField] private int numLanes = 4;
	/// <summary>
	/// Width of each horizontal lane in the game. The spawned vehicles spawn in fixed lanes according to this value.
	/// Lanes are numbered from left to right on the screen.
	/// </summary>
	[SerializeField] private float laneWidth = 7.3f;
	/// <summary>
	/// Current position of the player in 3D space. This is updated every frame for use in other classes.
	/// </summary>
	private Vector3 currentPlayerPosition;
	/// <summary>
	/// has the player died?
	/// set true when hp is 0
	/// set to false after revive
	/// </summary>
	[HideInInspector]
	public bool dead;
	/// <summary>
	/// is the player almost dead - used for bailing out of an ending sequence
	/// this state is only entered right before cancellation so would ideally not have a follow up state
	/// </summary>
	[HideInInspector]
	public bool almostDead;
	/// <summary>
	/// Is the game paused
	/// </summary>
	[HideInInspector]
	public bool gamePaused = false;

	/// <summary>
	/// Multiplier for score.
	/// Depends on characters, user upgrades and other factors.
	/// </summary>
	private int multiplier = 1;

	/// <summary>
	/// total currency won can be boiled down to this
	/// difficulty goes up with time
	/// </summary>
	private float difficulty = 0;

	/// <summary>
	/// number of cash collected, updated on each cash collection, used to set cumulative currency at the end of run
	/// </summary>
	private int numCashCollected = 0;

	/// <summary>
	/// heat meter increment, one value for normal state and one for capture mode
	/// </summary>
	[SerializeField] private float heatMeterIncrementNormal = 0.5f;
	[SerializeField] private float heatMeterIncrementCaptureMode = 0.5f;
	[SerializeField] private float heatMeterIncrementAngry = 0.4f;

	/// <summary>
	/// value for heat meter in HUD. Fills up on near misses, then starts cop chase.
	/// </summary>
	private float heatMeterValue = 0;

	/// <summary>
	/// policebar increment - value for police bar. Fills up on hit, cop chase busted if it fills up.
	/// </summary>
	[SerializeField] private float policeBarValue = 0.9f;

	/// <summary>
	/// state for cop chase.
	/// </summary>
	private CopChaseState copChaseState = CopChaseState.NotStarted;

	/// <summary>
	/// keeps a track of the distance covered in a run
	/// </summary>
	private float previousDistance;
	private float floatDistanceTravelled;
	private int distanceTravelled;
	private int currentScore;
	private float floatCurrentScore;
	[SerializeField] private Transform distanceMarker;

	/// <summary>
	/// bool controls if the sports car (currrent in game nemesis) has spawned in the level
	/// </summary>
	private bool sportsCarSpawned;
	/// <summary>
	/// keeps a track of the distance that must be covered before sports car is spawned
	/// </summary>
	[SerializeField] private float sportsCarSpawnDistance = 500;
	/// <summary>
	/// bool indicates if a prossible sports car spawn lane is free or not
	/// </summary>
	private bool isSportsCarLaneClear;
	/// <summary>
	/// bool is set true when player has been busted by the sports car
	/// </summary>
	private bool sportsCarCaptured = false;
	/// <summary>
	/// bool to check if player is in center lane, updated by character script
	/// used to align lanes next to the center lane consistantly, and make sure sports car is not spawned in center lane
	/// </summary>
	private bool isCenterLaneClear = false;
	/// <summary>
	/// bool to check if user is in racing mode
	/// </summary>
	[SerializeField] private bool racingMode = false;
	private bool raceFinished = false;
	/// <summary>
	/// total length of a race, overwritten by the selected race event
	/// </summary>
	[SerializeField] private float raceDistance = 500f;

	/// <summary>
	/// Flats keeps a track of the aggregate distance left to capture the nemesis car, bankrolled across multiple sessions until capture
	/// </summary>
	private float aggregateDistanceLeft;
	/// <summary>
	/// the total distance to capture the current nemesis car - used to calculate progress
	/// </summary>
	[SerializeField] private float totalAggregateDistance = 200;
	/// <summary>
	/// Int keeps a track of the current index of the sports car, to be captured
	/// </summary>
	[SerializeField] private int sportsCarCaptureIndex = 0;
	/// <summary>
	/// store the  AggregateDistanceLeft value when run is started
	/// </summary>
	private float startingAggregateDistanceLeft;
	/// <summary>
	/// Float keeps a track of the distance left to capture sports car in the current run, resets after capture of the current nemesis car
	/// </summary>
	private float singleRunTotalDistance = 200;
	private float singleRunDistanceLeft = 200;
	/// <summary>
	/// store the SingleRunTotalDistance when the capture mode mission is started
	/// </summary>
	private float singleRunStartingPlayerPos;
	/// <summary>
	/// switch controls if capture mode (chasing sports car) is available 
	/// </summary>
	[SerializeField] private bool isNextSportsCarAvailableToCapture = true;
	private bool isNextSportsCarAvailableToCaptureInGame = false; //controls the in-game distance to capture nemesis till the single SR run is finished and set back to false
	/// <summary>
	/// bool is true if game is started  from main menu - used to control offline playtesting in editor
	/// </summary>
	[HideInInspector]
	public bool startedFromMenu = false;

	/// <summary>
	/// bool is true if headstart mode is on - used for starting a run from behind
	/// </summary>
	private bool headstartMode = false;
	/// <summary>
	/// Reference to the headstart distance, in meters
	/// </summary>
	[SerializeField] private float headstartDistance = 1000f; 
	/// <summary>
	/// stores the status of the mystery box collection. Descrete values, and positive or negative to show collected or not
	/// </summary>
	private int mysteryBoxStatus = 0;
	/// <summary>
	/// Index of the mission in ingameMissions which is to be animated
	/// </summary>
	private int completePopupMissionIndex = 0;
	/// <summary>
	/// check if the mission was skipped using premium currency.
	/// </summary>
	private bool missionSkipped = false;


	/// <summary>
	/// Number of tyres on the player when he's on a new car. varies as he goes on the vehicle or off the vehicle, but gets reset when he jumps on a new vehicle
	/// </summary>
	private int tyresCount = 2;
	/// <summary>
	/// Number of jumps player performed, updated after every successful landing
	/// </summary>
	private int jumpsCount = -1;
	/// <summary>
	/// Boolean controls death call so that multiple death calls are avoided in one session
	/// </summary>
	private bool deathCalled = false;
	/// <summary>
	/// Cash value collected on picking up a cash bag in game
	/// </summary>
	[SerializeField] private int cashBagCollectedValue = 50;
	/// <summary>
	/// Cash value collected on picking up a single cash piece in game
	/// </summary>
	[SerializeField] private int singleCashCollectedValue = 5;
	/// <summary>
	/// bool is set to true when tutorial mode is active
	/// </summary>
	[SerializeField] private bool tutorialMode = true;

	/// <summary>
	/// variable controls initial sequence with forced jump toggled for tutorial sequence
	/// </summary>
	private bool tutorialJumpCarSpawned = true;
	/// <summary>
	/// gameObject of tutorial group, that is destroyed when tutorial mode is finished
	/// </summary>
	[SerializeField] private GameObject tutGroup;

	/// <summary>
	/// distance marker that sets it absolute value in the HUD, varies inversely with player position
	/// </summary>
	private float currentDistanceMarkerSet = 500f;
	/// <summary>
	/// stores the raceTier value for the currently accessed race from the ingameMissions list
	/// </summary>
	private RaceEventItem currentRaceEventItem;
	/// <summary>
	/// value that controls speed of objects movement - varies in each game state to keep the game faster or slower,
	/// also used to calculate time by time travel meter
	/// </summary>
	private float gameSpeed = 1f;
	/// <summary>
	/// value that stores the tier of the selected race
	/// </summary>
	private int raceTier = 0;
	/// <summary>
	/// Value that stores the location of the race
	/// </summary>
	private RaceLocation raceLocation;
	private Cost raceReward;
	/// <summary>
	/// Bool to prevent multiple instances of continues in the death sequence
	/// </summary>
	private int numContinueDone = 0;
	private CopChaseState savedCopChaseState = CopChaseState.NotStarted;
	private float savedPoliceBarValue = 0.5f;
	private bool justRevived = false;
	/// <summary>
	/// Distance after which pattern switch is enforced
	/// </summary>
	private float currentPatternDistance = 0f;
	/// <summary>
	/// Number of vehicles mode build up distance at the start of run
	/// </summary>
	[SerializeField] private float vehiclesModeDistance = 1000f;
	/// <summary>
	/// Number of vehicles mode build up distance in cop chase
	/// </summary>
	[SerializeField] private float obstaclesModeDistance = 1500f;
	/// <summary>
	/// Number of vehicles mode wait distance between consecutive obstacles modes
	/// </summary>
	[SerializeField] private float patternWaitDistance = 200f;
	/// <summary>
	/// Number of vehicles mode wait distance between consecutive obstacles modes in cop chase state - for special circumstances only
	/// </summary>
	[SerializeField] private float normalCopChaseDistance = 1000f;
	/// <summary>
	/// int that stores the pattern mdoe of the game, can be for vehicles or obstacles state, and for transitions from one state to the other
	/// </summary>
	private int currentMode = 1;

	/// <summary>
	/// the current health if the player out of 100 (converted to ratio)
	/// </summary>
	private float playerHealth = 1;

	/// <summary>
	/// Bool to control if cop chase starts automatically after obstacles are done, during vehicle jump
	/// </summary>
	private bool copChaseAfterObstacles = true;
	/// <summary>
	/// Number of nitros to collect to start capture mode
	/// can be variable for difficulty mode
	/// </summary>
	private int numNitroCollectedRequired = 4;

	/// <summary>
	/// controls the time in which the player will be busted if he doesn't collect/catch anything
	/// </summary>
	[SerializeField] private float policeBarMaxWaitTime = 5f;
	private float policeBarWaitTime = 5f;

	/// <summary>
	/// string to save the reason for player's death on one singular instance, to avoid repeating the death script multiple times for no reason
	/// </summary>
	private string deathReason = "missed-jump";

	/// <summary>
	/// length of the current session in seconds, while the player is alive
	/// </summary>
	private float currentSessionLength;

	private bool continueFirstTime = true;

  private bool panelAnimating = true;
  private bool specialLerpForTimeScale = false;
  private int obstaclesPatternNumber = 0;
  private bool carCelebrations = false;
  private float hitWaitTime = 0;
  private bool mysteryBoxScreenShowing = false;
  private bool missionsScreenShowing = false;
  private bool pauseEnabled = false;

  [SerializeField]
  private AnimationCurve elasticIn;

  [SerializeField]
  private AnimationCurve elasticOut;

  [SerializeField]
  private Transform celebrationSpawner;

  public float GetPlayerHealth()
	{
		return playerHealth;
	}

	public bool GetJustRevived()
	{
		return justRevived;
	}

	public void SetDeathReason(string value)
	{
		deathReason = value;
	}

	public string GetDeathReason()
	{
		return deathReason;
	}

	public bool GetSportsCarSpawned()
	{
		return sportsCarSpawned;
	}

	public int GetTyresCount()
	{
		return tyresCount;
	}

	public bool GetIsSportsCarLaneClear()
	{
		return isSportsCarLaneClear;
	}

	public bool GetIsCenterLaneClear()
	{
		return isCenterLaneClear;
	}

	public void SportsCarSpawned()
	{
		sportsCarSpawned = true;
	}

	public float GetRaceDistance() {
		return raceDistance;
	}

	public bool GetRaceFinished()
	{
		return raceFinished;
	}

	public void SportsCarDestroyed()
	{
		sportsCarSpawned = true;
		isSportsCarLaneClear = true;
	}


	public void ShakeCamera(float duration = 0.2f, float intensity = 0.25f)
	{
		mainCamera.GetComponent<CameraShake>().ShakeCamera(duration, intensity);
	}

	void Start()
	{
		instance = this;
		Time.timeScale = 1;
		Localization.Init();
		sportsCarCaptured = false;
		policeBarWaitTime = policeBarMaxWaitTime;

		if (GameController.instance)
		{
			startedFromMenu = true;
		}

		if (startedFromMenu)
		{
			racingMode = GameController.instance.GetRaceMode();
		}
		else if (!racingMode)
		{
			isNextSportsCarAvailableToCaptureInGame = true;
		}

		if (!racingMode)
		{
			GetSportsCarValues();
		}
		copChaseState = CopChaseState.NotStarted;
		currentPlayerPosition = Vector3.zero;
		poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
		character = GameObject.Find("Player").GetComponent<Character>();
		vehicleManager = GameObject.Find("VehicleManager").GetComponent<VehicleManager>();
		inputController = GameObject.Find("InputController").GetComponent<InputController>();
		playerTransform = GameObject.Find("Player").transform;
		randomizer = GameObject.Find("Randomizer").GetComponent<Randomizer>();
		copChase = GameObject.Find("CopChase").GetComponent<CopChase>();
		racingModeManager = GameObject.Find("RacingMode").GetComponent<RacingModeManager>();
		postEffects = GameObject.Find("PostEffects").GetComponent<PostEffects>();
		ingameMenuController = GameObject.Find("Canvas").GetComponent<IngameMenuController>();
		ingameTracker = GameObject.Find("IngameTracker").GetComponent<IngameTracker>();
		mainCamera = GameObject.Find("CameraGroup/Main Camera").GetComponent<Camera>();
		patchGenerator = GameObject.Find("PatchesGroup").GetComponent<PatchGenerator>();

		if (startedFromMenu)
		{
			multiplier = ProgressManager.Stats.ScoreMultiplier;
		}
		ingameMenuController.Init();


		if (startedFromMenu)
		{
			ingameTracker.RunStarted(racingMode);
		}

		if (racingMode)
		{
			if (startedFromMenu)
			{
				currentRaceEventItem = GameController.instance.GetCurrentRace();
			}
			else
			{
				DateTime currentDate = new DateTime(2018, 10, 23, 23, 0, 0, DateTimeKind.Local);
				RaceData data = new RaceData();
				data.uid = 0;
				data.name = "A Race";
				data.requiredCarID = 0;
				data.cooldownPeriod = TimeSpan.FromHours(4);
				data.attemptsAllowed = 1000;
				data.cost = new Cost(1, CurrencyType.Standard);
				data.rewards = new List<Cost> { new Cost(4, CurrencyType.Premium), new Cost(2, CurrencyType.Premium) };
				data.difficulty = 1;
				data.distance = (int)raceDistance;
				data.location = RaceLocation.City;
				data.opponentsNames = new List<string> { "RivalOne", "RivalTwo" };
				data.validMonths = new List<int>();
				data.validDaysOfWeek = new List<int>();
				data.validHours = new List<int>();
				data.scheduleType = RaceScheduleType.Cooldown;

				currentRaceEventItem = new RaceEventItem();
				currentRaceEventItem.Initialize(data);
			}

			tutorialMode = false;
			isNextSportsCarAvailableToCapture = false;
			sportsCarCaptureIndex = currentRaceEventItem.RequiredCarIDToUse;
			raceTier = currentRaceEventItem.Difficulty;
			raceDistance = currentRaceEventItem.Distance;
			raceLocation = currentRaceEventItem.Location;
			isCenterLaneClear = true;
			patchGenerator.Init(raceLocation, false);
			// A very large obstacles distance keeps a race in the obstacles mode set below.
			obstaclesModeDistance = 100000;
		}
		else
		{
			tutorialMode = GetTutorialModeFromPrefs();


			if (tutorialMode)
			{
				inGameTutorial = tutGroup.GetComponent<InGameTutorial>();
			}

			ingameMenuController.SetCopChaseMode(false);

			// Outside the editor test path the headstart count comes from the inventory; the run
			// waits paused on the headstart menu.
			if (GetHeadstartCount() > 0 && !tutorialMode)
			{
				isCenterLaneClear = false;
				gamePaused = true;
				ingameMenuController.SetHeadstartMenu(true);
			}
			else
			{
				// The center lane flag is set after half a second, when the run starts without a
				// headstart menu.
				StartCoroutine("SetCenterLaneAfterSomeTime", !tutorialMode);
				ingameMenuController.ResumeFromAnyMenu();
			}

			patchGenerator.Init(RaceLocation.City, true);
		}
		SetDistanceMarker(-2000);
		if (!tutorialMode)
		{
			Destroy(tutGroup);
		}

		if (isNextSportsCarAvailableToCapture)
		{
			startingAggregateDistanceLeft = aggregateDistanceLeft;
			if (aggregateDistanceLeft == totalAggregateDistance && !tutorialMode)
			{
				ingameMenuController.ShowAggregateMessagePopupDelayed();
			}
		}
		if (isNextSportsCarAvailableToCaptureInGame)
		{
			sportsCarSpawnDistance = singleRunTotalDistance;
			ingameMenuController.SetDistanceBar(true);
			ingameMenuController.DistanceBarInit(sportsCarCaptureIndex);
			ingameMenuController.SetDistanceBarValue(GetInGameDistanceLeftRatio());
		}
		else
		{
			// A spawn distance of 100000 in effect keeps the sports car from spawning when no
			// capture is available.
			sportsCarSpawnDistance = 100000;
			isSportsCarLaneClear = true;
			sportsCarSpawned = true;
			vehicleManager.NoSportsCarForCapture();
			ingameMenuController.SetDistanceBar(false);
		}
		SetPlayerPosition();

		if (tutorialMode)
		{
			tutorialJumpCarSpawned = false;
			policeBarValue = 0.01f;
		}

		if (racingMode)
		{
			SetPatternMode(3);
		}
		else
		{
			SetPatternMode(1);
		}

		// Required nitro grows by two per car index. For example, index 0 needs 4 and index 3
		// needs 10.
		numNitroCollectedRequired = 4+(sportsCarCaptureIndex*2);
		ingameMenuController.SetNumNitroCollectedRequired(numNitroCollectedRequired);
		StartCoroutine("WaitBeforePausingApplication");
	}

	public void PauseGame()
	{
		Time.timeScale = 1;

		gamePaused = true;
		inputController.GamePaused();
	}

	IEnumerator SetCenterLaneAfterSomeTime(bool value)
	{
		yield return new WaitForSeconds(0.5f);
		isCenterLaneClear = value;
	}

	/// <summary>
	/// Sets the slow-lerp flag before starting the coroutine, because ChangeTimeScale reads the
	/// flag once at its start.
	/// </summary>
	public void LerpTimeScaleToOne(float timeScaleValue)
	{
		specialLerpForTimeScale = true;
		Time.timeScale = timeScaleValue;
		StopCoroutine("ChangeTimeScale");
		StartCoroutine("ChangeTimeScale", 1f);
	}

	/// <summary>
	/// Getter function for gameSpeed value
	/// </summary>
	/// <returns></returns>
	public float GetGameSpeed()
	{
		return gameSpeed;
	}

	private void SetDistanceMarker(int distanceToSet)
	{
		distanceMarker.GetComponent<RectTransform>().anchoredPosition3D = (new Vector3(0, (0.1f), distanceToSet));
		distanceMarker.GetComponent<TextMeshPro>().text = "----------------" + distanceToSet + "m" + "----------------";
	}

	void OnEnable()
	{
		Debug.Log("DEUBG: Subscribing to Mission Completion Event....");
		Mission.MissionCompletedEvent += HandleMissionCompletion;
	}

	void OnDisable()
	{
		Debug.Log("DEUBG: Subscription removed, for the Mission Completion Event.");
		Mission.MissionCompletedEvent -= HandleMissionCompletion;
	}

	public bool GetTutorialJumpCarSpawned()
	{
		return tutorialJumpCarSpawned;
	}

	public void TutorialJumpCarSpawned()
	{
		tutorialJumpCarSpawned = true;
	}

	/// <summary>
	/// Used both by native and editor to start from menu tutorial or arbitrarily (enabling tutorial mode in editor)
	/// for native - uses the tutorial stage to control tutorial
	/// for editor - uses on/off switch that can be controlled from game object inspector
	/// </summary>
	public bool GetTutorialModeFromPrefs()
	{
		if (startedFromMenu)
		{
			return GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.ShowInGameTutorial;
		}
		else
		{
			return tutorialMode;
		}
	}

	/// <summary>
	/// Getter to use headstart count in inventory for headstart pattern order control
	/// </summary>
	public int GetHeadstartCount()
	{
		if (startedFromMenu)
		{
			return InventoryManager.Consumables.Headstarts;
		}
		else
		{
			return 10;
		}
	}

	/// <summary>
	/// Returns the class bool value for use in other controllers
	/// </summary>
	/// <returns></returns>
	public bool GetTutorialMode()
	{
		return tutorialMode;
	}

	/// <summary>
	/// Passes the call for updating headstart count to the inventory for storing in memory
	/// </summary>
	private void HeadstartUsed()
	{
		if (startedFromMenu)
		{
			InventoryManager.Consumables.HandleHeadstartConsumed();
		}

	}

	/// <summary>
	/// Returns the start from menu boolean value
	/// </summary>
	/// <returns></returns>
	public bool GetStartedFromMenu()
	{
		return startedFromMenu;
	}

	/// <summary>
	/// Returns this boolean value so that other scripts can access it
	/// </summary>
	/// <returns></returns>
	public bool GetIsNextSportsCarAvailableToCapture()
	{
		return isNextSportsCarAvailableToCapture;
	}

	/// <summary>
	/// Gets whether next sportsCar is available to capture or not.
	/// Gets the number of last lcker position unlocked, for calculating the next sports car capture index.
	/// Gets the distanceLeft to capture the next sports car.
	/// </summary>
	private void GetSportsCarValues()
	{
		if (startedFromMenu)
		{
			isNextSportsCarAvailableToCapture = InventoryManager.SportsCars.IsSportsCarAvailableForCapture();
			sportsCarCaptureIndex = InventoryManager.SportsCars.LastUnlockedSportsCarID + 1;
			if (sportsCarCaptureIndex < 12)
			{
				aggregateDistanceLeft = InventoryManager.SportsCars.GetCarForID(sportsCarCaptureIndex).remainingDistance;
				Debug.Log("sportsCarCaptureIndex : " + sportsCarCaptureIndex);
				totalAggregateDistance = InventoryManager.SportsCars.GetCarForID(sportsCarCaptureIndex).availabilityDistance;
				Debug.Log(totalAggregateDistance);
			}
			else
			{
				isNextSportsCarAvailableToCapture = false;
			}
		}

		if (isNextSportsCarAvailableToCapture && aggregateDistanceLeft <= 0 && startedFromMenu)
		{
			singleRunTotalDistance = GetSingleRunTotalDistance();
			singleRunDistanceLeft = singleRunTotalDistance;
			isNextSportsCarAvailableToCaptureInGame = true;
		}
	}

	/// <summary>
	/// get the value of distance left to catch the nemesis car for this single run
	/// </summary>
	/// <returns></returns>
	private float GetSingleRunTotalDistance()
	{
		// Single-run chase distance grows with the car index. For example, index 0 gives 250 and
		// index 2 gives 1250.
		return 250 + (sportsCarCaptureIndex * 500);
	}

	/// <summary>
	/// Gets the total distance set to capture the current nemesis car
	/// very useful for calculating progress ratio
	/// </summary>
	/// <returns></returns>
	public int GetTotalAggregateDistance()
	{
		return (int)totalAggregateDistance;
	}

	/// <summary>
	/// Sets the value of the nemesis car to capture and the index of the nemesis car, at the tiem of nemesis car capture
	/// </summary>
	private void SetSportsCarValues()
	{
		if (startedFromMenu)
		{
			if (isNextSportsCarAvailableToCapture)
			{
				InventoryManager.SportsCars.GetCarForID(sportsCarCaptureIndex).remainingDistance = (int)aggregateDistanceLeft;

				if (sportsCarCaptured)
				{
					InventoryManager.SportsCars.UnlockCar((sportsCarCaptureIndex));
					if (sportsCarCaptureIndex == 0)
					{
						GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.RepairCar);
					}
				}

				GameStateManager.CurrentState.SportsCars = InventoryManager.SportsCars;
				GameStateManager.SaveCurrentState();
			}
		}
	}

	/// <summary>
	/// Function to return the current bool indicating the state of player capturing the sports car
	/// </summary>
	/// <returns></returns>
	public bool GetSportsCarCaptured()
	{
		return sportsCarCaptured;
	}

	/// <summary>
	/// Getter function to return the current sports car capture index
	/// </summary>
	/// <returns></returns>
	public int GetSportsCarCaptureIndex()
	{
		return sportsCarCaptureIndex;
	}

	/// <summary>
	/// Function to return the distance at which the sports car is spawned
	/// </summary>
	public float GetAggregateDistanceLeft()
	{
		return sportsCarSpawnDistance;
	}

	/// <summary>
	/// function to get an index to be passed to the ai car script, offline mode for tutorial
	/// </summary>
	/// <returns></returns>
	public int GetAICarIndex()
	{
		if (startedFromMenu)
		{
			return UnityEngine.Random.Range(0, InventoryManager.SportsCars.CarsList.Count);
		}
		else
		{
			return UnityEngine.Random.Range(0, 12);
		}
	}


	/// <summary>
	/// every frame change the vairables according to the frame difference
	/// </summary>
	void Update()
	{
		if (gamePaused)
			return;

		if (!dead)
		{
			currentSessionLength += Time.deltaTime;
		}

		if (Input.GetKeyDown(KeyCode.C))
		{
			SetPatternMode(5);
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			ShowRacePosition();
		}
		// The distance marker is placed 400 ahead each time and moves 500 forward. In a race,
		// markers within 150 of the finish are skipped.
		if (GetPlayerPositionZ() > (currentDistanceMarkerSet - 400f))
		{
			if (!racingMode)
			{
				SetDistanceMarker((int)currentDistanceMarkerSet);
			}
			else if (Mathf.Abs(raceDistance - currentDistanceMarkerSet) > 150f)
			{
				SetDistanceMarker((int)currentDistanceMarkerSet);
			}
			currentDistanceMarkerSet += 500;
		}

		if (headstartMode && (GetPlayerPositionZ() > headstartDistance))
		{
			DisableHeadstartMode();
		}

		if (tutorialMode)
		{
			heatMeterValue = 0;
		}

		IncrementDifficulty();
		PatternSwitcher();


		if (!racingMode)
		{
			UpdateScoreByDistance();
		}

		if (isNextSportsCarAvailableToCaptureInGame)
		{
			// Distance left is measured from where the single-run chase began. For example, a
			// total of 750 started at z 1000 leaves 450 at z 1300.
			singleRunDistanceLeft = singleRunTotalDistance - GetPlayerPositionZ() + singleRunStartingPlayerPos;
			ingameMenuController.SetDistanceBarValue(GetInGameDistanceLeftRatio());
		}
		if (isNextSportsCarAvailableToCapture)
		{
			// The aggregate counts down from the value stored at run start by the player's
			// absolute z, so the whole run's distance counts toward it.
			aggregateDistanceLeft = startingAggregateDistanceLeft - GetPlayerPositionZ();
		}

		// When the aggregate reaches zero during a run, this switches to the single-run chase
		// once. The sports car is set to spawn singleRunTotalDistance ahead, and the game pauses
		// to show the popup.
		if (!racingMode && isNextSportsCarAvailableToCapture && aggregateDistanceLeft <= 0 && !isNextSportsCarAvailableToCaptureInGame)
		{
			isNextSportsCarAvailableToCaptureInGame = true;
			singleRunTotalDistance = GetSingleRunTotalDistance();
			sportsCarSpawnDistance = GetPlayerPositionZ() + singleRunTotalDistance;
			isSportsCarLaneClear = false;
			sportsCarSpawned = false;
			singleRunStartingPlayerPos = GetPlayerPositionZ();
			singleRunDistanceLeft = singleRunTotalDistance - GetPlayerPositionZ() + singleRunStartingPlayerPos;
			ingameMenuController.SetDistanceBar(true);
			ingameMenuController.DistanceBarInit(sportsCarCaptureIndex);
			ingameMenuController.SetDistanceBarValue(GetInGameDistanceLeftRatio());
			ingameMenuController.ShowSingleRunDistancePopup();
			vehicleManager.SetSportsCarSpawnDistance();
			Time.timeScale = 1f;
			gamePaused = true;
			inputController.GamePaused();
		}

		if (!racingMode)
		{
			policeBarWaitTime -= Time.deltaTime;
			// After policeBarMaxWaitTime seconds without a hit or a catch, the police bar drops to
			// its floor, unless it is already at 0.95 or above.
			if (policeBarWaitTime < 0 && policeBarValue < 0.95f)
			{
				policeBarValue = 0.01f;
			}
			if (policeBarValue >= 1.1f)
			{
				Busted();
			}
		}

		// With no chase running, the heat meter is set to 0.01 every frame, so the chase start
		// branch below cannot fire from here.
		if (copChaseState == CopChaseState.NotStarted)
		{
			heatMeterValue = 0.01f;

			if (heatMeterValue >= 1.1f)
			{
				if (!tutorialMode)
				{
					StartCopChase(false);
				}
			}
			else
			{
				heatMeterValue += Time.deltaTime * 0f;
				heatMeterValue = UnityEngine.Mathf.Clamp(heatMeterValue, 0, 1);
				ingameMenuController.SetHeatMeterValue(heatMeterValue);
			}
		}
		else if (copChaseState == CopChaseState.NormalChase)
		{
			if (policeBarValue >= 1.1f)
			{
				Busted();
			}
			else if (policeBarValue > 0)
			{
				ingameMenuController.SetPoliceBarValue(policeBarValue);
			}
		}
		else if (copChaseState == CopChaseState.SportsChase)
		{
			ingameMenuController.UpdateNitroBar();
			// Capture fires once the collected nitro count reaches the required count;
			// nitroActivated is set at the start of the coroutine so later frames do not start it
			// again.
			if (currentNitroCollected >= numNitroCollectedRequired && !nitroActivated)
			{
				StartCoroutine("CarCapturedCelebration");
			}
		}
		else if (copChaseState == CopChaseState.RacingCop)
		{
			ingameMenuController.SetRacingHUD(1, currentPlayerPosition.z / raceDistance);
			if (currentPlayerPosition.z > raceDistance)
			{
				RaceFinished();
			}
		}

		if (startedFromMenu)
		{
			if (!racingMode)
			{
				ingameTracker.SetCurrentScore(currentScore);
				ingameTracker.SetCurrentDistance(distanceTravelled);
			}
		}

		if (!racingMode)
		{
			// Outside races the game speed rises by 0.005 per second from 1 to 1.6, reaching the
			// cap after 120 seconds.
			gameSpeed += Time.deltaTime * 0.005f;
			gameSpeed = Mathf.Clamp(gameSpeed, 1, 1.6f);
		}
		hitWaitTime -= Time.unscaledDeltaTime;
	}

	public void LateUpdate()
	{
		if (copChase.GetFollowingCopScript())
		{
			copChase.GetFollowingCopScript().SetDistance(policeBarValue);
		}
	}

	public bool IsCurrentPatternNearEnd()
	{
		if (currentPlayerPosition.z > (currentPatternDistance - 150f))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	#region Pattern_Switcher

	/// <summary>
	/// checks every frame for the player position, and switches patterns every distance threshold
	/// </summary>
	void PatternSwitcher()
	{
		if (currentMode == 1)
		{
			if (copChaseState != CopChaseState.SportsChase)
			{
				if (currentPlayerPosition.z > (currentPatternDistance - 250f))
				{
					vehicleManager.AreObstaclesComing(true);
				}

				// Five metres before the pattern end, the special spawn is triggered and mode 100
				// waits for the actual end before obstacles start.
				if (currentPlayerPosition.z > (currentPatternDistance - 5f))
				{
					UnityEngine.Debug.Log(currentPlayerPosition.z);
					UnityEngine.Debug.Log(currentPatternDistance);
					vehicleManager.SpawnSpecialElephant();
					currentMode = 100;
				}
			}
			else
			{
				// During a sports chase the vehicle pattern keeps being pushed 500 ahead, so
				// obstacle modes never start.
				if (currentPlayerPosition.z > (currentPatternDistance - 250f))
				{
					currentPatternDistance = currentPlayerPosition.z + 500;
				}
			}
		}
		else if (currentMode == 100)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				SetPatternMode(2);
			}
		}
		else if (currentMode == 2)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				SetPatternMode(3);
			}
		}
		else if (currentMode == 3)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				// After more than one obstacles pattern, the next transition leads into the cop
				// chase blockade through mode 21. Otherwise it goes back to vehicles through mode
				// 20.
				if (copChaseAfterObstacles && obstaclesPatternNumber > 1)
				{
					SetPatternMode(21);
					randomizer.ShouldObstaclesCome(false);
					currentPatternDistance += 150;
				}
				else
				{
					SetPatternMode(20);
					randomizer.ShouldObstaclesCome(false);
					currentPatternDistance += 150;
				}
			}
		}
		else if (currentMode == 4)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				SetPatternMode(5);
			}
		}
		else if (currentMode == 5)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				vehicleManager.AreObstaclesComing(false);
				SetPatternMode(6);
			}
		}
		else if (currentMode == 7)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				SetPatternMode(8);
			}
		}
		else if (currentMode == 8)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				SetPatternMode(9);
			}
		}
		else if (currentMode == 20)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				SetPatternMode(1);
			}
		}
		else if (currentMode == 21)
		{
			if (currentPlayerPosition.z > (currentPatternDistance))
			{
				SetPatternMode(4);
			}
		}
	}

	public void CopChaseStartingBlockadeBroken()
	{
		StartCoroutine("CopChaseStartingSequence");
	}

	IEnumerator CopChaseStartingSequence()
	{
		//pattern mode shift is controlled in this function
		StopCoroutine("ChangeTimeScale");
		StartCoroutine("ChangeTimeScale", 0.25f);
		yield return new WaitForSecondsRealtime(0.6f);
		SetPatternMode(7);

		yield return new WaitForSecondsRealtime(1.6f);
		StopCoroutine("ChangeTimeScale");
		StartCoroutine("ChangeTimeScale", 1f);
	}

	/// <summary>
	/// sequence for cop chase ending blockade (the stinger)
	/// </summary>
	public void CopChaseEndingBlockadeBroken(Transform endingBlockade)
	{
		if (copChaseState == CopChaseState.NormalChase)
		{ //kind of redundant because same state can be used for victory and defeat, but still kepting it to prevent 
			//out of order calls from creating problems
			StartCoroutine("CopChaseEndingSequence", endingBlockade);
		}
	}

	IEnumerator CopChaseEndingSequence(Transform endingBlockade)
	{
		//pattern mode shift is controlled in this function
		ingameMenuController.SetCopChaseEndingJumpText(true);
		StopCoroutine("ChangeTimeScale");
		StartCoroutine("ChangeTimeScale", 0.12f);
		yield return new WaitForSecondsRealtime(1.5f);

		yield return new WaitForSecondsRealtime(0.5f);
		// Each evaded chase makes the next one 100 longer, kept within 400 to 1700.
		normalCopChaseDistance += 100f;
		normalCopChaseDistance = Mathf.Clamp(normalCopChaseDistance, 400f, 1700f);

		// Waits until the player is mounted, and past the blockade if it still exists, before
		// counting the chase as evaded.
		while (true)
		{
			if (endingBlockade)
			{
				if (currentPlayerPosition.z > (endingBlockade.position.z + 5f))
				{
					if (vehicleManager.GetMountedVehicle())
					{
						break;
					}
				}
			}
			else
			{
				if (vehicleManager.GetMountedVehicle())
				{
					break;
				}
			}

			yield return new WaitForEndOfFrame();
		}
		ingameMenuController.SetCopChaseEndingJumpText(false);

		CopsEvaded();

		yield return new WaitForSecondsRealtime(1.0f);
		StopCoroutine("ChangeTimeScale");
		StartCoroutine("ChangeTimeScale", 1f);
	}

	private void SetPatternMode(int modeType)
	{
		currentMode = modeType;
		if (currentMode == 1)
		{
			if (tutorialMode)
			{
				// The tutorial gets 700 more metres of vehicles before obstacles.
				currentPatternDistance = currentPlayerPosition.z + vehiclesModeDistance + 700;
			}
			else
			{
				currentPatternDistance = currentPlayerPosition.z + vehiclesModeDistance;
			}
			vehicleManager.ShouldShowVehicles(2);
			randomizer.ShouldObstaclesCome(false);
			copChaseAfterObstacles = true;
		}
		else if (currentMode == 2)
		{
			currentPatternDistance += patternWaitDistance;
			vehicleManager.ShouldShowVehicles(0);
			randomizer.ShouldObstaclesCome(false);
		}
		else if (currentMode == 3)
		{
			currentPatternDistance += obstaclesModeDistance;
			vehicleManager.ShouldShowVehicles(0);
			randomizer.ShouldObstaclesCome(true);
			obstaclesPatternNumber++;
		}
		else if (currentMode == 4)
		{
			currentPatternDistance += 20;
			vehicleManager.ShouldShowVehicles(0);
			randomizer.InstantiateCopChaseStartingBlockade();
			obstaclesPatternNumber = 0;
		}
		else if (currentMode == 5)
		{
			currentPatternDistance += patternWaitDistance;
			vehicleManager.ShouldShowVehicles(0);
			randomizer.ShouldObstaclesCome(false);
		}
		else if (currentMode == 6)
		{
			currentPatternDistance += patternWaitDistance;
			vehicleManager.ShouldShowVehicles(1);
			randomizer.ShouldObstaclesCome(false);
		}
		else if (currentMode == 7)
		{
			currentPatternDistance += normalCopChaseDistance;
			vehicleManager.ShouldShowVehicles(1);
			randomizer.ShouldObstaclesCome(false);
			StartCopChase(false);
		}
		else if (currentMode == 8)
		{
			currentPatternDistance += patternWaitDistance;
			vehicleManager.ShouldShowVehicles(0);
			randomizer.ShouldObstaclesCome(false);
		}
		else if (currentMode == 9)
		{
			currentPatternDistance += 20f;
			vehicleManager.ShouldShowVehicles(0);
			randomizer.ShouldObstaclesCome(false);
			randomizer.InstantiateCopChaseEndingBlockade();
			copChaseAfterObstacles = false;
		}
		else if (currentMode == 100)
		{
			vehicleManager.ShouldShowVehicles(1);
			randomizer.ShouldObstaclesCome(false);
		}
	}

	#endregion


	#region Distance_Utilities
	/// <summary>
	/// Used to calculate the normalized progress on the distance to capture the sports car, throughout all runs.
	/// </summary>
	/// <returns></returns>
	public float GetDistanceLeftRatio()
	{
		// Progress across runs runs from 0 to 1. For example, 50 left of 200 gives 0.75. A total
		// of zero divides by zero.
		return 1.0f - (aggregateDistanceLeft / totalAggregateDistance);
	}

	/// <summary>
	/// Used to calculate the normalized progress on distance to capture the sports car within a run
	/// </summary>
	/// <returns></returns>
	public float GetInGameDistanceLeftRatio()
	{
		// Progress within the run. For example, 250 total with 100 left gives 0.6.
		return 1.0f - (singleRunDistanceLeft / singleRunTotalDistance);
	}

	#endregion


	/// <summary>
	/// used to set the health meter on each collision with obstacles and roadblocks
	/// </summary>
	public void SetTyreHealth()
	{
		if (vehicleManager.GetMountedVehicle())
		{
			ingameMenuController.SetRacingHUD(vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().GetTyreHealth(), currentPlayerPosition.z / raceDistance);
		}
	}

	private void RaceFinished()
	{
		copChase.SetCopChaseStarted(false);
		if (startedFromMenu)
		{
			AudioManager.instance.StopSoundEffect("CopSiren");
		}
		raceFinished = true;
		copChaseState = CopChaseState.NotStarted;
		if (startedFromMenu)
		{
			ingameTracker.RaceEnded(racingModeManager.GetRacingPosition());
			ProgressManager.RacesManager.HandleRaceEnded(currentRaceEventItem, racingModeManager.GetRacingPosition());
		}
		racingModeManager.RaceFinished();
		StartCoroutine("RaceFinishedCelebration");
	}

	IEnumerator RaceFinishedCelebration()
	{
		carCelebrations = true;

		yield return new WaitForSecondsRealtime(0.5f);

		Transform celebrationHandle = null;

		if (racingModeManager.GetRacingPosition() == 1)
		{
			StopCoroutine("ChangeTimeScale");
			StartCoroutine("ChangeTimeScale", 0.4f);
			celebrationHandle = Instantiate(celebrationSpawner);
		}

		randomizer.ShouldObstaclesCome(false);
		yield return new WaitForSecondsRealtime(2f);

		if (racingModeManager.GetRacingPosition() == 1)
		{
			// A race win sets a positive mystery box status that scales with race difficulty. For
			// example, difficulty 1 gives 5.
			mysteryBoxStatus = currentRaceEventItem.Difficulty + 4;
			StopCoroutine("ChangeTimeScale");
			Time.timeScale = 1;
			EnableMysteryBoxScreen();
		}
		ShowRacePosition();
	}

	private void ShowRacePosition()
	{
		int racingPosition = racingModeManager.GetRacingPosition();
		int cashReward = 0;
		cashReward = currentRaceEventItem.GetRewardValue(racingPosition).Amount;
		ingameMenuController.EnableRaceResultScreen(racingPosition, cashReward);
	}

	public bool GetRacingMode()
	{
		return racingMode;
	}

	public int GetMultiplier()
	{
		return multiplier;
	}

	public int GetScore()
	{
		return currentScore;
	}

	/// <summary>
	/// Number of cash collected in an individual run.
	/// Can be doubled by watching an ad at the death screen, value of the doubled value.
	/// </summary>
	/// <returns></returns>
	public int GetCashCollected()
	{
		return numCashCollected;
	}

	/// <summary>
	/// Used to update the score every frame by using the number of distance covered, every frame for running
	/// </summary>
	private void UpdateScoreByDistance()
	{
		// The per-frame distance is clamped at zero so backward moves never lower the score. Score
		// is distance times the multiplier.
		float distanceCovered = Mathf.Clamp(GetPlayerPositionZ() - previousDistance, 0, 10000);
		floatDistanceTravelled += distanceCovered;
		distanceTravelled = (int)floatDistanceTravelled;

		floatCurrentScore += distanceCovered * multiplier;
		currentScore = (int)floatCurrentScore;
		ingameMenuController.UpdateScoreOnHud(currentScore);
		previousDistance = GetPlayerPositionZ();
	}

	/// <summary>
	/// Hook for updating the score on cash collection
	/// </summary>
	/// <param name="value"></param>
	private void UpdateScoreByCash(int value)
	{
	}

	/// <summary>
	/// Function to get the distance left to spawn the sports car
	/// Can be depreciated
	/// </summary>
	/// <returns></returns>
	public float GetSportsCarSpawnDistance()
	{
		return sportsCarSpawnDistance;
	}

	int currentNitroCollected = 0;
	bool nitroActivated = false;
	public float GetCurrentNitroPercentage()
	{
		return (currentNitroCollected * 1.0f) / (numNitroCollectedRequired * 1.0f);
	}


	public void NitroCollected(Transform endPoint)
	{
		if (endPoint)
		{
			if (racingMode)
			{
				endPoint.parent.GetComponent<Vehicle>().rpHandleNitroCollected();
			}
			else
			{
				currentNitroCollected++;
			}
		}
		if (startedFromMenu)
		{
			AudioManager.instance.PlaySoundEffect("Nitro");
		}
	}


	/// <summary>
	/// getter function to find out if celebration is going on or not
	/// </summary>
	/// <returns></returns>
	public bool GetCarCelebrations()
	{
		return carCelebrations;
	}

	/// <summary>
	/// Handles the celebration particles and sequence playing, when the nitro target is reached in vhe ingame hud
	/// </summary>
	/// <returns></returns>
	private IEnumerator CarCapturedCelebration()
	{
		carCelebrations = true;

		nitroActivated = true;
		yield return new WaitForSecondsRealtime(1f);
		StopCoroutine("ChangeTimeScale");
		StartCoroutine("ChangeTimeScale", 0.2f);
		vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().ActivateNitro();
		CopsEvaded();
		yield return new WaitForSecondsRealtime(0.5f);
		mainCamera.GetComponent<CameraShake>().StartTransition();
		Transform celebrationHandle = Instantiate(celebrationSpawner);
		ingameMenuController.SetCarCapturedText(true);
		yield return new WaitForSecondsRealtime(0.3f);
		vehicleManager.DestroyAllVehiclesInVicinity(false);
		vehicleManager.SetInstantiateFromVisualEnd();
		DestroyAllObjectsInVicinity("ObstaclesGroup", true);
		DestroyAllObjectsInVicinity("CopVehiclesGroup", true);
		yield return new WaitForSecondsRealtime(1.0f);
		ingameMenuController.SetNitroGroup(false);
		yield return new WaitForSecondsRealtime(4.5f);
		yield return new WaitForSecondsRealtime(2f);

		celebrationHandle.GetComponent<CelebrationSpawner>().StopSpawningParticles();
		mainCamera.GetComponent<CameraShake>().EndTransition();
		yield return new WaitForSecondsRealtime(2f);
		StopCoroutine("ChangeTimeScale");
		StartCoroutine("ChangeTimeScale", 1f);
		yield return new WaitForSecondsRealtime(2f);
		carCelebrations = false;
		ingameMenuController.SetCarCapturedText(false);
		inputController.SportsCarChaseEnded();
	}

	/// <summary>
	/// public getter function to get the current 
	/// pattern state going on in the session
	/// </summary>
	/// <returns></returns>
	public int GetCurrentPattern()
	{
		return currentMode;
	}

	/// <summary>
	/// function triggered when the player has escaped the cops or captured the sports car
	/// </summary>
	private void CopsEvaded()
	{
		UnityEngine.Debug.Log(copChaseState);
		if (copChaseState == CopChaseState.SportsChase)
		{
			sportsCarCaptured = true;
			randomizer.SetNitroSpawning(false);
		}
		else
		{
			ingameMenuController.ShowCopsEvadedText();
			if (copChaseState == CopChaseState.NormalChase)
			{
				copChase.GetFollowingCopScript().CopsEvaded();
			}
		}
		savedCopChaseState = CopChaseState.NotStarted;
		SetPatternMode(1);
		if (startedFromMenu)
		{
			AudioManager.instance.StopSoundEffect("CopSiren");
		}
		vehicleManager.CopsEvaded();
		policeBarValue = 0.01f;
		heatMeterValue = 0;
		ingameMenuController.SetCopChaseMode(false);
		copChaseState = CopChaseState.NotStarted;
		copChase.SetCopChaseStarted(false);
		if (startedFromMenu)
		{
			ingameTracker.CopsEvaded();
		}
	}

	private void Busted()
	{
		// No bust during a capture or race celebration, so the celebration sequence is not
		// interrupted by a death flow.
		if (carCelebrations)
			return;
		ingameMenuController.SetCopChaseEndingJumpText(false);
		if (copChaseState == CopChaseState.NormalChase)
		{
			copChase.GetFollowingCopScript().Busted();
		}
		ingameMenuController.SetBustedText(true);
		// Saves the chase state so that Revive can restart the same kind of chase.
		savedCopChaseState = copChaseState;
		savedPoliceBarValue = Mathf.Clamp(savedPoliceBarValue, 0, 0.5f);
		copChaseState = CopChaseState.Busted;
		vehicleManager.StopCurrentCar();
		ContinueBeforeDeath();
		copChase.SetCopChaseStarted(false);
		if (startedFromMenu)
		{
			ingameTracker.Busted();
		}
	}

	#region Police_Bar
	/// <summary>
	/// used to increase the police bar during cop chase based on a capture
	/// if bar value reaches maximum game end sequenece is triggered.
	/// </summary>
	public void IncreasePoliceBarDuringCaptureMode()
	{
		if (racingMode || carCelebrations)
			return;
		// Hits add 0.89 to the bar. From the 0.9 that a chase starts at, one hit passes 1 and
		// busts the player; from the 0.01 floor, a single hit does not.
		policeBarValue += 0.89f;
		policeBarWaitTime = policeBarMaxWaitTime;
		if (policeBarValue >= 1)
		{
			Busted();
			playerHealth = 0;
			if (vehicleManager.GetMountedVehicle())
			{
				Jump(vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().GetForwardVector());
			}
		}

		policeBarValue = Mathf.Clamp(policeBarValue, 0, 1);
		ingameMenuController.SetPoliceBarValue(policeBarValue);
	}

	/// <summary>
	/// Used to increase the police bar during normal mode on hit with obstacle
	/// if bar value reaches maximum, game end is triggered
	/// </summary>
	public void IncreasePoliceBarByHitDuringNormalMode()
	{
		if (racingMode || hitWaitTime > 0 || carCelebrations)
			return;
		// One second of unscaled grace after each hit, so a single collision that lasts several
		// frames counts only once.
		hitWaitTime = 1f;
		policeBarValue += 0.89f;
		policeBarWaitTime = policeBarMaxWaitTime;
		if (policeBarValue >= 1)
		{
			Busted();
			playerHealth = 0;
			if (vehicleManager.GetMountedVehicle())
			{
				Jump(vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().GetForwardVector());
			}
		}

		policeBarValue = Mathf.Clamp(policeBarValue, 0, 1);
		ingameMenuController.SetPoliceBarValue(policeBarValue);
	}

	/// <summary>
	/// used to increase the heat meter during normal mode on obstacles near missed (type 1) 
	/// or angry cops near missed (type 0)
	/// </summary>
	/// <param name="type"></param>
	public void IncreasePoliceBarDuringNormalMode(int type)
	{
		if (copChaseState == CopChaseState.NotStarted)
		{
			if (type == 0)
			{
				heatMeterValue += heatMeterIncrementAngry;
			}
			else if (type == 1)
			{
				heatMeterValue += heatMeterIncrementNormal;
			}
			else if (type == 2)
			{
				heatMeterValue += heatMeterIncrementNormal / 10;
			}
			heatMeterValue = Mathf.Clamp(heatMeterValue, 0, 1);
			ingameMenuController.SetHeatMeterValue(heatMeterValue);
		}
	}


	public float GetCopChaseEndingBarrierDistanceValue()
	{
		if (copChaseState == CopChaseState.NormalChase)
		{
			return currentPatternDistance;
		}
		else
		{
			return 1000000f;
		}
	}
	/// <summary>
	/// Used to decrease police bar on a successful landing during a normal cop chase
	/// </summary>
	public void LandedDuringNormalCopChase()
	{
		policeBarValue = 0.01f;
		policeBarValue = Mathf.Clamp(policeBarValue, 0, 1);
		ingameMenuController.SetPoliceBarValue(policeBarValue);
	}
	#endregion

	/// <summary>
	/// function to give the current cop chase state to other classes as a getter
	/// </summary>
	/// <returns></returns>
	public CopChaseState GetCopChaseState()
	{
		return copChaseState;
	}

	/// <summary>
	/// function to start normal cop chase
	/// </summary>
	private void StartCopChase(bool fromRevive)
	{
		if (startedFromMenu)
		{
			AudioManager.instance.PlaySoundEffect("CopSiren");
			ingameTracker.CopChaseStarted();
		}
		copChaseState = CopChaseState.NormalChase;
		policeBarValue = 0.9f;
		policeBarWaitTime = policeBarMaxWaitTime;
		if (!fromRevive)
		{
			ingameMenuController.SetCopChaseStartedText(true);
		}
		UnityEngine.Debug.Log("COP_CHASESTARTED");
		ingameMenuController.SetCopChaseMode(true);
		copChase.SetCopChaseStarted(true);
	}

	/// <summary>
	/// function to start sports car cop chase
	/// </summary>
	public void StartSportsCarCopChase(bool fromRevive)
	{
		isSportsCarLaneClear = true;
		if (copChaseState != CopChaseState.NormalChase)
		{
			if (startedFromMenu)
			{
				AudioManager.instance.PlaySoundEffect("CopSiren");
				ingameTracker.CopChaseStarted();
			}
			SetPatternMode(1);
		}
		copChaseState = CopChaseState.SportsChase;
		if (!fromRevive)
		{
			policeBarValue = 0.9f;
			ingameMenuController.SetSportsCarChaseText();
		}
		UnityEngine.Debug.Log("SPORTSCAR_CHASESTARTED");
		ingameMenuController.SetCopChaseMode(true);
		inputController.SportsCarChaseStarted();
		copChase.SetCopChaseStarted(true);
		randomizer.SetNitroSpawning(true);
		vehicleManager.ShouldShowVehicles(0);
		ingameMenuController.SetDistanceBar(false);
		ingameMenuController.SetNitroGroup(true);
		ingameMenuController.UpdateNitroBar();
	}

	/// <summary>
	/// starts the racing pursuit when racing mode is on
	/// </summary>
	public void StartRace()
	{
		copChaseState = CopChaseState.RacingCop;
		randomizer.SetNitroSpawning(true);
	}

	private void IncrementDifficulty()
	{
		difficulty += Time.deltaTime * 0.003f;
	}

	public float GetDifficulty()
	{
		return difficulty;
	}


	/// <summary>
	/// Setter to set the current player position in the gameplay manager
	/// </summary>
	/// <param name="position"></param>
	public void SetPlayerPositionVariable(Vector3 position)
	{
		currentPlayerPosition = position;
	}

	/// <summary>
	/// Getter that returns only the Z value of the player position for use in pattern switching
	/// </summary>
	public float GetPlayerPositionZ()
	{
		return currentPlayerPosition.z;
	}

	/// <summary>
	/// Getter that returns the whole player position for use in instantiation of lanes and other game events
	/// </summary>
	public Vector3 GetPlayerPosition()
	{
		return currentPlayerPosition;
	}

	/// <summary>
	/// Getter function for number of lanes in the game, used for refernce in vehicle manager to locate vehicles in lanes
	/// </summary>
	/// <returns></returns>
	public int GetNumLanes()
	{
		return numLanes;
	}

	/// <summary>
	/// Getter function for laneWIdth value, used inside vehicleManager to spawn vehicles in left/right shuffle patterns &amp; other events
	/// </summary>
	/// <returns></returns>
	public float GetLaneWidth()
	{
		return laneWidth;
	}

	/// <summary>
	/// Function to mount the player on the selected vehicle.
	/// </summary>
	public void MountPlayerOnVehicle(Transform vehicleToMount, bool jumped)
	{
		if (startedFromMenu && jumped)
		{
			AudioManager.instance.PlaySoundEffect("PlayerVehicleLand");
		}

		// The first mount, which starts at -1, gives no shake and no tracking event.
		if (jumpsCount >= 0 && jumped)
		{
			ShakeCamera();
		}

		character.MountPlayerOnVehicle(vehicleToMount, jumped);
		if (jumped)
		{
			LandedDuringNormalCopChase();
		}
		vehicleManager.MountThisVehicle(vehicleToMount);
		vehicleToMount.GetComponent<Vehicle>().MountVehicle(jumped);
		inputController.PlayerMounted();
		SetPlayerPosition();

		if (vehicleToMount.GetComponent<Vehicle>().IsSportsCar())
		{
			if (startedFromMenu)
			{
				if (jumped)
				{
					AudioManager.instance.PlaySoundEffect("SportsCar");
				}
				ingameTracker.JumpedOnSportsCar(vehicleToMount.GetComponent<Vehicle>().GetVehicleID());
			}
		}
		else
		{
			if (startedFromMenu)
			{
				if (jumpsCount >= 0)
				{
					ingameTracker.JumpedOnNormalCar(vehicleToMount.GetComponent<Vehicle>().GetVehicleID());
				}
			}
		}
		jumpsCount++;
	}

	/// <summary>
	/// Calls the character script to refresh the player position
	/// </summary>
	public void SetPlayerPosition()
	{
		character.SetPlayerPositionVariable();
	}

	/// <summary>
	/// Function to make the player jump on input, to the specified mouse click position
	/// </summary>
	public void Jump(Vector2 jumpVector)
	{
		if (racingMode)
		{
			return;
		}

		Vehicle currentVehicle = vehicleManager.GetMountedVehicle().GetComponent<Vehicle>();
		if (startedFromMenu)
		{
			if (vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().IsSportsCar())
			{
				ingameTracker.JumpedOffSportsCar(currentVehicle.GetVehicleID());
			}
			else
			{
				ingameTracker.JumpedOffNormalCar(currentVehicle.GetVehicleID());
			}

			AudioManager.instance.PlaySoundEffect("Jump");
			AudioManager.instance.StopSoundEffect("SportsCar");
		}

		if (!tutorialMode)
		{
			if (playerHealth > 0)
			{
				StopCoroutine("ChangeTimeScale");
				StartCoroutine("ChangeTimeScale", 0.65f);
			}
		}

		character.Jump(jumpVector);
		vehicleManager.Jump();
	}

	/// <summary>
	/// Function to call the vehicles behind the playerto move towards the player to reduce the game difficulty marginally. Only if player has jumped from a vehicle
	/// not if player has just started the game
	/// </summary>
	public void StartGoingTowardsVehicle()
	{
		vehicleManager.StartGoingTowardsVehicle();
		Transform attachPoint = vehicleManager.GetAttachPointForMounting();
		character.StartGoingTowardsVehicle(attachPoint);
		if (!tutorialMode)
		{
			StopCoroutine("ChangeTimeScale");
			StartCoroutine("ChangeTimeScale", 1f);
		}
	}

	public void InGameTutorialFinished()
	{
		if (startedFromMenu)
		{
			if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.ShowInGameTutorial)
			{
				GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.FriendMessagePopup);
			}
		}
		Time.timeScale = 1;
		tutorialMode = false;
		gamePaused = true;
		ingameMenuController.SetMessagePopup(true);
		inputController.GamePaused();
	}

	public void ContinueOnMessagePopup()
	{
		if (startedFromMenu)
		{
			if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.FriendMessagePopup)
			{
				GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.CaptureSportsCar);
			}
		}
		gamePaused = false;
		ingameMenuController.ResumeFromAnyMenu();
	}

	public void ContinueBeforeDeath()
	{
		ingameMenuController.SetHUDPauseButton(false);
		pauseEnabled = false;
		bool showAd = continueFirstTime;
		if (startedFromMenu)
		{
			if (!FindObjectOfType<AdPluginManager>().IsAdAvailable())
			{
				showAd = false;
			}
		}

		// Goes straight to Death after five continues, in racing or tutorial mode, or when no
		// continue can be paid for or shown as an ad. Otherwise the continue popup is shown after
		// a delay.
		if (numContinueDone >= 5 || racingMode || tutorialMode || (!CanAffordContinue(showAd) && !showAd))
		{
			Death(false);
		}
		else
		{
			character.Death();
			almostDead = true;
			if (copChaseState == CopChaseState.NormalChase || copChaseState == CopChaseState.SportsChase)
			{
				savedCopChaseState = copChaseState;
			}
			if (startedFromMenu)
			{
				AudioManager.instance.PlaySoundEffect("Death");
				AudioManager.instance.StopSoundEffect("CopSiren");
			}
			Time.timeScale = 1;
			StartCoroutine("ContinueBeforeDeathDelayed", showAd);
		}
	}

	private IEnumerator ContinueBeforeDeathDelayed(bool showAd)
	{
		yield return new WaitForSeconds(1.5f);
		ingameMenuController.SetContinuePop(true, CanAffordContinue(showAd), showAd);
		// From now on, continues are offered as a paid option rather than a first free ad.
		continueFirstTime = false;
	}

	bool CanAffordContinue(bool showAd)
	{
		// The first continue offered with an ad counts as not affordable, so the popup shows the
		// ad path.
		if (continueFirstTime && showAd)
		{
			return false;
		}
		return true;
	}

	public void Death(bool skippedFromContinue)
	{
		// Guard so the death sequence, the stats saving and the score submission run once per
		// session.
		if (deathCalled)
		{
			return;
		}
		if (startedFromMenu)
		{
			if (!skippedFromContinue)
			{
				AudioManager.instance.PlaySoundEffect("Death");
				AudioManager.instance.StopSoundEffect("CopSiren");
			}

		}
		Time.timeScale = 1;
		deathCalled = true;
		UnityEngine.Debug.Log("DEATH");

		dead = true;
		if (!skippedFromContinue)
		{
			character.Death();
		}
		ingameMenuController.SetRacingHUDPauseButton(false);
		if (racingMode)
		{
			RaceFinished();
		}
		else
		{
			if (skippedFromContinue)
			{
				StartCoroutine("ShowDeathMenu", 0.5f);
			}
			else
			{
				StartCoroutine("ShowDeathMenu", 3.5f);
			}
			// Stores the remaining aggregate distance and unlocks a captured car before the menus
			// show.
			SetSportsCarValues();

			if (startedFromMenu)
			{
				ingameTracker.SetCurrentScore(currentScore);
				ingameTracker.SetCurrentDistance(distanceTravelled);
				ProgressManager.Stats.SetNewHighscore(currentScore);
				ProgressManager.Stats.AddToDistanceCovered(distanceTravelled);
				if (startedFromMenu)
				{
					ingameTracker.RunEnded(distanceTravelled, numCashCollected, deathReason, currentSessionLength);
				}
				GameCenterGPGSManager.SubmitScore("YOUR_LEADERBOARD_ID", currentScore, string.Empty);
			}
		}

		UnityEngine.Debug.Log("DEATH_REASON : " + deathReason);
	}
	public void ContinueSkipped()
	{
		ingameMenuController.SetContinuePop(false, false, false);
		Death(true);
	}
	public void ContinueGame(bool isFromAd, bool videoFinshed)
	{
		ingameMenuController.SetAdFinishWaitingBlackOverlay(false);
		if (videoFinshed)
		{
			playerHealth = 1;
			ingameMenuController.SetContinuePop(false, false, false);
			numContinueDone += 1;
			almostDead = false;
			Revive(isFromAd);
		}
		else
		{
			ContinueSkipped();
		}
	}

	private void Revive(bool isFromAd = false)
	{
		playerHealth = 1;
		justRevived = true;
		almostDead = false;
		policeBarValue = 0.9f;
		ingameMenuController.SetBustedText(false);
		// Restores the chase that was running at bust time. The chase is restarted below with
		// fromRevive so the start text and bar reset are skipped where needed.
		copChaseState = savedCopChaseState;
		// Clears nearby vehicles, obstacles, cops and nitro so that the revived player does not
		// die or collect again at once.
		vehicleManager.DestroyAllVehiclesInVicinity(true);
		DestroyAllObjectsInVicinity("ObstaclesGroup", false);
		DestroyAllObjectsInVicinity("CopVehiclesGroup", false);
		DestroyAllObjectsInGroupByName("ObstaclesGroup", "Nitro");
		vehicleManager.SetPlayerOnCarAgain(false, copChaseState == CopChaseState.SportsChase);
		character.Revive();
		if (copChaseState == CopChaseState.NormalChase)
		{
			StartCopChase(true);
		}
		else if (copChaseState == CopChaseState.SportsChase)
		{
			StartSportsCarCopChase(true);
		}
		// justRevived is true only while the chase restart above runs, for the classes that check
		// it.
		justRevived = false;

		inputController.GamePaused();
		ingameMenuController.ResumeFromAnyMenu();
		if (startedFromMenu)
		{
			ingameTracker.ContinueUsed();
			if (!isFromAd)
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("revive_count", numContinueDone);
				parameters.Add("revive_using", "Premium");
				parameters.Add("cost_amount", ingameMenuController.GetNumPremiumRequiredForContinue());
				parameters.Add("cost_currency", CurrencyType.Premium.ToString());
				AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.endless_mode_revived.ToString(), parameters);
			}
			else
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("revive_count", numContinueDone);
				parameters.Add("revive_using", "Ad");
				AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.endless_mode_revived.ToString(), parameters);
			}
		}
		ingameMenuController.SetHUDPauseButton(true);
		pauseEnabled = true;
	}

	private void DestroyAllObjectsInVicinity(string parentName, bool destroyAll)
	{
		float destroyDistance = 50;
		if (destroyAll)
		{
			destroyDistance = 300;
		}
		Transform parent = GameObject.Find(parentName).transform;
		List<Transform> childrenList = new List<Transform>();

		for (int i = 0; i < parent.childCount; i++)
		{
			// Only children within destroyDistance of the player along z are removed: 50 normally,
			// and 300 when destroyAll is set.
			if (Mathf.Abs(GetPlayerPositionZ() - parent.GetChild(i).position.z) < destroyDistance)
			{
				childrenList.Add(parent.GetChild(i));
			}
		}

		// Children are collected first and destroyed afterward, so the loop does not change the
		// child list while walking it.
		for (int i = 0; i < childrenList.Count; i++)
		{
			Destroy(childrenList[i].gameObject);
		}
	}

	private void DestroyAllObjectsInGroupByName(string parentName, string objectName)
	{
		Transform parent = GameObject.Find(parentName).transform;
		List<Transform> childrenList = new List<Transform>();

		for (int i = 0; i < parent.childCount; i++)
		{
			if (parent.GetChild(i).name.Contains(objectName))
			{
				childrenList.Add(parent.GetChild(i));
			}
		}

		for (int i = 0; i < childrenList.Count; i++)
		{
			Destroy(childrenList[i].gameObject);
		}
	}

	public void DeathByHealthZero()
	{
		if (carCelebrations)
			return;
		ingameMenuController.SetHUDPauseButton(false);
		pauseEnabled = false;
		if (copChaseState == CopChaseState.SportsChase || copChaseState == CopChaseState.NormalChase)
		{
			Busted();
			playerHealth = 0;
		}
		else
		{
			playerHealth = 0;
		}
		if (racingMode)
		{
			ingameMenuController.SetRacingHUDPauseButton(false);
		}
	}

	public void CashDoubled(bool videoFinshed)
	{
		ingameMenuController.SetAdFinishWaitingBlackOverlay(false);
		if (videoFinshed)
		{
			ingameMenuController.CashDoubled();
		}
		else
		{
			ingameMenuController.RemoveCashDoubler();
		}
	}

	public void WaitForActualCashDoubleAfterEffect()
	{
		if (startedFromMenu)
		{
			GameController.instance.lastTappedPos = ingameMenuController.GetCashTransformPosition();
			InventoryManager.Currencies.Add(new Cost(numCashCollected, CurrencyType.Standard));
		}
		UpdateScoreByCash(numCashCollected);
		// The single amount is added to the inventory here. The amount doubles after, and the
		// death menu later adds the doubled value.
		numCashCollected *= 2;
	}

	public void DoubleCashInDeathMenu()
	{
		if (Application.isEditor)
		{
			CashDoubled(true);
		}
		else
		{
			FindObjectOfType<AdPluginManager>().ShowRewardedVideo(AdLocation.CashDoubler);
		}
	}

	IEnumerator ShowDeathMenu(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		ingameMenuController.SetHUD(false);

		if (mysteryBoxStatus > 0)
		{
			mysteryBoxScreenShowing = true;
			EnableMysteryBoxScreen();
		}
		else
		{
			mysteryBoxScreenShowing = false;
		}

		while (mysteryBoxScreenShowing)
		{
			yield return new WaitForEndOfFrame();
		}

		if (startedFromMenu)
		{
			if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.TutorialComplete)
			{
				ingameMenuController.SetDeathMissionsPopupFlow(false);
				ingameMenuController.SetDeathMissionsPopup(true);
				missionsScreenShowing = true;
				// Waits for the missions popup to be closed through MissionsScreenPopupDisabled
				// before the death menu shows.
				while (missionsScreenShowing)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
		else
		{
			ingameMenuController.SetDeathMissionsPopupFlow(false);
			ingameMenuController.SetDeathMissionsPopup(true);
			missionsScreenShowing = true;
			while (missionsScreenShowing)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		if (startedFromMenu)
		{
			if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RepairCar)
			{
				ingameMenuController.SetSportsCarCapturedPopup(true);
			}
			else
			{
				ingameMenuController.SetDeathMenu(true);
			}
		}
		else
		{
			ingameMenuController.SetDeathMenu(true);
		}
		if (startedFromMenu)
		{
			if (numCashCollected > 0)
			{
				StartCoroutine("AddCashToHUDDelayed");
			}
		}
	}

	IEnumerator AddCashToHUDDelayed()
	{
		yield return new WaitForSecondsRealtime(0.8f);
		GameController.instance.lastTappedPos = ingameMenuController.GetCashTransformPosition();
		InventoryManager.Currencies.Add(new Cost(numCashCollected, CurrencyType.Standard));
	}

	public void MissionsScreenPopupDisabled()
	{
		missionsScreenShowing = false;
	}

	public void MysteryBoxScreenDisabled()
	{
		mysteryBoxScreenShowing = false;
		if (racingMode)
		{
			// After a race win's mystery box, the slow-motion finish time scale is restored.
			Time.timeScale = 0.4f;
		}
	}

	private void EnableMysteryBoxScreen()
	{
		if (startedFromMenu)
		{
			GameController.instance.SetMysteryBox(mysteryBoxStatus);
			GameController.instance.ShowMysteryBox();
		}
	}

	public void PauseButton()
	{
		gamePaused = true;
		ingameMenuController.SetPauseMenu(true);
		inputController.GamePaused();

		StopCoroutine("ChangeTimeScale");
		Time.timeScale = 1;
	}

	public void Restart()
	{
		if (startedFromMenu)
		{
			ingameMenuController.SetLoadingScreen(true);
			AudioManager.instance.StopAllSounds();
			GameController.instance.LoadGameplay(racingMode);
			ingameTracker.RunEnded(distanceTravelled, numCashCollected, "user-quit", currentSessionLength);
		}
		else
		{
			ingameMenuController.SetLoadingScreen(true);
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}
	}

	public void Resume()
	{
		gamePaused = false;
		ingameMenuController.SetPauseMenu(false);
		ingameMenuController.ResumeFromAnyMenu();
	}

	public void ResumeFromQuitConfirmationPopup()
	{
		gamePaused = false;
		ingameMenuController.SetQuitRaceConfirmationPopup(false);
		ingameMenuController.ResumeFromAnyMenu();
	}

	public void HomeButtonRaceHUD()
	{
		gamePaused = true;
		ingameMenuController.SetQuitRaceConfirmationPopup(true);
	}

	public void MainMenuFromRacePause()
	{
		if (startedFromMenu)
		{
			ingameTracker.PlayerQuitRace();
		}
		MainMenu();
	}

	public void PrematureEndRace()
	{
		MainMenuFromRacePause();
	}

	public void MainMenu()
	{
		if (startedFromMenu)
		{
			AudioManager.instance.StopAllSounds();
			ingameMenuController.SetLoadingScreen(true);
			GameController.instance.LoadMenu(MenuType.MainMenuScreen);
		}
	}


	public void ToMainMenuFromRaceEndScreen()
	{
		if (startedFromMenu)
		{
			bool skippedRaceTutorial = false;
			if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime)
			{
				skippedRaceTutorial = true;
				GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.UpgradeSpeed);
			}

			ingameMenuController.SetLoadingScreen(true);
			AudioManager.instance.StopAllSounds();
			if (skippedRaceTutorial)
			{
				GameController.instance.LoadMenu(MenuType.MainMenuScreen);
			}
			else
			{
				GameController.instance.LoadMenu(MenuType.RaceScreen);
			}
		}
	}

	public void CashCollected()
	{
		if (startedFromMenu)
		{
			AudioManager.instance.PlaySoundEffect("CashCollected");
		}
		numCashCollected += (singleCashCollectedValue * randomizer.GetCashNumber());
		UpdateScoreByCash(singleCashCollectedValue * randomizer.GetCashNumber());
		ingameMenuController.SetCoinsHUD(numCashCollected);

		if (startedFromMenu)
		{
			ingameTracker.CashCollected(singleCashCollectedValue * randomizer.GetCashNumber());
		}
	}

	public void CashPackCollected()
	{
		numCashCollected += cashBagCollectedValue;
		UpdateScoreByCash(cashBagCollectedValue);
		ingameMenuController.SetCoinsHUD(numCashCollected);

		if (startedFromMenu)
		{
			ingameTracker.CashCollected(cashBagCollectedValue);
		}
	}

	/// <summary>
	/// Used to set the mystery box presence status - negative value is default, 
	/// positive value is used when mystery box is collected, 
	/// could be planned for presence status with zero false and positive true if using a durability system
	/// </summary>
	/// <param name="status"></param>
	public void SetMysteryBoxStatus(int status)
	{
		mysteryBoxStatus = status;
	}

	/// <summary>
	/// Used to set the mystery box collection status - positive value is used to show collection, negative to set to default
	/// </summary>
	public void MysteryBoxCollected()
	{
		UnityEngine.Debug.Log("MysteryBoxCollected");
		if (startedFromMenu)
		{
			ingameTracker.MysteryBoxCollected();
		}
		// Flipping the sign marks the box as collected; a positive status is what the death menu
		// and race win check.
		mysteryBoxStatus = (mysteryBoxStatus * -1);
		UnityEngine.Debug.Log("mysteryBoxStatus+" + mysteryBoxStatus);


		if (startedFromMenu)
		{
			AudioManager.instance.PlaySoundEffect("MysteryBox");
		}
	}

	public void UseHeadstart()
	{
		gamePaused = false;
		headstartMode = true;
		ingameMenuController.SetHeadstartMenu(false);
		vehicleManager.SetPlayerOnCarAgain(true, false);

		HeadstartUsed();

		postEffects.SetMotionBlur(true);

		if (startedFromMenu)
		{
			AudioManager.instance.PlaySoundEffect("Headstart");
			ingameTracker.HeadstartUsed();
		}
		currentPatternDistance += headstartDistance;
		policeBarValue = 0.01f;
	}

	public void DontUseHeadstart()
	{
		gamePaused = false;
		ingameMenuController.SetHeadstartMenu(false);
		isCenterLaneClear = true;
		ingameMenuController.ResumeFromAnyMenu();
	}

	public bool GetHeadStartMode()
	{
		return headstartMode;
	}

	private void DisableHeadstartMode()
	{
		headstartMode = false;
		vehicleManager.GetMountedVehicle().GetComponent<Vehicle>().DisableHeadstartMode();
		if (startedFromMenu)
		{
			AudioManager.instance.StopSoundEffect("Headstart");
		}
		//set post effects
		postEffects.SetMotionBlur(false);
	}

	/// <summary>
	/// Getter for sportsCarCaptureIndex -1, used by headstart sports car instantiation
	/// </summary>
	/// <returns></returns>
	public int GetHeadstartSportsCarIndex()
	{
		// The index is kept at zero or above so car 0 gives index 0.
		return Mathf.Clamp(sportsCarCaptureIndex - 1, 0, 100);
	}

	public void ClaimButton(MissionPanelSetter missionPanelSetter)
	{
		ClaimMission(missionPanelSetter);
	}

	public void ClaimMission(MissionPanelSetter missionPanelSetter)
	{
		StartCoroutine("StartNextMissionAnimation", missionPanelSetter);
	}

	public void SkipButton(MissionPanelSetter missionPanelSetter)
	{
		if (missionPanelSetter.GetCanSkip())
		{
			ProgressManager.MissionsManager.SkipMission(missionPanelSetter.AssociatedMission);
			StartCoroutine("StartNextMissionAnimation", missionPanelSetter);
		}
		else
		{
			ingameMenuController.SetNotEnoughCurrency(true);
		}
	}

	private IEnumerator StartNextMissionAnimation(MissionPanelSetter missionPanelSetter)
	{
		//NOTE: The order of the next lines is important!
		ProgressManager.MissionsManager.CollectReward(missionPanelSetter.AssociatedMission);
		ingameMenuController.UpdateMissionPanels();
		Mission newUpcomingMission = ProgressManager.MissionsManager.RemoveAndReplaceFinishedMission(missionPanelSetter.AssociatedMission.ID);
		missionPanelSetter.StartAnimation(true);
		panelAnimating = true;

		// Each panel animation waits for PanelAnimationFinished before the next step.
		while (panelAnimating)
		{
			yield return new WaitForEndOfFrame();
		}

		ingameMenuController.UpdateMissionPanels();
		missionPanelSetter.StartAnimation(false);
		panelAnimating = true;

		while (panelAnimating)
		{
			yield return new WaitForEndOfFrame();
		}

	}

	public void PanelAnimationFinished()
	{
		panelAnimating = false;
	}

	private void HandleMissionCompletion(Mission completedMission, bool isSkipped)
	{
		Debug.Log("DEBUG: Handle Mission Completion for: " + completedMission.GetLogString());
	}


	/// <summary>
	/// function that handles smooth lerping to a new timescale to replicate "breathing" effect in the game time
	/// </summary>
	/// <param name="finalTimeScale"></param>
	/// <returns></returns>
	IEnumerator ChangeTimeScale(float finalTimeScale)
	{
		// Lerp always runs from the time scale at the moment of the call. Restarting it mid-lerp
		// starts the new ramp from the current value, which is why callers stop the running
		// coroutine by name first.
		float startingTimeScale = Time.timeScale;
		float lerpSpeed = 4;
		if (specialLerpForTimeScale)
		{
			lerpSpeed = 0.35f;
		}
		float lerpValue = 0;
		while (true)
		{
			yield return new WaitForEndOfFrame();
			Time.timeScale = UnityEngine.Mathf.Lerp(startingTimeScale, finalTimeScale, lerpValue);
			// Unscaled delta time is used so the lerp keeps its pace while the time scale it is
			// changing is low. With lerpSpeed 4 the ramp takes about 0.25 real seconds; with 0.35
			// it takes about 2.9 seconds.
			lerpValue += Time.unscaledDeltaTime * lerpSpeed;
			if (lerpValue >= 1)
			{
				Time.timeScale = finalTimeScale;
				break;
			}
		}
		// The slow lerp speed applies to a single ramp only. Any later ChangeTimeScale call goes
		// back to the normal speed.
		specialLerpForTimeScale = false;
	}


	/// <summary>
	/// prevent pause from happening when game starts.
	/// </summary>
	/// <returns></returns>
	IEnumerator WaitBeforePausingApplication()
	{
		// Pause on focus loss is blocked for the first 1.5 seconds of a run.
		yield return new WaitForSeconds(1.5F);
		pauseEnabled = true;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Pausing or losing focus opens the quit popup in races and the pause menu otherwise, only
		// when not already paused.
		if (!gamePaused && pauseEnabled)
		{
			if (racingMode)
			{
				HomeButtonRaceHUD();
			}
			else
			{
				PauseButton();
			}
		}
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (!gamePaused && pauseEnabled)
		{
			if (racingMode)
			{
				HomeButtonRaceHUD();
			}
			else
			{
				PauseButton();
			}
		}
	}

}
