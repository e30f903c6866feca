/*
 * Shows the mission found by ID in the first panel and can disable that panel's claim button.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MissionCompletePop : MonoBehaviour
{

    [SerializeField] private Transform[] missionPanel;

    public void SetMissionData(int missionID)
    {
        Mission mission = ProgressManager.MissionsManager.GetMissionForID( missionID );

        // Only element 0 is used, so missionPanel needs at least one entry.
        missionPanel[0].GetComponent<MissionPanelSetter>().SetMission(mission);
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

    public void DisableClaim()
    {
        missionPanel[0].GetComponent<MissionPanelSetter>().DisableClaimButton();
    }

}
