/*
 * Runs the popup shown before a level is played. OnEnable subscribes one tap handler, and Start
 * titles the popup, decides ResetLevelPlayTime and starts SetLoadingTip, which picks a tip id by
 * rules and level lists, spawns its prefab and sets localized hint text. A tap is raycast against
 * the UI camera. The play button runs OnPlayButtonPressed, which may deduct energy and store a
 * timestamp, then branches on LastScreen. The close button branches on LastScreen in the same way.
 * OnDisable unsubscribes and calls OnEscape, which closes screens only if neither button was
 * pressed, so that path does not close them a second time.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Collections;

class OnfireParams
{
	public float time;
	public int mode;

	public OnfireParams(float time, int mode)
	{
		this.time = time;
		this.mode = mode;
	}
}

public class LoadingIndicator : MonoBehaviour {
	
	/// <summary>
	/// The PopUpBox child found in OnEnable; Start and SetLoadingTip use it, and Unity calls
	/// OnEnable before Start, so it is set by then.
	/// </summary>
	Transform thisTransform;
	/// <summary>
	/// Picks the branch in play, close and escape: empty or "episodeScreen", "levelFailed" or
	/// "levelComplete", and "pause"; other values match none of the branches.
	/// </summary>
	public string LastScreen = string.Empty;
	/// <summary>
	/// Set by either button, so the OnEscape call from OnDisable does not close screens a second
	/// time; cleared on every enable.
	/// </summary>
	bool ClickedCloseButton;
	public TextMesh txtHint;
	public float LoadingDelay = 1f;
	/// <summary>
	/// True only when Start finds the current level is the last unlocked one and its saved node has
	/// score and retry both 0; OnPlayButtonPressed reads it.
	/// </summary>
	bool ResetLevelPlayTime;
	
	void OnEnable()
	{
	// Touch-down and mouse-down events go to the same handler; OnDisable removes the same pair, so
	// enabling again does not stack handlers.
	Gesture.onTouchDownE += OnTapDown;
	Gesture.onMouse1DownE += OnTapDown;
		ClickedCloseButton = false;
		thisTransform = transform.FindChild("PopUpBox");
		// In special mode the friends' level data request is skipped.
		if(!s_episodeScreen.IsSpecialMode){
			Fetch_Level_Data();	
		}
		GameController.instance.GoogleAnalyticsLogScreens("Boost Screen");
	}
	
	private void Fetch_Level_Data()
	{
		// Runs only while the pref is still 0, and sets it to 1 before requesting; with LevelNo
		// "12" it requests levels "12" and "13".
		if(PlayerPrefs.GetInt("isFetchFirstTime",0) == 0)
		{
			PlayerPrefs.SetInt("isFetchFirstTime",1);
			// LevelNo is a string parsed here and in many places below; a non-numeric value makes
			// int.Parse throw FormatException.
			int lastlevel=int.Parse(Constants.LevelNo);
			List<string> levelsToSave=new List<string>();
			levelsToSave.Add(lastlevel.ToString());
			levelsToSave.Add((lastlevel+1).ToString());
			FacebookHelper.instance.GetFriendsSingleLevelData(levelsToSave);
		}
	}
	
	void OnTapDown(Vector2 pos)
	{
			if(GameController.instance.isTouchAvailable()){
				 	
				var mousePointInScreenVector =GameController.instance.UICamera.ScreenPointToRay(pos);
				// Casts 10 units along the camera ray; the layer mask 512 selects layer 9 only.
				var raycastHit2D = Physics2D.Raycast(mousePointInScreenVector.origin, mousePointInScreenVector.direction,10.0f,512);
		
					if(raycastHit2D.collider != null){
						// Buttons are matched by a substring of the collider's name, and touch
						// availability is checked again before acting.
						if(raycastHit2D.collider.name.Contains("btn-Play") && GameController.instance.isTouchAvailable())
						{
							// Set before the play action starts, so that if the popup is disabled
							// afterwards OnEscape skips its close calls.
							ClickedCloseButton = true;
						    OnButttonClick(raycastHit2D.transform);
							StartCoroutine("OnPlayButtonPressed");
						}
						else if(raycastHit2D.collider.name.Contains("btn-close_loading") && GameController.instance.isTouchAvailable())
						{
							ClickedCloseButton = true;
						    OnButttonClick(raycastHit2D.transform);
							// The close action runs after GameController's Invokedelay rather than
							// at once.
							Invoke("OnCloseButtonClicked", GameController.instance.Invokedelay);
						}
					}
			}
	}
	
	void OnButttonClick(Transform tapped_obj)
	{
		// Both buttons share this: touch is disabled for 0.6 s and a press effect is added to the
		// hit transform.
		GameController.instance.DisableTouchForDelay(0.6f);
		GameController.instance.AddButtonTouchEffect(tapped_obj,true);
	}
	
	private IEnumerator OnPlayButtonPressed()
	{
		yield return new WaitForSeconds(0.3f);
		// Energy is taken only without infinite energy, on level 1 or higher, and when Energy is
		// at least the deduction slot; with Energy 4 and a slot of 5 nothing is deducted, yet the
		// level still starts.
		if(!GameController.instance.CheckForInfiniteEnergy() && int.Parse(Constants.LevelNo) >= 1 && s_Energy.Energy >= s_Energy.EnergyDecuctionSlot)
			GameController.instance.DeductEnergy();
		
		GameController.instance.GoogleAnalyticsLogScreens("Level "+ Constants.LevelNo + " Play");
		// The old value is read before being overwritten. With a saved 7, LastUnlockedLevel 8,
		// LevelNo 8 and ResetLevelPlayTime true, a timestamp is stored; on the next play the saved
		// value is already 8, so it is not stored again.
		int lastLevelsaved = PlayerPrefs.GetInt("currentlastUnlockedLevel", 0);
		PlayerPrefs.SetInt("currentlastUnlockedLevel",GameController.LastUnlockedLevel);
		if(ResetLevelPlayTime && int.Parse(Constants.LevelNo) == GameController.LastUnlockedLevel && lastLevelsaved != GameController.LastUnlockedLevel){
			string timeStamp = s_Energy.instance.GetCurrentTimeStamp().ToString();
			PlayerPrefs.SetString("LevelPlayTime", timeStamp);
		}
		
		// The play path depends on where the popup came from; with other values no screen change
		// happens after the energy and timestamp steps.
		if(LastScreen == string.Empty || LastScreen == "episodeScreen")
		{
			OnPlayFromEpisodeScreen();
		}
		else if(LastScreen == "levelFailed" || LastScreen == "levelComplete")
		{
			StartCoroutine("OnPlayFromLevelCompleteOrLevelFailed");
		}
		else if(LastScreen == "pause")
		{
			OnPlayFromPause();
		}
	}
	
	void OnPlayFromEpisodeScreen()
	{
		// GamePlay is spawned only if absent but is pushed either way; the episode screen is
		// despawned afterwards if present.
		if(GameObject.Find("GamePlay") == null)
			GameController.instance.SpawnUIScreen("GamePlay",false);
		
		GameController.instance.PushScreen("GamePlay");
		GameController.instance.OnCloseButtonPressed(true);
		if(GameObject.Find("EpisodeScreen"))
			GameController.instance.DespawnUIScreen(GameObject.Find("EpisodeScreen").transform);
	}
	
	IEnumerator OnPlayFromLevelCompleteOrLevelFailed()
	{
		// The popup closes and the result screen is popped before GamePlay spawns. The result
		// screen is despawned at once: the closed popup is gone by the next frame, and this
		// coroutine with it.
		GameController.instance.OnCloseButtonPressed(true);
		GameController.instance.PopScreeen();
		if(GameObject.Find("GamePlay") == null)
		{
			GameObject gamePlay = GameController.instance.SpawnUIScreen("GamePlay",false);
			GameController.instance.PushScreen("GamePlay");
		}
		if(GameObject.Find("LevelComplete"))
			GameController.instance.DespawnUIScreen(GameObject.Find("LevelComplete").transform);
		else if(GameObject.Find("LevelFailed"))
			GameController.instance.DespawnUIScreen(GameObject.Find("LevelFailed").transform);
		// With no earlier yield, StartCoroutine runs this whole body at once; yield break only
		// makes the method a valid iterator.
		yield break;
	}
	
	void OnPlayFromPause()
	{
		// From pause, one close call is made, and GamePlay is spawned if missing but not pushed.
		GameController.instance.OnCloseButtonPressed(true);
		if(GameObject.Find("GamePlay") == null)
			GameController.instance.SpawnUIScreen("GamePlay",false);
	}


	void OnDisable()
	{
	Gesture.onTouchDownE -= OnTapDown;
	Gesture.onMouse1DownE -= OnTapDown;
		transform.FindChild("server_leaderboard").gameObject.SetActive(false);
		// Runs after unsubscribing, so a disable without a button press still closes screens
		// according to LastScreen.
		OnEscape();
	}
	
	void OnEscape()
	{
		// Skipped when a button already handled closing. Empty or "episodeScreen" leads to no call
		// here.
		if(!ClickedCloseButton)
		{		
			if(LastScreen == "levelFailed" || LastScreen == "levelComplete")
				GameController.instance.OnCloseButtonPressed(true);
			else if(LastScreen == "pause")
			{
				// For pause, isGamePlay is cleared before one close call; the close button path
				// instead closes, clears it and closes again.
				GameController.instance.isGamePlay = false;
				GameController.instance.OnCloseButtonPressed(true);
			}
		}
	}
	
	void OnCloseButtonClicked()
	{
		// The leaderboard panel is hidden before the close action, as OnDisable also does.
		transform.FindChild("server_leaderboard").gameObject.SetActive(false);
		if(LastScreen == string.Empty || LastScreen == "episodeScreen")
			OnCloseFromEpisod();
		else if(LastScreen == "levelFailed" || LastScreen == "levelComplete")
			OnCloseFromLevelCompleteFail();
		else if(LastScreen == "pause")
			OnCloseFromPauseQuitConfirm();
	}
	
	void OnCloseFromEpisod()
	{
		GameController.instance.OnCloseButtonPressed(true);
	}
	
	void OnCloseFromLevelCompleteFail()
	{
		// Two close calls, one more than OnEscape makes for the same LastScreen.
		GameController.instance.OnCloseButtonPressed(true);
		GameController.instance.OnCloseButtonPressed(true);
	}
	
	void OnCloseFromPauseQuitConfirm()
	{
		GameController.instance.OnCloseButtonPressed(true);
		GameController.instance.isGamePlay = false;
		GameController.instance.OnCloseButtonPressed(true);
	}

	void Start () 
	{
		ResetLevelPlayTime = false;
		if(s_episodeScreen.IsSpecialMode){
			// In special mode the title shows CurrentSpecialLevelNo in place of LevelNo.
			thisTransform.FindChild("img-TitleBox/txt-Title").GetComponent<LocaleText>().SetLocaleFormattedTextID("txt_level","###", Constants.CurrentSpecialLevelNo, 3f);
		}
		else{
		thisTransform.FindChild("img-TitleBox/txt-Title").GetComponent<LocaleText>().SetLocaleFormattedTextID("txt_level","###", Constants.LevelNo, 3f);
		}
			StartCoroutine(SetLoadingTip());
		// The node lookup and ResetLevelPlayTime apply only on the last unlocked level. Both
		// "retry" and "score" attributes must exist and hold integers for the parses to succeed.
		if(int.Parse(Constants.LevelNo) == GameController.LastUnlockedLevel){
			XElement levelnode=GameDataManager.instance.getlevelNode(int.Parse(Constants.LevelNo));
			if(levelnode != null)
			{
				int retry=int.Parse(levelnode.Attribute("retry").Value);
				int score=int.Parse(levelnode.Attribute("score").Value);
				
				if(score == 0 && retry == 0){
					ResetLevelPlayTime = true;
				}
			}
		}
	}

	IEnumerator SetLoadingTip()
	{
		int TipID=1;
		
		// The default of 1 means that with no saved value the zero-bar rule below cannot apply.
		float onFireBarVal = PlayerPrefs.GetFloat("dragonBar", 1f);
		
		List<int> tip1Levels = new List<int>{1,2,3,4,12};
		List<int> tip234Levels = new List<int>{8,13,14,20,22,24,26,29,38,41,84};
		List<int> tip5Levels = new List<int>{5,19,31,40};
		List<int> tip6Levels = new List<int>{42,58,65,68,79,126};
		List<int> tip7Levels = new List<int>{33,34,47,48,52,57,63,71,76,88,97,99,116,121,124,128,132,147,154,156,164,166,179,183,186,192,197,282};
		List<int> tip8Levels = new List<int>{6,7,11,25,30,35,55,66,75,77,81,90,155,161,172};
		List<int> tip9Levels = new List<int>{15,17,21,23,28,37,44,46,50,54,61,64,67,69,74,80,82,83,86,87,95,101,
												110,114,117,129,133,141,143,148,151,158,167,188,205,210,218,223,238,246,260,277,300};
		List<int> tip10Levels = new List<int>{9,10,16,18,27,32,36,39,43,45,49,51,53,56,59,60,62,70,72,73,78,85,89,130,217};
		List<int> tip11Levels = new List<int>{221};
		List<int> tip12Levels = new List<int>{0};
		
		List<int> tip13Levels = new List<int>{91,92,93,94,96,98,100,105,106,109,112,115,119,122,125,131,134,138,139,150,159,163,169,174,176,194,201,213,268};
		List<int> tip14Levels = new List<int>{102,103,104,107,108,111,113,118,120,123,127,135,145,170,177,202,208,212,215,219,257,266};
		List<int> tip15Levels = new List<int>{136,137,140,142,144,146,149,152,153,157,160,162,165,168,171,173,175,178,180,184,189,200,206,222,228,236,240,243,250,254,261,265,270,283,284,293,295,299};
		List<int> tip16Levels = new List<int>{181,182,185,187,190,191,193,195,198,203,209,214,216,
												220,224,232,234,244,247,256,262,267,269,276,288}; 
		List<int> tip17Levels = new List<int>{196,199,204,207,211,225,229,249,252,258,263,280,290};
		List<int> tip18Levels = new List<int>{226,227,230,231,233,235,237,239,241,242,245,248,
																251,253,255,259,264,279,286,292,294,297}; 
		List<int> tip19Levels = new List<int>{271,272,273,274,275,278,281,285,287,289,291,296,298}; 			
		
			int localRetry = PlayerPrefs.GetInt("localRetry", 0);
			bool tipIdGot = false;
		
			// First rule: a bar of exactly 0 gives tip 12 when the level is in the tip10 list or
			// localRetry is a nonzero multiple of 3, so localRetry 6 gives 12.
			if(onFireBarVal == 0)
			{
				if(tip10Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 12;
					tipIdGot = true;
				}
				else if(localRetry != 0 && localRetry%3==0)
				{
					TipID = 12;
					tipIdGot = true;
				}
			}
		
			// Second rule: localRetry a nonzero multiple of 5 with a bar above 0.1 gives tip 11.
			// localRetry 15 with bar 0 already got 12 above; with bar 0.5 it gets 11.
			if(!tipIdGot && localRetry != 0 && localRetry%5==0 && onFireBarVal > 0.1)
			{
				TipID = 11;
				tipIdGot = true;
			}
		
			if(!tipIdGot)
			{
				// Third rule: a one-shot flag; it is reset and saved at once, so tip 5 shows only
				// once per setting.
				int status = PlayerPrefs.GetInt("showRainbowTapHint",0);
				if(status == 1)
				{
					PlayerPrefs.SetInt("showRainbowTapHint",0);
					PlayerPrefs.Save();
					TipID = 5;
					tipIdGot = true;
				}
			}
		
			if(!tipIdGot)
			{
				// Special mode uses CurrentSpecialLevelNo and its own lists; the first list
				// holding the level wins, so special level 0 hits the tip5 list before the other
				// {0} lists and gets 5.
				if(s_episodeScreen.IsSpecialMode){
					List<int> tip1Levels_special = new List<int>{5};
					List<int> tip234Levels_special = new List<int>{2};
					List<int> tip5Levels_special = new List<int>{0};
					List<int> tip6Levels_special = new List<int>{0};
					List<int> tip7Levels_special = new List<int>{0};
					List<int> tip8Levels_special = new List<int>{3,6,8,10,12};
					List<int> tip9Levels_special = new List<int>{1,4,7,9,11,13,14,15};
					List<int> tip10Levels_special = new List<int>{0};
					List<int> tip11Levels_special = new List<int>{0};
					List<int> tip12Levels_special = new List<int>{0};
					List<int> tip13Levels_special = new List<int>{0};
					List<int> tip14Levels_special = new List<int>{0};
					List<int> tip15Levels_special = new List<int>{0};
					List<int> tip16Levels_special = new List<int>{0};
					List<int> tip17Levels_special = new List<int>{0};
					List<int> tip18Levels_special = new List<int>{0};
					
					if(tip1Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 1;
					}
					else if(tip234Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						// The integer overload excludes the maximum, so this yields 2, 3 or 4.
						TipID = Random.Range(2, 5);
					}
					else if(tip5Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 5;
					}
					else if(tip6Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 6;
					}
					else if(tip7Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 7;
					}
					else if(tip8Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 8;
					}
					else if(tip9Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 9;
					}
					else if(tip10Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 10;
					}
					else if(tip11Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 11;
					}
					else if(tip12Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 12;
					}
					else if(tip13Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 13;
					}
					else if(tip14Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 14;
					}
					else if(tip15Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 15;
					}
					else if(tip16Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 16;
					}
					else if(tip17Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 17;
					}
					else if(tip18Levels_special.Contains(int.Parse(Constants.CurrentSpecialLevelNo)))
					{
						TipID = 18;
					}
					else
					{
						// Unmatched special levels get 1 to 18; the special lists have no tip19
						// entry.
						TipID = Random.Range(1, 19);
					}
				}
				else
				if(tip1Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					// Outside special mode the same first-match order holds; level 0 is only in
					// the tip12 list and gets 12.
					TipID = 1;
				}
				else if(tip234Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = Random.Range(2, 5);
				}
				else if(tip5Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 5;
				}
				else if(tip6Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 6;
				}
				else if(tip7Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 7;
				}
				else if(tip8Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 8;
				}
				else if(tip9Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 9;
				}
				else if(tip10Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 10;
				}
				else if(tip11Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 11;
				}
				else if(tip12Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 12;
				}
				else if(tip13Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 13;
				}
				else if(tip14Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 14;
				}
				else if(tip15Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 15;
				}
				else if(tip16Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 16;
				}
				else if(tip17Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 17;
				}
				else if(tip18Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 18;
				}
				else if(tip19Levels.Contains(int.Parse(Constants.LevelNo)))
				{
					TipID = 19;
				}
				else
				{
					// Unmatched levels get a random id from 1 to 19.
					TipID = Random.Range(1, 20);
				}
			}
			// A prefab named HelpTip_ plus the id must exist for every id 1 to 19 that the rules
			// above can produce.
			GameObject tipObj = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LoadingTips/HelpTip_"+TipID,false);
			tipObj.transform.parent = thisTransform;
			tipObj.transform.localPosition = new Vector3(0f,0.43f,0f);
			tipObj.transform.localScale = Vector3.one;
		
			if(!s_episodeScreen.IsSpecialMode)
			{
				Transform Server_leaderBoard = transform.FindChild("server_leaderboard");
				Server_leaderBoard.gameObject.SetActive(true);
				// The panel's y is set to minus the main camera's orthographic size.
				// iTween.MoveFrom then animates it from y -10 back to that spot over 0.5 s,
				// linearly.
				Server_leaderBoard.transform.position = new Vector3(Server_leaderBoard.transform.position.x, -Camera.main.orthographicSize ,Server_leaderBoard.transform.position.z);
				iTween.MoveFrom(Server_leaderBoard.gameObject, iTween.Hash("y",-10,"time",.5f,"easeType",iTween.EaseType.linear,
				                                                            "oncompletetarget",gameObject, "oncomplete","AfterServerLeaderboardPosition"));
			}
		
			string Helptext = string.Empty;
		
			// Every id from 1 to 19 has a key; 5 and 16 share "txt_changeColor".
			switch(TipID){
			case 1:
				Helptext = "txt_taptoExplode";
			break;
			case 2:
				Helptext = "txt_generateBomb";
			break;
			case 3:
				Helptext = "txt_generateArrow";
			break;
			case 4:
				Helptext = "txt_generateRainbow";
			break;
			case 5:
				Helptext = "txt_changeColor";
			break;
			case 6:
				Helptext = "txt_getExtraMoves";
			break;
			case 7:
				Helptext = "txt_unlockSafe";
			break;
			case 8:
				Helptext = "txt_getGift";
			break;
			case 9:
				Helptext = "txt_explosion";
			break;
			case 10:
				Helptext = "txt_collectToParty";
			break;
			case 11:
				Helptext = "txt_giftOn3Match";
			break;
			case 12:
				Helptext = "txt_SpecialPower";
			break;
			case 13:
				Helptext = "txt_butterfly";
			break;
			case 14:
				Helptext = "txt_beetles";
			break;
			case 15:
				Helptext = "txt_multilayer_help4";
			break;
			case 16:
				Helptext = "txt_changeColor";
			break;
			case 17:
				Helptext = "txt_rocket";
			break;
			case 18:
				Helptext = "txt_vobal";
			break;
			case 19:
				Helptext = "txt_bigbomb";
			break;
			}
			// The hint text is assigned 0.2 s after the tip spawns and wrapped 0.1 s later.
			yield return new WaitForSeconds(.2f);
		txtHint.GetComponent<LocaleText>().SetLocaleTextID(Helptext,4f);	
			yield return new WaitForSeconds(.1f);
		txtHint.GetComponent<LocaleText>().WrapText(4f,true);
	}
	
	/// <summary>
	/// iTween completion callback that sets the panel's final y again to minus the camera's
	/// orthographic size.
	/// </summary>
	void AfterServerLeaderboardPosition()
	{
		Transform Server_leaderBoard = transform.FindChild("server_leaderboard");
		Server_leaderBoard.transform.position = new Vector3(Server_leaderBoard.transform.position.x, -Camera.main.orthographicSize ,Server_leaderBoard.transform.position.z);
	}
	
}
