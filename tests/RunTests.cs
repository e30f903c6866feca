using System;
using System.Collections.Generic;
using System.Linq;
using AppodealAds.Unity.Api;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Random = UnityEngine.Random;

// Jobs 3-7, 22 and 26: the endless run from the main menu's Play, its cop chases, the sports-car
// capture, continues and the death menu, headstarts, pause and share.
public class RunTests : GameTest
{
	static GameplayManager Run => GameplayManager.instance;
	static IngameMenuController Menus => GameplayManager.ingameMenuController;
	static Transform Ride => GameplayManager.vehicleManager.GetMountedVehicle();
	static float Z => Run.GetPlayerPositionZ();
	static bool Straight => Mathf.Abs((Ride.localEulerAngles.y + 180) % 360 - 180) < 1f;

	// A player past the tutorial, as its stages leave the save: car 0 captured, repaired, raced
	// and fully upgraded (so car 1 is the next to capture); Play at UnlockComplete finishes it.
	public RunTests()
	{
		Random.InitState(7);
		SportsCarInventory cars = InventoryManager.SportsCars;
		cars.UnlockCar(0); cars.CompleteRepair(0); cars.HandleRaceWon(0);
		cars.UpgradeSpeed(0); cars.UpgradeHealth(0); cars.UpgradeTyreHealth(0);
		GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.UnlockComplete);
		Restart();
	}

	static void Play()
	{
		Find<MainMenuScript>().PlayButttonCallback();
		Engine.Run(1f);
	}

	static GameObject Screen(string field) => (GameObject)Get(Menus, field);
	static bool Shown(GameObject screen, string path) => screen.transform.Find(path).gameObject.activeSelf;
	static string Text(GameObject screen, string path) => screen.transform.Find(path).GetComponent<TextMeshProUGUI>().text;

	// Steps until the condition holds, tapping through the capture messages unless told not to.
	static void Until(Func<bool> condition, float seconds = 60f, bool tapMessages = true)
	{
		for (int i = 0; i < seconds * 30 && !condition(); i++)
		{
			Engine.Step();
			if (tapMessages && Screen("messagePopup").activeSelf)
				Menus.ContinueOnMessagePopup();
		}
		Assert.True(condition());
	}

	// Finger down, then dragged sideways until the ride is at x and straight; held still after.
	static void SteerTo(float x)
	{
		Input.SetMousePosition(new Vector3(500, 900, 0));
		Input.SetMouseButton(0, true);
		Engine.Step();
		for (int i = 0; i < 150 && (Mathf.Abs(Ride.position.x - x) > 0.5f || !Straight); i++)
		{
			Input.SetMousePosition(new Vector3(500 + Mathf.Clamp((x - Ride.position.x) * 40, -250, 250), 900, 0));
			Engine.Step();
		}
		Input.SetMousePosition(new Vector3(500, 900, 0));
	}

	// Steers into the lane of a wanted free vehicle 40 to 90 ahead with none before it in that
	// lane (a bull or an ostrich by default), lets go to jump, taps once the lasso marks a vehicle
	// and returns the one the player lands on.
	static Transform JumpOnto(Func<Vehicle, bool> wanted = null)
	{
		wanted = wanted ?? (v => v.GetVehicleSize() == 0 || v.GetVehicleSize() == 1);
		Vehicle next = null;
		Until(() =>
		{
			Vehicle[] free = Engine.FindAll<Vehicle>().Where(v => v.IsMountable() && v.GetMountedState() == MountedState.Free && v.transform.position.z > Z).ToArray();
			next = free.FirstOrDefault(v => wanted(v) && v.transform.position.z > Z + 40 && v.transform.position.z < Z + 90
				&& !free.Any(o => o != v && o.GetLane() == v.GetLane() && o.transform.position.z < v.transform.position.z));
			return next != null;
		}, 30);
		SteerTo(next.transform.position.x);
		Until(() => next.transform.position.z < Z + 60 && Straight, 10);
		Input.SetMouseButton(0, false);
		Until(() => GameplayManager.vehicleManager.IsVehicleAvailableToMount(), 3);
		Tap();
		Transform target = GameplayManager.vehicleManager.GetVehicleToMount();
		Until(() => Ride != null, 2);
		return target;
	}

	static void Tap()
	{
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
	}

	// Lets go with nothing in reach: the player falls and the continue popup (or death) comes.
	static void Fall()
	{
		Tap();
		Until(() => Screen("continuePopup").activeSelf || Run.dead, 10);
	}

	// Skips the continue, opens and closes a mystery box collected on the way, closes the missions
	// popup and waits for the death menu.
	static void Die()
	{
		Menus.ContinuePopupSkipButton();
		Until(() => Screen("deathMissionsPopup").activeSelf || Find<MysteryBoxScript>() != null, 5);
		if (Find<MysteryBoxScript>() != null)
		{
			Find<MysteryBoxScript>().GetRewards();
			Find<MysteryBoxScript>().BackButtonCallBack();
			Until(() => Screen("deathMissionsPopup").activeSelf, 2);
		}
		Menus.DeathMissionsPopupBack();
		Until(() => Screen("deathMenu").activeSelf, 2);
	}

	static Obstacle Ahead(string kind) => Engine.FindAll<Obstacle>().FirstOrDefault(o => o.name.StartsWith(kind) && o.transform.position.z > Z);

	// Steers onto the next coin trail ahead and rides until a coin is collected.
	static void CollectCash()
	{
		SteerTo(Engine.FindAll<Collectable>().Where(c => c.name.StartsWith("Cash") && c.transform.position.z > Z + 30).OrderBy(c => c.transform.position.z).First().transform.position.x);
		Until(() => Run.GetCashCollected() > 0, 10);
	}

	// Puts a mission of the list into the first slot, so its progress shows what the run reports.
	static Mission Track(int id)
	{
		Mission mission = ProgressManager.MissionsManager.GetMissionForID(id);
		mission.ActivateMission();
		ProgressManager.MissionsManager.ActiveMissions.Insert(0, mission);
		return mission;
	}

	// The first rewarded video ever asks for consent first: agreed, then closed.
	static void AgreeToAds()
	{
		Engine.Step();
		AppoDealContainer consent = Find<AppoDealContainer>();
		consent.AgreedButtonCallBack();
		consent.BackButtonCallBack();
	}

	[Fact]
	public void EndlessRunScoresSteersCollectsJumpsOnAndEndsAtZeroHealth()
	{
		Play();
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(4, Run.GetMultiplier());
		Until(() => Z > 60);
		int distance = (int)Get(Run, "distanceTravelled");
		Assert.InRange(Run.GetScore(), 4 * distance, 4 * distance + 4);
		Assert.Equal(string.Format("{0:n0}", Run.GetScore()), ((TextMeshProUGUI)Get(Menus, "scoreText")).text);
		Assert.Contains(Engine.FindAll<Patch>(), p => p.transform.position.z > Z + 50);
		Assert.Contains(Engine.FindAll<Vehicle>(), v => v.transform.position.z > Z + 50);

		CollectCash();
		Assert.Equal(5, Run.GetCashCollected());
		Assert.Equal("5", ((TextMeshProUGUI)Get(Menus, "cashText")).text);
		Transform first = Ride;
		Transform landed = JumpOnto();
		Assert.NotEqual(first, landed);
		Assert.Equal(landed.Find("AttachPoint"), GameplayManager.playerTransform.parent);

		// Obstacles come after the first 1200 m: a barrier damages the ride, a rock kills it.
		Until(() => Ahead("Barrier") != null);
		Obstacle barrier = Ahead("Barrier");
		Vehicle ride = landed.GetComponent<Vehicle>();
		Ride.gameObject.SendMessage("OnCollisionEnter", new Collision(barrier.gameObject));
		Engine.Step();
		Assert.Equal(15f, ride.GetVehicleHealth());
		Assert.True(barrier == null);
		Assert.Equal(0.9f, ((GameObject)Get(Menus, "policeBar")).GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
		Engine.Run(6f);
		Until(() => Ahead("Rock") != null);
		Ride.gameObject.SendMessage("OnCollisionEnter", new Collision(Ahead("Rock").gameObject));
		Assert.Equal(0f, ride.GetVehicleHealth());
		Assert.Null(Ride);
		Until(() => Screen("continuePopup").activeSelf, 4);
		Assert.True(Run.almostDead && GameplayManager.playerTransform.position.y == 0f);
		Assert.Equal("obstacle-collision", Run.GetDeathReason());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CopChaseStartsAtTheBlockadeBustsOnAHitWithTheBarFullAndIsEvadedAtTheEnd()
	{
		Mission busted = Track(10), evade = Track(5);
		InventoryManager.Currencies.Add(new Cost(1, CurrencyType.Premium));
		Play();
		Until(() => Run.GetCopChaseState() == CopChaseState.NormalChase, 300);
		Assert.Contains(Engine.FindAll<CopChaseStartingBlockade>(), b => !b.enabled && b.transform.position.z < Z + 25);
		Assert.True(Screen("copChaseStartedText").activeSelf);
		Assert.Contains("CopSiren", (List<string>)Get(AudioManager.instance, "playingEffects"));
		Engine.Run(3f);
		Assert.NotEmpty(Engine.FindAll<BackSlidingCop>());
		Until(() => Ahead("Spikes") != null && Engine.FindAll<FrontSlidingCop>().Length > 0, 20);

		// By now (over five seconds in) the bar is back at its floor: a hit fills it, a second busts.
		Func<GameObject> bull = () => Engine.FindAll<Vehicle>().First(v => v.transform != Ride && v.GetVehicleSize() == 1 && v.GetMountedState() == MountedState.Free).gameObject;
		Ride.gameObject.SendMessage("OnCollisionEnter", new Collision(bull()));
		Assert.Equal(CopChaseState.NormalChase, Run.GetCopChaseState());
		Engine.Run(1.5f);
		Ride.gameObject.SendMessage("OnCollisionEnter", new Collision(bull()));
		Assert.Equal(CopChaseState.Busted, Run.GetCopChaseState());
		Assert.True(Screen("busted").activeSelf && busted.Status == MissionStatus.Completed);

		// Continued: the chase goes on to the ending blockade.
		Until(() => Screen("continuePopup").activeSelf, 5);
		Menus.ContinuePopupContinuePremiumButton();
		Assert.False(Screen("busted").activeSelf || Run.GetCopChaseState() != CopChaseState.NormalChase);
		Until(() => Run.GetCopChaseState() != CopChaseState.NormalChase, 120);
		Assert.Contains(Engine.FindAll<CopChaseEndingBlockade>(), b => b.transform.position.z < Z);
		Assert.Equal(CopChaseState.NotStarted, Run.GetCopChaseState());
		Assert.True(Screen("copsEvaded").activeSelf && evade.Status == MissionStatus.Completed);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SportsCarDistanceCountsDownAcrossRunsThenItIsChasedCapturedAndUnlockedAtDeath()
	{
		Mission unlock = Track(13);
		Play();
		Until(() => Screen("messagePopup").activeSelf, 5, false);
		Assert.Contains("Comet! If you can make it 1000m", Text(Screen("messagePopup"), "ContainerGroup/Container/Text"));
		Menus.ContinueOnMessagePopup();
		Until(() => Screen("messagePopup").activeSelf, 60, false);
		Assert.Equal("The Comet is up ahead! Get it before they take off!", Text(Screen("messagePopup"), "ContainerGroup/Container/Text"));
		Assert.True(((Transform)Get(Menus, "distanceBarGroup")).gameObject.activeSelf);
		Menus.ContinueOnMessagePopup();
		Engine.Run(3f);
		Fall();
		float end = Z;
		Die();
		Assert.InRange(InventoryManager.SportsCars.GetCarForID(1).remainingDistance, (int)(1000 - end) - 1, (int)(1000 - end) + 1);
		Assert.Equal("Sports Car not Captured yet!", Text(Screen("deathMenu"), "CarCaptureInProgressGroup/CarStatus"));

		// The next run starts with the car ahead: mounted, its nitros collected, it is captured.
		Run.Restart();
		Engine.Run(1f);
		Assert.True(((Transform)Get(Menus, "distanceBarGroup")).gameObject.activeSelf);
		Until(() => Run.GetSportsCarSpawned());
		Assert.True(JumpOnto(v => v.IsSportsCar()).GetComponent<Vehicle>().IsSportsCar());
		Assert.Equal(CopChaseState.SportsChase, Run.GetCopChaseState());
		Assert.Equal("Collect\n6 Nitros", ((GameObject)Get(Menus, "sportsCarChaseText")).GetComponent<TextMeshProUGUI>().text);
		while (Run.GetCurrentNitroPercentage() < 1f)
		{
			Nitro nitro = null;
			Until(() => (nitro = Engine.FindAll<Nitro>().Where(n => n.transform.position.z > Z + 10).OrderBy(n => n.transform.position.z).FirstOrDefault()) != null, 20);
			SteerTo(nitro.transform.position.x);
			float z = nitro.transform.position.z;
			Until(() => Z > z + 5, 20);
		}
		Until(() => Screen("carCapturedText").activeSelf && Run.GetSportsCarCaptured(), 3);
		Until(() => !Run.GetCarCelebrations(), 20);
		Fall();
		Die();
		Assert.True(InventoryManager.SportsCars.GetCarForID(1).status == SportsCarStatus.Unlocked && unlock.Status == MissionStatus.Completed);
		Assert.Equal("Comet", Text(Screen("deathMenu"), "CarCapturedGroup/CarName"));
		Assert.Empty(Engine.Errors);

		Restart();
		Assert.Equal(SportsCarStatus.Unlocked, InventoryManager.SportsCars.GetCarForID(1).status);
		Assert.Equal(1, InventoryManager.SportsCars.LastUnlockedSportsCarID);
	}

	[Fact]
	public void ContinueWithAVideoThenWithGoldAtDoublingCostAtMostFiveTimes()
	{
		Mission revive = Track(17);
		Appodeal.rewardedVideoLoaded = true;
		Play();
		Until(() => Z > 100);
		Fall();
		Assert.Equal("missed-jump", Run.GetDeathReason());
		GameObject popup = Screen("continuePopup");
		Assert.True(Shown(popup, "ContinueGroup/ContinueWithAds"));
		Menus.ContinuePopupContinueAdButton();
		AgreeToAds();
		Until(() => !popup.activeSelf, 2);
		Assert.True(!Run.almostDead && Ride != null && revive.Status == MissionStatus.Completed);

		// No video now: gold only, refused without it; bought in the shop, then 1, 2, 4, 8.
		foreach (int cost in new[] { 1, 2, 4, 8 })
		{
			Engine.Run(3f);
			Fall();
			Assert.False(Shown(popup, "ContinueGroup/ContinueWithAds"));
			Assert.Equal(cost.ToString(), Text(popup, "ContinueGroup/ContinueWithPremiumButton/Value"));
			int gold = Balance(CurrencyType.Premium);
			Menus.ContinuePopupContinuePremiumButton();
			if (cost == 1)
			{
				Assert.True(Screen("notEnoughCurrencyPopup").activeSelf && popup.activeSelf && Run.almostDead);
				Menus.ShopFromNotEnoughCurrencyPopup();
				UnityPurchasing.SetPaidForTest("gold_100");
				Product("gold_100").OnBuyCallback();
				Menus.SetShop(false);
				gold = Balance(CurrencyType.Premium);
				Assert.Equal(100, gold);
				Menus.ContinuePopupContinuePremiumButton();
			}
			Assert.Equal(gold - cost, Balance(CurrencyType.Premium));
			Assert.False(popup.activeSelf || Run.almostDead);
		}

		// A sixth fall is the end: no popup, death.
		Engine.Run(3f);
		Fall();
		Assert.True(Run.dead && !popup.activeSelf);
		Assert.Equal(85, Balance(CurrencyType.Premium));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DeathSavesTheScoreShowsMissionsThenTheDeathMenuWithCashAddedOnceOrTwiceWithTheDoubler()
	{
		Play();
		Until(() => Z > 50);
		CollectCash();
		int cash = Balance(CurrencyType.Standard);
		Engine.Run(2f);
		Fall();
		int score = Run.GetScore(), collected = Run.GetCashCollected();
		Engine.Run(5.5f); // the continue popup times out
		Assert.True(Run.dead && !Screen("continuePopup").activeSelf);
		Assert.Equal(score, ProgressManager.Stats.LocalHighscore);
		List<GPGScore> board = new List<GPGScore>();
		GPGManager.loadScoresSucceededEvent += board.AddRange;
		GameCenterGPGSManager.RetrieveScores("YOUR_LEADERBOARD_ID");
		Assert.Equal(score, board.Single().value);
		Until(() => Screen("deathMissionsPopup").activeSelf, 5);
		Assert.False(Screen("deathMenu").activeSelf);
		Menus.DeathMissionsPopupBack();
		Appodeal.rewardedVideoLoaded = true;
		Engine.Run(3f);
		GameObject death = Screen("deathMenu");
		Assert.True(death.activeSelf && Shown(death, "DoublerGroup"));
		Assert.Equal(collected.ToString(), Text(death, "ScoreGroup/CashGroup/Value"));
		Assert.Equal(string.Format("{0:n0}", score), Text(death, "ScoreGroup/ScoreGroup/Value"));
		Assert.Equal(cash + collected, Balance(CurrencyType.Standard));

		// The doubler: the video gone, the popup says so; loaded, the cash is added again.
		Appodeal.rewardedVideoLoaded = false;
		Assert.False(Screen("noAdAvailablePopup").activeSelf);
		Menus.CashDoublerButton();
		Assert.True(Screen("noAdAvailablePopup").activeSelf);
		Menus.NoAdAvailablePopupOkButton();
		Appodeal.rewardedVideoLoaded = true;
		Menus.CashDoublerButton();
		AgreeToAds();
		Engine.Run(3f);
		Assert.Equal(cash + 2 * collected, Balance(CurrencyType.Standard));
		Assert.Equal((2 * collected).ToString(), Text(death, "ScoreGroup/CashGroup/Value"));
		Assert.False(Shown(death, "DoublerGroup"));
		Menus.ShareButton();

		// Restart runs again; the next death menu's Garage, Race and MainMenu lead to the menus.
		Run.Restart();
		Engine.Run(1f);
		Assert.False(Run.dead || Run.GetCashCollected() > 0);
		var buttons = new (Action press, Func<BaseMenu> menu)[] { (Menus.GarageButton, Find<GarageMenuScript>), (Menus.RaceButton, Find<RaceMenuScript>), (Run.MainMenu, Find<MainMenuScript>) };
		foreach (var button in buttons)
		{
			Engine.Run(3f);
			Fall();
			Die();
			button.press();
			Engine.Run(1f);
			Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
			Assert.True(button.menu().gameObject.activeSelf);
			Assert.Equal(button.menu() is MainMenuScript, Find<MainMenuScript>().gameObject.activeSelf);
			Play();
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeadstartIsBoughtForCashOfferedAtRunStartDeclinedOrUsedForAFastStart()
	{
		Mission consume = Track(12);
		MainMenuScript main = Find<MainMenuScript>();
		main.ShopButttonCallback();
		ShopMenuScript shop = Find<ShopMenuScript>();
		shop.ShowBoosts();
		shop.BuyHeadStart();
		Assert.True(InventoryManager.Consumables.Headstarts == 0 && Balance(CurrencyType.Standard) == 5);
		Assert.True(((GameObject)Get(shop, "notEnoughCurrencyPopUpWithOkButtonBoosts")).activeSelf);
		shop.NotEnoughCurrencyPopUpOkCallbackBoosts();
		UnityPurchasing.SetPaidForTest("cash_5000");
		Product("cash_5000").OnBuyCallback();
		shop.BuyHeadStart();
		Assert.True(InventoryManager.Consumables.Headstarts == 1 && Balance(CurrencyType.Standard) == 4005);
		Assert.Equal("You have: 1", ((TextMeshProUGUI)Get(shop, "headstartText")).text);

		// Declined: kept for later, the run starts as usual (here it ends past the car's distance).
		main.PlayButttonCallback();
		Engine.Run(1f);
		Assert.True(Run.gamePaused && Screen("headstartMenu").activeSelf);
		Assert.Equal("1", Text(Screen("headstartMenu"), "HeadstartGroup/CurrentHeadstarts/Value"));
		Run.DontUseHeadstart();
		Assert.False(Run.gamePaused || Screen("headstartMenu").activeSelf);
		Until(() => Z > 1050);
		Assert.Equal(1, InventoryManager.Consumables.Headstarts);
		Fall();
		Die();

		// Used: consumed, on a sports car at five times the speed until 1000 m, then as usual.
		Run.Restart();
		Engine.Run(1f);
		Assert.True(Screen("headstartMenu").activeSelf);
		Run.UseHeadstart();
		Assert.True(InventoryManager.Consumables.Headstarts == 0 && consume.Status == MissionStatus.Completed);
		Assert.True(Ride.GetComponent<Vehicle>().IsSportsCar());
		Assert.Equal(150f, Ride.GetComponent<Vehicle>().GetWantedSpeed());
		Until(() => !Run.GetHeadStartMode(), 15, false);
		Assert.Equal(30f, Ride.GetComponent<Vehicle>().GetWantedSpeed());
		Engine.Run(1f);
		Fall(); // jumping works again
		Assert.Empty(Engine.Errors);
		Restart();
		Assert.Equal(0, InventoryManager.Consumables.Headstarts);
	}

	[Fact]
	public void PauseResumesWithACountdownRestartsQuitsAndLosingFocusPauses()
	{
		Play();
		Until(() => Z > 100);
		Run.PauseButton();
		float z = Z;
		Engine.Run(1f);
		GameObject pause = Screen("pauseMenu");
		Assert.True(Run.gamePaused && pause.activeSelf && Z == z && Time.timeScale == 1f);
		Assert.Equal(ProgressManager.MissionsManager.ActiveMissions[0].Descripttion, Text(pause, "MissionPanel0/MissionDescription"));
		Assert.Equal("1,000 m", Text(pause, "CarCaptureInProgressGroup/TotalDistance"));
		Assert.Equal(z / 1000, pause.transform.Find("CarCaptureInProgressGroup/ProgressBar").GetComponent<UnityEngine.UI.Image>().fillAmount, 2);

		Run.Resume();
		Assert.False(pause.activeSelf || Run.gamePaused);
		Assert.True(Screen("pause3").activeSelf);
		Engine.Run(1f);
		Assert.True(Screen("pause2").activeSelf);
		Engine.Run(0.75f);
		Assert.True(Screen("pause1").activeSelf);
		Assert.InRange(Time.timeScale, 0.3f, 0.9f);
		Engine.Run(1.5f);
		Assert.True(!Screen("pause1").activeSelf && Time.timeScale == 1f && Z > z);

		Engine.Focus(false);
		Assert.True(Run.gamePaused && pause.activeSelf);
		Menus.RestartButton();
		Assert.True(Screen("restartConfirmationPopup").activeSelf);
		GameplayManager first = Run;
		Run.Restart();
		Engine.Run(1f);
		Assert.True(first != Run && Z < z);

		Engine.Run(2f);
		Run.PauseButton();
		Menus.QuitClicked();
		Assert.True(Screen("quitConfirmationPopup").activeSelf);
		Run.MainMenu();
		Engine.Run(1f);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.True(Find<MainMenuScript>().gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}
}
