/*
 * Runs the regular race map menu. On enable, it binds each event container to one of the race
 * manager's active events, refreshes them, and restores the tab highlight. ChangeLocation picks a
 * location tab: it shows only the containers whose RaceType matches, swaps the map sprite and the
 * tab highlight, and remembers the choice for later refreshes. The tutorial stage changes several
 * paths: RaceTime opens the final race directly, choosing Day advances PreviewRace, and some
 * stages replace leaving for the garage with a cancel popup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class RaceMenuScript : BaseMenu
{
    /// <summary>
    /// Map backgrounds per location. ChangeLocation indexes them by container position, so each
    /// array must be at least as long as raceEventContainers.
    /// </summary>
    public Sprite[] neon;
    public Sprite[] snow;
    public Sprite[] desert;
    [SerializeField]
    GameObject tutorialPointer;
    [SerializeField]
    GameObject neonButtons;
    [SerializeField]
    GameObject snowButtons;
    [SerializeField]
    GameObject desertButtons;

    [SerializeField]
    GameObject neonUp;
    [SerializeField]
    GameObject snowUp;
    [SerializeField]
    GameObject desertUp;
    [SerializeField]
    GameObject raceMapImage;
    [SerializeField]
    GameObject raceEventDetails;
    [SerializeField]
    GameObject raceEventButtons;
    [SerializeField]
    GameObject[] raceEventContainers;
    [SerializeField]
    GameObject cancelRacePopUp;
    [SerializeField]
    GameObject garageButton;
    [SerializeField]
    GameObject switchDestinationPopup;

    /// <summary>
    /// Last tab chosen through ChangeLocation. Before any choice, it holds the enum's zero value.
    /// </summary>
    RaceLocation currentSelection;


    public override void OnEnabled()
    {
        // The base enable logic runs only in the PreviewRace tutorial stage.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.PreviewRace) {
            base.OnEnabled();
        }

        InitializeContainersContent();
        UpdateInformation();

        // RaceTime opens the first active event's final race at once. PreviewRace selects the Day
        // tab, and ChangeLocation then completes that tutorial stage.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime) {
            ShowFinalRace(ProgressManager.RacesManager.ActiveEvents[0]);
        } else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.PreviewRace) {
            ChangeLocation((int)RaceLocation.Day);
        }
    }
    
    private void InitializeContainersContent() {
        List<RaceEventItem> activeEvents = ProgressManager.RacesManager.ActiveEvents;

        // Binding needs exactly maxUnlockedRaceEvents active events; any other count leaves the
        // containers as they were. Container i gets active event i, so there must be no more
        // containers than events.
        if (activeEvents.Count != FindObjectOfType<GameConfigs>().maxUnlockedRaceEvents) {
            Debug.Log("DEBUG: Failed to initialize, invalid amount of active race events!!!");
            return;
        }

        for (int i = 0; i < raceEventContainers.Length; i++) {
            RaceMenuEventContainer nextContainer = raceEventContainers[i].GetComponent<RaceMenuEventContainer>();
            if (nextContainer != null) {
                nextContainer.SetRaceEventItem(activeEvents[i]);
            }
        }
    }

    public override void UpdateInformation()
    {
        Debug.Log("Dev: <color=red> raceMenuScript HUD manager null </color>");

        for (int i = 0; i < raceEventContainers.Length; i++) {
            RaceMenuEventContainer nextContainer = raceEventContainers[i].GetComponent<RaceMenuEventContainer>();
            if (nextContainer != null) {
                nextContainer.UpdateInformation();
            }
        }

        // Restores the tab highlight for the stored selection without changing which containers
        // are visible.
        switch (currentSelection) {
            case RaceLocation.Day:
                DisableBackGround(RaceLocation.Day);
                break;
            case RaceLocation.Night:
                DisableBackGround(RaceLocation.Night);
                break;
            case RaceLocation.Snow:
                DisableBackGround(RaceLocation.Snow);
                break;
            case RaceLocation.Desert:
                DisableBackGround(RaceLocation.Desert);
                break;
            default:
                DisableBackGround(0);
                break;
        }
    }

    public void GoToGarage()
    {
        // In the Repair, RaceResults and RaceTime tutorial stages, the cancel popup opens in place
        // of the garage switch.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.Repair || GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceResults || GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime) {
            cancelRacePopUp.SetActive(true);
            return;
        }

        EventManager.TriggerEvent(Constants.EVENT_SHOW_MENU, MenuType.GarageScreen);
    }

    public void ShowFastestCarMessage()
    {
        // The menu change is raised before the popup event.
        EventManager.TriggerEvent(Constants.EVENT_SHOW_MENU, MenuType.GarageScreen);
        EventManager.TriggerEvent(Constants.EVENT_SHOW_POPUP, PopupType.ACQUIRED_POPUP);
    }

    public void DisableBackGround(RaceLocation type)
    {
        // The chosen location's button group is shown and its Up object hidden; every other
        // location gets the reverse. Night and unknown values show no button group at all.
        switch (type)
        {
            case RaceLocation.Day:
                neonButtons.SetActive(true);
                neonUp.SetActive(false);
                snowButtons.SetActive(false);
                snowUp.SetActive(true);
                desertButtons.SetActive(false);
                desertUp.SetActive(true);
                break;
            case RaceLocation.Night:
                neonButtons.SetActive(false);
                neonUp.SetActive(true);
                snowButtons.SetActive(false);
                snowUp.SetActive(true);
                desertButtons.SetActive(false);
                desertUp.SetActive(true);
                break;
            case RaceLocation.Snow:
                neonButtons.SetActive(false);
                neonUp.SetActive(true);
                snowButtons.SetActive(true);
                snowUp.SetActive(false);
                desertButtons.SetActive(false);
                desertUp.SetActive(true);
                break;
            case RaceLocation.Desert:
                neonButtons.SetActive(false);
                neonUp.SetActive(true);
                snowButtons.SetActive(false);
                snowUp.SetActive(true);
                desertButtons.SetActive(true);
                desertUp.SetActive(false);
                break;
            default:
                neonButtons.SetActive(false);
                neonUp.SetActive(true);
                snowButtons.SetActive(false);
                snowUp.SetActive(true);
                desertButtons.SetActive(false);
                desertUp.SetActive(true);
                break;
        }
    }

    public void ShowCancelRacePopUp()
    {
        // Hides the cancel popup and ends the running race early through GameplayManager.
        cancelRacePopUp.SetActive(false);
        GameplayManager.instance.PrematureEndRace();
    }

    public void HideTutorialPointer()
    {
        tutorialPointer.SetActive(false);

        // Dismissing the pointer during PreviewRace also selects the Day tab, which completes the
        // stage.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.PreviewRace)
            ChangeLocation((int)RaceLocation.Day);
    }

    public void HideCancelRacePopUp()
    {
        cancelRacePopUp.SetActive(false);
    }

    public void hideCarDealershipTutorialPopUp()
    {
    }

    /// <summary>
    /// Takes a RaceLocation as an int (Day, Night, Snow or Desert); any other value shows only the
    /// first container.
    /// </summary>
    public void ChangeLocation(int locationType)
    {
        // Each container sets the map sprite from the location's array at its own index, so the
        // sprite left showing belongs to the last container index.
        for(int index = 0; index < raceEventContainers.Length; index++)
        {
            Debug.Log("Dev: <color=blue> GameController Race Menu </color>" + GameController.instance.raceMenu);
            RaceMenuEventContainer container = raceEventContainers[index].GetComponent<RaceMenuEventContainer>();

            switch (locationType)
            {
                case (int)RaceLocation.Day:
                    if (container.RaceType == RaceLocation.Day)
                    {
                        raceEventContainers[index].SetActive(true);
                    }
                    else
                    {
                        raceEventContainers[index].SetActive(false);
                    }
                    raceMapImage.GetComponent<Image>().sprite = neon[index];
                    break;
                case (int)RaceLocation.Night:
                    if (container.RaceType == RaceLocation.Night)
                    {
                        raceEventContainers[index].SetActive(true);
                    }
                    else
                    {
                        raceEventContainers[index].SetActive(false);
                    }
                    // The Night tab leaves the map sprite unchanged.
                    Debug.Log("Dev: <color=White> neon don't change background </color>");
                    break;
                case (int)RaceLocation.Snow:
                    if (container.RaceType == RaceLocation.Snow)
                    {
                        raceEventContainers[index].SetActive(true);
                    }
                    else
                    {
                        raceEventContainers[index].SetActive(false);
                    }
                    raceMapImage.GetComponent<Image>().sprite = snow[index];
                    break;
                case (int)RaceLocation.Desert:
                    if (container.RaceType == RaceLocation.Desert)
                    {
                        raceEventContainers[index].SetActive(true);
                    }
                    else
                    {
                        raceEventContainers[index].SetActive(false);
                    }
                    raceMapImage.GetComponent<Image>().sprite = desert[index];
                    break;
                default:
                    if(index == 0)
                    {
                        raceEventContainers[index].SetActive(true);
                    }
                    else
                    {
                        raceEventContainers[index].SetActive(false);
                    }
                    raceMapImage.GetComponent<Image>().sprite = neon[index];
                    break;
            }
        }

        switch (locationType)
        {
            case (int)RaceLocation.Day:
                // Choosing Day in the PreviewRace stage plays the first container's NextTrigger
                // animation and completes the tutorial stage.
                if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.PreviewRace) {
                    raceEventContainers[0].GetComponent<Animator>().SetTrigger("NextTrigger");
                    GameController.instance.tutorialManager.CompleteCurrentStage();
                }
                DisableBackGround(RaceLocation.Day);
                break;
            case (int)RaceLocation.Night:
                DisableBackGround(RaceLocation.Night);
                break;
            case (int)RaceLocation.Snow:
                DisableBackGround(RaceLocation.Snow);
                break;
            case (int)RaceLocation.Desert:
                DisableBackGround(RaceLocation.Desert);
                break;
            default:
                DisableBackGround(0);
                break;
        }
        // Stored so UpdateInformation can restore the tab state; other values select the default.
        currentSelection = ((RaceLocation)locationType);
    }
}
