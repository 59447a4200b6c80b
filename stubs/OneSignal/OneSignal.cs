// Stand-in for the OneSignal push SDK (global class OneSignal): it is local, so there is no push token and
// no notification ever arrives; the device gets a player id made up once and kept in
// <GAME_DATA_DIR>/onesignal-player-id.txt. Each call is logged.
using System;
using System.IO;
using UnityEngine;

public class OSNotification { }

public class OSNotificationOpenedResult { }

public class OneSignal
{
	public enum LOG_LEVEL { NONE, VERBOSE }

	public enum OSInFocusDisplayOption { Notification }

	public class UnityBuilder
	{
		public UnityBuilder HandleNotificationReceived(Action<OSNotification> handler) { return this; }

		public UnityBuilder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) { return this; }

		public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption option)
		{
			Debug.Log("OneSignal: in-focus display " + option);
			return this;
		}

		public void EndInit() { Debug.Log("OneSignal: initialized"); }
	}

	public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel) { Debug.Log("OneSignal: log level " + logLevel + ", visual " + visualLevel); }

	public static UnityBuilder StartInit(string appId)
	{
		Debug.Log("OneSignal: init " + appId);
		return new UnityBuilder();
	}

	/// <summary>Calls back on the next frame with this device's player id and no push token.</summary>
	public static void IdsAvailable(Action<string, string> callback)
	{
		var file = Path.Combine(Application.persistentDataPath, "onesignal-player-id.txt");
		if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString());
		var id = File.ReadAllText(file).Trim();
		Debug.Log("OneSignal: player id " + id + ", no push token");
		Loop.Post(() => callback(id, null));
	}

	public static void SendTag(string key, string value) { Debug.Log("OneSignal: tag " + key + "=" + value); }

	public static void ClearOneSignalNotifications() { Debug.Log("OneSignal: notifications cleared"); }
}
