using System;
using System.Collections.Generic;

/// <summary>
/// Named events between screens: TriggerEvent hands its data to every listener of that name. A
/// listener whose behaviour has been destroyed (its scene unloaded) is dropped.
/// </summary>
public static class EventManager
{
	static Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

	public static void StartListening(string eventName, Action<object> listener)
	{
		if (!listeners.ContainsKey(eventName))
		{
			listeners[eventName] = new List<Action<object>>();
		}
		listeners[eventName].Add(listener);
	}

	public static void TriggerEvent(string eventName, object data)
	{
		List<Action<object>> eventListeners;
		if (!listeners.TryGetValue(eventName, out eventListeners))
		{
			return;
		}
		eventListeners.RemoveAll(listener => listener.Target is UnityEngine.Object owner && owner == null);
		foreach (Action<object> listener in eventListeners.ToArray())
		{
			listener(data);
		}
	}
}
