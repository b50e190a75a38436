// Stand-in for the Google Play in-app billing plug-in's GoogleIABManager: the static events through which GoogleIAB answers.
using System;
using System.Collections.Generic;

/// <summary>
/// Each Raise method fires its event at once, inside the GoogleIAB call that caused it, and drops
/// the answer when no handler is attached, so handlers must subscribe before GoogleIAB is called.
/// </summary>
public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
#pragma warning disable CS0067 // billing is always supported, so this is never raised
	public static event Action<string> billingNotSupportedEvent;
#pragma warning restore CS0067
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent();
	}

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfos)
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent(purchases, skuInfos);
	}

	internal static void RaiseQueryInventoryFailed(string error)
	{
		if (queryInventoryFailedEvent != null)
			queryInventoryFailedEvent(error);
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(purchase);
	}

	internal static void RaisePurchaseFailed(string error, int response)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(error, response);
	}

	internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		if (consumePurchaseSucceededEvent != null)
			consumePurchaseSucceededEvent(purchase);
	}

	internal static void RaiseConsumePurchaseFailed(string error)
	{
		if (consumePurchaseFailedEvent != null)
			consumePurchaseFailedEvent(error);
	}
}
