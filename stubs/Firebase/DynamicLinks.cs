// Stands in for Firebase Dynamic Links. No link service: a run plays the device's part with
// ReceiveLink(url). A link that arrives before any handler is registered (the app opened by a
// link) is kept and handed to the first handler that registers.
using System;

namespace Firebase.DynamicLinks
{
	public class DynamicLinkOptions
	{
	}

	public class ReceivedDynamicLink
	{
		public Uri Url { get; }

		public ReceivedDynamicLink(Uri url)
		{
			Url = url;
		}
	}

	public class ReceivedDynamicLinkEventArgs : EventArgs
	{
		public ReceivedDynamicLink ReceivedDynamicLink { get; }

		public ReceivedDynamicLinkEventArgs(ReceivedDynamicLink link)
		{
			ReceivedDynamicLink = link;
		}
	}

	public static class DynamicLinks
	{
		static readonly object gate = new object();
		static EventHandler<ReceivedDynamicLinkEventArgs> handlers;
		static ReceivedDynamicLinkEventArgs pending;

		public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived
		{
			add
			{
				ReceivedDynamicLinkEventArgs held;
				lock (gate)
				{
					handlers += value;
					held = pending;
					pending = null;
				}
				if (held != null)
					value(null, held);
			}
			remove
			{
				lock (gate)
					handlers -= value;
			}
		}

		// Device side: returns true if a handler got the link now, false if it is held.
		public static bool ReceiveLink(string url)
		{
			var args = new ReceivedDynamicLinkEventArgs(new ReceivedDynamicLink(new Uri(url)));
			EventHandler<ReceivedDynamicLinkEventArgs> current;
			lock (gate)
			{
				current = handlers;
				if (current == null)
					pending = args;
			}
			current?.Invoke(null, args);
			return current != null;
		}
	}
}
