// Stand-in for OpenIAB: billing that answers unpaid: every purchase fails ("unpaid") and the inventory holds no purchase and no listing, unless a test's own call (TestAnswerPaid, TestSetSkuDetails, TestFailQueries) says otherwise. Events fire on the next frame of the loop (see OpenIABEventManager).
using System.Collections.Generic;

namespace OnePF
{
	public static class OpenIAB
	{
		// The Google Play billing code for a failed purchase (BILLING_RESPONSE_RESULT_ERROR).
		const int PurchaseError = 6;

		static Options options;
		static bool answerPaid;
		static string queryError;
		static int orders;
		static readonly Dictionary<string, SkuDetails> listings = new Dictionary<string, SkuDetails>();
		static readonly List<Purchase> owned = new List<Purchase>();

		static void ResetStandIn()
		{
			options = null;
			answerPaid = false;
			queryError = null;
			orders = 0;
			listings.Clear();
			owned.Clear();
		}

		// For tests only: the store takes payment (true) or refuses every purchase (false, the start).
		public static void TestAnswerPaid(bool paid)
		{
			answerPaid = paid;
		}

		// For tests only: every inventory query fails with this error (null: queries answer again).
		public static void TestFailQueries(string error)
		{
			queryError = error;
		}

		// For tests only: the store lists this product (by its Sku) with its price.
		public static void TestSetSkuDetails(SkuDetails details)
		{
			listings[details.Sku] = details;
		}

		public static void init(Options options)
		{
			OpenIAB.options = options;
			OpenIABEventManager.BillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			if (queryError != null)
			{
				OpenIABEventManager.QueryInventoryFailed(queryError);
				return;
			}
			Inventory inventory = new Inventory();
			foreach (Purchase purchase in owned)
			{
				inventory.Add(purchase);
			}
			foreach (string sku in skus)
			{
				SkuDetails details;
				if (listings.TryGetValue(sku, out details))
				{
					inventory.Add(details);
				}
			}
			OpenIABEventManager.QueryInventorySucceeded(inventory);
		}

		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			if (!answerPaid)
			{
				OpenIABEventManager.PurchaseFailed(PurchaseError, "unpaid");
				return;
			}
			orders++;
			Purchase purchase = new Purchase();
			purchase.ItemType = "inapp";
			purchase.Sku = sku;
			purchase.OrderId = "stand-in-order-" + orders;
			purchase.Token = "stand-in-token-" + orders;
			purchase.DeveloperPayload = developerPayload;
			purchase.AppstoreName = options != null && options.prefferedStoreNames.Length > 0 ? options.prefferedStoreNames[0] : OpenIAB_Android.STORE_GOOGLE;
			purchase.OriginalJson = MiniJSON.Json.Serialize(new Dictionary<string, object> {
				{ "orderId", purchase.OrderId }, { "productId", sku }, { "purchaseState", 0 },
				{ "developerPayload", developerPayload }, { "purchaseToken", purchase.Token } });
			purchase.Signature = "";
			owned.Add(purchase);
			OpenIABEventManager.PurchaseSucceeded(purchase);
		}

		// Only a purchase the store still holds can be consumed.
		public static void consumeProduct(Purchase purchase)
		{
			if (purchase != null && owned.Remove(purchase))
			{
				OpenIABEventManager.ConsumeSucceeded(purchase);
			}
			else
			{
				OpenIABEventManager.ConsumeFailed("Item not owned");
			}
		}
	}
}
