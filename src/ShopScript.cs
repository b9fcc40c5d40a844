using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gem purchase through the app store, as a stand-in for the store: it lists the products its
/// served file names (store/products: {"products": [{"id", "title", "price"}]}), each on a row of
/// the gem shop, and answers every purchase unpaid.
/// </summary>
public class ShopScript : MonoBehaviour
{
	static string STORE_PRODUCTS { get { return DefineURL.ServerURL + "store/products"; } }

	// The purchase in progress with the store; none, as the store takes no payment.
	public static GameObject goMySelf;
	// Gems the caller needs (the eP window passes the pack price).
	public static int useGemNum = 0;

	// False when opened from another window (the eP window) instead of the shop menu.
	public bool isShopMenu = true;
	public bool IsPurchaseEnd { get; private set; }

	// Product ids of the listed rows, by row index.
	List<string> mProducts = new List<string>();

	void Awake()
	{
		IsPurchaseEnd = true;
	}

	/// <summary>
	/// Asks the store for its products; they are listed with, in the shop menu, the legal links.
	/// </summary>
	public void OnStartScript()
	{
		IsPurchaseEnd = true;
		(GetComponent<API_Access>() ?? gameObject.AddComponent<API_Access>()).StartAccess(STORE_PRODUCTS, null, productsSuccess, productsFailure);
	}

	void productsSuccess(Dictionary<string, object> ret)
	{
		Menu_ShopScript shop = GetComponent<Menu_ShopScript>();
		mProducts.Clear();
		if (ret.ContainsKey("products") && ret["products"] is Dictionary<string, object>[])
		{
			foreach (Dictionary<string, object> d in (Dictionary<string, object>[])ret["products"])
			{
				if (shop != null)
				{
					shop.setShopItem(mProducts.Count, Convert.ToString(d["title"]), Convert.ToString(d["price"]));
				}
				mProducts.Add(Convert.ToString(d["id"]));
			}
		}
		if (isShopMenu && shop != null)
		{
			shop.setLink();
		}
	}

	void productsFailure(Dictionary<string, object> ret)
	{
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
	}

	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		OnStartScript();
	}

	/// <summary>
	/// A product row's purchase (ShopItem): the store's answer is always unpaid.
	/// </summary>
	public void purchase(int index)
	{
		SoundDrv.PlaySe("se1001");
		IsPurchaseEnd = false;
		Utility.Log("store: purchase of " + mProducts[index] + " unpaid");
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, "The purchase was not paid.", Vector2.zero, gameObject, "purchaseEnd", "OK");
	}

	void purchaseEnd()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		IsPurchaseEnd = true;
	}
}
