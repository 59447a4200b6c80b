/// <summary>One objective of a level as the result screens show it: its sprite name, what is left, and whether it is met.</summary>
public class objectiveStatus
{
	public string objName;
	public string objCounter;
	public bool objStatus;

	public objectiveStatus (string objName, string objCounter, bool objStatus)
	{
		this.objName = objName;
		this.objCounter = objCounter;
		this.objStatus = objStatus;
	}
}
