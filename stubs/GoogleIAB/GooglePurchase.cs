// Stand-in for the Google Play in-app billing plug-in's GooglePurchase and GoogleSkuInfo records.
using System.Text.RegularExpressions;

public class GooglePurchase
{
	internal GooglePurchase(string productId, string originalJson, string signature)
	{
		this.productId = productId;
		this.originalJson = originalJson;
		this.signature = signature;
	}

	public string productId { get; private set; }
	public string originalJson { get; private set; }
	public string signature { get; private set; }
}

public class GoogleSkuInfo
{
	internal GoogleSkuInfo(string productId)
	{
		this.productId = productId;
		title = productId;
		// The price text is the number in the sku, e.g. "diamond_90" gives "NT$90".
		Match number = Regex.Match(productId, "[0-9]+");
		price = number.Success ? "NT$" + number.Value : string.Empty;
	}

	public string productId { get; private set; }
	public string title { get; private set; }
	public string price { get; private set; }
}
