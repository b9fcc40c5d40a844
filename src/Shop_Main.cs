using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the shop screen (scene "Menu_Shop"): the shop top with the gem banner and the scrip
/// categories, and the gem shop opened from the banner.
/// </summary>
public class Shop_Main : BodyMenuBase
{
	static string SHOP_INFORMATION { get { return DefineURL.ServerURL + "shop/information"; } }

	public static GameObject GobjMyself { get; private set; }
	public static bool isGemOpen = false;
	public static bool isSale = false;
	// End of the sale, as shown on the banner.
	public static string salelimit = string.Empty;
	public static Dictionary<int, m_scrip_category> scripCategoryData = new Dictionary<int, m_scrip_category>();

	// The two pages, made in Awake.
	[NonSerialized] public Shop_Top shopTop;
	[NonSerialized] public Menu_ShopScript gemShop;

	API_Access mApi;

	void Awake()
	{
		GobjMyself = gameObject;
		gameObject.name = "Menu_Shop";
		mApi = gameObject.AddComponent<API_Access>();
		shopTop = newPart<Shop_Top>("ShopTop");
		shopTop.gameObject.SetActive(false);
		// The gem shop's list reaches its store script when it wakes.
		newPart<ShopScript>("GemShop");
		gemShop = transform.Find("GemShop").GetComponent<Menu_ShopScript>();
	}

	public override GameObject Initialize()
	{
		gemShop.Initialize();
		return gameObject;
	}

	/// <summary>
	/// Footer entry: reads the gem banner state and the scrip categories, then shows the top.
	/// </summary>
	void ShopTopActive()
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Shop);
		MainMenuScript.setSubCategoryName(string.Empty);
		MainMenuScript.dispMenuInputMask();
		mApi.StartAccess(SHOP_INFORMATION, null, finishInformation, failInformation, true);
	}

	void finishInformation(Dictionary<string, object> ret)
	{
		MainMenuScript.closeMenuInputMask();
		isGemOpen = ret.ContainsKey("gem_open") && Convert.ToInt32(ret["gem_open"]) == 1;
		isSale = ret.ContainsKey("sale") && Convert.ToInt32(ret["sale"]) == 1;
		salelimit = ret.ContainsKey("sale_limit") ? Convert.ToString(ret["sale_limit"]) : string.Empty;
		scripCategoryData = new Dictionary<int, m_scrip_category>();
		if (ret.ContainsKey("scrip_category") && ret["scrip_category"] is Dictionary<string, object>[])
		{
			foreach (Dictionary<string, object> d in (Dictionary<string, object>[])ret["scrip_category"])
			{
				m_scrip_category category = new m_scrip_category();
				category.Notif = Convert.ToInt32(d["notif"]) == 1;
				scripCategoryData.Add(Convert.ToInt32(d["id"]), category);
			}
		}
		gemShop.setActiveShopItem(false);
		shopTop.gameObject.SetActive(true);
		shopTop.OnStart();
	}

	void failInformation(Dictionary<string, object> ret)
	{
		MainMenuScript.closeMenuInputMask();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Vector2.zero, gameObject, "retryInformation", "リトライ", null, null, "いいえ");
	}

	void retryInformation()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		ShopTopActive();
	}

	/// <summary>
	/// Gem banner of the top: the gem shop replaces the top, and Back returns to it.
	/// </summary>
	public void TapGemShop()
	{
		MainMenuScript.changeBodyMenu("Menu_Shop", gameObject, "GemShopActive", null, false, true);
	}

	void GemShopActive()
	{
		shopTop.gameObject.SetActive(false);
		gemShop.OnStart();
	}
}
