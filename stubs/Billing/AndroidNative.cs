// Stand-in for Stan's Android Native billing (AndroidInAppPurchaseManager, BillingResult,
// GooglePurchaseTemplate), as raised by the Ultimate Mobile stand-in beside it: no Google Play here.
using System;

public class GooglePurchaseTemplate
{
	public string OrderId, SKU, Token, OriginalJson, Signature;
}

public class BillingResult
{
	public bool IsSuccess { get; internal set; }
	public GooglePurchaseTemplate Purchase { get; internal set; }
}

public static class AndroidInAppPurchaseManager
{
	public static event Action<BillingResult> ActionProductPurchased, ActionProductConsumed, ActionRetrieveProducsFinished;

	internal static void Purchased(BillingResult r) { ActionProductPurchased?.Invoke(r); }

	internal static void Consumed(BillingResult r) { ActionProductConsumed?.Invoke(r); }

	internal static void Retrieved(BillingResult r) { ActionRetrieveProducsFinished?.Invoke(r); }
}
