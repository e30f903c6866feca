using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Random = UnityEngine.Random;

// Jobs 3-7, 22, 26: the endless run from the main menu's Play, its chases, continues, death menu,
// headstart and pause.
public class RunTests : GameTest
{
	readonly ITestOutputHelper output;
	static GameplayManager Run => GameplayManager.instance;
	static IngameMenuController Menus => GameplayManager.ingameMenuController;
	static Transform Ride => GameplayManager.vehicleManager.GetMountedVehicle();

	// A player past the tutorial, as its stages leave the save: car 0 captured, repaired, raced
	// and fully upgraded; Play at UnlockComplete finishes the tutorial.
	public RunTests(ITestOutputHelper o)
	{
		output = o;
		Random.InitState(7);
		SportsCarInventory cars = InventoryManager.SportsCars;
		cars.UnlockCar(0);
		cars.CompleteRepair(0);
		cars.HandleRaceWon(0);
		cars.UpgradeSpeed(0);
		cars.UpgradeHealth(0);
		cars.UpgradeTyreHealth(0);
		GameController.instance.tutorialManager.SetTutorialStage(TutorialStage.UnlockComplete);
		Restart();
	}

	void Play()
	{
		Find<MainMenuScript>().PlayButttonCallback();
		Engine.Run(1f);
	}

	GameObject Screen(string field) => (GameObject)Get(Menus, field);
	string Text(GameObject screen, string path) => screen.transform.Find(path).GetComponent<TextMeshProUGUI>().text;

	// The finger is down and held still (straight ahead); steers the ride until it is at x.
	void SteerTo(float x)
	{
		Input.SetMousePosition(new Vector3(500, 900, 0));
		Input.SetMouseButton(0, true);
		Engine.Step();
		for (int i = 0; i < 90 && Mathf.Abs(Ride.position.x - x) > 1f; i++)
		{
			Input.SetMousePosition(new Vector3(500 + Mathf.Clamp((x - Ride.position.x) * 40, -250, 250), 900, 0));
			Engine.Step();
		}
		Input.SetMousePosition(new Vector3(500, 900, 0));
	}

	// Steers into the lane of the nearest free bull or ostrich ahead (none before it in that lane),
	// lets go to jump, and taps once the lasso marks it; returns the vehicle the player lands on.
	Transform JumpOnto(System.Func<Vehicle, bool> wanted = null)
	{
		wanted = wanted ?? (v => v.GetVehicleSize() == 0 || v.GetVehicleSize() == 1);
		Vehicle next = null;
		for (int i = 0; i < 300 && next == null; i++, Engine.Step())
		{
			Vehicle[] free = Engine.FindAll<Vehicle>().Where(v => v.IsMountable() && v.GetMountedState() == MountedState.Free && v.transform.position.z > Ride.position.z).ToArray();
			next = free.FirstOrDefault(v => wanted(v) && v.transform.position.z > Ride.position.z + 40 && v.transform.position.z < Ride.position.z + 90
				&& !free.Any(o => o != v && o.GetLane() == v.GetLane() && o.transform.position.z < v.transform.position.z));
		}
		SteerTo(next.transform.position.x);
		Input.SetMouseButton(0, false);
		for (int i = 0; i < 90 && !GameplayManager.vehicleManager.IsVehicleAvailableToMount(); i++)
			Engine.Step();
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Transform target = GameplayManager.vehicleManager.GetVehicleToMount();
		for (int i = 0; i < 60 && Ride == null; i++)
			Engine.Step();
		return target;
	}

	// Rides on, tapping through the capture messages, until the condition holds.
	void Until(System.Func<bool> condition, float seconds = 60f, bool tapMessages = true)
	{
		for (int i = 0; i < seconds * 30 && !condition(); i++)
		{
			Engine.Step();
			if (tapMessages && Screen("messagePopup").activeSelf)
				Menus.ContinueOnMessagePopup();
		}
		Assert.True(condition());
	}

	Obstacle Ahead(string kind) => Engine.FindAll<Obstacle>().FirstOrDefault(o => o.name.StartsWith(kind) && o.transform.position.z > Run.GetPlayerPositionZ());

	// Lets go without a vehicle in reach: the player falls and the continue popup comes up.
	void Fall()
	{
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Until(() => Screen("continuePopup").activeSelf || Run.dead, 10);
	}

