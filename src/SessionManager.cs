using UnityEngine;

/// <summary>Counts the game's launches (sessions) on this device.</summary>
public class SessionManager : Singleton<SessionManager>
{
	public int SessionCount;

	void Awake ()
	{
		SessionCount = PlayerPrefs.GetInt ("SessionCount", 0) + 1;
		PlayerPrefs.SetInt ("SessionCount", SessionCount);
	}
}
