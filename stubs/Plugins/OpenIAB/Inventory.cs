// Stand-in for OpenIAB's Inventory, SkuDetails and Purchase: an inventory holds one SkuDetails per SKU asked, with no price.
using System.Collections.Generic;

namespace OnePF {
	/// <summary>
	/// Each SKU asked for gets details whose price fields are empty strings, where a real store
	/// would give prices.
	/// </summary>
	public class Inventory {
		readonly Dictionary<string, SkuDetails> _details = new Dictionary<string, SkuDetails>();

		internal Inventory(string[] skus)
		{
			foreach (string sku in skus)
				_details[sku] = new SkuDetails(sku);
		}

		public SkuDetails GetSkuDetails(string sku)
		{
			SkuDetails details;
			return _details.TryGetValue(sku, out details) ? details : null;
		}
	}

	public class SkuDetails {
		internal SkuDetails(string sku) { Sku = sku; Price = string.Empty; PriceValue = string.Empty; }
		public string Sku { get; private set; }
		public string Price { get; private set; }
		public string PriceValue { get; private set; }
	}

	public class Purchase {
		internal Purchase(string sku, string developerPayload) { Sku = sku; DeveloperPayload = developerPayload; }
		public string Sku { get; private set; }
		public string DeveloperPayload { get; private set; }
	}
}
