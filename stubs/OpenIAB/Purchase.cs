// Stand-in for OpenIAB: a purchase the store reports; only made when a test has the store answer paid.
namespace OnePF
{
	public class Purchase
	{
		public string ItemType { get; set; }
		public string OrderId { get; set; }
		public string Sku { get; set; }
		public int PurchaseState { get; set; }
		public string DeveloperPayload { get; set; }
		public string Token { get; set; }
		public string OriginalJson { get; set; }
		public string Signature { get; set; }
		public string AppstoreName { get; set; }

		public override string ToString()
		{
			return "SKU:" + Sku + ";" + OriginalJson;
		}
	}
}
