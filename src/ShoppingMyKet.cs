/*
 * Runs a single Myket purchase, or the recovery of unconsumed purchases, as a static state machine
 * driven by billing callbacks. Start opens an order on the game server, stores the SKU and the
 * server order id, and binds billing. The billing-supported callback then either buys the SKU or
 * queries old purchases, depending on NextStep. A successful purchase or query hands payloads and
 * tokens to the server through Prooceed, which sets the inventory and asks the store to consume
 * the SKUs. Every end path, success or failure, sets NextStep back to Closed so Start can run
 * again, and RegisterEvents must run first or no callback arrives.
 */
using API;
using GameAnalyticsSDK;
using MyketPlugin;
using System.Collections.Generic;
using UnityEngine;

public static class ShoppingMyKet { 
    /// <summary>
    /// Key passed to MyketIAB.init by both the purchase flow and the recovery query.
    /// </summary>
    private const string _key = "YOUR_MYKET_PUBLIC_KEY";

    /// <summary>
    /// Closed is 0, so the default value of NextStep leaves the class idle and ready for Start.
    /// </summary>
    private enum ShoppingStep : byte
    {
        PurchaseSKU = 1,
        OnGoingPurchase = 2,
        ConsumePurchase = 3,

        QueryPreviousPurchases = 11,
        OnGoingQuery = 12,

        Closed = 0
    }

    /// <summary>
    /// Shared by every callback: AcceptSupport reads it to learn why billing was bound, and each
    /// end path resets it to Closed.
    /// </summary>
    private static ShoppingStep NextStep;

    private static string _sku;
    /// <summary>
    /// Server order id from Purchases.Init; it is sent to the store as the developer payload and
    /// tags every WriteClientError report.
    /// </summary>
    private static string _purchaseId;

    /// <summary>
    /// Each call adds the handlers again, so calling it twice without UnregisterEvents makes every
    /// callback run twice per event.
    /// </summary>
    public static void RegisterEvents()
    {
        Debug.LogWarning("Myket Purchase: Register Events");

        IABEventManager.billingNotSupportedEvent += FailedSupport;
        IABEventManager.billingSupportedEvent += AcceptSupport;
        IABEventManager.purchaseSucceededEvent += PurchaseSuccess;
        IABEventManager.purchaseFailedEvent += PurchaseFails;
        IABEventManager.queryPurchasesFailedEvent += QueryFails;
        IABEventManager.queryPurchasesSucceededEvent += QuerySuccess;
        IABEventManager.consumePurchaseFailedEvent += ConsumeFails;
        IABEventManager.consumePurchaseSucceededEvent += ConsumeSuccess;
    }
    public static void UnregisterEvents()
    {
        Debug.LogWarning("Myket Purchase: Unegister Events");

        IABEventManager.billingNotSupportedEvent -= FailedSupport;
        IABEventManager.billingSupportedEvent -= AcceptSupport;
        IABEventManager.purchaseSucceededEvent -= PurchaseSuccess;
        IABEventManager.purchaseFailedEvent -= PurchaseFails;
        IABEventManager.queryPurchasesFailedEvent -= QueryFails;
        IABEventManager.queryPurchasesSucceededEvent -= QuerySuccess;
        IABEventManager.consumePurchaseFailedEvent -= ConsumeFails;
        IABEventManager.consumePurchaseSucceededEvent -= ConsumeSuccess;
    }
    /// <summary>
    /// Final step of a successful flow: it resets to Closed, unbinds billing, records the outcome
    /// against the order and refreshes the shop inventory, and only then hides the loading overlay
    /// that Start showed.
    /// </summary>
    private static async void ConsumeSuccess(MyketPurchase obj)
    {
        NextStep = ShoppingStep.Closed;
        MyketIAB.unbindService();
        await Purchases.WriteClientError(obj.DeveloperPayload, "Success");

        GameManager.Shopping.PromotionSuccess = true;
        GameManager.Shopping.SetShoppingInventory();
        GameManager.Instance.HideLoading();
    }
    /// <summary>
    /// The server already granted the items in Prooceed; only the store-side consume failed here.
    /// </summary>
    private static async void ConsumeFails(string err)
    {
        GameManager.Instance.ShowToast("در خرید خطایی رخ داده، لطفا درصورت پرداخت مبلغ، بازی را یکبار ببندید و دوباره باز نمایید.");

        await Purchases.WriteClientError(_purchaseId, "Consume fails: " + err);

        Debug.LogWarning("Myket purchase: Consume failed: " + err);

        GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, "Consume Fails:MyKet:" + err);

