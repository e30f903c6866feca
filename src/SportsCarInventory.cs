/*
 * Holds every sports car's record along with the ids of the last car unlocked and the last car
 * repaired. Initialize merges saved progress with the catalogue's current stats, status only moves
 * forward through UpdateStatus, and upgrades spend currency through InventoryManager.Currencies.
 * Race wins and upgrades both feed HandleProgress, which can mark a car ProgressComplete. Every
 * change puts this object into GameStateManager.CurrentState and saves, and
 * IsSportsCarAvailableForCapture uses those ids and statuses to decide whether a locked car may be
 * offered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SportsCarInventory
{
    private List<SportsCarData> allSportsCars;
    /// <summary>
    /// -1 means no car has been unlocked yet, which IsSportsCarAvailableForCapture treats as the
    /// start of the game.
    /// </summary>
    private int lastUnlockedSportsCarID = -1;
    public int LastUnlockedSportsCarID { get {return lastUnlockedSportsCarID;} }
    
    /// <summary>
    /// -1 until the first car is repaired.
    /// </summary>
    private int lastRepairedSportsCarID = -1;
    public int LastRepairedSportsCarID { get {return lastRepairedSportsCarID;} }
    
    public List<SportsCarData> CarsList {get {return allSportsCars;} }

    /// <summary>
    /// Overwrites each held car's fixed stats with the catalogue entry of the same uid, while
    /// keeping progress such as status, levels, races won, remaining distance and repair state.
    /// List stats are built as new lists rather than taken over from the catalogue, and cars with
    /// no catalogue match keep their stored stats. Ends with a save, so
    /// GameStateManager.CurrentState and InventoryManager.Currencies must already be set.
    /// </summary>
    public void Initialize(List<SportsCarData> givenSportsCarsList, int lastUnlockedCarID, int lastRepairedCarID)  
    {
        allSportsCars = givenSportsCarsList;
        lastUnlockedSportsCarID = lastUnlockedCarID;
        lastRepairedSportsCarID = lastRepairedCarID;

        //Update statically set car properties
        List<SportsCarData> defaultCarStats = GameItemsCatalogue.SportsCars;
        for (int i = 0; i < allSportsCars.Count; i++)
        {
            for (int j = 0; j <defaultCarStats.Count; j++)
            {
                if (defaultCarStats[j].uid == allSportsCars[i].uid)
                {
                    allSportsCars[i].name = defaultCarStats[j].name ;
                    allSportsCars[i].handling = defaultCarStats[j].handling;
                    allSportsCars[i].damage = defaultCarStats[j].damage;
                    allSportsCars[i].patienceDuration = defaultCarStats[j].patienceDuration;
                    allSportsCars[i].headStartDistance = defaultCarStats[j].headStartDistance;
                    allSportsCars[i].acceleration = defaultCarStats[j].acceleration;
                    allSportsCars[i].repairDuration = defaultCarStats[j].repairDuration;
                    allSportsCars[i].speed = new List<float>(defaultCarStats[j].speed);
                    allSportsCars[i].speedUpgradeCost = new List<Cost>(defaultCarStats[j].speedUpgradeCost);
                    allSportsCars[i].health = new List<float>(defaultCarStats[j].health);
                    allSportsCars[i].healthUpgradeCost = new List<Cost>(defaultCarStats[j].healthUpgradeCost);
                    allSportsCars[i].tyreHealth = new List<int>(defaultCarStats[j].tyreHealth);
                    allSportsCars[i].tyreHealthUpgradeCost = new List<Cost>(defaultCarStats[j].tyreHealthUpgradeCost);
                    allSportsCars[i].raceVictoriesRequired = defaultCarStats[j].raceVictoriesRequired;
                    allSportsCars[i].availabilityDistance = defaultCarStats[j].availabilityDistance;
                    break;
                }
            }
        }

        GameStateManager.CurrentState.SportsCars = this;
        GameStateManager.SaveCurrentState();
    }

    /// <summary>
    /// Shares the saved inventory's car list, so the saved object and the new one hold the same car
    /// records.
    /// </summary>
    public void Initialize(SportsCarInventory givenInventory)
    {
        Initialize(givenInventory.allSportsCars, givenInventory.lastUnlockedSportsCarID, givenInventory.lastRepairedSportsCarID);
    }

	/// <summary>
	/// The status change, last-unlocked id, analytics and save all happen in UpdateStatus, which
	/// returns null when the car is unknown or already Unlocked or beyond. This method adds a
	/// mission Unlock event for one sports car.
	/// </summary>
	public SportsCarData UnlockCar(int givenCarID)
	{
        SportsCarData carData = UpdateStatus(givenCarID, SportsCarStatus.Unlocked);

		MissionEventData missionEventData = new MissionEventData(MissionEventDataType.SportsCar, -1, 1);
        MissionEvent missionEvent = new MissionEvent(MissionEventType.Unlock, missionEventData);
        ProgressManager.MissionsManager.HandleEvent(missionEvent);

        return carData;
    }

    /// <summary>
    /// Sets the end time to local now plus the car's repairDuration (10:00 plus 2 hours gives
    /// 12:00) and flags the repair as running without changing status. The id must exist, since the
    /// result of GetCarForID is used without a null check.
    /// </summary>
    public SportsCarData StartRepair(int givenCarID)
    {
        SportsCarData carData = GetCarForID(givenCarID);
        carData.repairEndTime = DateTime.Now; 
        carData.repairEndTime = carData.repairEndTime.Add(carData.repairDuration);
        carData.isRepairInProgress = true;

        GameStateManager.CurrentState.SportsCars = this;
        GameStateManager.SaveCurrentState();

        return carData;
    }

    /// <summary>
    /// Moving to Repaired also clears isRepairInProgress. Returns null if the car is unknown or
    /// already Repaired or later.
    /// </summary>
    public SportsCarData CompleteRepair(int givenCarID)
    {
        return UpdateStatus(givenCarID, SportsCarStatus.Repaired);
    }

    /// <summary>
    /// Moves the end time earlier without finishing the repair: an end of 12:00 expedited by 30
    /// minutes becomes 11:30, and a large span can put it in the past. The id must exist.
    /// </summary>
    public void ExpediteRepair(int givenCarID, TimeSpan timeToExpedite)
    {
        SportsCarData carData = GetCarForID(givenCarID);
        carData.repairEndTime = carData.repairEndTime.Subtract(timeToExpedite);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("car_id", carData.uid.ToString());
        AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.car_repair_expedited.ToString(), parameters);

        GameStateManager.CurrentState.SportsCars = this;
        GameStateManager.SaveCurrentState();
    }

    /// <summary>
    /// Applies a status only if it comes later in the SportsCarStatus order than the current one,
    /// so a car never moves backward or repeats a step. Any advance clears isRepairInProgress,
    /// records the id for Unlocked or Repaired, logs the matching analytics event and saves. Null
    /// means no change and no save.
    /// </summary>
    private SportsCarData UpdateStatus(int givenCarID, SportsCarStatus givenStatus)
    {
        SportsCarData carData = GetCarForID(givenCarID);

        if (carData != null && givenStatus > carData.status)
        {
            carData.status = givenStatus;
            carData.isRepairInProgress = false;
            if (carData.status == SportsCarStatus.Unlocked)
            {
                lastUnlockedSportsCarID = carData.uid;
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("car_id", carData.uid.ToString());
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.car_captured.ToString(), parameters);
            }
            else if (carData.status == SportsCarStatus.Repaired)
            {
                lastRepairedSportsCarID = carData.uid;
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("car_id", carData.uid.ToString());
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.car_repaired.ToString(), parameters);
            }
            else if (carData.status == SportsCarStatus.ProgressComplete)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("car_id", carData.uid.ToString());
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.car_progress_completed.ToString(), parameters);
            }
            GameStateManager.CurrentState.SportsCars = this;
            GameStateManager.SaveCurrentState();

            return carData;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The cost of the next level is at index speedLevel + 1: going from level 0 to 1 costs
    /// speedUpgradeCost[1], so the list needs an entry for every level up to MaximumSpeedLevel.
    /// Returns null when the car is unknown, already at the maximum, or the cost cannot be
    /// afforded, and in those cases nothing changes.
    /// </summary>
    public SportsCarData UpgradeSpeed(int givenCarID)
    {
        SportsCarData carData = GetCarForID(givenCarID);
        if(carData != null && carData.speedLevel < carData.MaximumSpeedLevel)
        {
            Cost upgradeCost = carData.speedUpgradeCost[carData.speedLevel + 1];

            Debug.Log("car upgrade cogs: " + upgradeCost.Amount + " " + upgradeCost.Currency);

            if (InventoryManager.Currencies.CanAfford(upgradeCost))
            {
                // The level rises before Deduct and HandleProgress run, so both of their saves
                // already hold the new level.
                carData.speedLevel++;
                ProgressManager.Stats.IncrementScoreMultiplier();
                InventoryManager.Currencies.Deduct(upgradeCost);
                HandleProgress(givenCarID);

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("car_id", carData.uid.ToString());
                parameters.Add("upgrade_type", "speed");
                parameters.Add("cost_amount", upgradeCost.Amount);
                parameters.Add("cost_currency", upgradeCost.Currency.ToString());
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.car_upgraded.ToString(), parameters);

                return carData;
            }
            else
            {
                Debug.Log("DEBUG: Not enough currency!");
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same flow as UpgradeSpeed, using healthLevel, healthUpgradeCost and MaximumHealthLevel. Each
    /// successful upgrade also raises the score multiplier once.
    /// </summary>
    public SportsCarData UpgradeHealth(int givenCarID)
    {
        SportsCarData carData = GetCarForID(givenCarID);
        if(carData != null && carData.healthLevel < carData.MaximumHealthLevel)
        {
            Cost upgradeCost = carData.healthUpgradeCost[carData.healthLevel + 1];

            Debug.Log("car upgrade cogs: " + upgradeCost.Amount + " " + upgradeCost.Currency);

            if (InventoryManager.Currencies.CanAfford(upgradeCost))
            {
                carData.healthLevel++;
                ProgressManager.Stats.IncrementScoreMultiplier();
                InventoryManager.Currencies.Deduct(upgradeCost);
                HandleProgress(givenCarID);

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("car_id", carData.uid.ToString());
                parameters.Add("upgrade_type", "health");
                parameters.Add("cost_amount", upgradeCost.Amount);
                parameters.Add("cost_currency", upgradeCost.Currency.ToString());
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.car_upgraded.ToString(), parameters);

                return carData;
            }
            else
            {
                Debug.Log("DEBUG: Not enough currency!");
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Same flow as UpgradeSpeed, using the tyre health level, its cost list and
    /// MaximumTyreHealthLevel.
    /// </summary>
    public SportsCarData UpgradeTyreHealth(int givenCarID)
    {
        SportsCarData carData = GetCarForID(givenCarID);
        if(carData != null && carData.tyreHealthLevel < carData.MaximumTyreHealthLevel)
        {
            Cost upgradeCost = carData.tyreHealthUpgradeCost[carData.tyreHealthLevel + 1];

            Debug.Log("car upgrade cogs: " + upgradeCost.Amount + " " + upgradeCost.Currency);

            if (InventoryManager.Currencies.CanAfford(upgradeCost))
            {
                carData.tyreHealthLevel++;
                ProgressManager.Stats.IncrementScoreMultiplier();
                InventoryManager.Currencies.Deduct(upgradeCost);
                HandleProgress(givenCarID);

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("car_id", carData.uid.ToString());
                parameters.Add("upgrade_type", "tyre_health");
                parameters.Add("cost_amount", upgradeCost.Amount);
                parameters.Add("cost_currency", upgradeCost.Currency.ToString());
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.car_upgraded.ToString(), parameters);

                return carData;
            }
            else
            {
                Debug.Log("DEBUG: Not enough currency!");
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Counts a win but never goes past raceVictoriesRequired: with 3 required and 3 won, another
    /// win leaves 3. The id must exist.
    /// </summary>
    public void HandleRaceWon(int givenCarID)
    {
        SportsCarData carData = GetCarForID(givenCarID);
        carData.racesWon = Mathf.Clamp(carData.racesWon + 1, 0, carData.raceVictoriesRequired);
        HandleProgress(givenCarID);
    }

    /// <summary>
    /// Marks the car ProgressComplete once it is fully upgraded and has its required wins
    /// (UpdateStatus ignores this if the status was already reached), then saves whether or not
    /// anything changed.
    /// </summary>
    private void HandleProgress(int givenCarID)
    {
        SportsCarData carData = GetCarForID(givenCarID);
        if (carData.IsFullyUpgraded && carData.AreRequiredRacesWon)
        {
            UpdateStatus(givenCarID, SportsCarStatus.ProgressComplete);
        }

        GameStateManager.CurrentState.SportsCars = this;
        GameStateManager.SaveCurrentState();
    }

    /// <summary>
    /// Before any unlock, returns true while some car is Locked. After one, returns true only when
    /// the last unlocked car has reached ProgressComplete or a later status and a Locked car
    /// remains; otherwise returns false. The last unlocked id must still match a car.
    /// </summary>
    public bool IsSportsCarAvailableForCapture()
    {
        if (lastUnlockedSportsCarID < 0)
        {
            Debug.Log("In first if");
            for (int i = 0; i < allSportsCars.Count; i++)
            {
                if (allSportsCars[i].status == SportsCarStatus.Locked)
                    return true;
            }
        }
        else if (SportsCarStatus.ProgressComplete <= GetCarForID(lastUnlockedSportsCarID).status)
        {
            Debug.Log("Last unlocked sports car: " + lastUnlockedSportsCarID + " lastUnlockedSportsCarStatus " + GetCarForID(lastUnlockedSportsCarID).status);
            Debug.Log(GetCarForID(lastUnlockedSportsCarID).racesWon + " " + GetCarForID(lastUnlockedSportsCarID).raceVictoriesRequired + " " + GetCarForID(lastUnlockedSportsCarID).IsFullyUpgraded);
            Debug.Log("In second if");
            for (int i = 0; i < allSportsCars.Count; i++)
            {
                if (allSportsCars[i].status == SportsCarStatus.Locked)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search: the first car with the uid wins, and null means no match.
    /// </summary>
    public SportsCarData GetCarForID(int givenID)
    {
        for (int i = 0; i < allSportsCars.Count; i++)
        {
            if (givenID == allSportsCars[i].uid)
            {
                return allSportsCars[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Builds one Locked car per UI prefab in the scene's DefaultLists, with uid equal to its index
    /// and remaining distance taken from the catalogue entry at that index, so the catalogue needs
    /// at least as many entries as there are prefabs. Other stats are left for Initialize to copy
    /// from the catalogue. Nothing is saved, since this is called while the first-ever state is
    /// being built.
    /// </summary>
    public static SportsCarInventory GetDefaultValueObject()
    {
        List<SportsCarData> defaultCarStats = GameItemsCatalogue.SportsCars;

        List<GameObject> allSportsCarsUIPrefabs = GameObject.FindObjectOfType<DefaultLists>().SportsCarsUIPrefabs;
        List<SportsCarData> allSportsCars = new List<SportsCarData>(allSportsCarsUIPrefabs.Count);
        for (int i = 0; i < allSportsCarsUIPrefabs.Count; i++)
        {
            SportsCarData tempCarData = new SportsCarData();

            tempCarData.uid = i;
            tempCarData.status = SportsCarStatus.Locked;

            tempCarData.isRepairInProgress = false;
            tempCarData.remainingDistance = defaultCarStats[i].availabilityDistance;

            allSportsCars.Add(tempCarData);
        }

        SportsCarInventory value = new SportsCarInventory()
        {
            allSportsCars = allSportsCars,
            lastUnlockedSportsCarID = -1,
            lastRepairedSportsCarID = -1
        };
        return value;
    }
}
