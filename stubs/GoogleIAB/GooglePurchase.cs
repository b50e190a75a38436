// Stand-in for the Google Play in-app billing plug-in's GooglePurchase and GoogleSkuInfo records.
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
	}

	public string productId { get; private set; }
}
