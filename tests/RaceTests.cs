/*
 * Runs the race map end to end: a prepared player opens the race menu, pays an event's entry fee,
 * races four AI sports cars in the race scene, and returns to find the event on cooldown. The
 * tests also cover refusals for a missing fee or car, quitting a race partway, and the races
 * table's hourly, daily, weekly and weekend schedules, including loading a save with fewer races.
 * They also check the location tabs and the special map. Private menu state is read by field name
 * through Get, so renaming any of those fields breaks the helpers below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UTNotifications;
using Xunit;

public class RaceTests : GameTest
{
	// A player past the tutorial who owns car 0 (the First Race's car), upgraded once in speed,
	// armour and tyres, on the race map.
	RaceMenuScript RaceMap()
	{
		GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.TutorialComplete);
		InventoryManager.SportsCars.UnlockCar(0);
		InventoryManager.SportsCars.CompleteRepair(0);
		InventoryManager.Currencies.Add(new Cost(100, CurrencyType.CarParts));
		InventoryManager.SportsCars.UpgradeSpeed(0);
		InventoryManager.SportsCars.UpgradeHealth(0);
		InventoryManager.SportsCars.UpgradeTyreHealth(0);
		// One Step after the callback lets the race menu come up before Find looks for it.
		Find<MainMenuScript>().RaceButttonCallback();
		Engine.Step();
		return Find<RaceMenuScript>();
	}

	/// <summary>
	/// Slot indexes match ProgressManager.RacesManager.AllEvents: slot 0 is First Race and
	/// AllEvents[0], and slot 11 is AllEvents[11].
	/// </summary>
	static RaceEventButton Slot(RaceMenuScript map, int index) => ((List<RaceEventButton>)Get(map, "raceEventSlots"))[index];
	/// <summary>
	/// The field may hold a GameObject or a Component, since the `as` falls back to the component's
	/// gameObject. activeInHierarchy treats a child under an inactive parent as hidden. A null
	/// field throws rather than reading as hidden.
	/// </summary>
	static bool Shown(object target, string field) => (Get(target, field) as GameObject ?? ((Component)Get(target, field)).gameObject).activeInHierarchy;
	static string Text(object target, string field) => ((TextMeshProUGUI)Get(target, field)).text;

	[Fact]
	public void ARaceFromTheMapIsChargedRunAgainstFourRivalsAndWonThenItsCooldownIsExpedited()
	{
		RaceMenuScript map = RaceMap();
		RaceEventButton first = Slot(map, 0);
		Assert.True(Shown(first, "unlockedParent"));
		Assert.Equal("First Race", Text(first, "eventNameUnLocked"));
		// The fee of 5 equals the whole Standard balance a fresh player has, so StartRace below
		// takes it to 0.
		Assert.Equal("5", Text(first, "cost"));

		first.SelectRace();
		Assert.True(Shown(map, "unlockedDetailedDisplay"));
		Assert.Equal("First Race", Text(Get(map, "unlockedDetailedDisplay"), "eventName"));

		// The rivals' order is drawn at random: a fixed draw (an upgraded car wins them all).
		UnityEngine.Random.InitState(3);
		// StartRace charges the fee and locks the event at once, before the race scene has loaded.
		map.StartRace();
		Assert.Equal(0, Balance(CurrencyType.Standard));
		Assert.False(ProgressManager.RacesManager.AllEvents[0].IsUnlocked);
		// One second is enough for the load into build index 2.
		Engine.Run(1f);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.True(GameplayManager.instance.GetRacingMode());
		IngameMenuController canvas = Find<IngameMenuController>();
		Assert.True(Shown(canvas, "race2") && !Shown(canvas, "raceResultScreen"));
		// vehicleType is private, hence Get. Null entries in AllCars are skipped before the AI
		// count.
		Assert.Equal(4, GameplayManager.racingModeManager.AllCars.Count(car => car != null && (VehicleType)Get(car.GetComponent<Vehicle>(), "vehicleType") == VehicleType.SportsCarAI));

		// Up to 60 one-second runs, stopping as soon as the race reports finished.
		for (int i = 0; i < 60 && !GameplayManager.instance.GetRaceFinished(); i++)
		{
			Engine.Run(1f);
		}
		Assert.True(GameplayManager.instance.GetPlayerPositionZ() > 2000f);
		// The extra three seconds let the result screen appear before it is inspected.
		Engine.Run(3f);
		Assert.Equal(1, GameplayManager.racingModeManager.GetRacingPosition());
		// Result children are found by hierarchy path, so renaming a node under ContainerGroup
		// breaks these lookups.
		Transform result = ((GameObject)Get(canvas, "raceResultScreen")).transform;
		Assert.True(result.gameObject.activeSelf && result.Find("ContainerGroup/FirstPositionText").gameObject.activeSelf);
		Assert.False(result.Find("ContainerGroup/LastPositionText").gameObject.activeSelf);
		Assert.Equal("10", result.Find("ContainerGroup/RewardText").GetComponent<TextMeshProUGUI>().text);
		Assert.True(result.Find("ContainerGroup/RewardText").gameObject.activeSelf && result.Find("ContainerGroup/RewardIcon").gameObject.activeSelf);
		Assert.Equal(1, ProgressManager.Stats.TotalRacesEnded);
		Assert.Equal(1, InventoryManager.SportsCars.GetCarForID(0).racesWon);
		Assert.Equal(4, Get(Find<MysteryBoxScript>(), "currentMysteryBox"));

		// Back on the map the event waits out its cooldown; gold expedites it.
		GameplayManager.instance.ToMainMenuFromRaceEndScreen();
		Engine.Step();
		// The map is looked up again; the earlier reference belonged to the scene left at
		// StartRace.
		map = Find<RaceMenuScript>();
		Assert.True(map.gameObject.activeSelf);
		first = Slot(map, 0);
		Assert.True(Shown(first, "lockedParent"));
		// The pattern takes minutes then seconds, with an optional leading space, such as "29m 59
		// s" or " 9m 5 s".
		Assert.Matches(@"^ ?\d+m \d+ s$", Text(first, "timeRemaining"));
		first.SelectRace();
		Assert.True(Shown(map, "lockedDetailedDisplay") && !Shown(map, "notEnoughCashPopoup"));
		// With no gold the expedite only shows the popup; the event stays locked.
		map.ExpediteRace();
		Assert.True(Shown(map, "notEnoughCashPopoup"));
		Assert.False(ProgressManager.RacesManager.AllEvents[0].IsUnlocked);

		map.HidePurchaseNonSuccessful();
		InventoryManager.Currencies.Add(new Cost(3, CurrencyType.Premium));
		map.ExpediteRace();
		// Adding 3 gold and expediting leaves 2, and the event, its slot and the detailed display
		// all switch to unlocked.
		Assert.Equal(2, Balance(CurrencyType.Premium));
		Assert.True(ProgressManager.RacesManager.AllEvents[0].IsUnlocked);
		Assert.True(Shown(map, "unlockedDetailedDisplay"));
		Assert.True(Shown(Slot(map, 0), "unlockedParent"));
		// The notification key is RACE_NOTIF_ID plus the event index, here 0.
		Assert.True(LocalNotifications.scheduled.ContainsKey(LocalNotificationManager.instance.RACE_NOTIF_ID + 0));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StartRaceIsRefusedWithoutTheFeeOrTheCarAndARaceQuitHalfWayReturnsToTheMainMenu()
	{
		RaceMenuScript map = RaceMap();
		Slot(map, 11).SelectRace();
		Assert.False(Shown(map, "notEnoughCashPopoup") || Shown(map, "carRequiredNotAvailable"));
		// Slot 11's fee is more than the 5 held, so StartRace shows the popup, takes nothing and
		// leaves the event unlocked.
		map.StartRace();
		Assert.True(Shown(map, "notEnoughCashPopoup"));
		Assert.Equal(5, Balance(CurrencyType.Standard));
		Assert.True(ProgressManager.RacesManager.AllEvents[11].IsUnlocked);
		map.HandleAndroidBackButton();
		Assert.False(Shown(map, "purchaseNonSucessful"));

		InventoryManager.Currencies.Add(new Cost(200, CurrencyType.Standard));
		Slot(map, 1).SelectRace();
		// Slot 1 needs a car the player lacks; the detailed display already shows carNotOwnedText
		// before any start.
		Assert.True(Shown(Get(map, "unlockedDetailedDisplay"), "carNotOwnedText"));
		map.StartRace();
		Assert.True(Shown(map, "carRequiredNotAvailable"));
		// A refusal for the car charges nothing (205 stays 205) and stays in the menu scene, build
		// index 1.
		Assert.Equal(205, Balance(CurrencyType.Standard));
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

		Slot(map, 0).SelectRace();
		map.StartRace();
		// Four seconds into the race, the quit popup is checked to be still closed before the home
		// button is pressed.
		Engine.Run(4f);
		Assert.False(Shown(Find<IngameMenuController>(), "quitRaceConfirmationPopup"));
		GameplayManager.instance.HomeButtonRaceHUD();
		Assert.True(Shown(Find<IngameMenuController>(), "quitRaceConfirmationPopup"));
		Assert.True(GameplayManager.instance.gamePaused);
		// Quitting after the HUD's home button pauses the game: one Step returns to the main menu.
		// The 5 paid stays spent (205 to 200), no race is counted, and the event keeps its
		// cooldown.
		GameplayManager.instance.PrematureEndRace();
		Engine.Step();
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.True(Find<MainMenuScript>().gameObject.activeSelf);
		Assert.Equal(200, Balance(CurrencyType.Standard));
		Assert.Equal(0, ProgressManager.Stats.TotalRacesEnded);
		Assert.False(ProgressManager.RacesManager.AllEvents[0].IsUnlocked);
		Assert.Empty(Engine.Errors);
	}

	// The attempts of one schedule slot used up at the given time.
	static void Used(RaceEventItem race, DateTime last, int attempts)
	{
		// Both fields are private and written by reflection, bypassing whatever normally records
		// an attempt.
		Set(race, "lastAttemptTimestamp", last);
		Set(race, "attemptsCount", attempts);
	}

	[Fact]
	public void TheRacesTableSchedulesLockAndUnlockTheEvents()
	{
		// This is the manager's live list, so the RemoveRange further down changes the game's own
		// events before the save.
		List<RaceEventItem> races = ProgressManager.RacesManager.AllEvents;
		// A Wednesday at 10:30:15, fixed so each remaining time below works out exactly.
		DateTime wednesday = new DateTime(2024, 5, 15, 10, 30, 15);

		// Cooldown: First Race stays locked for 30 minutes from its start.
		ProgressManager.RacesManager.HandleRaceStarted(races[0]);
		Assert.False(races[0].IsUnlocked);
		// DateTime.Now plus 29 minutes is inside the 30-minute cooldown; plus 31 minutes is past
		// it.
		races[0].UpdateStatusForTime(DateTime.Now.AddMinutes(29));
		Assert.False(races[0].IsUnlocked);
		races[0].UpdateStatusForTime(DateTime.Now.AddMinutes(31));
		Assert.True(races[0].IsUnlocked);

		// Five attempts a slot: hourly (12) till the next hour, daily (13) till the next day,
		// weekly (14) till the week is out.
		// Past its cooldown with the attempts used up, each waits for its next slot: the hour's
		// end or the next hour allowed, midnight, Monday.
		Used(races[12], wednesday.AddMinutes(-25), 5);
		// The last attempt was at 10:05:15, so the hourly slot opens at 11:00:00, which is 29:45
		// after 10:30:15.
		Assert.Equal(new TimeSpan(0, 29, 45), races[12].GetTimeRemainingForUnlock(wednesday));
		races[12].ValidHours.AddRange(new[] { 10, 13 });
		// With only hours 10 and 13 allowed, the next opening is 13:00:00, which is 2:29:45 ahead;
		// clearing the list restores every hour.
		Assert.Equal(new TimeSpan(2, 29, 45), races[12].GetTimeRemainingForUnlock(wednesday));
		races[12].ValidHours.Clear();
		// Plus 15 minutes is 10:45:15, still that hour; plus 31 minutes is 11:01:15, the next one.
		Assert.False(races[12].IsUnlockConditionMet(wednesday.AddMinutes(15)));
		Assert.True(races[12].IsUnlockConditionMet(wednesday.AddMinutes(31)));
		Used(races[13], wednesday, 5);
		// The daily slot waits for midnight: 24:00:00 minus 10:30:15 is 13:29:45.
		Assert.Equal(new TimeSpan(13, 29, 45), races[13].GetTimeRemainingForUnlock(wednesday));
		Assert.False(races[13].IsUnlockConditionMet(wednesday.Date.AddHours(23)));
		Assert.True(races[13].IsUnlockConditionMet(wednesday.Date.AddHours(24.5)));
		Used(races[14], wednesday, 5);
		// Midnight into Thursday is 13:29:45 away; Thursday through Sunday add 4 days, giving
		// Monday 00:00.
		Assert.Equal(new TimeSpan(4, 13, 29, 45), races[14].GetTimeRemainingForUnlock(wednesday));
		// Plus 4 days is Sunday 10:30:15, still this week; the date plus 5 days and 1 hour is
		// Monday 01:00, the next week.
		Assert.False(races[14].IsUnlockConditionMet(wednesday.AddDays(4)));
		Assert.True(races[14].IsUnlockConditionMet(wednesday.Date.AddDays(5).AddHours(1)));
		Used(races[14], wednesday, 5);
		Assert.True(races[14].IsUnlockConditionMet(wednesday.AddDays(6)));

		// Weekend Rally (15) runs on days 6 and 7, Saturday and Sunday; on a Wednesday it counts
		// down to Saturday midnight.
		races[15].UpdateStatusForTime(wednesday);
		Assert.False(races[15].IsUnlocked);
		// Saturday 00:00 is 13:29:45 to Thursday plus 2 days; the string keeps days and hours
		// only.
		Assert.Equal(new TimeSpan(2, 13, 29, 45), races[15].GetTimeRemainingForUnlock(wednesday));
		Assert.Equal("2d 13h", races[15].GetTimeRemainingForUnlockString(wednesday));
		// Plus 3 days is Saturday, plus 4 Sunday, plus 5 Monday, which is closed again.
		races[15].UpdateStatusForTime(wednesday.AddDays(3));
		Assert.True(races[15].IsUnlocked);
		Assert.True(races[15].IsUnlockConditionMet(wednesday.AddDays(4)));
		Assert.False(races[15].IsUnlockConditionMet(wednesday.AddDays(5)));

		// A save from a build with fewer races loads, the races it lacks starting open with the
		// last repaired car or its neighbour.
		InventoryManager.SportsCars.UnlockCar(5);
		InventoryManager.SportsCars.CompleteRepair(5);
		// Indexes 12 to 17 are cut, leaving 12 races; after Restart the loaded list is back to 18.
		races.RemoveRange(12, 6);
		GameStateManager.SaveCurrentState();
		Restart();
		Assert.Empty(Engine.Errors);
		races = ProgressManager.RacesManager.AllEvents;
		Assert.Equal(18, races.Count);
		Assert.Equal("Desert Challenge", races[17].Name);
		Assert.True(races[17].IsUnlocked);
		Assert.InRange(races[17].RequiredCarIDToUse, 4, 6);
		// Car 5 is the one repaired just above, so restored race 12 takes it. Race 17 may take a
		// neighbour, 4 to 6.
		Assert.Equal(5, races[12].RequiredCarIDToUse);
		// First Race's cooldown from the start above survives the save and reload.
		Assert.False(races[0].IsUnlocked);
	}

	[Fact]
	public void LocationTabsShowTheirEventsTheSpecialMapHoldsItsTwoAndGoToGarageOpensTheGarage()
	{
		// Every event raced but Daily Derby (City) and Desert Challenge: two open, as both maps'
		// containers expect (GameConfigs).
		foreach (RaceEventItem race in ProgressManager.RacesManager.AllEvents.Where(race => race.ID != 13 && race.ID != 17))
		{
			// Starting an event puts it on cooldown, so only Daily Derby (13) and Desert Challenge
			// (17) stay open.
			ProgressManager.RacesManager.HandleRaceStarted(race);
		}
		RaceMenuScript map = RaceMap();
		GameObject[] containers = (GameObject[])Get(map, "raceEventContainers");
		Assert.Equal("Daily Derby", Text(containers[0].GetComponent<RaceMenuEventContainer>(), "eventName"));
		Assert.Equal("Desert Challenge", Text(containers[1].GetComponent<RaceMenuEventContainer>(), "eventName"));

		// The Desert tab hides container 0 and shows container 1, with its own up-arrow hidden and
		// Neon's shown.
		map.ChangeLocation((int)RaceLocation.Desert);
		Assert.False(containers[0].activeSelf);
		Assert.True(containers[1].activeSelf);
		Assert.True(Shown(map, "desertButtons") && !Shown(map, "desertUp") && Shown(map, "neonUp"));
		map.BackButtonCallBack();
		// After leaving and reopening, the map still shows the Desert tab's buttons and no other
		// location's.
		Find<MainMenuScript>().RaceButttonCallback();
		Assert.True(Shown(map, "desertButtons") && !Shown(map, "snowButtons") && !Shown(map, "neonButtons"));

		RaceMenuScriptSpecial special = Find<RaceMenuScriptSpecial>();
		GameObject[] specials = (GameObject[])Get(special, "raceEventContainers");
		Assert.Equal("Daily Derby", Text(specials[0].GetComponent<RaceMenuEventContainerSpecial>(), "eventName"));
		Assert.Equal("Desert Challenge", Text(specials[1].GetComponent<RaceMenuEventContainerSpecial>(), "eventName"));
		// ShowFinalRace opens the regular map's unlocked detailed display for an open event. For
		// First Race, on cooldown, it opens neither display.
		special.ShowFinalRace(ProgressManager.RacesManager.AllEvents[17]);
		Assert.True(Shown(map, "unlockedDetailedDisplay"));
		Assert.Equal("Desert Challenge", Text(Get(map, "unlockedDetailedDisplay"), "eventName"));
		map.CancelRaceButtonCallback();
		special.ShowFinalRace(ProgressManager.RacesManager.AllEvents[0]);
		Assert.False(Shown(map, "unlockedDetailedDisplay") || Shown(map, "lockedDetailedDisplay"));

		map.GoToGarage();
		Assert.True(Find<GarageMenuScript>().gameObject.activeSelf);
		Assert.False(map.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}
}
