/*
 * Sends each analytics event to three places: Unity Analytics, Firebase Analytics and AppsFlyer. A
 * single instance stays alive across scenes. Each Log method passes its data to its own Unity
 * AnalyticsEvent call. It then converts the same dictionary twice, into a Firebase Parameter array
 * and into a string dictionary for AppFlyerInitializer.TrackRichEvent. The two-argument
 * LogCustomEvent also saves its event, so LogLastEventBeforeQuit can send it again later. Methods
 * that use AppsFlyer need an AppFlyerInitializer in the scene when the first instance wakes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using System;
using Firebase;
using Firebase.Analytics;
using System.Runtime.CompilerServices;


public class AnalyticsManager : MonoBehaviour
{
	//singleton

	public static AnalyticsManager instance = null;

	/// <summary>
	/// Set only by the two-argument LogCustomEvent, through SaveLastEventLogged.
	/// </summary>
	private string lastEventLogged = null;
	private IDictionary<string, object> lastEventData = null;
	
	/// <summary>
	/// Looked up once in the first instance's Awake; every TrackRichEvent call goes through it.
	/// </summary>
	private AppFlyerInitializer appFlyerInstance = null;
	

	void Awake()
	{
		if (instance == null)
		{
			instance = this;	
			appFlyerInstance = FindObjectOfType<AppFlyerInitializer>();
		}
		else
		{
			// Only a duplicate instance reaches this branch. DontDestroyOnLoad below runs in both
			// branches.
			Destroy(this.gameObject);
		}

		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Builds one Parameter per entry in enumeration order. Int32 and Int64 become long, Single and
	/// Double become double, and strings stay strings. For any other type the slot stays null, but
	/// index still moves on. Example: {"a":1,"b":true} gives [Parameter("a",1L), null].
	/// </summary>
	public Parameter[] SetParamsValues(IDictionary<string, object> eventData)
	{
		Parameter[] parameters = new Parameter[eventData.Count];

		int index = 0;
		foreach (KeyValuePair<string, object> entry in eventData)
		{
			Type valueType = entry.Value.GetType();
			if (valueType.Equals(typeof(System.Int64)) || valueType.Equals(typeof(System.Int32)))
			{
				parameters[index] = new Firebase.Analytics.Parameter(entry.Key, Convert.ToInt64(entry.Value));
			}
			else if (valueType.Equals(typeof(System.Double)) || valueType.Equals(typeof(System.Single)))
			{
				parameters[index] = new Firebase.Analytics.Parameter(entry.Key, Convert.ToDouble(entry.Value));
			}
			else if (valueType.Equals(typeof(System.String)))
			{
				parameters[index] = new Firebase.Analytics.Parameter(entry.Key, (string)entry.Value);
			}            
			index++;

		}

		return parameters;
	}

	/// <summary>
	/// Numbers are turned into text with ToString, strings are copied, and every other type becomes
	/// "no-value". Example: {"n":3,"f":true} gives {"n":"3","f":"no-value"}. Keys come from a
	/// dictionary, so Add never meets a duplicate.
	/// </summary>
	public Dictionary<string, string> SetDictionaryValues(IDictionary<string, object> eventData)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (KeyValuePair<string, object> entry in eventData)
        {
			if (entry.Value is Int64 || entry.Value is Int32 || entry.Value is Double || entry.Value is Single)
            {
                 dict.Add(entry.Key, entry.Value.ToString());
            }
            else if (entry.Value is String)
            {
                 dict.Add(entry.Key, (string)entry.Value);
            }
            else
            {
                 dict.Add(entry.Key, "no-value");
            }

        }

		return dict;
	}


	/// <summary>
	/// Logs to Firebase only, with one integer parameter.
	/// </summary>
	public void LogEvent(string eventName, string parameterName, int  parameterValue)
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName, parameterName, parameterValue);
	}

	

	/// <summary>
	/// The ad methods send placementId as the event name to both Firebase and AppsFlyer.
	/// </summary>
	public void LogAdComplete(bool rewarded, string network, string placementId, IDictionary<string, object> eventData)
	{
		AnalyticsEvent.AdComplete(rewarded: rewarded, network: network, placementId: placementId, eventData: eventData);

		FirebaseAnalytics.LogEvent(placementId, SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent(placementId, SetDictionaryValues(eventData));
	}
	public void LogAdSkip(bool rewarded, string network, string placementId, IDictionary<string, object> eventData)
	{
		AnalyticsEvent.AdSkip(rewarded: rewarded, network: network, placementId: placementId, eventData: eventData);
		
		FirebaseAnalytics.LogEvent(placementId, SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent(placementId, SetDictionaryValues(eventData));
	}
	public void LogAdStart(bool rewarded, string network, string placementId, IDictionary<string, object> eventData)
	{
		AnalyticsEvent.AdStart(rewarded: rewarded, network: network, placementId: placementId, eventData: eventData);

		FirebaseAnalytics.LogEvent(placementId, SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent(placementId, SetDictionaryValues(eventData));
	}
	/// <summary>
	/// Logs to Firebase and AppsFlyer with an empty event name and does not update the saved last
	/// event.
	/// </summary>
	public void LogCustomEvent(IDictionary<string, object> eventData)
	{
		AnalyticsEvent.CustomEvent(eventData: eventData);
		FirebaseAnalytics.LogEvent(String.Empty, SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent(String.Empty, SetDictionaryValues(eventData));
	}
	public void LogCustomEvent(string eventName, IDictionary<string, object> eventData)
	{
		// Builds a log line; for {"location":"PTC"} it reads "[ | K: location, V: PTC | ]".
		string message = "[ | ";
        foreach (KeyValuePair<string, object> entry in eventData)
        {
			message+= "K: " + entry.Key + ", V: " + entry.Value;
			message += " | ";			
		}
		message += "]";

		Debug.Log("DEBUG: <color=white>Analytics Log. Event: " + eventName + ", Data: " + message+  "</color>");

		AnalyticsEvent.Custom(eventName: eventName, eventData: eventData);
		FirebaseAnalytics.LogEvent(eventName, SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent(eventName, SetDictionaryValues(eventData));
		// Keeps a reference to the caller's dictionary rather than a copy, so later changes to it
		// show up in LogLastEventBeforeQuit.
		SaveLastEventLogged(eventName, eventData);
	}
	public void LogGameOverEvent(string name, IDictionary<string, object> eventData)
	{
		AnalyticsEvent.GameOver(name: name, eventData: eventData);
		FirebaseAnalytics.LogEvent(name, SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent(name, SetDictionaryValues(eventData));
	}
	public void LogGameStartEvent(IDictionary<string, object> eventData)
	{
		AnalyticsEvent.GameStart(eventData: eventData);
		FirebaseAnalytics.LogEvent("GameStart", SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("GameStart", SetDictionaryValues(eventData));
	}
	public void LogIAPTransaction(string transactionContext, float price, string itemId, string itemType, string level, string transactionId, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.IAPTransaction(transactionContext: transactionContext, price: price, itemId: itemId, itemType: itemType, level: level, transactionId: transactionId, eventData: eventData);
		// Firebase gets itemId as the parameter name and price as its value, not the event data;
		// AppsFlyer gets the event data.
		FirebaseAnalytics.LogEvent("IAPTransaction", itemId, price);
		appFlyerInstance.TrackRichEvent("IAPTransaction", SetDictionaryValues(eventData));
	}
	public void LogItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType, string level, string transactionId, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.ItemAcquired(currencyType: currencyType, transactionContext: transactionContext, amount:amount, itemId: itemId, itemType: itemType, level: level, transactionId: transactionId, eventData: eventData);
		// Uses the same pattern as the IAP method, with amount as the value.
		FirebaseAnalytics.LogEvent("IAPAcquired", itemId, amount);
		appFlyerInstance.TrackRichEvent("IAPAcquired", SetDictionaryValues(eventData));

	}
	public void LogItemSpent(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType, string level, string transactionId, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.ItemSpent(currencyType: currencyType, transactionContext: transactionContext, amount:amount, itemId: itemId, itemType: itemType, level: level, transactionId: transactionId, eventData: eventData);
		FirebaseAnalytics.LogEvent("ItemSpent", itemId, amount);
		appFlyerInstance.TrackRichEvent("ItemSpent", SetDictionaryValues(eventData));
	}
	public void LogPushNotificationClick(string message_id, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.PushNotificationClick(message_id, eventData: eventData);
		// Firebase uses message_id as the event name, while AppsFlyer uses a fixed name.
		FirebaseAnalytics.LogEvent(message_id, SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("PushNotificationClicked", SetDictionaryValues(eventData));
	}
	public void LogPushNotificationEnable(IDictionary<string, object> eventData)
	{
		AnalyticsEvent.PushNotificationEnable(eventData: eventData);
		FirebaseAnalytics.LogEvent("PushNotificationEnabled", SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("PushNotificationEnabled", SetDictionaryValues(eventData));
	}
	public void LogSocialShare(string shareType, string socialNetwork, string senderId, string recipientId, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.SocialShare(shareType: shareType, socialNetwork: socialNetwork, senderId: senderId, recipientId: recipientId, eventData: eventData);
		FirebaseAnalytics.LogEvent("SocialShare", SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("SocialShare", SetDictionaryValues(eventData));
	}
	public void LogStoreItemClick(StoreType storeType, string itemId, string itemName, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.StoreItemClick(storeType: storeType, itemId: itemId, itemName: itemName, eventData: eventData);
		// Both services receive the literal name "ItemName", not the itemName argument.
		FirebaseAnalytics.LogEvent("ItemName", SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("ItemName", SetDictionaryValues(eventData));
	}
	public void LogStoreOpened(StoreType storeType, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.StoreOpened(storeType: storeType, eventData: eventData);
		FirebaseAnalytics.LogEvent("StoreOpened", SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("StoreOpened", SetDictionaryValues(eventData));
	}
	public void LogTutorialComplete(string tutorialId, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.TutorialComplete(tutorialId: tutorialId, eventData: eventData);
		FirebaseAnalytics.LogEvent("TutorialComplete", SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("TutorialComplete", SetDictionaryValues(eventData));
	}
	public void LogTutorialStart(string tutorialId, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.TutorialStart(tutorialId: tutorialId, eventData: eventData);
		FirebaseAnalytics.LogEvent("TutorialStart", SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("TutorialStart", SetDictionaryValues(eventData));
	}
	public void LogTutorialStep(int stepIndex, string tutorialId, IDictionary<string,object> eventData)
	{
		AnalyticsEvent.TutorialStep(stepIndex: stepIndex, tutorialId: tutorialId, eventData: eventData);
		FirebaseAnalytics.LogEvent("TutorialStep", SetParamsValues(eventData));
		appFlyerInstance.TrackRichEvent("TutorialStep", SetDictionaryValues(eventData));
	}

	/// <summary>
	/// Overwrites any earlier saved event, so only the latest one is kept.
	/// </summary>
	void SaveLastEventLogged(string eventName, IDictionary<string, object> eventData)
	{
		lastEventLogged = eventName;
		lastEventData = eventData;
	}

	/// <summary>
	/// Sends the saved event again as last_event_before_quit, with its name under last_event_name
	/// plus its saved data. Example: ad_viewed with {location:PTC} is sent as
	/// {last_event_name:ad_viewed, location:PTC}. Because this goes through LogCustomEvent, the
	/// saved event then becomes last_event_before_quit itself. Nothing is sent if no event was
	/// saved.
	/// </summary>
	public void LogLastEventBeforeQuit()
	{
		Debug.Log("DEBUG: <color=white>Last Event: </color>" + lastEventLogged);
		if (lastEventLogged != null)
		{
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("last_event_name", lastEventLogged);
			if (lastEventData != null)
			{
				foreach (KeyValuePair<string, object> entry in lastEventData)
				{
					// A key already set here, such as last_event_name in the saved data of an
					// earlier quit event, keeps its new value.
					eventData.TryAdd(entry.Key, entry.Value);
				}
			}
			LogCustomEvent(CustomAnalyticsEvent.last_event_before_quit.ToString(), eventData);
			
		}
	}
}
