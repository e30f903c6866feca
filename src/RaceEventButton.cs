/*
 * Shows one race event on the race map as a button. SetRaceEventItem binds a RaceEventItem and
 * fills the locked and unlocked views with its name, countdown, entry fee, reward, reward icon and
 * required car sprite. Each frame, Update checks the unlock condition against the current time,
 * unlocking and redrawing when it holds, and otherwise refreshes the countdown. Pressing the
 * button passes the event to RaceMenuScript.ShowFinalRace. Every redraw also stores the button's
 * location on the event and saves race progress to disk.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class RaceEventButton : MonoBehaviour {

    [SerializeField] RaceMenuScript raceMenuScript;
    [SerializeField] GameObject lockedParent;
    [SerializeField] GameObject unlockedParent;
    [SerializeField] GameObject carIconLocked;
    [SerializeField] GameObject carIconUnlocked;
    [SerializeField] Image rewardIcon;
    [SerializeField] GameObject normalBG;
    [SerializeField] GameObject specialBG;
    [SerializeField] TextMeshProUGUI eventNameLocked;
    [SerializeField] TextMeshProUGUI eventNameUnLocked;
    [SerializeField] TextMeshProUGUI timeRemaining;
    [SerializeField] TextMeshProUGUI cost;
    [SerializeField] TextMeshProUGUI reward;
    /// <summary>
    /// Written onto the bound event by every UpdateInformation call.
    /// </summary>
    [SerializeField] RaceLocation locationType;

    private enum EventType { Normal = 0, Special = 1, }
    /// <summary>
    /// Chooses which background shows. UpdateInformation switches it to Special for event IDs above
    /// 13 and does not set it back to Normal.
    /// </summary>
    [SerializeField] EventType eventType = EventType.Normal;

    private RaceEventItem raceEventItem;

    public void SetRaceEventItem(RaceEventItem givenEvent)
    {
        // Without an event or a menu script, the component disables itself, which also stops
        // Update from running.
        if (givenEvent == null || null == raceMenuScript) {
            enabled = false;
            return;
        }
        raceEventItem = givenEvent;

        UpdateInformation();
    }

    public void SelectRace() {
        // In the RaceTime tutorial stage, the tutorial overlay switches from the event marker to
        // the event details before the race opens.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime) {
            GameObject screen = GameObject.Find("Canvas/TutorialScreen");
            screen.transform.Find("RaceEventsScreen/MapImage/EventDetails").gameObject.SetActive(true);
            screen.transform.Find("RaceEventsScreen/MapImage/Event").gameObject.SetActive(false);
        }
        raceMenuScript.ShowFinalRace(raceEventItem);
    }

    private void Update() {
        // In the RaceTime tutorial stage, this component turns itself off and stays off until
        // something re-enables it, so countdown and unlock checks stop.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime ) {
            enabled = false;
            return;
        }
        if (raceEventItem == null || null == raceMenuScript) {
            return;
        }

        // Once the unlock condition holds at DateTime.Now, the event is unlocked and the button
        // redrawn, and that redraw also saves progress.
        if (raceEventItem.IsUnlockConditionMet(DateTime.Now) && !raceEventItem.IsUnlocked) {
            raceEventItem.UnlockEvent();
            UpdateInformation();
        }

        if (!raceEventItem.IsUnlocked)
        {
            timeRemaining.text = raceEventItem.GetTimeRemainingForUnlockString(DateTime.Now);
        }
    }

    private void UpdateInformation() {
        if (raceEventItem == null || null == raceMenuScript) {
            return;
        }

        carIconUnlocked.SetActive(true);
        carIconLocked.SetActive(true);

        EnableGhostMode(false);        

        int requiredCarID = raceEventItem.RequiredCarID;
        // A non-negative RequiredCarID fixes the car. Otherwise an unlocked event shows
        // RequiredCarIDToUse, and a locked one hides both icons. Both IDs index SportsCarSprites
        // from DefaultLists.
        if (requiredCarID >= 0) {
            Debug.Log("DEBUG: [ Fixed ] Setting Car Icon to " + requiredCarID + " for race: " + raceEventItem.GetLogString());
            carIconUnlocked.GetComponent<Image>().sprite = FindObjectOfType<DefaultLists>().SportsCarSprites[requiredCarID];
            carIconLocked.GetComponent<Image>().sprite = FindObjectOfType<DefaultLists>().SportsCarSprites[requiredCarID];
 
            // The button fades to alpha 0.6 when the car ID is above LastRepairedSportsCarID. For
            // example, car 5 with last repaired car 3 gives 0.6, while car 3 gives full opacity.
            EnableGhostMode( requiredCarID > InventoryManager.SportsCars.LastRepairedSportsCarID );
        }
        else if (raceEventItem.IsUnlocked) {
            requiredCarID = raceEventItem.RequiredCarIDToUse;
            Debug.Log("DEBUG: [ Random ] Setting Car Icon to " + requiredCarID + " for race: " + raceEventItem.GetLogString());
            carIconUnlocked.GetComponent<Image>().sprite = FindObjectOfType<DefaultLists>().SportsCarSprites[requiredCarID];
            carIconLocked.GetComponent<Image>().sprite = FindObjectOfType<DefaultLists>().SportsCarSprites[requiredCarID];

            EnableGhostMode(requiredCarID > InventoryManager.SportsCars.LastRepairedSportsCarID);
        } else {
            //--- Hide if the event has not unlocked
            carIconUnlocked.SetActive(false);
            carIconLocked.SetActive(false);
        }

        //--- Assign event type from ID
        if (raceEventItem.ID > 13)
            eventType = EventType.Special;

        // IDs above 13 were marked Special just above. The reward icon uses the event's Difficulty
        // as an index into the menu's icon array.
        if (null != rewardIcon && null != raceMenuScript.RaceRewardsIcons) {
            rewardIcon.sprite = raceMenuScript.RaceRewardsIcons[raceEventItem.Difficulty];
        }

        lockedParent.SetActive(!raceEventItem.IsUnlocked);
        unlockedParent.SetActive(raceEventItem.IsUnlocked);

        normalBG.SetActive(EventType.Normal == eventType);
        specialBG.SetActive(EventType.Special == eventType);

        eventNameLocked.text = raceEventItem.Name;
        eventNameUnLocked.text = raceEventItem.Name;
        timeRemaining.text = raceEventItem.GetTimeRemainingForUnlockString(DateTime.Now);
        // The n0 format shows no decimals and uses the current culture's group separators; for
        // example, 12500 becomes 12,500 under en-US.
        cost.text = string.Empty + string.Format("{0:n0}", raceEventItem.EntryFee.Amount);
        reward.text = string.Empty + string.Format("{0:n0}", raceEventItem.GetRewardValue(1).Amount);

        raceEventItem.SetLocation(locationType);
        // Race progress is saved on every redraw, including each unlock that Update finds.
        ProgressManager.RacesManager.SaveCurrentStateToDisk();
    }

    private void EnableGhostMode(bool ghostModeStatus) {
        float alphaValue = ghostModeStatus ? 0.6f : 1f;
        transform.GetComponent<CanvasGroup>().alpha = alphaValue;
    }
}
