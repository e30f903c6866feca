/*
 * Keeps the full ordered mission list plus a subset of up to three active slots that game code
 * reads and refreshes. Initialize rebuilds the slots from saved statuses. Reported events and run
 * starts are fanned out to each slot's mission. A collected reward frees a slot, which
 * RemoveAndReplaceFinishedMission refills at the same index. When no Unstarted mission remains,
 * MissionGenerator creates one, numbered by the list's current count. State changes are written
 * through GameStateManager.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class MissionsManager
{
	/// <summary>
	/// The list order sets which mission activates next, because ActivateNextMission takes the
	/// first Unstarted mission in this list.
	/// </summary>
	List<Mission> allMissions; // Should only get Ordered List
	List<Mission> activeMissions; // Should only get Ordered List

	/// <summary>
	/// The cap is enforced only by ActivateNextMission; Initialize can restore more slots if saved
	/// data holds more.
	/// </summary>
	int simultaneouslyActiveMissions = 3;
	
	/// ACCESSORS

	public List<Mission> MissionsList { get { return allMissions; } }
	public List<Mission> ActiveMissions { get { return activeMissions; } }


	/// METHODS

	public void Initialize(MissionsManager givenManager)
	{
		Initialize(givenManager.MissionsList);
	}

    public void Initialize(List<Mission> givenMissionsList)
    {
        // Copies the list itself, but the Mission objects are shared with the given list.
        allMissions = new List<Mission>(givenMissionsList); // Assuming givenMissionsList is Ordered

		activeMissions = new List<Mission>();
		for(int i = 0; i < allMissions.Count; i++)
		{
			// Missions whose reward was already collected are not restored, so reloading drops
			// them from the visible slots.
			if(allMissions[i].Status == MissionStatus.Active || allMissions[i].Status == MissionStatus.Completed)
			{
				activeMissions.Add(allMissions[i]);
			}
		}
		
		Debug.Log("DEBUG: Active/Completed Missions Now: " + activeMissions.Count);
    }

	public void CollectReward(Mission givenMission)
	{
		if(givenMission == null)		return;

		CollectReward(givenMission.ID);
	}

	void CollectReward(int givenMissionID)
	{
		Mission givenMission = GetMissionForID(givenMissionID);
		// Only a Completed mission pays out; it then becomes RewardCollected, so a second call for
		// the same mission adds nothing.
		if(givenMission.Status == MissionStatus.Completed)
		{
			givenMission.SetRewardCollected();
			InventoryManager.Currencies.Add(givenMission.Reward);

			Dictionary<string, object> logParams = new Dictionary<string, object>();
			logParams.Add(key: "mission_id", value: givenMissionID.ToString());
			logParams.Add(key: "reward_amount", value: givenMission.Reward.Amount);
			logParams.Add(key: "reward_currency", value: givenMission.Reward.Currency.ToString());

			AnalyticsManager.instance.LogCustomEvent(eventName: CustomAnalyticsEvent.mission_reward_collected.ToString(), eventData: logParams);

			SaveMissionsProgressToDisk();
		}
	}

    public bool SkipMission(Mission givenMission)
    {
		if(givenMission == null)		return false;

		Mission thisMission = GetMissionForID(givenMission.ID);

        // Completion, and the save in MissionAccomplished, happen before the deduction; the later
        // inventory change is left for other code to persist.
        if(InventoryManager.Currencies.CanAfford(thisMission.SkipCost))
        {
            thisMission.SkipMission();
            
			InventoryManager.Currencies.Deduct(thisMission.SkipCost);

			Dictionary<string, object> logParams = new Dictionary<string, object>();
			logParams.Add(key: "mission_id", value: givenMission.ID.ToString());
			logParams.Add(key: "cost_amount", value: thisMission.SkipCost.Amount);
			logParams.Add(key: "cost_currency", value: thisMission.SkipCost.Currency.ToString());

			AnalyticsManager.instance.LogCustomEvent(eventName: CustomAnalyticsEvent.mission_skipped.ToString(), eventData: logParams);

			return true;
        }
        return false;
    }

    public Mission ActivateNextMission(int givenOrderIndex)
    {

        // Returns null when every slot is taken, so callers must remove a finished mission first.
        if(activeMissions.Count >= simultaneouslyActiveMissions)
        {
            return null;
        }

		Mission activatedMission = null;

        for(int i = 0; i < allMissions.Count; i++)
        {
            if(allMissions[i].Status == MissionStatus.Unstarted)
            {
                allMissions[i].ActivateMission();

                // Inserting at the freed index keeps the slot order: with slots A, B, C and B
                // removed at index 1, the new mission N gives A, N, C. An index of -1 or one out
                // of range appends.
                if(givenOrderIndex >= 0 && givenOrderIndex < activeMissions.Count)
                {
                    activeMissions.Insert(givenOrderIndex, allMissions[i]);
                }
                else
                {
                    activeMissions.Add(allMissions[i]);
                }
                activatedMission = allMissions[i];
                break;
            }
        }

        if(activatedMission == null)
        {
            Debug.Log("DEBUG: No ready-made mission found.");
            // If no active missions are left, no unactivated missions available,
            // GENERATE one, and add it to Pool...
            Mission generatedMission = MissionGenerator.SharedInstance.GenerateMission(givenSerialNumber: allMissions.Count);

            allMissions.Add(generatedMission);

            generatedMission.ActivateMission();

            if(givenOrderIndex >= 0 && givenOrderIndex < activeMissions.Count)
            {
                activeMissions.Insert(givenOrderIndex, generatedMission);
            }
            else
            {
                activeMissions.Add(generatedMission);
            }

			activatedMission = generatedMission;

            Debug.Log("DEBUG: Added a procedural mission. Total missions now: " + allMissions.Count);
			Debug.Log("DEBUG: New Mission: " + activatedMission.GetLogString());
        }

		return activatedMission;
    }

    public Mission RemoveAndReplaceFinishedMission(int finishedMissionID)
    {
		int indexOfRemovedMission = RemoveFinishedMission(finishedMissionID);

		Mission newMission = null;

		// A negative index means no matching mission was in RewardCollected state, so nothing is
		// activated, though the state is still saved.
		if(indexOfRemovedMission >= 0)
		{
            newMission = ActivateNextMission(indexOfRemovedMission);
		}

		SaveMissionsProgressToDisk();

		return newMission;
    }

	int RemoveFinishedMission(int givenMissionID)
	{
		int foundIndex = -1;
		for(int i = 0; i < activeMissions.Count; i++)
		{
			if(activeMissions[i].ID == givenMissionID && activeMissions[i].Status == MissionStatus.RewardCollected)
			{
				Debug.Log("DEBUG: Removing Mission: " + activeMissions[i].ID + " ( Index: " + i + " )");
				foundIndex = i;
				activeMissions.RemoveAt(i);
				break;
			}
		}

		return foundIndex;
	}

	public void RemoveAllFinishedMissions()
	{
		List<Mission> missionsToRemove = new List<Mission>();
		for(int i = 0; i < activeMissions.Count; i ++)
		{
			// Uses the enum's order, so any status declared after RewardCollected is removed too;
			// removal is done in a second pass to avoid changing the list while scanning it.
			if(activeMissions[i].Status >= MissionStatus.RewardCollected)
			{
				missionsToRemove.Add(activeMissions[i]);
			}
		}

		for(int i = 0; i < missionsToRemove.Count; i ++)
		{
			Debug.Log("DEBUG: Removing Mission: " + missionsToRemove[i].ID);
			activeMissions.Remove(missionsToRemove[i]);			
		}
	}

	public void HandleEvent(MissionEvent givenEvent)
	{
		for(int i = 0; i < activeMissions.Count; i ++)
		{
			var mission = activeMissions[i];
			mission.HandleEvent(givenEvent);
		}

		// Only stores this manager in the current state; writing to disk happens when a mission
		// completes or fails.
		GameStateManager.CurrentState.MissionsManager = this;
	}

	public void HandleRunStart()
	{
		for(int i = 0; i < activeMissions.Count; i ++)
		{
			// Each run start uses up one attempt for every active mission; limited missions past
			// their limit are reset here.
			activeMissions[i].CountAttempt();
		}
		// Attemps counter
		SaveMissionsProgressToDisk();
	}

	public void HandleRunEnd()
	{
	}

	public Mission GetMissionForID(int givenID)
	{
		for(int i = 0; i < allMissions.Count; i ++)
		{
			if(givenID == allMissions[i].ID)
			{
				return allMissions[i];
			}
		}

		return null;
	}

	/// Static Methods
	public static MissionsManager GetDefaultValueObject()
	{
		// The three activations fill the three slots, and the generator supplies missions if the
		// catalogue runs out of Unstarted ones.
		Debug.Log("DEBUG: Creating default MissionsManager object.");
		MissionsManager defaultObject = new MissionsManager();
        defaultObject.Initialize(GameItemsCatalogue.Missions);
        defaultObject.ActivateNextMission(-1);
        defaultObject.ActivateNextMission(-1);
        defaultObject.ActivateNextMission(-1);
        return defaultObject;
	}

	public void SaveMissionsProgressToDisk()
	{
		// Rewrites the manager into the shared state before saving, so the whole game state is
		// written, not just missions.
		GameStateManager.CurrentState.MissionsManager = this;
		GameStateManager.SaveCurrentState();
	}
}
