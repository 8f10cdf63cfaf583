// Stand-in for the Google in-app billing plug-in: a local billing service that answers unpaid.
// Its answers arrive a frame later through the manager object, as they do from the device.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	public string price;
}

public static class GoogleIAB
{
	private static readonly List<GoogleSkuInfo> catalogue = new List<GoogleSkuInfo>();
	private static readonly List<string> owned = new List<string>();
	private static readonly HashSet<string> approved = new HashSet<string>();

	// The key is neither checked nor kept; billing is always reported as supported.
	public static void init(string publicKey)
	{
		GoogleIABManager.Post(GoogleIABManager.RaiseBillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		foreach (GoogleSkuInfo info in catalogue)
		{
			if (Array.IndexOf(skus, info.productId) >= 0)
			{
				found.Add(info);
			}
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in owned)
		{
			GooglePurchase purchase = new GooglePurchase();
			purchase.productId = sku;
			purchases.Add(purchase);
		}
		GoogleIABManager.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, found));
	}

	/// <summary>
	/// In this stub a purchase succeeds only for an approved sku, and it is added to the owned list
	/// again even if already owned; Google Play instead refuses a product that is already owned and
	/// not yet consumed.
	/// </summary>
	public static void purchaseProduct(string sku)
	{
		if (!approved.Contains(sku))
		{
			GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " failed: not paid"));
			return;
		}
		owned.Add(sku);
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		GoogleIABManager.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
	}

	/// <summary>
	/// This stub removes one owned entry and raises no event, whereas the plug-in reports the
	/// result of a consume through events.
	/// </summary>
	public static void consumeProduct(string sku)
	{
		owned.Remove(sku);
	}

	// Driver: a product the store lists.
	public static void AddCatalogueEntry(GoogleSkuInfo info)
	{
		catalogue.Add(info);
	}

	// Driver: a purchase the account already owns.
	public static void AddOwnedPurchase(string sku)
	{
		owned.Add(sku);
	}

	// Driver: lets a purchase of this sku go through.
	public static void ApprovePurchase(string sku)
	{
		approved.Add(sku);
	}

	internal static void ResetStandIn()
	{
		catalogue.Clear();
		owned.Clear();
		approved.Clear();
		GoogleIABManager.ClearSubscribers();
	}
}

public class GoogleIABManager : MonoBehaviour
{
	static readonly List<Action> s_Answers = new List<Action>();
	static GoogleIABManager s_Instance;

	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;

	internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null)
		{
			queryInventorySucceededEvent(purchases, skus);
		}
	}

	internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null)
		{
			purchaseSucceededEvent(purchase);
		}
	}

	internal static void RaisePurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null)
		{
			purchaseFailedEvent(error);
		}
	}

	internal static void RaiseBillingSupported()
	{
		if (billingSupportedEvent != null)
		{
			billingSupportedEvent();
		}
	}

	internal static void Post(Action answer)
	{
		s_Answers.Add(answer);
		if (s_Instance == null)
		{
			s_Instance = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
		}
	}

	void Update()
	{
		Action[] answers = s_Answers.ToArray();
		s_Answers.Clear();
		foreach (Action answer in answers)
		{
			answer();
		}
	}

	internal static void ClearSubscribers()
	{
		s_Answers.Clear();
		queryInventorySucceededEvent = null;
		queryInventoryFailedEvent = null;
		purchaseSucceededEvent = null;
		purchaseFailedEvent = null;
		billingSupportedEvent = null;
		billingNotSupportedEvent = null;
	}
}
