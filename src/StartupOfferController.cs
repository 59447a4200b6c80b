using UnityEngine;

/// <summary>
/// The starter-pack offer shown on the map at launch: once a session, not after a level has been
/// played, and no longer once the player owns an in-app purchase (PlayerPrefs "AnyInAppDone").
/// </summary>
public class StartupOfferController : MonoBehaviour
{
	public static StartupOfferController instance;

	public bool isStartupOfferAvailable;
	/// <summary>Not yet shown on the map this session.</summary>
	public bool doShowOnEpisodeScreen = true;
	/// <summary>Cleared once a level ends: the offer shows only on the way in.</summary>
	public bool doShowPopup = true;

	void Awake ()
	{
		instance = this;
		isStartupOfferAvailable = PlayerPrefs.GetInt ("AnyInAppDone", 0) == 0;
	}

	public void ShowStartupOffer (bool pushWindow)
	{
		doShowOnEpisodeScreen = false;
		GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/p_StartupOffer", false, pushWindow);
	}
}
