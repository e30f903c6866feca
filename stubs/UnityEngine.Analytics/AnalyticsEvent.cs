// Stands in for Unity Analytics' AnalyticsEvent. Instead of sending events to Unity's servers it
// records each one (name and parameters) in `events`, where a run can read them, and logs it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class AnalyticsEvent
	{
		public static readonly List<(string name, Dictionary<string, object> parameters)> events = new List<(string, Dictionary<string, object>)>();

		/// <summary>
		/// Each method here returns nothing, unlike Unity's AnalyticsEvent, whose methods return an
		/// AnalyticsResult saying whether the event was accepted.
		/// </summary>
		static void Record(string name, IDictionary<string, object> eventData, params (string key, object value)[] fields)
		{
			var parameters = new Dictionary<string, object>();
			foreach (var field in fields)
				parameters[field.key] = field.value;
			if (eventData != null)
				foreach (var entry in eventData)
					parameters[entry.Key] = entry.Value;
			events.Add((name, parameters));
			var text = new List<string>();
			foreach (var entry in parameters)
				text.Add(entry.Key + "=" + entry.Value);
			Console.WriteLine("[UnityAnalytics] " + name + " {" + string.Join(", ", text) + "}");
		}

		public static void AdComplete(bool rewarded, string network, string placementId, IDictionary<string, object> eventData)
		{
			Record("AdComplete", eventData, ("rewarded", rewarded), ("network", network), ("placementId", placementId));
		}

		public static void AdSkip(bool rewarded, string network, string placementId, IDictionary<string, object> eventData)
		{
			Record("AdSkip", eventData, ("rewarded", rewarded), ("network", network), ("placementId", placementId));
		}

		public static void AdStart(bool rewarded, string network, string placementId, IDictionary<string, object> eventData)
		{
			Record("AdStart", eventData, ("rewarded", rewarded), ("network", network), ("placementId", placementId));
		}

		public static void CustomEvent(IDictionary<string, object> eventData)
		{
			Record("CustomEvent", eventData);
		}

		public static void Custom(string eventName, IDictionary<string, object> eventData)
		{
			Record(eventName, eventData);
		}

		public static void GameOver(string name, IDictionary<string, object> eventData)
		{
			Record("GameOver", eventData, ("name", name));
		}

		public static void GameStart(IDictionary<string, object> eventData)
		{
			Record("GameStart", eventData);
		}

		public static void IAPTransaction(string transactionContext, float price, string itemId, string itemType, string level, string transactionId, IDictionary<string, object> eventData)
		{
			Record("IAPTransaction", eventData, ("transactionContext", transactionContext), ("price", price), ("itemId", itemId), ("itemType", itemType), ("level", level), ("transactionId", transactionId));
		}

		public static void ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType, string level, string transactionId, IDictionary<string, object> eventData)
		{
			Record("ItemAcquired", eventData, ("currencyType", currencyType), ("transactionContext", transactionContext), ("amount", amount), ("itemId", itemId), ("itemType", itemType), ("level", level), ("transactionId", transactionId));
		}

		public static void ItemSpent(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType, string level, string transactionId, IDictionary<string, object> eventData)
		{
			Record("ItemSpent", eventData, ("currencyType", currencyType), ("transactionContext", transactionContext), ("amount", amount), ("itemId", itemId), ("itemType", itemType), ("level", level), ("transactionId", transactionId));
		}

		public static void PushNotificationClick(string message_id, IDictionary<string, object> eventData)
		{
			Record("PushNotificationClick", eventData, ("message_id", message_id));
		}

		public static void PushNotificationEnable(IDictionary<string, object> eventData)
		{
			Record("PushNotificationEnable", eventData);
		}

		public static void SocialShare(string shareType, string socialNetwork, string senderId, string recipientId, IDictionary<string, object> eventData)
		{
			Record("SocialShare", eventData, ("shareType", shareType), ("socialNetwork", socialNetwork), ("senderId", senderId), ("recipientId", recipientId));
		}

		public static void StoreItemClick(StoreType storeType, string itemId, string itemName, IDictionary<string, object> eventData)
		{
			Record("StoreItemClick", eventData, ("storeType", storeType), ("itemId", itemId), ("itemName", itemName));
		}

		public static void StoreOpened(StoreType storeType, IDictionary<string, object> eventData)
		{
			Record("StoreOpened", eventData, ("storeType", storeType));
		}

		public static void TutorialComplete(string tutorialId, IDictionary<string, object> eventData)
		{
			Record("TutorialComplete", eventData, ("tutorialId", tutorialId));
		}

		public static void TutorialStart(string tutorialId, IDictionary<string, object> eventData)
		{
			Record("TutorialStart", eventData, ("tutorialId", tutorialId));
		}

		public static void TutorialStep(int stepIndex, string tutorialId, IDictionary<string, object> eventData)
		{
			Record("TutorialStep", eventData, ("stepIndex", stepIndex), ("tutorialId", tutorialId));
		}
	}
}
