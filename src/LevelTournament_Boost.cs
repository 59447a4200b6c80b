/*
 * Runs the boost popup shown before a tournament event level. OnEnable subscribes to
 * rewarded-video events, clears the static boost list and marks the level-track nodes. Start then
 * reads the level XML to build the objective row, unlocks powers by progress and fills PowerData
 * from saved game data and the price XML. Power taps toggle entries in PowerData. The Play
 * coroutine deducts energy, shows a themed loading image and routes to gameplay by LastScreen.
 * OnDisable turns the selection into powerDataToSend and saved counts, may open the shop, and
 * finally runs OnEscape; the flags ClickedCloseButton, playbuttonPressed and doOpenShopScreen
 * carry each button's choice into it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DG.Tweening;

public class LevelTournament_Boost : MonoBehaviour
{
    /// <summary>
    /// Found by child name ("PopUpBox", "LoadingIndicator") in OnEnable; Start, SetLayout and the
    /// play coroutine use them afterwards, which works because Unity runs OnEnable before Start.
    /// </summary>
    private Transform thisTransform,thisLoading;
    /// <summary>
    /// Set by the play, close and watch-video buttons and read by OnEscape; only
    /// OnWatchVideoClicked sets it back to false.
    /// </summary>
    private bool ClickedCloseButton;
    public Text txtHint;

    public float LoadingDelay = 1.0f;
    /// <summary>
    /// Chooses the routing in OnPlayButtonPressed, OnCloseButtonClicked and OnEscape; the values
    /// compared are empty, "episodeScreen", "levelFailed", "levelComplete" and "pause", and any
    /// other value matches no branch in those methods.
    /// </summary>
    public string LastScreen = string.Empty;

    /// <summary>
    /// Set by Start only when the newest event level has no retries and no score yet.
    /// </summary>
    bool ResetLevelPlayTime;

    /// <summary>
    /// True only after the Play button; OnDisable uses it to choose between committing the selected
    /// boosts and discarding them, then resets it to false.
    /// </summary>
    public bool playbuttonPressed;
    /// <summary>
    /// Ids of the boosts chosen for the coming level; static, so it keeps its content after this
    /// popup is disabled. It is cleared on enable and rebuilt in OnDisable.
    /// </summary>
    public static List<int> powerDataToSend = new List<int>();

    /// <summary>
    /// One entry per unlocked power; SetPowerCount and UpdatePowerCount remove any entry with the
    /// same id before adding, which keeps ids unique.
    /// </summary>
    [SerializeField]
    private List<powerDetails> PowerData = new List<powerDetails>();

    /// <summary>
    /// PowerContainer children are named "Power_&lt;id&gt;", and the id is parsed from the text
    /// after the first underscore.
    /// </summary>
    public RectTransform PowerContainer, ObjectiveBox;
    /// <summary>
    /// Set by ReadLevel in Start before SetPowerCount runs, because SetPowerCount uses it to show
    /// power 10 only in boss mode and power 9 only outside it.
    /// </summary>
    public bool isBossMode;

	public AudioClip powerTap;

	[Header("Event fields")]
	public Transform LevelContainer;
	public Sprite icon_CurrentLevel,icon_CompletedLevel;
    /// <summary>
    /// Set when coins are short or the coin button is pressed; OnDisable opens the shop window
    /// while it is true.
    /// </summary>
    bool doOpenShopScreen;

    /// <summary>
    /// The ad handlers are removed again in OnDisable, so they only react while the popup is
    /// enabled.
    /// </summary>
    void OnEnable()
    {
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;

        // Clearing here keeps ids from an earlier visit out of this one.
        powerDataToSend.Clear();
        thisTransform = this.transform.Find("PopUpBox");
        thisLoading = this.transform.Find("LoadingIndicator");
        GameController.instance.ChangeBGSound(true);
        Constants.isRescueUsed = 0;
		DisplayLevelStatus();
    }
    /// <summary>
    /// Raises the watch video button event.
    /// </summary>
    /// <param name="ButtonClick">Button click.</param>
    public void OnWatchVideoBtnClicked(RectTransform ButtonClick)
    {
        if (GameController.instance.isTouchAvailable())
        {
            // Marks the screen as left through a button so that OnEscape, run from OnDisable, does
            // not close the underlying screen a second time; the video keeps the screen open, so
            // OnWatchVideoClicked clears the mark again.
            ClickedCloseButton = true;
            OnButttonClick(ButtonClick);
            // The delay lets the touch effect play before the rewarded video starts.
            Invoke("OnWatchVideoClicked", GameController.instance.Invokedelay);
               
        }
    }
    /// <summary>
    /// Raises the close click event.
    /// </summary>
    /// <param name="ButtonClick">Button click.</param>
    public void OnCloseButtonClicked(RectTransform ButtonClick)
    {
        if (GameController.instance.isTouchAvailable())
        {
            // Leaving playbuttonPressed false makes OnDisable discard the selection instead of
            // committing it.
            ClickedCloseButton = true;
            OnButttonClick(ButtonClick);
            playbuttonPressed = false;
            // Runs the parameterless OnCloseButtonClicked below after the touch effect delay; that
            // method closes according to LastScreen.
            Invoke("OnCloseButtonClicked", GameController.instance.Invokedelay);
        }
    }
    public void OnPlayBtnClicked(RectTransform ButtonClick)
    {
        if (GameController.instance.isTouchAvailable())
        {
            ClickedCloseButton = true;
            OnButttonClick(ButtonClick);
            // Marks the selection for commitment in OnDisable; the coroutine then handles energy,
            // loading and routing.
            playbuttonPressed = true;
            StartCoroutine("OnPlayButtonPressed");
         }
    }

    /// <summary>
    /// Debounce flag: set on a tap and cleared by OnPowerClick after its half-second wait, so taps
    /// during that wait are ignored.
    /// </summary>
    bool isPowerClicked;

    public void OnPowerButtonClicked(RectTransform ButtonClick)
    {
        if (GameController.instance.isTouchAvailable())
        {
            if (!isPowerClicked)
			{
				isPowerClicked = true;
	            OnButttonClick(ButtonClick);
	            int pwrId = 0;
	            // "Power_7" yields 7; when the text after the underscore is not a number, TryParse
	            // leaves 0 and OnPowerClick only plays the effect.
	            int.TryParse(ButtonClick.name.Split('_')[1], out pwrId);
	            StartCoroutine("OnPowerClick", pwrId);
			}
        }
    }

    private void OnWatchVideoClicked() 
    {
        ClickedCloseButton = false;
        // With a connection the rewarded video is requested; without one, touch is blocked for a
        // second while a message is shown.
        if (GameController.instance.isInternetAvailable())
        {
            AdMobController.Instance.ShowRewardedVideo(AdMobController.AdPlacement.BoostScreen);
        }
        else 
        {
            GameController.instance.DisableTouchForDelay(1f);
            GameController.instance.ShowMessage("txt_note", "common_msg_1", false);
        }
    }

    /// <summary>
    /// Applies a toggle that OnPowerClick has already written into data.isSelected, and works in
    /// one of two modes set by originalCount.
    /// </summary>
    void UpdatePowers( powerDetails data )
    {
        Transform currentSelected = PowerContainer.Find("Power_" + data.powerId);

        // Nothing owned: selecting buys one copy with coins and saves a count of 1 at once, and
        // deselecting refunds and saves 0. With price 50 and 120 coins, selecting leaves 70 and
        // deselecting returns to 120.
        if (data.originalCount == 0)
        {
            if (data.isSelected)
            {
                // When coins are short, isSelected stays true and the popup closes with
                // doOpenShopScreen set, so OnDisable opens the shop.
                if (GameController.Coins >= data.powerValue)
                {
                    GameController.Coins -= data.powerValue;
                    GameController.instance.UpdateGameCurrencyFromConstans(0);
                    GameDataManager.instance.setPowerCount(data.powerId, 1, 1);
                    currentSelected.Find("Count").gameObject.SetActive(false);
                    currentSelected.Find("Coins").gameObject.SetActive(false);
                    currentSelected.Find("Check").gameObject.SetActive(true);
                    currentSelected.Find("boost_selected").gameObject.SetActive(true);
                }
                else
                {
                    doOpenShopScreen = true;
                    OnCloseClick();
                }
            }
            else
            {
                GameController.Coins += data.powerValue;
                GameController.instance.UpdateGameCurrencyFromConstans(0);
                GameDataManager.instance.setPowerCount(data.powerId, 0, 1);
                currentSelected.Find("Count").gameObject.SetActive(false);
                currentSelected.Find("Coins").gameObject.SetActive(true);
                currentSelected.Find("Check").gameObject.SetActive(false);
                currentSelected.Find("boost_selected").gameObject.SetActive(false);
            }
        }
        else
        {
            // Powers already owned: only the in-memory powerCount changes, down on select and up
            // on deselect. OnDisable writes the remaining count when Play was pressed, so owning 3
            // and selecting saves 2.
            if (data.isSelected)
            {
                data.powerCount--;
                currentSelected.Find("Count").gameObject.SetActive(false);
                currentSelected.Find("Check").gameObject.SetActive(true);
                currentSelected.Find("boost_selected").gameObject.SetActive(true);

            }
            else
            {
                data.powerCount++;
                currentSelected.Find("Count").gameObject.SetActive(true);
                currentSelected.Find("Check").gameObject.SetActive(false);
                currentSelected.Find("boost_selected").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Plays the tap sound and effect at once, but applies the selection only after the wait, while
    /// isPowerClicked still blocks further taps.
    /// </summary>
    IEnumerator OnPowerClick(int PowerId)
    {
        if (GameController.instance.isSoundEnabled)
		{
			GameController.instance.GetComponent<AudioSource>().PlayOneShot(powerTap);
		}
		// Turning the child off and then on again re-enables it on every tap, even when it is
		// already active.
		PowerContainer.Find("Power_" + PowerId + "/boost_click").gameObject.SetActive(false);
		PowerContainer.Find("Power_" + PowerId + "/boost_click").gameObject.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		isPowerClicked = false;

		// Id 0 comes from a name that failed to parse; for such a button only the effect plays.
		if(PowerId != 0)
        {
            // Powers missing from PowerData, such as those whose status is not "1", give no entry
            // and the tap changes nothing.
            powerDetails selection = PowerData.Find(o => o.powerId == PowerId);

            if (!ReferenceEquals(selection, null))
            {
                Transform currentSelected = PowerContainer.Find("Power_" + PowerId);

                if (selection.isSelected)
                   selection.isSelected = false;
                else
                    selection.isSelected = true;

                UpdatePowers(selection);

            }
        }
    }
    /// <summary>
    /// Raises the coin button pressed event.
    /// </summary>
    /// <param name="ClickedButton">Clicked button.</param>
    public void OnCoinButtonPressed(Transform ClickedButton)
    {
        if(GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ClickedButton,true);
            // Only the flag is set here; the shop itself is spawned by OnDisable, after this popup
            // closes.
            doOpenShopScreen = true;
            OnCloseClick();
        }
    }
    /// <summary>
    /// Unlike the button handlers, this path leaves ClickedCloseButton unchanged.
    /// </summary>
    void OnCloseClick()
    {
        GameController.instance.OnCloseButtonPressed(true);
    }

    /// <summary>
    /// Shared tap feedback; touch is blocked for 0.6 seconds so one tap cannot trigger two
    /// handlers.
    /// </summary>
    void OnButttonClick(RectTransform tapped_obj)
    {
        GameController.instance.DisableTouchForDelay(0.6f);
        GameController.instance.AddButtonTouchEffect(tapped_obj,true);
    }
    /// <summary>
    /// Touch is disabled before and after the short wait and stays off through the two-second
    /// loading display, until EnableTouch at the end.
    /// </summary>
    IEnumerator OnPlayButtonPressed()
    {
        GameController.instance.DisableTouch();
        yield return new WaitForSeconds(0.3f);
        GameController.instance.DisableTouch();
		// Energy is deducted only without infinite energy, for a level number of at least 1, and
		// when energy covers one deduction slot; int.Parse throws if CurrentEventLevelNo is not a
		// number.
		if(!GameController.instance.CheckForInfiniteEnergy() && int.Parse(Constants.CurrentEventLevelNo)>=1 && s_Energy.Energy >= s_Energy.EnergyDecuctionSlot)
		{
			GameController.instance.DeductEnergy();
		}
		// Hides the popup box and its surrounding elements and shows the loading indicator in
		// their place, with the tip for the current theme.
		this.thisTransform.gameObject.SetActive(false);
        transform.Find("back light lvl com").gameObject.SetActive(false);
        transform.Find("common_elements").gameObject.SetActive(false);
        thisLoading.gameObject.SetActive(true);
        SetLoadingTip();
        yield return new WaitForSeconds(2f);
		// Empty LastScreen counts as the episode screen; "pause" and the two result screens have
		// their own routes.
		if(LastScreen==string.Empty || LastScreen == "episodeScreen")
		    OnPlayFromEpisodeScreen();
		else if(LastScreen == "levelFailed" || LastScreen == "levelComplete") 
			OnPlayFromLevelCompleteOrLevelFailed();
		else if(LastScreen == "pause")
			OnPlayFromPause();
		GameController.instance.EnableTouch();
    }
	/// <summary>
	/// Spawns GamePlay if missing; in a Level_5 tournament it first sets the level's status to
	/// false, then pushes GamePlay, closes this popup and removes the episode screen.
	/// </summary>
	void OnPlayFromEpisodeScreen()
	{
		if(GameObject.Find("GamePlay") == null)
            GameController.instance.SpawnUIScreen("GamePlay", false);
		// TryParseInt(0) turns a non-numeric level number into 0.
		if(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            Singleton<LevelTournamentManager>.Instance.SetLevelStatus(Constants.CurrentEventLevelNo.TryParseInt(0), false);
        }

        GameController.instance.PushScreen("GamePlay");
		GameController.instance.OnCloseButtonPressed(true);
		if(GameObject.Find("EpisodeScreen"))
            GameController.instance.DespawnUIScreen(GameObject.Find("EpisodeScreen").transform);
	}
	/// <summary>
	/// Closes this popup and pops one screen. GamePlay is spawned and pushed only if it does not
	/// exist yet, and then the result screen under it is removed.
	/// </summary>
	void OnPlayFromLevelCompleteOrLevelFailed()
	{
		GameController.instance.OnCloseButtonPressed(true);
		GameController.instance.PopScreeen();
		if(GameObject.Find("GamePlay") == null)
		{
            GameController.instance.SpawnUIScreen("GamePlay", false);
			GameController.instance.PushScreen("GamePlay");
		}
        // LevelComplete is checked first, so only one result screen is despawned even when both
        // are present.
        if(GameController.instance.UICanvas.transform.Find("LevelComplete") != null)
        {
            GameController.instance.DespawnUIScreen(GameController.instance.UICanvas.transform.Find("LevelComplete").transform);

        }
        else if(GameController.instance.UICanvas.transform.Find("LevelFailed"))
        {
            GameController.instance.DespawnUIScreen(GameController.instance.UICanvas.transform.Find("LevelFailed").transform);
        }
	}
	/// <summary>
	/// Returning from pause: GamePlay is spawned only when no object of that name exists.
	/// </summary>
	void OnPlayFromPause()
	{
		GameController.instance.OnCloseButtonPressed(true);
		
		if(GameObject.Find("GamePlay") == null)
            GameController.instance.SpawnUIScreen("GamePlay", false);
	}

    void SupersonicAds_OnAdVideoFailed()
    {
        DataBaseManager.instance.UpdateAdViewData(DataBaseManager.AdResponse.Failed);
    }
    /// <summary>
    /// Logs the completed view and pushes the p_WatchVideo popup; OnDisable later adds
    /// s_watchVideo.powerIdToSend to the sent list when it is not 0.
    /// </summary>
    void SupersonicAds_OnAdVideoCompleted()
    {
        DataBaseManager.instance.UpdateAdViewData(DataBaseManager.AdResponse.Completed);
        GameObject popup = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_WatchVideo", false, false);
        GameController.instance.PushWindow(popup);
    }
    /// <summary>
    /// Unsubscribes first, then settles the boost selection, records usage, opens the shop if
    /// requested and runs OnEscape last.
    /// </summary>
    void OnDisable()
    {
        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
        
		// Without Play, the selection is dropped and the background sound is switched back unless
		// the episode is special.
		if(!playbuttonPressed){
			if (!EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
				GameController.instance.ChangeBGSound (false);
			}
			powerDataToSend.Clear ();
		}
        else
        {
			powerDataToSend.Clear();
			// Only entries still selected when the popup closes are committed.
			List<powerDetails> selectedPowers = PowerData.FindAll (delegate(powerDetails f) {
				return f.isSelected;
			});
			foreach( powerDetails details in selectedPowers){
				// Owned powers save the count left after UpdatePowers decremented it (owning 3
				// saves 2). Bought ones save 0, replacing the 1 stored at purchase, because the
				// single copy goes into this level.
				if (details.originalCount > 0) {
					GameDataManager.instance.setPowerCount (details.powerId, details.powerCount, 1); 
				} else {
					GameDataManager.instance.setPowerCount (details.powerId, 0, 1); 
				}
				powerDataToSend.Add( details.powerId );
			}
			// The power won by video is added once and reset to 0 so a later visit does not send
			// it again.
			if (s_watchVideo.powerIdToSend != 0) {
				powerDataToSend.Add (s_watchVideo.powerIdToSend);
				s_watchVideo.powerIdToSend = 0;
			}
		}
		// Records that boosts were used on the newest unlocked level by setting the flag after the
		// ";" to 1, once the list above holds them. Start reads this flag back into watchvideo.
		if (powerDataToSend.Count >0 && int.Parse (Constants.CurrentEventLevelNo) == GameController.Event_LastUnlokedLevel) {
			PlayerPrefs.SetString ("BoostDetailsForLevel", Constants.CurrentEventLevelNo + ";1");
		}
        // Reports how many boosts were used, the video power included.
        if (powerDataToSend.Count > 0)
        {
            GameDataManager.instance.UpdateBoostPowerUsedInLevel(powerDataToSend.Count);
        }
		playbuttonPressed = false;
        // The shop receives purchase id 0 and this object's name as the screen to return to.
        if (doOpenShopScreen)
        {
            GameObject shopScreen = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/ShopScreen", false, false);
            if (shopScreen != null)
            {
                shopScreen.GetComponent<s_ShopScreen>().lastPowerPurchaseId = 0;
                shopScreen.GetComponent<s_ShopScreen>().LastOpenedScreen = transform.name;
            }
            GameController.instance.PushWindow(shopScreen);
        }
		// Runs after all the above, so it acts after the selection has been settled.
		OnEscape ();
    }

	/// <summary>
	/// Acts only when the popup was not left through a button: it closes one more window for result
	/// screens, and for pause it also clears isGamePlay. Empty or "episodeScreen" does nothing.
	/// </summary>
	void OnEscape()
	{
        if (!ClickedCloseButton)
        {
			if (LastScreen == "levelFailed" || LastScreen == "levelComplete") 
                GameController.instance.OnCloseButtonPressed(true);
			else if(LastScreen == "pause")
			{
				GameController.instance.isGamePlay  = false;
				GameController.instance.OnCloseButtonPressed(true);
			}
        }
	}

	/// <summary>
	/// Raises the close button clicked event.
	/// </summary>
	void OnCloseButtonClicked()
	{
		// Same LastScreen routing as the play path, but toward closing.
		if(LastScreen == string.Empty || LastScreen == "episodeScreen")
		    OnCloseFromEpisode();
		else if(LastScreen == "levelFailed" || LastScreen == "levelComplete")
			OnCloseFromLevelCompleteFail();
		else if(LastScreen == "pause")
			OnCloseFromPauseQuitConfirm();
	}
	/// <summary>
    /// Raises the close from episode event.
    /// </summary>
	void OnCloseFromEpisode()
	{
		GameController.instance.OnCloseButtonPressed(true);
	}

	/// <summary>
    /// Raises the close from level complete fail event.
    /// </summary>
    void OnCloseFromLevelCompleteFail()
	{
		// Calls the close twice, one more time than the episode path.
		GameController.instance.OnCloseButtonPressed(true);
		GameController.instance.OnCloseButtonPressed(true);
	}

	/// <summary>
    /// Raises the close from pause quit confirm event.
    /// </summary>
    void OnCloseFromPauseQuitConfirm()
	{
		// isGamePlay is cleared between the two closes, and Constants.closeFromBoost is set for
		// code reading it after this close.
		GameController.instance.OnCloseButtonPressed(true);
		GameController.instance.isGamePlay  = false;
		GameController.instance.OnCloseButtonPressed(true);
		Constants.closeFromBoost = true;
	}
	/// <summary>
	/// Parsed from Resources by SetPowerCount in Start, so UpdatePowerCount needs Start to have
	/// run.
	/// </summary>
	private XDocument PowerDetailsXml;

	/// <summary>
    ///  Update single power when Watch Video or (Power)Free Power
    /// </summary>
    /// <param name="powerId">Power identifier.</param>
    public void UpdatePowerCount( int powerId )
    {
        // Refreshes one power button from the saved game data after its count changed outside this
        // popup; id 0 is ignored.
        if(powerId != 0)
        {
        	Transform currentSelected = PowerContainer.Find("Power_" + powerId);
			XElement powerNode = GameDataManager.xdoc_gameData.Root.Elements("Power").Where(e => e.Attribute("id").Value == powerId.ToString()).FirstOrDefault();
        	if(powerNode != null)
        	{
				// Status "1" is taken as available; any other value shows the disable overlay and
				// adds no PowerData entry.
				if(powerNode.Attribute("status").Value == "1")
				{
					int powerCount = 0;
					int.TryParse(powerNode.Attribute("count").Value,out powerCount);
                    int index = PowerData.FindIndex(o => o.powerId == powerId);
                    // The old entry is removed, so the rebuilt one resets isSelected to false.
                    if (index != -1)
                    {
                        PowerData.RemoveAt(index);
                    }

                    // Built as SetPowerCount builds it: the owned count and the price, so selecting
                    // an owned power is not taken for a purchase.
                    PowerData.Add(new powerDetails(powerId, 1, powerCount, int.Parse(PowerDetailsXml.Descendants("power").Where(powers => int.Parse(powers.Attribute("id").Value) == powerId).First().Attribute("price").Value), false) { originalCount = powerCount });
                    currentSelected.Find("Count").gameObject.SetActive(true);
                    currentSelected.Find("disable").gameObject.SetActive(false);
					// The add icon shows only when the count is 0; unlike SetPowerCount, the Coins
					// child is not changed here.
					currentSelected.Find("Count/add").gameObject.SetActive(powerCount>0?false:true);
                    currentSelected.Find("Count/count").GetComponent<Text>().text = powerCount + string.Empty;
                }
				else
				{
                    currentSelected.Find("Count").gameObject.SetActive(false);
                    currentSelected.Find("disable").gameObject.SetActive(true);
				}
			}
			// Boss visibility is applied even when no saved node exists for the id.
			if(powerId==10)
			{
                currentSelected.gameObject.SetActive(isBossMode ? true : false);
			}
			if(powerId==9)
			{
                currentSelected.gameObject.SetActive(isBossMode ? false : true);
			}
		}
    }

    /// <summary>
    /// Builds PowerData and the button states for every "Power_&lt;id&gt;" child, using saved
    /// counts and status from the game data and prices from the powerdetails XML.
    /// </summary>
    void SetPowerCount()
    {
        // Kept in PowerDetailsXml so UpdatePowerCount can look prices up later.
        PowerDetailsXml = XDocument.Parse(Resources.Load("Xmls/InApp/powerdetails").ToString());

        foreach (Transform child in PowerContainer.transform)
        {
            if (child.name.Contains("Power_"))
            {
                int powerid = 0;
                int.TryParse(child.name.Split('_')[1], out powerid);
                // Children whose id parses to 0 skip the data lookup but still pass the boss
                // checks below.
                if (powerid != 0)
                {
                    XElement powerNode = GameDataManager.xdoc_gameData.Root.Elements("Power").Where(e => e.Attribute("id").Value == powerid.ToString()).FirstOrDefault();
                    // First() throws when the price XML has no power with this id.
                    XElement _specPower = PowerDetailsXml.Descendants("power").Where(powers => int.Parse(powers.Attribute("id").Value) == powerid).First();
                    if (powerNode != null)
                    {
                        if (powerNode.Attribute("status").Value == "1")
                        {
                            int powerCount = 0;
                            int.TryParse(powerNode.Attribute("count").Value, out powerCount);

                            int index = PowerData.FindIndex(o => o.powerId == powerid);
                            if (index != -1)
                            {
                                PowerData.RemoveAt(index);
                            }
                            powerDetails details = new powerDetails(powerid, 1, powerCount, int.Parse(_specPower.Attribute("price").Value), false);
                            details.originalCount = powerCount;
                            PowerData.Add(details);

                            child.Find("Count").gameObject.SetActive(true);
                            child.Find("disable").gameObject.SetActive(false);
                            // With a count above 0 the count shows and the price hides; with 0 the
                            // price shows instead. Price 40 and count 0 gives a hidden Count and a
                            // Coins text of "40".
                            child.Find("Count/add").gameObject.SetActive(powerCount > 0 ? false : true);
                            child.Find("Count").gameObject.SetActive(powerCount > 0 ? true : false);
                            child.Find("Coins").gameObject.SetActive(powerCount > 0 ? false : true);
                            child.Find("Coins/Text").GetComponent<Text>().text = details.powerValue.ToString();
                            child.Find("Count/count").GetComponent<Text>().text = powerCount + string.Empty;
                        }
                        else
                        {
                            child.Find("Count").gameObject.SetActive(false);
                            child.Find("disable").gameObject.SetActive(true);
                        }
                    }
                }

                // Power 10 shows only in boss mode and power 9 only outside it, whatever their
                // status.
                if (powerid == 10)
                {
                    child.gameObject.SetActive(isBossMode ? true : false);
                }
                if (powerid == 9)
                {
                    child.gameObject.SetActive(isBossMode ? false : true);
                }
            }

        }

    }


    /// <summary>
    /// Order matters: ReadLevel sets isBossMode, and the SetPowerStatus calls run before
    /// SetPowerCount, which reads both.
    /// </summary>
    void Start()
    {
        ReadLevel();
        ResetLevelPlayTime=false;
        if (GameDataManager.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
        {
            // Levels left is the total minus the levels already passed. With 5 levels and the
            // newest at 3 it gives 3 and the plural text; with the newest at 5 it gives 1 and the
            // singular one.
            int remaining = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.totalLevels - (GameController.Event_LastUnlokedLevel - 1);
            if (remaining > 1)
            {
                thisTransform.Find("img-TitleBox/txt-Title").GetComponent<Text>().SetFormattedTextWithId("txtEvent_LevelLeft_2",new List<TextFormation>{ new TextFormation("###",remaining.ToString()) });

            }
            else
            {

                thisTransform.Find("img-TitleBox/txt-Title").GetComponent<Text>().SetFormattedTextWithId("txtEvent_LevelLeft", new List<TextFormation> { new TextFormation("###", remaining.ToString()) });

            }
        }
        else
        {
            thisTransform.Find("img-TitleBox/txt-Title").GetComponent<Text>().SetFormattedTextWithId("txt_level", new List<TextFormation>{ new TextFormation("###",Constants.CurrentEventLevelNo ) });

        }
        // Unlocks follow the main-game LastUnlockedLevel, not the event level: power 8 at 6, 9 at
        // 11, 7 at 18, 11 at 30, and 10 at 47. SetLayout runs only from level 6 on.
        if (GameController.LastUnlockedLevel >= 6) 
        {
            SetPowerStatus(8, 1);
            SetLayout();
        }
        if (GameController.LastUnlockedLevel >= 11) 
        {
            SetPowerStatus(9, 1);
        }
        if (GameController.LastUnlockedLevel >= 18) 
        {
            SetPowerStatus(7, 1);
        }
        if (GameController.LastUnlockedLevel >= 30)
        {
            SetPowerStatus(11, 1);
        }
        if (GameController.LastUnlockedLevel >= 47) 
        {
            SetPowerStatus(10, 1);
        }
        // Runs after the status updates so newly unlocked powers show their counts.
        SetPowerCount();
        int levelretry = 0;int currentLevel = 0; bool watchvideo=false;
        // Only the newest unlocked event level is checked; no retries and a score of 0 mark it as
        // never played.
        if(int.Parse(Constants.CurrentEventLevelNo) == GameController.Event_LastUnlokedLevel){
            XElement leveldetails = GameDataManager.instance.getlevelNode(int.Parse(Constants.CurrentEventLevelNo));
            if(leveldetails !=null){
                levelretry = int.Parse(leveldetails.Attribute("retry").Value);
                int score = int.Parse(leveldetails.Attribute("score").Value);
                if(score == 0 && levelretry == 0){
                    ResetLevelPlayTime = true;
                }
            }
        }
		// The pref holds "level;flag". When it is empty it is seeded with ";0" for the newest
		// level.
		if (PlayerPrefs.GetString ("BoostDetailsForLevel", string.Empty) == string.Empty) {
			if (int.Parse (Constants.CurrentEventLevelNo) == GameController.Event_LastUnlokedLevel) {
				PlayerPrefs.SetString ("BoostDetailsForLevel", Constants.CurrentEventLevelNo + ";0");
			}
		} else {
			string BoostDa = PlayerPrefs.GetString ("BoostDetailsForLevel", string.Empty);
			currentLevel = int.Parse (BoostDa.Split (';') [0]);
			// When it names the newest level, its flag is read; for example "4;1" with newest
			// level 4 gives true. When it names an older level and the newest is being played, the
			// pref is reseeded, so "4;1" becomes "5;0".
			if (currentLevel == GameController.Event_LastUnlokedLevel) {
				watchvideo = BoostDa.Split (';') [1].Equals ("0") ? false : true;
			}else if(int.Parse (Constants.CurrentEventLevelNo) == GameController.Event_LastUnlokedLevel){
				PlayerPrefs.SetString ("BoostDetailsForLevel", Constants.CurrentEventLevelNo + ";0");
			}
		}

        // The lock labels are set a moment after Start.
        Invoke("setLevelText",0.2f);
    }

    /// <summary>
    /// Sets each power's lock label from "txt_level" with "###" replaced by an empty string.
    /// </summary>
    void setLevelText()
    {
        foreach (Transform PowerTransform in PowerContainer.transform)
        {
            if (PowerTransform.name.Contains("Power_"))
            {
                PowerTransform.Find("disable/unlock-txt").GetComponent<LocaleText_UGUI>().SetLocaleFormattedTextID("txt_level", "###", string.Empty);
            }
        }
	 }	

    /// <summary>
    /// Shows the help box. Powers without an active disable overlay get sorting order 2, so their
    /// canvases draw above those with a lower order.
    /// </summary>
    void showHelp()
    {
        transform.Find("HelpContainer").gameObject.SetActive(true);
        foreach (Transform PowerTransform in PowerContainer.transform)
        {
            if (PowerTransform.name.Contains("Power") && !PowerTransform.Find("disable").gameObject.activeSelf)
            {
                PowerTransform.GetComponent<Canvas>().sortingOrder = 2;
            }
        }
        transform.Find("HelpContainer/HelpBox/helpText").GetComponent<LocaleText_UGUI>().SetLocaleTextID("txtBoostHint");
    }

    #region BOOST_LAYOUT

    /// <summary>
    /// Sets the layout.
    /// </summary>
    void SetLayout()
    {
        // The video button shows only on the newest event level, with a BoostScreen video ad ready
        // and an internet connection; Play moves to x = -120 to make room.
        if (GameController.Event_LastUnlokedLevel.ToString() == Constants.CurrentEventLevelNo && AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.BoostScreen,AdMobController.AdType.Video) && GameController.instance.isInternetAvailable())
        {
            thisTransform.Find("btn-video").gameObject.SetActive(true);
            Invoke("setTextvideo", 0.4f);
            thisTransform.Find("btn-Play").transform.localPosition = new Vector3(-120, thisTransform.Find("btn-Play").transform.localPosition.y, thisTransform.Find("btn-Play").transform.localPosition.z);
        }
    }
    /// <summary>
    /// Called 0.4 seconds after SetLayout shows the button.
    /// </summary>
    void setTextvideo()
    {
        thisTransform.Find("btn-video/txt-ok").GetComponent<LocaleText_UGUI>().SetLocaleTextID("txtFreePower");
    }

    /// <summary>
    ///  Sets the power status.
    /// </summary>
    /// <param name="power_id">Power identifier.</param>
    /// <param name="status">If set to <c>true</c> status.</param>
    void SetPowerStatus(int power_id, int status)
    {
        // Thin wrapper that stores the status in the game data; Start calls it before
        // SetPowerCount so the new status is read there.
        GameDataManager.instance.setPowerStatus(power_id, status);
    }

    #endregion BOOST_LAYOUT

    #region HINT_LAYOUT 

    /// <summary>
    /// Sets the loading tip.
    /// </summary>
    void SetLoadingTip()
    {

        // The image is set to full alpha before fading to 0.1 over 2.1 seconds, so every run
        // starts opaque. Themes other than Level_5 and Level_10 show no image.
        if (GameDataManager.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
        {
            thisLoading.Find("Level_5").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            thisLoading.Find("Level_5").gameObject.SetActive(true);
            thisLoading.Find("Level_5").GetComponent<Image>().DOFade(0.1f, 2.1f);
            return;
        }
        else if (GameDataManager.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_10.ToString())
        {
            thisLoading.Find("Level_10").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            thisLoading.Find("Level_10").gameObject.SetActive(true);
            thisLoading.Find("Level_10").GetComponent<Image>().DOFade(0.1f, 2.1f);

            return;
        }
    }

    /// <summary>
    /// Reads the level.
    /// </summary>
    void ReadLevel()
    {
        // Any theme other than Level_5 uses the Level10 folder. A Level_5 theme, slot 2 and level
        // 3 load "Xmls/Levels/Level5_2/Level-3".
        string levelDirectory = (GameDataManager.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString() ? "Level5" : "Level10") + "_" + Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.levelSlot;
        int levelId = Constants.CurrentEventLevelNo.TryParseInt(1);

        // The level number may be remapped through RandomlevelDetails to another file id.
        if (Singleton<TournamentManager>.Instance.RandomlevelDetails.Count > 0 && Singleton<TournamentManager>.Instance.RandomlevelDetails.ContainsKey(levelId))
        {
            levelId = Singleton<TournamentManager>.Instance.RandomlevelDetails[levelId];
        }

        // Always reports the level type as "Regular".
        XDocument xdoc_LevelDetails = XDocument.Parse(Resources.Load("Xmls/Levels/"+levelDirectory+"/Level-" + levelId).ToString());
        GamePlay.LevelType = "Regular";
        // Objectives is a comma list of booleans read by index. Index 6 or 7 selects a boss
        // container; otherwise indices 1 to 5 choose objective slots, and indices 1 and 2 are read
        // without a length check, so the list needs at least 3 entries.
        bool[] listData = xdoc_LevelDetails.Root.Element("Objectives").Value.Split(',').Select(bool.Parse).ToArray();
        // Index 6 is checked first, so a level with both flags shows only Boss1Container.
        if (listData.Length > 6 && listData[6])
        {
            isBossMode = true;
            ObjectiveBox.Find("Boss1Container").gameObject.SetActive(true);
        }
        else if (listData.Length > 7 && listData[7])
        {
            isBossMode = true;
            ObjectiveBox.Find("Boss2Container").gameObject.SetActive(true);
        }
        else
        {
            // Totals gathered from the level's BlockTag lists, used as the counts for jelly,
            // supports and the LiquorisIce order.
            int collectJelly = 0,supports=0,cokies=0;
            Transform ObjectiveContainer = ObjectiveBox.Find("ObjectiveContainer").transform;
            ObjectiveContainer.gameObject.SetActive(true);

			if (listData[1] || (listData.Length > 3 && listData[3]) || (listData.Length > 2 && listData[2]))
            {
                var coks = from blogTag in xdoc_LevelDetails.Descendants("BlockTag") select blogTag;
                foreach (var v in coks)
                {
                    string[] blocks = v.Value.Split(',');
                    foreach (var item in blocks)
                    {
                        int blockId = int.Parse("" + item);
                        // One block id can add to several totals. The list "4,3,12" gives
                        // collectJelly 1+2+2 = 5, supports 4+4+1 = 9 and cokies 0.
                        List<int> jLevels = new List<int>() { 4,7,10,13,19,22,25,28,31,37,40,43,45 };
                        List<int> jLevels2 = new List<int>() { 3,6,9,12,18,21,24,27,30,36,39,42,44 };
                        List<int> walnutLevel4 = new List<int>() { 12, 13, 14, 30, 31, 32 };
                        List<int> walnutLevel3 = new List<int>() { 9, 10, 11, 27, 28, 29 };
                        List<int> walnutLevel2 = new List<int>() { 6, 7, 8, 24, 25, 26 };
                        List<int> walnutLevel1 = new List<int>() { 3, 4, 5, 21, 22, 23 };
                        List<int> walnutLevelBig = new List<int>() { 18, 19, 20, 36, 37, 38 };
                        if (jLevels.Contains(blockId))
                            collectJelly++;
                        if (jLevels2.Contains(blockId))
                            collectJelly += 2;
                        if (walnutLevel4.Contains(blockId))
                            supports++;
                        if (walnutLevel3.Contains(blockId))
                            supports += 2;
                        if (walnutLevel2.Contains(blockId))
                            supports += 3;
                        if (walnutLevel1.Contains(blockId))
                            supports += 4;
                        if (walnutLevelBig.Contains(blockId))
                            cokies++;
                    }
                }
            }
            if (listData[1])
            {
                // Each objective takes the first inactive slot from objective-1 to objective-4.
                // Renaming the slot means later Find("objective-i") calls miss it, so later
                // objectives skip it.
                for (int i = 1; i <= 4; i++)
                {
                    Transform child = ObjectiveContainer.Find("objective-" + i);
                    if (child != null && !child.gameObject.activeSelf)
                    {
                         child.gameObject.SetActive(true);
                        child.name = "ObjJelly";
                        tk2dSprite thisSprite = child.Find("img-objective").GetComponent<tk2dSprite>();
                        thisSprite.SetSprite ("objLayer");
                        child.Find("txt-Count").GetComponent<TextMesh>().text = "x" + collectJelly;
                        break;
                    }
                }
            }
            if (listData.Length > 3 && listData[3])
            {
                for (int i = 1; i <= 4; i++)
                {
                    Transform child = ObjectiveContainer.Find("objective-" + i);
                    if (child != null && !child.gameObject.activeSelf)
                    {
                        child.gameObject.SetActive(true);
                        child.name = "ObjStone";
                        tk2dSprite thisSprite = child.Find("img-objective").GetComponent<tk2dSprite>();
                        thisSprite.SetSprite ("objWalnut");
                        child.Find("txt-Count").GetComponent<TextMesh>().text = "x" + supports;
                        break;
                    }
                }
            }
            if (listData[2])
            {
				// Orders/No and Orders/Counts are parallel lists, matched by index.
				List<int> orderNumbers = xdoc_LevelDetails.Root.Element("Orders").Element("No").Value.Split(',').Select(int.Parse).ToArray().ToList();
				List<int> orderCounts = xdoc_LevelDetails.Root.Element("Orders").Element("Counts").Value.Split(',').Select(int.Parse).ToArray().ToList();
                for (int i = 0; i < orderNumbers.Count; i++)
                {
                    bool isObjectiveFilled = false;
                    for (int j = 1; j <= 4; j++)
                    {
						// For the LiquorisIce order the count from the XML is replaced by the
						// cokies total.
						if (orderNumbers[i] == (int)GameConstants.BonusModeType.LiquorisIce) {
							orderCounts[i] = cokies;
						}
						Transform child = ObjectiveContainer.Find("objective-" + j);
                        if (child != null && !child.gameObject.activeSelf)
                        {
							child.gameObject.SetActive(true);
							child.name = "img-gameobjective-" + orderNumbers[i];
							setOrderSprite(child.Find("img-objective"), orderNumbers[i]);
                            child.Find("txt-Count").GetComponent<TextMesh>().text = "x" + orderCounts[i];
                            isObjectiveFilled = true;
                            break;
                        }
                    }
                    // Once no slot is free, the remaining orders are not shown.
                    if (!isObjectiveFilled)
                    {
                        break;
                    }
                }
            }
            // The princess objective needs the IsPrincessObj node set to true and no boss mode;
            // its count is the number of entries in PrincessBlockX.
            if (listData.Length > 4 && listData[4])
            {
                bool IsPrincessObj = false;
                XElement princessObjNode = xdoc_LevelDetails.Root.Element("IsPrincessObj");
                if (princessObjNode != null)
                {
                    IsPrincessObj = bool.Parse(princessObjNode.Value);
                }
                if (isBossMode)
                {
                    IsPrincessObj = false;
                }
                if (IsPrincessObj)
                {
                    List<int> princessDataList = xdoc_LevelDetails.Root.Element("PrincessBlockX").Value.Split(',').Select(int.Parse).ToArray().ToList();

                    for (int j = 1; j <= 4; j++)
                    {
                        Transform child = ObjectiveContainer.Find("objective-" + j);
                        if (child != null && !child.gameObject.activeSelf)
                        {
                            child.gameObject.SetActive(true);
                            child.name = "ObjPrincess";
                            child.Find("img-objective").GetComponent<tk2dSprite>().SetSprite("bird-1"); 
                            child.Find("txt-Count").GetComponent<TextMesh>().text = "x" + princessDataList.Count;
                            break;
                        }
                    }
                }
            }
            if (listData.Length > 5 && (listData[5]))
            {
                // The ingredient count is read directly from the Ingredient element.
                int NumIngredients = int.Parse(xdoc_LevelDetails.Root.Element("Ingredient").Value);
                for (int j = 1; j <= 4; j++)
                {
                    Transform child = ObjectiveContainer.Find("objective-" + j);
                    if (child != null && !child.gameObject.activeSelf)
                    {
                        child.gameObject.SetActive(true);
                        child.name = "ObjIng";
                        child.Find("img-objective").GetComponent<tk2dSprite>().SetSprite("objFish");
                        child.Find("txt-Count").GetComponent<TextMesh>().text = "x" + NumIngredients;
                        break;
                    }
                }
            }
            // Counts the active slots to centre the row at one-unit spacing: 4 slots give -1.5,
            // -0.5, 0.5 and 1.5, 3 give -1, 0 and 1, 2 give ±0.5, and 1 gives 0. It moves the
            // first n children by index, matching the objective-1 to objective-4 fill order.
            int activeObjectives = 0;
            foreach (Transform Obj in ObjectiveContainer) 
            {
                if(Obj.gameObject.activeSelf)
                    activeObjectives++;
            }
            if (activeObjectives == 4)
            {
                ObjectiveContainer.GetChild(0).transform.localPosition = new Vector3(-1.5f, ObjectiveContainer.GetChild(0).transform.localPosition.y, ObjectiveContainer.GetChild(0).transform.localPosition.z);
                ObjectiveContainer.GetChild(1).transform.localPosition = new Vector3(-0.5f, ObjectiveContainer.GetChild(1).transform.localPosition.y, ObjectiveContainer.GetChild(1).transform.localPosition.z);
                ObjectiveContainer.GetChild(2).transform.localPosition = new Vector3(0.5f, ObjectiveContainer.GetChild(2).transform.localPosition.y, ObjectiveContainer.GetChild(2).transform.localPosition.z);
                ObjectiveContainer.GetChild(3).transform.localPosition = new Vector3(1.5f, ObjectiveContainer.GetChild(3).transform.localPosition.y, ObjectiveContainer.GetChild(3).transform.localPosition.z);
            }
            else if (activeObjectives == 3)
            {
                ObjectiveContainer.GetChild(0).transform.localPosition = new Vector3(-1f, ObjectiveContainer.GetChild(0).transform.localPosition.y, ObjectiveContainer.GetChild(0).transform.localPosition.z);
                ObjectiveContainer.GetChild(1).transform.localPosition = new Vector3(0f, ObjectiveContainer.GetChild(1).transform.localPosition.y, ObjectiveContainer.GetChild(1).transform.localPosition.z);
                ObjectiveContainer.GetChild(2).transform.localPosition = new Vector3(1f, ObjectiveContainer.GetChild(2).transform.localPosition.y, ObjectiveContainer.GetChild(2).transform.localPosition.z);
            }
            else if (activeObjectives == 2)
            {
                ObjectiveContainer.GetChild(0).transform.localPosition = new Vector3(-0.5f, ObjectiveContainer.GetChild(0).transform.localPosition.y, ObjectiveContainer.GetChild(0).transform.localPosition.z);
                ObjectiveContainer.GetChild(1).transform.localPosition = new Vector3(0.5f, ObjectiveContainer.GetChild(1).transform.localPosition.y, ObjectiveContainer.GetChild(1).transform.localPosition.z);
            }
            else if (activeObjectives == 1)
            {
                ObjectiveContainer.GetChild(0).transform.localPosition = new Vector3(0f, ObjectiveContainer.GetChild(0).transform.localPosition.y, ObjectiveContainer.GetChild(0).transform.localPosition.z);

            }
        }
    }

    /// <summary>
    /// Sets the order sprite.
    /// </summary>
    /// <param name="t">T.</param>
    /// <param name="i">The index.</param>
    void setOrderSprite(Transform t, int i)
    {
        // Maps an order type number to a sprite name. Numbers not listed, such as 8 to 16, 36 or
        // above 39, leave the sprite unchanged.
        if(i==0)
        {
			t.GetComponent<tk2dSprite>().SetSprite ("Candy_1");
        }
        else if( i==1)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("Candy_2");
        }
        else if( i==2)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("Candy_3");
        }
         else if( i==3)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("Candy_4");
        }
        else if( i==4)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("Candy_5");
        }
        else if( i==5)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("Candy_6");
        }
        else if( i==6)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("Candy_7");
        }
        else if( i==7)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("jam");
        }
        else if( i==17)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objArrow");
        }
        else if( i==18)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objGranade");
        }
        else if( i==19)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("butterfly");
        }
        else if( i==20)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objSurprisePower");
        }
        else if( i==21)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("Licorice");
        }
        else if( i==22)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objHoneyComb");
        }
        else if( i==23)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objKey");
        }
        else if( i==24)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objLock");
        }
        else if( i==25)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("SpecialCandy");
        }
        else if( i==26)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("bugPositive");
        }
        else if( i==27)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("bugNagative");
        }
        else if( i==28)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("eggPositive");
        }
        else if( i==29)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("eggNegative");
        }
        else if( i==30)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objObjectB");
        }
        else if( i==31)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objObjectA");
        }
        else if( i==32)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objSixLayer");
        }
        else if( i==33)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objRinggg");
        }
        else if( i==34)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objParachute");
        }
        else if( i==35)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objCandyBag");
        }
		else if( i==37)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objButterflyObj");
		}
		else if( i==38)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objBubbleFish");
		}
		else if( i==39)
		{
			t.GetComponent<tk2dSprite>().SetSprite ("objRobot");
		}
    }

    #endregion HINT_LAYOUT

	/// <summary>
	/// Acts only while a Level_5 tournament is active. With the newest unlocked level at 3, level-1
	/// and level-2 get the completed icon and a check, level-3 gets the current icon, and higher
	/// levels hide their enable image.
	/// </summary>
	public void DisplayLevelStatus(){
		if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains (TournamentTypes.Level_5)) {
			foreach (Transform t in LevelContainer.Find ("Level-Back")) {
				if (t.name.Contains ("level-")) {
					// A name whose number does not parse gives 0, and that node is left untouched.
					int levelcount = t.name.Split('-')[1].TryParseInt(0);
					if (levelcount != 0) {
						
						// Each state also gets its own outline colour on the level text.
						if (levelcount < GameController.Event_LastUnlokedLevel) {
							t.Find ("enable").gameObject.SetActive (true);
							t.Find ("checkMark").gameObject.SetActive (true);
							t.Find ("enable").GetComponent<Image> ().sprite = icon_CompletedLevel;
							t.Find ("txt-level").GetComponent<Outline> ().effectColor = new Color (0.4117647f, 0.18039216f, 0.6156863f);
						} else if (levelcount == GameController.Event_LastUnlokedLevel) {
							t.Find ("enable").gameObject.SetActive (true);
							t.Find ("checkMark").gameObject.SetActive (false);
							t.Find ("enable").GetComponent<Image> ().sprite = icon_CurrentLevel;
							t.Find ("txt-level").GetComponent<Outline> ().effectColor = new Color (0f, 0.41568628f, 0f);
						} else {
							t.Find ("enable").gameObject.SetActive (false);
							t.Find ("checkMark").gameObject.SetActive (false);
							t.Find ("txt-level").GetComponent<Outline> ().effectColor = new Color (0.2784314f, 0.2784314f, 0.2784314f);
						}
					}
				}
			}
		}
	}
}
