/*
 * Drives a staged tutorial whose current TutorialStage lives in the tutorialStage field and is
 * mirrored to PlayerPrefs as an int under "TutorialStagePP". Awake restores that stage. On first
 * launch it instead seeds the key, asks the sibling PlayerProfile to set its first-launch prefs
 * and moves to ShowStory, then starts the ad plugin through GameController. Every stage change
 * goes through SetTutorialStage, which reports real changes to analytics and saves. The Show and
 * Hide methods look up popups under Canvas/TutorialScreen by path on every call and toggle them,
 * and several also advance the stage.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake from the same GameObject, so it is hidden from the Inspector; a
    /// PlayerProfile component must be attached for the first-launch branch to work.
    /// </summary>
    [HideInInspector]
    public PlayerProfile profile;

    /// <summary>
    /// Serialized, but Awake overwrites it whenever a saved stage exists; on first launch its
    /// Inspector value decides whether moving to ShowStory counts as a change for analytics.
    /// </summary>
    [SerializeField]
    private TutorialStage tutorialStage;

    private void Awake()
    {
        profile = GetComponent<PlayerProfile>();
        // The key's presence marks a returning player; its absence is treated as first launch.
        if (PlayerPrefs.HasKey("TutorialStagePP")) {
            // The stored int is cast straight back to the enum, so the enum's underlying values
            // must stay stable or saved progress maps to a different stage.
            tutorialStage = (TutorialStage) PlayerPrefs.GetInt("TutorialStagePP");
        }
        else {
            Debug.Log("Setting First Launch");
            // Writes 0 so the key exists, then SetTutorialStage below stores the ShowStory value
            // over it.
            PlayerPrefs.SetInt("TutorialStagePP", 0);
            profile.SetPPForFirstLaunch();

            Debug.Log("Velmeria: <color=green>Show Story</color>");

            // Routed through SetTutorialStage so the first stage is saved and, when it differs
            // from the serialized value, logged.
            SetTutorialStage(TutorialStage.ShowStory);
        }

        
        // Runs on both branches, after the stage is settled.
        GameController.instance.CallAdPluginManagerInit();
    }
    

    void Start()
    {
       
    }

    /// <summary>
    /// The single entry point for stage changes: it sends tutorial_stage_started only when the
    /// stage actually differs, but always assigns and saves, so calling it again with the same
    /// stage re-saves without a duplicate event.
    /// </summary>
    public void SetTutorialStage(TutorialStage tutorialStageToSet) {
        if (tutorialStage != tutorialStageToSet) {
            // For example, moving to RaceTime sends the parameter stage = "RaceTime".
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"stage", tutorialStageToSet.ToString()}
            };
            AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.tutorial_stage_started.ToString(), parameters);
        }

        tutorialStage = tutorialStageToSet;
        // Saved as the enum's int value, which is the form Awake reads back.
        PlayerPrefs.SetInt("TutorialStagePP", (int) tutorialStageToSet);
    }

    /// <summary>
    /// Steps to the enum value one above the current one through SetTutorialStage, so the change is
    /// logged and saved; at TutorialComplete or beyond it does nothing, so this method never pushes
    /// the stage past it.
    /// </summary>
    public void CompleteCurrentStage() {
        if (tutorialStage < TutorialStage.TutorialComplete) {
            SetTutorialStage(tutorialStage + 1);
        }
    }

    public TutorialStage GetTutorialStage() {
        return tutorialStage;
    }

    #region Repair
    /// <summary>
    /// GameObject.Find returns only active objects, so this and every lookup below need
    /// Canvas/TutorialScreen to be active; Transform.Find on its children also reaches inactive
    /// ones, which is what lets hidden popups be shown.
    /// </summary>
    public void ShowRepairTutorialPopup() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var repairPopup = tutorialPopupParent.transform.Find("RepairMainScreen").gameObject;
        repairPopup.SetActive(true);
    }

    public void HideRepairTutorialPopup() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var repairPopup = tutorialPopupParent.transform.Find("RepairMainScreen").gameObject;
        repairPopup.SetActive(false);
    }

    /// <summary>
    /// Opens the garage repair popup with its RepairingText hidden until RepairInTutorialCallBack
    /// swaps it in.
    /// </summary>
    public void ShowTutoiralRepairPanelInGarage() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var repairPopup = tutorialPopupParent.transform.Find("RepairGaragePopup").gameObject;
        var repairText = tutorialPopupParent.transform.Find("RepairGaragePopup/RepairingText").gameObject;

        repairPopup.SetActive(true);
        repairText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replaces the repair button with the RepairingText once a repair starts;
    /// SetTimeRemainingInRepairText then updates that text.
    /// </summary>
    public void RepairInTutorialCallBack() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var repairButton = tutorialPopupParent.transform.Find("RepairGaragePopup/RepairButton").gameObject;
        var repairText = tutorialPopupParent.transform.Find("RepairGaragePopup/RepairingText").gameObject;

        repairButton.SetActive(false);
        repairText.SetActive(true);
    }

    /// <summary>
    /// Moves the stage to RaceTime and swaps the garage repair popup for the race popup; the popup
    /// is set active here and then deactivated by HideTutoiralRepairPanelInGarage, so it ends
    /// hidden.
    /// </summary>
    public void RepairTutorialComplete() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var repairPopup = tutorialPopupParent.transform.Find("RepairGaragePopup").gameObject;

        repairPopup.SetActive(true);
        SetTutorialStage(TutorialStage.RaceTime);

        HideTutoiralRepairPanelInGarage();
        ShowRaceTutorialInGarage();
    }

    public void HideTutoiralRepairPanelInGarage() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var repairPopup = tutorialPopupParent.transform.Find("RepairGaragePopup").gameObject;
        repairPopup.SetActive(false);
    }
    /// <summary>
    /// Prefixes the given text, so "2m" becomes "Repairing 2m"; the RepairingText object needs a
    /// TextMeshProUGUI component.
    /// </summary>
    public void SetTimeRemainingInRepairText(string timeRemaining) {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var repairText = tutorialPopupParent.transform.Find("RepairGaragePopup/RepairingText").gameObject;
        repairText.GetComponent<TextMeshProUGUI>().text = "Repairing " + timeRemaining;
    }
    #endregion

    #region Race
    public void ShowRaceTutorialInGarage() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var race = tutorialPopupParent.transform.Find("RaceGaragePopup").gameObject;
        race.SetActive(true);
    }
    public void HideRaceTutorialInGarage() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var race = tutorialPopupParent.transform.Find("RaceGaragePopup").gameObject;
        race.SetActive(false);
    }
    public void ShowRaceTutorialInMainMenu() { 
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var race = tutorialPopupParent.transform.Find("RaceMainScreen").gameObject;
        race.SetActive(true);
    }
    public void HideRaceTutorialInMainMenu() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var race = tutorialPopupParent.transform.Find("RaceMainScreen").gameObject;
        race.SetActive(false);
    }
    /// <summary>
    /// Shows the race events screen with its Event entry visible and EventDetails hidden, then
    /// gives that entry's RaceEventButton a race built here in code.
    /// </summary>
    public void ShowRaceEventsMenuTutorial() {
        var tutorialPopupParent = GameObject.Find("Canvas/TutorialScreen");
        var race = tutorialPopupParent.transform.Find("RaceEventsScreen").gameObject;
        race.SetActive(true);

        var eventScreen = tutorialPopupParent.transform.Find("RaceEventsScreen/MapImage/Event").gameObject;
        eventScreen.SetActive(true);

        var eventDetailScreen = tutorialPopupParent.transform.Find("RaceEventsScreen/MapImage/EventDetails").gameObject;
        eventDetailScreen.SetActive(false);

        // uid 0 and requiredCarID 0 tie this race to id 0; it costs 5 Standard, pays 2 and 1
        // Premium, and uses cooldown scheduling with a one-second cooldown and 1000 attempts.
        RaceData raceData = new RaceData();
        raceData.uid = 0;
        raceData.name = "First Race";
        raceData.requiredCarID = 0;
        raceData.cooldownPeriod = System.TimeSpan.FromSeconds(1);
        raceData.attemptsAllowed = 1000;
        raceData.cost = new Cost(5, CurrencyType.Standard);
        raceData.rewards = new List<Cost>
        {
            new Cost(2, CurrencyType.Premium),
            new Cost(1, CurrencyType.Premium)
        };
        raceData.difficulty = 0;
        raceData.distance = 2000;
        raceData.location = RaceLocation.Desert;
        raceData.opponentsNames = new List<string>
        {
            "abahS",
            "qiraT"
        };
        raceData.validMonths = new List<int>();
        raceData.validDaysOfWeek = new List<int>();
        raceData.validHours = new List<int>();
        raceData.scheduleType = RaceScheduleType.Cooldown;

        RaceEventItem raceEventItem = new RaceEventItem();
        // The RaceData is wrapped in a RaceEventItem through Initialize before the button receives
        // it.
        raceEventItem.Initialize(raceData);

        eventScreen.GetComponent<RaceEventButton>().SetRaceEventItem(raceEventItem);
    }

    /// <summary>
    /// Jumps straight to UpgradeSpeed, whatever the current stage is.
    /// </summary>
    public void RaceTutorialCompleted() {
        SetTutorialStage(TutorialStage.UpgradeSpeed);
    }
    #endregion

    #region UpgradeTutorial
    public void ShowUpgradeMainMenu() {
        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        var upgradeMainScreen = tutorialScreen.transform.Find("UpgradeMainScreen").gameObject;
        upgradeMainScreen.SetActive(true);
    }

    public void HideUpgradeMainMenu() {
        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        var upgradeMainScreen = tutorialScreen.transform.Find("UpgradeMainScreen").gameObject;
        upgradeMainScreen.SetActive(false);
    }

    /// <summary>
    /// Shows the upgrade popup with only its Speed child active; unlike the health and tyre
    /// variants, it leaves the stage unchanged.
    /// </summary>
    public void ShowUpgradeSpeedGarageMenu() {
        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        var upgradeGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup").gameObject;
        upgradeGaragePopup.SetActive(true);

        var speedGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Speed").gameObject;
        speedGaragePopup.SetActive(true);

        var armourGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Armour").gameObject;
        armourGaragePopup.SetActive(false);

        var tyresGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Tyres").gameObject;
        tyresGaragePopup.SetActive(false);
    }

    /// <summary>
    /// Sets UpgradeHealth first, then shows the upgrade popup with only Armour active.
    /// </summary>
    public void ShowUpgradeHealthGarageMenu() {
        SetTutorialStage(TutorialStage.UpgradeHealth);

        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        var upgradeGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup").gameObject;
        upgradeGaragePopup.SetActive(true);

        var speedGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Speed").gameObject;
        speedGaragePopup.SetActive(false);

        var armourGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Armour").gameObject;
        armourGaragePopup.SetActive(true);

        var tyresGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Tyres").gameObject;
        tyresGaragePopup.SetActive(false);
    }

    /// <summary>
    /// Sets UpgradeTyre, then shows the upgrade popup with only Tyres active.
    /// </summary>
    public void ShowUpgradeTiresGarageMenu() {
        SetTutorialStage(TutorialStage.UpgradeTyre);
        
        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        var upgradeGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup").gameObject;
        upgradeGaragePopup.SetActive(true);

        var speedGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Speed").gameObject;
        speedGaragePopup.SetActive(false);

        var armourGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Armour").gameObject;
        armourGaragePopup.SetActive(false);

        var tyresGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup/Tyres").gameObject;
        tyresGaragePopup.SetActive(true);
    }

    /// <summary>
    /// Closing the upgrade popup also marks UpgradeComplete, so any caller that hides it advances
    /// the stage.
    /// </summary>
    public void HideUpgradeGarageMenu() {
        SetTutorialStage(TutorialStage.UpgradeComplete);
        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        var upgradeGaragePopup = tutorialScreen.transform.Find("UpgradeGaragePopup").gameObject;
        upgradeGaragePopup.SetActive(false);        
    }
    #endregion

    #region Unlock
    /// <summary>
    /// Calls HideUpgradeGarageMenu first, so the stage passes through UpgradeComplete before
    /// landing on UnlockComplete; one call can therefore log two analytics events.
    /// </summary>
    public void ShowUnlockPanel() {
        HideUpgradeGarageMenu();
        SetTutorialStage(TutorialStage.UnlockComplete);
        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        var unlockPopup = tutorialScreen.transform.Find("CarUnlockedGaragePopup").gameObject;
        unlockPopup.SetActive(true);

        var unlockPanel = tutorialScreen.transform.Find("CarUnlockedGaragePopup/UnlockPanel").gameObject;
        unlockPanel.GetComponent<CarUnlockState>().SetText(0);
    }
    #endregion

    #region Rapida
    public void ShowRapida() {
        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        var rapidaPopup = tutorialScreen.transform.Find("RapidaUnlcoked").gameObject;
        rapidaPopup.SetActive(true);
    }
    #endregion

    #region FINISH
    /// <summary>
    /// Saves TutorialComplete before deactivating TutorialScreen; after that, GameObject.Find can
    /// no longer locate the screen, so the lookups in the other methods find nothing.
    /// </summary>
    public void FinishTutorial() {
        SetTutorialStage(TutorialStage.TutorialComplete);

        var tutorialScreen = GameObject.Find("Canvas/TutorialScreen");
        tutorialScreen.SetActive(false);
    }
    #endregion
}
