/*
 * Drives the level-failed popup for level tournaments. OnEnable subscribes the back-button
 * handler, caches the GamePlay component in ccms, pulses the retry button, starts this popup's
 * music and, for Level_5, draws the level path. SetDataToXml then fills the popup from a
 * LevelFailedData: for Level_10 it lays out up to four objective slots or a boss panel, and bumps
 * the level's retry count in the event XML. It ends by animating the score and enabling touch.
 * Each footer button gates on touch availability, briefly disables touch and closes the popup
 * after a delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using UnityEngine.UI;
using System;

#pragma warning disable 0218
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0168
public class LevelTournament_LevelFailed : MonoBehaviour
{

    /// <summary>
    /// Carries an s_ScoreAnimation component; SetDataToXml hands it the score and starts the
    /// animation.
    /// </summary>
    public Text txtScore;
    public Text txtReason;
    /// <summary>
    /// Parsed in OnEnable from Constants.CurrentEventLevelNo, with 1 passed as the fallback, and
    /// used to mark the failed level on the Level_5 path.
    /// </summary>
    int CurrentLevel = 1;
    int currentLevel_no;

    /// <summary>
    /// Objectives from the failed data; SetObjectives indexes into it by slot position.
    /// </summary>
    List<objectiveStatus> objList;
    string remainingObjString;

    /// <summary>
    /// Holds the slots objBg1 to objBg4, which SetDataToXml hides and then reactivates one per
    /// objective.
    /// </summary>
    public Transform ObjectiveContainer;

    #region audio clip
    public AudioClip plsTryAgain;
    public Transform GirlContainer;
    public AudioClip BGSound;
    #endregion
    #region Event variables 

    [Header("Event fields")]
    public Transform LevelContainer;
    public Sprite icon_CurrentLevel;
    public Sprite icon_CompletedLevel;

    #endregion

    /// <summary>
    /// Set only in OnEnable, so SetDataToXml depends on the popup having been enabled before it
    /// reads bossMode.
    /// </summary>
    GamePlay ccms;

    bool show;

    /// <summary>
    /// Only when music is enabled does this stop the shared background music and play BGSound on
    /// this object's AudioSource; otherwise neither track changes.
    /// </summary>
    void playBgSound()
    {
        if (GameController.instance.isMusicEnabled)
        {
            GameController.instance.BackgroundMusic.Stop();
            GetComponent<AudioSource>().clip = BGSound;
            GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Fills one slot from objList[Id] with the objective sprite, counter text and a done or cancel
    /// icon, then moves the slot to x = Xpos, keeping y and z, and shows it. Nothing happens unless
    /// the running special theme equals the Level_10 name, so a slot stays hidden when that check
    /// disagrees with the caller's tournament-type check.
    /// </summary>
    void SetObjectives(Transform obj, int Id, float Xpos)
    {
        if (GameDataManager.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_10.ToString())
        {
            tk2dSprite rmSprite = obj.Find("obj").GetComponent<tk2dSprite>();
            rmSprite.spriteId = rmSprite.GetSpriteIdByName(objList[Id].objName);

            Transform counter = obj.Find("objCounter");
            Transform icon = obj.Find("status");
            counter.GetComponent<EasyFontTextMesh>().text = objList[Id].objCounter;

            // The counter must be numeric or int.Parse throws. For example, with counter "0" and a
            // completed status, the counter is hidden and the icon moves up to y 0.8 to take its
            // place.
            if (int.Parse(objList[Id].objCounter) <= 0 && objList[Id].objStatus)
            {
                counter.gameObject.SetActive(false);
                icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, 0.8f, icon.transform.localPosition.z);
            }

            rmSprite = icon.GetComponent<tk2dSprite>();
            bool isComplete = objList[Id].objStatus;

            // The done icon is drawn at 0.3 scale and the cancel icon at full scale, so each
            // branch sets the scale explicitly and a reused slot does not keep the other state's
            // size.
            if (isComplete == true)
            {

                rmSprite.scale = new Vector3(0.3f, 0.3f, 1);
                rmSprite.SetSprite("done");
            }
            else
            {
                rmSprite.scale = new Vector3(1, 1, 1);

                rmSprite.SetSprite("cancel");
            }
            obj.transform.localPosition = new Vector3(Xpos, obj.localPosition.y, obj.localPosition.z);
            obj.gameObject.SetActive(true);
            counter.GetComponent<EasyFontTextMesh>().text = objList[Id].objCounter;
        }
    }

    /// <summary>
    /// Runs the event-XML and objective work only when the current tournament is Level_10. The
    /// score animation and touch re-enable at the end run for every tournament type.
    /// </summary>
    public void SetDataToXml(LevelFailedData failed_Data)
    {

        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_10)
        {

            remainingObjString = failed_Data.remainingObjString;
            // Looks up the event node for this level and theme, creating it when it is missing.
            XElement data = GameDataManager.instance.GetEventlevelNode(failed_Data.levelNo, GameDataManager.instance.GetCurrentRunningSpecialTheme());
            int retryCounter = 0;
            if (data == null)
            {
                data = GameDataManager.instance.CreateEventLevelNode(failed_Data.levelNo, 1, GameDataManager.instance.GetCurrentRunningSpecialTheme());
            }
            if (data != null)
            {
                retryCounter = int.Parse(data.Attribute("retry").Value);
            }

            // A bossMode of 0 shows the objectives and the girl background. Any other value shows
            // the boss panel: 1 selects Boss, and every other nonzero value selects Boss2.
            if (ccms.bossMode == 0)
            {
                ObjectiveContainer.gameObject.SetActive(true);
                transform.Find("background/img-girl-bg").gameObject.SetActive(true);
                transform.Find("background/BossMode").gameObject.SetActive(false);

                // Every slot is hidden first so that slots left over from a longer earlier list do
                // not linger.
                for (int i = 0; i < ObjectiveContainer.childCount; i++)
                {
                    ObjectiveContainer.GetChild(i).gameObject.SetActive(false);
                }

                objList = failed_Data.objectives;

                // Counts 1 to 4 are centred around x = 0, for example 2 → −1 and 1, 3 → −1.5, 0
                // and 1.5, and 4 → −1.5 to 1.5 in steps of 1. A list longer than four leaves every
                // slot hidden.
                if (objList != null && objList.Count > 0)
                {
                    if (objList.Count == 1)
                    {
                        Transform objSet1 = ObjectiveContainer.Find("objBg1");
                        SetObjectives(objSet1, 0, 0);

                    }
                    else if (objList.Count == 2)
                    {
                        Transform objSet1 = ObjectiveContainer.Find("objBg1");
                        SetObjectives(objSet1, 0, -1);

                        objSet1 = ObjectiveContainer.Find("objBg2");
                        SetObjectives(objSet1, 1, 1);
                    }
                    else if (objList.Count == 3)
                    {
                        Transform objSet1 = ObjectiveContainer.Find("objBg1");
                        SetObjectives(objSet1, 0, -1.5f);

                        objSet1 = ObjectiveContainer.Find("objBg2");
                        SetObjectives(objSet1, 1, 0);

                        objSet1 = ObjectiveContainer.Find("objBg3");
                        SetObjectives(objSet1, 2, 1.5f);
                    }
                    else if (objList.Count == 4)
                    {
                        Transform objSet1 = ObjectiveContainer.Find("objBg1");
                        SetObjectives(objSet1, 0, -1.5f);

                        objSet1 = ObjectiveContainer.Find("objBg2");
                        SetObjectives(objSet1, 1, -0.5f);

                        objSet1 = ObjectiveContainer.Find("objBg3");
                        SetObjectives(objSet1, 2, 0.5f);

                        objSet1 = ObjectiveContainer.Find("objBg4");
                        SetObjectives(objSet1, 3, 1.5f);
                    }

                }

            }
            else
            {
                ObjectiveContainer.gameObject.SetActive(false);
                transform.Find("background/img-girl-bg").gameObject.SetActive(false);

                var boss = transform.Find("background/BossMode");
                boss.gameObject.SetActive(true);
                if (ccms.bossMode == 1)
                {
                    boss.Find("Boss").gameObject.SetActive(true);
                    boss.Find("Boss2").gameObject.SetActive(false);
                }
                else
                {
                    boss.Find("Boss").gameObject.SetActive(false);
                    boss.Find("Boss2").gameObject.SetActive(true);
                }
            }

            currentLevel_no = failed_Data.levelNo;
            // Fetches or creates the same node again, marks its status "1", adds one to its retry
            // count (for example "2" becomes "3"), saves the event XML and clears the rescue flag.
            // The retry attribute must exist and be numeric.
            XElement eventData = GameDataManager.instance.GetEventlevelNode(failed_Data.levelNo, GameDataManager.instance.GetCurrentRunningSpecialTheme());
            if (eventData == null)
                eventData = GameDataManager.instance.CreateEventLevelNode(failed_Data.levelNo, 1, GameDataManager.instance.GetCurrentRunningSpecialTheme());

            if (eventData != null)
            {
                eventData.Attribute("status").Value = "1";
                int noTries = int.Parse(eventData.Attribute("retry").Value);
                eventData.Attribute("retry").Value = string.Empty + (noTries + 1);

                XMLParser.SaveXML(GameDataManager.xdoc_EventLevels, GameDataManager.instance.Event_XML_Name, true);
                Constants.isRescueUsed = 0;

            }

        }

        // Only the IN locale swaps in the current locale font for the reason text.
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.IN)
            txtReason.font = LocaleManager.instance.CurrentFont;

        txtScore.GetComponent<s_ScoreAnimation>().Score = failed_Data.score;
        txtScore.GetComponent<s_ScoreAnimation>().DoAnimation();

        // Touch is re-enabled only after the popup has been filled.
        GameController.instance.EnableTouch();
    }

    #region Monobehaviour method
    /// <summary>
    /// Clears the boost-screen flag on enable, so only OnRetryButton sets it again before closing.
    /// </summary>
    void OnEnable()
    {
        if ((EpisodeScreenManager.instance != null))
        {
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = false;
        }
        CurrentLevel = Constants.CurrentEventLevelNo.TryParseInt(1);
        // Removed again in OnDisable, which keeps repeated enables from stacking handlers.
        GameController.OnDeviceBackPressed += GameController_OnDeviceBackPressed;
        ccms = GamePlayController.instance.GamePlayRoot.GetComponent<GamePlay>();
        show = true;

        // Pulses the retry button between its size and 1.05× on a one-second linear ping-pong
        // loop.
        iTween.ScaleTo(transform.Find("background/btn-retry").gameObject, iTween.Hash("time", 1f, "x", 1.05f, "y", 1.05f, "easetype", iTween.EaseType.linear, "looptype", "pingpong"));

        playBgSound();
        GameController.instance.UnloadData(1f);


        // Only Level_5 stores the reset progress (on the map, when there is one, as checked above)
        // and draws the level path with the current level marked as failed.
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            if ((EpisodeScreenManager.instance != null))
                EpisodeScreenManager.instance.ResetEventProgress = CurrentLevel;
            DisplayLevelStatus(CurrentLevel);
        }
    }

    void OnDisable()
    {
        GameController.OnDeviceBackPressed -= GameController_OnDeviceBackPressed;
    }
    #endregion

    /// <summary>
    /// A device back press while this popup is subscribed only stops the startup offer popup from
    /// showing.
    /// </summary>
    void GameController_OnDeviceBackPressed()
    {
        StartupOfferController.instance.doShowPopup = false;
    }

    #region footer methods
    /// <summary>
    /// Touch is disabled for 0.6 s so a double tap cannot queue a second OnRetryButton before the
    /// Invokedelay runs out.
    /// </summary>
    public void OnRetryButtonPressed(Transform ClickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ClickedButton, true);
            Invoke("OnRetryButton", GameController.instance.Invokedelay);
        }
    }

    public void OnMenuButtonPressed(Transform ClickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ClickedButton, true);
            Invoke("OnClose", GameController.instance.Invokedelay);
        }
    }

    /// <summary>
    /// Unlike the menu button, this also suppresses the startup offer popup and uses a fixed 0.5 s
    /// delay rather than Invokedelay.
    /// </summary>
    public void OnCloseButtonPressed(Transform ClickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ClickedButton, true);
            StartupOfferController.instance.doShowPopup = false;
            Invoke("OnClose", 0.5f);
        }
    }
    void OnClose()
    {
        GameController.instance.OnCloseButtonPressed(true);
    }

    /// <summary>
    /// Differs from OnClose only in setting the boost-screen flag, when the episode screen exists,
    /// before the popup closes.
    /// </summary>
    void OnRetryButton()
    {
        if ((EpisodeScreenManager.instance != null))
        {
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
        }
        GameController.instance.OnCloseButtonPressed(true);
    }

    /// <summary>
    /// Runs only while Level_5 is an active tournament. Each child of Level-Back whose name
    /// contains "level-" takes its number from the text after the first '-', and a number that
    /// fails to parse, giving 0, is skipped. With LastlevelNo 3, levels 1 and 2 get the completed
    /// sprite, a check mark and a purple outline. Level 3 is greyed and gets the cross animation,
    /// and levels 4 and up are greyed.
    /// </summary>
    public void DisplayLevelStatus(int LastlevelNo)
    {
        if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            if (LevelContainer != null)
            {
                foreach (Transform trans in LevelContainer.Find("Level-Back"))
                {
                    if (trans.name.Contains("level-"))
                    {

                        int currentLevel = trans.name.Split('-')[1].TryParseInt(0);
                        if (currentLevel != 0)
                        {
                            if (currentLevel < LastlevelNo)
                            {
                                trans.Find("enable").gameObject.SetActive(true);
                                trans.Find("checkMark").gameObject.SetActive(true);
                                trans.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
                                trans.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.41176471f, 0.18039216f, 0.61568628f);
                            }
                            else if (currentLevel == LastlevelNo)
                            {
                                trans.Find("enable").gameObject.SetActive(false);
                                trans.Find("checkMark").gameObject.SetActive(false);
                                trans.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.27843137f, 0.27843137f, 0.27843137f);
                                // Started by name, so the string must match the coroutine's method
                                // name.
                                StartCoroutine("StartCrossAnimation", trans);

                            }
                            else
                            {
                                trans.Find("enable").gameObject.SetActive(false);
                                trans.Find("checkMark").gameObject.SetActive(false);
                                trans.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.27843137f, 0.27843137f, 0.27843137f);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s of scaled time and plays the cross sound if sound is enabled. It then moves the
    /// shared failParticle onto the failed level's position and activates it.
    /// </summary>
    IEnumerator StartCrossAnimation(Transform t)
    {
        yield return new WaitForSeconds(0.5f);
        if (GameController.instance.isSoundEnabled)
        {
            ExtenstionMethods.audio_playOneShot(transform, CrossMarkAudio);
        }
        LevelContainer.Find("Level-Back").Find("failParticle").transform.position = t.transform.position;
        LevelContainer.Find("Level-Back").Find("failParticle").gameObject.SetActive(true);
    }
    public AudioClip CrossMarkAudio;
    #endregion
}
