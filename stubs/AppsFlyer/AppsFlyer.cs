// Stands in for the AppsFlyer SDK. Instead of reporting to AppsFlyer it records each rich event
// (name and values) in `events`, where a run can read them, and logs it. No conversion data comes
// back (no attribution service), so the game's conversion callbacks are never called.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
	public static readonly List<(string name, Dictionary<string, string> values)> events = new List<(string, Dictionary<string, string>)>();

	public static void setAppID(string appID)
	{
		Console.WriteLine("[AppsFlyer] app id " + appID);
	}

	public static void init(string devKey)
	{
		Console.WriteLine("[AppsFlyer] init");
	}

	public static void trackAppLaunch()
	{
		Console.WriteLine("[AppsFlyer] app launch");
	}

	public static void loadConversionData(string callbackObject)
	{
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		events.Add((eventName, new Dictionary<string, string>(eventValues)));
		var text = new List<string>();
		foreach (var entry in eventValues)
			text.Add(entry.Key + "=" + entry.Value);
		Console.WriteLine("[AppsFlyer] " + eventName + " {" + string.Join(", ", text) + "}");
	}
}
