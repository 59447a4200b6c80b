/*
 * Counts down the seconds left in the current level tournament, once a second, and broadcasts each
 * reading as HH:MM:SS through OnLevelTournamentTimerUpdateEvent. LevelTournamentManager sets
 * RemainingTime and calls StartTimer. At zero, the timer raises the manager's close event and
 * updates the episode screen. Ticks stop while the app is paused, and on return the paused span is
 * subtracted.
 */
using System;
using UnityEngine;

public class LevelTournamentTimer : Singleton<LevelTournamentTimer>
{
    public static event Action<string> OnLevelTournamentTimerUpdateEvent;

    /// <summary>
    /// Seconds left. The manager sets it before StartTimer, and it is lowered by ticks and by time
    /// spent paused.
    /// </summary>
    public double RemainingTime;

    private float pauseTime, resumeTime;
    /// <summary>
    /// Guards against focus loss and pause both firing: only the first signal records the pause
    /// time, and only the first return applies the deduction.
    /// </summary>
    bool isPauseCalled;

    /// <summary>
    /// Restarts ticking from scratch in both branches. The zero delay means the first second is
    /// taken off at once.
    /// </summary>
    public void StartTimer()
    {
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0, 1f);
        }
    }

    void CalculateTimer()
    {
        // For example, 3725 becomes 3724, which is shown as 01:02:04.
        RemainingTime--;
        UpdateTimer();
        if (RemainingTime <= 0)
        {
            RemainingTime = 0;
            CancelInvoke("CalculateTimer");

            if (OnLevelTournamentTimerUpdateEvent != null)
            {
                OnLevelTournamentTimerUpdateEvent.Invoke("00:00:00");
            }

            // Null after StopTournament; in that case no close event is raised.
            if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails != null)
            {
                Singleton<LevelTournamentManager>.Instance.InvokeTournamentCloseEvent(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType);
            }


            // With no window open on the episode screen, a running special theme gets the closed
            // popup, and otherwise the two tournament buttons are hidden. On any other screen,
            // nothing changes.
            if (GameController.instance.PeekWindow() == null && GameController.instance.PeekScreen() == "EpisodeScreen" && GameDataManager.instance.GetCurrentRunningSpecialTheme() != string.Empty)
            {
                GameController.instance.SpawnPrefabFromResources("LevelTournament_Closed", false, true);
            }
            else if (GameController.instance.PeekWindow() == null && GameController.instance.PeekScreen() == "EpisodeScreen" && GameDataManager.instance.GetCurrentRunningSpecialTheme() == string.Empty)
            {
                EpisodeScreenManager.instance.btn_5LevelTournament.gameObject.SetActive(false);
                EpisodeScreenManager.instance.btn_10LevelTournament.gameObject.SetActive(false);
            }
        }
    }

    void UpdateTimer()
    {
        if (OnLevelTournamentTimerUpdateEvent != null)
        {
            // Hours are not wrapped, so 100 hours or more shows three digits.
            OnLevelTournamentTimerUpdateEvent.Invoke(((int)RemainingTime / 3600).ToString("00") + ":" + ((int)(RemainingTime % 3600) / 60).ToString("00") + ":" + ((int)(RemainingTime % 3600) % 60).ToString("00"));
        }
    }

    #region Pausing and Resuming
    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;
                CallFromPause(!focus);
            }
        }
        else
        {
            if (!isPauseCalled)
            {
                isPauseCalled = true;
                CallFromPause(!focus);
            }

        }

    }

    void OnApplicationPause(bool ispaused)
    {
        if (!ispaused)
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (!isPauseCalled)
            {
                isPauseCalled = true;
                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused)
        {
            // Both readings are floored to whole seconds, so the deduction can be off by up to a
            // second. The tick that follows handles reaching zero. Each reading is the real clock
            // less the game clock the ticks run on, so only the time no tick counted (paused) is
            // taken off, not the ticks that ran while focus alone was lost.
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup - Time.time);
            RemainingTime -= resumeTime - pauseTime;
        }
        else
        {

            // Baseline for the deduction made on resume.
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup - Time.time);
        }
    }
    #endregion

}
