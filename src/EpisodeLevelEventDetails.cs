using Amazon.DynamoDBv2.DataModel;

/// <summary>
/// One level gift event as the server holds it: its time, the level ranges of its three boxes
/// ("min_max" levels ahead of the player) and their rewards.
/// </summary>
[DynamoDBTable ("bp_gift_tournament_details")]
public class EpisodeLevelEventDetails
{
	[DynamoDBHashKey]
	public int Id;
	[DynamoDBProperty]
	public int TotalUsers;
	[DynamoDBProperty]
	public int UserLimit;
	[DynamoDBProperty]
	public float Duration;
	[DynamoDBProperty]
	public string StartDate;
	[DynamoDBProperty]
	public string EndDate;
	[DynamoDBProperty]
	public string Level_CapLimit_1;
	[DynamoDBProperty]
	public string Level_CapLimit_2;
	[DynamoDBProperty]
	public string Level_CapLimit_3;
	[DynamoDBProperty]
	public string Rewards;
	[DynamoDBProperty]
	public string GoogleExcludeVersions = string.Empty;
	[DynamoDBProperty]
	public string IosExcludeVersions = string.Empty;
	[DynamoDBProperty]
	public string AmazonExcludeVersions = string.Empty;
	[DynamoDBProperty]
	public string SamsungExcludeVersions = string.Empty;
}
