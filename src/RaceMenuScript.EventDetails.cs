/*
 * Drives the race-event map screen: it fills the map's event slots from the race manager, opens a
 * locked or unlocked detail panel for a chosen race, and starts or expedites that race. The chosen
 * race is kept in myFinalRace, set by ShowFinalRace, so StartRace and ExpediteRace only work after
 * a panel has been opened for it. Arrow buttons animate the map's scroll between two fixed x
 * stops, and Update toggles the arrows and routes the Escape key to the back-button logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class RaceMenuScript : BaseMenu
{
    [SerializeField]
    private GameObject mapView;
    [SerializeField]
    private GameObject backButton;
    [SerializeField]
    private GameObject purchaseNonSucessful;
    [SerializeField]
    private RaceDetailsDisplay lockedDetailedDisplay;
    [SerializeField]
    private RaceDetailsDisplay unlockedDetailedDisplay;
    [SerializeField]
    private GameObject notEnoughCashPopoup;
    [SerializeField]
    private GameObject carRequiredNotAvailable;
    [SerializeField]
    private List<Sprite> raceMysteryBoxIcons;
    [SerializeField]
    private Transform leftArrow;
    [SerializeField]
    private Transform rightArrow;
    [SerializeField]
    private RectTransform scrollViewContent;

    [SerializeField]
    private List<RaceEventButton> raceEventSlots = new List<RaceEventButton>();

    /// <summary>
    /// Race shown in the open detail panel; read by StartRace and ExpediteRace.
    /// </summary>
    private RaceEventItem myFinalRace;

    public List<Sprite> RaceRewardsIcons => raceMysteryBoxIcons;
    /// <summary>
    /// Left scroll stop, 0 unless set elsewhere; Enable resets the map to it and MapScrollSequence
    /// uses it as one end of the slide.
    /// </summary>
    private float mapScrollLeftPosition;
    private float mapScrollRightPosition = -273.4f;

    public override void Init()
    {
        base.Init();
        // The popup payload is expected as an object array of [PopupType, RaceEventItem]; any
        // other payload or popup type is ignored.
        EventManager.StartListening(Constants.EVENT_SHOW_POPUP, data => { object[] popup = data as object[]; if (popup != null && (PopupType)popup[0] == PopupType.FINAL_RACE_LOADOUT) ShowFinalRace((RaceEventItem)popup[1]); });
        // Replaces the serialized slot list with the RaceEventButton components found under this
        // menu, in hierarchy order, so ShowEvents maps slot i to event i.
        raceEventSlots = new List<RaceEventButton>(GetComponentsInChildren<RaceEventButton>());
        ProgressManager.RacesManager.UpdateEventStatuses();
    }

    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Enable()
    {
        // Stops by string name, which only affects a slide started with the string overload, as
        // ArrowCallback does, so a running slide can't fight the position reset below.
        StopCoroutine(CoroutineNames.MapScrollSequence.ToString());
        ProgressManager.RacesManager.UpdateEventStatuses();
        unlockedDetailedDisplay.gameObject.SetActive(false);
        lockedDetailedDisplay.gameObject.SetActive(false);
        HidePurchaseNonSuccessful();
        mapView.SetActive(true);
        // Puts the map back at the left stop, keeping its vertical position.
        scrollViewContent.anchoredPosition = new Vector2(mapScrollLeftPosition, scrollViewContent.anchoredPosition.y);
        ShowEvents();
        gameObject.SetActive(true);
        backButton.SetActive(true);
        OnEnabled();

        if(GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime)
        {
            GameController.instance.tutorialManager.ShowRaceEventsMenuTutorial();
        }
    }
    private void Update()
    {
        if (scrollViewContent != null)
        {
            // Near the left end (x above -3) only the right arrow shows, near the right end (below
            // -270) only the left one; in between the arrows keep their last state.
            if (scrollViewContent.anchoredPosition.x > -3)
            {
                rightArrow.gameObject.SetActive(true);
                leftArrow.gameObject.SetActive(false);
            }
            else if (scrollViewContent.anchoredPosition.x < -270)
            {
                rightArrow.gameObject.SetActive(false);
                leftArrow.gameObject.SetActive(true);
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }

    public void ShowFinalRace(RaceEventItem raceEventItem)
    {
        myFinalRace = raceEventItem;
        // Only the panel matching the lock state is filled and shown; the other is hidden, and the
        // back button is hidden while a panel is open.
        if (myFinalRace.IsUnlocked)
        {
            unlockedDetailedDisplay.ShowEvent(myFinalRace);
        }
        else
        {
            lockedDetailedDisplay.ShowEvent(myFinalRace);
        }
        unlockedDetailedDisplay.gameObject.SetActive(myFinalRace.IsUnlocked);
        lockedDetailedDisplay.gameObject.SetActive(!myFinalRace.IsUnlocked);
        backButton.SetActive(false);
    }
    public void CancelRaceButtonCallback()
    {
        backButton.SetActive(true);
        mapView.SetActive(true);
        unlockedDetailedDisplay.gameObject.SetActive(false);
        lockedDetailedDisplay.gameObject.SetActive(false);
    }
    public void StartRace()
    {
        // You are starting the race!!
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime)
        {
            menuController.ShowMenu(MenuType.LoadingScreen);

            InventoryManager.Currencies.Deduct(myFinalRace.EntryFee);
            ProgressManager.RacesManager.HandleRaceStarted(myFinalRace);

            GameController.instance.LoadRace(myFinalRace);
            return;
        }

        Debug.Log("DEBUG: Starting: " + myFinalRace.GetLogString());
        // Needs both the entry fee and the required car at Repaired status or better; otherwise
        // the cash failure is reported before the car failure.
        if (InventoryManager.Currencies.CanAfford(myFinalRace.EntryFee) && (InventoryManager.SportsCars.GetCarForID(myFinalRace.RequiredCarIDToUse).status >= SportsCarStatus.Repaired))
        {
            menuController.ShowMenu(MenuType.LoadingScreen);

            InventoryManager.Currencies.Deduct(myFinalRace.EntryFee);
            ProgressManager.RacesManager.HandleRaceStarted(myFinalRace);

            GameController.instance.LoadRace(myFinalRace);
        }
        else if (!InventoryManager.Currencies.CanAfford(myFinalRace.EntryFee))
        {
            ShowPurchaseNonSuccessful(true);
        }
        else if (InventoryManager.SportsCars.GetCarForID(myFinalRace.RequiredCarIDToUse).status < SportsCarStatus.Repaired)
        {
            ShowPurchaseNonSuccessful(false);
        }
    }
    public void ExpediteRace()
    {
        // Expediting is only for locked races.
        if (myFinalRace.IsUnlocked)
        {
            return;
        }
        if (InventoryManager.Currencies.CanAfford(myFinalRace.ExpediteCost))
        {
            InventoryManager.Currencies.Deduct(myFinalRace.ExpediteCost);
            ProgressManager.RacesManager.ExpediteRaceCooldown(myFinalRace);
            // Re-running ShowFinalRace switches the panel to the unlocked display if the expedite
            // unlocked the race, and ShowEvents refreshes the map slots.
            ShowFinalRace(myFinalRace);
            ShowEvents();
            var timeTillAvail = myFinalRace.GetTimeRemainingForUnlock(System.DateTime.Now);
            // The notification fires at now plus the remaining unlock time, with an ID offset by
            // the race ID, so each race has its own notification.
            LocalNotificationManager.instance.ScheduleLocalNotification(System.DateTime.Now.Add(timeTillAvail), "Race Available", myFinalRace.Name + " race event is available now!", LocalNotificationManager.instance.RACE_NOTIF_ID + myFinalRace.ID);
        }
        else
        {
            ShowPurchaseNonSuccessful(true);
        }
    }
    public void ShowEvents()
    {
        var allRaces = ProgressManager.RacesManager.AllEvents;
        for (int i = 0; i < raceEventSlots.Count; i++)
        {
            // Slots past the number of events are hidden; slots with an event are filled but not
            // reactivated here.
            if (i < allRaces.Count)
            {
                raceEventSlots[i].SetRaceEventItem(allRaces[i]);
                continue;
            }
            else
            {
                raceEventSlots[i].gameObject.SetActive(false);
            }
        }
    }
    public void BackButtonCallBack()
    {
        menuController.ShowMenu(MenuType.MainMenuScreen);
    }
    public void ArrowCallback(float givenDirection)
    {
        givenDirection = Mathf.Sign(givenDirection);
        // This ensure full scroll if needed.

        ScrollRect scrollRect = GetComponentInChildren<ScrollRect>();
        // Gives the ScrollRect a strong velocity in the arrow's direction before the coroutine
        // moves the content directly.
        scrollRect.velocity = Vector2.right * 4000 * givenDirection;

        StartCoroutine(CoroutineNames.MapScrollSequence.ToString(), givenDirection);
    }
    private enum CoroutineNames
    {
        MapScrollSequence
    }
    /// <summary>
    /// Slides the map content from one stop to the other over 0.08 s of unscaled time, so it also
    /// runs when the time scale is 0. A positive direction goes from the right stop to the left
    /// stop. For example, at 0.04 s moving right to left, x = Lerp(-273.4, 0, 0.5) = -136.7. After
    /// the loop the position is snapped to the end stop, because the last step may stop short of
    /// it.
    /// </summary>
    private System.Collections.IEnumerator MapScrollSequence(float scrollDirection)
    {
        scrollDirection = Mathf.Sign(scrollDirection);
        float startPosition = mapScrollLeftPosition;
        float endPosition = mapScrollRightPosition;

        if (scrollDirection > 0)
        {
            startPosition = mapScrollRightPosition;
            endPosition = mapScrollLeftPosition;
        }

        float scrollDuration = 0.08f;
        float timeElapsed = 0.0f;
        while (timeElapsed < scrollDuration)
        {
            float xPosition = Mathf.Lerp(startPosition, endPosition, timeElapsed / scrollDuration);
            scrollViewContent.anchoredPosition = new Vector2(xPosition, scrollViewContent.anchoredPosition.y);

            yield return new WaitForEndOfFrame();
            timeElapsed += Time.unscaledDeltaTime;
        }
        scrollViewContent.anchoredPosition = new Vector2(endPosition, scrollViewContent.anchoredPosition.y);
        StopCoroutine(CoroutineNames.MapScrollSequence.ToString());
    }
    public void ShowPurchaseNonSuccessful(bool hasNoCash)
    {
        purchaseNonSucessful.SetActive(true);
        if (hasNoCash)
        {
            notEnoughCashPopoup.SetActive(true);
        }
        else
        {
            carRequiredNotAvailable.SetActive(true);
        }
    }
    public void HidePurchaseNonSuccessful()
    {
        purchaseNonSucessful.SetActive(false);
        notEnoughCashPopoup.SetActive(false);
        carRequiredNotAvailable.SetActive(false);
    }
    public void HandleAndroidBackButton()
    {
        // Escape closes the innermost open layer: with no panel open it leaves for the main menu,
        // and with the unlocked panel open any failure popup is closed before the panel itself.
        if (!lockedDetailedDisplay.gameObject.activeInHierarchy && !unlockedDetailedDisplay.gameObject.activeInHierarchy)
        {
                BackButtonCallBack();
        }
        else if (unlockedDetailedDisplay.gameObject.activeInHierarchy)
        {
            if (notEnoughCashPopoup.activeInHierarchy)
            {
                HidePurchaseNonSuccessful();
            }
            else if (carRequiredNotAvailable.activeInHierarchy)
            {
                HidePurchaseNonSuccessful();
            }
            else
            {
                CancelRaceButtonCallback();
            }
        }
        else if (lockedDetailedDisplay.gameObject.activeInHierarchy)
        {
            CancelRaceButtonCallback();
        }
    }
}
