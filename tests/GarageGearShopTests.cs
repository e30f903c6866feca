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

	static GameObject Worn(string item) => Find<DisplayCharacterController>().transform.Find(item).gameObject;

	static void Scroll(ScrollSnapper snapper, int index)
	{
		snapper.SnapToIndex(index);
		Engine.Run(1f);
	}

	[Fact]
	public void GearBuysAndEquipsClothesShownOnTheCharacter()
	{
		Find<MainMenuScript>().CostumeButttonCallback();
		Engine.Step();
		GearMenuScript gear = Find<GearMenuScript>();
		ScrollSnapper snapper = (ScrollSnapper)Get(gear, "snapper");
		RectTransform tiles = (RectTransform)Get(gear, "scrollviewContent");
		// The first visit opens the first tab holding a locked item one can afford: the free "None" accessory.
		Assert.Equal(("None", 10), (Text(gear, "itemName"), tiles.childCount));
		gear.ShowTopGear();
		Engine.Step();
		Assert.Equal(("Plain Tee", 7), (Text(gear, "itemName"), tiles.childCount));
		Assert.True(Shown(gear, "equippedGo"));

		// Not enough tops currency for the Striped Tee: the popup, and no mystery box with 5 cash.
		Scroll(snapper, 2);
		Assert.Equal(("Striped Tee", true, "10"), (Text(gear, "itemName"), Shown(gear, "buyButton"), ((GameObject)Get(gear, "shirtCost")).GetComponent<TextMeshProUGUI>().text));
		gear.BuyCallBack();
		Assert.True(Shown(gear, "notEnoughPopup"));
		Assert.True(Shown(gear, "notEnoughCashText"));
		Assert.False(Shown(gear, "mysteryBoxBuyButton"));
		Assert.Equal(ClothingItemStatus.Locked, InventoryManager.ClothingTops.ItemsList[1].status);
		// With the cash for one, a mystery box is offered instead.
		InventoryManager.Currencies.Add(new Cost(2200, CurrencyType.Standard));
		gear.BuyCallBack();
		Assert.True(Shown(gear, "mysteryBoxBuyButton"));
		Assert.False(Shown(gear, "notEnoughCashText"));
		gear.HideNotEnoughPopUp();

		InventoryManager.Currencies.Add(new Cost(10, CurrencyType.ClothingTop));
		gear.BuyCallBack();
		Engine.Step();
		Assert.Equal(0, InventoryManager.Currencies.GetBalance(CurrencyType.ClothingTop));
		Assert.Equal(new[] { ClothingItemStatus.Unlocked, ClothingItemStatus.Equipped }, InventoryManager.ClothingTops.ItemsList.Take(2).Select(i => i.status));
		Assert.True(Shown(gear, "equippedGo"));
		Assert.True(Worn("Top1").activeSelf);
		Assert.False(Worn("Top0").activeSelf);

		// The other tabs list their own items; an owned item is equipped.
		gear.ShowBottoms();
		Engine.Step();
		Assert.Equal(("Blue Jeans", 7), (Text(gear, "itemName"), tiles.childCount));
		gear.ShowShoes();
		gear.ShowTopGear();
		Scroll(snapper, 1);
		Assert.True(Shown(gear, "equipButton"));
		gear.EquipCallBack();
		Assert.Equal(new[] { ClothingItemStatus.Equipped, ClothingItemStatus.Unlocked }, InventoryManager.ClothingTops.ItemsList.Take(2).Select(i => i.status));

		// Back on the main menu (from a preview of another top) the character wears the outfit; it is saved.
		Scroll(snapper, 2);
		Assert.True(Worn("Top1").activeSelf);
		gear.BackButtonCallBack();
		Engine.Step();
		Assert.True(Worn("Top0").activeSelf);
		Assert.False(Worn("Top1").activeSelf);
		Assert.Empty(Engine.Errors);
		Restart();
		Assert.Equal(new[] { ClothingItemStatus.Equipped, ClothingItemStatus.Unlocked }, InventoryManager.ClothingTops.ItemsList.Take(2).Select(i => i.status));
	}

	[Fact]
	public void WardrobeBuysAndEquipsFromItsPlayerPrefsSlots()
	{
		Find<MainMenuScript>().CostumeButttonCallback();
		CostumeMenuScript wardrobe = Find<CostumeMenuScript>();
		ScrollSnapper snapper = ((GameObject)Get(wardrobe, "scrollView")).GetComponent<ScrollSnapper>();
		Assert.True(wardrobe.gameObject.activeSelf);

		wardrobe.TopsButtonFunction();
		Engine.Run(1f);
		Assert.Equal(("Plain Tee", "Equipped"), (Text(wardrobe, "costumeName"), Text(wardrobe, "equipButtonText")));
		Scroll(snapper, 2);
		Assert.Equal(("Striped Tee", "Buy"), (Text(wardrobe, "costumeName"), Text(wardrobe, "equipButtonText")));

		wardrobe.EquipButtonCallBack();
		Assert.True(Shown(wardrobe, "notEnoughCurrency"));
		Assert.Equal(0, PlayerPrefs.GetInt("Top1"));
		wardrobe.notEnoughCurrencyOkCallback();

		InventoryManager.Currencies.Add(new Cost(10, CurrencyType.ClothingTop));
		wardrobe.EquipButtonCallBack();
		Assert.Equal((1, "Equip", 0), (PlayerPrefs.GetInt("Top1"), Text(wardrobe, "equipButtonText"), InventoryManager.Currencies.GetBalance(CurrencyType.ClothingTop)));
		wardrobe.EquipButtonCallBack();
		Assert.Equal((1, 2, "Equipped"), (PlayerPrefs.GetInt("Top0"), PlayerPrefs.GetInt("Top1"), Text(wardrobe, "equipButtonText")));
		Assert.True(Worn("Top1").activeSelf);

		// A tab opens on its equipped item.
		wardrobe.BottomsButtonFunction();
		Engine.Run(1f);
		Assert.Equal("Blue Jeans", Text(wardrobe, "costumeName"));
		wardrobe.TopsButtonFunction();
		Engine.Run(1f);
		Assert.Equal(("Striped Tee", "Equipped"), (Text(wardrobe, "costumeName"), Text(wardrobe, "equipButtonText")));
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
