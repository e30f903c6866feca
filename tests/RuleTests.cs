/*
 * Tests small game rules through their public calls and through the screens that use them. CSV
 * parsing is checked both by the localization and cars tables it loads and by a hand-written grid.
 * Circle–rectangle hits are checked on the boundary and beside a corner. One swipe steps the gear
 * and wardrobe lists together. The race menu's garage button must still work after a scene reload.
 * With sound effects toggled off, a crash plays nothing.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The rules the game's added pieces carry: CSVReader, MyMath, ScrollSnapper, EventManager, AudioManager.
public class RuleTests : GameTest
{
	[Fact]
	public void CsvGridKeepsQuotedCommasDoubledQuotesAndItsShape()
	{
		// The string table: a quoted text holding a comma, its last line left unread; every row of the cars table read.
		Localization.Init();
		Assert.Equal("Not enough currency, get more in the shop.", Localization.GetText("NOT_ENOUGH_CURRENCY"));
		Assert.Equal("Busted!", Localization.GetText("BUSTED"));
		Assert.Equal("", Localization.GetText("END"));
		// The cars table yields 12 cars with uids 0 to 11 in order.
		Assert.Equal(Enumerable.Range(0, 12), GameItemsCatalogue.SportsCars.Select(car => car.uid));

		string[,] grid = CSVReader.SplitCsvGrid("a,\"say \"\"hi\"\", then go\",c\r\nd");
		// The grid is indexed [column, row] and is one larger each way than the input. Three cells
		// by two lines give 4 by 3, with unfilled cells left null.
		Assert.Equal((4, 3), (grid.GetLength(0), grid.GetLength(1)));
		// Outer quotes are dropped, a doubled quote becomes one, and the comma inside quotes stays
		// in the cell.
		Assert.Equal(new[] { "a", "say \"hi\", then go", "c", null }, Enumerable.Range(0, 4).Select(x => grid[x, 0]));
		Assert.Equal("d", grid[0, 1]);
		Assert.Null(grid[1, 1]);
	}

	[Fact]
	public void CircleMeetsRectangleOnlyWithinItsRadius()
	{
		Rect rect = new Rect(0f, 0f, 4f, 2f);
		Assert.True(MyMath.CircleRectangleIntersectTest(rect, new Vector2(2f, 1f), 0.1f));
		// At x = 5 the centre is exactly 1 from the right edge at x = 4, so radius 1 touches; at
		// 5.1 it misses.
		Assert.True(MyMath.CircleRectangleIntersectTest(rect, new Vector2(5f, 1f), 1f));
		Assert.False(MyMath.CircleRectangleIntersectTest(rect, new Vector2(5.1f, 1f), 1f));
		// Beside the corner: within the radius on each axis, not along the diagonal.
		Assert.False(MyMath.CircleRectangleIntersectTest(rect, new Vector2(4.8f, 2.8f), 1f));
		// (4.6, 2.6) is about 0.85 from corner (4, 2) and hits; (4.8, 2.8) is about 1.13 away and
		// misses.
		Assert.True(MyMath.CircleRectangleIntersectTest(rect, new Vector2(4.6f, 2.6f), 1f));
	}

	// One drag moves both lists shown on the gear screen, one item a drag, never past either end.
	[Fact]
	public void GearAndWardrobeListsStepOneItemADragAndStopAtTheirEnds()
	{
		Find<MainMenuScript>().CostumeButttonCallback();
		GearMenuScript gear = Find<GearMenuScript>();
		CostumeMenuScript wardrobe = Find<CostumeMenuScript>();
		ScrollSnapper snapper = (ScrollSnapper)Get(gear, "snapper");
		gear.ShowTopGear();
		Engine.Step();
		Assert.Equal(1, snapper.GetElementIndex());

		// The second drag lands while the first is still lerping and still counts.
		Swipe(300, 100);
		Swipe(300, 100);
		Assert.True(snapper.IsLerping());
		Engine.Run(1f);
		Assert.False(snapper.IsLerping());
		Assert.Equal(-400f, ((RectTransform)Get(snapper, "content")).anchoredPosition.x);
		// The element index runs one past the item's list index: element 3 shows item 2, and
		// element 7 shows the last item.
		Assert.Equal(InventoryManager.ClothingTops.ItemsList[2].name, ((TextMeshProUGUI)Get(gear, "itemName")).text);

		// A short move is no drag; past the last top both lists stay on it.
		Swipe(300, 290);
		Engine.Run(1f);
		Assert.Equal(3, snapper.GetElementIndex());
		for (int i = 0; i < 9; i++)
			Swipe(300, 100);
		Engine.Run(1f);
		string last = InventoryManager.ClothingTops.ItemsList.Last().name;
		// The wardrobe's costume name follows the gear list to its end.
		Assert.Equal((7, last, last), (snapper.GetElementIndex(), ((TextMeshProUGUI)Get(gear, "itemName")).text, ((TextMeshProUGUI)Get(wardrobe, "costumeName")).text));
		for (int i = 0; i < 9; i++)
			Swipe(100, 300);
		Engine.Run(1f);
		Assert.Equal(InventoryManager.ClothingTops.ItemsList[0].name, ((TextMeshProUGUI)Get(wardrobe, "costumeName")).text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RaceMenuGoToGarageReachesTheMenuControllerOfTheReloadedScene()
	{
		Find<MainMenuScript>().PlayButttonCallback();
		Engine.Run(2f);
		GameplayManager.instance.MainMenu();
		Engine.Run(1f);

		Find<MainMenuScript>().RaceButttonCallback();
		RaceMenuScript race = Find<RaceMenuScript>();
		Assert.True(race.gameObject.activeSelf);
		race.GoToGarage();
		Assert.True(Find<GarageMenuScript>().gameObject.activeSelf);
		Assert.False(race.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WithSoundEffectsOffFromSettingsARunStartsNoSound()
	{
		// This is the live list AudioManager fills, so later asserts see what has played since.
		List<string> playing = (List<string>)Get(AudioManager.instance, "playingEffects");
		ToggleSoundEffectsAndPlay();
		Assert.True(((GameObject)Get(Find<IngameMenuController>(), "messagePopup")).activeSelf);
		Find<IngameMenuController>().ContinueOnMessagePopup();
		Engine.Run(4f);
		Transform vehicle = GameplayManager.vehicleManager.GetMountedVehicle();
		GameObject rock = Object.Instantiate(((Transform[])Get(Find<Randomizer>(), "obstacles"))[1].gameObject);
		rock.transform.position = vehicle.position + Vector3.forward * 2f;
		// A cloned obstacle two units ahead is hit by sending the collision message directly.
		vehicle.gameObject.SendMessage("OnCollisionEnter", new Collision(rock));
		Engine.Run(3f);
		Assert.True(GameplayManager.instance.almostDead);
		Assert.Empty(playing);

		GameplayManager.instance.MainMenu();
		Engine.Run(1f);
		ToggleSoundEffectsAndPlay();
		// The second toggle turns effects back on, and only the run-start message sound plays.
		Assert.Equal(new[] { "Message" }, playing);
		Assert.Empty(Engine.Errors);
	}

	static void ToggleSoundEffectsAndPlay()
	{
		Find<MainMenuScript>().SettingsButttonCallback();
		// Single requires exactly one Sfx button. Each call flips the setting and then starts a
		// run.
		Engine.FindAll<SettingsButton>().Single(b => (SettingsToggleEnum)Get(b, "settingsToggleEnum") == SettingsToggleEnum.Sfx).SettingsButtonCallback();
		Find<SettingMenuScript>().HomeButtonCallback();
		Engine.Run(1f);
		Find<MainMenuScript>().PlayButttonCallback();
		Engine.Run(3f);
	}
}
