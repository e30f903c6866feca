/*
 * Runs the main menu screen. On Enable it hides the three notification badges and the gear
 * tutorial hint, then shows whatever tutorial step the current stage calls for; once the tutorial
 * is complete it shows the car-spotted indicator and the badge counts instead. Button callbacks
 * switch menus through menuController, and some first close a tutorial popup or finish the
 * tutorial. Update rewrites the local high score every frame.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class MainMenuScript : BaseMenu
{
    [SerializeField]
    private GameObject characterPrefab;
    
    [SerializeField]
    private TextMeshPro highScore;
    [SerializeField]
    private GameObject storyScreen;
    /// <summary>
    /// Taken from this GameObject on each Enable. The badge checks read their counts from it, so
    /// they work only after Enable has run.
    /// </summary>
    VisitMenuIndicator visitMenuIndicator;
    [SerializeField]
    CarSpottedController carSpottedController;
    [SerializeField]
    GameObject indicationButton;
    [SerializeField]
    private TextMeshProUGUI indicationNumber;
    [SerializeField]
    GameObject garageIndicationImage;
    [SerializeField]
    TextMeshProUGUI garageIndicationNumber;

    [SerializeField]
    GameObject shopIndicationImage;
    [SerializeField]
    TextMeshProUGUI shopIndicationNumber;

    float secondsToBlink;
    bool isShowing;
    [SerializeField]
    GameObject gearTutorial;

    public override void Disable()
    {
        gameObject.SetActive(false);
    }

    public override void Enable()
    {
        Debug.Log("Velmeria: <color=green> Tutorial Stage: " + GameController.instance.tutorialManager.GetTutorialStage() + "</color>");
        DisplayCharacterController displayController = characterPrefab.GetComponent<DisplayCharacterController>();
        visitMenuIndicator = gameObject.GetComponent<VisitMenuIndicator>();
        carSpottedController.HideCarSpottedPopup();
        displayController.UpdateCharacterForMainMenu();
        gameObject.SetActive(true);
        isShowing = true;
        // All badges and the gear hint start hidden, so during a tutorial stage only that stage's
        // own prompts appear.
        indicationButton.SetActive(false);
        garageIndicationImage.SetActive(false);
        shopIndicationImage.SetActive(false);
        gearTutorial.SetActive(false);
        // Each stage matches at most one branch. A stage with no branch shows neither a tutorial
        // prompt nor badges.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.ShowStory)
            {
            visitMenuIndicator.SetCurrentCar();
            // Points the car-spotted popup at the most recently unlocked sports car before the
            // story is shown.
            carSpottedController.SetCurrentCar(InventoryManager.SportsCars.LastUnlockedSportsCarID);
            storyScreen.SetActive(true);
            storyScreen.GetComponent<StoryScreen>().ShowStory();
        }
        else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RepairCar)
        {
            GameController.instance.tutorialManager.ShowRepairTutorialPopup();
        }
        else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.RaceTime)
        {
            GameController.instance.tutorialManager.ShowRaceTutorialInMainMenu();
        }
        else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeSpeed || GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeHealth || GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UpgradeTyre)
        {
            // The three upgrade stages share this one main-menu prompt.
            GameController.instance.tutorialManager.ShowUpgradeMainMenu();
        }
        else if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.TutorialComplete)
        {
            // Only after the tutorial do the car-spotted indicator and the three badge counts
            // appear.
            carSpottedController.GetIsCarSpottedIndicator();
            CheckGearIndication();
            CheckGarageIndicator();
            CheckShopIndicator();
        }
    }

    private void CheckGearIndication()
    {
        // A count of 0 hides the gear badge. Any other count shows the badge with that number, so
        // 3 shows "3". It also shows the gear tutorial hint when the profile returns 0 for having
        // seen the gear screen tutorial.
        int value = visitMenuIndicator.GetGearIndicator();
        if (value == 0)
        {
            indicationButton.SetActive(false);
            indicationNumber.text = value.ToString();
        }
        else
        {
            indicationButton.SetActive(true);
            indicationNumber.text = value.ToString();
            if (GameController.instance.profile.GetHasSeenGearScreenTutorial() == 0)
                gearTutorial.SetActive(true);
        }
    }
    private void CheckGarageIndicator() {
        // Same rule as the gear badge, applied to the garage count and without a tutorial hint.
        int value = visitMenuIndicator.GetGarageIndicator();
        if (value == 0)
        {
            garageIndicationImage.SetActive(false);
            garageIndicationNumber.text = value.ToString();
        }
        else
        {
            garageIndicationImage.SetActive(true);
            garageIndicationNumber.text = value.ToString();
        }
    }

    private void CheckShopIndicator()
    {
        // Same rule again for the shop count.
        int value = visitMenuIndicator.GetShopIndicator();
        if (value == 0)
        {
            shopIndicationImage.SetActive(false);
            shopIndicationNumber.text = value.ToString();
        }
        else
        {
            shopIndicationImage.SetActive(true);
            shopIndicationNumber.text = value.ToString();
        }
    }

    public void SettingsButttonCallback()
    {
        Debug.Log("SettingButtonCallback");
        menuController.ShowMenu(MenuType.SettingsScreen);
    }

    public void CostumeButttonCallback()
    {
        Debug.Log("CostumeButtonCallback");
        menuController.ShowMenu(MenuType.GearScreen);
        // Opening the gear screen also hides the gear tutorial hint that CheckGearIndication may
        // have shown.
        if (gearTutorial.activeSelf)
            gearTutorial.SetActive(false);

    }

    public void LeaderboardButttonCallback()
    {
        Debug.Log("LeaderboardCallBack");


        menuController.ShowMenu(MenuType.Leaderboard);
    }

    public void PlayButttonCallback()
    {
        Debug.Log("PlayButttonCallback");
        // At the UnlockComplete stage, pressing play finishes the tutorial before the loading
        // screen opens.
        if (GameController.instance.tutorialManager.GetTutorialStage() == TutorialStage.UnlockComplete)
        {
            Debug.Log("complete tutorial");
            GameController.instance.tutorialManager.FinishTutorial();
        }

        menuController.ShowMenu(MenuType.LoadingScreen);
    }

    public void RaceButttonCallback()
    {
        Debug.Log("RaceButttonCallback");

        menuController.ShowMenu(MenuType.RaceScreen);
        // Set after ShowMenu, this records the main menu as the menu the race screen was opened
        // from.
        menuController.previousMenu = MenuType.MainMenuScreen;
    }

    public void TutorialRaceButttonCallback()
    {
        Debug.Log("RaceButttonCallback");

        menuController.ShowMenu(MenuType.RaceScreen);
        menuController.previousMenu = MenuType.MainMenuScreen;
        // Does the same as the race button and also hides the race tutorial prompt shown in the
        // main menu.
        GameController.instance.tutorialManager.HideRaceTutorialInMainMenu();

    }

    public void GarageButttonCallback()
    {
        Debug.Log("GarageButttonCallback");
        menuController.ShowMenu(MenuType.GarageScreen);
    }

    public void GarageButttonCallbackFromTutorial()
    {
        // Closes the repair tutorial prompt before switching to the garage.
        GameController.instance.tutorialManager.HideRepairTutorialPopup();
        menuController.ShowMenu(MenuType.GarageScreen);
    }

    public void GarageButttonCallbackFromTutorialForUpgrade()
    {
        GameController.instance.tutorialManager.HideUpgradeMainMenu();
        menuController.ShowMenu(MenuType.GarageScreen);
    }

    public void ShopButttonCallback()
    {
        Debug.Log("ShopButttonCallback");
        menuController.ShowMenu(MenuType.ShopScreen);
    }

    IEnumerator PlayTransition() {
        yield return new WaitForSeconds(2f);
    }

    void Update(){
        // Rewritten every frame with group separators and no decimals, so 12345 shows as "12,345"
        // in an English culture.
        highScore.text = string.Empty + string.Format("{0:n0}",  ProgressManager.Stats.LocalHighscore);
    }

}
