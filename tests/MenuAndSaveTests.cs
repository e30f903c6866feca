using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UTNotifications;
using Xunit;

public class MenuAndSaveTests : GameTest
{
	// A player past the tutorial: its first car unlocked, the stage complete, the game relaunched.
	void FinishTutorial()
	{
		InventoryManager.SportsCars.UnlockCar(0);
		GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.TutorialComplete);
		Restart();
	}

	static GameObject Menu(MenuType type)
	{
		return Engine.FindAll<BaseMenu>().First(m => m.Type == type).gameObject;
	}

	static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Engine.Step();
		Input.SetKey(key, false);
	}

	// Job 2: each main menu button shows its menu and logs it; its back button and Escape return.
	[Fact]
	public void MainMenuButtonsShowTheirMenusAndBackAndEscapeReturn()
	{
		FinishTutorial();
		MainMenuScript main = Find<MainMenuScript>();
		MenuController menus = Find<MenuController>();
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
			foreach (Action back in new[] { button.back, () => Press(KeyCode.Escape) })
			{
				button.open();
				Engine.Step();
				Assert.True(Menu(button.type).activeSelf);
				Assert.False(main.gameObject.activeSelf);
				Assert.Equal(MenuType.MainMenuScreen, menus.previousMenu);
				var logged = AnalyticsEvent.events.Last(e => e.name == "nav_menu");
				Assert.Equal(button.type.ToString(), logged.parameters["menu_opened"]);

				back();
				Engine.Run(1f);
				Assert.True(main.gameObject.activeSelf, button.type + " did not return");
				Assert.False(Menu(button.type).activeSelf);
			}
		}

		// Play shows the loading screen, which waits half a second before loading the run.
		main.PlayButttonCallback();
		Assert.True(Menu(MenuType.LoadingScreen).activeSelf);
		Engine.Run(0.4f);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Engine.Run(0.2f);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.Same(GameController.instance, Find<GameController>());
		Assert.Empty(Engine.Errors);
	}

	// Job 2: the HUD shows the three balances and counts on to a new one.
	[Fact]
	public void HudFollowsABalanceChange()
	{
		HUDScript hud = Find<HUDScript>();
		TextMeshProUGUI cash = (TextMeshProUGUI)Get(hud, "cashCurrencyHUDText");
		Assert.Equal("5", cash.text);
		Assert.Equal("9", ((TextMeshProUGUI)Get(hud, "gearsCurrencyHUDText")).text);
		Assert.Equal("0", ((TextMeshProUGUI)Get(hud, "premiumCurrencyHUDText")).text);

		InventoryManager.Currencies.Add(new Cost(1000, CurrencyType.Standard));
		Engine.Run(1f);
		Assert.True(hud.canLerpCash);
		int halfway = int.Parse(cash.text, System.Globalization.NumberStyles.AllowThousands);
		Assert.InRange(halfway, 6, 1004);
		Engine.Run(1.5f);
		Assert.Equal("1,005", cash.text);
		Assert.Empty(Engine.Errors);
	}
}
