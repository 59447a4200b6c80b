// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics): nothing is sent anywhere;
// each event, user property, user id and screen is printed to the log in one line, e.g.
// "Firebase event: level_start level=4 level_name=Level_4".
using System;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		internal readonly string text;

		public Parameter(string name, long value) { text = name + "=" + value; }

		public Parameter(string name, string value) { text = name + "=" + value; }
	}

	public static class FirebaseAnalytics
	{
		public const string EventEarnVirtualCurrency = "earn_virtual_currency";
		public const string EventLevelUp = "level_up";
		public const string EventSpendVirtualCurrency = "spend_virtual_currency";
		public const string EventTutorialBegin = "tutorial_begin";
		public const string EventTutorialComplete = "tutorial_complete";
		public const string ParameterItemName = "item_name";
		public const string ParameterLevel = "level";
		public const string ParameterLevelName = "level_name";
		public const string ParameterValue = "value";
		public const string ParameterVirtualCurrencyName = "virtual_currency_name";
		public const string UserPropertySignUpMethod = "sign_up_method";

		// Collection is on until the app turns it off; while off, nothing is recorded.
		static bool collect = true;

		static void Send(string line) { if (collect) Debug.Log("Firebase " + line); }

		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			collect = enabled;
			Debug.Log("Firebase analytics collection " + (enabled ? "enabled" : "disabled"));
		}

		public static void SetMinimumSessionDuration(TimeSpan duration) { Send("minimum session duration: " + duration.TotalSeconds + " s"); }

		public static void SetSessionTimeoutDuration(TimeSpan duration) { Send("session timeout: " + duration.TotalSeconds + " s"); }

		public static void SetUserId(string userId) { Send("user id: " + userId); }

		public static void SetUserProperty(string name, string value) { Send("user property: " + name + "=" + value); }

		/// <summary>
		/// screenClass is ignored here, whereas the SDK records it with the screen view.
		/// </summary>
		public static void SetCurrentScreen(string screenName, string screenClass) { Send("screen: " + screenName); }

		public static void LogEvent(string name) { Send("event: " + name); }

		public static void LogEvent(string name, string parameterName, string parameterValue) { Send("event: " + name + " " + parameterName + "=" + parameterValue); }

		public static void LogEvent(string name, params Parameter[] parameters) { Send("event: " + string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.text)))); }
	}
}
