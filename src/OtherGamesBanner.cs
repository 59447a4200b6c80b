/*
 * Maps one item of the DynamoDB table other_game_banner onto public fields keyed by GameName,
 * holding each game's store identifiers, image names and priority.
 */
using UnityEngine;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("other_game_banner")]
public class OtherGamesBanner
{
    /// <summary>
    /// No range key is declared, so GameName alone identifies an item and two entries cannot share
    /// a name.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]                  //Hash key.
    public string GameName;

    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]     //attribute.
    public string PackageName;//used in android
   
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string IosAppId;
    
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string IconName;
   
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string BannerName;
    
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string OtherGamePriority;
    
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int ID;
}
