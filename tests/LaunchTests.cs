using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UTNotifications;
using Xunit;

public class LaunchTests : GameTest
{
	// A notification for each locked race, and no other.
	static void AssertARaceNotificationPerLockedRace()
	{
		int raceBase = LocalNotificationManager.instance.RACE_NOTIF_ID;
		int[] locked = ProgressManager.RacesManager.AllEvents.Where(e => !e.IsUnlocked).Select(e => raceBase + e.ID).ToArray();
		Assert.Equal(locked.OrderBy(id => id), LocalNotifications.scheduled.Keys.OrderBy(id => id));
		Assert.All(locked, id => Assert.Equal("Race Available", LocalNotifications.scheduled[id].title));
	}

	// Job 1: Splash builds the managers, loads the data and the first-ever state, schedules a
	// notification per locked race, fades in and loads the Title scene; a second launch reads g.s.
	[Fact]
	public void FirstLaunchCreatesTheFirstEverStateAndASecondLaunchReadsTheSaveBack()
	{
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.True(Find<MainMenuScript>().gameObject.activeSelf);
		Assert.True(Find<StoryScreen>().gameObject.activeSelf);
		// The GameController made in Splash is the one kept through the load.
		Assert.Single(Engine.FindAll<GameController>());
		Assert.Same(GameController.instance, Find<GameController>());

		Assert.Equal(1, ProgressManager.Stats.TotalAppLaunches);
		Assert.Equal((5, 9), (InventoryManager.Currencies.GetBalance(CurrencyType.Standard), InventoryManager.Currencies.GetBalance(CurrencyType.CarParts)));
		Assert.All(InventoryManager.SportsCars.CarsList, car => Assert.Equal(SportsCarStatus.Locked, car.status));
		Assert.Equal(ClothingItemStatus.Equipped, InventoryManager.ClothingTops.ItemsList[0].status);
		Assert.Equal(3, ProgressManager.MissionsManager.ActiveMissions.Count);
		Assert.True(File.Exists(Path.Combine(saveDir, "g.s")));
		AssertARaceNotificationPerLockedRace();
		Assert.Empty(Engine.Errors);

		InventoryManager.Currencies.Add(new Cost(100, CurrencyType.Standard));
		RaceEventItem race = ProgressManager.RacesManager.AllEvents[5];
		ProgressManager.RacesManager.HandleRaceStarted(race);
		DateTime available = DateTime.Now + race.GetTimeRemainingForUnlock(DateTime.Now);
		Restart();
		Assert.Equal(2, ProgressManager.Stats.TotalAppLaunches);
		Assert.Equal(105, InventoryManager.Currencies.GetBalance(CurrencyType.Standard));
		Assert.True(Find<MainMenuScript>().gameObject.activeSelf);
		AssertARaceNotificationPerLockedRace();
		Assert.InRange(LocalNotifications.scheduled[LocalNotificationManager.instance.RACE_NOTIF_ID + 5].when, available.AddSeconds(-5), available.AddSeconds(5));
		Assert.Empty(Engine.Errors);
	}

	// Job 1: a save that cannot be read (garbage, cut short, or holding something that is not a
	// saved game) counts as none: the launch reaches the main menu from the first-ever state.
	[Fact]
	public void AnUnreadableSaveLaunchesFromTheFirstEverState()
	{
		string save = Path.Combine(saveDir, "g.s");
		byte[] saved = File.ReadAllBytes(save);
		Action<Stream>[] unreadable =
		{
			file => file.Write(Encoding.ASCII.GetBytes("not a saved game")),
			file => file.Write(saved, 0, saved.Length / 2),
#pragma warning disable SYSLIB0011
			file => new BinaryFormatter().Serialize(file, new Version(1, 2)),
#pragma warning restore SYSLIB0011
		};
		foreach (Action<Stream> write in unreadable)
		{
			using (FileStream file = File.Create(save))
				write(file);
			Restart();
			Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
			Assert.True(Find<MainMenuScript>().gameObject.activeSelf);
			Assert.Equal((1, 5), (ProgressManager.Stats.TotalAppLaunches, Balance(CurrencyType.Standard)));
			Assert.Empty(Engine.Errors);
		}
	}
}
