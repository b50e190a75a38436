// Stand-in for the Google Play in-app billing plug-in's GoogleIAB calls: billing is supported, asked-for products are listed, and every purchase is answered as unpaid.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public static class GoogleIAB
{
	static bool _initialized;
	static bool _succeedNextPurchase;
	static int _lastOrder;
	static readonly Dictionary<string, GooglePurchase> _owned = new Dictionary<string, GooglePurchase>();

	/// <summary>Test-only: makes the next purchaseProduct succeed (purchaseSucceededEvent with a GooglePurchase) instead of being answered as unpaid. Nothing but a test may call this.</summary>
	public static void SucceedNextPurchaseForTest()
	{
		_succeedNextPurchase = true;
	}

	public static void init(string publicKey)
	{
		_initialized = true;
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void queryInventory(string[] skus)
	{
		if (!_initialized)
		{
			GoogleIABManager.RaiseQueryInventoryFailed("計費服務尚未初始化");
			return;
		}
		List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			if (!string.IsNullOrEmpty(sku))
				skuInfos.Add(new GoogleSkuInfo(sku));
		}
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(_owned.Values), skuInfos);
	}

	public static void purchaseProduct(string sku)
	{
		if (!_initialized)
		{
			GoogleIABManager.RaisePurchaseFailed("計費服務尚未初始化", 3);
			return;
		}
		if (string.IsNullOrEmpty(sku))
		{
			GoogleIABManager.RaisePurchaseFailed("商品編號無效", 5);
			return;
		}
		if (_owned.ContainsKey(sku))
		{
			GoogleIABManager.RaisePurchaseFailed("已擁有此商品，請先消耗", 7);
			return;
		}
		if (!_succeedNextPurchase)
		{
			GoogleIABManager.RaisePurchaseFailed("未付款，購買未完成", 1);
			return;
		}

		_succeedNextPurchase = false;
		int order = ++_lastOrder;
		Dictionary<string, object> receipt = new Dictionary<string, object>();
		receipt["orderId"] = "TEST." + order;
		receipt["productId"] = sku;
		receipt["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		receipt["purchaseState"] = 0;
		receipt["purchaseToken"] = "test-token-" + order;
		string json = JsonSerializer.Serialize(receipt);
		// Not a Google signature: a digest of the receipt, so each receipt has its own value.
		string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
		GooglePurchase purchase = new GooglePurchase(sku, json, signature);
		_owned[sku] = purchase;
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (sku == null || !_owned.TryGetValue(sku, out purchase))
		{
			GoogleIABManager.RaiseConsumePurchaseFailed("未擁有此商品，無法消耗");
			return;
		}
		_owned.Remove(sku);
		GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
	}
}
