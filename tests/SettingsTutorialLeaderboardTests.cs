/*
 * Tests drive the game through a simulated engine: they look up live components, call their UI
 * callbacks, advance time with Engine.Step or Engine.Run, and then assert on PlayerPrefs, active
 * objects, analytics events and text on screen. Get and Set read and write component fields by
 * name. The story, crash and stage helpers are shared, so the tutorial and leaderboard tests reach
 * gameplay the same way. Every test ends by requiring that Engine.Errors is empty, so any error
 * logged along the way fails it.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 15 to 18: settings, story, tutorial, leaderboard.
public class SettingsTutorialLeaderboardTests : GameTest
{
	static TutorialManager Tutorial => GameController.instance.tutorialManager;

	/// <summary>
	/// GameObject.Find only finds active objects, so the TutorialScreen canvas must be active or
	/// this throws. Transform.Find then reaches the popup even when that popup is inactive, which
	/// lets the test read either state.
	/// </summary>
	static bool Shown(string tutorialPopup) => GameObject.Find("Canvas/TutorialScreen").transform.Find(tutorialPopup).gameObject.activeSelf;

	static string Text(Component screen, string path) => screen.transform.Find(path).GetComponent<TextMeshProUGUI>().text;

	static void AssertStage(TutorialStage stage)
	{
		// Both the in-memory stage and the saved pref are checked, because a restart resumes the
		// tutorial from the pref.
		Assert.Equal(stage, Tutorial.GetTutorialStage());
		Assert.Equal((int)stage, PlayerPrefs.GetInt("TutorialStagePP"));
	}

	// Two pages: the first tap uncovers the page, the second skips the wait.
	static void TapThroughStory()
	{
		// Four taps cover two pages at two taps each, with one frame after each tap for it to take
		// effect.
		for (int i = 0; i < 4; i++)
		{
			Find<StoryScreen>().NextButton();
			Engine.Step();
		}
	}

	// A rock in the mounted vehicle's path takes all its health; the continue popup is skipped.
	static void CrashAndSkipContinue()
	{
		Transform vehicle = GameplayManager.vehicleManager.GetMountedVehicle();
		// Index 1 of the randomizer's obstacles array is the rock, and a copy of it is placed two
		// units ahead of the vehicle.
		GameObject rock = Object.Instantiate(((Transform[])Get(Find<Randomizer>(), "obstacles"))[1].gameObject);
		rock.transform.position = vehicle.position + Vector3.forward * 2f;
		// The collision message is sent directly, so the crash does not wait on physics.
		vehicle.gameObject.SendMessage("OnCollisionEnter", new Collision(rock));
		// Three seconds lets the death sequence finish and bring up the continue popup before it
		// is skipped.
		Engine.Run(3f);
		Assert.True(Find<ContinuePopup>().gameObject.activeSelf);
		Find<IngameMenuController>().ContinuePopupSkipButton();
		Engine.Run(1f);
	}

	[Fact]
	public void SettingsTogglesLinksStoryAndHome()
	{
		Find<MainMenuScript>().SettingsButttonCallback();
		SettingMenuScript settings = Find<SettingMenuScript>();
		Assert.True(settings.gameObject.activeSelf);
		Engine.Run(1f);
		// While notifications are enabled, opening settings leaves at least one scheduled; turning
		// them off below must clear the list.
		Assert.NotEmpty(UTNotifications.LocalNotifications.scheduled);

		// Single throws if no button or several buttons carry the requested toggle, so each toggle
		// must have exactly one button.
		SettingsButton Button(SettingsToggleEnum which) => Engine.FindAll<SettingsButton>().Single(b => (SettingsToggleEnum)Get(b, "settingsToggleEnum") == which);
		// Each toggle starts on, so one press turns it off: the on graphic hides and the off
		// graphic shows.
		foreach (SettingsToggleEnum which in new[] { SettingsToggleEnum.Music, SettingsToggleEnum.Sfx, SettingsToggleEnum.Tutorial, SettingsToggleEnum.Notification })
		{
			Button(which).SettingsButtonCallback();
			Assert.False(((GameObject)Get(Button(which), "onButton")).activeSelf);
			Assert.True(((GameObject)Get(Button(which), "offButton")).activeSelf);
		}
		// Turning the tutorial toggle off stores HasSeenTutorial as 1, while the other three prefs
		// store 0.
		Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { "MusicEnabled", "SFXEnabled", "HasSeenTutorial", "GetCanSeenNotification" }.Select(PlayerPrefs.GetInt));
		// Only music and SFX send analytics, in that order, each with state "false".
		Assert.Equal(new[] { ("music_toggle", "false"), ("sfx_toggle", "false") },
			AnalyticsEvent.events.Where(e => e.name.EndsWith("_toggle")).Select(e => (e.name, (string)e.parameters["state"])));
		Assert.False((bool)Get(AudioManager.instance, "musicActive"));
		Assert.False((bool)Get(AudioManager.instance, "soundEffectsActive"));
		Assert.Empty(UTNotifications.LocalNotifications.scheduled);

		// A second press turns SFX back on, in both the pref and the audio manager.
		Button(SettingsToggleEnum.Sfx).SettingsButtonCallback();
		Assert.Equal(1, PlayerPrefs.GetInt("SFXEnabled"));
		Assert.True((bool)Get(AudioManager.instance, "soundEffectsActive"));

		// The tutorial check box: checked means "show it again" (seen = 0).
		CustomToggle tutorialToggle = Engine.FindAll<CustomToggle>().Single(t => (SettingsToggleEnum)Get(t, "settingsToggleEnum") == SettingsToggleEnum.Tutorial);
		tutorialToggle.GetComponent<Toggle>().isOn = true;
		// OnToggle is called after isOn is set, so it works from the new checked value.
		tutorialToggle.OnToggle();
		Assert.Equal(0, PlayerPrefs.GetInt("HasSeenTutorial"));
		Assert.True(((Transform)Get(tutorialToggle, "trueImage")).gameObject.activeSelf);
		// The settings screen reopened shows it checked.
		settings.HomeButtonCallback();
		Engine.Run(1f);
		Find<MainMenuScript>().SettingsButttonCallback();
		// The reopened screen has to rebuild its checked state from the saved 0.
		Assert.True(tutorialToggle.GetComponent<Toggle>().isOn);

		settings.PrivacyPolicyCallback();
		// Only the path suffix of each link is checked.
		Assert.EndsWith("/privacy-policy", Application.LastOpenedUrl);
		settings.TOSPolicyCallback();
		Assert.EndsWith("/terms-of-service", Application.LastOpenedUrl);
		settings.AdsPrivacyCallback();
		Assert.NotNull(Find<AppoDealContainer>());
		// The consent container is destroyed so that the later Find calls of this test cannot pick
		// it up.
		Object.Destroy(Find<AppoDealContainer>().gameObject);

		// The story is hidden first, so the next assertion shows that ShowStory itself activates
		// it.
		Find<StoryScreen>().gameObject.SetActive(false);
		settings.ShowStory();
		Assert.True(Find<StoryScreen>().gameObject.activeSelf);
		Find<StoryScreen>().gameObject.SetActive(false);

		settings.HomeButtonCallback();
		Engine.Run(1f);
		Assert.False(settings.gameObject.activeSelf);
		Assert.True(Find<MainMenuScript>().gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FirstLaunchPlaysTheStoryThenTheTutorialRun()
	{
		StoryScreen story = Find<StoryScreen>();
		GameObject[] pages = (GameObject[])Get(story, "storyPages");
		Assert.True(story.gameObject.activeSelf);
		Assert.True(pages[0].activeSelf);
		Assert.False(pages[1].activeSelf);

		story.NextButton();
		// Right after the first tap, page 0's Panel2 has alpha 0.
		Assert.Equal(0f, pages[0].transform.Find("Panel2").GetComponent<Image>().color.a);
		story.NextButton();
		// The second tap plus one frame brings page 1 in, with its Panel1 fully opaque.
		Engine.Step();
		Assert.True(pages[1].activeSelf);
		Assert.Equal(1f, pages[1].transform.Find("Panel1").GetComponent<Image>().color.a);
		story.NextButton();
		story.NextButton();
		Engine.Step();
		// Closing the story advances the tutorial to the in-game stage and starts loading.
		Assert.False(story.gameObject.activeSelf);
		AssertStage(TutorialStage.ShowInGameTutorial);
		Assert.True(Find<LoadingScreen>().gameObject.activeSelf);

		Engine.Run(2f);
		// After two seconds the gameplay scene, build index 2, is active in tutorial mode.
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.True(GameplayManager.instance.GetTutorialMode());
		Assert.Equal("Touch & Hold", Text(Find<InGameTutorial>(), "Text"));
		// Paused while the slow motion ramps, time keeps its normal rate until the run resumes.
		GameplayManager.instance.PauseButton();
		Engine.Run(1.5f);
		Assert.Equal(1f, Time.timeScale);
		GameplayManager.instance.Resume();
		// Resume restores the slowed scale of 0.001, not 1.
		Assert.Equal(0.001f, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TutorialRunsFromTheFirstRunThroughTheMenuStagesAndSurvivesRestarts()
	{
		TapThroughStory();
		Engine.Run(1f);
		InGameTutorial hints = Find<InGameTutorial>();
		List<string> shown = new List<string>();
		// The loop stops after 600 frames or as soon as the hint object is destroyed, since Unity
		// objects compare as false once destroyed.
		for (int i = 0; i < 600 && hints; i++)
		{
			string state = Get(hints, "inGameTutState").ToString();
			// The mouse stays held only in the three states that ask for a hold and is released in
			// the others, which plays the tutorial like a player.
			Input.SetMouseButton(0, state == "TouchAndHold" || state == "WaitBeforeRelease" || state == "TapAndHoldToLand");
			Engine.Step();
			string text = hints ? Text(hints, "Text") : "";
			// A text is recorded only when it differs from the last one, so "Hold On" shows up
			// twice only because other hints come between.
			if (text != "" && (shown.Count == 0 || shown.Last() != text))
				shown.Add(text);
		}
		Assert.Equal(new[] { "Touch & Hold", "Hold On", "Release to Jump", "Press & Hold", "Hold On", "Drag to Steer" }, shown);
		AssertStage(TutorialStage.FriendMessagePopup);
		// Dismissing the friend's message moves the tutorial on to the capture stage.
		Find<IngameMenuController>().ContinueOnMessagePopup();
		AssertStage(TutorialStage.CaptureSportsCar);
		Engine.Run(4f);

		// The capture chase is job 5's: here the car counts as captured when the run ends.
		Set(GameplayManager.instance, "sportsCarCaptured", true);
		// Once the car counts as captured, ending the run moves the tutorial to RepairCar and
		// shows the captured popup.
		CrashAndSkipContinue();
		AssertStage(TutorialStage.RepairCar);
		Assert.True(Find<SportsCarCapturedPopup>().gameObject.activeSelf);

		Find<IngameMenuController>().GarageButton();
		Engine.Run(1f);
		GarageMenuScript garage = Find<GarageMenuScript>();
		Assert.True(Shown("RepairGaragePopup"));
		garage.RepairTutorialButtonCallBack();
		Engine.Run(1f);
		// The countdown starts from ten seconds, so one second in, the time reads "00:00:0"
		// followed by the remaining seconds.
		Assert.StartsWith("Repairing 00:00:0", Text(GameObject.Find("Canvas/TutorialScreen").transform, "RepairGaragePopup/RepairingText"));
		// The ten-second repair is cut short by a rewarded video (the first one asks for consent).
		AppodealAds.Unity.Api.Appodeal.rewardedVideoLoaded = true;
		garage.WatchAdButtonCallBack();
		Find<AppoDealContainer>().AgreedButtonCallBack();
		Find<AppoDealContainer>().BackButtonCallBack();
		Engine.Run(2f);
		// Car 0 is repaired and the stage moves on to RaceTime.
		Assert.Equal(SportsCarStatus.Repaired, InventoryManager.SportsCars.GetCarForID(0).status);
		AssertStage(TutorialStage.RaceTime);
		Assert.True(Shown("RaceGaragePopup"));

		garage.TutorialHomeButtonCallBack();
		Assert.True(Shown("RaceMainScreen"));
		Find<MainMenuScript>().TutorialRaceButttonCallback();
		GameObject.Find("Canvas/TutorialScreen").transform.Find("RaceEventsScreen/MapImage/Event").GetComponent<RaceEventButton>().SelectRace();
		Assert.True(Shown("RaceEventsScreen/MapImage/EventDetails"));
		Find<RaceMenuScript>().StartRace();
		Engine.Run(1f);
		Assert.True(GameplayManager.instance.GetRacingMode());
		// The race gets up to 120 simulated seconds to finish, and then three more for the end
		// screen.
		for (int i = 0; i < 120 && !GameplayManager.instance.GetRaceFinished(); i++)
			Engine.Run(1f);
		Engine.Run(3f);
		GameplayManager.instance.ToMainMenuFromRaceEndScreen();
		Engine.Run(1f);
		AssertStage(TutorialStage.UpgradeSpeed);

		// After a restart the saved stage brings back the upgrade hint on the main screen.
		Restart();
		AssertStage(TutorialStage.UpgradeSpeed);
		Assert.True(Shown("UpgradeMainScreen"));
		Find<MainMenuScript>().GarageButttonCallbackFromTutorialForUpgrade();
		garage = Find<GarageMenuScript>();
		Assert.True(Shown("UpgradeGaragePopup/Speed"));
		// Each upgrade moves the tutorial on by exactly one stage and reveals the next upgrade
		// popup.
		garage.SpeedButtonCallBack();
		AssertStage(TutorialStage.UpgradeHealth);
		Assert.True(Shown("UpgradeGaragePopup/Armour"));
		garage.ArmourButtonCallBack();
		AssertStage(TutorialStage.UpgradeTyre);
		Assert.True(Shown("UpgradeGaragePopup/Tyres"));
		garage.TyresButtonCallBack();
		AssertStage(TutorialStage.UnlockComplete);
		Assert.True(Shown("CarUnlockedGaragePopup"));
		garage.HomeButtonCallBack();
		// Pressing Play after the car is unlocked completes the tutorial.
		Find<MainMenuScript>().PlayButttonCallback();
		AssertStage(TutorialStage.TutorialComplete);
		Assert.Empty(Engine.Errors);

		Restart();
		AssertStage(TutorialStage.TutorialComplete);
		// Because the completed stage is saved, a further restart shows no tutorial popups.
		Assert.False(Shown("UpgradeMainScreen"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LeaderboardShowsTheSubmittedScoresOrItsFailurePath()
	{
		MainMenuScript main = Find<MainMenuScript>();
		LeaderboardMenuScript board = Find<LeaderboardMenuScript>();
		GameObject fetching = (GameObject)Get(board, "FetchingScoresOverlay");
		main.LeaderboardButttonCallback();
		Assert.True(board.gameObject.activeSelf);
		// No scores exist yet, so the overlay stays up with the failure text and the list is
		// empty.
		Assert.Equal("Failed to retrieve..", Text(fetching.transform, "Text"));
		Assert.True(fetching.activeSelf);
		Assert.Equal(0, ((GameObject)Get(board, "scrollViewContent")).transform.childCount);

		// A plain run: its message popup is dismissed and then the run crashes, so the player's
		// score is recorded.
		main.PlayButttonCallback();
		Engine.Run(3f);
		Find<IngameMenuController>().ContinueOnMessagePopup();
		Engine.Run(4f);
		CrashAndSkipContinue();
		int score = GameplayManager.instance.GetScore();
		Assert.True(score > 0);
		// The two other entries score 1000000 and 0, so they sit above and below any positive
		// player score and fix the ranks at 1, 2 and 3.
		GPGManager.SubmitScoreFor("YOUR_LEADERBOARD_ID", "Ann", 1000000);
		GPGManager.SubmitScoreFor("YOUR_LEADERBOARD_ID", "Oskar", 0);
		GameplayManager.instance.MainMenu();
		Engine.Run(1f);

		Find<MainMenuScript>().LeaderboardButttonCallback();
		Engine.Step();
		// The board is looked up again after the return to the menu.
		board = Find<LeaderboardMenuScript>();
		Assert.False(((GameObject)Get(board, "FetchingScoresOverlay")).activeSelf);
		LeadderboardRow[] rows = ((GameObject)Get(board, "scrollViewContent")).GetComponentsInChildren<LeadderboardRow>();
		// Rows are listed by descending score, and the player's own row is named "You".
		Assert.Equal(new[] { "1 Ann 1000000", "2 You " + score, "3 Oskar 0" },
			rows.Select(row => ((TextMeshProUGUI)Get(row, "rankText")).text + " " + ((TextMeshProUGUI)Get(row, "nameText")).text + " " + ((TextMeshProUGUI)Get(row, "scoreText")).text));
		// The header: the player's own entry and rank.
		Assert.Equal(("You", score.ToString(), "2"), (((TextMeshProUGUI)Get(board, "myHeadingName")).text, ((TextMeshProUGUI)Get(board, "myHeadingScore")).text, ((TextMeshProUGUI)Get(board, "myHeadingRank")).text));
		// Nothing in the run, the score submission or the board may log an error.
		Assert.Empty(Engine.Errors);
	}
}
