using System.Linq;
using UnityEngine;
using static Make;

// The first scene: the persistent managers, the GameController object and the splash image.
public static class SplashScene
{
	public static void Build()
	{
		// One object kept across loads (PersistentObjectsHelper and AnalyticsManager keep it), in
		// waking order: AnalyticsManager finds AppFlyerInitializer, PersistentObjectsHelper schedules
		// through LocalNotificationManager and its first-ever save reads DefaultLists.
		GameObject persistent = Obj("PersistentObjects", null, typeof(AppFlyerInitializer), typeof(AnalyticsManager), typeof(AdPluginManager),
			typeof(AudioManager), typeof(LocalNotificationManager), typeof(FireBaseDynamicLinkInitializer), typeof(DefaultLists), typeof(PersistentObjectsHelper));
		Set(persistent.GetComponent<DefaultLists>(), "sportsCarsUIPrefabs", Enumerable.Range(0, 12).Select(i => Prefab("SportsCarUI" + i)),
			"sportsCarImages", Sprites(12), "raceMysteryBoxesImages", Sprites(3));

		GameObject controller = Obj("GameController", null, typeof(GameController), typeof(PlayerProfile), typeof(TutorialManager));
		Set(controller.GetComponent<GameController>(), "mysteryBoxScreenPrefab", Prefab("MysteryBoxScreen", typeof(MysteryBoxScript)),
			"appodealPrefab", Prefab("AppodealContainer", typeof(AppoDealContainer)));

		Obj("SplashImage", Obj("Canvas", null, typeof(Canvas)), typeof(SplashScreen));
	}
}
