/*
 * Guards all Firebase Analytics calls with the shared Constants.isFirebaseEnable flag, which Init
 * sets and every other method checks before touching the SDK. Before analytics setup or setting a
 * user id, the handler checks Firebase dependencies. If they are not available, it asks the SDK to
 * fix them asynchronously and checks again in the continuation. Event logging calls
 * FirebaseAnalytics directly, and log messages reach the console only in debug builds.
 */
using UnityEngine;

using Firebase;
using Firebase.Analytics;

public class FirebaseHandler : Singleton<FirebaseHandler> {

	/// <summary>
	/// Starts as UnavailableOther so it never reads as Available before the first CheckDependencies
	/// call; EnableFirebase and Firebase_setUserId both overwrite it.
	/// </summary>
	Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;

	void OnEnable () {

	}

	void OnDisable () {

	}

	public void Init () {

		Constants.isFirebaseEnable = false;
		// Editor-creator mode, debug builds and any user type other than Live each keep the flag
		// off.
		if (GameEditor.withCreator || Debug.isDebugBuild || IpAddressManager.Instance.gameUserType != IpAddressManager.GameUser.Live) {
			Constants.isFirebaseEnable = false;
		}
		if (Constants.isFirebaseEnable) {
		}

	}

	void EnableFirebase () {

		if (Constants.isFirebaseEnable) {
			dependencyStatus = Firebase.FirebaseApp.CheckDependencies ();
			if (dependencyStatus != Firebase.DependencyStatus.Available) {
				// The continuation runs after the fix attempt, so the status is read again, and
				// only an Available result goes on to InitializeFirebase.
				Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
					dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
					if (dependencyStatus == Firebase.DependencyStatus.Available) {
						InitializeFirebase();

					} else {
						ShowLogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
					}
				});
			} else {
				InitializeFirebase();
			}
		}
	}

	void InitializeFirebase () {

		if (Constants.isFirebaseEnable) {
			FirebaseAnalytics.SetAnalyticsCollectionEnabled (true);
			FirebaseAnalytics.SetUserProperty (FirebaseAnalytics.UserPropertySignUpMethod, "Google");
		}
	}

	public void Firebase_setUserId (string user_id) {
		if (Constants.isFirebaseEnable) {

			// Keeps the second colon-separated field, so "guest:42" becomes "42"; an id with no
			// colon throws IndexOutOfRangeException here.
			user_id = user_id.Split (':') [1];
			ShowLog ("User Id : " + user_id);
			dependencyStatus = Firebase.FirebaseApp.CheckDependencies ();
			if (dependencyStatus != Firebase.DependencyStatus.Available) {
				Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task => {
					dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
					if (dependencyStatus == Firebase.DependencyStatus.Available) {
						FirebaseAnalytics.SetUserId (user_id);

					} else {
						ShowLogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
					}
				});
			} else {
				FirebaseAnalytics.SetUserId (user_id);
			}
		}
	}

	void ShowLog (string logMsg) {
		if (Debug.isDebugBuild) {
			Debug.Log ("Firebase ::: " + logMsg);
		}
	}

	void ShowLogError (string logMsg) {
		if (Debug.isDebugBuild) {
			Debug.LogError ("Firebase ::: Error : " + logMsg);
		}
	}

	#region FirebaseEvents
	public void LogFirebaseEvents (string eventName,string keyparam, string valueparam) {
		if (Constants.isFirebaseEnable) {
			FirebaseAnalytics.LogEvent (eventName, keyparam,valueparam);

		}
	}

	public void LogFirebaseEvents (string eventName) {
		if (Constants.isFirebaseEnable) {
			FirebaseAnalytics.LogEvent (eventName);

		}
	}
	#endregion FirebaseEvents


}
