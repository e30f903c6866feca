/*
 * Sets up the pause screen. SetMissionData fills three mission panels from the active missions
 * when the run started from the menu. SetScreen classifies the sports car state with the same
 * codes as the death screen. While a capture is possible, it shows the capture progress group with
 * car name, icon, distance and progress, and shifts the Banner by screen aspect ratio. With no
 * capture available, it hides that group and moves Banner and MissionsGroup.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PauseMenuScript : MonoBehaviour {

    [SerializeField]
    private Transform[] missionPanels;

    public void SetMissionData()
    {
        if (!GameplayManager.instance.startedFromMenu)
            return;

        List<Mission> activeMissions = ProgressManager.MissionsManager.ActiveMissions;

        // missionPanels needs three entries; missing missions are passed as null.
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

    public void SetScreen()
    {

        // 4 captured, 3 capture available with the distance ratio at 1 or more, 2 available with
        // the ratio below 1, 5 none available.
        int topBlockType = 0;

        if (GameplayManager.instance.GetSportsCarCaptured())
            topBlockType = 4;
        else if (GameplayManager.instance.GetIsNextSportsCarAvailableToCapture())
        {
            if (GameplayManager.instance.GetDistanceLeftRatio() >= 1)
                topBlockType = 3;
            else
                topBlockType = 2;
        }
        else
            topBlockType = 5;

        if (topBlockType == 4)
        {

        }
        else if (topBlockType == 3 || topBlockType == 2)
        {
            bool badAspectRatio = false; 
            // Height over width; a 1080 by 2340 screen gives about 2.17, inside the band, so the
            // Banner sits at y 118 instead of 125.
            float aspectRatio = (1f*Screen.height)/ (1f * Screen.width);
            
            // Both bounds are exclusive; ratios of exactly 2.1 or 2.2 use the normal position.
            if(2.1 <aspectRatio && aspectRatio < 2.2)
            {
                badAspectRatio = true;
            }

            transform.Find("CarCaptureInProgressGroup").gameObject.SetActive(true);

            if (badAspectRatio)
            {
                transform.Find("Banner").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-2.75f, 118, 0);
            }
            else
            {
                transform.Find("Banner").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-2.75f, 125, 0);
            }
            
            // While a capture is in progress the missions group sits at y -11; type 5 puts it back
            // at 0.
            transform.Find("MissionsGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -11, 0);

            transform.Find("CarCaptureInProgressGroup/CarName").GetComponent<TextMeshProUGUI>().text = GameplayManager.ingameMenuController.GetSportsCarsNames(GameplayManager.instance.GetSportsCarCaptureIndex());
            transform.Find("CarCaptureInProgressGroup/CarIcon").GetComponent<UnityEngine.UI.Image>().sprite = GameplayManager.ingameMenuController.GetSportsCarSprite(GameplayManager.instance.GetSportsCarCaptureIndex());
            transform.Find("CarCaptureInProgressGroup/TotalDistance").GetComponent<TextMeshProUGUI>().text = string.Format("{0:n0}", GameplayManager.instance.GetTotalAggregateDistance()) + " m";
            // Fill equals the distance ratio; Unity clamps fillAmount to 0..1.
            transform.Find("CarCaptureInProgressGroup/ProgressBar").GetComponent<UnityEngine.UI.Image>().fillAmount = GameplayManager.instance.GetDistanceLeftRatio();

            // Only type 3 shows a status message; type 2 clears the text.
            if (topBlockType == 3)
                transform.Find("CarCaptureInProgressGroup/CarStatus").GetComponent<TextMeshProUGUI>().text = "Sports Car not Captured yet!";
            else if (topBlockType == 2)
                transform.Find("CarCaptureInProgressGroup/CarStatus").GetComponent<TextMeshProUGUI>().text = "";
        }

        else if (topBlockType == 5)
        {
            transform.Find("CarCaptureInProgressGroup").gameObject.SetActive(false);

            transform.Find("Banner").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-2.75f, 117, 0);
            transform.Find("MissionsGroup").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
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
}
