using System;
using System.Linq;
using System.Threading;
using AppodealAds.Unity.Common;
using Firebase.Analytics;
using Firebase.DynamicLinks;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

public class AnalyticsLinkAndPluginTests : GameTest
{
	static void AssertLastEventEverywhere(string name, string key, int value)
	{
		Assert.Equal((name, (object)value), (AnalyticsEvent.events.Last().name, AnalyticsEvent.events.Last().parameters[key]));
		Assert.Equal((name, (object)(long)value), (FirebaseAnalytics.events.Last().name, FirebaseAnalytics.events.Last().parameters[key]));
		Assert.Equal((name, value.ToString()), (AppsFlyer.events.Last().name, AppsFlyer.events.Last().values[key]));
	}

	// Job 21: one custom event reaches the three analytics services with its parameters, and the
	// last one is logged again when the app quits.
	[Fact]
	public void ACustomEventReachesEveryServiceAndTheLastIsLoggedAgainAtQuit()
	{
		InventoryManager.Currencies.Add(new Cost(100, CurrencyType.Standard));
		AssertLastEventEverywhere("cash_added", "amount", 100);
		AssertLastEventEverywhere("cash_added", "total_cash", 105);
		Engine.Quit();
		AssertLastEventEverywhere("last_event_before_quit", "total_cash", 105);
		Assert.Equal("cash_added", AppsFlyer.events.Last().values["last_event_name"]);
		Assert.Equal("cash_added", FirebaseAnalytics.events.Last().parameters["last_event_name"]);
		Assert.Empty(Engine.Errors);
	}

	// Job 23: a link the device raises reaches GameController; the Title scene's MenuController
	// shows it in the popup once, and the popup's button removes it.
	[Fact]
	public void ADynamicLinkShowsItsPopupInTheTitleSceneUntilDisabled()
	{
		const string url = "https://example.page.link/invite?code=42";
		FirebaseCallbackPopup popup = Find<FirebaseCallbackPopup>();
		Assert.False(popup.gameObject.activeSelf);
		DynamicLinks.ReceiveLink(url);
		// Firebase registers the handler from a task continuation, as on a device.
		Assert.True(SpinWait.SpinUntil(() => GameController.instance.firebaseCallback == url, 5000));
		Assert.Equal(url, AnalyticsEvent.events.Last(e => e.name == "firebase_dynamic_link_callback").parameters["url"]);
		Engine.Step();
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal(url, popup.transform.Find("SettingContainer/Text").GetComponent<Text>().text);
		popup.DisableMe();
		Engine.Run(1f);
		Assert.True(popup == null);
		Assert.Empty(Engine.Errors);
	}

	// Job 27: the plug-in code in src/: JSON parsing, the post-processing material cache and the ad
	// manager's permission answers.
	[Fact]
	public void PluginPiecesParseJsonCacheMaterialsAndTakePermissionAnswers()
	{
		Assert.Equal("{\"title\":\"Race\",\"ids\":[1,2]}", JSON.Parse("{ \"title\": \"Race\", \"ids\": [1, 2] }").ToString());
		Assert.ThrowsAny<Exception>(() => JSON.Parse("{ \"title\": "));

		MaterialFactory factory = new MaterialFactory();
		Material bloom = factory.Get("Hidden/Post FX/Bloom");
		Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
		Assert.Equal("PostFX - Bloom", bloom.name);
		Assert.Throws<ArgumentException>(() => factory.Get(""));
		factory.Dispose();
		Engine.Step();
		Assert.True(bloom == null);
		Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));

		IPermissionGrantedListener ads = Find<AdPluginManager>();
		ads.writeExternalStorageResponse(1);
		ads.accessCoarseLocationResponse(0);
		Assert.Empty(Engine.Errors);
	}
}
