/*
 * Drives the confirmation popup shown when quitting a level tournament level. Enabling it pauses
 * the game and draws the Level_5 path, and Start re-enables touch after 1.5 s of real time. Yes
 * waits 0.5 s, closes the popup and reports the level as failed, using objective data read back
 * from the gameplay UI. No waits 0.5 s and closes the popup only if it is still the top window.
 * Disabling it restores the time scale from Constants.GameSpeed, unpauses, briefly blocks touch
 * and unlocks orientation.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

#pragma warning disable 0067
#pragma warning disable 0218
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0168
public class LevelTournament_QuitConfirmLevel : MonoBehaviour
{
    /// <summary>
    /// When true, the Yes path sets the boost-screen flag before exiting.
    /// </summary>
    public bool IsRetryCalled = false;

    #region Event variables 

    [Header("Event fields")]
    public Transform LevelContainer;
    public Sprite icon_CurrentLevel;
    public Sprite icon_CompletedLevel;
    #endregion


    void OnEnable()
    {
        GameController.instance.isGamePaused = true;

        DisplayLevelStatus();
    }

    /// <summary>
    /// Constants.GameSpeed must be a parseable float, or float.Parse throws here.
    /// </summary>
    void OnDisable()
    {
        Time.timeScale = float.Parse(Constants.GameSpeed);
        GameController.instance.isGamePaused = false;
        GameController.instance.DisableTouchForDelay(0.6f);
        OrientationDetector.instance.UnlockOrientation(true);
    }

    /// <summary>
    /// Counts realtimeSinceStartup rather than using WaitForSeconds, so the delay is unaffected by
    /// Time.timeScale, which OnDisable restores.
    /// </summary>
    IEnumerator Start()
    {
        float pauseTime = Time.realtimeSinceStartup + 1.5f;
        while (Time.realtimeSinceStartup < pauseTime)
        {
            yield return 0;
        }
        GameController.instance.EnableTouch();
    }

    public void OnYesButtonPressed(Transform btn)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GetComponent<WindowTransition>().doAddRemoveTransition = false;
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(btn, true);
            StartCoroutine("OnYesButtonGame");
        }
    }

    /// <summary>
    /// Touch is disabled without a timed re-enable, and OnNoButtonPressed1 runs after a 0.5 s
    /// real-time wait.
    /// </summary>
    public void OnNoButtonPressed(Transform btn)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouch();
            GameController.instance.AddButtonTouchEffect(btn, true);
            StartCoroutine("OnNoButtonPressed1");
        }
    }

    IEnumerator OnYesButtonGame()
    {
        float pauseTime = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < pauseTime)
        {
            yield return 0;
        }

        if (IsRetryCalled && (EpisodeScreenManager.instance != null))
        {
            EpisodeScreenManager.instance.EpisodeData._callBoostScreen = true;
        }
        DoExitFromGame();
    }

    /// <summary>
    /// Closes the popup first, then rebuilds the fail data from the gameplay ObjectiveContainer.
    /// Every active child adds its counter text to an underscore-joined string, so counts "3", "0"
    /// and "5" give "3_0_5" once the trailing "_" is trimmed. Only children whose img-status is
    /// inactive become objectiveStatus entries.
    /// </summary>
    void DoExitFromGame()
    {
        GameController.instance.OnCloseButtonPressed(true);

        GamePlay ccms = GamePlayController.instance.GamePlayRoot.GetComponent<GamePlay>();

        if (ccms != null)
        {
            string _remainingObjString = string.Empty;
            List<objectiveStatus> _objList = new List<objectiveStatus>();

            {
                Transform objectiveContainer = ccms.transform.Find("GamePlayUI/ObjectiveContainer");
                foreach (Transform childTrans in objectiveContainer)
                {
                    if (childTrans.gameObject.activeSelf)
                    {
                        string count = childTrans.Find("txt-Count").GetComponent<EasyFontTextMesh>().text;
                        if (!childTrans.Find("img-status").gameObject.activeSelf)
                        {
                            string objName = childTrans.Find("img-objective").GetComponent<tk2dSprite>().CurrentSprite.name;
                            // This point is reached only when img-status is inactive, so status is
                            // false for every entry added here.
                            bool status = childTrans.Find("img-status").gameObject.activeSelf;
                            _objList.Add(new objectiveStatus(objName, count, status));
                        }

                        _remainingObjString += count;
                        _remainingObjString += "_";
                    }
                }
                if (_remainingObjString.Length > 0)
                    _remainingObjString = _remainingObjString.Substring(0, _remainingObjString.Length - 1);
                // int.Parse throws if LevelNo is not numeric. The failure reason is
                // always "Move".
                GamePlayController.instance.OnLevelFailed(new LevelFailedData(int.Parse(Constants.LevelNo), ccms.levelScore, "Move", 0, _objList, _remainingObjString));
            }
        }
    }

    IEnumerator OnNoButtonPressed1()
    {
        float pauseTime = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < pauseTime)
        {
            yield return 0;
        }
        // Closes only if this popup is still the top window, so a window opened over it during the
        // wait is left alone.
        if ((GameController.instance.PeekWindow() != null) && GameController.instance.PeekWindow() == gameObject)
        {
            GameController.instance.OnCloseButtonPressed(true);
        }
    }

    /// <summary>
    /// Unlike the failed popup, this marks the last unlocked level as current. With
    /// Event_LastUnlokedLevel 4, levels 1–3 are completed with purple outlines, level 4 gets the
    /// current sprite with a green outline, and levels 5 and up are greyed.
    /// </summary>
    public void DisplayLevelStatus()
    {
        // level tournament type 5
        if (Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
        {
            if (LevelContainer != null)
            {
                // if a user plays a level and fails, next level is highlighted
                foreach (Transform trans in LevelContainer.Find("Level-Back"))
                {
                    if (trans.name.Contains("level-"))
                    {
                        int currentLevel = trans.name.Split('-')[1].TryParseInt(0);
                        if (currentLevel != 0)
                        {
                            if (currentLevel < GameController.Event_LastUnlokedLevel)
                            {
                                trans.Find("enable").gameObject.SetActive(true);
                                trans.Find("checkMark").gameObject.SetActive(true);
                                trans.Find("enable").GetComponent<Image>().sprite = icon_CompletedLevel;
                                trans.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0.41176471f, 0.18039216f, 0.61568628f);
                            }
                            else if (currentLevel == GameController.Event_LastUnlokedLevel)
                            {
                                trans.Find("enable").gameObject.SetActive(true);
                                trans.Find("checkMark").gameObject.SetActive(false);
                                trans.Find("enable").GetComponent<Image>().sprite = icon_CurrentLevel;
                                trans.Find("txt-level").GetComponent<Outline>().effectColor = new Color(0f, 0.41568628f, 0f);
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
}
