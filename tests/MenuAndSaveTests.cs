/*
 * Drives the game through its menus and its save file as a player would, starting from the
 * launched main menu that GameTest provides. FinishTutorial unlocks the first car, marks the
 * tutorial complete and relaunches, so later steps see the menu a returning player gets. Menu and
 * NotificationsButton look up scene objects by type or by a private field read through Get. Tests
 * call menu callbacks directly, then advance time with Engine.Step or Engine.Run so transitions,
 * counters and scene loads settle before asserting. Restart shows what the save keeps across a
 * launch, and Engine.Errors is checked to stay empty.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UTNotifications;
using Xunit;

public class MenuAndSaveTests : GameTest
{
	// A player past the tutorial: the first car unlocked, the stage complete, the game relaunched.
	void FinishTutorial()
	{
		InventoryManager.SportsCars.UnlockCar(0);
		GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.TutorialComplete);
		// Restart comes last so the next launch reads back the unlocked car and the completed
		// stage set above.
		Restart();
	}

	static GameObject Menu(MenuType type)
	{
		// First throws when no menu of this type exists, so a missing menu fails the test here
		// rather than later on a null.
		return Engine.FindAll<BaseMenu>().First(m => m.Type == type).gameObject;
	}

	static SettingsButton NotificationsButton()
	{
		// The toggle kind is a private field read through Get and cast back to the enum; First
		// throws if no settings button has the notification kind.
		return Engine.FindAll<SettingsButton>().First(b => (SettingsToggleEnum)Get(b, "settingsToggleEnum") == SettingsToggleEnum.Notification);
	}

	// Job 2: each main menu button shows its menu (logged); its back button and Escape return; the
	// HUD counts on to a new balance; Play loads the run after the loading screen's half second.
	[Fact]
	public void MainMenuButtonsShowTheirMenusAndBackAndEscapeReturn()
	{
		FinishTutorial();
		MainMenuScript main = Find<MainMenuScript>();
		// Each entry pairs a main menu callback with the menu type it should show and that menu's
		// own back or home callback.
		var buttons = new (Action open, MenuType type, Action back)[]
		{
			(main.RaceButttonCallback, MenuType.RaceScreen, Find<RaceMenuScript>().BackButtonCallBack),
			(main.GarageButttonCallback, MenuType.GarageScreen, Find<GarageMenuScript>().HomeButtonCallBack),
			(main.ShopButttonCallback, MenuType.ShopScreen, Find<ShopMenuScript>().BackButtonCallBack),
			(main.SettingsButttonCallback, MenuType.SettingsScreen, Find<SettingMenuScript>().HomeButtonCallback),
			(main.CostumeButttonCallback, MenuType.GearScreen, Find<GearMenuScript>().BackButtonCallBack),
			(main.LeaderboardButttonCallback, MenuType.Leaderboard, Find<LeaderboardMenuScript>().HomeButtonCallback),
		};
		foreach (var button in buttons)
		{
			// Each menu is opened twice: once closed by its back callback, once by Escape held for
			// a single Step and then released, so both return paths are checked.
			foreach (Action back in new Action[] { button.back, () => { Input.SetKey(KeyCode.Escape, true); Engine.Step(); Input.SetKey(KeyCode.Escape, false); } })
			{
				button.open();
				Engine.Step();
				Assert.True(Menu(button.type).activeSelf && !main.gameObject.activeSelf);
				Assert.Equal(MenuType.MainMenuScreen, Find<MenuController>().previousMenu);
				// Last takes the latest nav_menu event, so this checks the event logged by this
				// open and not an earlier one; it throws if none was logged.
				Assert.Equal(button.type.ToString(), AnalyticsEvent.events.Last(e => e.name == "nav_menu").parameters["menu_opened"]);
				back();
				// A second of time lets the closing transition finish before the main menu is
				// checked.
				Engine.Run(1f);
				Assert.True(main.gameObject.activeSelf && !Menu(button.type).activeSelf, button.type + " did not return");
			}
		}

		HUDScript hud = Find<HUDScript>();
		TextMeshProUGUI cash = (TextMeshProUGUI)Get(hud, "cashCurrencyHUDText");
		// After FinishTutorial the HUD shows the first-ever balances of 5 cash and 9 car parts,
		// with no premium currency.
		Assert.Equal(("5", "9", "0"), (cash.text, ((TextMeshProUGUI)Get(hud, "gearsCurrencyHUDText")).text, ((TextMeshProUGUI)Get(hud, "premiumCurrencyHUDText")).text));
		InventoryManager.Currencies.Add(new Cost(1000, CurrencyType.Standard));
		Engine.Run(1f);
		// One second in, the count is partway: past the old 5 but short of 1005, parsed with its
		// thousands separator.
		Assert.InRange(int.Parse(cash.text, System.Globalization.NumberStyles.AllowThousands), 6, 1004);
		Engine.Run(1.5f);
		// After 2.5 seconds in all, the count has ended on 5 + 1000, written with a thousands
		// separator.
		Assert.Equal("1,005", cash.text);

		// Gold bought from the HUD's shop button, then traded for cash twice, the second time while
		// the counts run: each count ends on the real balance, and both trades are paid out.
		hud.OpenShop();
		// Marks the product as paid for in the purchasing layer, so its buy callback grants the
		// gold without a store.
		UnityPurchasing.SetPaidForTest("gold_100");
		Product("gold_100").OnBuyCallback();
		Product("cash_5000").BuyCashFromGoldBar();
		Engine.Run(1f);
		// The second trade starts one second after the first, while the first count is still
		// running.
		Product("cash_5000").BuyCashFromGoldBar();
		Engine.Run(2.5f);
		// Two 5000-cash trades on top of 1005 give 11,005, and both the HUD text and the real
		// balance must agree on it.
		Assert.Equal(("0", "11,005", 11005), (((TextMeshProUGUI)Get(hud, "premiumCurrencyHUDText")).text, cash.text, Balance(CurrencyType.Standard)));
		Find<ShopMenuScript>().BackButtonCallBack();
		Engine.Run(1f);

		main.PlayButttonCallback();
		// The loading screen shows at once; the scene is still 1 after 0.4 seconds and 2 after
		// 0.6, which brackets the half-second wait.
		Assert.True(Menu(MenuType.LoadingScreen).activeSelf);
		Engine.Run(0.4f);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Engine.Run(0.2f);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		// The controller survives the scene load rather than being replaced.
		Assert.Same(GameController.instance, Find<GameController>());
		Assert.Empty(Engine.Errors);
	}

	// Job 20: expediting a race (refused without the gold) and repairing a car schedule their
	// notifications by id; notifications off in the settings cancels all, and stays off next launch.
	[Fact]
	public void RaceExpediteAndRepairScheduleNotificationsAndSettingsOffCancelsAll()
	{
		FinishTutorial();
		RaceEventItem race = ProgressManager.RacesManager.AllEvents[5];
		ProgressManager.RacesManager.HandleRaceStarted(race);
		Find<MainMenuScript>().RaceButttonCallback();
		// The button is matched by its private raceEventItem field, compared by reference with the
		// race started above.
		Engine.FindAll<RaceEventButton>().First(b => Get(b, "raceEventItem") == race).SelectRace();
		RaceMenuScript raceMenu = Find<RaceMenuScript>();
		int raceId = LocalNotificationManager.instance.RACE_NOTIF_ID + race.ID;
		Assert.False(((GameObject)Get(raceMenu, "notEnoughCashPopoup")).activeSelf);
		// With no premium currency the expedite is refused: the popup shows, and the race stays
		// locked with no notification.
		raceMenu.ExpediteRace();
		Assert.True(((GameObject)Get(raceMenu, "notEnoughCashPopoup")).activeSelf);
		Assert.False(race.IsUnlocked || LocalNotifications.scheduled.ContainsKey(raceId));
		InventoryManager.Currencies.Add(new Cost(10, CurrencyType.Premium));
		raceMenu.ExpediteRace();
		// The cost is paid from the 10 added; for example, a cost of 4 would leave 6.
		Assert.Equal(10 - race.ExpediteCost.Amount, InventoryManager.Currencies.GetBalance(CurrencyType.Premium));
		Assert.True(race.IsUnlocked);
		Assert.Equal("Race Available", LocalNotifications.scheduled[raceId].title);
		// An expedited race is available at once, so its notification time falls within the last
		// minute.
		Assert.InRange(LocalNotifications.scheduled[raceId].when, DateTime.Now.AddMinutes(-1), DateTime.Now);

		// The repair, then a rewarded video that takes half an hour off it.
		raceMenu.BackButtonCallBack();
		Find<MainMenuScript>().GarageButttonCallback();
		GarageMenuScript garage = Find<GarageMenuScript>();
		garage.RepairButtonCallBack();
		SportsCarData car = InventoryManager.SportsCars.GetCarForID(0);
		DateTime repairEnd = car.repairEndTime;
		int repairId = LocalNotificationManager.instance.REPAIR_NOTIF_ID;
		Assert.True(car.isRepairInProgress);
		// The repair notification uses one fixed id and fires at the car's repair end time.
		Assert.Equal(repairEnd, LocalNotifications.scheduled[repairId].when);
		GameController.instance.profile.SetHasSeenFirstAd(1);
		// With the first ad marked as seen and a video loaded, the watch button goes straight to
		// the video.
		AppodealAds.Unity.Api.Appodeal.rewardedVideoLoaded = true;
		garage.WatchAdButtonCallBack();
		Engine.Run(1.1f);
		// The reward moves the same id half an hour earlier instead of adding a second
		// notification.
		Assert.Equal(repairEnd.AddMinutes(-30), LocalNotifications.scheduled[repairId].when);

		garage.HomeButtonCallBack();
		Find<MainMenuScript>().SettingsButttonCallback();
		NotificationsButton().SettingsButtonCallback();
		Assert.Empty(LocalNotifications.scheduled);
		Assert.Empty(Engine.Errors);

		// Off, the next launch schedules none for the locked races.
		Restart();
		Assert.Empty(LocalNotifications.scheduled);
		Find<MainMenuScript>().SettingsButttonCallback();
		Engine.Step();
		// After the relaunch the profile still holds 0, and the settings button shows its off
		// state.
		Assert.Equal(0, GameController.instance.profile.GetCanSeenNotification());
		Assert.True(((GameObject)Get(NotificationsButton(), "offButton")).activeSelf && !((GameObject)Get(NotificationsButton(), "onButton")).activeSelf);
	}

	// Job 24: a change to each saved part is written to g.s and read back at the next launch.
	[Fact]
	public void EverySavedPartIsReadBackAfterARestart()
	{
		Mission mission = ProgressManager.MissionsManager.ActiveMissions[0];
		// The event copies the first active mission's own type and data with a count of 1, so
		// exactly one step counts toward it.
		ProgressManager.MissionsManager.HandleEvent(new MissionEvent(mission.Event.Type, new MissionEventData(mission.Event.Data.Type, mission.Event.Data.DataID, 1)));
		InventoryManager.Currencies.Add(new Cost(2000, CurrencyType.Standard));
		Find<MainMenuScript>().ShopButttonCallback();
		// From 5 cash, the 2000 added less the head start's price leaves the 1005 checked after
		// the relaunch.
		Find<ShopMenuScript>().BuyHeadStart();
		InventoryManager.SportsCars.UnlockCar(3);
		InventoryManager.Currencies.Add(new Cost(10, CurrencyType.ClothingTop));
		// Unlocking the item spends the 10 ClothingTop currency added, which is why its balance
		// reads 0 later.
		InventoryManager.ClothingTops.UnlockItem(1);
		ProgressManager.RacesManager.HandleRaceStarted(ProgressManager.RacesManager.AllEvents[5]);
		ProgressManager.Stats.SetNewHighscore(1234);
		Assert.Empty(Engine.Errors);

		Restart();
		Assert.Equal((1005, 0, 1), (InventoryManager.Currencies.GetBalance(CurrencyType.Standard), InventoryManager.Currencies.GetBalance(CurrencyType.ClothingTop), InventoryManager.Consumables.Headstarts));
		Assert.Equal((SportsCarStatus.Unlocked, 3), (InventoryManager.SportsCars.GetCarForID(3).status, InventoryManager.SportsCars.LastUnlockedSportsCarID));
		Assert.Equal(ClothingItemStatus.Unlocked, InventoryManager.ClothingTops.GetItemForID(1).status);
		Assert.Equal(1, ProgressManager.MissionsManager.GetMissionForID(mission.ID).StepsCompleted);
		RaceEventItem race = ProgressManager.RacesManager.AllEvents[5];
		Assert.False(race.IsUnlocked);
		// A started race stays locked, with more than 100 minutes still to go after the relaunch.
		Assert.True(race.GetTimeRemainingForUnlock(DateTime.Now) > TimeSpan.FromMinutes(100));
		// HandleRaceStarted is what counts the one race started.
		Assert.Equal((1, 1234), (ProgressManager.Stats.TotalRacesStarted, ProgressManager.Stats.LocalHighscore));
		Assert.Equal("1,234", ((TextMeshPro)Get(Find<MainMenuScript>(), "highScore")).text);
		Assert.Empty(Engine.Errors);
	}
}
