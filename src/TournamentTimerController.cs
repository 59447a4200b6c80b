using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down the tournament once per second and subtracts the time its ticks missed while paused.
/// </summary>
public class TournamentTimerController : Singleton<TournamentTimerController>
{
    public double TournamentRemainingTime;
    float pauseTime;
    float resumeTime;

    public Text txtTimer;

    bool isPauseCalled = false;

    public static event Action<string> OnTournamentTimerUpdateEvent;
    public void StartTimer()
    {
        // Cancels first so calling StartTimer twice never runs two countdowns together.
        if (IsInvoking("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0f, 1f);
        }
        else
            InvokeRepeating("CalculateTimer", 0f, 1f);
    }

    void CalculateTimer()
    {
        TournamentRemainingTime--;
        UpdateTimer();

        // The time is clamped to 0 and shown as such (a long pause can leave it negative), and
        // the tournament is ended once, after the final update has been sent.
        if (TournamentRemainingTime <= 0)
        {
            TournamentRemainingTime = 0;
            UpdateTimer();
            CancelInvoke("CalculateTimer");
            Singleton<TournamentController>.Instance.CallAfterTimerStop();
        }

    }

    void UpdateTimer()
    {
        if (OnTournamentTimerUpdateEvent != null)
        {
            OnTournamentTimerUpdateEvent(((int)TournamentRemainingTime / 3600).ToString("00") + ":" +
            ((int)(TournamentRemainingTime % 3600) / 60).ToString("00") + ":" +
            ((int)(TournamentRemainingTime % 3600) % 60).ToString("00"));
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Focus and pause events both arrive here; isPauseCalled makes each pause and resume
            // count once.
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
            // Whole seconds that no tick counted are removed: each reading is the real clock less
            // the game clock the ticks run on, so 60 s paused subtracts 60, and the ticks that ran
            // while focus alone was lost are not subtracted again.
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup - Time.time);
            // A long absence can make the value negative until the next tick clamps it.
            TournamentRemainingTime = (TournamentRemainingTime - (resumeTime - pauseTime));
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup - Time.time);
        }
    }
}
