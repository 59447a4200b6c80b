using UnityEngine;

/// <summary>
/// Cross-promotion of the maker's other games: whether one is installed, and whether this session
/// may still show the full-screen promotion (SessionReset, set again after a sale popup).
/// </summary>
public class spotAdmanager : MonoBehaviour
{
	public static spotAdmanager instance;

	public bool SessionReset = true;

	void Awake ()
	{
		instance = this;
	}

	/// <summary>Whether the app with that package name is on the device: the package manager gives it a launch intent.</summary>
	public bool CheckForAppInstalled (string packageName)
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity"))
		using (AndroidJavaObject packageManager = activity.Call<AndroidJavaObject> ("getPackageManager"))
			return packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", packageName) != null;
	}
}
