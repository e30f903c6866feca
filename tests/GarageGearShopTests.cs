using System;
using System.Linq;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UTNotifications;
using Xunit;
using static ClothingItemStatus;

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

	static DateTime RepairNotice() => LocalNotifications.scheduled[LocalNotificationManager.instance.REPAIR_NOTIF_ID].when;

	// The clock passes the 30-minute ad cooldown that the garage saved when the video was asked for.
	static void AdCooldownEnds() => PlayerPrefs.SetString("RepairTimerEndValue", DateTime.Now.ToString());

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
		Assert.True(garage.carsDataList[0].gameObject.activeSelf && !garage.carsDataList[1].gameObject.activeSelf);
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
		Assert.True(comet.repairEndTime == RepairNotice() && Shown(garage, "expediteAdButton"));
		// The locked car beside it shows no repair labels.
		garage.NextButtonCallBack();
		Assert.False(Shown(garage, "repairSmallText") || Shown(garage, "remainingTimeInRepairText"));
		garage.PreviousButtonCallBack();

		// A video closed before its end: the waiting overlay goes, the repair keeps its end time,
		// and the offer waits out the ad cooldown.
		GameController.instance.profile.SetHasSeenFirstAd(1);
		Appodeal.rewardedVideoLoaded = true;
		DateTime end = comet.repairEndTime;
		Assert.False(Shown(garage, "adNotAvailablePopup") || Shown(garage, "AdWaitingOverlay"));
		Appodeal.setRewardedVideoCallbacks(new SkippedVideo(Find<AdPluginManager>()));
		garage.WatchAdButtonCallBack();
		Engine.Run(1.5f);
		Assert.Equal((false, end, false), (Shown(garage, "AdWaitingOverlay"), comet.repairEndTime, Shown(garage, "expediteAdButton")));
		AdCooldownEnds();
		Engine.Step();
		Assert.True(Shown(garage, "expediteAdButton"));

		// A rewarded video takes 30 minutes off: the repair is done at the next tick and its labels go.
		Appodeal.setRewardedVideoCallbacks(Find<AdPluginManager>());
		Appodeal.rewardedVideoLoaded = true;
		garage.WatchAdButtonCallBack();
		Engine.Run(2.5f);
		Assert.Equal((end.AddMinutes(-30), SportsCarStatus.Repaired, false, "5"), (RepairNotice(), comet.status, Shown(garage, "expediteAdButton"), Text(garage, "speedAmountText")));
		Assert.False(Shown(garage, "repairSmallText") || Shown(garage, "remainingTimeInRepairText"));
		// The ad cooldown over, no offer for a car with no repair running.
		AdCooldownEnds();
		Engine.Step();
		Assert.False(Shown(garage, "expediteAdButton"));

		// Upgrades charge car parts (5 each), raise the level and the score multiplier.
		InventoryManager.Currencies.Add(new Cost(6, CurrencyType.CarParts));
		int multiplier = ProgressManager.Stats.ScoreMultiplier;
		garage.SpeedButtonCallBack();
		garage.ArmourButtonCallBack();
		garage.TyresButtonCallBack();
		Assert.Equal((0, multiplier + 3, multiplier + 3 + "X"), (InventoryManager.Currencies.GetBalance(CurrencyType.CarParts), ProgressManager.Stats.ScoreMultiplier, Text(garage, "scoreMultipler")));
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
		Assert.Equal(("10", false), (Text(garage, "speedAmountText"), Shown(garage, "notEnoughCurrency")));
		garage.SpeedButtonCallBack();
		Assert.True(Shown(garage, "notEnoughCurrency"));
		Assert.Equal((0, 9), (viper.speedLevel, InventoryManager.Currencies.GetBalance(CurrencyType.CarParts)));

		CarUnlockState unlock = (CarUnlockState)Get(garage, "carUnlockState");
		Assert.Equal("To unlock next car:", Text(unlock, "carUnlockHeading"));
		garage.NextButtonCallBack();
		Assert.Equal(("To unlock this car:", "Upgrade Viper", "0/3", "Win 1 races with Viper", "0/1"), (Text(unlock, "carUnlockHeading"),
			Text(unlock, "firstCriteria"), Text(unlock, "firstProgress"), Text(unlock, "secondCriteria"), Text(unlock, "secondProgress")));
		// Viper upgraded in full with its race not yet won: the upgrade row's tick is green, the race row's grey.
		garage.NotEnoughCurrencyOkCallback();
		garage.PreviousButtonCallBack();
		InventoryManager.Currencies.Add(new Cost(21, CurrencyType.CarParts));
		garage.SpeedButtonCallBack();
		garage.ArmourButtonCallBack();
		garage.TyresButtonCallBack();
		garage.NextButtonCallBack();
		Assert.Equal(("3/3", true, false, false, true), (Text(unlock, "firstProgress"), Shown(unlock, "firstGreenTick"), Shown(unlock, "firstGreyTick"), Shown(unlock, "secondGreenTick"), Shown(unlock, "secondGreyTick")));
		viper.speedLevel = viper.healthLevel = viper.tyreHealthLevel = viper.racesWon = 1;
		garage.PreviousButtonCallBack();
		Assert.Equal("Next car available in-game!", Text(unlock, "carUnlockHeading"));
		garage.NextButtonCallBack();
		Assert.True(Shown(unlock, "carAvailableText") && !Shown(unlock, "carUnlockHeading"));
		Assert.Empty(Engine.Errors);
	}

	static ClothingItemStatus[] Tops() => InventoryManager.ClothingTops.ItemsList.Take(2).Select(i => i.status).ToArray();

	static GameObject Worn(string item) => Find<DisplayCharacterController>().transform.Find(item).gameObject;

	// A drag over the list: to the left brings the next item, to the right the previous one.
	static void Drag(bool toNext)
	{
		Swipe(toNext ? 300 : 100, toNext ? 100 : 300);
		Engine.Run(1f);
	}

	[Fact]
	public void GearBuysAndEquipsClothesShownOnTheCharacter()
	{
		Find<MainMenuScript>().CostumeButttonCallback();
		Engine.Step();
		GearMenuScript gear = Find<GearMenuScript>();
		RectTransform tiles = (RectTransform)Get(gear, "scrollviewContent");
		// The first visit opens the first tab holding a locked item one can afford: the free "None" accessory.
		Assert.Equal(("None", 10), (Text(gear, "itemName"), tiles.childCount));
		gear.ShowTopGear();
		Engine.Step();
		Assert.Equal(("Plain Tee", 7), (Text(gear, "itemName"), tiles.childCount));
		Assert.True(Shown(gear, "equippedGo"));

		// Not enough tops currency for the Striped Tee: the popup, and no mystery box with 5 cash.
		Drag(true);
		Assert.Equal(("Striped Tee", true, "10"), (Text(gear, "itemName"), Shown(gear, "buyButton"), ((GameObject)Get(gear, "shirtCost")).GetComponent<TextMeshProUGUI>().text));
		gear.BuyCallBack();
		Assert.Equal((true, true, false, Locked), (Shown(gear, "notEnoughPopup"), Shown(gear, "notEnoughCashText"), Shown(gear, "mysteryBoxBuyButton"), Tops()[1]));
		// With the cash for one, a mystery box is offered instead.
		InventoryManager.Currencies.Add(new Cost(2200, CurrencyType.Standard));
		gear.BuyCallBack();
		Assert.Equal((true, false), (Shown(gear, "mysteryBoxBuyButton"), Shown(gear, "notEnoughCashText")));
		gear.HideNotEnoughPopUp();

		InventoryManager.Currencies.Add(new Cost(10, CurrencyType.ClothingTop));
		gear.BuyCallBack();
		Engine.Step();
		Assert.Equal(0, InventoryManager.Currencies.GetBalance(CurrencyType.ClothingTop));
		Assert.Equal(new[] { Unlocked, Equipped }, Tops());
		Assert.True(Shown(gear, "equippedGo") && Worn("Top1").activeSelf && !Worn("Top0").activeSelf);

		// The other tabs list their own items; an owned item is equipped.
		gear.ShowBottoms();
		Engine.Step();
		Assert.Equal(("Blue Jeans", 7), (Text(gear, "itemName"), tiles.childCount));
		gear.ShowShoes();
		Engine.Step();
		Assert.Equal(("Sneakers", 7), (Text(gear, "itemName"), tiles.childCount));
		gear.ShowTopGear();
		Drag(false);
		Assert.True(Shown(gear, "equipButton"));
		gear.EquipCallBack();
		Assert.Equal(new[] { Equipped, Unlocked }, Tops());

		// Back on the main menu (from a preview of another top) the character wears the outfit; it is saved.
		Drag(true);
		Assert.True(Worn("Top1").activeSelf);
		gear.BackButtonCallBack();
		Engine.Step();
		Assert.True(Worn("Top0").activeSelf && !Worn("Top1").activeSelf);
		Assert.Empty(Engine.Errors);
		Restart();
		Assert.Equal(new[] { Equipped, Unlocked }, Tops());
	}

	[Fact]
	public void WardrobeBuysAndEquipsFromItsPlayerPrefsSlots()
	{
		Find<MainMenuScript>().CostumeButttonCallback();
		CostumeMenuScript wardrobe = Find<CostumeMenuScript>();
		Assert.True(wardrobe.gameObject.activeSelf);

		wardrobe.TopsButtonFunction();
		Engine.Run(1f);
		Assert.Equal(("Plain Tee", "Equipped"), (Text(wardrobe, "costumeName"), Text(wardrobe, "equipButtonText")));
		Drag(true);
		Assert.Equal(("Striped Tee", "Buy", false), (Text(wardrobe, "costumeName"), Text(wardrobe, "equipButtonText"), Shown(wardrobe, "notEnoughCurrency")));

		wardrobe.EquipButtonCallBack();
		Assert.True(Shown(wardrobe, "notEnoughCurrency") && PlayerPrefs.GetInt("Top1") == 0);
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

		// Dragged back to the owned Plain Tee, which is equipped again.
		Drag(false);
		Assert.Equal(("Plain Tee", "Equip"), (Text(wardrobe, "costumeName"), Text(wardrobe, "equipButtonText")));
		wardrobe.EquipButtonCallBack();
		Assert.Equal((2, 1), (PlayerPrefs.GetInt("Top0"), PlayerPrefs.GetInt("Top1")));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShopSellsGoldAndTheCashDoublerOnlyWhenPaid()
	{
		Find<MainMenuScript>().ShopButttonCallback();
		Engine.Step();
		ShopMenuScript shop = Find<ShopMenuScript>();
		IStoreController store = (IStoreController)Get(shop, "m_StoreController");
		Assert.Equal(new[] { "gold_100", "cash_doubler", "cash_5000" }, store.products.all.Select(p => p.definition.id));
		Assert.True(shop.gameObject.activeSelf && Shown(shop, "headStartGameObject") && !Shown(shop, "bundlesGameobject") && !Shown(shop, "notEnoughCurrencyPopUpWithOkButtonBoosts"));
		// The boosts need cash: with 5, the headstart (1000) and the mystery box (2200) are refused.
		shop.BuyHeadStart();
		shop.OpenMysteryBox();
		Assert.True(Shown(shop, "notEnoughCurrencyPopUpWithOkButtonBoosts"));
		Assert.Equal((0, 5), (InventoryManager.Consumables.Headstarts, InventoryManager.Currencies.GetBalance(CurrencyType.Standard)));
		shop.NotEnoughCurrencyPopUpOkCallbackBoosts();
		shop.ShowBundles();
		Assert.True(Shown(shop, "bundlesGameobject") && !Shown(shop, "mysteryBoxGameObject") && !Shown(shop, "notEnoughCurrencyPopUpWithOkButtonBundles"));

		// Unpaid: refused, nothing added.
		Product("gold_100").OnBuyCallback();
		Assert.Equal("Purchase failed!", Text(shop, "notEnoughCurrencyPopUpWithOkButtonBundlesText"));
		Assert.True(Shown(shop, "notEnoughCurrencyPopUpWithOkButtonBundles"));
		Assert.Equal(0, InventoryManager.Currencies.GetBalance(CurrencyType.Premium));
		shop.NotEnoughCurrencyPopUpOkCallbackBBundles();

		UnityPurchasing.SetPaidForTest("gold_100");
		Assert.False(Shown(shop, "purchaseSucessful"));
		Product("gold_100").OnBuyCallback();
		Assert.Equal((100, true, 1), (InventoryManager.Currencies.GetBalance(CurrencyType.Premium), Shown(shop, "purchaseSucessful"), ProgressManager.Stats.TotalInAppPurchases));
		Engine.Run(2.5f);
		Assert.False(Shown(shop, "processingBG"));
		Assert.Equal("100", ((TMP_Text)Get(Find<HUDScript>(), "premiumCurrencyHUDText")).text);

		UnityPurchasing.SetPaidForTest("cash_doubler");
		Product("cash_doubler").OnBuyCallback();
		Assert.True(PlayerPrefs.GetInt("CashDoublerBought") == 1 && !shop.cashDoublerButton.interactable);

		// Gold bars for cash: 50 gold for 5000 cash, refused once the gold has run out.
		Product("cash_5000").BuyCashFromGoldBar();
		Product("cash_5000").BuyCashFromGoldBar();
		Assert.Equal((0, 10005), (InventoryManager.Currencies.GetBalance(CurrencyType.Premium), InventoryManager.Currencies.GetBalance(CurrencyType.Standard)));
		shop.NotEnoughCurrencyPopUpOkCallbackBBundles();
		Product("cash_5000").BuyCashFromGoldBar();
		Assert.True(Shown(shop, "notEnoughCurrencyPopUpWithOkButtonBundles"));
		Assert.Equal(10005, InventoryManager.Currencies.GetBalance(CurrencyType.Standard));
		Assert.Empty(Engine.Errors);

		// The doubler stays bought at the next launch.
		Restart();
		Find<MainMenuScript>().ShopButttonCallback();
		Assert.False(Find<ShopMenuScript>().cashDoublerButton.interactable);
		Assert.Equal(10005, InventoryManager.Currencies.GetBalance(CurrencyType.Standard));
	}
}
