/*
 * Bundles an episode number with a set of flags in one serializable value. The parameterless
 * constructor leaves every field at 0 or false. The other sets the episode number, and any flag or
 * special-episode number it is not given defaults to false or 0.
 */
using UnityEngine;

/// <summary>
/// Episode level data.
/// </summary>
[System.Serializable]
public class EpisodeLevelData
{
	public int _currentEpisodeNumber; //episode to be loaded.
	public bool _unlockLevel;
	public bool _unlockEpisode;
	public bool _callBoostScreen;
	public bool _swapEpisode;
	public bool _isSpecialEpisode;
	public int _currentSpecialEpsiode;
	public bool _ShowTreasureAnim;

	public EpisodeLevelData ()
	{
	}

	/// <summary>
	/// Each argument maps to the field of the same meaning, so a call such as new
	/// EpisodeLevelData(3, UnlockLevel: true) sets episode 3 with only _unlockLevel raised.
	/// </summary>
	public EpisodeLevelData (int currentEpisodeNumber, bool UnlockLevel = false, bool UnlockEpisode = false, bool CallBoostScreen = false, bool SwapEpisodes = false, bool IsSpecialEpisode = false, int CurrentSpecialEpsiode = 0, bool ShowTreasureAnim = false)
	{
		_currentEpisodeNumber = currentEpisodeNumber;
		_unlockLevel = UnlockLevel;
		_unlockEpisode = UnlockEpisode;
		_callBoostScreen = CallBoostScreen;
		_swapEpisode = SwapEpisodes;
		_isSpecialEpisode = IsSpecialEpisode;
		_currentSpecialEpsiode = CurrentSpecialEpsiode;
		_ShowTreasureAnim = ShowTreasureAnim;
	}
}
