/*
 * Fills three mission panels from the active missions and, in SetScreen, shows either Continue or
 * Back by scaling the other one to zero. SetFromDeathScreen must be called before SetScreen for
 * Back to show.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DeathMissionsPopup : MonoBehaviour {

    [SerializeField] private Transform[] missionPanels;

    private bool fromDeathScreen = false;

    public void SetMissionData()
    {
        // Runs not started from the menu leave the panels as they were.
        if (!GameplayManager.instance.startedFromMenu)
            return;

        List<Mission> activeMissions = ProgressManager.MissionsManager.ActiveMissions;

        // missionPanels needs at least three entries; slots past the end of the mission list
        // receive null.
        for (int i = 0; i < 3; i++)
        {
            Mission mission = null;
            if (i < activeMissions.Count)
            {
                mission = activeMissions[i];
            }
            missionPanels[i].GetComponent<MissionPanelSetter>().SetMission(mission);
        }
    }

    public void SetHUD()
    {
    }

    public void SetScreen()
    {
        SetMissionData();
        SetHUD();

        if (fromDeathScreen)
        {
            transform.Find("Continue").localScale = Vector3.zero;
            transform.Find("Back").localScale = Vector3.one;
        }
        else
        {
            transform.Find("Continue").localScale = Vector3.one;
            transform.Find("Back").localScale = Vector3.zero;
        }
    }

    public void SetFromDeathScreen(bool value)
    {
        fromDeathScreen = value;
    }
}
