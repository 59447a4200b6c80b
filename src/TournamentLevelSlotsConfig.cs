/*
 * Level tournament slot configuration kept in a ScriptableObject asset. The asset holds slot
 * groups, each with a sequence id, a user progress range and slot details. Each slot detail gives
 * a tournament type, level count, per-level difficulty entries and loading tip entries, all
 * serialized with the asset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Adds a create menu entry that makes an asset named TournamentLevelsManager.
/// </summary>
[CreateAssetMenu(fileName = "TournamentLevelsManager", menuName = "GPScriptables/TournamentLevelsManager", order = 2)]
public class TournamentLevelsManager : ScriptableObject
{
	[Header("All Level Slots"), SerializeField]
	public List<TournamentLevelSlots> lstAllSlots = new List<TournamentLevelSlots>();
}
#region SPECIAL_MEGA_EVENT_CONFIG

    /// <summary>
    /// Serializable, so these nested objects are stored inside the asset and edited in the
    /// Inspector.
    /// </summary>
    [Serializable]
public class TournamentLevelSlots
{
    public int seqId;
    public int userProgress_Min;
    public int userProgress_Max;
    public List<LevelSlotsDetails> lstSlotDetails  = new List<LevelSlotsDetails>();
    public TournamentLevelSlots() {}
	
	public TournamentLevelSlots(int _seqId,string _slotName,int _userProgress_Min,int _userProgress_Max,List<LevelSlotsDetails> _lstSlotDetails) {
		seqId = _seqId;
		userProgress_Min = _userProgress_Min;
		userProgress_Max = _userProgress_Max;
        lstSlotDetails = _lstSlotDetails;
    }
}

[Serializable]
public class LevelSlotsDetails{
	public int slotId;
	public string slotName;
	public TournamentTypes tournamentType;
	public int totalLevels;
    public List<LevelDifficultiesData> lstLevelDifficulties = new List<LevelDifficultiesData>();
    public List<LoadingTipDetails> lstLoadingHintDetails = new List<LoadingTipDetails>();
	public LevelSlotsDetails() {}

    public LevelSlotsDetails(int _slotId,string _slotName,TournamentTypes _tournamentType,int _totalLevels,List<LevelDifficultiesData> _lstLevelDifficulties, List<LoadingTipDetails> _lstLoadingHintDetails) {
		slotId = _slotId;
		slotName = _slotName;
		tournamentType = _tournamentType;
		totalLevels = _totalLevels;
        lstLevelDifficulties = _lstLevelDifficulties;
        lstLoadingHintDetails = _lstLoadingHintDetails;
    }
}
[Serializable]
public class LoadingTipDetails
{
    /// <summary>
    /// Levels is a string that pairs level text with a tip id.
    /// </summary>
    public string Levels;
    public int TipId;

    public LoadingTipDetails() { }

    public LoadingTipDetails(string _Levels, int _Tipid)
    {
        Levels = _Levels;
        TipId = _Tipid;
    }
}

    [Serializable]
public class LevelDifficultiesData
{
    /// <summary>
    /// Levels is a string that pairs level text with a difficulty.
    /// </summary>
    public string Levels;
    public LevelDifficulty levelDifficulty;

    public LevelDifficultiesData(string _levelNos,LevelDifficulty _levelDifficulty)
    {
        Levels = _levelNos;
        levelDifficulty = _levelDifficulty;
    }
}
#endregion //SPECIAL_MEGA_EVENT_CONFIG
