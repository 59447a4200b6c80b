using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The game's root object: the screen stack (full screens under UICanvas), the window stack (popups
/// over them), touch gating, sound and music switches, messages, and the progress counters every
/// screen reads.
/// </summary>
public class GameController : MonoBehaviour
{
	public static GameController instance;

	// Progress counters, loaded by GameDataManager and kept up to date by the screens.
	public static int LastUnlockedLevel = 1;
	public static int SpecialModeLastUnlockedLevel = 1;
	public static int Event_LastUnlokedLevel = 1;
	public static int Coins;

	// Sale popups: how often a sale may show and how often it may be bought.
	public static int saleOfferPurchaseLimit = 3;
	public static int TotalDisplaySaleCount = 3;
	public static int displaySaleCount;
	public static bool isCalledFromLevelCompleted;

	/// <summary>The device back key, for the screen or popup that handles it.</summary>
	public static event Action OnDeviceBackPressed;

	public GameObject UICanvas;
	public Camera UICamera;
	public AudioSource BackgroundMusic;
	public AudioClip ButtonClickSound;

	/// <summary>Delay between a button's touch effect and its action.</summary>
	public float Invokedelay = 0.2f;
	public bool isSoundEnabled = true;
	public bool isMusicEnabled = true;
	public bool isGamePaused;
	public bool isGamePlay;
	public List<objectiveStatus> objList = new List<objectiveStatus> ();

