/*
 * Maps one item of the DynamoDB table bp_supportdata onto public auto-properties, gathering a
 * user's contact details, device and app details, external identifiers and in-game currency
 * figures. The object persistence model reads and writes each attribute under its property name.
 */
using UnityEngine;
using System;

[Amazon.DynamoDBv2.DataModel.DynamoDBTable("bp_supportdata")]
public class SupportData
{
    [Amazon.DynamoDBv2.DataModel.DynamoDBHashKey]                  //Hash key.
    public string Unique_Id { get; set; }
    /// <summary>
    /// Unique_Id and RegisterDate together form the composite key, so one Unique_Id may own several
    /// items, one per distinct RegisterDate string, and items under one Unique_Id sort by that
    /// string's text.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBRangeKey]                  //Range key.
    public string RegisterDate { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]     //attribute.
    public string Email { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string AppVersion { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string OS { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Platform { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Model { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string IsPaying { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Comment { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string AppsflyerId { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string FacebookId { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string LastUnlockedLevel { get; set; }
    /// <summary>
    /// The gold figures are strings while the gem figures below are ints, so gold values must be
    /// parsed before any arithmetic.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string Gold { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string PurchasedGold { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string SpentGold { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string FreeGold { get; set; }
    /// <summary>
    /// Each int attribute is stored as a DynamoDB number and cannot exceed 2,147,483,647 on the C#
    /// side.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int Gems { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int FreeGems { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int PurchasedGems { get; set; }
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public int SpentGems { get; set; }

    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string UserName { get; set; }

    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string AdvertisingId { get; set; }

    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string QueryType { get; set; }

    /// <summary>
    /// UpdatedDate and UpdatedDateTime are separate plain strings, and nothing in this class keeps
    /// them in step.
    /// </summary>
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string UpdatedDate { get; set; }
    
    [Amazon.DynamoDBv2.DataModel.DynamoDBProperty]
    public string UpdatedDateTime { get; set; }
}
