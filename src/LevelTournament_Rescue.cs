/*
 * Shows the rescue popup offered after a level is lost. The player can continue by paying coins or
 * by watching a rewarded video; otherwise the level is reported as failed. OnEnable pauses the
 * game, subscribes to ad, orientation and offer events, and marks the event level path. Start sets
 * the coin price from how many rescues were already used, and setRescueData lays out the remaining
 * objectives. Either rescue path resets the GamePlay and GameProcess flags, adds moves and
 * restarts the timer before closing. OnDisable then opens the shop, unpauses the game after a
 * rescue, or reports the failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_Rescue : MonoBehaviour
{
    GamePlay ccms;
    GameProcess gPro;

    public Transform ObjectiveContainer;
    public GameObject CircleContainer;
    public bool CheckForCoinValue;

    private List<objectiveStatus> objList;
    private string remainingObjString;
    /// <summary>
    /// Copy of objList with achieved objectives removed, so it holds only the objectives still
    /// drawn; SetObjectives indexes into it.
    /// </summary>
    private List<objectiveStatus> tempList;
    private int coinsToRescue;
    /// <summary>
    /// Set by either rescue path; OnDisable and OnClosingThisScreen read it to skip the
    /// level-failed report.
    /// </summary>
    public bool isRescued;
    /// <summary>
    /// Set before closing when the player needs coins, so OnDisable spawns the shop instead of
    /// reporting a failure.
    /// </summary>
    bool doOpenShopScreen = false;
    bool doOpenSpecialScreen = false;
    Transform thisTransform;
    public Text Timer_text;
    public AudioClip tictacSound, rescueStart;
    /// <summary>
    /// Moves granted per rescue: three for a video, five for coins.
    /// </summary>
    int MovesOnVideo = 3, MovesOnCoins = 5;

    int timer = 15;

    public Text offText;

    /// <summary>
    /// Tags each rescue press. The threshold coroutines compare their captured number with it, so
    /// only the latest request's timeout acts, and incrementing it voids older ones.
    /// </summary>
    int totalRequests = 0;

    [Header("Event fields")]
    public Transform LevelContainer;
    public Sprite icon_CurrentLevel, icon_CompletedLevel;
    #region Unity Functions
    void Awake()
    {
        // Plays the rescue-start clip at once when sound is on, then starts the AudioSource's own
        // clip one second later if music is on.
        StartCoroutine("soundPlay");
        // Cached here so Start, SpecialOfferStatus and setRescueData can find the buttons and
        // containers under it.
        thisTransform = transform.Find("PopupBox/background");
    }

    IEnumerator soundPlay()
    {
        if (GameController.instance.isSoundEnabled)
        {
            GetComponent<AudioSource>().PlayOneShot(rescueStart);
        }
        yield return new WaitForSeconds(1.0f);
        if (GameController.instance.isMusicEnabled)
            GetComponent<AudioSource>().Play();
    }

    void Start()
    {
        // Price table: zero or fewer earlier rescues cost 12, each further use adds 3, capped at
        // 30 from six uses on; for example, two earlier rescues give 18.
        if (Constants.isRescueUsed < 1)// 1
        {
            coinsToRescue = 12;
        }
        else if (Constants.isRescueUsed == 1)//2
        {
            coinsToRescue = 15;
        }
        else if (Constants.isRescueUsed == 2)//3
        {
            coinsToRescue = 18;
        }
        else if (Constants.isRescueUsed == 3)//4
        {
            coinsToRescue = 21;
        }
        else if (Constants.isRescueUsed == 4)//5
        {
            coinsToRescue = 24;
        }
        else if (Constants.isRescueUsed == 5)//6
        {
            coinsToRescue = 27;
        }
        else if (Constants.isRescueUsed >= 6)//7
        {
            coinsToRescue = 30;
        }
        GamePlay.instance.StopHighlightingPower();
        // Cached so both rescue paths can reset the level state on these components.
        ccms = GamePlayController.instance.GamePlayRoot.GetComponent<GamePlay>();
        gPro = GamePlayController.instance.GamePlayRoot.GetComponent<GameProcess>();

        thisTransform.Find("btn-rescue").Find("coin").Find("count").GetComponent<Text>().text = coinsToRescue.ToString();
    }
    
    void timeUp()
    {
    }

    void UpdateMask(float count)
    {
    }


    void OnEnable()
    {
        AdMobController.OnAdVideoCompleted += SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed += SupersonicAds_OnAdVideoFailed;
        // The game stays paused and the background music stopped while the popup is up; each
        // rescue path restarts the music.
        GameController.instance.isGamePaused = true;
        doOpenShopScreen = false;
        GameController.instance.BackgroundMusic.Stop();
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        // Applies the current orientation right away rather than waiting for the next change
        // event.
        OnOrientationChanged(OrientationDetector.instance.currentOrientation);
        InAppoffersManager.InAppOfferStatus += SpecialOfferStatus;
        DisplayLevelStatus();
    }

    public void DisplayLevelStatus()
    {
        // Runs only while the Level_5 tournament is active and a container is assigned. Children
        // named "level-N" are read by taking N after the first hyphen, and a result of 0 is
        // skipped. With last unlocked level 3, level-2 gets the completed icon, check mark and
        // purple outline; level-3 gets the current icon and a green outline; level-4 is hidden
        // with a grey outline.
        if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5) && LevelContainer != null)
        {
            foreach (Transform _curtain in LevelContainer.Find("Level-Back"))
            {
                if (_curtain.name.Contains("level-"))
                {
                    int _levelNum = _curtain.name.Split('-')[1].TryParseInt();
                    if (_levelNum != 0)
                    {
                        if (_levelNum < GameController.Event_LastUnlokedLevel)
                        {
                            _curtain.Find("enable").gameObject.SetActive(true);
                            _curtain.Find("checkMark").gameObject.SetActive(true);
                            _curtain.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
                            _curtain.Find("txt-level").GetComponent<Outline>().effectColor = new Color(105f / 255f, 46f / 255f, 157f / 255f);
                        }
                        else if (_levelNum == GameController.Event_LastUnlokedLevel)
                        {
                            _curtain.Find("enable").gameObject.SetActive(true);
                            _curtain.Find("checkMark").gameObject.SetActive(false);
                            _curtain.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
                            _curtain.Find("txt-level").GetComponent<Outline>().effectColor = new Color(  0f, 106f / 255f,0f);
                        }
                        else
                        {
                            _curtain.Find("enable").gameObject.SetActive(false);
                            _curtain.Find("checkMark").gameObject.SetActive(false);
                            _curtain.Find("txt-level").GetComponent<Outline>().effectColor = new Color(71f / 255, 71f / 255, 71f / 255); ;
                        }
                    }
                }

            }
        }
    }
    
    void SpecialOfferStatus(bool arg1, int arg2)
    {
        // Any offer status, whatever its arguments, hides the special offer button.
        thisTransform.Find("btn-specialOffer").gameObject.SetActive(false);
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
    }

    void OnDisable()
    {
        AdMobController.OnAdVideoCompleted -= SupersonicAds_OnAdVideoCompleted;
        AdMobController.OnAdVideoFailed -= SupersonicAds_OnAdVideoFailed;
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
        InAppoffersManager.InAppOfferStatus -= SpecialOfferStatus;
        // The shop takes precedence. Otherwise, unless doOpenSpecialScreen is set, the close
        // either reports the failure or, after a rescue, unpauses the game.
        if (doOpenShopScreen)
        {
            GameObject ScreenBeahvior = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/ShopScreen", false, false);
            // Stores this popup's name so the shop knows which screen opened it.
            ScreenBeahvior.GetComponent<s_ShopScreen>().LastOpenedScreen = name;
            GameController.instance.PushWindow(ScreenBeahvior);
        }
        else if (!doOpenSpecialScreen)
        {
            if (!isRescued)
            {
                OnClosingThisScreen();
            }
            else
                GameController.instance.isGamePaused = false;
        }
    }

    void SupersonicAds_OnAdVideoFailed() // when you fail watching video
    {
        DataBaseManager.instance.UpdateAdViewData(DataBaseManager.AdResponse.Failed);
    }

    void SupersonicAds_OnAdVideoCompleted() //To check rescue status
    {
        DataBaseManager.instance.UpdateAdViewData(DataBaseManager.AdResponse.Completed);
        // Set before VideoWatchCompleted runs the rescue.
        GamePlay.instance.doShowRescueVideo = true;
        VideoWatchCompleted();
    }

    #endregion

    #region UI Events

    public void OnClosePressed(Transform ClickedButton)
    {
        if (GameController.instance.isTouchAvailable()) // To check for Valid touch
        {
            // Each press handler blocks touch for 0.6 seconds against repeated presses, shows the
            // touch effect, and then delays the action by Invokedelay.
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ClickedButton, true);
            Invoke("OnCloseButtonPressed", GameController.instance.Invokedelay);
        }
    }

    public void OnRescuePressed(Transform ClickedButton)
    {
        if (GameController.instance.isTouchAvailable()) // To check for Valid touch
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ClickedButton, true);
            // Each press gets a fresh request number, which is passed to the coroutine.
            totalRequests++;
            StartCoroutine("GetDataFromServer", totalRequests);
        }
    }

    public void OnVideoPressed(Transform ClickedButton)
    {
        if (GameController.instance.isTouchAvailable()) // To check for Valid touch
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ClickedButton, true);
            Invoke("OnVideoButtonPressed", GameController.instance.Invokedelay);
        }
    }

    public void OnCoinPressed(Transform ClickedButton)
    {
        if (GameController.instance.isTouchAvailable()) // To check for Valid touch
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ClickedButton, true);
            Invoke("OnCoinButtonPressed", GameController.instance.Invokedelay);
        }
    }

    void OnCoinButtonPressed()
    {
        // Flagged before closing so that OnDisable opens the shop instead of reporting a failure.
        doOpenShopScreen = true;
        OnCloseButtonPressed();
        if (GameController.instance.isMusicEnabled)
            GameController.instance.BackgroundMusic.Play();
    }

    void OnVideoButtonPressed()
    {
        // Without internet no video is requested; a note is shown and touch is blocked for a
        // second.
        if (GameController.instance.isInternetAvailable())
        {
            AdMobController.Instance.ShowRewardedVideo(AdMobController.AdPlacement.Rescue);
        }
        else
        {
            GameController.instance.DisableTouchForDelay(1f);
            GameController.instance.ShowMessage("txt_note", "common_msg_1", false);
        }

    }

    void OnClosingThisScreen()
    {
        if (!isRescued)
        {
            // Win type is "Time" for time-mode levels and "Move" otherwise. It is reported with
            // the level number, the score and the remaining-objective string saved by
            // setRescueData; int.Parse throws if LevelNo is not an integer.
            string _winType = "Time";
            if (ccms.mode.Equals("Time"))
            {
                _winType = "Time";
            }
            else
            {
                _winType = "Move";
            }
            GamePlayController.instance.OnLevelFailed(new LevelFailedData(int.Parse(Constants.LevelNo), ccms.levelScore, _winType, 0, GameController.instance.objList, remainingObjString));
        }
    }

    void SetObjectives(Transform obj, int Id, float Xpos)
    {
        tk2dSprite sprite = obj.Find("obj").GetComponent<tk2dSprite>();
        // The sprite is taken from the objective's name. A counter of zero or less is hidden;
        // otherwise it is shown as text, and the slot is moved to Xpos keeping its y and z.
        sprite.spriteId = sprite.GetSpriteIdByName(tempList[Id].objName);
        Transform objCounter = obj.Find("objCounter");
        // Unlike the TryParse in setRescueData, int.Parse here throws on a non-numeric counter.
        if (int.Parse(tempList[Id].objCounter) <= 0)
        {
            objCounter.gameObject.SetActive(false);
        }
        else
        {
            objCounter.GetComponent<EasyFontTextMesh>().text = tempList[Id].objCounter;
        }
        sprite = null;
        bool status = tempList[Id].objStatus;
        if (status)
        {
            sprite.scale = new Vector3(0.3f, 0.3f, 1f);
            sprite.SetSprite("done");
        }
        obj.transform.localPosition = new Vector3(Xpos, obj.localPosition.y, obj.localPosition.z);
        obj.gameObject.SetActive(true);
    }

    public void setRescueData(LevelRescueData rescueData)
    {
        remainingObjString = rescueData.remainingObjString;
        // Hides every slot first, so slots from an earlier layout do not linger.
        for (int i = 0; i < ObjectiveContainer.childCount; i++)
        {
            ObjectiveContainer.GetChild(i).gameObject.SetActive(false);
        }
        objList = rescueData.objectives;
        tempList = new List<objectiveStatus>(objList);


        List<objectiveStatus> achievedobjectives = new List<objectiveStatus>();
        int remainingObjCount = 0;

        // Sums the counters of unachieved objectives, with unparseable counters counting as zero;
        // for example, "3" and "4" give 7.
        foreach (var eachObj in objList)
        {
            if (eachObj.objStatus)
            {
                achievedobjectives.Add(eachObj);
            }
            else
            {
                int tempCount = 0;
                int.TryParse(eachObj.objCounter, out tempCount);
                remainingObjCount += tempCount;
            }
        }
        // More than five items left, or boss mode, shows CircleContainer. Otherwise ObjBox shows
        // one slot per unachieved objective, so the total of 7 above picks the circle view.
        if (remainingObjCount > 5 || GamePlay.instance.bossMode > 0)
        {
            thisTransform.Find("CircleContainer").gameObject.SetActive(true);
        }
        else
        {
            thisTransform.Find("ObjBox").gameObject.SetActive(true);
            for (int i = 0; i < achievedobjectives.Count; i++)
            {
                // Strips achieved objectives so tempList indexes match the slots filled below.
                tempList.Remove(achievedobjectives[i]);
            }
            
            if (tempList != null)
            {
            if (tempList.Count > 0)
            {
                // Slots are centred on x = 0: one at 0; two at -1 and 1; three at -1.5, 0 and 1.5;
                // four at -1.5, -0.5, 0.5 and 1.5. Five or more fill no slot.
                if (tempList.Count == 1)
                {
                    Transform obj = ObjectiveContainer.Find("objBg1");
                    SetObjectives(obj, 0, 0f);
                }
                else if (tempList.Count == 2)
                {
                    Transform obj;
                    obj = ObjectiveContainer.Find("objBg1");
                    SetObjectives(obj, 0, -1f);
                    obj = ObjectiveContainer.Find("objBg2");
                    SetObjectives(obj, 1, 1f);
                }
                else if (tempList.Count == 3)
                {
                    Transform obj;
                    obj = ObjectiveContainer.Find("objBg1");
                    SetObjectives(obj, 0, -1.5f);
                    obj = ObjectiveContainer.Find("objBg2");
                    SetObjectives(obj, 1, 0f);
                    obj = ObjectiveContainer.Find("objBg3");
                    SetObjectives(obj, 2, 1.5f);
                }
                else if (tempList.Count == 4)
                {
                    Transform obj;
                    obj = ObjectiveContainer.Find("objBg1");
                    SetObjectives(obj, 0, -1.5f);
                    obj = ObjectiveContainer.Find("objBg2");
                    SetObjectives(obj, 1, -0.5f);
                    obj = ObjectiveContainer.Find("objBg3");
                    SetObjectives(obj, 2, 0.5f);
                    obj = ObjectiveContainer.Find("objBg4");
                    SetObjectives(obj, 3, 1.5f);
                }
            }
            }
        }
    }
    #endregion

    #region getactivityFromServer

    IEnumerator GetDataFromServer(int requestCount)
    {
        // Waits the same Invokedelay the other buttons use, then handles the press with its
        // request number.
        yield return new WaitForSeconds(GameController.instance.Invokedelay);
        OnRescueButtonPressed(requestCount);
    }

    IEnumerator ThresholdForGetUserData(int requestCount)
    {
        // If no newer request came within DefaultRequestTime, bumps the counter to void this one,
        // hides the loading indicator and shows the note.
        yield return new WaitForSeconds(DataBaseManager.DefaultRequestTime);
        if (requestCount == totalRequests)
        {
            totalRequests++;
            DataBaseManager.instance.DisableCommonLoading();
            GameController.instance.ShowMessage("txt_note", "common_msg_1", false);
        }
    }

    #endregion

    void OnRescueButtonPressed(int requestCount)
    {
        // With enough coins the price is deducted and the display refreshed; for example, 20 coins
        // at a price of 18 leave 2. Otherwise the shop is flagged and the popup closed.
        if (GameController.Coins >= coinsToRescue)
        {
            isRescued = true;
            GameController.instance.LogFlurryEvent("Rescue_Used", "1_Rescue_Used", Constants.LevelNo);
            GameController.Coins -= coinsToRescue;
            GameController.instance.UpdateGameCurrencyFromConstans(0);
            RescueSuccessfull();
        }
        else {
            doOpenShopScreen = true;
            OnCloseButtonPressed();
            if (GameController.instance.isMusicEnabled)
                GameController.instance.BackgroundMusic.Play();
        }
    }

    IEnumerator ThresholdForCoinsUpdate(int requestCount)
    {
        yield return new WaitForSeconds(DataBaseManager.DefaultRequestTime);
        // If no newer request arrived in time, returns the price to the coins, refreshes the
        // display and shows the note.
        if (requestCount == totalRequests)
        {
            totalRequests++;
            GameController.Coins += coinsToRescue;
            GameController.instance.UpdateGameCurrencyFromConstans(0);
            DataBaseManager.instance.DisableCommonLoading();
            GameController.instance.ShowMessage("txt_note", "common_msg_1", false);
        }
    }

    void RescueSuccessfull()
    {
        // Adds this price to the running spent-coin total kept in PlayerPrefs.
        int _spentCoin = PlayerPrefs.GetInt("SpentCoinStatus", 0);
        _spentCoin += coinsToRescue;
        PlayerPrefs.SetInt("SpentCoinStatus", _spentCoin);
        GameDataManager.instance.UpdateTotalSpentCoinsInLevel(coinsToRescue);
        FirebaseController.analytics.LogVirtualCurrencySpent(VirtualCurrency.Coin, VirtualItem.Rescue, coinsToRescue);
        GamePlay.instance.StartHighlightingPower();
        // Started on the GamePlay component, so Unity does not stop it when this popup is
        // disabled.
        ccms.StartCoroutine("MoveIncrease", MovesOnCoins);
        // Raising the count makes the next rescue cost more in Start.
        Constants.isRescueUsed += 1;
        // Clears the end-of-level flags so the level can end again after the added moves; the boss
        // joker is reset only in boss mode.
        gPro.levelResultCalled = false;
        ccms.gameOver = false;
        ccms.gameComplete = false;
        if (ccms.bossMode > 0) ccms.joker.GetComponent<jokerScript>().resetJoker();
        ccms.askedOnce = false;
        ccms.sugerCrushComplete = false;
        gPro.levelResultCalled = false;
        ccms.startTimer();
        GameController.instance.OnCloseButtonPressed(true);
        if (GameController.instance.isMusicEnabled)
            GameController.instance.BackgroundMusic.Play();
        gPro.StartHint();
    }

    void VideoWatchCompleted()
    {
        // Zero scale hides the popup at once, before the window is closed.
        transform.localScale = new Vector3(0f, 0f, 0f);
        isRescued = true;
        GamePlay.instance.StartHighlightingPower();
        // The video path grants MovesOnVideo, fewer than the MovesOnCoins given for a paid rescue;
        // otherwise it mirrors RescueSuccessfull without the coin bookkeeping.
        ccms.StartCoroutine("MoveIncrease", MovesOnVideo);
        Constants.isRescueUsed += 1;
        gPro.levelResultCalled = false;
        ccms.gameOver = false;
        ccms.gameComplete = false;
        if (ccms.bossMode > 0) ccms.joker.GetComponent<jokerScript>().resetJoker();
        ccms.askedOnce = false;
        ccms.sugerCrushComplete = false;
        gPro.levelResultCalled = false;
        ccms.startTimer();
        GameController.instance.OnCloseButtonPressed(true);
        if (GameController.instance.isMusicEnabled)
            GameController.instance.BackgroundMusic.Play();
        gPro.StartHint();
    }

    void OnCloseButtonPressed()
    {
        GameController.instance.OnCloseButtonPressed(true); // On Close pressed
    }

}
