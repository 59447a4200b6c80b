using System.Collections.Generic;
using System.Linq;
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
	/// While a repeat round is queued (the "_Repeat" keys: after an event's levels are all done, and at a
	/// launch before the round starts): the round will play the same slot's levels in a new random order
	/// (saved in "levelTournament_randomlevels" as "level_file:level_file:...", which a later launch
	/// restores), and the event is restored from those keys and counts down to the round's start.
	/// </summary>
	public void StartRepeatModeTimer ()
	{
		List<int> files = Enumerable.Range (1, PlayerPrefs.GetString ("LevelTournamentDetails_Repeat").Split (':') [1].TryParseInt (5)).OrderBy (i => Random.Range (0, 1000)).ToList ();
		RandomlevelDetails.Clear ();
		for (int i = 0; i < files.Count; i++)
			RandomlevelDetails.Add (i + 1, files [i]);
		PlayerPrefs.SetString ("levelTournament_randomlevels", string.Join (":", RandomlevelDetails.Select (o => o.Key + "_" + o.Value)));
		StartCoroutine (Singleton<LevelTournamentManager>.Instance.InitLevelTournament_Repeat ());
	}

	/// <summary>
	/// The level slot of a new event of that type: the one TournamentLevelsManager (Resources
	/// "TournamentLevelsManager") gives for the player's progress, i.e. the levels of
	/// Xmls/Levels/Level5_&lt;slotId&gt; (or Level10_&lt;slotId&gt;). A new event plays them in order.
	/// </summary>
	public string GetNewLevelSlotId (TournamentTypes type)
	{
		RandomlevelDetails.Clear ();
		TournamentLevelSlots slots = Resources.Load<TournamentLevelsManager> ("TournamentLevelsManager").lstAllSlots.Find (o => GameController.LastUnlockedLevel >= o.userProgress_Min && GameController.LastUnlockedLevel <= o.userProgress_Max);
		return slots.lstSlotDetails.Find (o => o.tournamentType == type).slotId.ToString ();
	}
}
