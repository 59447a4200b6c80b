using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trophy Rush: levels won in a row fill a bar of five steps (bronze at 1, silver at 3, gold at 5)
/// and a lost level empties it. TrophyStatusCount is what the bar showed last time.
/// </summary>
public class TrophyTournamentManager : Singleton<TrophyTournamentManager>
{
	public class TrophyTournament
	{
		/// <summary>The rewards of the bronze, silver and gold trophies.</summary>
		public List<List<RewardDetails>> reward = new List<List<RewardDetails>> { new List<RewardDetails> (), new List<RewardDetails> (), new List<RewardDetails> () };
	}

	public TrophyTournament CurrentTournamentDetails = new TrophyTournament ();
	public bool isfromEpisodeScreen;
	public bool isOpenBoostScreen;

	public int TrophyStatusCount {
		get { return PlayerPrefs.GetInt ("TrophyStatusCount", 0); }
		set { PlayerPrefs.SetInt ("TrophyStatusCount", value); }
	}

	/// <summary>The levels won in a row, up to 5.</summary>
	public int GetTrophyStatus ()
	{
		return Mathf.Clamp (PlayerPrefs.GetInt ("TrophyLevelsWon", 0), 0, 5);
	}
}
