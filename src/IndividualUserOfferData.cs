/*
 * Maps one row of a DynamoDB table through the AWS SDK's DataModel attributes, keyed by UniqueId
 * together with OfferDate. All other public fields are stored as attributes under their own field
 * names: mostly integer counters, with the dates held as strings.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("bp_dynamic_offers_individuals_data")]
public class IndividualUserOfferData
{
    [DynamoDBHashKey]
    public string UniqueId;

    /// <summary>
    /// As the range key, OfferDate lets one UniqueId hold several rows, one for each distinct
    /// OfferDate string.
    /// </summary>
    [DynamoDBRangeKey]
    public string OfferDate;

    [DynamoDBProperty]
    public int OfferId;
    [DynamoDBProperty]
    public string OfferStartDate;

    [DynamoDBProperty]
    public int CoinsPurchasedFromShop;

    [DynamoDBProperty]
    public int BundlesPurchasedFromShop;

    [DynamoDBProperty]
    public int CoinsPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int BundlesPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int PopupViewed;

    [DynamoDBProperty]
    public int PopupClicked;

    [DynamoDBProperty]
    public int CoinsPurchasedFromPopup;

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup;

    [DynamoDBProperty]
    public int TotalSalePurchases;

    [DynamoDBProperty]
    public int OfferByModule;

    [DynamoDBProperty]
    public int CountDownButtonClick;

    [DynamoDBProperty]
    public int ShopVisit;

    [DynamoDBProperty]
    public int OfferStarted;

    [DynamoDBProperty]
    public string UpdatedDate;
}
