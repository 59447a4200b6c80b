/*
 * Runs the level tournament lifecycle: starting one from server event details, restoring it after
 * a restart from PlayerPrefs, chaining a repeat round, and tearing it down. StartLevelTournament
 * and StartLevelTournament_Repeat save the tournament's details, rewards, end time and an unbiased
 * completion time to PlayerPrefs. InitLevelTournament and InitLevelTournament_Repeat read those
 * values back and rebuild CurrentTournamentDetails. Each start or restore path sets
 * TournamentManager's running name and active list, loads LevelTournamentTimer with the seconds
 * left and raises OnTournamentStartEvent. The timers call back into this class:
 * LevelTournamentTimer raises the close event at zero, and LevelTournamentTimer_Repeat calls
 * StartLevelTournament_Repeat when the wait for the repeat round ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A singleton, so the timers and UI all reach the same CurrentTournamentDetails. Several methods
/// read that field's tournamentType, so it must be set again after StopTournament nulls it.
/// </summary>
public class LevelTournamentManager : Singleton<LevelTournamentManager>
{
    #region Events_Callbacks
    /// <summary>
    /// Raised with true when a tournament starts or is restored, and with false from
    /// InvokeTournamentCloseEvent when its countdown ends; the type says which tournament.
    /// </summary>
    public static event Action<TournamentTypes, bool> OnTournamentStartEvent;
    #endregion

    /// <summary>
    /// Set to true only when a start or restore finds time left; StopTournament clears it.
    /// </summary>
    [HideInInspector]
    public bool IsTournamentActivated = false;
    /// <summary>
    /// Replaced as a whole by each start or restore, and set to null by StopTournament.
    /// StartLevelTournament_Repeat, StartTournamentLevels and EndLevelTournamentEvent read its
    /// tournamentType, so they need it to be non-null.
    /// </summary>
    [SerializeField]
    public LevelTournament CurrentTournamentDetails = new LevelTournament();

    /// <summary>
    /// The level reached within the tournament, loaded from saved progress in
    /// StartTournamentLevels; StopTournament resets it to 0. NonSerialized keeps it out of scene
    /// and Inspector data.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public int CurrentLevelProgress = 1;

    #region Repeat event Intilization
    /// <summary>
    /// Restores a tournament that has a saved repeat round. It rebuilds the details from the
    /// _Repeat keys, then compares two saved times with now: the event's completion time and the
    /// start time of the repeat round. It yields only once, at the end, so all of the work happens
    /// on the coroutine's first step.
    /// </summary>
    public IEnumerator InitLevelTournament_Repeat()
    {
        if (GameController.LastUnlockedLevel > Constants.LevelTournament_MinLevel)
        {
            if (PlayerPrefs.HasKey("LevelTournamentDetails_Repeat"))
            {
                print("Test...0");
                string _str_details = PlayerPrefs.GetString("LevelTournamentDetails_Repeat", string.Empty);
                string _str_rewards = PlayerPrefs.GetString("LevelTournamentRewardsDetails_Repeat", string.Empty);
                print("str_details : " + _str_details);
                print("str_rewards : " + _str_rewards);

                // Rewards are stored as one comma-separated string.
                List<RewardDetails> _rewards = DataBaseManager.instance.GetRewardsList(_str_rewards.Split(','));

                // Saved details are "type:totalLevels:slot:start:end", the dates escaped so their
                // colons stay inside their fields; fewer than five fields throws here, and an
                // unparsable level count falls back to 5.
                CurrentTournamentDetails = new LevelTournament((TournamentTypes)Enum.Parse(typeof(TournamentTypes), _str_details.Split(':')[0]), _str_details.Split(':')[1].TryParseInt(5), _str_details.Split(':')[2],
                                                          Uri.UnescapeDataString(_str_details.Split(':')[3]), _rewards, Uri.UnescapeDataString(_str_details.Split(':')[4]));

                // Uses server time, unless the player is on local time; in that case the unbiased
                // clock's UTC reading is used instead.
                DateTime currentTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
                if(Singleton<IpAddressManager>.Instance.isLocalTimeUsed)
                {
                    currentTime = UnbiasedTime.Instance.Now().ToUniversalTime();
                }

                // When LevelTournamentStatus is missing, the current server time as text is passed
                // in its place. The second argument names the unbiased key that is read along with
                // it.
                DateTime _eventCompleteTime = GameDataManager.instance.GetEventCompletionTime(PlayerPrefs.GetString("LevelTournamentStatus", Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString()), "LevelEventCompleteUnbiased");
                TimeSpan _remainingTime = _eventCompleteTime - currentTime;

                // The same lookup, here for the moment the repeat round may start.
                DateTime _RepeatStartTime = GameDataManager.instance.GetEventCompletionTime(PlayerPrefs.GetString("LevelTournament_RepeatModeStartTime", Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString()), "LevelTournament_RepeatModeStartTime_Unbiased");
                TimeSpan _repeatRemainingTime = _RepeatStartTime - currentTime; 


                print("__CurrentTime : "+ currentTime);
                print("_eventCompleteTime : " + _eventCompleteTime);
                print("_RepeatStartTime : " + _RepeatStartTime);
                print("Remaining sECS : " + _remainingTime.TotalSeconds);
                print("Remaining Remaining Secs: " + _repeatRemainingTime.TotalSeconds);


                // There are three cases. With 1200 s left in the event and the repeat start 5 s
                // past, this branch runs and goes straight into the repeat round. With 1200 s left
                // and the start 30 s ahead, the next branch runs. With 600 s left and the start
                // already past, the last branch runs and ends the event. The 900 s limit matches
                // the one StartLevelTournament_Repeat checks on the timer value set just below.
                if (_remainingTime.TotalSeconds > 900 && _repeatRemainingTime.TotalSeconds <= 0)
                {
                    print("Start ..");
                    if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                        Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);

                    Singleton<TournamentManager>.Instance.RunningTournamentName = CurrentTournamentDetails.tournamentType.ToString();

                    // Must be set before calling StartLevelTournament_Repeat, because that method
                    // compares this value with 900 s.
                    Singleton<LevelTournamentTimer>.Instance.RemainingTime = _remainingTime.TotalSeconds;
                    Singleton<LevelTournamentTimer>.Instance.StartTimer();

                    PlayerPrefs.DeleteKey("LevelTournamentPopup");
                    Singleton<LevelTournamentManager>.Instance.StartLevelTournament_Repeat();
                }
                else if(_repeatRemainingTime.TotalSeconds > 0)
                {
                    // The repeat round is still ahead. The current tournament stays live on its
                    // own timer, while the repeat timer counts down to the start and then calls
                    // StartLevelTournament_Repeat itself.
                    print("Not Start ..");
                    if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                        Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);
                    Singleton<TournamentManager>.Instance.RunningTournamentName = CurrentTournamentDetails.tournamentType.ToString();

                    Singleton<LevelTournamentTimer>.Instance.RemainingTime = _remainingTime.TotalSeconds;
                    Singleton<LevelTournamentTimer>.Instance.StartTimer();
                    InvokeTournamentStartEvent(CurrentTournamentDetails.tournamentType);

                    Singleton<LevelTournamentTimer_Repeat>.Instance.RemainingTime_Repeat = _repeatRemainingTime.TotalSeconds;
                    Singleton<LevelTournamentTimer_Repeat>.Instance.StartTimer_Repeat();

                }
                else
                {
                    // Neither case holds: 900 s or less is left and the repeat start has been
                    // reached, so all tournament progress and the repeat keys are removed.
                    GameDataManager.instance.DeleteAllProgress_Tournament();
                    EndLevelTournamentEvent();
                }
            }
        }
        yield return null;
    }
    #endregion


    #region Init LevelTournament
    /// <summary>
    /// Entry point on load. With saved repeat details it hands over to
    /// TournamentManager.StartRepeatModeTimer. Otherwise it restores a plain tournament, but only
    /// when both its details and a non-empty completion time were saved.
    /// </summary>
    public void InitLevelTournament()
    {
        if (GameController.LastUnlockedLevel > Constants.LevelTournament_MinLevel && PlayerPrefs.HasKey("LevelTournamentDetails_Repeat") )
        {
            Singleton<TournamentManager>.Instance.StartRepeatModeTimer();
        }
        else
        {
            if (GameController.LastUnlockedLevel > Constants.LevelTournament_MinLevel && PlayerPrefs.HasKey("LevelTournamentDetails") && !string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentStatus", string.Empty)))
            {
                string _str_details = PlayerPrefs.GetString("LevelTournamentDetails", string.Empty);
                string _str_rewards = PlayerPrefs.GetString("LevelTournamentRewardsDetails", string.Empty);

                List<RewardDetails> _rewards = DataBaseManager.instance.GetRewardsList(_str_rewards.Split(','));

                // Same five-field layout as the repeat details; with fewer fields, the indexing
                // throws.
                CurrentTournamentDetails = new LevelTournament((TournamentTypes)Enum.Parse(typeof(TournamentTypes), _str_details.Split(':')[0]), _str_details.Split(':')[1].TryParseInt(5), _str_details.Split(':')[2],
                                                          Uri.UnescapeDataString(_str_details.Split(':')[3]), _rewards, Uri.UnescapeDataString(_str_details.Split(':')[4]));

                DateTime _eventCompleteTime = GameDataManager.instance.GetEventCompletionTime(PlayerPrefs.GetString("LevelTournamentStatus", Singleton<IpAddressManager>.Instance.GetCurrentServerTime().ToString()), "LevelEventCompleteUnbiased");

                // Unlike the repeat path, the current time here comes from GameDataManager.
                DateTime _currentTime = GameDataManager.instance.GetCurrentTime();

                if (PlayerPrefs.HasKey("levelTournament_randomlevels"))
                {
                    string _str_levels = PlayerPrefs.GetString("levelTournament_randomlevels", string.Empty);

                    // Each ':'-separated entry is read after its first '_', and falls back to 1
                    // when that part is not a number; an entry with no '_' throws. For example,
                    // "L_12:L_4" gives 12 and 4.
                    List<int> levelFiles = _str_levels.Split(':').Select(o => o.Split('_')[1].TryParseInt(1)).ToList<int>();

                    for (int i = 0; i < levelFiles.Count; i++)
                    {
                        // Keys start at 1, so tournament level 1 maps to the first saved entry.
                        Singleton<TournamentManager>.Instance.RandomlevelDetails.Add(i + 1, levelFiles[i]);
                    }
                }

                TimeSpan _remainingTime = _eventCompleteTime - _currentTime;

                // With no time left, only the progress is deleted; the details keys stay until
                // StopTournament clears them.
                if (_remainingTime.TotalSeconds > 0)
                {
                    IsTournamentActivated = true;

                    if (Singleton<TournamentManager>.Instance.RepeatModeCount > 0)
                    {
                        Singleton<TournamentManager>.Instance.isRepeatMode = true;
                    }

                    if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                        Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);

                    Singleton<TournamentManager>.Instance.RunningTournamentName = CurrentTournamentDetails.tournamentType.ToString();
                    // Restores the event's last unlocked level from the progress saved for this
                    // tournament type.
                    GameController.SetEventLastUnlokedLevel(GameDataManager.instance.GetEventLastLevel(CurrentTournamentDetails.tournamentType.ToString()));

                    // The timer gets the remaining seconds, and its first tick runs at once.
                    Singleton<LevelTournamentTimer>.Instance.RemainingTime = _remainingTime.TotalSeconds;
                    Singleton<LevelTournamentTimer>.Instance.StartTimer();
                    InvokeTournamentStartEvent(CurrentTournamentDetails.tournamentType);
                }
                else
				{
					GameDataManager.instance.DeleteAllProgress_Tournament ();
                }
            }
        }
    }
	#endregion

	#region Start LevelTournament
	/// <summary>
	/// Starts a tournament from server event details. Null details, or a player at or below the
	/// minimum level, make it do nothing. The type comes from EventType, where "Random" picks one
	/// of the two sizes.
	/// </summary>
	public void StartLevelTournament(LevelTournamentDetails LevelTournamentEventDetails)
    {
        if (GameController.LastUnlockedLevel > Constants.LevelTournament_MinLevel)
        {
            LevelTournament _levelTournament = new LevelTournament();

            if (LevelTournamentEventDetails != null)
            {
                if (Singleton<TournamentManager>.Instance.RepeatModeCount > 0)
                {
                    Singleton<TournamentManager>.Instance.isRepeatMode = true;
                }

                if (LevelTournamentEventDetails.EventType == "Random")
                {
                    // Random.Range with int bounds excludes the upper bound, so it returns 0 or 1
                    // with equal chance: 0 gives 5 levels and 1 gives 10.
                    _levelTournament.totalLevels = UnityEngine.Random.Range(0, 2) < 1 ? 5 : 10;
                    _levelTournament.tournamentType = _levelTournament.totalLevels == 5 ? TournamentTypes.Level_5 : TournamentTypes.Level_10;
                }
                else
                {
                    _levelTournament.tournamentType = (TournamentTypes)Enum.Parse(typeof(TournamentTypes), LevelTournamentEventDetails.EventType);
                    // Any parsed type other than Level_5 counts as 10 levels. A name that is not a
                    // TournamentTypes member makes Enum.Parse throw.
                    _levelTournament.totalLevels = _levelTournament.tournamentType == TournamentTypes.Level_5 ? 5 : 10;
                }

                DateTime _endDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
                // TryParse overwrites the server-time default. When parsing fails it yields
                // DateTime.MinValue, so the remaining time is negative and the event does not
                // start.
                DateTime.TryParse(LevelTournamentEventDetails.EndDate, out _endDateTime);

                // Takes a fresh slot id from TournamentManager; the repeat path reuses the saved
                // slot instead.
                _levelTournament.levelSlot = Singleton<TournamentManager>.Instance.GetNewLevelSlotId(_levelTournament.tournamentType);

                _levelTournament.rewards = DataBaseManager.instance.GetRewardsList(LevelTournamentEventDetails.Rewards.Split(','));
                _levelTournament.startTime = LevelTournamentEventDetails.StartDate;
                _levelTournament.endTime = LevelTournamentEventDetails.EndDate;

                // This ':'-joined layout is what InitLevelTournament splits by index; the field
                // order must stay in step with it. The dates are escaped, as their times hold ':'.
                string _str_info = _levelTournament.tournamentType.ToString() + ":" + _levelTournament.totalLevels + ":" + _levelTournament.levelSlot + ":" + Uri.EscapeDataString(_levelTournament.startTime)
                    + ":" + Uri.EscapeDataString(_levelTournament.endTime);

                // Measured against server time, whatever the player's user type.
                TimeSpan _remainingTime = _endDateTime - Singleton<IpAddressManager>.Instance.GetCurrentServerTime();

                bool isStartEvent = false;

                // Local users start with any time left, while others need at least two hours. For
                // example, 90 minutes left starts the event for a local user only.
                if(Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local)
                {
                    isStartEvent = _remainingTime.TotalSeconds > 0 ? true : false;
                }
                else
                {
                    isStartEvent = _remainingTime.TotalSeconds > 0 && _remainingTime.TotalHours >= 2 ?  true : false;
                }


                if (isStartEvent)
                {
                    // Status and end time both hold the end as DateTime text in the current
                    // culture; InitLevelTournament reads the status back through
                    // GetEventCompletionTime.
                    PlayerPrefs.SetString("LevelTournamentStatus", _endDateTime + string.Empty);
                    PlayerPrefs.SetString("LevelTournamentDetails", _str_info);
                    PlayerPrefs.SetString("LevelTournamentRewardsDetails", LevelTournamentEventDetails.Rewards);
                    PlayerPrefs.SetString("LevelTournamentEndTime", _endDateTime + string.Empty);

                    Singleton<TournamentManager>.Instance.RunningTournamentName = _levelTournament.tournamentType.ToString();

                    Singleton<LevelTournamentTimer>.Instance.RemainingTime = _remainingTime.TotalSeconds;
                    Singleton<LevelTournamentTimer>.Instance.StartTimer();

                    CurrentTournamentDetails = _levelTournament;
                    IsTournamentActivated = true;
                    // Database counts are updated only when the event actually starts.
                    DataBaseManager.instance.UpdateUserTournamentCount(_levelTournament.tournamentType + "_Tournament");
                    DataBaseManager.instance.UpdateLevelTournamentUserCount(LevelTournamentEventDetails.Id);
                    if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                        Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);

                    InvokeTournamentStartEvent(CurrentTournamentDetails.tournamentType);


                    // Also records the end on the unbiased clock, as its UTC now plus the hours
                    // left; for example, 3 h left gives now + 3 h. This is the
                    // LevelEventCompleteUnbiased key that the restore paths pass to
                    // GetEventCompletionTime.
                    DateTime unbiasedDatetime = UnbiasedTime.Instance.Now().ToUniversalTime();
                    unbiasedDatetime = unbiasedDatetime.AddHours(_remainingTime.TotalHours);

                    PlayerPrefs.SetString("LevelEventCompleteUnbiased", unbiasedDatetime.ToString());
                }
            }
        }
    }
	#endregion

	#region start LevelTournament Repeat mode
	/// <summary>
	/// Starts the next round in the same event, rebuilding the event details from saved keys
	/// instead of from the server. It runs only while the main timer shows more than 900 s, so no
	/// round begins in the last 15 minutes; otherwise repeat mode is switched off. Needs
	/// CurrentTournamentDetails to be set, since the type comes from it.
	/// </summary>
	public void StartLevelTournament_Repeat()
    {
        if (Singleton<LevelTournamentTimer>.Instance.RemainingTime > 900)
        {
            Singleton<TournamentManager>.Instance.isRepeatMode = true;
            LevelTournamentDetails LevelTournamentEventDetails = new LevelTournamentDetails();
            LevelTournamentEventDetails.EndDate = PlayerPrefs.GetString("LevelTournamentEndTime");
            LevelTournamentEventDetails.StartDate = PlayerPrefs.GetString("LevelTournament_RepeatModeStartTime");
            LevelTournamentEventDetails.EventType = CurrentTournamentDetails.tournamentType.ToString();
            LevelTournamentEventDetails.Rewards = PlayerPrefs.GetString("LevelTournamentRewardsDetails_Repeat");
            // The id falls back to 0 when none is saved or the saved value is not a number.
            LevelTournamentEventDetails.Id = PlayerPrefs.GetString("LevelTournamentId").TryParseInt(0);

            if (GameController.LastUnlockedLevel > Constants.LevelTournament_MinLevel)
            {
                LevelTournament _levelTournament = new LevelTournament();

                if (LevelTournamentEventDetails != null)
                {
                    if (LevelTournamentEventDetails.EventType == "Random")
                    {
                        _levelTournament.totalLevels = UnityEngine.Random.Range(0, 2) < 1 ? 5 : 10;
                        _levelTournament.tournamentType = _levelTournament.totalLevels == 5 ? TournamentTypes.Level_5 : TournamentTypes.Level_10;
                    }
                    else
                    {
                        _levelTournament.tournamentType = (TournamentTypes)Enum.Parse(typeof(TournamentTypes), LevelTournamentEventDetails.EventType);
                        _levelTournament.totalLevels = _levelTournament.tournamentType == TournamentTypes.Level_5 ? 5 : 10;
                    }

                    DateTime _endDateTime = Singleton<IpAddressManager>.Instance.GetCurrentServerTime();
                    DateTime.TryParse(LevelTournamentEventDetails.EndDate, out _endDateTime);


                    string _str_details = PlayerPrefs.GetString("LevelTournamentDetails_Repeat", string.Empty);
                    // The slot is the third field of the saved repeat details. With fewer fields
                    // it stays at the new object's unset value.
                    if (_str_details.Split(':').Length >= 3)
                    {
                        _levelTournament.levelSlot = _str_details.Split(':')[2];
                    }

                    _levelTournament.rewards = DataBaseManager.instance.GetRewardsList(LevelTournamentEventDetails.Rewards.Split(','));
                    _levelTournament.startTime = LevelTournamentEventDetails.StartDate;
                    _levelTournament.endTime = LevelTournamentEventDetails.EndDate;

                    string _str_info = _levelTournament.tournamentType.ToString() + ":" + _levelTournament.totalLevels + ":" + _levelTournament.levelSlot + ":" + Uri.EscapeDataString(_levelTournament.startTime)
                        + ":" + Uri.EscapeDataString(_levelTournament.endTime);

                    TimeSpan _remainingTime = _endDateTime - Singleton<IpAddressManager>.Instance.GetCurrentServerTime();

                    bool isStartEvent = false;

                    if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Local)
                    {
                        isStartEvent = _remainingTime.TotalSeconds > 0 ? true : false;
                    }
                    else
                    {
                        isStartEvent = _remainingTime.TotalSeconds > 0 && _remainingTime.TotalHours >= 2 ? true : false;
                    }

                    if (isStartEvent)
                    {
                        // Same saves, counts and timer start as StartLevelTournament, now using
                        // the repeat round's start time.
                        PlayerPrefs.SetString("LevelTournamentStatus", _endDateTime + string.Empty);
                        PlayerPrefs.SetString("LevelTournamentDetails", _str_info);
                        PlayerPrefs.SetString("LevelTournamentRewardsDetails", LevelTournamentEventDetails.Rewards);
                        PlayerPrefs.SetString("LevelTournamentEndTime", _endDateTime + string.Empty);

                        Singleton<TournamentManager>.Instance.RunningTournamentName = _levelTournament.tournamentType.ToString();

                        Singleton<LevelTournamentTimer>.Instance.RemainingTime = _remainingTime.TotalSeconds;
                        Singleton<LevelTournamentTimer>.Instance.StartTimer();

                        CurrentTournamentDetails = _levelTournament;
                        IsTournamentActivated = true;
                        DataBaseManager.instance.UpdateUserTournamentCount(_levelTournament.tournamentType + "_Tournament");
                        DataBaseManager.instance.UpdateLevelTournamentUserCount(LevelTournamentEventDetails.Id);

                        if (!Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Contains(CurrentTournamentDetails.tournamentType))
                            Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Add(CurrentTournamentDetails.tournamentType);

                        InvokeTournamentStartEvent(CurrentTournamentDetails.tournamentType);

                        DateTime unbiasedDatetime = UnbiasedTime.Instance.Now().ToUniversalTime();
                        unbiasedDatetime = unbiasedDatetime.AddHours(_remainingTime.TotalHours);

                        PlayerPrefs.SetString("LevelEventCompleteUnbiased", unbiasedDatetime.ToString());
                    }
                }
            }
            // The repeat keys are removed whether or not the round started, so on the next load
            // InitLevelTournament takes the plain restore path.
            PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
            PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
        }
        else
        {
            Singleton<TournamentManager>.Instance.isRepeatMode = false;
        }
    } 
	#endregion

	#region Events
	/// <summary>
	/// Skips the call when no handler is subscribed.
	/// </summary>
	private void InvokeTournamentStartEvent(TournamentTypes type)
    {
        if (OnTournamentStartEvent != null)
        {
            OnTournamentStartEvent.Invoke(type, true);
        }
    }

    /// <summary>
    /// Public so that LevelTournamentTimer can raise the same event with false when its countdown
    /// ends.
    /// </summary>
    public void InvokeTournamentCloseEvent(TournamentTypes type)
    {
        if (OnTournamentStartEvent != null)
        {
            OnTournamentStartEvent.Invoke(type, false);
        }
    } 
	#endregion

	/// <summary>
	/// Records which level was begun and, on completion, which was finished. The two values differ
	/// only while a begun level is unfinished, which StartTournamentLevels checks for.
	/// </summary>
	public void SetLevelStatus(int currentProgress, bool IsCompleted)
	{
		if (IsCompleted) 
		{
			PlayerPrefs.SetInt ("Tournament_LevelStarted", currentProgress);
			PlayerPrefs.SetInt ("Tournament_LevelCompleted", currentProgress);
		}
		else
		{
			PlayerPrefs.SetInt ("Tournament_LevelStarted", currentProgress);
		}
	}

	public void StartTournamentLevels()
    {

		// Only Level_5 tournaments drop an unfinished level. For example, started 3 and completed
		// 2 deletes that level's progress, while 3 and 3 keeps it. A missing Completed key reads
		// as 1.
		if (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5) 
		{
			if (PlayerPrefs.HasKey ("Tournament_LevelStarted")) 
			{
				int started = PlayerPrefs.GetInt ("Tournament_LevelStarted", 1);
				int completed = PlayerPrefs.GetInt ("Tournament_LevelCompleted", 1);
				if (completed != started) 
				{
					GameDataManager.instance.DeleteLevelProgress_Tournament(CurrentTournamentDetails.tournamentType, false); 
				}
			}
		}


        Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = true;
        string _name = CurrentTournamentDetails.tournamentType.ToString();       
        GameDataManager.instance.GetEventLevelDetails(_name);
        // CurrentLevelProgress and the event's last unlocked level both come from the same saved
        // value.
        CurrentLevelProgress = GameDataManager.instance.GetEventLastLevel(_name);
        GameController.SetEventLastUnlokedLevel(GameDataManager.instance.GetEventLastLevel(_name));
    }

    /// <summary>
    /// Clears the plain tournament keys and the in-memory state. It leaves the repeat and end-time
    /// keys for EndLevelTournamentEvent to clear. It nulls CurrentTournamentDetails, which the
    /// timer checks before raising its close event.
    /// </summary>
    public void StopTournament()
    {
		PlayerPrefs.DeleteKey ("levelTournament_randomlevels");
        PlayerPrefs.DeleteKey("LevelTournamentDetails");
        PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails");
        IsTournamentActivated = false;
        CurrentLevelProgress = 0;
        Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = false;
        Singleton<TournamentManager>.Instance.RunningTournamentName = string.Empty;
        CurrentTournamentDetails = null;
        GameDataManager.instance.DeleteAllProgress_Tournament();
    }

    /// <summary>
    /// Ends the event and its repeat chain: it resets repeat mode and count, deletes the end-time,
    /// popup and repeat keys, and drops the current type from the active list. It reads
    /// CurrentTournamentDetails, so it must run before StopTournament nulls that field.
    /// </summary>
    public void EndLevelTournamentEvent()
    {
        Singleton<TournamentManager>.Instance.isRepeatMode = false;
        Singleton<TournamentManager>.Instance.RepeatModeCount = 0;

        PlayerPrefs.DeleteKey("LevelTournamentEndTime");
        PlayerPrefs.DeleteKey("LevelTournamentPopup");
        PlayerPrefs.DeleteKey("LevelTournamentDetails_Repeat");
        PlayerPrefs.DeleteKey("LevelTournamentRewardsDetails_Repeat");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStatus");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime");
        PlayerPrefs.DeleteKey("LevelTournament_RepeatModeStartTime_Unbiased");

        // Only the two known sizes are removed; any other type stays in the list.
        if (CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            print("Remove current Active Tournament...5");
            Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Remove(TournamentTypes.Level_5);
        }
        else if(CurrentTournamentDetails.tournamentType == TournamentTypes.Level_10)
        {
            print("Remove current Active Tournament...10");
            Singleton<TournamentManager>.Instance.CurrentActiveTournaments.Remove(TournamentTypes.Level_10);
        }
    }
}

/// <summary>
/// Plain data for one tournament, marked Serializable so Unity can serialize it as the manager's
/// CurrentTournamentDetails field.
/// </summary>
[Serializable]
public class LevelTournament
{

    public LevelTournament(){}
    /// <summary>
    /// The parameter order differs from the field order: start time comes before rewards and end
    /// time is last, and the restore calls follow this order.
    /// </summary>
    public LevelTournament(TournamentTypes _tournamentType, int _totalLevels, string _levelSlot, string _startTime, List<RewardDetails> _rewards, string _endTime)
    {
        tournamentType = _tournamentType;
        totalLevels = _totalLevels;
        levelSlot = _levelSlot;
        startTime = _startTime;
        rewards = _rewards;
        endTime = _endTime;
    }

    public TournamentTypes tournamentType;
    public int totalLevels;
    /// <summary>
    /// Kept as text, taken from TournamentManager.GetNewLevelSlotId or from the saved details.
    /// </summary>
    public string levelSlot;
    /// <summary>
    /// Start and end are the event's date strings as received, not parsed; they are escaped when
    /// saved.
    /// </summary>
    public string startTime;
    public string endTime;

    public List<RewardDetails> rewards = new List<RewardDetails>();
}
