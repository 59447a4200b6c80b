/*
 * Maps an item of the DynamoDB table bp_spot_ad_individual_data, keyed by UniqueId, holding two
 * integer popup-view attributes.
 */
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("bp_spot_ad_individual_data")]
public class SpotAdIndividualData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]
    public string UniqueId;

    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int PopupViewedFromLC;

    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int PopupViewedFromEpisode;
}
