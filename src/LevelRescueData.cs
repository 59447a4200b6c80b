using System.Collections.Generic;

/// <summary>What the rescue offer shows: the level's objectives and every objective's count joined with "_".</summary>
public class LevelRescueData
{
	public List<objectiveStatus> objectives;
	public string remainingObjString;

	public LevelRescueData (List<objectiveStatus> objectives, string remainingObjString)
	{
		this.objectives = objectives;
		this.remainingObjString = remainingObjString;
	}
}
