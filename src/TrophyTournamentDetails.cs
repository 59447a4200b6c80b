/*
 * Maps a DynamoDB row keyed by an integer Id. It holds the dates, the rewards and four
 * exclude-version lists, all as strings, beside integer user and level counts.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;


[DynamoDBTable("bp_trophy_tournament")]
public class TrophyTournamentDetails {

     [DynamoDBHashKey]
     public int Id;

    [DynamoDBProperty]
    public int TotalUsers;

    [DynamoDBProperty]
    public string StartDate;

    [DynamoDBProperty]   
    public string EndDate;

    [DynamoDBProperty]
    public string Rewards;

    [DynamoDBProperty]
    public int UptoLevels;

    [DynamoDBProperty]
    public string GoogleExcludeVersions;

    [DynamoDBProperty]
    public string IosExcludeVersions;

    [DynamoDBProperty]
    public string AmazonExcludeVersions;

    [DynamoDBProperty]
    public string SamsungExcludeVersions;



    /// <summary>
    /// Objects built with new start with empty rather than null exclude-version strings.
    /// </summary>
    public TrophyTournamentDetails()
    {
        this.GoogleExcludeVersions = string.Empty;
        this.IosExcludeVersions = string.Empty;
        this.AmazonExcludeVersions = string.Empty;
        this.SamsungExcludeVersions = string.Empty;
    }
}
