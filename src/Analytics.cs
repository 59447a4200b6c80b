/*
 * Sends gameplay analytics to Firebase Analytics and keeps per-install progress in PlayerPrefs so
 * that milestone events fire only once. The component waits for FirebaseController's
 * initialization event before it sets session timing and logs the opening screen. The logging and
 * property methods check FirebaseController.Instance.firebaseInitialized first, so calls made
 * before then are dropped, not queued. Tutorial and level events compare against stored
 * PlayerPrefs values to skip repeats. Two ad methods share a ';'-separated list of "session,value"
 * pairs under fbase_AdSessionCount. Once 14 days have passed since a stored start time, that list
 * is summarised into the AdWatcher user property and restarted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase;
using Firebase.Analytics;
using UnityEngine;

public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Passed to Firebase as the minimum session duration of 20 seconds.
    /// </summary>
    private TimeSpan minSessionDuration = new TimeSpan(0, 0, 20);
    /// <summary>
    /// Passed to Firebase as the session timeout, the 60 seconds of inactivity after which a
    /// session ends, not as a cap on session length.
    /// </summary>
    private TimeSpan maxSessionDuration = new TimeSpan(0, 0, 60);

    #region Mono Behaviour Callbacks
    /// <summary>
    /// Subscribes to the static initialization event; a component enabled only after the event has
    /// fired misses it and never configures analytics.
    /// </summary>
    private void OnEnable()
    {
        FirebaseController.OnFirebaseInitializedEvent += OnFirebaseInitialized;
    }

    /// <summary>
    /// Unsubscribing stops the static event from calling into a disabled or destroyed component.
    /// </summary>
    private void OnDisable()
    {
        FirebaseController.OnFirebaseInitializedEvent -= OnFirebaseInitialized;
    }
    #endregion

    #region Event Callbacks
    private void OnFirebaseInitialized()
    {
        InitializeFirebaseAnalytics();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Enables collection and sets session timing before logging main_screen. That log goes through
    /// LogScreenName and passes its initialized check, because FirebaseController sets the flag
    /// before raising the event.
    /// </summary>
    void InitializeFirebaseAnalytics()
    {
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        FirebaseAnalytics.SetMinimumSessionDuration(minSessionDuration);
        FirebaseAnalytics.SetSessionTimeoutDuration(maxSessionDuration);
        FirebaseController.analytics.LogScreenName(ScreenName.main_screen.ToString());
    }
    #endregion
    #region Public Methods
    /// <summary>
    /// Sends only the text between the first and second colon: for "guest:42" Firebase receives
    /// "42". The input must contain a colon.
    /// </summary>
    public void SetUserId(string UserId)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            ShowLogs("Log UserId : " + UserId);
            UserId = UserId.Split(':')[1];
            FirebaseAnalytics.SetUserId(UserId);
        }
    }

    /// <summary>
    /// Logs the tutorial-begin event at most once per install: the flag is written before logging,
    /// and once it exists later calls do nothing.
    /// </summary>
    public void BeginTutorial()
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            if (!PlayerPrefs.HasKey("fbase_begin_tut"))
            {
                ShowLogs("Log Tutorial Start ");
                PlayerPrefs.SetInt("fbase_begin_tut", 1);
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
            }
        }
    }

    /// <summary>
    /// Requires the begin flag, so an end with no recorded begin is ignored; like BeginTutorial, it
    /// logs at most once.
    /// </summary>
    public void EndTutorial()
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            if (!PlayerPrefs.HasKey("fbase_end_tut") && PlayerPrefs.HasKey("fbase_begin_tut"))
            {
                ShowLogs("Log Tutorial End ");
                PlayerPrefs.SetInt("fbase_end_tut", 1);

                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
            }
        }
    }

    /// <summary>
    /// Logs only when level is above the highest level stored so far, so repeats and replays are
    /// skipped. With 5 stored, level 5 logs nothing, while level 6 logs and stores 6. It also
    /// updates the current_level user property.
    /// </summary>
    public void LogLevelStart(int level)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            if (PlayerPrefs.GetInt("fbase_levelstart", 0) < level)
            {
                ShowLogs("Log level Start " + level);
                PlayerPrefs.SetInt("fbase_levelstart", level);
                SetUserProperty(UserProperty.current_level, level.ToString());
                // The level goes out both as a number and as a label, for example 6 and "Level_6".
                Parameter[] LevelParameters = {
            new Parameter(FirebaseAnalytics.ParameterLevel, level),
            new Parameter(FirebaseAnalytics.ParameterLevelName, "Level_" + level)
        };

                FirebaseAnalytics.LogEvent("level_start", LevelParameters);
            }
        }
    }

    /// <summary>
    /// Keeps its own high-water mark, separate from LogLevelStart's, so a level end can be logged
    /// even when its start was not.
    /// </summary>
    public void LogLevelEnd(int level)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            if (PlayerPrefs.GetInt("fbase_levelend", 0) < level)
            {
                ShowLogs("Log level End " + level);
                PlayerPrefs.SetInt("fbase_levelend", level);
                Parameter[] LevelParameters = {
            new Parameter(FirebaseAnalytics.ParameterLevel, level),
            new Parameter(FirebaseAnalytics.ParameterLevelName, "Level_" + level)
        };

                FirebaseAnalytics.LogEvent("level_end", LevelParameters);
                // The same parameters are sent a second time under Firebase's standard level-up
                // event.
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp, LevelParameters);
            }
        }
    }

    /// <summary>
    /// Enum values are sent by their names via ToString.
    /// </summary>
    public void LogVirtualCurrencySpent(VirtualCurrency currency, VirtualItem item, int value)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            ShowLogs("Log Currancy Spent :" + currency + ":" + item + ":" + value);
            var parameters = new Parameter[]
            {
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currency.ToString()),
            new Parameter(FirebaseAnalytics.ParameterItemName, item.ToString()),
            new Parameter(FirebaseAnalytics.ParameterValue, value)
            };
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, parameters);
        }
    }

    public void LogVirtualCurrencyEarn(VirtualCurrency currency, int value)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            ShowLogs("Log Currancy Earn :" + currency + ":" + value);
            var parameters = new Parameter[]
            {
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currency.ToString()),
            new Parameter(FirebaseAnalytics.ParameterValue, value)
            };
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, parameters);
        }
    }

    /// <summary>
    /// Adds nothing beyond the initialized check before calling the matching LogEvent overload; the
    /// next two methods work the same way.
    /// </summary>
    public void LogEventWithMultipleParameters(string eventName, Parameter[] parameterList)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterList);
        }
    }

    public void LogEventWithSingleParameter(string eventName, string parameterName, string value)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            FirebaseAnalytics.LogEvent(eventName, parameterName, value);
        }
    }

    public void LogEventWithoutParameters(string eventName)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            FirebaseAnalytics.LogEvent(eventName);
        }
    }

    /// <summary>
    /// The enum member's name becomes the Firebase property name.
    /// </summary>
    public void SetUserProperty(UserProperty property, string value)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            ShowLogs("Log Userproperty : " + property + ", value : " + value);
            FirebaseAnalytics.SetUserProperty(property.ToString(), value);
        }
    }

    public void LogScreenName(string ScreenName)
    {
        if (FirebaseController.Instance.firebaseInitialized)
        {
            ShowLogs("Log ScreenName : " + ScreenName);
            // Only the screen name is supplied; the screen class argument is null.
            FirebaseAnalytics.SetCurrentScreen(ScreenName, null);
        }
    }

    #endregion
    #region Private Methods
    void ShowLogs(string msg)
    {
    }
    #endregion
    /// <summary>
    /// Entries read "session,value". A value of -1 means nothing is recorded yet;
    /// Firebase_UpdateAdLoadedFlag lifts -1 to 0, and each call with DoIncreaseAdwatchValue adds
    /// one. Unlike the logging methods, this method does not check the initialized flag itself.
    /// </summary>
    public void Firebase_SetuserAdwatchCount(bool DoIncreaseAdwatchValue = false)
    {
        var sessionnumber = SessionManager.Instance.SessionCount;
        ShowLogs("Firebase :: Firebase_SetuserAdwatchCount , sessionnumber " + sessionnumber + " : ,DoIncreaseAdwatchValue:" + DoIncreaseAdwatchValue);

        // On the first call for an install, it records the window start as server time and seeds
        // the list with the current session. The gap below is then near zero, so the update branch
        // runs.
        if (PlayerPrefs.GetString("fbase_AdWatchers", string.Empty) == string.Empty)
        {
            //Add Current Time
            PlayerPrefs.SetString("fbase_AdWatchers", (Singleton<IpAddressManager>.Instance.GetCurrentServerTime()).ToString());
            //Add Session With adwatchvalue
            PlayerPrefs.SetString("fbase_AdSessionCount", sessionnumber + ",-1");
        }

        DateTime myDate;
        // If the stored text does not parse, TryParse leaves myDate at DateTime.MinValue, the gap
        // exceeds 14 days and the summary branch runs.
        DateTime.TryParse(PlayerPrefs.GetString("fbase_AdWatchers", (Singleton<IpAddressManager>.Instance.GetCurrentServerTime()).ToString()), out myDate);

        var currentDate = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();

        TimeSpan diff = currentDate.Subtract(myDate);
        ShowLogs("firebase :: Diff Days :: " + diff.TotalDays);

        var sessionValueList = new Dictionary<int, int>();
        // In the summary branch DoIncreaseAdwatchValue plays no part: the list is summarised, then
        // restarted with only this session at -1.
        if (diff.TotalDays >= 14)
        {
            var sSessionList = PlayerPrefs.GetString("fbase_AdSessionCount", sessionnumber + ",-1");
            var splitSession = sSessionList.Split(';');
            foreach (var value in splitSession)
            {

                var cSession = value.Split(',')[0].TryParseInt(0);
                var cAdwatchvalue = value.Split(',')[1].TryParseInt(-1);
                // When a session number appears twice, the first entry is kept.
                if (!sessionValueList.ContainsKey(cSession))
                {
                    sessionValueList.Add(cSession, cAdwatchvalue);
                }
            }
            // Walks the newest sessions first. From the 3rd on it stops as soon as a watched session
            // has been seen, or after 5 if none are.
            var orderedlist = sessionValueList.OrderByDescending(o => o.Key).ToDictionary(t => t.Key, t => t.Value);
            var totalvalue = 0;
            var totaluser = 0;
            bool dowaitanysession = false;
            foreach (var item in orderedlist)
            {
                totaluser++;
                // Any value above -1 counts, so a session at 0 sets the flag too.
                if (item.Value > -1)
                    dowaitanysession = true;

                // -1 entries are added into the total as well. Example: newest-first 10:2, 9:-1,
                // 8:3 stops at the third session with a total of 4 over 3 sessions, an average of
                // 1.33, so the property becomes "<2".
                totalvalue += item.Value;
                if (dowaitanysession && totaluser >= 3)
                    break;

                if (!dowaitanysession && totaluser >= 5)
                    break;

            }

            // Every inspected session, at most five, was -1, so the property becomes "0".
            if (!dowaitanysession)
            {
                FirebaseController.analytics.SetUserProperty(UserProperty.AdWatcher, "0");
            }
            else
            {
                var userValue = ((float)totalvalue / totaluser);
                if (userValue >= 2f)
                {
                    FirebaseController.analytics.SetUserProperty(UserProperty.AdWatcher, ">2");
                }
                else
                {
                    FirebaseController.analytics.SetUserProperty(UserProperty.AdWatcher, "<2");
                }
            }

            // Restarts the window from the current server time with a one-entry list.
            PlayerPrefs.SetString("fbase_AdWatchers", (Singleton<IpAddressManager>.Instance.GetCurrentServerTime()).ToString());
            PlayerPrefs.SetString("fbase_AdSessionCount", sessionnumber + ",-1");
            ShowLogs("Firebase Analytics Do Update Values  :: AddSession string " + sessionnumber + ",-1 :: " + PlayerPrefs.GetString("fbase_AdWatchers", string.Empty));
        }
        else
        {
            var sSessionList = PlayerPrefs.GetString("fbase_AdSessionCount", sessionnumber + ",-1");
            var splitSession = sSessionList.Split(';');
            foreach (var value in splitSession)
            {
                var cSession = value.Split(',')[0].TryParseInt(0);
                var cAdwatchvalue = value.Split(',')[1].TryParseInt(-1);
                if (!sessionValueList.ContainsKey(cSession))
                {
                    sessionValueList.Add(cSession, cAdwatchvalue);
                }
            }
            //Validation 
            if (!sessionValueList.ContainsKey(sessionnumber))
            {
                // Gives the current session an entry so that the increase below can index it.
                sessionValueList.Add(sessionnumber, -1);
            }

            if (DoIncreaseAdwatchValue)
            {
                var oldvalue = sessionValueList[sessionnumber];
                // -1 jumps straight to 1, skipping 0; any other value counts up by one, so 0
                // becomes 1 and 2 becomes 3.
                if (oldvalue == -1)
                {
                    oldvalue = 1;
                }
                else
                {
                    oldvalue++;
                }
                sessionValueList[sessionnumber] = oldvalue;
            }
            // The list is saved in ascending session order; the summary branch re-sorts it
            // newest-first when it reads it.
            var orderedlist = sessionValueList.OrderBy(o => o.Key).ToDictionary(t => t.Key, t => t.Value);
            sSessionList = string.Empty;
            var index = 0;
            foreach (var item in orderedlist)
            {
                // The first pair gets no leading ';', giving strings such as "7,-1;8,0;9,2".
                if (index == 0)
                {
                    sSessionList = item.Key + "," + item.Value;
                }
                else
                {
                    sSessionList += ";" + item.Key + "," + item.Value;
                }
                index++;
            }
            PlayerPrefs.SetString("fbase_AdSessionCount", sSessionList);
            ShowLogs("Firebase Analytics :: Do Update Values , " + sSessionList);
        }
    }
    /// <summary>
    /// Lifts the current session's value from -1 to 0 and saves the list. If the session is missing
    /// or already at 0 or above, nothing is written.
    /// </summary>
    public void Firebase_UpdateAdLoadedFlag()
    {
        var sessionnumber = SessionManager.Instance.SessionCount;
        ShowLogs("Firebase Analytics :Session Number: " + sessionnumber);

        var sessionValueList = new Dictionary<int, int>();

        var sSessionList = PlayerPrefs.GetString("fbase_AdSessionCount", sessionnumber + ",-1");
        var splitSession = sSessionList.Split(';');
        foreach (var value in splitSession)
        {
            var cSession = value.Split(',')[0].TryParseInt(0);
            var cAdwatchvalue = value.Split(',')[1].TryParseInt(-1);
            if (!sessionValueList.ContainsKey(cSession))
            {
                sessionValueList.Add(cSession, cAdwatchvalue);
            }
        }

        if (sessionValueList.ContainsKey(sessionnumber))
        {
            if (sessionValueList[sessionnumber] < 0)
            {
                sessionValueList[sessionnumber] = 0;
                sSessionList = string.Empty;
                var index = 0;
                // The list is rewritten without sorting, unlike the update branch of
                // Firebase_SetuserAdwatchCount.
                foreach (var item in sessionValueList)
                {
                    if (index == 0)
                    {
                        sSessionList = item.Key + "," + item.Value;
                    }
                    else
                    {
                        sSessionList += ";" + item.Key + "," + item.Value;
                    }
                    index++;
                }
                PlayerPrefs.SetString("fbase_AdSessionCount", sSessionList);
                ShowLogs("Firebase Analytics :: AddSession string " + sSessionList);
            }
        }
    }
}
