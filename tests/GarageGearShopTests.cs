using System;
using System.Linq;
using AppodealAds.Unity.Api;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UTNotifications;
using Xunit;

public class GarageGearShopTests : GameTest
{
	static string Text(Component menu, string field) => ((TMP_Text)Get(menu, field)).text;

	static bool Shown(Component menu, string field) => (Get(menu, field) is Component c ? c.gameObject : (GameObject)Get(menu, field)).activeSelf;

	static GarageMenuScript OpenGarage()
	{
		GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.TutorialComplete);
		Find<MainMenuScript>().GarageButttonCallback();
		Engine.Step();
		return Find<GarageMenuScript>();
	}

	[Fact]
	public void GarageBrowsesRepairsExpeditesAndUpgradesCars()
	{
		InventoryManager.SportsCars.UnlockCar(1);
		GarageMenuScript garage = OpenGarage();
		SportsCarData comet = InventoryManager.SportsCars.GetCarForID(1);
		Assert.Equal(12, garage.carsDataList.Count);
		Assert.Equal("Comet", Text(garage, "carName"));
		Assert.Equal("REPAIR", Text(garage, "repairUpgradeButtonText"));

		// Previous, Next and a swipe to the left.
		garage.PreviousButtonCallBack();
		Assert.Equal("Starter", Text(garage, "carName"));
		Assert.True(garage.carsDataList[0].gameObject.activeSelf);
		Assert.False(garage.carsDataList[1].gameObject.activeSelf);
		Swipe(300, 100);
		Assert.Equal("Comet", Text(garage, "carName"));
		garage.NextButtonCallBack();
		Assert.Equal("Viper", Text(garage, "carName"));
		Swipe(100, 300);
		Assert.Equal("Comet", Text(garage, "carName"));

		// Repair: a 15-minute timer and a notification at its end.
		garage.RepairButtonCallBack();
		Engine.Step();
		Assert.True(comet.isRepairInProgress);
		Assert.StartsWith("00:14:", Text(garage, "remainingTimeInRepairText"));
		Assert.Equal(comet.repairEndTime, LocalNotifications.scheduled[LocalNotificationManager.instance.REPAIR_NOTIF_ID].when);
		Assert.True(Shown(garage, "expediteAdButton"));

		// A rewarded video takes 30 minutes off: the repair is done at the next tick.
		GameController.instance.profile.SetHasSeenFirstAd(1);
		Appodeal.rewardedVideoLoaded = true;
		DateTime end = comet.repairEndTime;
		garage.WatchAdButtonCallBack();
		Engine.Run(2.5f);
		Assert.Equal(end.AddMinutes(-30), LocalNotifications.scheduled[LocalNotificationManager.instance.REPAIR_NOTIF_ID].when);
		Assert.Equal(SportsCarStatus.Repaired, comet.status);
		Assert.False(Shown(garage, "expediteAdButton"));
		Assert.Equal("5", Text(garage, "speedAmountText"));

		// Upgrades charge car parts (5 each), raise the level and the score multiplier.
		InventoryManager.Currencies.Add(new Cost(6, CurrencyType.CarParts));
		int multiplier = ProgressManager.Stats.ScoreMultiplier;
		garage.SpeedButtonCallBack();
		garage.ArmourButtonCallBack();
		garage.TyresButtonCallBack();
		Assert.Equal(0, InventoryManager.Currencies.GetBalance(CurrencyType.CarParts));
		Assert.Equal(multiplier + 3, ProgressManager.Stats.ScoreMultiplier);
		Assert.Equal(multiplier + 3 + "X", Text(garage, "scoreMultipler"));
		Assert.Equal("Upgraded!", Text(garage, "tyresAmountText"));
		Assert.Empty(Engine.Errors);

		Restart();
		comet = InventoryManager.SportsCars.GetCarForID(1);
		Assert.Equal((1, 1, 1, SportsCarStatus.Repaired), (comet.speedLevel, comet.healthLevel, comet.tyreHealthLevel, comet.status));
		Assert.Equal(multiplier + 3, ProgressManager.Stats.ScoreMultiplier);
	}

	[Fact]
	public void GarageRefusesUpgradesWithoutPartsAndTellsWhatUnlocksACar()
	{
		// Swiping is off until the tutorial is past its racing step.
		Find<MainMenuScript>().GarageButttonCallback();
		GarageMenuScript garage = Find<GarageMenuScript>();
		Swipe(300, 100);
		Assert.Equal("Starter", Text(garage, "carName"));

		InventoryManager.SportsCars.UnlockCar(2);
		InventoryManager.SportsCars.CompleteRepair(2);
		garage = OpenGarage();
		SportsCarData viper = InventoryManager.SportsCars.GetCarForID(2);
		Assert.Equal("10", Text(garage, "speedAmountText"));
		garage.SpeedButtonCallBack();
		Assert.True(Shown(garage, "notEnoughCurrency"));
		Assert.Equal((0, 9), (viper.speedLevel, InventoryManager.Currencies.GetBalance(CurrencyType.CarParts)));
		Input.SetKey(KeyCode.Escape, true);
		Engine.Step();
		Input.SetKey(KeyCode.Escape, false);
		Assert.False(Shown(garage, "notEnoughCurrency"));
		Assert.True(garage.gameObject.activeSelf);

		CarUnlockState unlock = (CarUnlockState)Get(garage, "carUnlockState");
		Assert.Equal("To unlock next car:", Text(unlock, "carUnlockHeading"));
		garage.NextButtonCallBack();
		Assert.Equal(("To unlock this car:", "Upgrade Viper", "0/3", "Win 1 races with Viper", "0/1"), (Text(unlock, "carUnlockHeading"),
			Text(unlock, "firstCriteria"), Text(unlock, "firstProgress"), Text(unlock, "secondCriteria"), Text(unlock, "secondProgress")));
		viper.speedLevel = viper.healthLevel = viper.tyreHealthLevel = viper.racesWon = 1;
		garage.PreviousButtonCallBack();
		Assert.Equal("Next car available in-game!", Text(unlock, "carUnlockHeading"));
		garage.NextButtonCallBack();
		Assert.True(Shown(unlock, "carAvailableText"));
		Assert.False(Shown(unlock, "carUnlockHeading"));
		Assert.Empty(Engine.Errors);
	}

	static void Swipe(float fromX, float toX)
	{
		Input.SetMousePosition(new Vector3(fromX, 100, 0));
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMousePosition(new Vector3(toX, 100, 0));
		Input.SetMouseButton(0, false);
		Engine.Step();
	}
}
