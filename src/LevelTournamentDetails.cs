/*
 * Maps one item of the DynamoDB table bp_level_tournament onto public fields, with Id as the hash
 * key and every other marked field stored as a plain attribute.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("bp_level_tournament")]
public class LevelTournamentDetails
{
	[DynamoDBHashKey]
	public int Id;
	[DynamoDBProperty]
	public int TotalUsers;
	[DynamoDBProperty]
	public int UserLimit;
	[DynamoDBProperty]
	public string EventType;
	[DynamoDBProperty]
	public string StartDate;
	[DynamoDBProperty]
	public string EndDate;
	[DynamoDBProperty]
	public string Rewards;
	[DynamoDBProperty]
	public string GoogleExcludeVersions;
	[DynamoDBProperty]
	public string IosExcludeVersions;
	[DynamoDBProperty]
	public string AmazonExcludeVersions;
	[DynamoDBProperty]
	public string SamsungExcludeVersions;

	/// <summary>
	/// The four exclude-version fields start as empty strings instead of null in a newly built
	/// object.
	/// </summary>
	public LevelTournamentDetails ()
	{
		GoogleExcludeVersions = string.Empty;
		IosExcludeVersions = string.Empty;
		AmazonExcludeVersions = string.Empty;
		SamsungExcludeVersions = string.Empty;
	}
}