	[Fact]
	public void Continue()
	{
		AppodealAds.Unity.Api.Appodeal.rewardedVideoLoaded = true;
		Play();
		Until(() => Run.GetPlayerPositionZ() > 100);
		Fall();
		GameObject popup = Screen("continuePopup");
		output.WriteLine("popup " + popup.activeSelf + " ad " + popup.transform.Find("ContinueGroup/ContinueWithAds").gameObject.activeSelf + " prem " + popup.transform.Find("ContinueGroup/ContinueWithPremiumButton").GetComponent<RectTransform>().anchoredPosition3D);
		Menus.ContinuePopupContinueAdButton();
		Engine.Step();
		AppoDealContainer consent = Find<AppoDealContainer>();
		output.WriteLine("consent " + consent);
		consent.AgreedButtonCallBack();
		consent.BackButtonCallBack();
		Engine.Run(1.5f);
		output.WriteLine("popup " + popup.activeSelf + " almost " + Run.almostDead + " ride " + Ride?.name + " cont " + Get(Run, "numContinueDone"));
		for (int k = 0; k < 6; k++)
		{
			Engine.Run(4f);
			Fall();
			output.WriteLine("popup " + popup.activeSelf + " dead " + Run.dead + " ad " + popup.transform.Find("ContinueGroup/ContinueWithAds").gameObject.activeSelf + " cost " + Text(popup, "ContinueGroup/ContinueWithPremiumButton/Value") + " gold " + InventoryManager.Currencies.GetBalance(CurrencyType.Premium));
			if (Run.dead) break;
			Menus.ContinuePopupContinuePremiumButton();
			if (Screen("notEnoughCurrencyPopup").activeSelf)
			{
				output.WriteLine("refused");
				Menus.ShopFromNotEnoughCurrencyPopup();
				UnityEngine.Purchasing.UnityPurchasing.SetPaidForTest("gold_100");
				Engine.FindAll<IAPItem>().First(i => i.productID == "gold_100").OnBuyCallback();
				Menus.SetShop(false);
				output.WriteLine("gold " + InventoryManager.Currencies.GetBalance(CurrencyType.Premium));
				Menus.ContinuePopupContinuePremiumButton();
			}
			output.WriteLine("popup " + popup.activeSelf + " almost " + Run.almostDead + " ride " + Ride?.name + " cont " + Get(Run, "numContinueDone") + " gold " + InventoryManager.Currencies.GetBalance(CurrencyType.Premium));
		}
		foreach (var e in Engine.Errors.Distinct().Take(10)) output.WriteLine(e);
	}

	// Steers onto the trail of the next coins ahead and rides until one is collected.
	void CollectCash()
	{
		Collectable coin = Engine.FindAll<Collectable>().Where(c => c.transform.position.z > Run.GetPlayerPositionZ() + 30).OrderBy(c => c.transform.position.z).First();
		SteerTo(coin.transform.position.x);
		Until(() => Run.GetCashCollected() > 0, 10);
	}

