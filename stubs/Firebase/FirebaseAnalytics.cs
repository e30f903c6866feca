// Stands in for Firebase Analytics. Instead of sending events it records each one (name and
// parameters) in `events`, where a run can read them, and logs it; nothing is recorded while
// collection is disabled.
using System;
using System.Collections.Generic;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string name;
		internal readonly object value;

		public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
		public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }
		public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
	}

	public static class FirebaseAnalytics
	{
		public static readonly List<(string name, Dictionary<string, object> parameters)> events = new List<(string, Dictionary<string, object>)>();
		static bool collectionEnabled = true;

		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			collectionEnabled = enabled;
		}

		public static void LogEvent(string name, string parameterName, double parameterValue)
		{
			LogEvent(name, new Parameter(parameterName, parameterValue));
		}

		public static void LogEvent(string name, string parameterName, int parameterValue)
		{
			LogEvent(name, new Parameter(parameterName, parameterValue));
		}

		// A null slot in the array (a value type the caller did not convert) is left out.
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			if (!collectionEnabled)
				return;
			var values = new Dictionary<string, object>();
			var text = new List<string>();
			foreach (var parameter in parameters)
			{
				if (parameter == null)
					continue;
				values[parameter.name] = parameter.value;
				text.Add(parameter.name + "=" + parameter.value);
			}
			events.Add((name, values));
			Console.WriteLine("[FirebaseAnalytics] " + name + " {" + string.Join(", ", text) + "}");
		}
	}
}