        GameManager.Shopping.PromotionSuccess = false;
        NextStep = ShoppingStep.Closed;
        MyketIAB.unbindService();
        GameManager.Instance.HideLoading();
    }
    private static void QueryFails(string err)
    {
        Debug.LogWarning("MyKet Purchase: query failed: " + err);
        NextStep = ShoppingStep.Closed;
        MyketIAB.unbindService();
    }
    /// <summary>
    /// The three lists are parallel, so index i in each belongs to the same purchase, and all
    /// purchases go to the server in one Prooceed call. With an empty result the flow closes and
    /// unbinds at once.
    /// </summary>
    private static void QuerySuccess(List<MyketPurchase> res)
    {
        Debug.LogWarning("MyKet Purchase: Query Success!");
        if (res.Count > 0)
        {
            List<string> developerPayloads = new List<string>();
            List<string> tokens = new List<string>();
            List<string> skus = new List<string>();
            for (int i = 0; i < res.Count; ++i)
            {
                developerPayloads.Add(res[i].DeveloperPayload);
                tokens.Add(res[i].PurchaseToken);
                skus.Add(res[i].ProductId);
            }

            if (developerPayloads.Count > 0)
            {
                Prooceed(developerPayloads.ToArray(), tokens.ToArray(), skus.ToArray());
                return;
            }
        }

        NextStep = ShoppingStep.Closed;
        MyketIAB.unbindService();
    }
    /// <summary>
    /// Call this function when all purchases are completed!
    /// </summary>
    public static void CheckNotConsumedPurchases()
    {
        // Skips the Closed check that Start makes; NextStep tells AcceptSupport to query instead
        // of buy once billing binds.
        NextStep = ShoppingStep.QueryPreviousPurchases;
        Debug.LogWarning("MyKet Purchase: Query Previous Purchases...");
        MyketIAB.init(_key);
    }
    /// <summary>
    /// Reports the store error against the server order, then closes the flow and hides the overlay
    /// so Start can run again.
    /// </summary>
    private static async void PurchaseFails(string err)
    {
        GameManager.Instance.ShowToast("در خرید خطایی رخ داده، لطفا درصورت پرداخت مبلغ، بازی را یکبار ببندید و دوباره باز نمایید.");

        await Purchases.WriteClientError(_purchaseId, "Purchase fails: " + err);

        Debug.LogError("MyKet Purchase: Purchase Fails: " + err);

        GameAnalytics.NewErrorEvent(GAErrorSeverity.Warning, "SHOPPING Fails:MyKet:" + err);

        NextStep = ShoppingStep.Closed;
        GameManager.Shopping.PromotionSuccess = false;
        MyketIAB.unbindService();
        GameManager.Instance.HideLoading();
    }
    private static void PurchaseSuccess(MyketPurchase res)
    {
        Debug.Log("Myket Purchase: Purchasing success!");

        GameAnalytics.NewDesignEvent("SHOPPING:SUCCESS:" + res.ProductId);

        GameManager.Shopping.PromotionSuccess = true;

        // Wraps the single purchase as one-element arrays so it shares Prooceed with the recovery
        // path.
        Prooceed(new string[] { res.DeveloperPayload }, new string[] { res.PurchaseToken }, new string[] { res.ProductId });
    }
    private static async void Prooceed(string[] developerPayloads, string[] tokens, string[] skus)
    {
        Debug.Log("Myket Purchase: proceeding...");

        // The server checks the payloads and tokens and returns the new inventory. The SKUs are
        // consumed only after that, so a server failure leaves the store purchases unconsumed and
        // reachable by CheckNotConsumedPurchases.
        var res = await Purchases.Proceed(developerPayloads, tokens);

        Debug.Log("Myket Purchase: Purchasing proceed!");

        if (res.Success)
        {
            // Success!
            GameData.Inventory = res.Response.Inventory;

            // The loading overlay stays up until ConsumeSuccess hides it.
            NextStep = ShoppingStep.ConsumePurchase;
            MyketIAB.consumeProducts(skus);

            GameManager.Shopping.PromotionSuccess = true;
            GameManager.Instance.ShowToast("خرید با موفقیت انجام شد. اقلام به موجودی شما اضافه گردید.");

            await GameManager.Instance.ReloadUserData();
        }
        else
        {
            GameManager.Instance.ShowToast("در خرید خطایی رخ داده، لطفا درصورت پرداخت مبلغ، بازی را یکبار ببندید و دوباره باز نمایید.");

            GameManager.Shopping.PromotionSuccess = false;
            NextStep = ShoppingStep.Closed;
            MyketIAB.unbindService();
            GameManager.Instance.HideLoading();
        }
    }

    private static void AcceptSupport()
    {
        Debug.Log("Myket Purchase: Support Accepted!");

        // Only the two request steps trigger work, and each moves to its ongoing state, so a
        // repeated supported event during OnGoingPurchase or OnGoingQuery starts nothing.
        if (NextStep == ShoppingStep.PurchaseSKU)
        {
            NextStep = ShoppingStep.OnGoingPurchase;
            // The server order id goes as the payload, so Prooceed can send it back to the server
            // with the token.
            MyketIAB.purchaseProduct(_sku, _purchaseId);
        }
        else if (NextStep == ShoppingStep.QueryPreviousPurchases)
        {
            NextStep = ShoppingStep.OnGoingQuery;
            MyketIAB.queryPurchases();
        }
    }


    /// <summary>
    /// Call this function to start purchasing SKU!
    /// </summary>
    /// <param name="SKU">The ID of product ID on Myket</param>
    public static async void Start(string SKU)
    {
        // Is the game ready to purchase?
        if (NextStep != ShoppingStep.Closed)
            return;

        // A call made while NextStep is not Closed returns before this point, and the step leaves
        // Closed before the server is awaited, so the overlay is shown once per started flow.
        NextStep = ShoppingStep.OnGoingPurchase;
        GameManager.Instance.ShowLoading();

        Debug.Log("Purchasing " + SKU + " from MyKet...");

        var res = await Purchases.Init(SKU, 1);

        if (res.Success)
        {
            NextStep = ShoppingStep.PurchaseSKU;
            _sku = SKU;
            _purchaseId = res.Response.id;

            // Billing binds asynchronously; the actual purchase starts in AcceptSupport.
            MyketIAB.init(_key);
        }
        else
        {
            Debug.Log("Error in Purchasing Server...");
            NextStep = ShoppingStep.Closed;
            GameManager.Shopping.PromotionSuccess = false;
            GameManager.Instance.HideLoading();
        }
    }
    /// <summary>
    /// Resets to Closed so Start can be retried, reports the error against the stored order id and
    /// hides the overlay.
    /// </summary>
    private static async void FailedSupport(string err)
    {
        NextStep = ShoppingStep.Closed;

        await Purchases.WriteClientError(_purchaseId, "Support Fails: " + err);

        GameManager.Instance.HideLoading();
        GameManager.Shopping.PromotionSuccess = false;
        Debug.LogError("Myket Purchase: Support failed!");
    }
}
