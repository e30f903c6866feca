// Stands in for Firebase Cloud Messaging. No server sends anything: a run plays the device's part
// with ReceiveToken / ReceiveMessage, which raise the events to the handlers registered now.
using System;

namespace Firebase.Messaging
{
	public class FirebaseMessage
	{
		public string From { get; }

		public FirebaseMessage(string from)
		{
			From = from;
		}
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; }

		public MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; }

		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

		// Device side: returns whether a handler was registered to get it.
		public static bool ReceiveToken(string token)
		{
			var handler = TokenReceived;
			handler?.Invoke(null, new TokenReceivedEventArgs(token));
			return handler != null;
		}

		public static bool ReceiveMessage(string from)
		{
			var handler = MessageReceived;
			handler?.Invoke(null, new MessageReceivedEventArgs(new FirebaseMessage(from)));
			return handler != null;
		}
	}
}
