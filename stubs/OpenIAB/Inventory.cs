// Stand-in for OpenIAB: what queryInventory answers: the purchases still owned and the asked products' listings.
using System.Collections.Generic;

namespace OnePF
{
	public class Inventory
	{
		readonly Dictionary<string, SkuDetails> skuMap = new Dictionary<string, SkuDetails>();
		readonly Dictionary<string, Purchase> purchaseMap = new Dictionary<string, Purchase>();

		internal void Add(SkuDetails details)
		{
			skuMap[details.Sku] = details;
		}

		internal void Add(Purchase purchase)
		{
			purchaseMap[purchase.Sku] = purchase;
		}

		// Null for a product the store gave no listing of.
		public SkuDetails GetSkuDetails(string sku)
		{
			SkuDetails details;
			return skuMap.TryGetValue(sku, out details) ? details : null;
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(purchaseMap.Values);
		}

		public override string ToString()
		{
			return "{purchaseMap:" + purchaseMap.Count + ", skuMap:" + skuMap.Count + "}";
		}
	}
}
