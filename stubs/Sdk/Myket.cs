// Stand-in for the Myket in-app billing plugin (MyketPlugin: MyketIAB, IABEventManager,
// MyketPurchase). No store is reached and nothing is paid: a purchase answers unpaid unless test
// code sets PurchaseOverride. The store's unconsumed purchases are kept in Purchases. Each answer
// arrives on a later frame through IABEventManager's events, as the plugin's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyketPlugin
{
	public class MyketPurchase
	{
		public string ProductId { get; set; }
		public string PurchaseToken { get; set; }
		public string DeveloperPayload { get; set; }
	}

	public static class IABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<MyketPurchase> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<List<MyketPurchase>> queryPurchasesSucceededEvent;
		public static event Action<string> queryPurchasesFailedEvent;
		public static event Action<MyketPurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() => billingSupportedEvent?.Invoke();
		internal static void BillingNotSupported(string error) => billingNotSupportedEvent?.Invoke(error);
		internal static void PurchaseSucceeded(MyketPurchase p) => purchaseSucceededEvent?.Invoke(p);
		internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
		internal static void QuerySucceeded(List<MyketPurchase> list) => queryPurchasesSucceededEvent?.Invoke(list);
		internal static void QueryFailed(string error) => queryPurchasesFailedEvent?.Invoke(error);
		internal static void ConsumeSucceeded(MyketPurchase p) => consumePurchaseSucceededEvent?.Invoke(p);
		internal static void ConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
	}

	public static class MyketIAB
	{
		/// <summary>The purchases the store holds for this user and has not consumed.</summary>
		public static readonly List<MyketPurchase> Purchases = new List<MyketPurchase>();
		/// <summary>For test code only: pays for a SKU by returning its purchase. While null, or when it
		/// returns null, the store answers unpaid.</summary>
		public static Func<string, MyketPurchase> PurchaseOverride;
		/// <summary>Whether this device has billing.</summary>
		public static bool BillingAvailable = true;

		private static bool bound;

		public static void init(string publicKey)
		{
			Debug.Log("MyketIAB: init");
			Engine.Post(() =>
			{
				bound = BillingAvailable && !string.IsNullOrEmpty(publicKey);
				if (bound) IABEventManager.BillingSupported();
				else IABEventManager.BillingNotSupported("Billing is not available");
			});
		}

		public static void unbindService()
		{
			bound = false;
			Debug.Log("MyketIAB: unbind");
		}

		public static void purchaseProduct(string productId, string developerPayload)
		{
			Debug.Log("MyketIAB: purchase " + productId);
			Engine.Post(() =>
			{
				if (!bound) { IABEventManager.PurchaseFailed("Billing service is not bound"); return; }
				var purchase = PurchaseOverride?.Invoke(productId);
				if (purchase == null) { IABEventManager.PurchaseFailed("Purchase of " + productId + " was not paid"); return; }
				purchase.ProductId ??= productId;
				purchase.DeveloperPayload ??= developerPayload;
				purchase.PurchaseToken ??= Guid.NewGuid().ToString("N");
				Purchases.Add(purchase);
				IABEventManager.PurchaseSucceeded(purchase);
			});
		}

		public static void queryPurchases()
		{
			Debug.Log("MyketIAB: query purchases");
			Engine.Post(() =>
			{
				if (!bound) IABEventManager.QueryFailed("Billing service is not bound");
				else IABEventManager.QuerySucceeded(new List<MyketPurchase>(Purchases));
			});
		}

		public static void consumeProducts(string[] productIds)
		{
			Debug.Log("MyketIAB: consume " + string.Join(",", productIds));
			Engine.Post(() =>
			{
				bool wasBound = bound;
				foreach (var id in productIds)
				{
					var purchase = Purchases.Find(p => p.ProductId == id);
					if (!wasBound || purchase == null) IABEventManager.ConsumeFailed(wasBound ? id + " is not owned" : "Billing service is not bound");
					else
					{
						Purchases.Remove(purchase);
						IABEventManager.ConsumeSucceeded(purchase);
					}
				}
			});
		}
	}
}
