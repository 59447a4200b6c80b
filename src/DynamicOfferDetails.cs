/*
 * Maps one record of the DynamoDB table named below through the AWS SDK object persistence model,
 * keyed only by an integer, so a load needs just that number.
 */
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("bp_dynamic_offers")]
public class DynamicOfferDetails
{
    /// <summary>
    /// With no range key, each OfferId identifies at most one item, and saving another object with
    /// the same OfferId writes to that item.
    /// </summary>
    [DynamoDBHashKey]
    public int OfferId;

    [DynamoDBProperty]
    public string Type;

    [DynamoDBProperty]
    public string Sku;

    [DynamoDBProperty]
    public string Title;

    [DynamoDBProperty]
    public string Description;

    [DynamoDBProperty]
    public int DiscountValue;

    [DynamoDBProperty]
    public int CoinsDiscountValue;

    [DynamoDBProperty]
    public int WrapPower;

    [DynamoDBProperty]
    public int SwapPower;

    [DynamoDBProperty]
    public int ScissorPower;

    [DynamoDBProperty]
    public int DartPower;

    [DynamoDBProperty]
    public int PlusPower;

    [DynamoDBProperty]
    public int MovesPlusPower;

    [DynamoDBProperty]
    public int BombStripePower;

    [DynamoDBProperty]
    public int OnFire;

    [DynamoDBProperty]
    public int DartBoost;

    [DynamoDBProperty]
    public int PlusBomb;

    [DynamoDBProperty]
    public int Coins;

    [DynamoDBProperty]
    public int BundleCoins;

    [DynamoDBProperty]
    public int InfiniteLife;

    /// <summary>
    /// Hours and CountdownHours are floats, so fractional values such as 1.5 are stored as given.
    /// </summary>
    [DynamoDBProperty]
    public float Hours;

    /// <summary>
    /// DynamoDBName is an ordinary stored attribute, not the table name, which comes from the class
    /// attribute.
    /// </summary>
    [DynamoDBProperty]
    public string DynamoDBName;

    [DynamoDBProperty]
    public float CountdownHours;      
}
