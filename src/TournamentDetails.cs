/// <summary>
/// Holds one tournament entry's timing, identifiers, claim state, message and score.
/// </summary>
public class TournamentDetails
{
    public string CompletionTime;

    public string StartTime;

    public string EndTime;

    public string Unique_Id;

    public int Tournament_Id;

    public int SlotNo;

    public int isClaim;

    public string Message;

    public int Score;
}
