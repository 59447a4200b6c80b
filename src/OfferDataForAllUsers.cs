/*
 * Maps one row of a DynamoDB table through the AWS SDK's DataModel attributes, keyed only by
 * OfferTitle with no range key, so each title identifies at most one row. Every other field is an
 * integer attribute saved under its field name.
 */
using UnityEngine;
using Amazon.DynamoDBv2.DataModel;

[DynamoDBTable("bp_dynamic_offers_all_data")]
public class OfferDataForAllUsers
{
    /// <summary>
    /// As the only key, OfferTitle must be set before the object is saved or loaded.
    /// </summary>
    [DynamoDBHashKey]
    public string OfferTitle;

    [DynamoDBProperty]
    public int TotalAffectedUsers;

    [DynamoDBProperty]
    public int TotalPurchaseFromShop;

    [DynamoDBProperty]
    public int CoinsPurchasedFromShop;

    [DynamoDBProperty]
    public int BundlesPurchasedFromShop;

    [DynamoDBProperty]
    public int TotalPurchaseFromLFBanner;

    [DynamoDBProperty]
    public int CoinsPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int BundlesPurchasedFromLFBanner;

    [DynamoDBProperty]
    public int PopupViewed;

    [DynamoDBProperty]
    public int PopupClicked;

    [DynamoDBProperty]
    public int TotalPurchaseFromPopup;

    [DynamoDBProperty]
    public int CoinsPurchasedFromPopup;

    [DynamoDBProperty]
    public int BundlesPurchasedFromPopup;

	/// <summary>
	/// Field names become attribute names, so renaming any of these fields changes which stored
	/// attribute it reads and writes.
	/// </summary>
	[DynamoDBProperty]
	public int Amazon;

	[DynamoDBProperty]
	public int Google;

	[DynamoDBProperty]
	public int Ios;

	[DynamoDBProperty]
	public int Samsung;

	[DynamoDBProperty]
	public int Facebook;

	[DynamoDBProperty]
	public int ShopVisit;

	[DynamoDBProperty]
	public int CoinShopVisit;

	[DynamoDBProperty]
	public int CountDownButtonClick;
}
