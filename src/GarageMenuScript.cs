/*
 * Runs a garage screen where the player browses a row of display cars, repairs them, buys speed,
 * health and tyre upgrades, and watches a rewarded video to shorten a repair. Init instantiates
 * one display object per prefab and pairs each with the inventory car at the same index. Enable
 * selects a car, and the next and previous buttons or swipes then move carIncrementer, which every
 * callback uses to index carsDataList. After each state change UpdateUIFor redraws the panels from
 * the car's status and starts a once-a-second coroutine that counts down an active repair and
 * completes it when the time runs out. Update spins the cars, eases the camera toward its target
 * and shows the expedite button from canShowExpediteButton, which UpdateUIFor, the ad cooldown
 * check and the ad callback all write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

public class GarageMenuScript : BaseMenu
{
    /// <summary>
    /// Shown while a rewarded video is requested in WatchAdButtonCallBack and hidden again in
    /// OnRewardeVideoClosedCallHandler, whatever the video's outcome.
    /// </summary>
    [SerializeField]
    private GameObject AdWaitingOverlay;

    private bool adCoolDownTimer = false;
    /// <summary>
    /// End of the ad cooldown, set to now plus AdCoolDownTimeValue when a video is requested and
    /// also written to the profile; CheckAdCoolDownTimer reads the profile copy, not this field.
    /// </summary>
    private DateTime adCoolDownTimerEndValue = new DateTime();
    /// <summary>
    /// Cooldown length, set to 30 minutes in Enable, so it is a zero span until Enable has run at
    /// least once.
    /// </summary>
    private TimeSpan AdCoolDownTimeValue;

    public GameObject carList;
    /// <summary>
    /// Filled in Init in prefab load order, so entry i holds the car initialised from
    /// InventoryManager.SportsCars.CarsList[i]. UpdateUIFor also indexes this list by data.uid,
    /// which relies on each car's uid matching its position.
    /// </summary>
    public List<GarageDisplayCars> carsDataList = new List<GarageDisplayCars>();

    [SerializeField]
    private TextMeshProUGUI coinAmount;
    [SerializeField]
    private TextMeshProUGUI gearAmount;
    [SerializeField]
    private TextMeshProUGUI cashAmount;

    /// <summary>
    /// Shown together with blackOverlay when an upgrade can't be afforded;
    /// NotEnoughCurrencyOkCallback hides both.
    /// </summary>
    [SerializeField]
    private GameObject notEnoughCurrency;
    [SerializeField]
    private GameObject blackOverlay;
    /// <summary>
    /// Parent of every display car; Update rotates this transform, so all cars spin together.
    /// </summary>
    [SerializeField]
    private Transform carsParent;

    private SportsCarData[] tempData = new SportsCarData[12];
    /// <summary>
    /// Index of the shown car in carsDataList. Enable clamps it to 0..11, and the navigation
    /// callbacks keep it within 0..Count-1.
    /// </summary>
    private int carIncrementer;

    [SerializeField]
    private GameObject nextButton;
    [SerializeField]
    private GameObject previousButton;

    [SerializeField]
    private TextMeshProUGUI carName;

    [SerializeField]
    private TextMeshProUGUI repairUpgradeButtonText;
    [SerializeField]
    private TextMeshProUGUI remainingTimeInRepairText;
    [SerializeField]
    private TextMeshProUGUI repairSmallText;
    [SerializeField]
    private TextMeshProUGUI upgradeText;
    [SerializeField]
    private TextMeshProUGUI repairingText;
    [SerializeField]
    private Button repairAndUpgradeButton;

    /// <summary>
    /// This group and carUpgradesUnLockedGroupBGImage are always switched in opposite directions by
    /// UpdateUIFor, so only one is visible.
    /// </summary>
    [SerializeField]
    private GameObject carUpgradesLockedGroupImage;
    [SerializeField]
    public GameObject carUpgradesUnLockedGroupBGImage;

    [SerializeField]
    private Button carSpeedUpgradeButton;
    [SerializeField]
    private Button carHealthUpgradeButton;
    [SerializeField]
    private Button carTyresUpgradeButton;

    [SerializeField]
    private Image carSpeedUpgradeCheck;
    [SerializeField]
    private Image carHealthUpgradeCheck;
    [SerializeField]
    private Image carTyresUpgradeCheck;

    [SerializeField]
    private Image carSpeedLockedImage;
    [SerializeField]
    private Image carHealthLockedImage;
    [SerializeField]
    private Image carTyresLockedImage;

    [SerializeField]
    private TextMeshProUGUI speedAmountText;
    [SerializeField]
    private TextMeshProUGUI healthAmountText;
    [SerializeField]
    private TextMeshProUGUI tyresAmountText;

    [SerializeField]
    private Image speedProgressBar;
    [SerializeField]
    private Image healthProgressBar;
    [SerializeField]
    private Image tyresProgressBar;

    [SerializeField]
    private Image speedLockedProgressBar;
    [SerializeField]
    private Image healthLockedProgressBar;
    [SerializeField]
    private Image tyresLockedProgressBar;

    [SerializeField]
    private Button expediteAdButton;

    [SerializeField]
    private TextMeshProUGUI scoreMultipler;

    [SerializeField]
    private CarUnlockState carUnlockState;
    [SerializeField]
    private GameObject yellowLine;
    /// <summary>
    /// Eased toward target by Update while canLerpPos is set.
    /// </summary>
    [SerializeField]
    private GameObject garageCamera;
    /// <summary>
    /// Receives the TimeExpedite trigger when a finished video shortens a repair.
    /// </summary>
    [SerializeField]
    private Animator repairTimeAnimator;

    /// <summary>
    /// Only Update reads this, mirroring it onto expediteAdButton every frame.
    /// </summary>
    private bool canShowExpediteButton;

    #region Tutorial
    bool repairTimerStarted = true;
    bool tempUnlocked = true;
    #endregion
    /// <summary>
    /// Found once in Init and used to show the rewarded video.
    /// </summary>
    private AdPluginManager adManager;
    private FireBaseDynamicLinkInitializer localNotificationObject;

    /// <summary>
    /// Set by Enable and cleared by Update once the camera is within 0.005 units of target.
    /// </summary>
    bool canLerpPos = false;
    Vector3 normalPos;
    Vector3 accessoriesPos;
    Vector3 target;
    Quaternion normalRot;
    Quaternion accessoryRot;
    Quaternion targetRot;

    /// <summary>
    /// Swipes are handled only while the screen is active. Hiding the not-enough-currency popup
    /// here means the screen never opens with a leftover dialog.
    /// </summary>
    private void OnEnable()
    {
        SwipeDetector.OnSwipe += SwipeDetector_OnSwipe;

        NotEnoughCurrencyOkCallback();
    }

    private void OnDisable()
    {
        // Unsubscribing on disable stops swipes on other screens from changing the selection here,
        // and stops a second handler from being added on the next enable.
        SwipeDetector.OnSwipe -= SwipeDetector_OnSwipe;
    }

    /// <summary>
    /// Redraws every panel for one car. Speed and health bars are scaled from a 0..100 range and
    /// tyres from 0..20; for example, a tyre value of 15 gives a fill of 0.75.
    /// </summary>
    private void UpdateUIFor(SportsCarData data)
    {
        carName.SetText(data.name);
        // Each stat array is indexed by the car's current level, so every level must stay within
        // its array's length.
        speedProgressBar.fillAmount = data.speed[data.speedLevel] / 100f;
        healthProgressBar.fillAmount = data.health[data.healthLevel] / 100f;
        tyresProgressBar.fillAmount = data.tyreHealth[data.tyreHealthLevel] / 20f;

        Debug.Log("DEBUG: Car " + data.name + " Status: " + data.status.ToString());

        // An Unlocked car gets the repair controls, Repaired and ProgressComplete share the
        // upgrade layout, and Locked or any other status gets the locked bars.
        switch (data.status)
        {
            case SportsCarStatus.Unlocked:
                {
                    // The expedite offer stays hidden unless the repairing branch below turns it
                    // on.
                    canShowExpediteButton = false;

                    speedProgressBar.gameObject.SetActive(true);
                    healthProgressBar.gameObject.SetActive(true);
                    tyresProgressBar.gameObject.SetActive(true);

                    speedLockedProgressBar.gameObject.SetActive(false);
                    healthLockedProgressBar.gameObject.SetActive(false);
                    tyresLockedProgressBar.gameObject.SetActive(false);

                    carSpeedLockedImage.gameObject.SetActive(false);
                    carHealthLockedImage.gameObject.SetActive(false);
                    carTyresLockedImage.gameObject.SetActive(false);

                    carSpeedUpgradeButton.enabled = true;
                    carSpeedUpgradeCheck.enabled = false;
                    carHealthUpgradeButton.enabled = true;
                    carHealthUpgradeCheck.enabled = false;
                    carTyresUpgradeCheck.enabled = true;
                    carTyresUpgradeCheck.enabled = false;

                    upgradeText.gameObject.SetActive(false);
                    repairingText.gameObject.SetActive(false);

                    yellowLine.SetActive(false);

                    // The upgrade buttons are hidden, so an Unlocked car can be repaired but not
                    // upgraded from here.
                    carSpeedUpgradeButton.gameObject.SetActive(false);
                    carHealthUpgradeButton.gameObject.SetActive(false);
                    carTyresUpgradeButton.gameObject.SetActive(false);

                    carSpeedLockedImage.gameObject.SetActive(true);
                    carHealthLockedImage.gameObject.SetActive(true);
                    carTyresLockedImage.gameObject.SetActive(true);

                    // With no repair running, the REPAIR button is offered, the upgrade group
                    // shows as locked and the countdown texts are hidden.
                    if (!data.isRepairInProgress)
                    {
                        repairAndUpgradeButton.gameObject.SetActive(true);

                        repairSmallText.gameObject.SetActive(false);
                        remainingTimeInRepairText.gameObject.SetActive(false);

                        repairUpgradeButtonText.gameObject.SetActive(true);
                        repairUpgradeButtonText.SetText("REPAIR");

                        repairAndUpgradeButton.enabled = true;

                        // These override the lock icons turned on just above, so an idle car shows
                        // no lock icons.
                        carSpeedLockedImage.gameObject.SetActive(false);
                        carHealthLockedImage.gameObject.SetActive(false);
                        carTyresLockedImage.gameObject.SetActive(false);

                        carUpgradesLockedGroupImage.SetActive(true);
                        carUpgradesUnLockedGroupBGImage.SetActive(false);

                        repairingText.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Replays the same RepairStart trigger that RepairButtonCallBack fires, so
                        // a car already under repair shows its repair state when it is selected
                        // again. The countdown texts filled by UpdateRepairProgress replace the
                        // button.
                        repairAndUpgradeButton.gameObject.GetComponent<Animator>().SetTrigger("RepairStart");
                        canShowExpediteButton = true;

                        repairAndUpgradeButton.gameObject.SetActive(false);
                        repairUpgradeButtonText.gameObject.SetActive(false);

                        repairSmallText.SetText("REPAIRING");

                        repairSmallText.gameObject.SetActive(true);
                        remainingTimeInRepairText.gameObject.SetActive(true);

                        repairAndUpgradeButton.enabled = false;

                        carSpeedLockedImage.gameObject.SetActive(true);
                        carHealthLockedImage.gameObject.SetActive(true);
                        carTyresLockedImage.gameObject.SetActive(true);

                        carUpgradesLockedGroupImage.SetActive(false);
                        carUpgradesUnLockedGroupBGImage.SetActive(true);

                        repairingText.gameObject.SetActive(true);

                        yellowLine.gameObject.SetActive(true);
                    }
                }
                break;
            case SportsCarStatus.Repaired:
            case SportsCarStatus.ProgressComplete:
                {
                    canShowExpediteButton = false;

                    // Costs are always read from index 1 of each cost array, whatever the current
                    // level; the affordability checks in the button callbacks use the same index.
                    speedAmountText.SetText(data.speedUpgradeCost[1].Amount.ToString());
                    healthAmountText.SetText(data.healthUpgradeCost[1].Amount.ToString());
                    tyresAmountText.SetText(data.tyreHealthUpgradeCost[1].Amount.ToString());

                    carSpeedUpgradeButton.gameObject.SetActive(true);
                    carHealthUpgradeButton.gameObject.SetActive(true);
                    carTyresUpgradeButton.gameObject.SetActive(true);


                    carSpeedLockedImage.gameObject.SetActive(false);
                    carHealthLockedImage.gameObject.SetActive(false);
                    carTyresLockedImage.gameObject.SetActive(false);

                    // At or above the maximum level, the button is disabled, the check is shown,
                    // the cost is replaced by "Upgraded!" and the display car is told about the
                    // upgrade.
                    if (data.speedLevel >= data.MaximumSpeedLevel)
                    {
                        carSpeedUpgradeButton.enabled = false;
                        carSpeedUpgradeCheck.enabled = true;
                        speedAmountText.SetText("Upgraded!");

                        carsDataList[data.uid].SpeedUpgrade();
                    }

                    if (data.healthLevel >= data.MaximumHealthLevel)
                    {
                        carHealthUpgradeButton.enabled = false;
                        carHealthUpgradeCheck.enabled = true;
                        healthAmountText.SetText("Upgraded!");

                        carsDataList[data.uid].ArmourUpgrade();
                    }

                    if (data.tyreHealthLevel >= data.MaximumTyreHealthLevel)
                    {
                        carTyresUpgradeButton.enabled = false;
                        carTyresUpgradeCheck.enabled = true;
                        tyresAmountText.SetText("Upgraded!");

                        carsDataList[data.uid].TyreUpgrade();
                    }

                    speedProgressBar.gameObject.SetActive(true);
                    healthProgressBar.gameObject.SetActive(true);
                    tyresProgressBar.gameObject.SetActive(true);

                    speedLockedProgressBar.gameObject.SetActive(false);
                    healthLockedProgressBar.gameObject.SetActive(false);
                    tyresLockedProgressBar.gameObject.SetActive(false);

                    // These flags are applied to all three buttons and checks, so after the blocks
                    // above the enabled states are the same whichever path ran; those blocks only
                    // add the text and the display-car call.
                    bool speedUpgraded = data.speedLevel >= data.MaximumSpeedLevel;
                    bool healthUpgraded = data.healthLevel >= data.MaximumHealthLevel;
                    bool tyresUpgraded = data.tyreHealthLevel >= data.MaximumTyreHealthLevel;

                    carSpeedUpgradeButton.enabled = !speedUpgraded ? true : false;
                    carSpeedUpgradeCheck.enabled = speedUpgraded ? true : false;
                    carHealthUpgradeButton.enabled = !healthUpgraded ? true : false;
                    carHealthUpgradeCheck.enabled = healthUpgraded ? true : false;
                    carTyresUpgradeButton.enabled = !tyresUpgraded ? true : false;
                    carTyresUpgradeCheck.enabled = tyresUpgraded ? true : false;

                    carUpgradesUnLockedGroupBGImage.SetActive(true);
                    carUpgradesLockedGroupImage.SetActive(false);

                    repairAndUpgradeButton.gameObject.SetActive(false);
                    repairingText.gameObject.SetActive(false);
                    repairSmallText.gameObject.SetActive(false);
                    remainingTimeInRepairText.gameObject.SetActive(false);

                    upgradeText.gameObject.SetActive(true);
                    yellowLine.SetActive(true);
                }
                break;
            // Locked and unknown statuses share one layout: locked bars, locked upgrade group and
            // no repair or upgrade controls.
            case SportsCarStatus.Locked:
            default:
                {
                    upgradeText.gameObject.SetActive(false);
                    yellowLine.SetActive(false);
                    repairingText.gameObject.SetActive(false);
                    repairSmallText.gameObject.SetActive(false);
                    remainingTimeInRepairText.gameObject.SetActive(false);

                    canShowExpediteButton = false;

                    speedProgressBar.gameObject.SetActive(false);
                    healthProgressBar.gameObject.SetActive(false);
                    tyresProgressBar.gameObject.SetActive(false);

                    speedLockedProgressBar.gameObject.SetActive(true);
                    healthLockedProgressBar.gameObject.SetActive(true);
                    tyresLockedProgressBar.gameObject.SetActive(true);

                    carUpgradesUnLockedGroupBGImage.SetActive(false);
                    carUpgradesLockedGroupImage.SetActive(true);

                    repairAndUpgradeButton.gameObject.SetActive(false);

                    carSpeedLockedImage.gameObject.SetActive(false);
                    carHealthLockedImage.gameObject.SetActive(false);
                    carTyresLockedImage.gameObject.SetActive(false);
                }
                break;
        }

        // Refreshed for every status. carUnlockState receives the shown car's index, not its data.
        SetScoreMultiplier(ProgressManager.Stats.ScoreMultiplier.ToString());
        carUnlockState.SetText(carIncrementer);

        // Forces a canvas layout rebuild so the text changes above are laid out in this same
        // frame.
        Canvas.ForceUpdateCanvases();

        // Starting the coroutine by name lets UpdateRepairProgress stop it with the string
        // overload. Every call starts another countdown; when the shown car is not being repaired,
        // the first tick stops it.
        StartCoroutine("StartCountdown");
    }

    /// <summary>
    /// After the base setup, loads every prefab under the sports-car resource path and instantiates
    /// each one under carsParent. Each instance is bound to the inventory car at the same index, so
    /// CarsList must have at least as many entries as there are prefabs.
    /// </summary>
    public override void Init()
    {
        base.Init();
        adManager = FindObjectOfType<AdPluginManager>();

        Debug.Log("Admanager::" + adManager);

        GameObject[] carPrefabs = Resources.LoadAll<GameObject>("Prefabs/SportsCarsNew");

        for (int i = 0; i < carPrefabs.Length; i++)
        {
            GameObject carObject = Instantiate(carPrefabs[i]);
            // Assigning transform.parent keeps the world position, so the local position and scale
            // are reset afterwards to place the car at the parent's origin at unit size.
            carObject.transform.parent = carsParent;
            carObject.transform.localPosition = Vector3.zero;
            carObject.transform.localScale = Vector3.one;
            carObject.SetActive(false);
            carsDataList.Add(carObject.GetComponent<GarageDisplayCars>());
            carsDataList[i].Init(InventoryManager.SportsCars.CarsList[i]);
        }
    }

    #region Repair Count Down

    /// <summary>
    /// Runs UpdateRepairProgress at once and then roughly once a second until it is stopped by
    /// name. WaitForSeconds uses scaled time, so the ticks slow down or pause with Time.timeScale.
    /// </summary>
    public IEnumerator StartCountdown()
    {
        while (true)
        {
            UpdateRepairProgress();
            //Run every second
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// The remaining time is the repair end minus local DateTime.Now. Only the Hours, Minutes and
    /// Seconds components are printed, so 1 h 5 min 9.7 s shows as "01:05:09" because the fraction
    /// is dropped.
    /// </summary>
    private void UpdateRepairProgress()
    {
        if (carsDataList[carIncrementer].CarData.isRepairInProgress)
        {
            TimeSpan remainingRepairTime = carsDataList[carIncrementer].CarData.repairEndTime.Subtract(DateTime.Now);
            if (remainingRepairTime.TotalSeconds > 0)
            {
                string remainingTimeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingRepairTime.Hours, remainingRepairTime.Minutes, remainingRepairTime.Seconds);

                remainingTimeInRepairText.SetText(remainingTimeText);
                repairingText.SetText("Repairing " + remainingTimeText);

                // Only the car at index 0 also feeds its countdown to the tutorial manager.
                if (carIncrementer == 0)
                {
                    GameController.instance.tutorialManager.SetTimeRemainingInRepairText(remainingTimeText);
                }
            }
            else
            {
                // When time is up, the repair is completed in the inventory, and the redraw
                // switches to the upgrade layout. The redraw starts another countdown, and
                // stopping by name afterwards ends that one too, since the repaired car has
                // nothing left to count.
                InventoryManager.SportsCars.CompleteRepair(carsDataList[carIncrementer].CarData.uid);

                UpdateUIFor(carsDataList[carIncrementer].CarData);

                StopCoroutine("StartCountdown");

                // Finishing the repair of the index 0 car also completes the repair tutorial.
                if (carIncrementer == 0)
                {
                    Debug.Log("Velmeria: <color=green>Repair Tutorial Complete</color>");
                    GameController.instance.tutorialManager.RepairTutorialComplete();
                }
            }
        }
        else
        {
            // With no repair running the loop ends; the next UpdateUIFor starts it again.
            StopCoroutine("StartCountdown");
        }
    }

    #endregion

    /// <summary>
    /// Each frame it checks the ad cooldown, spins the cars at 10 degrees per second (a full turn
    /// in 36 s), eases the camera, mirrors the expedite flag and treats Escape, which Unity reports
    /// for the Android back button, as a back press.
    /// </summary>
    private void Update()
    {
        CheckAdCoolDownTimer();
        carsParent.transform.Rotate(new Vector3(0, Time.deltaTime * 10, 0));

        if (canLerpPos)
        {
            // Each frame moves deltaTime × 3 of the remaining distance; at 60 fps that is 5 % per
            // frame, so the camera slows as it nears the target and snaps once it is under 0.005
            // units away.
            garageCamera.transform.position = Vector3.Lerp(garageCamera.transform.position, target, Time.deltaTime * 3.0f);
            if ((garageCamera.transform.position - target).magnitude < 0.005f)
            {
                garageCamera.transform.position = target;
                canLerpPos = false;
            }
        }


        // Visibility is reapplied every frame, so a change to the flag by any writer shows on the
        // next frame.
        if (canShowExpediteButton)
        {
            expediteAdButton.gameObject.SetActive(true);
        }
        else
        {
            expediteAdButton.gameObject.SetActive(false);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleAndroidBackButton();
        }
    }

    #region Android Back Button Elements
    /// <summary>
    /// Closes the not-enough-currency popup if it is showing; otherwise it returns to the main
    /// menu.
    /// </summary>
    public void HandleAndroidBackButton()
    {
        if (notEnoughCurrency.activeInHierarchy)
        {
            NotEnoughCurrencyOkCallback();
        }
        else
        {
            HomeButtonCallBack();
        }
    }
    #endregion

    #region Main Menu Elements

    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the ad cooldown length, starts the camera ease, clears the selection on every car,
    /// activates the screen and selects the last unlocked car. It then hides the previous or next
    /// button at either end of the row and opens the tutorial panel that matches the current stage.
    /// </summary>
    public override void Enable()
    {
        AdCoolDownTimeValue = new TimeSpan(0, 30, 0);

        canLerpPos = true;
        normalPos = new Vector3(-8.55f, 4f, 5.5f);
        target = normalPos;
        // The start (-11, 7, 5.5) is about 3.87 units from the target, so at 5 % per frame it
        // takes around 130 frames, roughly 2.2 s at 60 fps, to get within 0.005 units.
        garageCamera.transform.position = new Vector3(-11, 7, 5.5f);
        for (int i = 0; i < carsDataList.Count; i++)
        {
            carsDataList[i].HandleSelection(false);
        }

        // Activation has to come before UpdateUIFor, because Unity can't start a coroutine on an
        // inactive GameObject. Activating also runs OnEnable, which subscribes to swipes.
        gameObject.SetActive(true);
        // The upper bound 11 is fixed, so this gives a valid index only while carsDataList holds
        // at least 12 entries.
        carIncrementer = Mathf.Clamp(InventoryManager.SportsCars.LastUnlockedSportsCarID, 0, 11);

        Debug.Log("DEBUG: carIncrementer: " + carIncrementer + ", Count: " + carsDataList.Count);

        UpdateUIFor(carsDataList[carIncrementer].CarData);
        carsDataList[carIncrementer].HandleSelection(true);

        previousButton.SetActive(true);
        nextButton.SetActive(true);
        if (carIncrementer == 0)
        {
            previousButton.SetActive(false);
        }
        else if (carIncrementer == carsDataList.Count - 1)
        {
            nextButton.SetActive(false);
        }

        // Each branch compares the stage to one value, so at most one tutorial panel is opened.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RepairCar)
        {
            GameController.instance.tutorialManager.ShowTutoiralRepairPanelInGarage();
        }
        else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeSpeed)
        {
            GameController.instance.tutorialManager.ShowUpgradeSpeedGarageMenu();
        }
        else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeHealth)
        {
            GameController.instance.tutorialManager.ShowUpgradeHealthGarageMenu();
        }
        else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeTyre)
        {
            GameController.instance.tutorialManager.ShowUpgradeTiresGarageMenu();
        }
        else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UnlockComplete)
        {
            GameController.instance.tutorialManager.ShowUnlockPanel();
        }
    }

    [SerializeField]
    private GameObject adNotAvailablePopup;

    public void HomeButtonCallBack()
    {
        Debug.Log("HomeButtonCallBack");

        menuController.ShowMenu(MenuType.MainMenuScreen);
    }

    /// <summary>
    /// Same navigation as HomeButtonCallBack, and it also hides the race tutorial shown in the
    /// garage.
    /// </summary>
    public void TutorialHomeButtonCallBack()
    {
        Debug.Log("HomeButtonCallBack");

        menuController.ShowMenu(MenuType.MainMenuScreen);

        GameController.instance.tutorialManager.HideRaceTutorialInGarage();
    }

    public void RaceButtonCallBack()
    {
        Debug.Log("RaceBUttonCallback");

        menuController.ShowMenu(MenuType.RaceScreen);
        menuController.previousMenu = MenuType.GarageScreen;
    }

    #endregion

    #region Information Callbacks

    /// <summary>
    /// Swipes are ignored until the tutorial stage is past TapOnRacingTutorial; this comparison
    /// relies on the enum's numeric order. A left swipe moves to the next car and a right swipe to
    /// the previous one.
    /// </summary>
    private void SwipeDetector_OnSwipe(SwipeData data)
    {
        if (GameController.instance.tutorialManager.GetTutorialStage() > TutorialStage.TapOnRacingTutorial)
        {
            if (data.Direction == SwipeDirection.Left)
            {
                NextButtonCallBack();
            }
            else if (data.Direction == SwipeDirection.Right)
            {
                PreviousButtonCallBack();
            }
        }
    }

    /// <summary>
    /// Does nothing at index 0. Moving from 1 to 0 hides the previous button, and next is always
    /// shown again because the selection is leaving the last car or was never on it. The old car is
    /// deselected before the index changes, and the new car is redrawn and then selected.
    /// </summary>
    public void PreviousButtonCallBack()
    {
        if (carIncrementer == 0)
        {
            return;
        }

        if (carIncrementer == 1)
        {
            previousButton.SetActive(false);
        }

        nextButton.SetActive(true);

        carsDataList[carIncrementer].HandleSelection(false);

        carIncrementer--;

        UpdateUIFor(carsDataList[carIncrementer].CarData);
        carsDataList[carIncrementer].HandleSelection(true);
    }

    /// <summary>
    /// Mirror of PreviousButtonCallBack: moving from Count-2 to the last car hides next. During the
    /// UnlockComplete tutorial stage, moving forward also shows a tutorial hint.
    /// </summary>
    public void NextButtonCallBack()
    {
        if (carIncrementer == carsDataList.Count - 1)
        {
            return;
        }

        if (carIncrementer == carsDataList.Count - 2)
        {
            nextButton.SetActive(false);
        }

        previousButton.SetActive(true);

        carsDataList[carIncrementer].HandleSelection(false);

        carIncrementer++;

        UpdateUIFor(carsDataList[carIncrementer].CarData);
        carsDataList[carIncrementer].HandleSelection(true);
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UnlockComplete)
        {
            GameController.instance.tutorialManager.ShowRapida();
        }
    }

    /// <summary>
    /// Starts the repair in the inventory, then redraws, which takes the repairing branch and
    /// starts the countdown. The notification time is read back from the inventory car, so it
    /// matches the end time that StartRepair stored.
    /// </summary>
    public void RepairButtonCallBack()
    {
        Debug.Log("RepairButtonCallback");
        repairAndUpgradeButton.gameObject.GetComponent<Animator>().SetTrigger("RepairStart");
        InventoryManager.SportsCars.StartRepair(carsDataList[carIncrementer].CarData.uid);
        UpdateUIFor(carsDataList[carIncrementer].CarData);

        ScheduleNotificationForCarRepair(InventoryManager.SportsCars.GetCarForID( carsDataList[carIncrementer].CarData.uid).repairEndTime);
    }

    /// <summary>
    /// Looks the car up using carIncrementer as its ID. The repair starts only if that car is
    /// Unlocked; otherwise the tutorial repair panel is simply hidden. No notification is scheduled
    /// on this path.
    /// </summary>
    public void RepairTutorialButtonCallBack()
    {
        Debug.Log("RepairButtonCallback");
        if (InventoryManager.SportsCars.GetCarForID(carIncrementer).status == SportsCarStatus.Unlocked)
        {
            InventoryManager.SportsCars.StartRepair(carsDataList[carIncrementer].CarData.uid);
            UpdateUIFor(carsDataList[carIncrementer].CarData);

            GameController.instance.tutorialManager.RepairInTutorialCallBack();
        }
        else
        {
            GameController.instance.tutorialManager.HideTutoiralRepairPanelInGarage();
        }
    }

    /// <summary>
    /// Affordability is checked against the index 1 cost. On success the upgrade is applied in the
    /// inventory, the game state is saved and the panel is redrawn; otherwise the overlay and popup
    /// are shown. The tutorial step below advances whether or not the purchase went through.
    /// </summary>
    public void SpeedButtonCallBack()
    {
        if (InventoryManager.Currencies.CanAfford(carsDataList[carIncrementer].CarData.speedUpgradeCost[1]))
        {
            Debug.Log("SpeedButtonCallback");

            InventoryManager.SportsCars.UpgradeSpeed(carsDataList[carIncrementer].CarData.uid);
            GameStateManager.SaveCurrentState();

            UpdateUIFor(carsDataList[carIncrementer].CarData);
        }
        else
        {
            Debug.Log("Not enough Currency");
            blackOverlay.gameObject.SetActive(true);
            notEnoughCurrency.gameObject.SetActive(true);
        }

        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeSpeed)
        {
            GameController.instance.tutorialManager.ShowUpgradeHealthGarageMenu();
        }
    }

    /// <summary>
    /// Same pattern as SpeedButtonCallBack for health; during the UpgradeHealth stage it moves the
    /// tutorial on to tyres, even when the purchase fails.
    /// </summary>
    public void ArmourButtonCallBack()
    {
        Debug.Log("ArmourButtonCallback");

        if (InventoryManager.Currencies.CanAfford(carsDataList[carIncrementer].CarData.healthUpgradeCost[1]))
        {
            InventoryManager.SportsCars.UpgradeHealth(carsDataList[carIncrementer].CarData.uid);
            GameStateManager.SaveCurrentState();

            UpdateUIFor(carsDataList[carIncrementer].CarData);
        }
        else
        {
            Debug.Log("Not enough Currency");
            blackOverlay.gameObject.SetActive(true);
            notEnoughCurrency.gameObject.SetActive(true);
        }

        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeHealth)
        {
            GameController.instance.tutorialManager.ShowUpgradeTiresGarageMenu();
        }
    }

    /// <summary>
    /// Same pattern for tyres; during the UpgradeTyre stage it moves the tutorial on to the unlock
    /// panel.
    /// </summary>
    public void TyresButtonCallBack()
    {
        Debug.Log("TyresButtonCallback");

        if (InventoryManager.Currencies.CanAfford(carsDataList[carIncrementer].CarData.tyreHealthUpgradeCost[1]))
        {
            InventoryManager.SportsCars.UpgradeTyreHealth(carsDataList[carIncrementer].CarData.uid);
            GameStateManager.SaveCurrentState();

            UpdateUIFor(carsDataList[carIncrementer].CarData);
        }
        else
        {
            Debug.Log("Not enough Currency");
            blackOverlay.gameObject.SetActive(true);
            notEnoughCurrency.gameObject.SetActive(true);
        }

        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeTyre)
        {
            GameController.instance.tutorialManager.ShowUnlockPanel();
        }
    }

    #endregion

    #region AD Callback

    public void ShowAdNotAvailablePopUp()
    {
        adNotAvailablePopup.SetActive(true);
    }

    public void AdNotAvailableOkCalback()
    {
        adNotAvailablePopup.SetActive(false);
    }

    /// <summary>
    /// In the editor no ad is shown and the handler is called as if the video had finished. On a
    /// device with an ad available, the 30-minute cooldown starts when the video is requested, not
    /// when it ends, and is stored in the profile for CheckAdCoolDownTimer.
    /// </summary>
    public void WatchAdButtonCallBack()
    {
        Debug.Log("WatchAdCallaback");

        if (Application.isEditor)
        {
            OnRewardeVideoClosedCallHandler(true);
        }
        else
        {
            if (FindObjectOfType<AdPluginManager>().IsAdAvailable())
            {
                AdWaitingOverlay.SetActive(true);
                GameController.instance.profile.SetRepairTimerEnable(true);

                adCoolDownTimerEndValue = DateTime.Now.Add(AdCoolDownTimeValue);
                GameController.instance.profile.SetRepairTimerEndValue(adCoolDownTimerEndValue);

                adManager.ShowRewardedVideo(AdLocation.Repairs);
            }
            else
            {
                ShowAdNotAvailablePopUp();
            }
        }
    }

    /// <summary>
    /// While the saved cooldown end is still ahead, the expedite button is hidden. When it passes,
    /// the button is allowed if the shown car is under repair and the cooldown flag is cleared, so
    /// this branch then stops running.
    /// </summary>
    public void CheckAdCoolDownTimer()
    {
        if (GameController.instance.profile.GetRepairTimerEnableKeyExists())
        {
            if (GameController.instance.profile.GetRepairTimerEnable())
            {
                TimeSpan remainingCooldown = GameController.instance.profile.GetRepairTimerEndValue().Subtract(DateTime.Now);
                if (remainingCooldown.TotalSeconds > 0)
                {
                    canShowExpediteButton = false;
                }
                else
                {
                    // Once the cooldown has passed (for example, an end of 10:30 checked at 10:31
                    // leaves -60 s), the offer shows only if the shown car is still under repair.
                    canShowExpediteButton = carsDataList[carIncrementer].CarData.isRepairInProgress;
                    GameController.instance.profile.SetRepairTimerEnable(false);
                }
            }
        }
    }
    #endregion

    #region Information To Ad Controller

    /// <summary>
    /// Hides the expedite offer and the waiting overlay whatever the outcome. Only a finished video
    /// takes 30 minutes off the shown car's repair and moves its notification to the new end time.
    /// </summary>
    public void OnRewardeVideoClosedCallHandler(bool videoFinshed)
    {
        canShowExpediteButton = false;
        AdWaitingOverlay.SetActive(false);
        if (videoFinshed)
        {
            // Plays the expedite animation before the repair time changes.
            repairTimeAnimator.SetTrigger("TimeExpedite");
            InventoryManager.SportsCars.ExpediteRepair(carsDataList[carIncrementer].CarData.uid, TimeSpan.FromHours(0.5));
            // The new end time is read back from the inventory rather than computed here, and the
            // countdown picks it up on its next tick.
            ScheduleNotificationForCarRepair(InventoryManager.SportsCars.GetCarForID(carsDataList[carIncrementer].CarData.uid).repairEndTime);
        }
    }

    #endregion

    #region Local Notification Elements

    /// <summary>
    /// Every repair notification uses the same REPAIR_NOTIF_ID, scheduled for the given end time.
    /// </summary>
    public void ScheduleNotificationForCarRepair(DateTime repairEndTime)
    {
        LocalNotificationManager.instance.ScheduleLocalNotification(
            repairEndTime,
            "Sports Car Repaired",
            "Take your ride for a race",
            LocalNotificationManager.instance.REPAIR_NOTIF_ID);
    }

    #endregion

    #region Not Enough Currency UI

    /// <summary>
    /// Hides the popup and its overlay; OnEnable and the back button call it as well as the popup's
    /// OK button.
    /// </summary>
    public void NotEnoughCurrencyOkCallback()
    {
        blackOverlay.gameObject.SetActive(false);
        notEnoughCurrency.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Appends "X" to the given text; for example, "1.5" is shown as "1.5X".
    /// </summary>
    public void SetScoreMultiplier(string multiplier)
    {
        scoreMultipler.text = multiplier + "X";
    }
}
