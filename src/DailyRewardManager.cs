/*
 * Decides whether the daily reward can be claimed by comparing the stored day-of-year and year of
 * the last claim with the current date. Availability is computed on enable and again 0.2 seconds
 * after the app resumes. DailyRewardCollected records today and clears the flag, and
 * DailyRewardAvailable reports it. The current date comes from UnbiasedTime except in debug
 * builds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyRewardManager : Singleton<DailyRewardManager> {

    bool isDailyRewardAvailable = false;
    bool useUnBiasedTime = true;
    private void Start()
    {
        // Removes the next-reward timestamp, so the pause handler only finds one written by
        // DailyRewardCollected during this run.
        PlayerPrefs.DeleteKey("NextDailyRewardDate");
    }
    void OnEnable()
    {
        CheckForDailyReward();
        // The check above has already run with unbiased time; only later checks use the device
        // clock.
        if (Debug.isDebugBuild)
            useUnBiasedTime = false;
    }
    void CheckForDailyReward()
    {
        if (!PlayerPrefs.HasKey("LastDailyRewardCollectedDay"))
        {
            isDailyRewardAvailable = true;
        }
        else
        {
            int lastDayNumberYear = PlayerPrefs.GetInt("LastDailyRewardCollectedDay", 1);
            int currentDayNumberYear = GetCurrentDate().DayOfYear;
            // Example: a claim on day 40 checked on day 41 gives 1, so the reward is available. A
            // claim on day 365 checked on day 1 gives -364 and falls through to the year
            // comparison.
            int deltaDays = currentDayNumberYear - lastDayNumberYear;
            if (deltaDays >= 1)
            {
                isDailyRewardAvailable = true;
            }
            else
            {
                int LastDailyRewardCollectedYear = PlayerPrefs.GetInt("LastDailyRewardCollectedYear", 1);
                int currentYear = GetCurrentDate().Year;
                if (currentYear > LastDailyRewardCollectedYear)
                {
                    isDailyRewardAvailable = true;
                }
            }
        }
    }
    public void DailyRewardCollected()
    {
        isDailyRewardAvailable = false;

        int currentDayOfYear=GetCurrentDate().DayOfYear;
        int currentYear= GetCurrentDate().Year;

        PlayerPrefs.SetInt("LastDailyRewardCollectedDay", currentDayOfYear);
        PlayerPrefs.SetInt("LastDailyRewardCollectedYear", currentYear);

        // Uses the device clock, not GetCurrentDate. A claim at 15:30 stores the following local
        // midnight as a ToBinary long string.
        DateTime date = DateTime.Now;
        date = date.AddDays(1).Date;
        PlayerPrefs.SetString("NextDailyRewardDate", date.ToBinary().ToString());
    }
    public bool DailyRewardAvailable()
    {
        return isDailyRewardAvailable;
    }
    private void OnApplicationPause(bool ispaused)
    {
        if (!ispaused)
        {
            Invoke("CheckForDailyReward", 0.2f);
        }
        else
        {
            if(Time.realtimeSinceStartup>10)
            if(PlayerPrefs.HasKey("NextDailyRewardDate"))
            {
                DateTime dateNow = DateTime.Now;
                // Parses the ToBinary string written by DailyRewardCollected back into a DateTime.
                DateTime nextDate = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("NextDailyRewardDate")));

                if (nextDate > dateNow)
                {
                    if((nextDate-dateNow).TotalSeconds>10)
                    {
                    }
                }
            }
        }
    }
    DateTime GetCurrentDate()
    {
        if (useUnBiasedTime)
            return UnbiasedTime.Instance.Now();
        else
            return DateTime.Now;
    }
}