	List<string> screens = new List<string> ();
	Dictionary<string, GameObject> spawnedScreens = new Dictionary<string, GameObject> ();
	List<GameObject> windows = new List<GameObject> ();
	bool touchAvailable = true;

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
		isSoundEnabled = PlayerPrefs.GetInt ("SoundStatus", 1) == 1;
		isMusicEnabled = PlayerPrefs.GetInt ("MusicStatus", 1) == 1;
	}

	void Start ()
	{
		ChangeBGSound (true);
		SpawnUIScreen ("EpisodeScreen");
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (OnDeviceBackPressed != null)
				OnDeviceBackPressed ();
			else if (PeekWindow () != null)
				OnBackButtonPressed (true);
		}
	}

	public static void SetEventLastUnlokedLevel (int level)
	{
		Event_LastUnlokedLevel = level;
	}

	// ---- screens ----

	/// <summary>
	/// Shows the screen: the kept one when it was despawned before, else a new one from its view under
	/// UICanvas, named as the view. Pushes it unless told not to.
	/// </summary>
	public GameObject SpawnUIScreen (string screenName, bool doPush = true)
	{
		GameObject screen;
		if (!spawnedScreens.TryGetValue (screenName, out screen) || screen == null) {
			screen = (GameObject)Instantiate (Resources.Load (screenName), UICanvas.transform);
			screen.name = screenName;
			spawnedScreens [screenName] = screen;
		}
		screen.SetActive (true);
		if (doPush)
			PushScreen (screenName);
		return screen;
	}

	public void PushScreen (string screenName)
	{
		screens.Add (screenName);
	}

	public void PopScreeen ()
	{
		if (screens.Count > 0)
			screens.RemoveAt (screens.Count - 1);
	}

	public string PeekScreen ()
	{
		return screens.Count > 0 ? screens [screens.Count - 1] : null;
	}

	/// <summary>Hides the screen and keeps it for its next spawn.</summary>
	public void DespawnUIScreen (Transform screen)
	{
		screen.gameObject.SetActive (false);
	}

	// ---- windows ----

	/// <summary>
	/// Creates a popup from its view, named as the view. With underCanvas it is placed under UICanvas;
	/// with pushWindow it goes on the window stack at once.
	/// </summary>
	public GameObject SpawnPrefabFromResources (string path, bool underCanvas = false, bool pushWindow = false)
	{
		GameObject popup = LoadPrefabFromResource (path);
		if (underCanvas)
			popup.transform.SetParent (UICanvas.transform, false);
		if (pushWindow)
			PushWindow (popup);
		return popup;
	}

	public GameObject LoadPrefabFromResource (string path)
	{
		GameObject obj = (GameObject)Instantiate (Resources.Load (path));
		obj.name = obj.name.Replace ("(Clone)", string.Empty);
		return obj;
	}

	public void PushWindow (GameObject window)
	{
		windows.Add (window);
	}

	/// <summary>Takes the top popup off the stack and destroys it.</summary>
	public void PopWindow ()
	{
		GameObject window = PeekWindow ();
		if (window != null) {
			windows.Remove (window);
			Destroy (window);
		}
	}

	public GameObject PeekWindow ()
	{
		windows.RemoveAll (w => w == null);
		return windows.Count > 0 ? windows [windows.Count - 1] : null;
	}

	/// <summary>Closes the top popup, or when none is open, the top screen for the one below it.</summary>
	public void OnCloseButtonPressed (bool playSound = false)
	{
		if (playSound)
			transform.audio_playOneShot (ButtonClickSound);
		if (PeekWindow () != null) {
			PopWindow ();
		} else if (screens.Count > 1) {
			GameObject top = GameObject.Find (PeekScreen ());
			PopScreeen ();
			if (GameObject.Find (PeekScreen ()) == null)
				SpawnUIScreen (PeekScreen (), false);
			if (top != null)
				DespawnUIScreen (top.transform);
		}
	}

	public void OnBackButtonPressed (bool playSound = false)
	{
		OnCloseButtonPressed (playSound);
	}

	/// <summary>The common message popup with a title and a message from the strings.</summary>
	public void ShowMessage (string titleId = "txt_note", string messageId = "common_msg_1", bool overPopup = false)
	{
		GameObject message = SpawnPrefabFromResources ("Prefabs/Popups/p_CommonPopup", false, true);
		message.transform.Find ("txt-title").GetComponent<LocaleText_UGUI> ().SetLocaleTextID (titleId);
		message.transform.Find ("txt-message").GetComponent<LocaleText_UGUI> ().SetLocaleTextID (messageId);
		if (overPopup)
			message.GetComponent<Canvas> ().sortingOrder = 100;
	}

	public void ShowMessage (bool overPopup)
	{
		ShowMessage ("txt_note", "common_msg_1", overPopup);
	}

	/// <summary>The loading overlay for that long.</summary>
	public void ShowLoadingScreen (float duration)
	{
		SpawnPrefabFromResources ("Prefabs/Popups/LoadingBar").GetComponent<LoadingBar> ().duration = duration;
	}

	public void UnloadUnusedData ()
	{
		Resources.UnloadUnusedAssets ();
	}

	public void UnloadData (float delay = 0f)
	{
		Invoke ("UnloadUnusedData", delay);
	}

	// ---- touch ----

	public bool isTouchAvailable ()
	{
		return touchAvailable;
	}

	public void DisableTouch ()
	{
		touchAvailable = false;
	}

	public void EnableTouch ()
	{
		touchAvailable = true;
	}

	public void DisableTouchForDelay (float delay = 0.5f)
	{
		DisableTouch ();
		CancelInvoke ("EnableTouch");
		Invoke ("EnableTouch", delay);
	}

	/// <summary>A quick press bounce on the button, with the click sound when asked.</summary>
	public void AddButtonTouchEffect (Transform button, bool playSound = false)
	{
		if (playSound)
			button.audio_playOneShot (ButtonClickSound);
		if (!DOTween.IsTweening (button))
			button.DOPunchScale (new Vector3 (-0.1f, -0.1f, 0f), 0.2f, 1, 0f);
	}

	public void AddButtonTouchEffect (GameObject button, bool playSound = false)
	{
		AddButtonTouchEffect (button.transform, playSound);
	}

	// ---- sound ----

	public void SwitchSoundStatus ()
	{
		isSoundEnabled = !isSoundEnabled;
		PlayerPrefs.SetInt ("SoundStatus", isSoundEnabled ? 1 : 0);
	}

	public void SwitchMusicStatus ()
	{
		isMusicEnabled = !isMusicEnabled;
		PlayerPrefs.SetInt ("MusicStatus", isMusicEnabled ? 1 : 0);
		ChangeBGSound (isMusicEnabled);
	}

	/// <summary>Plays the background music while music is on, else stops it.</summary>
	public void ChangeBGSound (bool play)
	{
		if (play && isMusicEnabled)
			BackgroundMusic.Play ();
		else
			BackgroundMusic.Stop ();
	}

	// ---- network, analytics ----

	public bool isInternetAvailable ()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void LogFlurryEvent (string eventName, string parameter, string value)
	{
		Debug.Log ("Flurry event: " + eventName + " " + parameter + "=" + value);
	}

	public void GoogleAnalyticsLogScreens (string screenName)
	{
		Debug.Log ("Analytics screen: " + screenName);
	}

	// ---- energy and coins ----

	/// <summary>Whether infinite lives are running (until the end time kept in the game data).</summary>
	public bool CheckForInfiniteEnergy ()
	{
		long end;
		long.TryParse (GameDataManager.instance.getGameDataField ("InfiniteEnergy"), out end);
		return end > s_Energy.instance.GetCurrentTimeStamp ();
	}

	/// <summary>Takes the cost of one play; refused when fewer lives are left. Leaving full lives starts the refill.</summary>
	public void DeductEnergy ()
	{
		if (s_Energy.Energy < s_Energy.EnergyDecuctionSlot)
			return;
		if (s_Energy.Energy >= s_Energy.Full_Energy)
			GameDataManager.instance.setGameDataField ("EnergyTime", s_Energy.instance.GetCurrentTimeStamp ().ToString ());
		s_Energy.Energy -= s_Energy.EnergyDecuctionSlot;
		UpdateEnergy ();
	}

	/// <summary>Gives lives back, up to full.</summary>
	public void EnergyPlus (int energy)
	{
		s_Energy.Energy = Math.Min (s_Energy.Energy + energy, s_Energy.Full_Energy);
		UpdateEnergy ();
	}

	/// <summary>Saves the lives and shows them on every lives display on screen.</summary>
	public void UpdateEnergy ()
	{
		GameDataManager.instance.setGameDataField ("Energy", s_Energy.Energy.ToString ());
		foreach (s_EnergyButton display in UICanvas.GetComponentsInChildren<s_EnergyButton> ())
			display.CheckForInfinteEnergy ();
	}

	/// <summary>Adds coins to Coins, saves them and shows them on every coin label (txt-coins) on screen.</summary>
	public void UpdateGameCurrencyFromConstans (int coins)
	{
		Coins += coins;
		GameDataManager.instance.setGameDataField ("Coins", Coins.ToString ());
		foreach (UnityEngine.UI.Text label in UICanvas.GetComponentsInChildren<UnityEngine.UI.Text> ())
			if (label.name == "txt-coins")
				label.text = Coins.ToString ();
	}

	// ---- map ----

	/// <summary>
	/// The mega bonus popup when the player comes back on a later day, once a day until it is claimed
	/// (isDoneRetention3); 1 when it opened.
	/// </summary>
	public int CheckForMegaBonus ()
	{
		string today = DateTime.Now.ToString ("yyyyMMdd");
		if (!PlayerPrefs.HasKey ("MegaBonusDay"))
			PlayerPrefs.SetString ("MegaBonusDay", today);
		if (PlayerPrefs.GetInt ("isDoneRetention3", 0) != 0 || PlayerPrefs.GetString ("MegaBonusDay") == today)
			return 0;
		PlayerPrefs.SetString ("MegaBonusDay", today);
		PushWindow (SpawnPrefabFromResources ("Prefabs/Popups/p_RetentionReward"));
		return 1;
	}

	/// <summary>The store page listing the maker's other games.</summary>
	public void OpenMoreApplicationsPage ()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example");
	}
}
