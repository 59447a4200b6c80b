/// <summary>
/// Holds one leaderboard entry; the leaderboard screen ranks entries by Score and finds the local
/// player by Unique_Id. Name defaults to "Guest User".
/// </summary>
public class TournamentPlayersDetails
{
    public string Unique_Id;

    public int Tournament_Id;

    public int SlotNo;

    public int Score;

    public string Name;

    public TournamentPlayersDetails() { }

    public TournamentPlayersDetails(string _uniqueId, int _tournamentId, int _slotId, int _score, string _name = "Guest User")
    {
        Unique_Id = _uniqueId;
        Tournament_Id = _tournamentId;
        SlotNo = _slotId;
        Score = _score;
        Name = _name;
    }
}
