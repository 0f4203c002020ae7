// Stand-in for Prime31's Flurry analytics and in-app purchase plugins. Analytics keeps the session, the user and
// the events. The store answers unpaid: it offers no product, completes no purchase and lists none as bought,
// unless a test's own call to IAPStore says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static string apiKey, userId;
		public static readonly List<string> events = new List<string>();
		public static readonly HashSet<string> timedEvents = new HashSet<string>();

		public static void startSession(string apiKey, bool enableCrashReporting) => FlurryAnalytics.apiKey = apiKey;
		public static void setUserID(string userId) => FlurryAnalytics.userId = userId;

		public static void logEvent(string eventName, bool isTimed)
		{
			events.Add(eventName);
			if (isTimed) timedEvents.Add(eventName);
		}

		public static void endTimedEvent(string eventName) => timedEvents.Remove(eventName);

		internal static void Reset()
		{
			apiKey = userId = null;
			events.Clear();
			timedEvents.Clear();
		}
	}

	public class IAPProduct
	{
		public string productId, title, price, currencyCode;
	}

	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }
		public string productId;
		public GooglePurchaseState purchaseState;
	}

	// The store's side, which only tests call: what it offers, what a buyer paid for, what it lists as bought.
	public static class IAPStore
	{
		internal static readonly List<IAPProduct> catalogue = new List<IAPProduct>();
		internal static readonly HashSet<string> paid = new HashSet<string>();
		internal static readonly List<GooglePurchase> bought = new List<GooglePurchase>();
		public static int productRequests;
		public static void Offer(IAPProduct product) => catalogue.Add(product);
		public static void Pay(string productId) => paid.Add(productId);
		public static void ListAsBought(string productId) =>
			bought.Add(new GooglePurchase { productId = productId, purchaseState = GooglePurchase.GooglePurchaseState.Purchased });
	}

	public static class IAP
	{
		public static string publicKey;
		public static void init(string androidPublicKey) => publicKey = androidPublicKey;

		// Answers null, as the store does when it gives no data, unless it offers some of the products asked for.
		public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
		{
			IAPStore.productRequests++;
			var found = IAPStore.catalogue.Where(p => androidSkus.Contains(p.productId)).ToList();
			completionHandler(found.Count == 0 ? null : found);
		}

		public static List<GooglePurchase> androidPurchasedItems => IAPStore.bought.ToList();

		public static void restoreCompletedTransactions(Action<string> completionHandler)
		{
			foreach (var purchase in androidPurchasedItems.Where(p => p.purchaseState == GooglePurchase.GooglePurchaseState.Purchased))
				completionHandler(purchase.productId);
		}

		public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) => Purchase(productId, false, completionHandler);
		public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler) => Purchase(productId, true, completionHandler);

		static void Purchase(string productId, bool kept, Action<bool, string> completionHandler)
		{
			if (!IAPStore.paid.Contains(productId))
			{
				completionHandler(false, "unpaid");
				return;
			}
			if (kept) IAPStore.ListAsBought(productId);
			completionHandler(true, null);
		}

		internal static void Reset()
		{
			publicKey = null;
			IAPStore.catalogue.Clear();
			IAPStore.paid.Clear();
			IAPStore.bought.Clear();
			IAPStore.productRequests = 0;
		}
	}
}
