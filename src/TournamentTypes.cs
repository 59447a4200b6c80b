/*
 * Numbers tournament types 1 to 5, with None as 5 rather than 0.
 */
using UnityEngine;

public enum TournamentTypes {
    Level_5 = 1,
    Level_10 = 2,
    BlastTournament = 3,
    LevelGiftTournament = 4,
    None = 5
}
