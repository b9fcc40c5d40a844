using UnityEngine;

/// <summary>
/// An item or stock entry of the offline catalogue (ItemListScriptOffline). A tap opens the
/// detail sheet of the item (without favourite, owner and equip buttons) or of the stock.
/// </summary>
public class OfflineItemListItem : MonoBehaviour
{
	// 並べ替え後の位置
	public int itemID;

	void OnClick()
	{
		CatalogItemOption option = GetComponent<CatalogItemOption>();
		bool is_opened = false;
		if (option.ItemData != null)
		{
			is_opened = MainMenuScriptOffline.mainMenuOffline.dispItemDetailWindow(option.ItemData, gameObject, false, false, false, false);
		}
		else if (option.StockData != null)
		{
			is_opened = MainMenuScriptOffline.mainMenuOffline.dispItemDetailWindow(option.StockData);
		}
		if (is_opened)
		{
			SoundDrv.PlaySe("se1001");
		}
	}
}