	[Fact]
	public void DeathMenu()
	{
		Play();
		Until(() => Run.GetPlayerPositionZ() > 50);
		CollectCash();
		int cash = InventoryManager.Currencies.GetBalance(CurrencyType.Standard);
		Engine.Run(2f);
		Fall();
		int score = Run.GetScore();
		Engine.Run(5f);
		output.WriteLine("dead " + Run.dead + " popup " + Screen("continuePopup").activeSelf + " hs " + ProgressManager.Stats.LocalHighscore + " score " + score + " " + Run.GetScore());
		Engine.Run(4f);
		output.WriteLine("missions " + Screen("deathMissionsPopup").activeSelf + " death " + Screen("deathMenu").activeSelf);
		Menus.DeathMissionsPopupBack();
		AppodealAds.Unity.Api.Appodeal.rewardedVideoLoaded = true;
		Engine.Run(3f);
		GameObject death = Screen("deathMenu");
		output.WriteLine("death " + death.activeSelf + " cash " + Text(death, "ScoreGroup/CashGroup/Value") + " score " + Text(death, "ScoreGroup/ScoreGroup/Value") + " bal " + cash + " -> " + InventoryManager.Currencies.GetBalance(CurrencyType.Standard) + " collected " + Run.GetCashCollected() + " doubler " + death.transform.Find("DoublerGroup").gameObject.activeSelf);
		AppodealAds.Unity.Api.Appodeal.rewardedVideoLoaded = false;
		Menus.CashDoublerButton();
		output.WriteLine("noad " + Screen("noAdAvailablePopup").activeSelf);
		Menus.NoAdAvailablePopupOkButton();
		AppodealAds.Unity.Api.Appodeal.rewardedVideoLoaded = true;
		Menus.CashDoublerButton();
		Engine.Step();
		AppoDealContainer consent = Find<AppoDealContainer>();
		consent.AgreedButtonCallBack();
		consent.BackButtonCallBack();
		Engine.Run(3f);
		output.WriteLine("death " + death.activeSelf + " cash " + Text(death, "ScoreGroup/CashGroup/Value") + " bal " + InventoryManager.Currencies.GetBalance(CurrencyType.Standard) + " collected " + Run.GetCashCollected() + " doubler " + death.transform.Find("DoublerGroup").gameObject.activeSelf);
		Menus.ShareButton();
		var scores = new System.Collections.Generic.List<GPGScore>();
		GPGManager.loadScoresSucceededEvent += l => scores.AddRange(l);
		GPGManager.LoadScores("YOUR_LEADERBOARD_ID");
		output.WriteLine("lb " + string.Join(",", scores.Select(x => x.value)));
		output.WriteLine("hs " + ProgressManager.Stats.LocalHighscore);
		Run.Restart();
		Engine.Run(1f);
		output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + " score " + Run.GetScore() + " " + Run.dead);
		Engine.Run(2f);
		Fall();
		Menus.ContinuePopupSkipButton();
		Until(() => Screen("deathMissionsPopup").activeSelf, 10);
		Menus.DeathMissionsPopupBack();
		Engine.Run(1f);
		Menus.GarageButton();
		Engine.Run(1f);
		output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex + " garage " + Find<GarageMenuScript>().gameObject.activeSelf + " main " + Find<MainMenuScript>().gameObject.activeSelf);
		foreach (var e in Engine.Errors.Distinct().Take(10)) output.WriteLine(e);
	}

	[Fact]
	public void CopChase()
	{
		Play();
		Until(() => Run.GetCopChaseState() == CopChaseState.NormalChase, 300);
		output.WriteLine("chase z " + Run.GetPlayerPositionZ() + " ride " + Ride?.name + " text " + Screen("copChaseStartedText").activeSelf + " bar " + Get(Run, "policeBarValue"));
		Engine.Run(3f);
		output.WriteLine("cops " + string.Join(",", GameObject.Find("CopVehiclesGroup").GetComponentsInChildren<Transform>(true).Select(t => t.name).Take(20)) + " " + Engine.FindAll<BackSlidingCop>().Length + " " + Engine.FindAll<FollowingCop>().Length);
		Until(() => Run.GetCopChaseState() != CopChaseState.NormalChase, 300);
		output.WriteLine("end z " + Run.GetPlayerPositionZ() + " state " + Run.GetCopChaseState() + " ride " + Ride?.name + " evaded " + Screen("copsEvaded").activeSelf);
		foreach (var e in Engine.Errors.Distinct().Take(10)) output.WriteLine(e);
	}

	[Fact]
	public void Capture()
	{
		Play();
		Until(() => Screen("messagePopup").activeSelf, 5, false);
		Menus.ContinueOnMessagePopup();
		Until(() => Run.GetPlayerPositionZ() > 300);
		output.WriteLine("agg " + Get(Run, "aggregateDistanceLeft") + " bar " + ((Transform)Get(Menus, "distanceBarGroup")).gameObject.activeSelf);
		Until(() => Screen("messagePopup").activeSelf, 60, false);
		output.WriteLine("popup " + Text(Screen("messagePopup"), "ContainerGroup/Container/Text") + " z " + Run.GetPlayerPositionZ() + " spawn " + Run.GetSportsCarSpawnDistance() + " bar " + ((Transform)Get(Menus, "distanceBarGroup")).gameObject.activeSelf);
		Menus.ContinueOnMessagePopup();
		Engine.Run(3f);
		Fall();
		Menus.ContinuePopupSkipButton();
		Until(() => Screen("deathMissionsPopup").activeSelf, 10);
		Menus.DeathMissionsPopupBack();
		Engine.Run(1f);
		output.WriteLine("remaining " + InventoryManager.SportsCars.GetCarForID(1).remainingDistance + " death " + Screen("deathMenu").activeSelf + " " + Text(Screen("deathMenu"), "CarCaptureInProgressGroup/TotalDistance"));
		Run.Restart();
		Engine.Run(1f);
		output.WriteLine("agg " + Get(Run, "aggregateDistanceLeft") + " start " + Get(Run, "startingAggregateDistanceLeft"));
		Until(() => Run.GetSportsCarSpawned(), 60);
		Vehicle car = Engine.FindAll<Vehicle>().First(v => v.IsSportsCar());
		output.WriteLine("car " + car.name + " " + car.transform.position + " z " + Run.GetPlayerPositionZ());
		Transform landed = JumpOnto(v => v.IsSportsCar());
		output.WriteLine("landed " + landed?.name + " ride " + Ride?.name + " state " + Run.GetCopChaseState());
		for (int n = 0; n < 30 && !Run.GetSportsCarCaptured(); n++)
		{
			Nitro nitro = null;
			Until(() => (nitro = Engine.FindAll<Nitro>().Where(x => x.transform.position.z > Run.GetPlayerPositionZ() + 10).OrderBy(x => x.transform.position.z).FirstOrDefault()) != null, 20);
			SteerTo(nitro.transform.position.x);
			float z = nitro.transform.position.z;
			Until(() => Run.GetPlayerPositionZ() > z + 5, 20);
			output.WriteLine("nitro " + Run.GetCurrentNitroPercentage() + " z " + Run.GetPlayerPositionZ() + " state " + Run.GetCopChaseState() + " ride " + Ride?.name);
		}
		Input.SetMouseButton(0, false);
		Engine.Run(15f);
		output.WriteLine("captured " + Run.GetSportsCarCaptured() + " state " + Run.GetCopChaseState() + " ride " + Ride?.name);
		Fall();
		Menus.ContinuePopupSkipButton();
		Until(() => Screen("deathMissionsPopup").activeSelf, 10);
		output.WriteLine("car1 " + InventoryManager.SportsCars.GetCarForID(1).status + " last " + InventoryManager.SportsCars.LastUnlockedSportsCarID);
		Menus.DeathMissionsPopupBack();
		Engine.Run(1f);
		output.WriteLine("death " + Screen("deathMenu").activeSelf + " " + Screen("deathMenu").transform.Find("CarCapturedGroup").gameObject.activeSelf + Text(Screen("deathMenu"), "CarCapturedGroup/CarName"));
		foreach (var e in Engine.Errors.Distinct().Take(10)) output.WriteLine(e);
	}

	[Fact]
	public void EndlessRun()
	{
		Play();
		Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
		Engine.Run(2f);
		Menus.ContinueOnMessagePopup();
		Engine.Run(3f);
		output.WriteLine("z " + Run.GetPlayerPositionZ() + " score " + Run.GetScore() + " mult " + Run.GetMultiplier());
		Collectable coin = Engine.FindAll<Collectable>().Where(c => c.transform.position.z > Run.GetPlayerPositionZ() + 30).OrderBy(c => c.transform.position.z).First();
		output.WriteLine("coin " + coin.transform.position);
		SteerTo(coin.transform.position.x);
		output.WriteLine("ride " + Ride.position);
		for (int i = 0; i < 150 && Run.GetCashCollected() == 0; i++) Engine.Step();
		output.WriteLine("cash " + Run.GetCashCollected() + " " + ((TextMeshProUGUI)Get(Menus, "cashText")).text + " z " + Run.GetPlayerPositionZ());
		Transform first = Ride;
		Transform landed = JumpOnto();
		output.WriteLine("first " + first.position + " landed " + landed?.position + " ride " + Ride?.position + " player " + GameplayManager.playerTransform.position);
		int e0 = Engine.Errors.Count;
		Until(() => Ahead("Barrier") != null);
		Obstacle barrier = Ahead("Barrier");
		output.WriteLine("z " + Run.GetPlayerPositionZ() + " ride " + Ride.name + " health " + Ride.GetComponent<Vehicle>().GetVehicleHealth());
		Ride.gameObject.SendMessage("OnCollisionEnter", new Collision(barrier.gameObject));
		output.WriteLine("health " + Ride.GetComponent<Vehicle>().GetVehicleHealth() + " bar " + Get(Run, "policeBarValue") + " reason " + Run.GetDeathReason());
		Engine.Run(6f);
		Until(() => Ahead("Rock") != null);
		Obstacle rock = Ahead("Rock");
		Vehicle bull = Ride.GetComponent<Vehicle>();
		Ride.gameObject.SendMessage("OnCollisionEnter", new Collision(rock.gameObject));
		output.WriteLine("health " + bull.GetVehicleHealth() + " bar " + Get(Run, "policeBarValue") + " reason " + Run.GetDeathReason() + " ph " + Run.GetPlayerHealth());
		Engine.Run(0.5f);
		output.WriteLine("almost " + Run.almostDead + " dead " + Run.dead + " popup " + Screen("continuePopup").activeSelf + " y " + GameplayManager.playerTransform.position.y);
		Engine.Run(2f);
		output.WriteLine("almost " + Run.almostDead + " dead " + Run.dead + " popup " + Screen("continuePopup").activeSelf + " y " + GameplayManager.playerTransform.position.y);
		foreach (var e in Engine.Errors.Skip(e0).Distinct().Take(10)) output.WriteLine(e);
		foreach (var e in Engine.Errors.Distinct().Take(10)) output.WriteLine(e);
	}
}
