/*
 * Maps one item of the DynamoDB table named below through the AWS SDK object persistence model,
 * whose context reads and writes these public fields as item attributes.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("bp_conditional_offers_data")]
public class ConditionalOfferData
{
    /// <summary>
    /// UniqueId and OfferDate together form the composite primary key, so a save with an existing
    /// pair writes to that same item; as a string range key, OfferDate orders items
    /// lexicographically within one UniqueId.
    /// </summary>
    [DynamoDBHashKey]
    public string UniqueId;

    [DynamoDBRangeKey]
    public string OfferDate;

    [DynamoDBProperty]
    public int Offer_Id;

    [DynamoDBProperty]
    public float Max_IAP;

    [DynamoDBProperty]
    public int TotalPurchases;

    [DynamoDBProperty]
    public float TransactionsPercentage;

    [DynamoDBProperty]
    public int TransactionsToCheck;

    [DynamoDBProperty]
    public string MaxIAPInLastTransactions;

    [DynamoDBProperty]
    public string Condition_Id;

    [DynamoDBProperty]
    public string AppVersion;

    [DynamoDBProperty]
    public string Platform;

    [DynamoDBProperty]
    public string OfferGiven;

    [DynamoDBProperty]
    public int OfferByModule;

    [DynamoDBProperty]
    public string UpdatedDate;

    [DynamoDBProperty]
    public string UpdatedDateTime;

}
