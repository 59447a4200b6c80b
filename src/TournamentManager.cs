using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which level tournaments are on and whether the player is in their levels: the state the map, the
/// boost screen and the tournament popups read. LevelTournamentManager starts and ends the events;
/// the repeat rounds are counted here, in PlayerPrefs "LevelTournament_RepeatModeStatus".
/// </summary>
public class TournamentManager : Singleton<TournamentManager>
{
	public List<TournamentTypes> CurrentActiveTournaments = new List<TournamentTypes> ();
	public string RunningTournamentName = string.Empty;
	/// <summary>The player is on the event map (its levels), not the regular one.</summary>
	public bool IsTournamentLevelRunning;
	public bool isRepeatMode;
	/// <summary>Event level → the level file played for it (Xmls/Levels/&lt;slot&gt;/Level-&lt;file&gt;).</summary>
	public Dictionary<int, int> RandomlevelDetails = new Dictionary<int, int> ();

	/// <summary>The repeat rounds queued or played in this event: 0 in the first round, then 1 to 3.</summary>
	public int RepeatModeCount {
		get { return PlayerPrefs.GetInt ("LevelTournament_RepeatModeStatus", 0); }
		set { PlayerPrefs.SetInt ("LevelTournament_RepeatModeStatus", value); }
	}

	/// <summary>The running level tournament's type name ("Level_5", "Level_10"), "" when none runs.</summary>
	public string GetCurrentRunningLevelTournamentName ()
	{
		return RunningTournamentName ?? string.Empty;
	}

	public int GetCurrentLTRepeatMode ()
	{
		return RepeatModeCount;
	}

	/// <summary>Queues the next repeat round.</summary>
	public void SetLTRepeatModeStatus ()
	{
		RepeatModeCount++;
	}

	/// <summary>
	/// After an event's levels are all done and a repeat round is queued (the "_Repeat" keys): restores
	/// the event from those keys and counts down to the round's start, as a launch does.
	/// </summary>
	public void StartRepeatModeTimer ()
	{
		StartCoroutine (Singleton<LevelTournamentManager>.Instance.InitLevelTournament_Repeat ());
	}

	/// <summary>
	/// The set of levels for a new event of that type: the folders Xmls/Levels/Level5_&lt;n&gt; (or
	/// Level10_&lt;n&gt;) are played in turn, each event the next one, back to 1 after the last.
	/// </summary>
	public string GetNewLevelSlotId (TournamentTypes type)
	{
		string key = type + "_LastLevelSlot";
		int slot = PlayerPrefs.GetInt (key, 0) + 1;
		if (Resources.Load ("Xmls/Levels/" + type.ToString ().Replace ("_", string.Empty) + "_" + slot + "/Level-1") == null)
			slot = 1;
		PlayerPrefs.SetInt (key, slot);
		return slot.ToString ();
	}
}
