/*
 * Runs the in-game UI for both the endless chase mode and the racing mode. It shows and hides HUD
 * parts, menus and popups, fills bars and texts from values pushed in by GameplayManager, and
 * sends button clicks and the Escape key back to GameplayManager, the inventory, ads and
 * analytics. Most full-screen panels follow one pattern: opening a panel hides `hud` and shows
 * `hudGroup`, and closing it does the reverse. The `...InFront` flags record which mission panel
 * UpdateMissionPanels should refresh. Timed effects (countdowns, flash texts, the slide-in, the
 * loading delay) run as coroutines on real time, so they keep running when Time.timeScale is
 * lowered.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Scene component reached by gameplay code; it holds references to every in-game panel and looks
/// up most HUD children by path at call time, so renaming a child in the hierarchy breaks the
/// matching Find call with a null reference.
/// </summary>
public class IngameMenuController : MonoBehaviour
{
    /// <summary>
    /// Racing-mode texts for the nitro tank; the best-opponent marker, distance label and rank
    /// label below are written by SetRacingHUD each time it is called.
    /// </summary>
    public TextMeshProUGUI rpCurrentNitroText;
    public TextMeshProUGUI rpMaxNitroText;
    [SerializeField] public RectTransform rpBestOpponentDistanceMarker;
    [SerializeField] public TextMeshProUGUI rpBestOpponentDistanceDisplay;
    [SerializeField] public TextMeshProUGUI rpRank;

    [SerializeField] GameObject deathMenu;
    [SerializeField] GameObject hud;
    [SerializeField] GameObject pauseMenu;
    [SerializeField] GameObject policeBar;
    [SerializeField] GameObject heatMeter;
    [SerializeField] GameObject bgInactive;
    [SerializeField] GameObject bgActiveEmpty;
    [SerializeField] GameObject bgActiveFill;
    [SerializeField] GameObject missionCompletedPopup;
    [SerializeField] GameObject sportsCarCapturedPopup;
    [SerializeField] GameObject busted;
    [SerializeField] GameObject copsEvaded;
    [SerializeField] GameObject policeGlow;
    [SerializeField] GameObject policeRedGlow;
    [SerializeField] GameObject policeBlueGlow;
    [SerializeField] Transform distanceBarGroup;
    [SerializeField] GameObject raceGo;
    [SerializeField] GameObject race1;
    [SerializeField] GameObject race2;
    [SerializeField] GameObject race3;
    [SerializeField] TextMeshProUGUI scoreText;
    [SerializeField] GameObject scoreBG;
    [SerializeField] TextMeshProUGUI cashText;
    [SerializeField] GameObject cashBG;
    [SerializeField] TextMeshProUGUI multiplierText;
    [SerializeField] GameObject headstartMenu;
    [SerializeField] GameObject tyreGroup;
    [SerializeField] GameObject lines3Group;
    [SerializeField] GameObject lines5Group;
    [SerializeField] GameObject quitRaceConfirmationPopup;
    [SerializeField] GameObject quitConfirmationPopup;
    [SerializeField] GameObject restartConfirmationPopup;
    [SerializeField] GameObject raceResultScreen;
    [SerializeField] GameObject deathMissionsPopup;
    [SerializeField] GameObject continuePopup;
    /// <summary>
    /// Indexed by the sports car index passed to GetSportsCarSprite and DistanceBarInit; an index
    /// outside the array throws.
    /// </summary>
    [SerializeField] Sprite[] sportsCarsSprites;
    /// <summary>
    /// Looked up by the same kind of index as the sprites; the two arrays are read independently,
    /// so their lengths are not checked against each other.
    /// </summary>
    [SerializeField] string[] sportsCarsNames;
    [SerializeField] GameObject copChaseStartedText;
    [SerializeField] GameObject copChaseEndingJumpText;
    [SerializeField] GameObject sportsCarChaseText;
    [SerializeField] GameObject carCapturedText;
    [SerializeField] GameObject noAdAvailablePopup;
    [SerializeField] GameObject messagePopup;


    /// <summary>
    /// Set by the matching Set...Menu/Popup methods so UpdateMissionPanels knows which panel to
    /// refresh; missionCompletePopupInfront is written but not read in this class.
    /// </summary>
    bool pausedMenuInFront;
    bool deathMissionsPopupInFront;
    bool missionCompletePopupInfront;
    bool headstartMenuInFront;
    /// <summary>
    /// Countdown images shown in reverse order (pause3, pause2, pause1) by
    /// ResumeFromAnyMenuCoroutine.
    /// </summary>
    [SerializeField] GameObject pause1;
    [SerializeField] GameObject pause2;
    [SerializeField] GameObject pause3;
    [SerializeField] GameObject loadingScreen;

    [SerializeField] GameObject hudGroup;
    [SerializeField] GameObject shop;
    [SerializeField] GameObject notEnoughCurrencyPopup;

    [SerializeField] GameObject adFinishWaitingBlackOverlay;

    /// <summary>
    /// wantedNitroMeterFillAmount is the target fill (0 to 1, 1 meaning a full tank), and
    /// currentNitroMeterFillAmount eases toward it each update so the meter animates instead of
    /// jumping.
    /// </summary>
    float wantedNitroMeterFillAmount;
    float currentNitroMeterFillAmount;

    /// <summary>
    /// Handles Escape (the Android back button also maps to it) by closing or opening one panel per
    /// press; the chain order sets the priority when several panels are open at once.
    /// </summary>
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // In racing mode Escape only toggles the quit-race flow, and it does nothing once the
            // race is finished; no popup below is checked in this mode.
            if(GameplayManager.instance.GetRacingMode())
            {
                if(!GameplayManager.instance.GetRaceFinished())
                {
                    if(GameplayManager.instance.gamePaused)
                    {
                        GameplayManager.instance.ResumeFromQuitConfirmationPopup();
                    }
                    else
                    {
                        GameplayManager.instance.HomeButtonRaceHUD();
                    }
                }
            }
            else if(shop.activeSelf)
            {
                SetShop(false);
            }
            else if(quitConfirmationPopup.activeSelf)
            {
                ResumeFromQuitConfirmationPopupClicked();
            }
            else if(notEnoughCurrencyPopup.activeSelf)
            {
                CancelFromNotEnoughCurrencyPopup();
            }
            else if(noAdAvailablePopup.activeSelf)
            {
                NoAdAvailablePopupOkButton();
            }
            else if(messagePopup.activeSelf)
            {
                ContinueOnMessagePopup();
            }
            else if(continuePopup.activeSelf)
            {
                ContinuePopupSkipButton();
            }
            else if(sportsCarCapturedPopup.activeSelf)
            {
                // The captured-car popup swallows Escape, so it can only be closed through its own
                // buttons.
                return;
            }
            else
            {
                // Panels that can sit over others are checked first: the headstart menu asks for
                // quit confirmation, and the missions popup is closed before the death menu under
                // it would send the player to the main menu.
                if(headstartMenu.activeSelf)
                {
                    QuitClicked();
                }
                else if(deathMissionsPopup.activeSelf)
                {
                    DeathMissionsPopupBack();
                }
                else if(deathMenu.activeSelf)
                {
                    GameplayManager.instance.MainMenu();
                }
                else if(pauseMenu.activeSelf)
                {
                    GameplayManager.instance.Resume();
                }
                else
                {
                    // If the game is already paused and none of the known panels is open, Escape
                    // is ignored rather than pausing twice.
                    if(!GameplayManager.instance.gamePaused)
                    {
                        GameplayManager.instance.PauseButton();
                    }
                }   
            }
        }
    }

    /// <summary>
    /// Resets the panels it touches. hud ends active, because SetDeathMenu(false) and
    /// SetPauseMenu(false) each call SetHUD(true) after the first SetHUD(false). hudGroup ends
    /// inactive, and HUDDisable has run on it.
    /// </summary>
    public void DisableAllMenus()
    {
        SetHUD(false);
        SetDeathMenu(false);
        SetPauseMenu(false);
        SetPoliceGlow(false);
        copsEvaded.SetActive(false);
        missionCompletedPopup.SetActive(false);
        hudGroup.SetActive(false);
        shop.SetActive(false);
    }

    /// <summary>
    /// Throws for an index outside sportsCarsSprites.
    /// </summary>
    public Sprite GetSportsCarSprite(int index)
    {
        return sportsCarsSprites[index];
    }

    public string GetSportsCarsNames(int index)
    {
        return sportsCarsNames[index];
    }

    public void SetAdFinishWaitingBlackOverlay(bool shouldEnable)
    {
        adFinishWaitingBlackOverlay.SetActive(shouldEnable);
    }

    /// <summary>
    /// Switches the HUD to the racing layout by hiding the endless-mode groups (pause button,
    /// police bar, distance bar, score, cash) and showing the race bar and nitro meter. The Home
    /// button stands in for the pause button when shouldEnablePauseButtom is true.
    /// </summary>
    public void EnabledRacingHUD(bool shouldEnablePauseButtom)
    {
        hud.transform.Find("PauseButton").gameObject.SetActive(false);
        hud.transform.Find("PoliceBarGroup").gameObject.SetActive(false);
        hud.transform.Find("DistanceBarGroup").gameObject.SetActive(false);
        hud.transform.Find("ScoreGroup").gameObject.SetActive(false);
        hud.transform.Find("CashGroup").gameObject.SetActive(false);

        SetRacingHUDPauseButton(shouldEnablePauseButtom);
        hud.transform.Find("RaceBarGroup").gameObject.SetActive(true);
        hud.transform.Find("NitroGroup").gameObject.SetActive(true);
        // Uses the last target fill, so the nitro glow and hint match the tank state left from
        // before the layout switch.
        IsNitroAvailable(wantedNitroMeterFillAmount >= 1);
    }

    public void SetRacingHUDPauseButton(bool shouldEnable)
    {
        hud.transform.Find("HomeButton").gameObject.SetActive(shouldEnable);
    }

    public void SetHUDPauseButton(bool shouldEnable)
    {
        hud.transform.Find("PauseButton").gameObject.SetActive(shouldEnable);
    }

    /// <summary>
    /// Expects both values as Image fill amounts in 0..1. When racing cars exist it also updates
    /// the best-opponent marker, the gap label and the rank, and then always refreshes the nitro
    /// meter.
    /// </summary>
    public void SetRacingHUD(float tyresValue, float distanceValue)
    {
        hud.transform.Find("TyreGroup/BGActiveFill").GetComponent<Image>().fillAmount = tyresValue;
        hud.transform.Find("RaceBarGroup/DistanceGroup/BGFill").GetComponent<Image>().fillAmount = distanceValue;

        float wholeDistance = GameplayManager.instance.GetRaceDistance();
        Transform[] allCar = GameplayManager.racingModeManager.AllCars;

        if(allCar != null)
        {
            // The marker maps the leading opponent's progress onto a fixed vertical track from
            // -24.4 to 24.8. For example, 500 covered of a 1000 race gives t = 0.5 and y = 0.2.
            // Mathf.Lerp clamps t, so progress past the finish stays at 24.8.
            float opponentsHighestDistanceCovered = GameplayManager.racingModeManager.rpGetOpponentsHighestDistaceCovered();

            float bestOpponentMarkerY = Mathf.Lerp(-24.4f, 24.8f, opponentsHighestDistanceCovered / wholeDistance);
            rpBestOpponentDistanceMarker.anchoredPosition3D = new Vector3(
                rpBestOpponentDistanceMarker.anchoredPosition3D.x,
                bestOpponentMarkerY,
                rpBestOpponentDistanceMarker.anchoredPosition3D.z
            );

            // The gap is player Z minus the best opponent's distance, rounded. For example, 480 -
            // 500 shows "-20" in red, and 0 or more shows in white.
            int distanceFromOpponent = Mathf.RoundToInt(GameplayManager.instance.GetPlayerPositionZ() - opponentsHighestDistanceCovered);
            rpBestOpponentDistanceDisplay.text = distanceFromOpponent.ToString();

            if(distanceFromOpponent < 0)
            {
                rpBestOpponentDistanceDisplay.color = Color.red;
            }
            else
            {
                rpBestOpponentDistanceDisplay.color = Color.white;
            }

            // A negative racing position is shown as 0, and the total is the number of entries in
            // AllCars, so the text reads like "2/5".
            rpRank.text = Mathf.Max(0, GameplayManager.racingModeManager.GetRacingPosition()).ToString() + "/" + allCar.Length;
        }

        rpUpdateRaceStats();
    }

    /// <summary>
    /// Reads the nitro tank of the car at AllCars[4] and drives the racing nitro meter. It is
    /// skipped when there are five or fewer entries or that slot is null or destroyed (Unity's bool
    /// conversion).
    /// </summary>
    void rpUpdateRaceStats()
    {
        if(GameplayManager.racingModeManager.AllCars != null)
        {
            if(GameplayManager.racingModeManager.AllCars.Length > 4 && GameplayManager.racingModeManager.AllCars[4])
            {
                // Both values are rounded to whole numbers before dividing. For example, 49.6 of
                // 100 becomes 50/100 = 0.5, and the meter only counts as full once the rounded
                // content equals the rounded size.
                float currentNitroInTank = Mathf.RoundToInt(GameplayManager.racingModeManager.AllCars[4].GetComponent<Vehicle>().RPNitroInTank);
                float nitroInTankMaxSzie = Mathf.RoundToInt(GameplayManager.racingModeManager.AllCars[4].GetComponent<Vehicle>().RPNitroTankSize);

                wantedNitroMeterFillAmount = (currentNitroInTank / nitroInTankMaxSzie);
                // The easing fraction is deltaTime * 3. At 60 fps that is 0.05, so the bar closes
                // 5% of the remaining gap each frame, which gives a fast start and a slow finish.
                currentNitroMeterFillAmount = Mathf.Lerp(currentNitroMeterFillAmount, wantedNitroMeterFillAmount, Time.deltaTime * 3);

                // Maps 0..1 onto 0.08..0.92 of the image, so an empty tank still shows a sliver
                // and a full one stops short of the image edge. For example, 0.5 gives 0.08 + 0.42
                // = 0.50.
                hud.transform.Find("NitroGroup/MeterFull").GetComponent<Image>().fillAmount = 0.08f + (currentNitroMeterFillAmount * 0.84f);
                IsNitroAvailable(wantedNitroMeterFillAmount >= 1);
            }
        }
    }

    /// <summary>
    /// Same meter update as rpUpdateRaceStats, but the target comes from GameplayManager's nitro
    /// percentage instead of a car's tank.
    /// </summary>
    public void UpdateNitroBar()
    {
        wantedNitroMeterFillAmount = GameplayManager.instance.GetCurrentNitroPercentage();
        currentNitroMeterFillAmount = Mathf.Lerp(currentNitroMeterFillAmount, wantedNitroMeterFillAmount, Time.deltaTime * 3);
        hud.transform.Find("NitroGroup/MeterFull").GetComponent<Image>().fillAmount = 0.08f + (currentNitroMeterFillAmount * 0.84f);

        IsNitroAvailable(wantedNitroMeterFillAmount >= 1);
    }

    /// <summary>
    /// Toggles both the glow and the double-tap hint together; callers pass true only when the
    /// target fill has reached 1.
    /// </summary>
    public void IsNitroAvailable(bool isAvailable)
    {
        hud.transform.Find("NitroGroup/Glow").gameObject.SetActive(isAvailable);
        hud.transform.Find("NitroGroup/DoubleTap").gameObject.SetActive(isAvailable);
    }

    /// <summary>
    /// Starts from the full result layout and hides everything that does not match the given
    /// position. Positions 1 and 2 keep their own text and icon and show the reward pair, while
    /// position 3 and below show only the generic line. A position of 0 or less hides nothing
    /// except the reward pair.
    /// </summary>
    public void EnableRaceResultScreen(int position, int rewardValue)
    {
        // Swaps the in-race HUD for the menu group before the result panel becomes visible.
        SetHUD(false);
        SetHUDGroup(true);
        raceResultScreen.SetActive(true);

        // The reward pair shows for first and second place only; their branches write its text.
        raceResultScreen.transform.Find("ContainerGroup/RewardText").gameObject.SetActive(position == 1 || position == 2);
        raceResultScreen.transform.Find("ContainerGroup/RewardIcon").gameObject.SetActive(position == 1 || position == 2);

        // Each position branch only hides the parts that don't belong. It relies on the other
        // parts being active in the prefab, so the screen is meant to be shown once per scene.
        if(position == 1)
        {
            raceResultScreen.transform.Find("ContainerGroup/SecondPositionText").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/SecondPositionIcon").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/LastPositionText").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/LastPositionIcon").gameObject.SetActive(false);

            raceResultScreen.transform.Find("ContainerGroup/RewardText").GetComponent<TextMeshProUGUI>().text = string.Empty + rewardValue;
        }
        else if(position == 2)
        {
            raceResultScreen.transform.Find("ContainerGroup/FirstPositionText").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/FirstPositionIcon").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/LastPositionText").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/LastPositionIcon").gameObject.SetActive(false);

            raceResultScreen.transform.Find("ContainerGroup/RewardText").GetComponent<TextMeshProUGUI>().text = string.Empty + rewardValue;
        }
        else if(position >= 3)
        {
            raceResultScreen.transform.Find("ContainerGroup/FirstPositionText").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/FirstPositionIcon").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/SecondPositionText").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/SecondPositionIcon").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/RewardText").gameObject.SetActive(false);
            raceResultScreen.transform.Find("ContainerGroup/RewardIcon").gameObject.SetActive(false);
            // LastPositionText stays visible and is rewritten below, while its icon is hidden.
            raceResultScreen.transform.Find("ContainerGroup/LastPositionIcon").gameObject.SetActive(false);

            // Only 3 gets "rd" and everything above gets "th". For example, 3 gives "You came 3rd"
            // and 5 gives "You came 5th".
            string ordinalSuffix = "rd";

            if(position > 3)
            {
                ordinalSuffix = "th";
            }

            raceResultScreen.transform.Find("ContainerGroup/LastPositionText").GetComponent<TextMeshProUGUI>().text = "You came " + position.ToString() + ordinalSuffix + "\nBetter luck next time!";
        }

        // Started by name, so StopCoroutine("TransitionFromLeft") can cancel it.
        StartCoroutine("TransitionFromLeft", raceResultScreen.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Slides a panel in from 200 units to its left onto its current anchored position, using
    /// GameplayManager's elastic-out curve. Its BG child fades in from 0 to its original alpha over
    /// the same time.
    /// </summary>
    IEnumerator TransitionFromLeft(RectTransform transformToTransition)
    {
        float transitionLength = 200;

        RectTransform bgRectTransform = transformToTransition.Find("BG").GetComponent<RectTransform>();
        Image bgImage = bgRectTransform.GetComponent<Image>();
        Color startingColor = bgImage.color;
        float finalAlpha = bgImage.color.a;
        float startingAlpha = 0;

        // The current position is taken as the final one, so the panel has to be at its resting
        // spot when the coroutine starts.
        float startingX = transformToTransition.anchoredPosition3D.x - transitionLength;
        float currentX = startingX;
        float finalX = transformToTransition.anchoredPosition3D.x;
        transformToTransition.anchoredPosition3D = new Vector3(
            currentX,
            transformToTransition.anchoredPosition3D.y ,
            transformToTransition.anchoredPosition3D.z
        );

        float lerpValue = 0;
        float evaluatedCurveValue = 0;

        while(lerpValue <= 1)
        {
            evaluatedCurveValue = GameplayManager.instance.GetElasticOut().Evaluate(lerpValue);
            // LerpUnclamped keeps curve values above 1, so the elastic curve can overshoot past
            // finalX and spring back.
            currentX = Mathf.LerpUnclamped(startingX, finalX, evaluatedCurveValue);

            transformToTransition.anchoredPosition3D = new Vector3(
                currentX,
                transformToTransition.anchoredPosition3D.y ,
                transformToTransition.anchoredPosition3D.z
            );

            bgImage.color = new Color(
                startingColor.r, 
                startingColor.g, 
                startingColor.b, 
                lerpValue * finalAlpha
            );

            // The child BG is offset by the negative of the panel's x, so it counters the slide
            // instead of moving with the panel, while only its alpha animates.
            bgRectTransform.anchoredPosition3D = new Vector3(
                -currentX,
                transformToTransition.anchoredPosition3D.y ,
                transformToTransition.anchoredPosition3D.z
            );

            // lerpValue advances by real time, so the whole transition takes about one second even
            // when Time.timeScale is low or zero.
            lerpValue += Time.unscaledDeltaTime;

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hides the HUD while the quit-race popup is up. Analytics is logged only when opening the
    /// popup in a session started from the menu.
    /// </summary>
    public void SetQuitRaceConfirmationPopup(bool shouldEnable)
    {
        hud.SetActive(!shouldEnable);
        quitRaceConfirmationPopup.SetActive(shouldEnable);

        // Analytics goes through the nav_menu event with a "menu_opened" key, the same format used
        // by the death and pause menus.
        if(shouldEnable && GameplayManager.instance.GetStartedFromMenu())
        {
            Dictionary<string, object> toLog = new Dictionary<string, object>();
            toLog.Add("menu_opened", "RacePauseMenu");
            AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.nav_menu.ToString(), toLog);
        }
    }

    public void SetQuitConfirmationPopup(bool shouldEnable)
    {
        quitConfirmationPopup.SetActive(shouldEnable);
    }

    public void QuitClicked()
    {
        SetQuitConfirmationPopup(true);
    }

    public void ResumeFromQuitConfirmationPopupClicked()
    {
        SetQuitConfirmationPopup(false);
    }

    public void SetRestartConfirmationPopup(bool shouldEnable)
    {
        restartConfirmationPopup.SetActive(shouldEnable);
    }

    public void RestartButton()
    {
        SetRestartConfirmationPopup(true);
    }

    public void NoFromRestartConfirmationPopup()
    {
        SetRestartConfirmationPopup(false);
    }

    public void SetHUD(bool shouldEnable)
    {
        hud.SetActive(shouldEnable);
    }

    /// <summary>
    /// Produces text such as "3x" from the multiplier GameplayManager reports.
    /// </summary>
    public void SetMultiplerText()
    {
        int multiplier = GameplayManager.instance.GetMultiplier();
        multiplierText.text = multiplier + "x";
    }

    /// <summary>
    /// Sets up the HUD for a new run: everything is reset, the countdown is cleared, and the group
    /// layout is chosen by mode. The loading screen then stays up for 0.2 real seconds.
    /// </summary>
    public void Init()
    {
        DisableAllMenus();
        SetHUD(true);
        SetMultiplerText();
        SetRacingText(0);

        if(GameplayManager.instance.GetRacingMode())
        {
            // Racing starts without the Home button; SetRacingHUDPauseButton turns it on later.
            EnabledRacingHUD(false);
        }
        else
        {
            hud.transform.Find("ScoreGroup").gameObject.SetActive(true);
            hud.transform.Find("CashGroup").gameObject.SetActive(true);
            hud.transform.Find("DistanceBarGroup").gameObject.SetActive(true);
            hud.transform.Find("RaceBarGroup").gameObject.SetActive(false);
            hud.transform.Find("NitroGroup").gameObject.SetActive(false);
        }

        shop.GetComponent<ShopMenuScript>().Init();
        // The loading screen is turned on after the shop has been set up and is removed by the
        // coroutine below.
        SetLoadingScreen(true);
        StartCoroutine("WaitBeforeDisablingLoadingScreen");
    }

    /// <summary>
    /// Applies motion blur right away while the loading screen still covers the view, then turns
    /// blur off and removes the screen after 0.2 real seconds.
    /// </summary>
    IEnumerator WaitBeforeDisablingLoadingScreen()
    {
        GameplayManager.postEffects.SetMotionBlurNow(true);
        yield return new WaitForSecondsRealtime(0.2f);
        GameplayManager.postEffects.SetMotionBlurNow(false);
        SetLoadingScreen(false);
    }

    /// <summary>
    /// Uses the hud/hudGroup swap and records the flag so UpdateMissionPanels refreshes this screen
    /// while it is open.
    /// </summary>
    public void SetHeadstartMenu(bool shouldEnable)
    {
        headstartMenuInFront = shouldEnable;
        SetHUD(!shouldEnable);
        SetHUDGroup(shouldEnable);
        headstartMenu.SetActive(shouldEnable);

        if(shouldEnable)
        {
            headstartMenu.GetComponent<HeadstartScreen>().SetMissionData();
            headstartMenu.GetComponent<HeadstartScreen>().SetHUD();
            headstartMenu.GetComponent<HeadstartScreen>().SetTotalHeadStarts();
        }
    }

    public void SetNitroGroup(bool shouldEnable)
    {
        hud.transform.Find("NitroGroup").gameObject.SetActive(shouldEnable);
    }

    /// <summary>
    /// Throws for an index outside sportsCarsSprites; only the icon is set here, and the fill is
    /// set through SetDistanceBarValue.
    /// </summary>
    public void DistanceBarInit(int index)
    {
        distanceBarGroup.Find("Icon").GetComponent<Image>().sprite = sportsCarsSprites[index]; 
    }

    public void SetDistanceBarValue(float value)
    {
        distanceBarGroup.Find("BGFill").GetComponent<Image>().fillAmount = value;
    }

    public void SetDistanceBar(bool shouldEnable)
    {
        distanceBarGroup.gameObject.SetActive(shouldEnable);
    }

    public void SetHeatMeterValue(float value)
    {
        heatMeter.GetComponent<Image>().fillAmount = value;
    }

    /// <summary>
    /// Swaps the inactive police bar background for the active pair and turns the glow on. The heat
    /// meter starts full when a chase begins and is emptied when it ends.
    /// </summary>
    public void SetCopChaseMode(bool shouldEnable)
    {
        bgInactive.SetActive(!shouldEnable);
        bgActiveEmpty.SetActive(shouldEnable);
        bgActiveFill.SetActive(shouldEnable);
        SetPoliceGlow(shouldEnable);

        if(shouldEnable)
        {
            heatMeter.GetComponent<Image>().fillAmount = 1;
        }
        else
        {
            heatMeter.GetComponent<Image>().fillAmount = 0;
        }
    }

    public void SetPoliceBarValue(float value)
    {
        policeBar.GetComponent<Image>().fillAmount = value;
    }

    /// <summary>
    /// Countdown display. 0 clears all, 1 shows race3, 2 shows race2, 3 shows race1 and 4 shows Go,
    /// so calling 1 to 4 in order gives 3-2-1-Go. Any other value leaves the display as it is.
    /// </summary>
    public void SetRacingText(int status)
    {
        if(status == 0)
        {
            raceGo.SetActive(false);
            race1.SetActive(false);
            race2.SetActive(false);
            race3.SetActive(false);
        }
        else if(status == 1)
        {
            raceGo.SetActive(false);
            race1.SetActive(false);
            race2.SetActive(false);
            race3.SetActive(true);
        }
        else if(status == 2)
        {
            raceGo.SetActive(false);
            race1.SetActive(false);
            race2.SetActive(true);
            race3.SetActive(false);
        }
        else if(status == 3)
        {
            raceGo.SetActive(false);
            race1.SetActive(true);
            race2.SetActive(false);
            race3.SetActive(false);
        }
        else if(status == 4)
        {
            raceGo.SetActive(true);
            race1.SetActive(false);
            race2.SetActive(false);
            race3.SetActive(false);
        }
    }

    /// <summary>
    /// Formats with thousands separators ("{0:n0}", current culture) and widens the background to
    /// fit. Length 2 maps to 22 and length 10 to 55. For example, "12,345" has 6 characters, so t =
    /// 0.5 and the width is 38.5. InverseLerp clamps, so shorter or longer texts stay at those
    /// limits.
    /// </summary>
    public void UpdateScoreOnHud(int value)
    {
        scoreText.text = string.Empty + string.Format("{0:n0}", value);

        int textCount = scoreText.text.Length;
        float lerpValue = Mathf.InverseLerp(2, 10, textCount);
        float wantedWidth = Mathf.Lerp(22, 55, lerpValue);

        scoreBG.GetComponent<RectTransform>().sizeDelta = new Vector2(wantedWidth, scoreBG.GetComponent<RectTransform>().sizeDelta.y);
    }

    /// <summary>
    /// Turns both the red and the blue glow on or off; policeGlow itself is not changed here.
    /// </summary>
    public void SetPoliceGlow(bool shouldEnable)
    {
        policeRedGlow.SetActive(shouldEnable);
        policeBlueGlow.SetActive(shouldEnable);
    }

    public void ShowCopsEvadedText()
    {
        EnableText(copsEvaded);
    }

    public void SetBustedText(bool shouldEnable)
    {
        busted.SetActive(shouldEnable);
    }

    /// <summary>
    /// Each call starts its own coroutine, so several texts can flash at the same time.
    /// </summary>
    void EnableText(GameObject textToEnable)
    {
        StartCoroutine(EvadeText(textToEnable));
    }

    /// <summary>
    /// Shows the object for 2.2 real seconds and then hides it.
    /// </summary>
    IEnumerator EvadeText(GameObject textToEnable)
    {
        textToEnable.SetActive(true);
        yield return new WaitForSecondsRealtime(2.2f);
        textToEnable.SetActive(false);
    }

    /// <summary>
    /// The popup content is configured only when it opens; closing only reverses the HUD swap.
    /// </summary>
    public void SetContinuePop(bool shouldEnable, bool showPremium, bool showAdButton)
    {
        SetHUD(!shouldEnable);
        SetHUDGroup(shouldEnable);
        continuePopup.SetActive(shouldEnable);
        
        if(shouldEnable)
        {
            continuePopup.GetComponent<ContinuePopup>().SetScreen(showPremium, showAdButton);
        }
    }

    /// <summary>
    /// Fills the screen through DeathMenuScreen when it opens and logs analytics only for sessions
    /// started from the menu.
    /// </summary>
    public void SetDeathMenu(bool shouldEnable)
    {
        SetHUD(!shouldEnable);
        SetHUDGroup(shouldEnable);
        deathMenu.SetActive(shouldEnable);

        if(shouldEnable)
        {
            deathMenu.GetComponent<DeathMenuScreen>().SetScreen();

            if(GameplayManager.instance.GetStartedFromMenu())
            {
                Dictionary<string, object> toLog = new Dictionary<string, object>();
                toLog.Add("menu_opened", "DeathMenu");
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.nav_menu.ToString(), toLog);
            }
        }
    }

    /// <summary>
    /// Besides the swap, it marks the pause menu as the panel that UpdateMissionPanels refreshes,
    /// and it fills its missions, HUD and screen on open.
    /// </summary>
    public void SetPauseMenu(bool shouldEnable)
    {
        pausedMenuInFront = shouldEnable;
        SetHUD(!shouldEnable);
        SetHUDGroup(shouldEnable);
        pauseMenu.SetActive(shouldEnable);

        if(shouldEnable)
        {
            pauseMenu.GetComponent<PauseMenuScript>().SetMissionData();
            pauseMenu.GetComponent<PauseMenuScript>().SetHUD();
            pauseMenu.GetComponent<PauseMenuScript>().SetScreen();

            if(GameplayManager.instance.GetStartedFromMenu())
            {
                Dictionary<string, object> toLog = new Dictionary<string, object>();
                toLog.Add("menu_opened", "EndlessPauseMenu");
                AnalyticsManager.instance.LogCustomEvent(CustomAnalyticsEvent.nav_menu.ToString(), toLog);
            }
        }
    }

    /// <summary>
    /// index is passed through to the popup's SetMissionData to select the completed mission.
    /// </summary>
    public void SetMissionCompletedPop(bool shouldEnable, int index)
    {
        missionCompletePopupInfront = shouldEnable;
        SetHUD(!shouldEnable);
        SetHUDGroup(shouldEnable);
        missionCompletedPopup.SetActive(shouldEnable);

        if(shouldEnable)
        {
            missionCompletedPopup.GetComponent<MissionCompletePop>().SetMissionData(index);
            missionCompletedPopup.GetComponent<MissionCompletePop>().SetHUD();
        }
    }

    /// <summary>
    /// Unlike the other popups this one doesn't touch hudGroup, so only hud is toggled.
    /// </summary>
    public void SetSportsCarCapturedPopup(bool shouldEnable)
    {
        SetHUD(!shouldEnable);
        sportsCarCapturedPopup.SetActive(shouldEnable);

        if(shouldEnable)
        {
            sportsCarCapturedPopup.GetComponent<SportsCarCapturedPopup>().SetCar();
        }
    }

    public void SetCarCapturedText(bool shouldEnable)
    {
        SetHUD(!shouldEnable);
        carCapturedText.SetActive(shouldEnable);
    }

    /// <summary>
    /// Same width rule as UpdateScoreOnHud, applied to the cash text and its background.
    /// </summary>
    public void SetCoinsHUD(int value)
    {
        cashText.text = string.Empty + string.Format("{0:n0}", value);

        int textCount = cashText.text.Length;
        float lerpValue = Mathf.InverseLerp(2, 10, textCount);
        float wantedWidth = Mathf.Lerp(22, 55, lerpValue);

        cashBG.GetComponent<RectTransform>().sizeDelta = new Vector2(wantedWidth, cashBG.GetComponent<RectTransform>().sizeDelta.y);
    }

    /// <summary>
    /// Sessions started from the menu need an available ad. The button is turned into its disabled
    /// form first, so it cannot be pressed twice, and the black overlay is shown while the doubling
    /// runs. Sessions not started from the menu double directly without the ad check or overlay.
    /// </summary>
    public void CashDoublerButton()
    {
        if(GameplayManager.instance.GetStartedFromMenu())
        {
            if(FindObjectOfType<AdPluginManager>().IsAdAvailable())
            {
                deathMenu.transform.Find("DoublerGroup/CashDoublerButton").GetComponent<GlowBlinker>().SetBlinking(false);
                deathMenu.transform.Find("DoublerGroup/CashDoublerButton").gameObject.SetActive(false);
                deathMenu.transform.Find("DoublerGroup/CashDoublerDisabled").gameObject.SetActive(true);
                deathMenu.transform.Find("DoublerGroup/ContainerMask/Sunrays").GetComponent<SimpleRotater>().enabled = false;

                SetAdFinishWaitingBlackOverlay(true);
                GameplayManager.instance.DoubleCashInDeathMenu();
            }
            else
            {
                // No ad is available: the button stays active so the player can try again after
                // closing the notice.
                SetNoAdAvailablePopup(true);
            }
        }
        else
        {
            deathMenu.transform.Find("DoublerGroup/CashDoublerButton").GetComponent<GlowBlinker>().SetBlinking(false);
            deathMenu.transform.Find("DoublerGroup/CashDoublerButton").gameObject.SetActive(false);
            deathMenu.transform.Find("DoublerGroup/CashDoublerDisabled").gameObject.SetActive(true);
            deathMenu.transform.Find("DoublerGroup/ContainerMask/Sunrays").GetComponent<SimpleRotater>().enabled = false;

            GameplayManager.instance.DoubleCashInDeathMenu();
        }
    }

    public void ShareButton()
    {
        Debug.Log("Share Button");
    }

    public void CashDoubled()
    {
        deathMenu.GetComponent<DeathMenuScreen>().CashDoubled();
    }

    public void RemoveCashDoubler()
    {
        deathMenu.GetComponent<DeathMenuScreen>().RemoveCashDoubler();
    }

    /// <summary>
    /// Refreshes at most one panel; when several flags are set, the pause menu wins, then the
    /// missions popup, then the headstart screen.
    /// </summary>
    public void UpdateMissionPanels()
    {
        if(pausedMenuInFront)
        {
            pauseMenu.GetComponent<PauseMenuScript>().SetMissionData();
            pauseMenu.GetComponent<PauseMenuScript>().SetHUD();
        }
        else if(deathMissionsPopupInFront)
        {
            deathMissionsPopup.GetComponent<DeathMissionsPopup>().SetScreen();
        }
        else if(headstartMenuInFront)
        {
            headstartMenu.GetComponent<HeadstartScreen>().SetMissionData();
            headstartMenu.GetComponent<HeadstartScreen>().SetHUD();
        }
    }

    public void SetDeathMissionsPopupFlow(bool fromDeathScreen)
    {
        deathMissionsPopup.GetComponent<DeathMissionsPopup>().SetFromDeathScreen(fromDeathScreen);
    }

    /// <summary>
    /// Hiding the group also calls HUDScript.HUDDisable, which showing does not undo.
    /// </summary>
    public void SetHUDGroup(bool shouldEnable)
    {
        hudGroup.SetActive(shouldEnable);

        if(!shouldEnable)
        {
            hudGroup.GetComponent<HUDScript>().HUDDisable();
        }
    }

    /// <summary>
    /// Shows the popup over whatever is open and records the flag for UpdateMissionPanels. Unlike
    /// the other panels it leaves hud alone and only switches hudGroup.
    /// </summary>
    public void SetDeathMissionsPopup(bool shouldEnable)
    {
        deathMissionsPopupInFront = shouldEnable;
        deathMissionsPopup.SetActive(shouldEnable);
        SetHUDGroup(shouldEnable);

        if(shouldEnable)
        {
            deathMissionsPopup.GetComponent<DeathMissionsPopup>().SetScreen();
        }
    }

    /// <summary>
    /// Closes the popup first, then lets GameplayManager decide what comes next.
    /// </summary>
    public void DeathMissionsPopupBack()
    {
        SetDeathMissionsPopup(false);
        GameplayManager.instance.MissionsScreenPopupDisabled();
    }

    /// <summary>
    /// Marks the popup as opened from the death screen before showing it, so DeathMissionsPopup
    /// knows where its back flow returns to.
    /// </summary>
    public void DeathMissionsPopupButton()
    {
        SetDeathMissionsPopupFlow(true);
        SetDeathMissionsPopup(true);
    }

    /// <summary>
    /// Does nothing in sessions not started from the menu. Otherwise it covers the screen, stops
    /// all audio and asks GameController to load the garage.
    /// </summary>
    public void GarageButton()
    {
        if(GameplayManager.instance.GetStartedFromMenu())
        {
            SetLoadingScreen(true);
            AudioManager.instance.StopAllSounds();
            GameController.instance.LoadMenu(MenuType.GarageScreen);
        }
    }

    public void RaceButton()
    {
        if(GameplayManager.instance.GetStartedFromMenu())
        {
            SetLoadingScreen(true);
            AudioManager.instance.StopAllSounds();
            GameController.instance.LoadMenu(MenuType.RaceScreen);
        }
    }

    public void ContinuePopupSkipButton()
    {
        GameplayManager.instance.ContinueSkipped();
    }

    /// <summary>
    /// In menu-started sessions the cost is read from the popup once for the check and again for
    /// the deduction; the continue happens only after the deduction. If the player can't afford it,
    /// the popup is flagged with AdOnTop and the not-enough-currency popup opens; closing that
    /// popup clears the flag again.
    /// </summary>
    public void ContinuePopupContinuePremiumButton()
    {
        if(GameplayManager.instance.startedFromMenu)
        {
            if(InventoryManager.Currencies.CanAfford(new Cost(continuePopup.GetComponent<ContinuePopup>().GetNumPremiumCost(), CurrencyType.Premium)))
            {
                InventoryManager.Currencies.Deduct(new Cost(continuePopup.GetComponent<ContinuePopup>().GetNumPremiumCost(), CurrencyType.Premium));
                GameplayManager.instance.ContinueGame(false, true);
                continuePopup.GetComponent<ContinuePopup>().IncrementContinueTries();
            }
            else
            {
                continuePopup.GetComponent<ContinuePopup>().AdOnTop(true);
                SetNotEnoughCurrency(true);
            }
        }
        else
        {
            GameplayManager.instance.ContinueGame(false, true);
            continuePopup.GetComponent<ContinuePopup>().IncrementContinueTries();
        }
    }

    public int GetNumPremiumRequiredForContinue()
    {
        return continuePopup.GetComponent<ContinuePopup>().GetNumPremiumCost();
    }

    /// <summary>
    /// In the editor the rewarded ad is skipped and the game continues at once. On devices the
    /// popup is marked as covered, the black overlay waits for the ad, and the ad flow takes over.
    /// </summary>
    public void ContinuePopupContinueAdButton()
    {
        if(Application.isEditor)
        {
            GameplayManager.instance.ContinueGame(false, true);
        }
        else
        {
            continuePopup.GetComponent<ContinuePopup>().AdOnTop(true);
            SetAdFinishWaitingBlackOverlay(true);
            FindObjectOfType<AdPluginManager>().ShowRewardedVideo(AdLocation.PTC);
        }
    }

    /// <summary>
    /// Showing flashes the text for 2.2 s through EnableText; hiding cuts it off at once, although
    /// any running timer still hides it again later.
    /// </summary>
    public void SetCopChaseStartedText(bool shouldEnable)
    {
        if(shouldEnable)
        {
            EnableText(copChaseStartedText);
        }
        else
        {
            copChaseStartedText.SetActive(false);
        }
    }

    public void SetSportsCarChaseText()
    {
        EnableText(sportsCarChaseText);
    }

    /// <summary>
    /// Writes a two-line text such as "Collect\n5 Nitros" into the sports-car chase text.
    /// </summary>
    public void SetNumNitroCollectedRequired(int number)
    {
        sportsCarChaseText.GetComponent<TextMeshProUGUI>().text = "Collect\n" + number + " Nitros";
    }

    public void ShowAggregateMessagePopupDelayed()
    {
        StartCoroutine("ShowAggregateMessagePopupAfterSomeTime");
    }

    /// <summary>
    /// Waits one real second, then polls once per frame until the player has passed Z = 25. Only
    /// then does it pause the game and open the message popup.
    /// </summary>
    IEnumerator ShowAggregateMessagePopupAfterSomeTime()
    {
        yield return new WaitForSecondsRealtime(1);

        while(GameplayManager.instance.GetPlayerPositionZ() < 25)
        {
            yield return new WaitForEndOfFrame();
        }

        GameplayManager.instance.PauseGame();
        SetMessagePopup(true);
    }

    /// <summary>
    /// Shows the popup directly without SetMessagePopup, so the message text differs and hud is
    /// hidden here. Outside menu-started sessions a built-in default name and car index 0 are used
    /// and no sound plays.
    /// </summary>
    public void ShowSingleRunDistancePopup()
    {
        SetHUD(false);
        messagePopup.SetActive(true);

        string name = "Model-V";

        int index = 0;

        if(GameplayManager.instance.GetStartedFromMenu())
        {
            index = GameplayManager.instance.GetSportsCarCaptureIndex();
            name = InventoryManager.SportsCars.GetCarForID(index).name;            
        }

        messagePopup.transform.Find("ContainerGroup/Container/Text").GetComponent<TextMeshProUGUI>().text = "The " + name + " is up ahead! Get it before they take off!";

        if(GameplayManager.instance.GetStartedFromMenu())
        {
            AudioManager.instance.PlaySoundEffect("Message");
        }
    }

    /// <summary>
    /// Outside menu-started sessions the text uses the built-in default name and a distance of
    /// 1000; the real car name and its availabilityDistance are read only when started from the
    /// menu.
    /// </summary>
    public void SetMessagePopup(bool shouldEnable)
    {
        SetHUD(!shouldEnable);
        messagePopup.SetActive(shouldEnable);

        if(shouldEnable)
        {
            string name = "Model-V";
            int distance = 1000;
            int index = 0;

            if(GameplayManager.instance.GetStartedFromMenu())
            {
                AudioManager.instance.PlaySoundEffect("Message");
                index = GameplayManager.instance.GetSportsCarCaptureIndex();
                name = InventoryManager.SportsCars.GetCarForID(index).name;
                distance = InventoryManager.SportsCars.GetCarForID(index).availabilityDistance;  
            }

            messagePopup.transform.Find("ContainerGroup/Container/Text").GetComponent<TextMeshProUGUI>().text = "Hey, someone spotted your " + name + "! If you can make it " + distance + "m, you should be close to its location";
        }
    }

    /// <summary>
    /// Hides the popup before telling GameplayManager to resume, which is also the Escape path.
    /// </summary>
    public void ContinueOnMessagePopup()
    {
        SetMessagePopup(false);
        GameplayManager.instance.ContinueOnMessagePopup();
    }

    /// <summary>
    /// The tutorial has its own resume handling; all other runs use the timed countdown below.
    /// </summary>
    public void ResumeFromAnyMenu()
    {
        if(!GameplayManager.instance.GetTutorialMode())
        {
            StartCoroutine("ResumeFromAnyMenuCoroutine");
        }
        else
        {
            GameplayManager.inGameTutorial.ResumeFromPause();
        }
    }

    /// <summary>
    /// Time scale starts easing back to 1 at once while jumping is blocked. The 3-2-1 images each
    /// stay for 0.75 real seconds, 2.25 s in total, before input returns.
    /// </summary>
    IEnumerator ResumeFromAnyMenuCoroutine()
    {
        GameplayManager.instance.LerpTimeScaleToOne(0.02f);

        GameplayManager.inputController.SetJump(false);
        pause1.SetActive(false);
        pause2.SetActive(false);
        pause3.SetActive(true);
        yield return new WaitForSecondsRealtime(0.75f);

        pause1.SetActive(false);
        pause2.SetActive(true);
        pause3.SetActive(false);
        yield return new WaitForSecondsRealtime(0.75f);

        pause1.SetActive(true);
        pause2.SetActive(false);
        pause3.SetActive(false);
        yield return new WaitForSecondsRealtime(0.75f);

        // Jump is re-enabled only outside racing mode, and it is not touched during a sports-car
        // chase, so it stays as it was then.
        if(GameplayManager.instance.GetCopChaseState() != CopChaseState.SportsChase)
        {
            GameplayManager.inputController.SetJump(!GameplayManager.instance.GetRacingMode());
        }

        pause1.SetActive(false);
        pause2.SetActive(false);
        pause3.SetActive(false);
    }

    public void SetCopChaseEndingJumpText(bool shouldEnable)
    {
        copChaseEndingJumpText.SetActive(shouldEnable);
    }

    public void SetLoadingScreen(bool shouldEnable)
    {
        loadingScreen.SetActive(shouldEnable);
    }

    /// <summary>
    /// Closing the shop while the continue popup is open clears its AdOnTop flag.
    /// </summary>
    public void SetShop(bool shouldEnable)
    {
        shop.SetActive(shouldEnable);

        if(continuePopup.activeSelf && !shouldEnable)
        {
            continuePopup.GetComponent<ContinuePopup>().AdOnTop(false);
            Debug.Log("AdOnTop False");
        }
    }

    public void ShowShop()
    {
        SetShop(true);
        shop.GetComponent<ShopMenuScript>().Enable();
        shop.GetComponent<ShopMenuScript>().ShowBundles();
    }

    /// <summary>
    /// Same AdOnTop reset as SetShop when this popup closes over the continue popup.
    /// </summary>
    public void SetNotEnoughCurrency(bool shouldEnable)
    {
        Debug.Log("SetNotEnoughCurrency : " + shouldEnable);

        notEnoughCurrencyPopup.SetActive(shouldEnable);

        if(continuePopup.activeSelf && !shouldEnable)
        {
            continuePopup.GetComponent<ContinuePopup>().AdOnTop(false);
            Debug.Log("AdOnTop False");
        }
    }

    public void CancelFromNotEnoughCurrencyPopup()
    {
        SetNotEnoughCurrency(false);
    }

    /// <summary>
    /// Hides the popup directly instead of through SetNotEnoughCurrency, so AdOnTop stays set while
    /// the shop is open; closing the shop through SetShop(false) clears it.
    /// </summary>
    public void ShopFromNotEnoughCurrencyPopup()
    {
        notEnoughCurrencyPopup.SetActive(false);
        ShowShop();
    }

    /// <summary>
    /// Returns the world position of the cash icon on the death menu.
    /// </summary>
    public Vector3 GetCashTransformPosition()
    {
        return deathMenu.transform.Find("ScoreGroup/CashGroup/Icon").position;
    }

    public void SetNoAdAvailablePopup(bool shouldEnable)
    {
        noAdAvailablePopup.SetActive(shouldEnable);
    }

    public void NoAdAvailablePopupOkButton()
    {
        SetNoAdAvailablePopup(false);
    }
}
