/*
 * Wraps Google in-app billing for the game. InitInternal subscribes to GoogleIABManager events and
 * starts GoogleIAB with a key. When billing is supported, the four SKUs are queried, and
 * QueryInventorySucceeded stores the product list for the shop and grants purchases the store
 * still reports. New purchases come back through the purchase event to OnProductPurchased. The
 * static methods forward to the single instance set in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Payment system makes it easier to use Google IAB through our interface.
/// </summary>
public class PaymentSystem : MonoBehaviour
{
	public const string BP_SMALL                = "bp_small";
	public const string BP_MEDIUM               = "bp_medium";
	public const string BP_LARGE                = "bp_large";
	public const string ADDFREE                 = "addfree";
	
	static Dictionary<string, int> ym;
	
	//actual products from Google
	List<GoogleSkuInfo> _products               = new List<GoogleSkuInfo>();
	
	/// <summary>
	/// Set in Start; the static wrappers dereference it, so calling them before Start throws a
	/// NullReferenceException.
	/// </summary>
	static PaymentSystem instance               = null;
	
	public static bool IsConnected()
	{
		return instance.IsConnectedInternal();
	}
	
	/// <summary>
	/// Stays false until an inventory query returns at least one SKU.
	/// </summary>
	bool IsConnectedInternal()
	{
		return (_products.Count > 0);
	}
	
	public static void CheckUnconsumedItems()
	{
		string[] skus = new string[] { ADDFREE, BP_LARGE, BP_MEDIUM, BP_SMALL };
		
		GoogleIAB.queryInventory(skus);
	}
	
	public static int GetProductCount()
	{
		return instance.GetProductCount_Internal();
	}
	
	int GetProductCount_Internal()
	{
		return _products.Count;
	}
	
	public static RealMoneyShopScreen.SProductDesc GetProductByIdx(int index)
	{
		return instance.GetProductByIdx_Internal(index);
	}
	
	RealMoneyShopScreen.SProductDesc GetProductByIdx_Internal(int index)
	{
		RealMoneyShopScreen.SProductDesc ret = new RealMoneyShopScreen.SProductDesc();
		
		// An index at or past the count returns a description with unset fields; a negative index
		// still reaches the list indexer and throws.
		if(index < _products.Count)
		{
			GoogleSkuInfo info = _products[index];
			ret.title = info.title;
			ret.description = info.description;
			ret.price = info.price;
			// Left empty, so ProductButton's price label becomes a space followed by the store's
			// price text.
			ret.currencySymbol = string.Empty;
			ret.id = info.productId;
		}
		
		return ret;
	}
	
	void Start()
	{
		instance = this;
	}
	
	public static void Init()
	{
		instance.InitInternal();
	}
	
	private static void InitGoogleStore()
    {
		// Builds the key passed to GoogleIAB.init by joining six static strings from other classes
		// in this fixed order; any change to the order or the pieces changes the key.
		string key = TumorGridBehaviour.anna + ScratchPuzzle.betty + AdSystem.charlie;
		key = key + InGameOptionsMenu.doris + ScreenSystem.emma + BoobRescuePlayer.fido;

		GoogleIAB.init( key );
    }
	
	/// <summary>
	/// Call only once, since each call subscribes the handlers again. Subscribing before
	/// InitGoogleStore attaches the handlers before init can report back.
	/// </summary>
	void InitInternal()
	{
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnProductListRequestFailed;
		GoogleIABManager.purchaseSucceededEvent +=  OnPurchaseSuccessAndroid;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;

		
		InitGoogleStore();

	}

	private void OnPurchaseSuccessAndroid(GooglePurchase purchase)
	{
		OnProductPurchased(purchase.productId);
	}
	
	void OnBillingSupported()
	{
		//get necessary products
		string[] skus = new string[] { ADDFREE, BP_LARGE, BP_MEDIUM, BP_SMALL };
		GoogleIAB.queryInventory(skus);
	}
	
	void OnBillingNotSupported(string error)
	{
	}
	
	void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		_products = skus;
		
		int purchaseCount = purchases.Count;
		
		//make sure that we properly handle unconsumed items
		if(BoobRescuePlayer.GetPlayer() != null)
		{
			for(int i = 0; i < purchaseCount; i++)
			{
				// Ad-free is never consumed, so every query reports it; the flag check avoids
				// setting it and refreshing the shop again.
				if(purchases[i].productId == ADDFREE)
				{
					if(BoobRescuePlayer.GetPlayer().IsGameAdFree() == false)
					{
						BoobRescuePlayer.GetPlayer().SetAdFree(true);
						RealMoneyShopScreen.UpdateAdFreeStatic();
					}
				}
				else
				{
					OnProductPurchased(purchases[i].productId);
				}   
			}
		}
	}
	
	void OnProductListRequestFailed(string message)
	{
	}
	
	public static void PurchaseProduct(string productID)
	{
		instance.PurchaseProduct_Internal(productID);
	}
	
	void PurchaseProduct_Internal(string productID)
	{
			GoogleIAB.purchaseProduct(productID);
	}
	
	public static void ResetAdFree()
	{
		GoogleIAB.consumeProduct(ADDFREE);
	}
	
	public static void DebugConsumeAll()
	{
		GoogleIAB.consumeProduct(BP_SMALL);
		GoogleIAB.consumeProduct(BP_MEDIUM);
		GoogleIAB.consumeProduct(BP_LARGE);
		
	}

	IEnumerator WaitTheApplyPurchase(string productID)
	{
		yield return new WaitForSeconds(2.0f);
		
		OnProductPurchased(productID);
	}
	
	/// <summary>
	/// Point packs are consumed before crediting, so they can be bought again; for example,
	/// bp_medium adds 5000. Ad-free is kept so later queries restore it. Unknown IDs are ignored,
	/// and the player is not null-checked here.
	/// </summary>
	static void OnProductPurchased(string productID)
	{
		switch(productID)
		{
			case BP_SMALL:
			{
				GoogleIAB.consumeProduct(productID);
				BoobRescuePlayer.GetPlayer().AddBoobiePoints(1000);
				break;
			}
			case BP_MEDIUM:
			{
				GoogleIAB.consumeProduct(productID);
				BoobRescuePlayer.GetPlayer().AddBoobiePoints(5000);
				break;
			}
			case BP_LARGE:
			{
				GoogleIAB.consumeProduct(productID);
				BoobRescuePlayer.GetPlayer().AddBoobiePoints(15000);
				break;
			}
			case ADDFREE:
			{
				BoobRescuePlayer.GetPlayer().SetAdFree(true);
				RealMoneyShopScreen.UpdateAdFreeStatic();
				break;
			}
			default:
			{
				break;	
			}
		}
	}
	
	static void OnPurchaseFailed(string error)
	{
	}

	public static void RestoreAdFree()
	{
		instance.RestoreAdFreeInternal();
	}
	
	public void RestoreAdFreeInternal()
	{
	}
}
