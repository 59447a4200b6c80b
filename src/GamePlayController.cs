using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GamePlay screen's controller, on its root (GamePlayRoot, with GamePlay and GameProcess): the
/// level's start, the back key's quit confirmation, the rescue offer, and the result screen that takes
/// the board's place when the level ends (LevelComplete / LevelFailed on the map's levels, the
/// LevelTournament ones on an event level). The tutorials put their overlays under GamePlayRoot.
/// </summary>
public class GamePlayController : MonoBehaviour
{
	public static GamePlayController instance;
	public GameObject GamePlayRoot;

	void Awake ()
	{
		instance = this;
		GamePlayRoot = gameObject;
	}

	void OnEnable ()
	{
		GameController.OnDeviceBackPressed += OnDeviceBackPressed;
		GameController.instance.isGamePaused = false;
		if (IsMainLevel ())
			FirebaseController.analytics.LogLevelStart (Constants.LevelNo.TryParseInt ());
	}

	void OnDisable ()
	{
		GameController.OnDeviceBackPressed -= OnDeviceBackPressed;
	}

	/// <summary>A level tournament's level (else a map level).</summary>
	public static bool IsEventLevel ()
	{
		return GameDataManager.instance.GetCurrentRunningSpecialTheme () != string.Empty;
	}

	/// <summary>A level of the main map (not an event's, nor the special mode's, which keep their own records).</summary>
	public static bool IsMainLevel ()
	{
		return !IsEventLevel () && !s_episodeScreen.IsSpecialMode;
	}

	/// <summary>Back during play asks to quit; with a popup open it closes the popup instead.</summary>
	void OnDeviceBackPressed ()
	{
		GamePlay gamePlay = GamePlayRoot.GetComponent<GamePlay> ();
		if (GameController.instance.PeekWindow () != null)
			GameController.instance.OnBackButtonPressed (true);
		else if (!gamePlay.gameOver && !gamePlay.helpIsOn) {
			GameController.instance.DisableTouch ();
			GameController.instance.SpawnPrefabFromResources ("LevelTournament_QuitConfirmLevel", false, true);
		}
	}

	/// <summary>The rescue offer: more moves for coins or a video; declined, it calls OnLevelFailed.</summary>
	public void OnLevelRescue ()
	{
		GameObject rescue = GameController.instance.SpawnPrefabFromResources ("LevelTournament_Rescue", false, true);
		rescue.GetComponent<LevelTournament_Rescue> ().setRescueData (new LevelRescueData (GameController.instance.objList, ReadObjectives ()));
	}

	/// <summary>
	/// The board's objectives as they stand, from GamePlayUI/ObjectiveContainer (sprite, count left, met),
	/// into GameController.objList; returns every objective's count joined with "_".
	/// </summary>
	public string ReadObjectives ()
	{
		GameController.instance.objList.Clear ();
		List<string> counts = new List<string> ();
		foreach (Transform objective in GamePlayRoot.transform.Find ("GamePlayUI/ObjectiveContainer")) {
			if (!objective.gameObject.activeSelf)
				continue;
			string count = objective.Find ("txt-Count").GetComponent<EasyFontTextMesh> ().text;
			GameController.instance.objList.Add (new objectiveStatus (objective.Find ("img-objective").GetComponent<tk2dSprite> ().CurrentSprite.name, count, objective.Find ("img-status").gameObject.activeSelf));
			counts.Add (count);
		}
		return string.Join ("_", counts);
	}

	/// <summary>
	/// The level is won (GamePlay has recorded it): its complete screen in place of the board. An event
	/// level is marked completed as well as started (a 5-level event drops a level started and not won).
	/// </summary>
	public void OnLevelComplete (LevelCompleteData data)
	{
		GameController.isCalledFromLevelCompleted = true;
		if (IsEventLevel ()) {
			Singleton<LevelTournamentManager>.Instance.SetLevelStatus (Constants.CurrentEventLevelNo.TryParseInt (0), true);
			ShowResultScreen ("LevelTournament10_LevelComplete").GetComponent<LevelTournament10_LevelComplete> ().SetDataToXml (data);
			return;
		}
		PlayerPrefs.SetInt ("localRetry", 0);
		if (IsMainLevel ())
			FirebaseController.analytics.LogLevelEnd (data.levelNo);
		Transform screen = ShowResultScreen ("LevelComplete").transform;
		Bind (screen, "btn-next", () => OpenPreLevelPopup (data.levelNo + 1, "levelComplete"));
		Bind (screen, "btn-map", () => GameController.instance.OnCloseButtonPressed (true));
	}

	/// <summary>
	/// The level is lost: out of moves or time, a rescue declined, or quit. A main level counts the try;
	/// quit, it goes back to the map, else its failed screen takes the board's place (an event level's
	/// failed screen counts the try itself).
	/// </summary>
	public void OnLevelFailed (LevelFailedData data)
	{
		GamePlay gamePlay = GamePlayRoot.GetComponent<GamePlay> ();
		bool quit = !gamePlay.gameOver;
		gamePlay.gameOver = true;
		GameController.isCalledFromLevelCompleted = false;
		PlayerPrefs.SetInt ("localRetry", PlayerPrefs.GetInt ("localRetry", 0) + 1);
		if (IsEventLevel ()) {
			ShowResultScreen ("LevelTournament_LevelFailed").GetComponent<LevelTournament_LevelFailed> ().SetDataToXml (data);
			return;
		}
		if (IsMainLevel ()) {
			System.Xml.Linq.XElement node = GameDataManager.instance.getlevelNode (data.levelNo);
			node.SetAttributeValue ("retry", node.Attribute ("retry").Value.TryParseInt () + 1);
			GameDataManager.instance.CommitLevelManagerXML ();
		}
		if (quit) {
			GameController.instance.OnCloseButtonPressed (true);
			return;
		}
		Transform screen = ShowResultScreen ("LevelFailed").transform;
		Bind (screen, "btn-retry", () => OpenPreLevelPopup (data.levelNo, "levelFailed"));
		Bind (screen, "btn-map", () => GameController.instance.OnCloseButtonPressed (true));
	}

	/// <summary>The result screen, pushed in place of GamePlay (LoadingIndicator pops it when the level is played again).</summary>
	GameObject ShowResultScreen (string screenName)
	{
		GameController.instance.PopScreeen ();
		GameObject screen = GameController.instance.SpawnUIScreen (screenName);
		GameController.instance.DespawnUIScreen (GamePlayRoot.transform);
		return screen;
	}

	static void Bind (Transform screen, string buttonName, UnityEngine.Events.UnityAction call)
	{
		Button button = screen.Find (buttonName).GetComponent<Button> ();
		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (call);
	}

	/// <summary>The pre-level popup of that level over the result screen (the no-life popup when no life is left, as on the map).</summary>
	static void OpenPreLevelPopup (int level, string lastScreen)
	{
		GameController.instance.DisableTouchForDelay (0.6f);
		if (!GameController.instance.CheckForInfiniteEnergy () && s_Energy.Energy < s_Energy.EnergyDecuctionSlot) {
			GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/p_NoLifeLeft", false, true);
			return;
		}
		Constants.levelName = Constants.LevelNo = level.ToString ();
		GameObject loading = GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/LoadingTips/Loading_indicator_boost", false, true);
		loading.GetComponent<LoadingIndicator> ().LastScreen = lastScreen;
		loading.GetComponent<LoadingIndicator> ().LoadingDelay = 0.1f;
	}
}
