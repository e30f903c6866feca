/*
 * Plays missions, mystery boxes, rewarded videos with their consent step, and the rating popup
 * through the game's own callbacks. Each test starts from a launched game in which PastTutorial
 * has left car 0 unlocked and repaired and the tutorial complete. Helpers read private UI fields
 * through Get, start a run with Play, watch an ad with WatchAd and open the pause menu's mission
 * panels. TapOpenBox checks that a box's shown cash matches the balances gained, then closes it.
 * Engine.Run advances time between steps, Restart checks what is kept across launches, and
 * SkippedVideo wraps the game's ad listener to act out a video closed before it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs 8 (missions), 12 (mystery box), 14 (rewarded videos and consent) and 19 (rating popup).
public class MissionsAndRewardsTests : GameTest
{
	static MissionsManager Missions => ProgressManager.MissionsManager;
	/// <summary>
	/// Finds the text by a child path under the component's transform; Find returns null for a
	/// wrong path, so the lookup throws.
	/// </summary>
	static string Text(Component owner, string path) => owner.transform.Find(path).GetComponent<TextMeshProUGUI>().text;
	static string Text(object owner, string field) => ((TextMeshProUGUI)Get(owner, field)).text;
	/// <summary>
	/// True when the GameObject held in the private field is active.
	/// </summary>
	static bool Shown(object owner, string field) => ((GameObject)Get(owner, field)).activeSelf;

	// The state the first run's tutorial leaves: car 0 captured and repaired.
	void PastTutorial()
	{
		InventoryManager.SportsCars.UnlockCar(0);
		InventoryManager.SportsCars.CompleteRepair(0);
		// The stage is written straight to PlayerPrefs under this key, and the Restart below reads
		// it back at launch.
		PlayerPrefs.SetInt("TutorialStagePP", (int)TutorialStage.TutorialComplete);
		Restart();
	}

	// Cash earned a while ago (the HUD has counted it up).
	static void Earn(int cash)
	{
		InventoryManager.Currencies.Add(new Cost(cash, CurrencyType.Standard));
		Engine.Run(3);
	}

	static void Play()
	{
		Find<MainMenuScript>().PlayButttonCallback();
		// Two seconds cover the loading screen; build index 2 is the run scene.
		Engine.Run(2);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
	}

	static void WatchAd(RewardedVideoManager videos)
	{
		// Without the loaded flag the confirm shows the not-available popup instead of a video.
		Appodeal.rewardedVideoLoaded = true;
		videos.RewardedVideoButtonCallBack();
		videos.ConfirmShowRewardedVideo();
		// Two seconds let the video callbacks run and any reward box appear.
		Engine.Run(2);
	}

	static MissionPanelSetter[] PauseMissionPanels()
	{
		// Pausing builds the panels; passing true also returns panels on inactive objects.
		GameplayManager.instance.PauseButton();
		return Find<PauseMenuScript>().GetComponentsInChildren<MissionPanelSetter>(true);
	}

	// The box screen is open: a tap rolls the rewards, which the balances gain as shown; Back closes it.
	static void TapOpenBox()
	{
		MysteryBoxScript box = Find<MysteryBoxScript>();
		// Balances are indexed by (int)type, which requires CurrencyType values to run from 0
		// without gaps.
		int[] before = Enum.GetValues<CurrencyType>().Select(Balance).ToArray();
		Input.SetMouseButton(0, true);
		// Mouse down for one frame and up the next counts as a single tap.
		Engine.Step();
		Input.SetMouseButton(0, false);
		Engine.Step();
		int[] gained = Enum.GetValues<CurrencyType>().Select(type => Balance(type) - before[(int)type]).ToArray();
		Assert.Equal(Text(box, "cashText"), gained[(int)CurrencyType.Standard].ToString());
		// Of the four currencies from ClothingTop on, exactly one grows per box.
		Assert.Equal(1, gained.Skip((int)CurrencyType.ClothingTop).Take(4).Count(g => g > 0));
		// Premium currency is gained from every box except one of level 1.
		Assert.True(gained[(int)CurrencyType.Premium] > 0 || (int)Get(box, "currentMysteryBox") == 1);
		Assert.True(Shown(box, "continueButton"));
		box.BackButtonCallBack();
		Engine.Step();
		// Back removes the box screen from the scene rather than just hiding it.
		Assert.Null(Find<MysteryBoxScript>());
	}

	[Fact]
	public void RunEventsMoveTheMissionsWhichAreClaimedOrSkippedFromThePauseMenu()
	{
		PastTutorial();
		Earn(1000);
		Play();
		// 20 cash collected steps mission 0, and three jumps complete mission 1.
		GameplayManager.ingameTracker.CashCollected(20);
		for (int i = 0; i < 3; i++)
			GameplayManager.ingameTracker.JumpedOnNormalCar(0);
		Assert.Equal(new[] { 0, 1, 2 }, Missions.ActiveMissions.Select(m => m.ID));
		Assert.Equal(20, Missions.ActiveMissions[0].StepsCompleted);
		Assert.True(Missions.ActiveMissions[2].StepsCompleted > 0);
		Assert.Equal(MissionStatus.Completed, Missions.ActiveMissions[1].Status);

		// The Completed status is saved and survives the relaunch.
		Restart();
		Assert.Equal(MissionStatus.Completed, Missions.GetMissionForID(1).Status);
		Play();
		MissionPanelSetter[] panels = PauseMissionPanels();
		Assert.Equal("Completed", Text(panels[1], "StatusText"));
		Assert.True(panels[1].transform.Find("ClaimButton").gameObject.activeSelf);
		int parts = Balance(CurrencyType.CarParts);
		// Claiming pays 4 car parts, and mission 3 takes the claimed slot in the same position.
		GameplayManager.instance.ClaimButton(panels[1]);
		Engine.Run(3);
		Assert.Equal(parts + 4, Balance(CurrencyType.CarParts));
		Assert.Equal(new[] { 0, 3, 2 }, Missions.ActiveMissions.Select(m => m.ID));
		Assert.Equal("Score 1000 in a run.", Text(panels[1], "MissionDescription"));

		// The skip cost is shown as 40 cash; paying it also gives 2 car parts, and mission 4 takes
		// slot 0.
		Assert.Equal("40", Text(panels[0], "SkipButton/Value"));
		GameplayManager.instance.SkipButton(panels[0]);
		Engine.Run(3);
		Assert.Equal(1005 - 40, Balance(CurrencyType.Standard));
		Assert.Equal(parts + 4 + 2, Balance(CurrencyType.CarParts));
		Assert.Equal(new[] { 4, 3, 2 }, Missions.ActiveMissions.Select(m => m.ID));
		Assert.Equal("Play 3 runs.", Text(panels[0], "MissionDescription"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EachRunEventReachesTheMissionsTrackingIt()
	{
		PastTutorial();
		Earn(1000);
		Play();
		// Every mission of the catalogue active at once.
		List<Mission> all = GameItemsCatalogue.Missions.Select(m => new Mission(m)).ToList();
		all.ForEach(m => m.ActivateMission());
		Missions.Initialize(all);
		IngameTracker tracker = GameplayManager.ingameTracker;
		tracker.RaceEnded(2);
		tracker.JumpedOnNormalCar(0);
		Assert.Equal(0, Missions.GetMissionForID(14).StepsCompleted + Missions.GetMissionForID(15).StepsCompleted);

		tracker.CashCollected(50);
		tracker.JumpedOnNormalCar(1);
		tracker.JumpedOnNormalCar(2);
		tracker.CopChaseStarted();
		// Two seconds pass between the chase starting and the cops being evaded.
		Engine.Run(2);
		tracker.CopsEvaded();
		tracker.MysteryBoxCollected();
		tracker.JumpedOffNormalCar(0);
		tracker.GotHitByObstacle(1);
		tracker.Busted();
		Find<ShopMenuScript>().BuyHeadStart();
		InventoryManager.SportsCars.UnlockCar(1);
		tracker.RaceEnded(1);
		tracker.JumpedOnSportsCar(1);
		tracker.ContinueUsed();
		// The run ends (restart) and the next starts with the headstart bought above.
		PauseMissionPanels();
		// Restart ends the run, and UseHeadstart in the next run uses the head start bought above.
		GameplayManager.instance.Restart();
		Engine.Run(2);
		GameplayManager.instance.UseHeadstart();
		// GetLogString names any mission that failed to move.
		Assert.All(Missions.ActiveMissions, m => Assert.True(m.StepsCompleted > 0, m.GetLogString()));
		Assert.Equal(new[] { 0, 1, 5, 10, 11, 12, 13, 14, 15, 17 }, Missions.ActiveMissions.Where(m => m.Status == MissionStatus.Completed).Select(m => m.ID));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SkipIsRefusedWithoutTheCostAndALimitedMissionResetsAfterARunWithoutIt()
	{
		PastTutorial();
		Play();
		GameplayManager.ingameTracker.CashCollected(20);
		Assert.False(Shown(Find<IngameMenuController>(), "notEnoughCurrencyPopup"));
		// With 5 cash against the 40 cost the skip is refused: the popup shows, and both the
		// balance and the steps are unchanged.
		GameplayManager.instance.SkipButton(PauseMissionPanels()[0]);
		Engine.Run(1);
		Assert.True(Shown(Find<IngameMenuController>(), "notEnoughCurrencyPopup"));
		Assert.Equal(5, Balance(CurrencyType.Standard));
		Assert.Equal(20, Missions.ActiveMissions[0].StepsCompleted);

		// Mission 0 allows one run: the next run starts it over.
		GameplayManager.instance.Restart();
		Engine.Run(2);
		Assert.Equal(0, Missions.ActiveMissions[0].StepsCompleted);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MysteryBoxOpensFromTheShopAndTheGearMenuAndATapAddsTheRewards()
	{
		PastTutorial();
		Find<MainMenuScript>().ShopButttonCallback();
		ShopMenuScript shop = Find<ShopMenuScript>();
		Assert.False(Shown(shop, "notEnoughCurrencyPopUpWithOkButtonBoosts"));
		// 5 cash cannot pay for a box, so no box screen opens and the popup shows.
		shop.OpenMysteryBox();
		Assert.Null(Find<MysteryBoxScript>());
		Assert.True(Shown(shop, "notEnoughCurrencyPopUpWithOkButtonBoosts"));
		Assert.Equal(5, Balance(CurrencyType.Standard));

		Earn(2200);
		shop.OpenMysteryBox();
		// 5 + 2200 earned, less the 2200 the box costs, leaves 5.
		Assert.Equal(5, Balance(CurrencyType.Standard));
		TapOpenBox();

		Earn(2200);
		int cash = Balance(CurrencyType.Standard);
		Find<MainMenuScript>().CostumeButttonCallback();
		Find<GearMenuScript>().OpenMysteryBox();
		// The gear menu charges the same 2200 as the shop.
		Assert.Equal(cash - 2200, Balance(CurrencyType.Standard));
		TapOpenBox();
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ABoxCollectedInARunOpensAfterDeathAndARaceWinOpensARaceBox()
	{
		PastTutorial();
		Play();
		// The next stretch of road holds a box; the player reaches it.
		Set(Find<Randomizer>(), "mysteryBoxDistance", 0f);
		Func<Collectable> box = () => Engine.FindAll<Collectable>().FirstOrDefault(c => (CollectableType)Get(c, "collectableType") == CollectableType.MysteryBox);
		for (int i = 0; i < 90 && box() == null; i++)
			Engine.Step();
		// The box is placed on the player's collector so it is picked up on the next Step.
		box().transform.position = GameplayManager.playerTransform.Find("Collector").position;
		Engine.Step();
		GameplayManager.instance.ContinueBeforeDeath();
		Engine.Run(2);
		// Skipping the continue offer lets the run end, which opens the collected box.
		Find<IngameMenuController>().ContinuePopupSkipButton();
		Engine.Run(1);
		Assert.InRange(GameController.instance.GetMysteryBox(), 1, 3);
		TapOpenBox();
		Engine.Run(1);
		Assert.True(Find<DeathMissionsPopup>().gameObject.activeSelf);

		// A race, won by reaching its distance ahead of the rivals.
		RaceEventItem race = ProgressManager.RacesManager.EventsList[0];
		GameController.instance.LoadRace(race);
		Engine.Run(4);
		// Moving the mounted vehicle forward by the race distance reaches the finish ahead of the
		// rivals.
		GameplayManager.vehicleManager.GetMountedVehicle().transform.position += new Vector3(0f, 0f, race.Distance);
		Engine.Run(4);
		// A race box's level is the race difficulty plus 4.
		Assert.Equal(race.Difficulty + 4, GameController.instance.GetMysteryBox());
		TapOpenBox();
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheFirstRewardedVideoAsksConsentThenItsRewardBoxOpens()
	{
		PastTutorial();
		RewardedVideoManager videos = Find<RewardedVideoManager>();
		// One ad is offered at first, with neither popup nor overlay shown.
		Assert.Equal(("1", false, false), (Text(videos, "adsAvailableText"), Shown(videos, "adNotAvailablePopup"), Shown(videos, "AdWaitingOverlay")));
		videos.RewardedVideoButtonCallBack();
		Assert.True(Shown(videos, "adConfirmationPopup"));
		videos.ConfirmShowRewardedVideo();
		Engine.Run(2);
		Assert.True(Shown(videos, "adNotAvailablePopup"));
		Assert.Null(Find<MysteryBoxScript>());
		videos.AdNotAvailableOkCalback();

		// The first watched video brings the consent screen before the box; Back after agreeing
		// lets the box open.
		WatchAd(videos);
		AppoDealContainer consent = Find<AppoDealContainer>();
		Assert.Null(Find<MysteryBoxScript>());
		consent.AgreedButtonCallBack();
		Assert.True(Shown(consent, "agreedDetails"));
		consent.BackButtonCallBack();
		Engine.Run(2);
		TapOpenBox();
		Assert.Equal("0", Text(videos, "adsAvailableText"));

		// The first rewarded video also brings the rating popup.
		Find<RatingController>().RateTheGame();
		// Rating opens the store page, recorded in LastOpenedUrl.
		Assert.Contains("play.google.com", Application.LastOpenedUrl);

		// Consent and the ads seen are kept: the next launch starts ads with consent and offers none yet.
		Restart();
		// Consent is kept in the profile as 1.
		Assert.Equal(1, GameController.instance.profile.GetResultGdprSdk());
		Assert.Equal("0", Text(Find<RewardedVideoManager>(), "adsAvailableText"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RewardedVideosAreThreePerEightHoursAcrossLaunches()
	{
		// Consent given and all three slots open (the first 17 hours ago).
		PlayerPrefs.SetInt("HasSeenFirstAd", 1);
		// The time is stored as a DateTime in binary form, written as a string.
		PlayerPrefs.SetString("FirstRewardedVideoAd", DateTime.Now.AddHours(-17).ToBinary().ToString());
		PastTutorial();
		Assert.Equal("3", Text(Find<RewardedVideoManager>(), "adsAvailableText"));
		// A skipped video takes the waiting overlay down, brings no box and uses up no ad.
		Appodeal.setRewardedVideoCallbacks(new SkippedVideo(Find<AdPluginManager>()));
		WatchAd(Find<RewardedVideoManager>());
		Assert.Equal((false, "3"), (Shown(Find<RewardedVideoManager>(), "AdWaitingOverlay"), Text(Find<RewardedVideoManager>(), "adsAvailableText")));
		Assert.Null(Find<MysteryBoxScript>());
		// The real listener goes back in, so the next video completes and pays out.
		Appodeal.setRewardedVideoCallbacks(Find<AdPluginManager>());
		WatchAd(Find<RewardedVideoManager>());
		// With the first ad already seen, no consent screen comes before the box.
		Assert.Null(Find<AppoDealContainer>());
		TapOpenBox();

		Restart();
		RewardedVideoManager videos = Find<RewardedVideoManager>();
		// One of the three was used before the relaunch, so two remain.
		Assert.Equal("2", Text(videos, "adsAvailableText"));
		WatchAd(videos);
		TapOpenBox();
		WatchAd(videos);
		TapOpenBox();
		Assert.Equal("0", Text(videos, "adsAvailableText"));
		// With none left, a countdown to the next slot is shown.
		Assert.NotEmpty(Text(videos, "timeRemainingText"));

		// All three open for more than 8 hours: one watched leaves two after a restart.
		PlayerPrefs.SetString("FirstRewardedVideoAd", DateTime.Now.AddHours(-25).ToBinary().ToString());
		Restart();
		WatchAd(Find<RewardedVideoManager>());
		TapOpenBox();
		Restart();
		Assert.Equal("2", Text(Find<RewardedVideoManager>(), "adsAvailableText"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RatingPopupComesEveryFourthTimeUntilNeverRate()
	{
		PastTutorial();
		RatingController rating = Find<RatingController>();
		List<int> shown = new List<int>();
		// The popup shows at checks 1, 5 and 9; declining keeps it coming every fourth check, and
		// Never at 9 stops the one due at 13.
		for (int time = 1; time <= 13; time++)
		{
			Find<MenuController>().CheckIfShowRatingsPopup();
			if (rating.gameObject.activeSelf)
			{
				shown.Add(time);
				if (time < 9)
					rating.DontRateTheGame();
				else
					rating.NeverRateTheGame();
			}
		}
		Assert.Equal(new[] { 1, 5, 9 }, shown);
		Assert.Empty(Engine.Errors);
	}
}

// The device's side of a skipped rewarded video: shown and closed, never finished.
class SkippedVideo : IRewardedVideoAdListener
{
	/// <summary>
	/// The game's own listener, which receives the shown and closed calls.
	/// </summary>
	readonly IRewardedVideoAdListener ads;
	public SkippedVideo(IRewardedVideoAdListener ads) { this.ads = ads; }
	public void onRewardedVideoShown() => ads.onRewardedVideoShown();
	/// <summary>
	/// Passes false whatever it is given, so the game treats every video as skipped.
	/// </summary>
	public void onRewardedVideoClosed(bool finished) => ads.onRewardedVideoClosed(false);
	/// <summary>
	/// Swallowed, so the game never hears that the video finished and grants no reward.
	/// </summary>
	public void onRewardedVideoFinished(double amount, string name) { }
	public void onRewardedVideoLoaded(bool precache) { }
	public void onRewardedVideoFailedToLoad() { }
	public void onRewardedVideoExpired() { }
}
