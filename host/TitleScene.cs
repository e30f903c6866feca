using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static Make;

// The menus: MenuController with one object per menu under the Canvas, the HUD, the tutorial
// screen, the story, the popups and the dressed character the menus show.
public static class TitleScene
{
	public static void Build()
	{
		// What the garage loads from Resources, in uid order by name.
		for (int i = 0; i < 12; i++)
		{
			Engine.RegisterPrefab("Prefabs/SportsCarsNew/SportsCar" + i.ToString("00"), Prefab("SportsCar" + i.ToString("00"), typeof(GarageDisplayCars)));
		}

		// First, so its Start (which initialises every menu and shows one) runs before theirs.
		GameObject controller = Obj("MenuController", null, typeof(MenuController), typeof(SwipeDetector), typeof(GameConfigs));
		GameObject canvas = Obj("Canvas", null, typeof(Canvas));
		GameObject character = Dress(Obj("Character", null));

		GameObject main = Menu("MainMenuScreen", canvas, MenuType.MainMenuScreen, typeof(MainMenuScript), typeof(RewardedVideoManager), typeof(VisitMenuIndicator));
		GameObject loading = Menu("LoadingScreen", canvas, MenuType.LoadingScreen, typeof(LoadingScreen));
		GameObject garage = Menu("GarageScreen", canvas, MenuType.GarageScreen, typeof(GarageMenuScript));
		GameObject gear = Menu("GearScreen", canvas, MenuType.GearScreen, typeof(GearMenuScript));
		GameObject costume = Menu("CostumeScreen", canvas, MenuType.GearScreen, typeof(CostumeMenuScript));
		GameObject shop = Shop(canvas);
		GameObject race = Menu("RaceScreen", canvas, MenuType.RaceScreen, typeof(RaceMenuScript));
		GameObject leaderboard = Menu("Leaderboard", canvas, MenuType.Leaderboard, typeof(LeaderboardMenuScript));
		GameObject settings = Menu("SettingsScreen", canvas, MenuType.SettingsScreen, typeof(SettingMenuScript));
		GameObject mysteryBox = Menu("MysteryBoxScreen", canvas, MenuType.MysteryBoxScreen, typeof(MysteryBoxMenuController));
		GameObject overlay = Menu("RaceOverlayScreen", canvas, MenuType.RaceScreen, typeof(RaceOverlayMenuScript));
		GameObject special = Menu("SpecialRaceScreen", canvas, MenuType.RaceScreen, typeof(RaceMenuScriptSpecial));
		GameObject hud = Hud(canvas);
		GameObject tutorial = Obj("TutorialScreen", canvas);
		GameObject story = Obj("StoryScreen", canvas, typeof(StoryScreen));
		GameObject carSpotted = Obj("CarSpottedPopup", canvas, typeof(CarSpottedController));
		GameObject ratings = Obj("RatingsPopup", canvas, typeof(RatingController));
		GameObject firebase = Obj("FirebaseCallbackPopup", canvas, typeof(FirebaseCallbackPopup));
		shop.GetComponent<ShopMenuScript>().Type = MenuType.ShopScreen;

		Set(controller.GetComponent<MenuController>(), "menusList", new[] { main, loading, garage, gear, costume, shop, race, leaderboard, settings, mysteryBox, overlay, special },
			"ratingsPopup", ratings, "hudBar", hud, "firebaseCallBackPopup", firebase);
		Set(main.GetComponent<MainMenuScript>(), "characterPrefab", character, "storyScreen", story, "carSpottedController", carSpotted);
		Set(main.GetComponent<RewardedVideoManager>(), "ratingsPopup", ratings);
		// The popups and overlays each menu opens itself are closed until it does.
		Closed(main.GetComponent<RewardedVideoManager>(), main, "adNotAvailablePopup", "AdWaitingOverlay");
		Closed(garage.GetComponent<GarageMenuScript>(), garage, "adNotAvailablePopup", "AdWaitingOverlay");
		Closed(costume.GetComponent<CostumeMenuScript>(), costume, "notEnoughCurrency", "blackOverlay");
		Closed(race.GetComponent<RaceMenuScript>(), race, "cancelRacePopUp");
		Set(carSpotted.GetComponent<CarSpottedController>(), "carSprites", Sprites(12));

		// The story: pages of panels named Panel1, Panel2, ... (hidden until the main menu plays it).
		GameObject[] pages = Children(story, "Page", 2).ToArray();
		foreach (GameObject page in pages)
		{
			Obj("Panel1", page, typeof(Image));
			Obj("Panel2", page, typeof(Image));
		}
		Set(story.GetComponent<StoryScreen>(), "storyPages", pages, "menuController", controller);
		story.SetActive(false);
		firebase.SetActive(false);

		Set(garage.GetComponent<GarageMenuScript>(), "carUnlockState", Obj("CarUnlockState", garage, typeof(CarUnlockState)));
		// Preview sprites per clothing item, in catalogue order (tops, bottoms, footwear 7, accessories 10).
		Set(gear.GetComponent<GearMenuScript>(), "snapper", Obj("ScrollView", gear, typeof(ScrollSnapper)), "character", character,
			"gearItem", Prefab("GearItem", typeof(GearItem)), "topImages", Sprites(7), "bottomImages", Sprites(7), "shoesImages", Sprites(7), "accessoryImages", Sprites(10));

		// A wardrobe row: preview image, owned mark, equipped mark, and the price group holding
		// icon, cost text and currency image (UIClothingItem reaches them by child index).
		GameObject row = Prefab("ClothingMenuItem", typeof(UIClothingItem));
		foreach (string name in new[] { "Preview", "Owned", "Equipped", "Price" })
		{
			Obj(name, row);
		}
		foreach (string name in new[] { "Icon", "Cost", "Currency" })
		{
			Obj(name, row.transform.GetChild(3).gameObject);
		}
		// Drawers and tab images are indexed by CostumeItemTypes.
		Set(costume.GetComponent<CostumeMenuScript>(), "character", character, "clothingMenuItem", row, "scrollView", Obj("ScrollView", costume, typeof(ScrollSnapper)),
			"disableImages", Children(costume, "TabDisabled", 4, typeof(Image)), "scrollDrawers", Children(costume, "Drawer", 4));

		// The scrolling map: one button per race event, on the map of the event's location; two
		// location containers.
		RaceMenuScript raceMenu = race.GetComponent<RaceMenuScript>();
		Obj("MapScrollView", race, typeof(ScrollRect));
		foreach (RaceData data in GameItemsCatalogue.RaceEventsData)
		{
			Set(Obj("RaceEvent" + data.uid, race, typeof(RaceEventButton)).GetComponent<RaceEventButton>(), "raceMenuScript", raceMenu, "locationType", data.location);
		}
		Set(raceMenu, "lockedDetailedDisplay", RaceDetails("LockedDetails", race), "unlockedDetailedDisplay", RaceDetails("UnlockedDetails", race), "raceMysteryBoxIcons", Sprites(3),
			"raceEventContainers", Children(race, "EventContainer", 2, typeof(RaceMenuEventContainer)), "neon", Sprites(2), "snow", Sprites(2), "desert", Sprites(2));
		Set(special.GetComponent<RaceMenuScriptSpecial>(), "raceEventContainers", Children(special, "EventContainer", 2, typeof(RaceMenuEventContainerSpecial)));

		GameObject leaderboardRow = Prefab("LeaderboardRow", typeof(Image), typeof(LeadderboardRow));
		GameObject fetching = Obj("FetchingScoresOverlay", leaderboard);
		Obj("Text", fetching, typeof(TextMeshProUGUI));
		Set(leaderboard.GetComponent<LeaderboardMenuScript>(), "leaderBoardButtonPrefab", leaderboardRow, "myLeaderBoardButtonPrefab", leaderboardRow,
			"FetchingScoresOverlay", fetching, "LeaderboardId", "YOUR_LEADERBOARD_ID", "LeaderboardIdAndroid", "YOUR_LEADERBOARD_ID");

		Set(settings.GetComponent<SettingMenuScript>(), "storyContainer", story);
		foreach (SettingsToggleEnum setting in Enum.GetValues(typeof(SettingsToggleEnum)))
		{
			Set(Obj(setting + "Button", settings, typeof(SettingsButton)).GetComponent<SettingsButton>(), "settingsToggleEnum", setting);
			if (setting != SettingsToggleEnum.Notification)
			{
				Set(Obj(setting + "Toggle", settings, typeof(Toggle), typeof(CustomToggle)).GetComponent<CustomToggle>(), "settingsToggleEnum", setting);
			}
		}

		// The tutorial popups are found by path (these two carry components), hidden until a stage
		// shows them.
		Set(tutorial.transform.Find("RaceEventsScreen/MapImage/Event").gameObject.AddComponent<RaceEventButton>(), "raceMenuScript", raceMenu);
		tutorial.transform.Find("CarUnlockedGaragePopup/UnlockPanel").gameObject.AddComponent<CarUnlockState>();
		foreach (string popup in new[] { "RepairMainScreen", "RepairGaragePopup", "RaceGaragePopup", "RaceMainScreen", "RaceEventsScreen", "UpgradeMainScreen", "UpgradeGaragePopup", "CarUnlockedGaragePopup", "RapidaUnlcoked" })
		{
			tutorial.transform.Find(popup).gameObject.SetActive(false);
		}
	}

