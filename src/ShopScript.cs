using UnityEngine;

/// <summary>
/// Gem purchase through the app store. The store stand-in sells nothing, so the list holds only
/// the legal links and every purchase attempt ends unpaid at once.
/// </summary>
public class ShopScript : MonoBehaviour
{
	// The purchase in progress with the store; none, as nothing can be bought.
	public static GameObject goMySelf;
	// Gems the caller needs (the eP window passes the pack price).
	public static int useGemNum = 0;

	// False when opened from another window (the eP window) instead of the shop menu.
	public bool isShopMenu = true;
	public bool IsPurchaseEnd { get; private set; }

	void Awake()
	{
		IsPurchaseEnd = true;
	}

	/// <summary>
	/// Lists the products the store offers (none) and, in the shop menu, the legal links.
	/// </summary>
	public void OnStartScript()
	{
		Menu_ShopScript shop = GetComponent<Menu_ShopScript>();
		if (isShopMenu && shop != null)
		{
			shop.setLink();
		}
		IsPurchaseEnd = true;
	}
}
