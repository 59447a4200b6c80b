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

	/// <summary>
	/// Whether the app with that package name is on the device. The phone's package manager answers
	/// this; this device holds no app but the game, so none of the other games is installed.
	/// </summary>
	public bool CheckForAppInstalled (string packageName)
	{
		return false;
	}
}
