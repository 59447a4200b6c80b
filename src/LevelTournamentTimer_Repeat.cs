/*
 * Counts down to the start of the tournament's repeat round, once a second, broadcasting HH:MM:SS
 * through its own event. InitLevelTournament_Repeat loads and starts it. At zero, it clears the
 * popup key and asks LevelTournamentManager to start the repeat round, which goes ahead only if
 * the main timer still shows more than 900 s.
 */
using System;
using UnityEngine;

public class LevelTournamentTimer_Repeat : Singleton<LevelTournamentTimer_Repeat>
{
    public static event Action<string> OnLevelTournamentRepeatModeTimerUpdateEvent;

    public double RemainingTime_Repeat;

    private float pauseTime, resumeTime;
    /// <summary>
    /// Debounces focus and pause signals so that each pause is recorded and deducted only once.
    /// </summary>
    bool isPauseCalled;

    /// <summary>
    /// The first tick runs at once, as in LevelTournamentTimer.
    /// </summary>
    public void StartTimer_Repeat()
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
        RemainingTime_Repeat--;
        UpdateTimer();
        if (RemainingTime_Repeat <= 0)
        {
            RemainingTime_Repeat = 0;
            CancelInvoke("CalculateTimer");

            if (OnLevelTournamentRepeatModeTimerUpdateEvent != null)
            {
                OnLevelTournamentRepeatModeTimerUpdateEvent.Invoke("00:00:00");
            }

            // Clears the popup key first, as the restore path does before the same call.
            if (Singleton<LevelTournamentManager>.Instance != null)
            {
                PlayerPrefs.DeleteKey("LevelTournamentPopup");
                Singleton<LevelTournamentManager>.Instance.StartLevelTournament_Repeat();
            }
        }
    }

    void UpdateTimer()
    {
        if (OnLevelTournamentRepeatModeTimerUpdateEvent != null)
        {
            // Same format as the main timer, with hours unwrapped.
            OnLevelTournamentRepeatModeTimerUpdateEvent.Invoke(((int)RemainingTime_Repeat / 3600).ToString("00") + ":" + ((int)(RemainingTime_Repeat % 3600) / 60).ToString("00") + ":" + ((int)(RemainingTime_Repeat % 3600) % 60).ToString("00"));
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
            // Real clock less the ticks' game clock, as in LevelTournamentTimer: only the time no
            // tick counted is taken off.
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup - Time.time);
            RemainingTime_Repeat -= resumeTime - pauseTime;
        }
        else
        {

            // Baseline for the deduction made on resume.
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup - Time.time);
        }
    }
    #endregion
}