	static GameObject Menu(string name, GameObject canvas, MenuType type, params Type[] components)
	{
		GameObject menu = Obj(name, canvas, components);
		menu.GetComponent<BaseMenu>().Type = type;
		return menu;
	}

	static GameObject RaceDetails(string name, GameObject race)
	{
		GameObject details = Obj(name, race, typeof(RaceDetailsDisplay));
		Set(details.GetComponent<RaceDetailsDisplay>(), "carImageObjects", Children(details, "CarImage", 12), "rewardIcons", Sprites(3));
		return details;
	}

	// The character in its outfit: one child per clothing item, marked with its type and uid.
	public static GameObject Dress(GameObject character)
	{
		character.AddComponent<DisplayCharacterController>();
		int[] counts = { 10, 7, 7, 7 };
		for (int type = 0; type < counts.Length; type++)
		{
			for (int uid = 0; uid < counts[type]; uid++)
			{
				ClothingItemIdentifier item = Obj((CostumeItemTypes)type + "" + uid, character, typeof(ClothingItemIdentifier)).GetComponent<ClothingItemIdentifier>();
				item.type = (CostumeItemTypes)type;
				item.uid = uid;
			}
		}
		return character;
	}

	// The currency bar; its counters start at 0 (HUDScript counts on from the text shown).
	public static GameObject Hud(GameObject canvas)
	{
		GameObject hud = Obj("HUDGroup", canvas, typeof(HUDScript));
		foreach (string field in new[] { "premiumCurrencyHUDText", "gearsCurrencyHUDText", "cashCurrencyHUDText" })
		{
			GameObject text = Obj(field, hud, typeof(TextMeshProUGUI));
			text.GetComponent<TextMeshProUGUI>().text = "0";
			Set(hud.GetComponent<HUDScript>(), field, text);
		}
		return hud;
	}

	// The shop and its store items: gold for money, the cash doubler, cash for gold bars.
	public static GameObject Shop(GameObject canvas)
	{
		GameObject shop = Obj("ShopScreen", canvas, typeof(ShopMenuScript));
		object[][] items =
		{
			new object[] { "gold_100", ProductType.Consumable, CurrencyType.Premium, 100, 0.99f },
			new object[] { "cash_doubler", ProductType.NonConsumable, CurrencyType.Standard, 0, 2.99f },
			new object[] { "cash_5000", ProductType.Consumable, CurrencyType.Standard, 5000, 50f }
		};
		Set(shop.GetComponent<ShopMenuScript>(), "iapItems", items.Select(item => Set(Obj((string)item[0], shop, typeof(IAPItem)).GetComponent<IAPItem>(),
			"productID", item[0], "productIDAndroid", item[0], "type", item[1], "currencyType", item[2], "amountToAdd", item[3], "cost", item[4], "shopMenuScript", shop)));
		// Its not-enough-currency popups are closed until a purchase opens one.
		Closed(shop.GetComponent<ShopMenuScript>(), shop, "notEnoughCurrencyPopUpWithOkButtonBoosts", "notEnoughCurrencyPopUpWithOkButtonBundles");
		return shop;
	}
}
