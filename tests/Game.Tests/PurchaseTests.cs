/*
 * Checks the in-app store: catalogue prices, purchase callbacks and grants, restores, the shop
 * screen, discount price strings and the map's special-offer button. Buy subscribes to
 * InAppDataManager's static completion event, starts a purchase, waits, unsubscribes and returns
 * each callback as "id ok". It also asserts that the loading bar shows during the purchase and
 * that touch is given back afterwards. A product only succeeds once
 * UM_InAppPurchaseManager.MarkPaid has been called for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Issue 17: the store catalogue, buying and restoring (job 14).</summary>
[Collection ("InProcess")]
public class PurchaseTests
{
	/// <summary>Purchases of the product (the billing stand-in keeps a paid product owned, so each test buys its own).</summary>
	static List<string> Buy (Session session, string sku)
	{
		// Collects every completion the static event raises during the wait.
		var heard = new List<string> ();
		Action<string, bool> completed = (id, ok) => heard.Add (id + " " + ok);
		InAppDataManager.OnPurchaseCompleted += completed;
		InAppDataManager.Instance.PurchaseProduct (sku);
		// The loading bar appears at once when the purchase starts and must be gone after the
		// two-second wait.
		Assert.True (GameObject.Find ("LoadingBar") != null);
		session.Do ("wait 2");
		// The handler is removed before returning; otherwise the static event would keep adding to
		// this list during later tests.
		InAppDataManager.OnPurchaseCompleted -= completed;
		Assert.Null (GameObject.Find ("LoadingBar"));
		Assert.True (GameController.instance.isTouchAvailable ());
		return heard;
	}

	[Fact]
	public void TheStorePricesTheCatalogueAndAnUnpaidPurchaseGrantsNothing ()
	{
		using (var session = new Session ().Boot ()) {
			string log = session.Do ("wait 1");
			Assert.Contains ("IADM :: com.example.coins_large priced $4.99", log);
			// priceamountmicros is the price times one million: $4.99 is 4,990,000.
			Assert.Equal (4990000, InAppDataManager.Instance.GetSkuDataForKey ("com.example.coins_large").priceamountmicros);
			// An unpaid purchase reports False and adds neither coins nor a purchase count.
			Assert.Equal (new[] { "com.example.coins_small False" }, Buy (session, "com.example.coins_small"));
			Assert.Equal (0, GameController.Coins);
			Assert.Equal (0, GameDataManager.instance.GetTotalPurchase ());
		}
	}

	[Fact]
	public void APurchaseTheTestMarksPaidGrantsTheProductsRewards ()
	{
		using (var session = new Session ().Boot ()) {
			session.Do ("wait 1");
			// The starter pack grants 100 coins, two of power 8 and infinite energy, and raises
			// the total purchase count to 1.
			UM_InAppPurchaseManager.MarkPaid ("com.example.starter_pack");
			Assert.Equal (new[] { "com.example.starter_pack True" }, Buy (session, "com.example.starter_pack"));
			Assert.Equal (100, GameController.Coins);
			Assert.Contains ("<Power id=\"8\" status=\"1\" count=\"2\"", session.Read ("GameData.xml"));
			Assert.True (GameController.instance.CheckForInfiniteEnergy ());
			Assert.Equal (1, GameDataManager.instance.GetTotalPurchase ());
		}
	}

	[Fact]
	public void ARestoreFindsNothing ()
	{
		using (var session = new Session ().Boot ()) {
			session.Do ("wait 1");
			// With nothing bought, the restore opens the common popup and leaves restore_status
			// unset.
			InAppDataManager.Instance.RestoreInAppData ();
			string log = session.Do ("wait 1", "show p_CommonPopup");
			Assert.Contains ("There are no purchases to restore.", Session.Shown (log, "show p_CommonPopup"));
			Assert.False (PlayerPrefs.HasKey ("restore_status"));
		}
	}

	[Fact]
	public void TheMapsShopButtonOpensTheShopWhoseProductButtonBuysUnpaidAndWhoseRestoreFindsNothing ()
	{
		// The daily reward is marked collected for today, so its popup does not open at boot.
		using (var session = new Session ().Write ("PlayerPrefs.json", "{\"LastDailyRewardCollectedDay\": " + DateTime.Now.DayOfYear + ", \"LastDailyRewardCollectedYear\": " + DateTime.Now.Year + "}").Boot ()) {
			string shop = Session.Shown (session.Do ("wait 12", "back", "wait 1", "tap btn-shop", "wait 1", "show ShopScreen"), "show ShopScreen");
			// The shop lists each product's title and price, plus the restore button.
			foreach (string shown in new[] { "\"50 Coins\"", "\"$0.99\"", "\"300 Coins\"", "\"$4.99\"", "\"Starter Pack\"", "\"$1.99\"", "btn-restore" })
				Assert.Contains (shown, shop);
			var heard = new List<string> ();
			Action<string, bool> completed = (id, ok) => heard.Add (id + " " + ok);
			InAppDataManager.OnPurchaseCompleted += completed;
			// btn-product-2 buys coins_large, which is unpaid, so the callback reports False and
			// coins stay at 0.
			session.Do ("tap btn-product-2", "wait 2");
			InAppDataManager.OnPurchaseCompleted -= completed;
			Assert.Equal (new[] { "com.example.coins_large False" }, heard);
			Assert.Equal (0, GameController.Coins);
			Assert.Contains ("There are no purchases to restore.", Session.Shown (session.Do ("tap btn-restore", "wait 1", "show p_CommonPopup"), "show p_CommonPopup"));
			// back dismisses the restore popup before the shop's close button is tapped.
			session.Do ("back", "wait 1", "tap ShopScreen/btn-close", "wait 1");
			Assert.Null (GameObject.Find ("ShopScreen"));
		}
	}

	[Fact]
	public void ThePriceBeforeTheDiscountKeepsTheCurrencySymbol ()
	{
		using (var session = new Session ().Boot ()) {
			InAppDataManager store = InAppDataManager.Instance;
			// $1.99 at 50% off was $3.98 (1.99 / 0.5), and 0% leaves the price as is. 4.99 € at
			// 33.4% off gives 4.99 / 0.666 ≈ 7.49, and the symbol stays after the number.
			Assert.Equal ("$3.98", store.GetActualPriceFromDiscount ("$1.99", "50"));
			Assert.Equal ("$0.99", store.GetActualPriceFromDiscount ("$0.99", "0"));
			Assert.Equal ("7.49 €", store.RemoveCurrenncySymbol ("4.99 €", "33.4"));
		}
	}

	[Fact]
	public void TheMapShowsTheSpecialOfferOnlyWhileTheSavedOneRuns ()
	{
		using (var session = new Session ()) {
			// An offer ending in 2099 shows the button. Moving its end into the past and rebooting
			// hides the button and deletes the offer id.
			session.Write ("PlayerPrefs.json", "{\"InAppOfferId\": 3, \"InAppOfferEndTime\": \"2099-01-01 00:00:00\"}").Boot ().Do ("wait 2");
			Assert.True (GameObject.Find ("btn-specialOffer") != null);
			PlayerPrefs.SetString ("InAppOfferEndTime", "2000-01-01 00:00:00");
			session.Boot ().Do ("wait 2");
			Assert.Null (GameObject.Find ("btn-specialOffer"));
			Assert.False (PlayerPrefs.HasKey ("InAppOfferId"));
		}
	}
}
