/*
 * Fills three mission panels from the first active missions, skipping this when the run did not
 * start from the menu, and writes GameplayManager's headstart count into the current headstarts
 * label.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HeadstartScreen : MonoBehaviour
{

    [SerializeField] private Transform[] missionPanels;

    public void SetMissionData()
    {
        if (!GameplayManager.instance.startedFromMenu)
            return;

        List<Mission> activeMissions = ProgressManager.MissionsManager.ActiveMissions;
        Debug.Log(ProgressManager.MissionsManager.ActiveMissions.Count);

        // missionPanels needs at least three entries; slots beyond the active mission count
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

    public void GetMissionData()
    {

    }

    public void ResumeButtonCallBack()
    {

    }

    public void SetHUD()
    {
    }

    public void SetTotalHeadStarts()
    {
        // The count is shown as a plain integer with no digit grouping.
        transform.Find("HeadstartGroup/CurrentHeadstarts/Value").GetComponent<TextMeshProUGUI>().text = "" + GameplayManager.instance.GetHeadstartCount();
    }
}
