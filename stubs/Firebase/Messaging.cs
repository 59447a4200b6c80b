// Stand-in for Firebase Cloud Messaging (Firebase.Messaging.FirebaseMessaging): no push server is reached,
// so no token or message ever arrives; a topic subscription succeeds locally and is logged.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Messaging
{
	public class MessageReceivedEventArgs : EventArgs { }

	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; }
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

		public static Task Subscribe(string topic)
		{
			Debug.Log("Firebase messaging: subscribed to topic " + topic);
			return Task.CompletedTask;
		}
	}
}
