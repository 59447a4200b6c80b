using UnityEngine;
using System;

/// <summary>
/// Counts RemainingTime down in whole seconds with InvokeRepeating and corrects it for the time its
/// ticks missed while paused.
/// </summary>
public class LevelGiftEventTimerController : Singleton<LevelGiftEventTimerController>
{

    public static event Action<string> OnLevelGiftTimerUpdateEvent;

    public double RemainingTime;

    private float pauseTime = 0.0f;
    private float resumeTime = 0.0f;
    private bool isPauseCalled = false;

	public void StartTimer ()
	{	

		// Cancelling first keeps a second StartTimer call from running two counters that would
		// count twice as fast.
		if (IsInvoking ("CalculateTimer"))
        {
            CancelInvoke("CalculateTimer");
            InvokeRepeating("CalculateTimer", 0, 1.0f);
        }
        else
        {
            InvokeRepeating("CalculateTimer", 0, 1.0f);
        }
        
	}
	
	void CalculateTimer () {
		// The first tick happens straight away, so a second is taken off as soon as the timer
		// starts.
		RemainingTime--;
		UpdateTimer ();
		if (RemainingTime <= 0) {
			RemainingTime = 0;            
			UpdateTimer ();
            CancelInvoke("CalculateTimer");

            // The close screen is only shown while unclaimed boxes remain.
            if(Singleton<LevelGiftEventController>.Instance.lstLevelGiftDetails.Count > 0)
            {
                Singleton<LevelGiftEventController>.Instance.doShowCloseScreen = true;
                Singleton<LevelGiftEventController>.Instance.OnTimerStopped();
            }

		}
	}

	void UpdateTimer () {
		if (OnLevelGiftTimerUpdateEvent != null)
			OnLevelGiftTimerUpdateEvent (((int)RemainingTime / 3600).ToString ("00") + ":" + ((int)(RemainingTime % 3600) / 60).ToString ("00") + ":" + ((int)(RemainingTime % 3600) % 60).ToString ("00"));
	}

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Focus and pause can both fire for one suspension; isPauseCalled makes sure only one
            // pause and one resume are counted.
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
        if (ispaused)
        {
            if (!isPauseCalled)
            {
                isPauseCalled = true;                
                CallFromPause(ispaused);
            }
        }
        else
        {
            if (isPauseCalled)
            {
                isPauseCalled = false;                
                CallFromPause(ispaused);
            }
        }
    }

    void CallFromPause(bool IsPaused)
    {
        if (!IsPaused)
        {           
            resumeTime = Mathf.Floor(Time.realtimeSinceStartup - Time.time);
            // Invoke does not run while the app is suspended, so the whole seconds of real time
            // that the ticks' game clock did not count are subtracted (none while focus alone was
            // lost and the ticks ran). RemainingTime can go negative until the next tick sets it to
            // zero.
            RemainingTime -= (resumeTime - pauseTime);            
        }
        else
        {
            pauseTime = Mathf.Floor(Time.realtimeSinceStartup - Time.time);            
        }
    }
}
