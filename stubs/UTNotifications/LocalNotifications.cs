// Stands in for the device's local notification service (what UTNotifications hands to). Nothing
// is shown: scheduled notifications are kept by id (a new one with the same id replaces the old)
// and CancelAll empties them; `scheduled` lets a run read them.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
	public static class LocalNotifications
	{
		static readonly Dictionary<int, (DateTime when, string title, string text)> notifications = new Dictionary<int, (DateTime, string, string)>();

		public static IReadOnlyDictionary<int, (DateTime when, string title, string text)> scheduled
		{
			get { return notifications; }
		}

		public static void Schedule(DateTime when, string title, string text, int id)
		{
			notifications[id] = (when, title, text);
			Console.WriteLine("[Notifications] " + id + " at " + when + ": " + title);
		}

		public static void CancelAll()
		{
			notifications.Clear();
		}
	}
}
