/*
 * Manages in-app products and purchases for the game. It reads product definitions and rewards
 * from an XML resource into SkuData entries, connects the purchase client, overwrites the XML
 * prices with the store's localized prices, and drives purchases, restores and pending
 * transactions. A purchase starts in PurchaseProduct and returns through
 * OnPurchaseFlowFinishedAction. It may then pass through VerifyPurchases, with its one-second wait
 * and threshold timer, and ends in purchaseResult, which reports the SKU to GameDataManager or
 * raises OnPurchaseCompleted on failure. pId, responceState, CalledFromPurchase, CalledFromAwake
 * and ErrorCode are shared across these callbacks, so each flow resets them before it starts.
 * Products already owned at connect time go into two queues: one is reported through
 * CompletePendingTransaction and the other is consumed one item at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using DG.Tweening;
using System.Collections;

using System.Globalization;

public class InAppDataManager : Singleton<InAppDataManager>
{
    /// <summary>
    /// Filled once from the XML by GetInAppData. After a normal connect,
    /// OnBillingConnectFinishedAction overwrites price, currencycode and priceamountmicros of
    /// matching entries with store values. GetSkuDataForKey uses SingleOrDefault, so each sku must
    /// appear at most once.
    /// </summary>
    public List<SkuData> InAppData = new List<SkuData>();
    /// <summary>
    /// Looked up by GetCoinDataForKey; entries of this shape are built from XML by
    /// GetGoldOfferData.
    /// </summary>
    public List<CoinData> GoldsData = new List<CoinData>();
    /// <summary>
    /// Parsed lazily, once, by InitInAppXML; later calls reuse the same document.
    /// </summary>
    public XDocument xDoc_InAppData;

    [HideInInspector]
    public List<string> InAppSKUs = new List<string>();

    [HideInInspector]
    public string OrderReceiptId = string.Empty;
    [HideInInspector]
    public string PurchaseToken = string.Empty;

    //In App Purchase Success & Failure
    public static event Action<string, bool> OnPurchaseCompleted;

    /// <summary>
    /// Set to "Unknown" in Awake and replaced by a store product's currency code once priced
    /// products arrive on connect.
    /// </summary>
    [HideInInspector]
    public string CurrancyCode = "USD";
    /// <summary>
    /// Cleared when a player starts a purchase and set to true while CompletePendingTransaction
    /// reports already-owned products.
    /// </summary>
    [HideInInspector]
    public bool isVerifiedInApp;
    /// <summary>
    /// Number of products the client returned on the last normal connect; stays 0 until then.
    /// </summary>
    [HideInInspector]
    public int ProductListReceived = 0;
    /// <summary>
    /// Passed to UpdateInappInAWS with each successful report. PurchaseProduct clears it, and
    /// CompletePendingTransaction sets it per item.
    /// </summary>
    [HideInInspector]
    public bool CalledFromAwake;
    /// <summary>
    /// Guard that lets only the first purchaseResult call of a flow take effect, so a late timer or
    /// response can't report twice. Every flow sets it back to false before it starts.
    /// </summary>
    private bool responceState;

    [HideInInspector]
    public float UsdAmount = 0;

    /// <summary>
    /// True only between PurchaseProduct and the next purchase callback, so
    /// OnPurchaseFlowFinishedAction can tell a player-started purchase from other callbacks.
    /// </summary>
    private bool CalledFromPurchase;
    /// <summary>
    /// SKU of the purchase currently being reported; purchaseResult reads it, so it must be set
    /// before each call.
    /// </summary>
    private string pId = string.Empty;

    [HideInInspector]
    public string PurchaseReceipt = string.Empty;
    [HideInInspector]
    public string Signature = string.Empty;

    /// <summary>
    /// Currency code of the last priced store product. It stays null until then, which makes
    /// getLanguageFromCurrancyCode return an empty string.
    /// </summary>
    private string DetectedCountry;

    /// <summary>
    /// Already-owned product ids waiting to be reported by CompletePendingTransaction, which clears
    /// the list after each run.
    /// </summary>
    private List<string> lstPendingPurchaseData = new List<string>();
    /// <summary>
    /// Product ids waiting to be consumed, head first; ActionProductConsumedAction issues the next
    /// consume after each one completes.
    /// </summary>
    private List<string> lstPendingPurchaseConsume = new List<string>();
    /// <summary>
    /// Empty for a normal connect. It becomes "7" after a purchase fails with response code 7,
    /// which switches OnBillingConnectFinishedAction to its recovery branch and lets the next
    /// purchase callback the player didn't start be reported. The recovery branch sets it back to
    /// empty.
    /// </summary>
    private string ErrorCode = string.Empty;

    private static string _samsungGroupId = "YOUR_SAMSUNG_GROUP_ID";

    public static string SamsungGroupId
    {
        get { return _samsungGroupId; }
    }

    #region Awake_OnEnable_OnDisable
    /// <summary>
    /// Unity runs Awake before OnEnable, so the connection handler is attached before OnEnable
    /// schedules the connect; the handler detaches itself after one run.
    /// </summary>
    void Awake()
    {
        CalledFromAwake = true;
        CurrancyCode = "Unknown";
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
    }
    //When this script is enabled set up the event
    void OnEnable()
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        UM_InAppPurchaseManager.Client.OnRestoreFinished += OnRestoreFinished;

        AndroidInAppPurchaseManager.ActionProductConsumed += ActionProductConsumedAction;
        AndroidInAppPurchaseManager.ActionProductPurchased += ActionProductPurchasedAction;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += ActionRetrieveProducsFinishedAction;
        // Order matters: GetInAppData must fill InAppData before InitInAppProducts collects its
        // SKUs.
        GetInAppData();
        InitInAppProducts();

    }

    private void OnRestoreFinished(UM_BaseResult obj)
    {
        if(obj.IsSucceeded)
        {

        }
        else
        {

        }
    }

    //When this script is disabled remove the event
    void OnDisable()
    {
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
        UM_InAppPurchaseManager.Client.OnRestoreFinished -= OnRestoreFinished;

        AndroidInAppPurchaseManager.ActionProductConsumed -= ActionProductConsumedAction;
    }


    #endregion

    #region Purchase

    public void InitInAppProducts()
    {
        if(InAppData != null && InAppData.Count >= 1)
        {
            foreach (SkuData iapdata in InAppData)
            {
                if (!InAppSKUs.Contains(iapdata.sku))
                {
                    InAppSKUs.Add(iapdata.sku);
                }
            }
        }
        // Connects after 0.3 s through Invoke by method name, so InitSkus must keep its name.
        Invoke("InitSkus", 0.3f);
    }

    /// <summary>
    /// Only the two SKUs listed here are checked. The message the player sees comes from
    /// QueryInventorySucceededEvent, which reads the client's purchase state before
    /// RestorePurchases is asked to refresh it.
    /// </summary>
    public void RestoreInAppData()
    {
        List<string> RestoreableSKU = new List<string>();
        RestoreableSKU.Add("com.lannolin.balloon.doubleballoon");
        RestoreableSKU.Add("com.lannolin.balloon.extratime");

        QueryInventorySucceededEvent(RestoreableSKU);

        UM_InAppPurchaseManager.Client.RestorePurchases();
    }

    /// <summary>
    /// For each id the client reports as purchased, sets AnyInAppDone in PlayerPrefs and game data,
    /// sets the matching entitlement field, turns off the startup offer and reports the SKU through
    /// UpdateInappInAWS. Ids other than the two handled here are ignored, even when purchased.
    /// </summary>
    private void QueryInventorySucceededEvent(List<string> InAppID, bool isAppLunch = false)
    {
        bool isallready_done = false;
        int AnyInappPurchase = 0 ;
        foreach (string inappId in InAppID)
        {
            if (UM_InAppPurchaseManager.Client.IsProductPurchased(inappId))
            {
                if (inappId == "com.lannolin.balloon.doubleballoon")
                {
                    AnyInappPurchase = 1;
                    PlayerPrefs.SetInt("AnyInAppDone", 1);
                    GameDataManager.instance.setGameDataField("AnyInAppDone", "1");
                    StartupOfferController.instance.isStartupOfferAvailable = false;
                    GameDataManager.instance.setGameDataField("DoubleBalloonsInApp", "1");
                    SkuData _data = GetSkuDataForKey(inappId);
                    GameDataManager.instance.UpdateInappInAWS(_data, false, true);
                } 
                else if (inappId == "com.lannolin.balloon.extratime")
                {
                    AnyInappPurchase = 1;
                    PlayerPrefs.SetInt("AnyInAppDone", 1);
                    GameDataManager.instance.setGameDataField("AnyInAppDone", "1");
                    GameDataManager.instance.setGameDataField("ExtraTimeInApp", "1");
                    StartupOfferController.instance.isStartupOfferAvailable = false;
                    SkuData _data = GetSkuDataForKey(inappId);
                    GameDataManager.instance.UpdateInappInAWS(_data, false, true);
                }
            }
           

        }
        // One owned entitlement is enough to store restore_status and show the success message;
        // with none, the player is told there is nothing to restore.
        if (AnyInappPurchase == 1)
        {
            PlayerPrefs.SetInt("restore_status", 1);
            // Skips the success popup and its analytics event when the common popup is already the
            // top window, so it isn't stacked twice.
            if ((GameObject.Find("p_CommonPopup")==null) || (GameController.instance.PeekWindow().name != "p_CommonPopup(Clone)"))
            {
                GameController.instance.ShowMessage("txt_congratulations", "txt_restoreSucess", false);
                GameController.instance.LogFlurryEvent("Setting_Screen", "4_Restore_Inapp_Purchase", "1");
            }

        }
        else
        {
            GameController.instance.ShowMessage("txt_note", "txt_noInappToRestore", false);
        }

    }
    private void InitSkus()
    {
        UM_InAppPurchaseManager.Client.Connect();
    }

    #endregion

    #region XML
    /// <summary>
    /// GetInAppData calls this before reading descendants, so xDoc_InAppData is always parsed by
    /// the time it is read.
    /// </summary>
    public void InitInAppXML()
    {
        if (xDoc_InAppData == null)
        {
            xDoc_InAppData = XMLParser.ParseXML("DataFiles/InAppData", XMLParser.FileLocation.ApplicationResource, false, false);
        }
    }

    /// <summary>
    /// Builds a CoinData from one element's attributes and its reward children, and returns null
    /// for a null element. Every attribute read through .Value must exist, or a
    /// NullReferenceException is thrown.
    /// </summary>
    CoinData GetGoldOfferData(XElement golddetail)
    {
        if (golddetail != null)
        {
            string sku = golddetail.Attribute("sku").Value;
            string price = golddetail.Attribute("price").Value;
            int obj_id = 1;
            // int.TryParse writes 0 on failure, so an unparsable id gives 0 rather than keeping
            // the initial 1.
            int.TryParse(golddetail.Attribute("id").Value, out obj_id);
            string rewardtext = golddetail.Attribute("rewardtext").Value;
            string inappDescription = golddetail.Attribute("description").Value;
            // Always prefixed with a dollar sign, e.g. actualprice="4.99" becomes "$4.99".
            string actualprice = "$" + golddetail.Attribute("actualprice").Value;

            //for reward
            List<PurchaseRewards> InAppPurchaseReward = new List<PurchaseRewards>();
            int discount = 0;
            int.TryParse(golddetail.Attribute("discount").Value, out discount);

            if (golddetail.HasElements)
            {
                foreach (XElement reward in golddetail.Elements("reward"))
                {
                    string rewardtype = reward.Attribute("rewardtype").Value;
                    int rewardvalue = 0;
                    int.TryParse(reward.Attribute("reward").Value, out rewardvalue);

                    PurchaseRewards _inappreward = new PurchaseRewards(rewardtype, rewardvalue);
                    // PurchaseRewards defines no equality, so Contains compares references and
                    // every newly built reward is added, equal values included.
                    if (!InAppPurchaseReward.Contains(_inappreward))
                    {
                        InAppPurchaseReward.Add(_inappreward);
                    }

                }
            }
            return new CoinData(sku, price, obj_id, rewardtext, inappDescription, InAppPurchaseReward, discount, actualprice);

        }
        return null;
    }


    //get product Detail
    public void GetInAppData()
    {
        InitInAppXML();
        int x = 0;
        // Reads the XML only while InAppData is empty, so repeated OnEnable calls don't append the
        // same products again. SkuData defines no equality, so the Contains check below compares
        // references and never rejects a freshly built entry.
        if (InAppData == null || InAppData.Count <= 0)
        {
            List<XElement> skudetails = xDoc_InAppData.Descendants("skudetail").ToList();

            foreach (var item in skudetails)
            {
                SkuData data = GetSKUOfferData(item);
                if (!InAppData.Contains(data))
                {
                    InAppData.Add(data);
                }
                x++;
            }
        }
    }

    /// <summary>
    /// Builds SkuData from one skudetail element and returns null for a null element. Missing
    /// attributes throw on .Value, and baseprice goes through float.Parse, so a non-numeric
    /// baseprice throws instead of defaulting.
    /// </summary>
    private SkuData GetSKUOfferData(XElement skudetail)
    {

        if (skudetail != null)
        {
            string sku = skudetail.Attribute("sku").Value;
            string price = skudetail.Attribute("price").Value;
            string baseprice = skudetail.Attribute("baseprice").Value;
            string currencycode = skudetail.Attribute("currancyCode").Value;
            // The parsed base price fills SkuData's priceamountmicros until store micros replace
            // it on connect; baseprice keeps the text, which CompletePendingTransaction later
            // parses for UsdAmount.
            float basePriceAmount = float.Parse(baseprice);
            int isConsumable = 1;
            int obj_id = 1;
            // A failed parse writes 0, so bad values make isConsumable and obj_id 0, not 1.
            int.TryParse(skudetail.Attribute("iscosumable").Value, out isConsumable);
            int.TryParse(skudetail.Attribute("id").Value, out obj_id);
            string rewardtext = skudetail.Attribute("rewardtext").Value;
            string inappdescription = skudetail.Attribute("description").Value;

            string actualprice = "$" + skudetail.Attribute("actualprice").Value;
            //for reward
            List<PurchaseRewards> InAppPurchaseReward = new List<PurchaseRewards>();
            int discount = 0;
            int.TryParse(skudetail.Attribute("discount").Value, out discount);

            if (skudetail.HasElements)
            {
                foreach (XElement reward in skudetail.Elements("reward"))
                {
                    string rewardtype = reward.Attribute("rewardtype").Value;
                    int rewardvalue = 0;
                    int.TryParse(reward.Attribute("reward").Value, out rewardvalue);

                    PurchaseRewards _inappreward = new PurchaseRewards(rewardtype, rewardvalue);
                    if (!InAppPurchaseReward.Contains(_inappreward))
                    {
                        InAppPurchaseReward.Add(_inappreward);
                    }

                }
            }
            return new SkuData(sku, currencycode, price, isConsumable, obj_id, rewardtext, inappdescription, InAppPurchaseReward, baseprice, basePriceAmount, discount, actualprice);

        }
        return null;
    }

    #endregion

    #region Server Verification

    /// <summary>
    /// Posts the store's original purchase JSON and signature as the form fields data and
    /// signature. responceState is reset first so this check's outcome can reach purchaseResult.
    /// </summary>
    private void VerifyPurchases(UM_PurchaseResult result)
    {
        responceState = false;
        String strServerAndroidAPI = "http://securegames.example/InAppVerification/BalloonParadise/verify.php";
        WWWForm formdata = new WWWForm();
        formdata.AddField("data", result.Google_PurchaseInfo.OriginalJson);
        formdata.AddField("signature", result.Google_PurchaseInfo.Signature);

        // Started by name so ThresholdTimerForServerResponse can stop it with StopCoroutine on the
        // same string, which Unity only allows for coroutines started by name.
        StartCoroutine("GetResponceFromServer", new WWW(strServerAndroidAPI, formdata));
    }
    /// <summary>
    /// Races a one-second wait against the threshold timer. If the second passes first, the timer
    /// is cancelled and success is reported; if the timer fires first, it stops this coroutine and
    /// reports failure. responceState keeps the loser from reporting as well.
    /// </summary>
    IEnumerator GetResponceFromServer(WWW purchaseData)
    {
        StartCoroutine("ThresholdTimerForServerResponse");
        yield return new WaitForSeconds(1.0f);
        StopCoroutine("ThresholdTimerForServerResponse");
        purchaseResult(true);
    }

    IEnumerator ThresholdTimerForServerResponse()
    {
        // If Constants.DefaultThresoldTime is shorter than one second, this fires before
        // GetResponceFromServer finishes and failure is reported.
        yield return new WaitForSeconds(Constants.DefaultThresoldTime);
        StopCoroutine("GetResponceFromServer");
        purchaseResult(false);
    }
#endregion

#region Public Methods

    /// <summary>
    /// Recovers the pre-discount price from a discounted localized price. It strips everything but
    /// digits, dots and commas, divides by (100 - discount) / 100, and puts the result back in
    /// place of the number. Example: "$1.99" with discount "50" gives 1.99 * 100 / 50 = 3.98 and
    /// returns "$3.98".
    /// </summary>
    public string GetActualPriceFromDiscount(string inappPrice, string discountprice)
    {
        // Remove the symbol chars from these strings, leaving just the number parts
        string PriceSymbolRemoved = System.Text.RegularExpressions.Regex.Replace(inappPrice, @"[^0-9.,]", string.Empty);
        float priceWithoutDecimal = 0;
        float discount = 0;
        // A failed parse leaves 0, so an unreadable price yields 0.00 and an unreadable discount
        // leaves the price unchanged.
        float.TryParse(PriceSymbolRemoved, out priceWithoutDecimal);
        float.TryParse(discountprice, out discount);
        // Formatted with InvariantCulture as ##,#0.00, so 1234.5 becomes "1,234.50" whatever the
        // device locale. Replace swaps every occurrence of the stripped number in the original
        // string.
        float _actualPrice = ((priceWithoutDecimal * 100) / (100 - discount));

        //Get Original Price
        string Actual_original_Price = inappPrice.Replace(PriceSymbolRemoved, _actualPrice.ToString("##,#0.00",CultureInfo.InvariantCulture));

        return Actual_original_Price;
    }

    #region Google Callbacks
    /// <summary>
    /// Only the first call after responceState is reset does anything. It hides the common loading
    /// indicator, then either reports the SKU in pId to UpdateInappInAWS with the current
    /// CalledFromAwake, or raises OnPurchaseCompleted with false. Success doesn't raise
    /// OnPurchaseCompleted here; CallPurchaseCompleteEvent does that.
    /// </summary>
    public void purchaseResult(bool boolpurchaseResult)
    {

        if (!responceState)
        {

            responceState = true;
            DataBaseManager.instance.DisableCommonLoading();
            if (boolpurchaseResult)
            {
                #region Data to be sent to Server for analysis

                // With an empty pId nothing is reported; a SKU missing from InAppData makes
                // GetSkuDataForKey return null, and that null is passed on.
                if (pId != string.Empty)
                {
                    SkuData skd = GetSkuDataForKey(pId);

                    GameDataManager.instance.UpdateInappInAWS(skd, CalledFromAwake, false);
                }
                #endregion
            }
            else
            {
                if (OnPurchaseCompleted != null)
                {
                    OnPurchaseCompleted(pId, false);
                }
            }
        }


    }

    /// <summary>
    /// Raises the success form of OnPurchaseCompleted for the given SKU; nothing happens when no
    /// handler is attached.
    /// </summary>
    public void CallPurchaseCompleteEvent(string sku)
    {
        if (OnPurchaseCompleted != null)
        {
            OnPurchaseCompleted(sku, true);
        }
    }
    #endregion

    #region in app purchase
    /// <summary>
    /// Resets the shared flow state, stores the SKU under ProductId in PlayerPrefs and shows the
    /// common loading indicator before asking the client to purchase. The answer comes back through
    /// OnPurchaseFlowFinishedAction, which relies on CalledFromPurchase being true.
    /// </summary>
    public void PurchaseProduct(string productId)
    {
        Debug.Log("IADM :: Invoking RequestProductPurchase  " + productId);
        pId = productId;
        responceState = false;
        CalledFromAwake = false;
        isVerifiedInApp = false;

        PlayerPrefs.SetString("ProductId", pId);
        DataBaseManager.instance.EnableCommonLoading(false);

        ErrorCode = string.Empty;

        CalledFromPurchase = true;
        CalledFromAwake = false;
        // Debug builds skip the store: a receipt id of short unique id, dash and total purchase
        // count is built, and success is reported at once.
        if(Debug.isDebugBuild)
        {
            OrderReceiptId = DataBaseManager.instance.GetShortUniqueId(DataBaseManager.UniqueId) + "-" + GameDataManager.instance.GetTotalPurchase();
            purchaseResult(true);
        }
        else
        UM_InAppPurchaseManager.Client.Purchase(productId);
    }

    public CoinData GetCoinDataForKey(string _sku)
    {
        // SingleOrDefault returns null when no entry matches and throws when more than one shares
        // the SKU.
        return GoldsData.SingleOrDefault(item => item.sku == _sku);
    }

    public SkuData GetSkuDataForKey(string _sku)
    {
        // Null when the SKU isn't in InAppData; throws if two entries share it.
        return InAppData.SingleOrDefault(item => item.sku == _sku);
    }

    /// <summary>
    /// Tries an exact description match first. Failing that, it drops the first word and looks for
    /// an entry whose description contains the rest, e.g. "Buy Extra Time" falls back to "Extra
    /// Time". Either lookup throws if more than one entry matches.
    /// </summary>
    public SkuData GetSkuDataForDescriptions(string _description)
    {
        if (InAppData.SingleOrDefault(item => item.inappdescription == _description) != null)
        {
            return InAppData.SingleOrDefault(item => item.inappdescription == _description);
        }
        else
        {
            string[] descriptions = _description.Split(' ');
            string paymentName = string.Empty;
            // Starts at 1 to skip the first word; a single-word description leaves paymentName
            // empty, and every description contains the empty string.
            for (int x = 1; x < descriptions.Length; x++)
            {
                paymentName = paymentName + descriptions[x] + " ";
            }
            paymentName = paymentName.Trim();
            if (InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName)) != null)
            {
                return InAppData.SingleOrDefault(item => item.inappdescription.Contains(paymentName));
            }
            return null;
        }
    }

    /// <summary>
    /// Reports every id in lstPendingPurchaseData as a successful purchase through purchaseResult,
    /// then starts draining lstPendingPurchaseConsume. Each item sets pId and resets responceState
    /// first, because purchaseResult ignores calls once a flow has reported. The pending list is
    /// cleared at the end whether or not anything was reported.
    /// </summary>
    public void CompletePendingTransaction()
    {
        int i = 0;
        if (lstPendingPurchaseData.Count > 0)
        {
            if (DataBaseManager.UniqueId != string.Empty || DataBaseManager.UniqueId != string.Empty)
            {
                foreach (string pendingPID in lstPendingPurchaseData)
                {
                    PlayerPrefs.SetString("ProductId", pendingPID);

                    pId = pendingPID;

                    if(!Debug.isDebugBuild)
                    {
                        bool _ProductPurchased = UM_InAppPurchaseManager.Client.IsProductPurchased(pendingPID);
                        _ProductPurchased = true;
                        if (_ProductPurchased)
                            {
                                responceState = false;
                                // With ErrorCode "8", only the first item is reported with
                                // CalledFromAwake false; every other item is reported with it
                                // true.
                                if (ErrorCode == "8" && i == 0)
                                {
                                    CalledFromAwake = false;
                                }
                                else
                                {
                                    CalledFromAwake = true;
                                }
                                isVerifiedInApp = true;


                                // UsdAmount comes from the XML baseprice, or 0.99 when it can't be
                                // parsed. The receipt id is built with a Pending_Receipt_ prefix,
                                // since no store order id is read here.
                                UsdAmount = GetSkuDataForKey(pendingPID).baseprice.TryParseFloat(0.99f);
                                OrderReceiptId = "Pending_Receipt_" + DataBaseManager.instance.GetShortUniqueId(DataBaseManager.UniqueId) + "_" + GameDataManager.instance.GetTotalPurchase();
                                purchaseResult(true);
                            }

                    }
                    else
                    {
                        // Debug builds take the same reporting steps without querying the client.
                        responceState = false;
                        if (ErrorCode == "8" && i == 0)
                        {
                            CalledFromAwake = false;
                        }
                        else
                        {
                            CalledFromAwake = true;
                        }
                        isVerifiedInApp = true;


                        UsdAmount = GetSkuDataForKey(pendingPID).baseprice.TryParseFloat(0.99f);
                        OrderReceiptId = "Pending_Receipt_" + DataBaseManager.instance.GetShortUniqueId(DataBaseManager.UniqueId) + "_" + GameDataManager.instance.GetTotalPurchase();
                        purchaseResult(true);
                    }
                    i++;
                }
                // Only the head of the queue is consumed here; ActionProductConsumedAction
                // consumes the rest one after another.
                if (lstPendingPurchaseConsume.Count > 0)
                {
                    UM_InAppPurchaseManager.Client.Consume(lstPendingPurchaseConsume[0]);
                }
            }
        }
        lstPendingPurchaseData.Clear();
    }

    /// <summary>
    /// Same calculation as GetActualPriceFromDiscount, but float.Parse throws on a price or
    /// discount it can't read instead of falling back to 0. Example: "€2.00" with discount "20"
    /// gives 2 * 100 / 80 = 2.5, returned as "€2.50".
    /// </summary>
    public string RemoveCurrenncySymbol(string inappPrice, string discountprice)
    {
       // Remove the symbol chars from these strings, leaving just the number parts
        string PriceSymbolRemoved = System.Text.RegularExpressions.Regex.Replace(inappPrice, @"[^0-9.,]", string.Empty);
        float _actualPrice = ((float.Parse(PriceSymbolRemoved) * 100) / (100 - float.Parse(discountprice)));
        string Actual_original_Price = inappPrice.Replace(PriceSymbolRemoved, _actualPrice.ToString("##,#0.00", CultureInfo.InvariantCulture));
        return  Actual_original_Price;
    }


    #endregion
    #endregion


    #region Action events 

    public void ActionBillingSetupFinishedAction(BillingResult result)
    {

        if (result.IsSuccess)
        {
        }
    }
    public void ActionProductPurchasedAction(BillingResult result)
    {
        if (result.IsSuccess)
        {
        }
    }
    public void ActionRetrieveProducsFinishedAction(BillingResult result)
    {
        if (result.IsSuccess)
        {
        }
    }
    /// <summary>
    /// On a successful consume, removes that SKU from lstPendingPurchaseConsume and, if any remain,
    /// consumes the new head, so only one consume is in flight at a time. A SKU that isn't in the
    /// queue removes nothing, but the head is still consumed.
    /// </summary>
    public void ActionProductConsumedAction(BillingResult result)
    {
        if (result.IsSuccess)
        {
            if (lstPendingPurchaseConsume.Count > 0)
            {
                int index = lstPendingPurchaseConsume.FindIndex(f => f == result.Purchase.SKU);
                if (index > -1)
                {
                    lstPendingPurchaseConsume.RemoveAt(index);
                }
                if (lstPendingPurchaseConsume.Count > 0)
                {
                    UM_InAppPurchaseManager.Client.Consume(lstPendingPurchaseConsume[0]);
                }
            }
        }
    }

    /// <summary>
    /// Handles a client connection in one of three ways chosen by ErrorCode, then unsubscribes
    /// itself, so it runs once per subscription. The response-code-7 path in
    /// OnPurchaseFlowFinishedAction subscribes it again before reconnecting.
    /// </summary>
    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // Normal connect: queues owned products for consumption and copies store pricing into
        // InAppData.
        if (ErrorCode == string.Empty)
        {
            using (List<UM_InAppProduct>.Enumerator enumerator = UM_InAppPurchaseManager.InAppProducts.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    UM_InAppProduct p = enumerator.Current;

                    if (p.IsPurchased)
                    {
                        bool pid = UM_InAppPurchaseManager.Client.IsProductPurchased(p.id);
                        if (pid)
                        {
                            lstPendingPurchaseConsume.Add(p.id);
                        }
                    }

                    bool isPriceUpdated = false;

                    // A localized price equal to the literal "0.99 $" is not copied, so that
                    // product keeps its XML price.
                    if (p.LocalizedPrice != "0.99 $")
                    {
                        isPriceUpdated = true;
                    }
                    int itemIndex = InAppData.FindIndex(f => f.sku == p.id);
                    // Store values are copied only for SKUs known from the XML. The currency code
                    // also becomes CurrancyCode and DetectedCountry, so the last matched product
                    // decides both. Owned products reach lstPendingPurchaseData only here, so an
                    // owned product with the skipped price is queued for consumption but not for
                    // reporting.
                    if (itemIndex > -1 && isPriceUpdated)
                    {
                        InAppData[itemIndex].currencycode = p.CurrencyCode;
                        CurrancyCode = p.CurrencyCode;
                        DetectedCountry = p.CurrencyCode;
                        InAppData[itemIndex].currencycode = p.CurrencyCode;
                        InAppData[itemIndex].price = p.LocalizedPrice;
                        // priceamountmicros now holds the store's micros value, replacing the
                        // parsed XML base price.
                        InAppData[itemIndex].priceamountmicros = p.PriceAmountMicros;
                        Debug.Log("IADM :: " + p.id + " priced " + p.LocalizedPrice);
                        if (p.IsPurchased)
                        {
                            lstPendingPurchaseData.Add(p.id);
                        }

                    }
                }
            }
            ProductListReceived = UM_InAppPurchaseManager.InAppProducts.Count;
        }
        else if (ErrorCode == "7" || ErrorCode == "8")
        {
            // Recovery after response code 7: every owned product is queued for consumption and,
            // at most once, for reporting.
            foreach (UM_InAppProduct p in UM_InAppPurchaseManager.InAppProducts)
            {
                if (p.IsPurchased)
                {
                    lstPendingPurchaseConsume.Add(p.id);
                }
                if (p.IsPurchased && (!lstPendingPurchaseData.Contains(p.id))) { lstPendingPurchaseData.Add(p.id); }
            }

            // With "7", the head of lstPendingPurchaseData is the product
            // OnPurchaseFlowFinishedAction queued and already reported, so it is dropped before
            // the rest are reported.
            if (ErrorCode != "8")
            {
                lstPendingPurchaseData.RemoveAt(0);
            }
            if (lstPendingPurchaseData.Count > 0)
            {
                // Reports the remaining ids and clears lstPendingPurchaseData.
                CompletePendingTransaction();
                for (int i = 0; i < lstPendingPurchaseData.Count; i++)
                {
                    UM_InAppPurchaseManager.Client.Consume(lstPendingPurchaseData[i]);
                }
            }
            // Cleared so the next connect takes the normal branch.
            ErrorCode = string.Empty;

        }
        else
        {
            foreach (UM_InAppProduct p in UM_InAppPurchaseManager.InAppProducts)
            {
                if (p.IsPurchased)
                {

                }
            }
        }



        // Detaching here keeps later reconnects from re-running this handler unless it is
        // subscribed again.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
    }
    /// <summary>
    /// Handles the client's purchase callback. For a player-started purchase, success goes to
    /// server verification for live users and straight to purchaseResult(true) with a built receipt
    /// id otherwise; response code 7 is handled the same way and then starts the recovery connect,
    /// and any other failure code reports failure. Callbacks the player didn't start are reported
    /// only while ErrorCode is "7". CalledFromPurchase is cleared at the end in every case.
    /// </summary>
    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        if (CalledFromPurchase)
        {
            if (result.isSuccess)
            {
                // Only live users, as classified by IpAddressManager, have their receipt,
                // signature, order id and token stored and sent for verification.
                if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
                {
                    PurchaseReceipt = result.Google_PurchaseInfo.OriginalJson;
                    Signature = result.Google_PurchaseInfo.Signature;
                    OrderReceiptId = result.Google_PurchaseInfo.OrderId;
                    PurchaseToken = result.Google_PurchaseInfo.Token;
                    VerifyPurchases(result);
                }
                else
                {
                    OrderReceiptId = DataBaseManager.instance.GetShortUniqueId(DataBaseManager.UniqueId) + "_" + GameDataManager.instance.GetTotalPurchase();
                    purchaseResult(true);
                }
            }
            else
            {
                if (result.ResponceCode == 7)
                {
                    if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
                    {
                        OrderReceiptId = result.Google_PurchaseInfo.OrderId;
                        VerifyPurchases(result);
                    }
                    else
                    {
                        OrderReceiptId = DataBaseManager.instance.GetShortUniqueId(DataBaseManager.UniqueId) + "_" + GameDataManager.instance.GetTotalPurchase();
                        purchaseResult(true);
                    }
                }
                else if (result.ResponceCode != -1008)
                {
                    purchaseResult(false);
                }
                // Recovery for code 7: the product is queued for reporting, ErrorCode is set so
                // the next connect takes the recovery branch, the product is consumed, and the
                // connection handler is attached again before reconnecting.
                if (result.ResponceCode == 7)
                {
                    lstPendingPurchaseData.Add(result.product.id);
                    CalledFromPurchase = false;
                    ErrorCode = "7";
                    UM_InAppPurchaseManager.Client.Consume(result.product.id);
                    UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
                    UM_InAppPurchaseManager.Client.Connect();
                }
                // -1008 is left out of the earlier failure call, so its failure is reported
                // exactly once, here.
                if (result.ResponceCode == -1008)
                {
                    purchaseResult(false);
                }
            }
        }
        else
        {
            if (ErrorCode == "7")
            {
                OrderReceiptId = result.Google_PurchaseInfo.OrderId;
                if (Singleton<IpAddressManager>.Instance.gameUserType == IpAddressManager.GameUser.Live)
                {
                    VerifyPurchases(result);
                }
                else
                {
                    OrderReceiptId = DataBaseManager.instance.GetShortUniqueId(DataBaseManager.UniqueId) + "_" + GameDataManager.instance.GetTotalPurchase();
                    purchaseResult(true);
                }
            }
        }
        CalledFromPurchase = false;
    }

#endregion

#region getLangugeFromCurrancyCode
        /// <summary>
        /// Maps the detected store currency to a language code, e.g. "KRW" gives "KO". "EUR", any
        /// unlisted currency and a null DetectedCountry all give an empty string.
        /// </summary>
        public string getLanguageFromCurrancyCode()
    {
        
        string _countryCode = string.Empty;
        switch(DetectedCountry)
        {
            case "EUR":
                break;
            case "CZK":
                _countryCode = "CS";
                break;
            case "DKK":
                _countryCode = "DA";
                break;
            case "IDR":
                _countryCode = "IN";
                break;
            case "JPY":
                _countryCode = "JA";
                break;
            case "KRW":
                _countryCode = "KO";
                break;
            case "MYR":
                _countryCode = "MS";
                break;
            case "NOK":
                _countryCode = "NO";
                break;
            case "PLN":
                _countryCode = "PL";
                break;
            case "RUB":
                _countryCode = "RU";
                break;
            case "SEK":
                _countryCode = "SV";
                break;
            case "TRY":
                _countryCode = "TR";
                break;
            case "VND":
                _countryCode = "VN";
                break;
            case "CNY":
                _countryCode = "ZHsi";
                break;
            
        }
        return _countryCode;
    }
#endregion

#region GetParticularContryFrominstalled Phone(countryIso)

    /// <summary>
    /// Maps a two-letter country code to a language code. Most codes map to themselves, some
    /// differ, e.g. "SE" gives "SV" and "CN" gives "ZHsi", and "MY" and "SG" both give "MS". The
    /// switch is case-sensitive, so unlisted or lower-case codes give an empty string.
    /// </summary>
    public string GetcountryFromAlphaCode(string alpha2Code)
    {
        string lang = string.Empty;
        switch (alpha2Code)
        {
            case "FR":
                lang = "FR";
                break;
            case "CZ":
                lang = "CS";
                break;
            case "DK":
                lang = "DA";
                break;
            case "DE":
                lang = "DE";
                break;
            case "ES":
                lang = "ES";
                break;
            case "FI":
                lang = "FI";
                break;
            case "ID":
                lang = "ID";
                break;
            case "IT":
                lang = "IT";
                break;
            case "JP":
                lang = "JA";
                break;
            case "KR":
                lang = "KO";
                break;
            case "MY":
            case "SG":
                
                lang = "MS";
                break;
            case "NL":
                lang = "NL";
                break;
            case "NO":
                lang = "NO";
                break;
            case "PT":
                lang = "PT";
                break;
            case "PL":
                lang = "PL";
                break;
            case "RU":
                lang = "RU";
                break;
            case "SE":
                lang = "SV";
                break;
            case "TR":
                lang = "TR";
                break;
            case "VN":
                lang = "VN";
                break;
            case "CN":
                lang = "ZHsi";
                break;
        }
        return lang;
    }
    #endregion
}
/// <summary>
/// Record for a coin offer parsed by GetGoldOfferData; price and actualprice are display strings,
/// and actualprice carries a dollar prefix.
/// </summary>
public class CoinData
{
    public CoinData(string _sku, string _price, int _id, string _rewardtext, string _inappdescription, List<PurchaseRewards> _purchaserewardsdata, int _discount, string _actualprice)
    {
        sku = _sku;
        price = _price;
        id = _id;
        rewardtext = _rewardtext;
        inappdescription = _inappdescription;
        purchaserewardsdata = _purchaserewardsdata;
        discount = _discount;
        actualprice = _actualprice;
    }

    public string sku { get; set; }
    public string price { get; set; }
    public int id { get; set; }
    public string rewardtext { get; set; }
    public string inappdescription { get; set; }
    public List<PurchaseRewards> purchaserewardsdata { get; set; }
    public int discount { get; set; }
    public string actualprice { get; set; }
}

/// <summary>
/// Record for one purchasable product. Fields start from the XML, and a normal connect overwrites
/// price, currencycode and priceamountmicros with store values; baseprice keeps the XML text used
/// for UsdAmount.
/// </summary>
public class SkuData
{
    public SkuData(string _sku, string _currencycode, string _price, int _isconsumable, int _id, string _rewardtext, string _inappdescription, List<PurchaseRewards> _purchaserewardsdata, string _baseprice, float _priceamountmicros,
        int _discount, string _actualprice)
    {
        sku = _sku;
        currencycode = _currencycode;
        price = _price;
        isconsumable = _isconsumable;
        id = _id;
        rewardtext = _rewardtext;
        inappdescription = _inappdescription;
        purchaserewardsdata = _purchaserewardsdata;
        baseprice = _baseprice;
        priceamountmicros = _priceamountmicros;

        discount = _discount;
        actualprice = _actualprice;
    }
    
    public string sku { get; set; }
    public string currencycode { get; set; }
    public string price { get; set; }
    public string baseprice { get; set; }
    public int isconsumable { get; set; }
    public int id { get; set; }
    public string rewardtext { get; set; }
    public string inappdescription { get; set; }
    public List<PurchaseRewards> purchaserewardsdata { get; set; }
    public float priceamountmicros { get; set; }

    public int discount { get; set; }
    public string actualprice { get; set; }
}
/// <summary>
/// One reward of a product: a type string and an integer amount read from a reward child element,
/// where a failed parse leaves the amount 0.
/// </summary>
public class PurchaseRewards
{
    public PurchaseRewards(string _rewardtype, int _rewardvalue)
    {
        rewardtype = _rewardtype;
        rewardvalue = _rewardvalue;
    }

    public string rewardtype { get; set; }
    public int rewardvalue { get; set; }
}




/// <summary>
/// Holder for a store receipt; the three-argument constructor leaves ProductPrice and ProductSKU
/// null.
/// </summary>
public class PurchaseData
{
    public PurchaseData()
    {
       
    }
    public PurchaseData(string _GooglePurchaseJson, string _GooglePurhcaseSignature, string _TransactionID)
    {
        GooglePurchaseJson = _GooglePurchaseJson;
        GooglePurhcaseSignature = _GooglePurhcaseSignature;
        TransactionID = _TransactionID;
    }
    
    public string GooglePurchaseJson { get; set; }
    public string GooglePurhcaseSignature { get; set; }
    public string ProductPrice { get; set; }

    public string ProductSKU { get; set; }
    public string TransactionID { get; set; }
}
