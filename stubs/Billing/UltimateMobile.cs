// Stand-in for Stan's Ultimate Mobile in-app billing (UM_InAppPurchaseManager and its client), answering
// unpaid: Connect succeeds and lists the game's products (its catalogue Resources/DataFiles/InAppData.xml,
// which UM's settings would hold) with a US-dollar price computed from each one's base price; none is owned;
// a purchase comes back cancelled by the user; a restore finds nothing. Only a test may mark a product paid
// (MarkPaid): its next purchase then succeeds with an order id and token. Answers arrive on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using UnityEngine;

public class UM_BaseResult
{
	public bool IsSucceeded { get; internal set; }
}

public class UM_BillingConnectionResult : UM_BaseResult { }

public class UM_InAppProduct
{
	internal GooglePurchaseTemplate purchase;

	public string id { get; internal set; }
	public string LocalizedPrice { get; internal set; }
	public string CurrencyCode { get; internal set; }
	public long PriceAmountMicros { get; internal set; }
	public bool IsPurchased { get { return purchase != null; } }
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public int ResponceCode;
	public UM_InAppProduct product;
	public GooglePurchaseTemplate Google_PurchaseInfo;
}

public class UM_InAppClient
{
	public event Action<UM_BillingConnectionResult> OnServiceConnected;
	public event Action<UM_PurchaseResult> OnPurchaseFinished;
	public event Action<UM_BaseResult> OnRestoreFinished;

	static UM_InAppProduct Find(string sku) { return UM_InAppPurchaseManager.InAppProducts.FirstOrDefault(p => p.id == sku); }

	public void Connect()
	{
		var products = UM_InAppPurchaseManager.InAppProducts;
		var file = Path.Combine(AppContext.BaseDirectory, "Resources", "DataFiles", "InAppData.xml");
		if (products.Count == 0 && File.Exists(file))
			foreach (var x in XDocument.Load(file).Descendants("skudetail"))
			{
				decimal usd = decimal.Parse((string)x.Attribute("baseprice"), CultureInfo.InvariantCulture);
				products.Add(new UM_InAppProduct
				{
					id = (string)x.Attribute("sku"),
					LocalizedPrice = usd.ToString("C", CultureInfo.GetCultureInfo("en-US")),
					CurrencyCode = "USD",
					PriceAmountMicros = (long)(usd * 1000000)
				});
			}
		Debug.Log("Billing: connected, " + products.Count + " products");
		Loop.Post(() =>
		{
			AndroidInAppPurchaseManager.Retrieved(new BillingResult { IsSuccess = true });
			OnServiceConnected?.Invoke(new UM_BillingConnectionResult { IsSucceeded = true });
		});
	}

	public bool IsProductPurchased(string productId)
	{
		var p = Find(productId);
		return p != null && p.IsPurchased;
	}

	/// <summary>Google's answers: 4 item unavailable, 7 already owned, -1005 cancelled by the user, 0 paid.</summary>
	public void Purchase(string productId)
	{
		var p = Find(productId);
		var r = new UM_PurchaseResult { product = p, Google_PurchaseInfo = new GooglePurchaseTemplate { SKU = productId } };
		r.ResponceCode = p == null ? 4 : p.IsPurchased ? 7 : UM_InAppPurchaseManager.paid.Remove(productId) ? 0 : -1005;
		if (r.ResponceCode == 7) r.Google_PurchaseInfo = p.purchase;
		if (r.ResponceCode == 0)
		{
			var g = r.Google_PurchaseInfo;
			var n = System.Random.Shared;
			g.OrderId = string.Format("GPA.{0:D4}-{1:D4}-{2:D4}-{3:D5}", n.Next(10000), n.Next(10000), n.Next(10000), n.Next(100000));
			g.Token = Guid.NewGuid().ToString("N");
			g.OriginalJson = JsonSerializer.Serialize(new { orderId = g.OrderId, productId, purchaseTime = DateTimeOffset.Now.ToUnixTimeMilliseconds(), purchaseState = 0, purchaseToken = g.Token });
			g.Signature = "";
			p.purchase = g;
			r.isSuccess = true;
		}
		Debug.Log("Billing: purchase " + productId + (r.isSuccess ? " paid, order " + r.Google_PurchaseInfo.OrderId : " failed, response " + r.ResponceCode));
		Loop.Post(() =>
		{
			AndroidInAppPurchaseManager.Purchased(new BillingResult { IsSuccess = r.isSuccess, Purchase = r.Google_PurchaseInfo });
			OnPurchaseFinished?.Invoke(r);
		});
	}

	/// <summary>Uses up an owned product; one not owned fails (Google's "item not owned").</summary>
	public void Consume(string productId)
	{
		var p = Find(productId);
		var r = new BillingResult { IsSuccess = p != null && p.IsPurchased, Purchase = p?.purchase ?? new GooglePurchaseTemplate { SKU = productId } };
		if (r.IsSuccess) p.purchase = null;
		Debug.Log("Billing: consume " + productId + (r.IsSuccess ? "" : " failed, not owned"));
		Loop.Post(() => AndroidInAppPurchaseManager.Consumed(r));
	}

	public void RestorePurchases()
	{
		Debug.Log("Billing: restore, " + UM_InAppPurchaseManager.InAppProducts.Count(p => p.IsPurchased) + " owned");
		Loop.Post(() => OnRestoreFinished?.Invoke(new UM_BaseResult { IsSucceeded = true }));
	}
}

public static class UM_InAppPurchaseManager
{
	internal static readonly HashSet<string> paid = new HashSet<string>();

	public static UM_InAppClient Client { get; } = new UM_InAppClient();

	public static List<UM_InAppProduct> InAppProducts { get; } = new List<UM_InAppProduct>();

	/// <summary>For tests: the next purchase of this product succeeds.</summary>
	internal static void MarkPaid(string sku) { paid.Add(sku); }
}
