/*
 * Runs the level-complete popup for a tournament event level. OnEnable blocks touch, fades a white
 * overlay in over 0.5 s, sets the title, and fades it out. Fireworks and the score count-up follow
 * 0.6 s later, and the music starts after 4 s. SetDataToXml must supply levelCompletedData before
 * that score step. It refunds energy, stores the best score and rating in the event-level XML,
 * mirrors the row into EventlevelDetails, prepares the next level's node, unlocks progress when
 * the last unlocked level was beaten, and saves. Next moves CurrentEventLevelNo on, capped at the
 * tournament's total, and closes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Xml.Linq;
using DG.Tweening;

public class LevelTournament10_LevelComplete : MonoBehaviour
{
	public Transform textContainer;
	public Transform design_box;
	public Transform PopUpBox;
	public Image WhiteBG;
	public LevelCompleteData levelCompletedData;
	private bool TransitToEpisodScreen = true;
	private int Current_levelNo;
	private bool TransitToMainScreen;
	private GamePlay ccms;

	/// <summary>
	/// Attempt to count local retry - saved local
	/// </summary>
	int localRetry;

	IEnumerator playBgSound ()
	{
		// The music setting is checked after the 4 s wait, so a toggle during the wait is
		// honoured.
		yield return new WaitForSeconds (4);
		if (GameController.instance.isMusicEnabled) {
			GetComponent<AudioSource> ().Play ();
		}
	}

	void OnEnable ()
	{
		EpisodeScreenManager.ShowSpotBanner = false;
		GameController.instance.DisableTouch ();
		ccms = GamePlayController.instance.GamePlayRoot.GetComponent<GamePlay> ();
		StartAnimation ();
		StartCoroutine ("playBgSound");
		GameController.instance.BackgroundMusic.Stop ();
		GameController.instance.UnloadData ();
	
	}

	void OnDisable ()
	{
		// levelCompletedData is cleared here, so each showing needs a fresh SetDataToXml call
		// before the score animation.
		StartupOfferController.instance.doShowPopup = false;
		design_box.gameObject.SetActive (false);
		levelCompletedData = null;
		// Restores each button's Animator and stops any iTween on it so the next showing starts
		// from a clean state.
		foreach (Transform item in GetComponent<WindowTransition>().Buttons) {
			if (item.GetComponent<Animator>()) {
				item.GetComponent<Animator>().enabled = true;
			}
			iTween.Stop (item.gameObject);
		}
		transform.Find ("blast color fireworks only").gameObject.SetActive (false);
	
	}

	void StartAnimation ()
	{
		// Fades the overlay to opaque in 0.5 s, then passes 0 to reveal the popup contents.
		ShortcutExtensions46.DOFade (WhiteBG, 1, 0.5f).SetEase (Ease.Linear).OnComplete (delegate {
			OnFadeAnimCompleted (0);
		});
	}

	void OnFadeAnimCompleted (int FadeOut)
	{
		// Only the value 0 is handled. Any other argument does nothing.
		if (FadeOut == 0) {
			// The title is set here, after the overlay is opaque. "###" in the text is replaced by
			// CurrentEventLevelNo.
			PopUpBox.Find ("img-TitleBox/txt-Title").GetComponent<LocaleText_UGUI> ().SetLocaleFormattedTextID ("txt_levelComplete", "###", Constants.CurrentEventLevelNo);
			design_box.gameObject.SetActive (true);
			ShortcutExtensions46.DOFade (WhiteBG, 0, 1).SetEase (Ease.Linear);
			// Fires 0.6 s into the 1 s fade-out, while the overlay is still partly visible.
			Invoke ("EnableMainBG", 0.6f);
		}
	}

	void EnableMainBG ()
	{
		transform.Find ("blast color fireworks only").gameObject.SetActive (true);
		Transform Score_Transform = textContainer.Find ("txt-scoreValue");
		// Reads levelCompletedData, which SetDataToXml must have set by now.
		Score_Transform.GetComponent<s_ScoreAnimation> ().Score = levelCompletedData.score;
		Score_Transform.GetComponent<s_ScoreAnimation> ().DoAnimation ();
	}

	public void SetDataToXml (LevelCompleteData levelCompleteData)
	{

		levelCompletedData = levelCompleteData;
		TransitToEpisodScreen = false;
		TransitToMainScreen = false;
		// Captured before the clamp below, so OnNextClick works from the reported level number.
		Current_levelNo = levelCompleteData.levelNo;

		GameController.instance.EnergyPlus (s_Energy.EnergyDecuctionSlot);

		// The passed object is changed in place. Example: with 10 total levels, levelNo 11 and
		// CurrentEventLevelNo "10", it becomes 10.
		if (levelCompleteData.levelNo > Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels) {
			levelCompleteData.levelNo = int.Parse (Constants.CurrentEventLevelNo);
		}

		XElement levelNode = GameDataManager.instance.GetEventlevelNode (levelCompleteData.levelNo, GameDataManager.instance.GetCurrentRunningSpecialTheme ());
		if (levelNode == null) {
			levelNode = GameDataManager.instance.CreateEventLevelNode (levelCompleteData.levelNo, 1, GameDataManager.instance.GetCurrentRunningSpecialTheme ());
		}
		// Guards the case where creating the node also returned null. Nothing is saved then.
		if (levelNode != null) {
      
			// Check score is heighest or not
			if (int.Parse (levelNode.Attribute ("score").Value) < levelCompleteData.score) {
				levelNode.Attribute ("score").Value = levelCompleteData.score.ToString ();
			}

			// Check star is Max or not
			if (int.Parse (levelNode.Attribute ("ratings").Value) < levelCompleteData.ratings) {
				levelNode.Attribute ("ratings").Value = levelCompleteData.ratings.ToString ();
			}

			// Marks the level as completed with the value "1".
			levelNode.Attribute ("status").Value = 1.ToString ();

			// Star, score and retry values are read back from the node, so they are the best
			// stored values, not only this run's.
			LevelData leveldataToAdd = new LevelData {
				LevelNo = int.Parse (Constants.CurrentEventLevelNo),
				LevelStar = levelNode.Attribute ("ratings").Value.TryParseInt (),
				LevelScore = levelNode.Attribute ("score").Value.TryParseInt (),
				LevelRetry = levelNode.Attribute ("retry").Value.TryParseInt (),
				Category = levelNode.Attribute ("category").Value,
				Status = 1
			};
			// One entry per LevelNo: the row is replaced if present, otherwise added.
			int id = GameDataManager.EventlevelDetails.FindIndex (o => o.LevelNo == leveldataToAdd.LevelNo);
			if (id == -1) {
				GameDataManager.EventlevelDetails.Add (leveldataToAdd);
			} else {
				GameDataManager.EventlevelDetails [id] = leveldataToAdd;
			}

			// Creates the next level's node only if it is missing and within totalLevels. At level
			// 10 of 10 no node 11 is made.
			if (GameDataManager.instance.GetEventlevelNode (int.Parse (Constants.CurrentEventLevelNo) + 1, GameDataManager.instance.GetCurrentRunningSpecialTheme ()) == null) {
				if (int.Parse (Constants.CurrentEventLevelNo) + 1 <= Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels) {
					GameDataManager.instance.CreateEventLevelNode (int.Parse (Constants.CurrentEventLevelNo) + 1, 1, GameDataManager.instance.GetCurrentRunningSpecialTheme ());
				}
			}


			// Progress advances only when the level just beaten is the last unlocked one and is
			// not the final level, so replaying older levels unlocks nothing.
			if (EpisodeScreenManager.instance != null && Constants.CurrentEventLevelNo.TryParseInt () == GameController.Event_LastUnlokedLevel &&
				Constants.CurrentEventLevelNo.TryParseInt () < Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels) {
				EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
				Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress++;
				GameController.SetEventLastUnlokedLevel (Singleton<LevelTournamentManager>.Instance.CurrentLevelProgress);
				TransitToEpisodScreen = true;
				EpisodeScreenManager.instance.EpisodeData._unlockLevel = true;
			}

			XMLParser.SaveXML (GameDataManager.xdoc_EventLevels, GameDataManager.instance.Event_XML_Name);
		}

		// Attempt to count local retry - saved local
		localRetry = PlayerPrefs.GetInt ("localRetry", 0);
		PlayerPrefs.SetInt ("localRetry", 0);
		PlayerPrefs.Save ();

		PopUpBox.Find ("Buttons/btn-next/txt_name").GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("btn_next");

	
		Constants.isRescueUsed = 0;

		GameController.instance.EnableTouch ();
		
	}

	public void OnNextPressed (Transform ClickedButton)
	{
		OnButtonClick (ClickedButton);
		// The action waits GameController's shared Invokedelay so the button effect can play
		// first.
		Invoke ("OnNextClick", GameController.instance.Invokedelay);
	}

	public void OnBackPressed (Transform ClickedButton)
	{
		OnButtonClick (ClickedButton);
		Invoke ("OnCloseClick", GameController.instance.Invokedelay);
	}

	void OnButtonClick (Transform hitObj)
	{
		GameController.instance.AddButtonTouchEffect (hitObj);
		GameController.instance.DisableTouchForDelay ();
	}
	
	IEnumerator LoadMainScreenFromLevelCompleteFail ()
	{
		// The screen at the top of the stack is spawned 0.1 s before this one is despawned.
		GameController.instance.SpawnUIScreen (GameController.instance.PeekScreen ());
		yield return new WaitForSeconds (0.1f);
		GameController.instance.DespawnUIScreen (transform);
	}
	
	private void OnCloseClick ()
	{
		TransitToEpisodScreen = false;
		GameController.instance.OnCloseButtonPressed (true);
	}
	
	private void OnNextClick ()
	{

		// Example: with Current_levelNo 10 of 10, both become "11", and the check below caps only
		// CurrentEventLevelNo back to "10".
		Constants.levelName = (Current_levelNo + 1).ToString ();

		Constants.CurrentEventLevelNo = (Current_levelNo + 1).ToString ();
		if (int.Parse (Constants.CurrentEventLevelNo) >= Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels) {
			Constants.CurrentEventLevelNo = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels.ToString ();
		}
		if (EpisodeScreenManager.instance != null) {
			// Flags the episode screen to open its boost screen when this popup closes.
			EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
		}
		TransitToEpisodScreen = false;
		GameController.instance.OnCloseButtonPressed (true);

	}
	
	private void OnBackClick ()
	{
		Application.LoadLevel ("GameEditor");
	}
}
