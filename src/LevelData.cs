/// <summary>
/// One level's progress: as the maps read it from the level XML (status 1 = unlocked, score,
/// stars, category of an event or special level) and as the cloud sync stores it.
/// </summary>
public class LevelData
{
	public int LevelNo;
	public int Status;
	public int LevelScore;
	public int LevelStar;
	public int LevelRetry;
	public string Category = string.Empty;

	public string Unique_Id;
	public string FB_Id;
	public string LevelType = string.Empty;
	public int RemainingMoves;
	public string RemainingObjectives;
	public int TotalBoostPowerUsed;
	public int TotalInGamePowerUsed;
	public int TotalMultiRescueCount;
	public int TotalRescueCount;
	public int TotalSpentCoins;
	public string CompTime = string.Empty;
	public string StartTime = string.Empty;
	public string UpdatedDate;
	public string UpdatedDateTime;
}
