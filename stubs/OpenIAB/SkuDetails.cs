// Stand-in for OpenIAB: a product's store listing and price; the store answers none unless a test puts some in (OpenIAB.TestSetSkuDetails).
namespace OnePF
{
	public class SkuDetails
	{
		public string Sku { get; set; }
		public string Title { get; set; }
		public string Price { get; set; }
		public string PriceValue { get; set; }
		public string CurrencyCode { get; set; }
	}
}
