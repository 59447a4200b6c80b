using System.Collections.Generic;

/// <summary>
/// What a failed level hands to GamePlayController.OnLevelFailed and the failed screen: the level, the
/// score, why it ended ("Move" or "Time"), the moves left, the objectives not met and every objective's
/// count joined with "_".
/// </summary>
public class LevelFailedData
{
	public int levelNo;
	public int score;
	public string failType;
	public int remainingMoves;
	public List<objectiveStatus> objectives;
	public string remainingObjString;

	public LevelFailedData (int levelNo, int score, string failType, int remainingMoves, List<objectiveStatus> objectives, string remainingObjString)
	{
		this.levelNo = levelNo;
		this.score = score;
		this.failType = failType;
		this.remainingMoves = remainingMoves;
		this.objectives = objectives;
		this.remainingObjString = remainingObjString;
	}
}
