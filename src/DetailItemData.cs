using UnityEngine;

/// <summary>
/// Item detail window: children "ItemIcon", "Name", "LimitLv", "Favorite", "Close" and the action
/// buttons "Button_OK" and "Button_2".
/// </summary>
public class DetailItemData : MonoBehaviour
{
	public enum ButtonType
	{
		None,
		OK,
		DumpUse,
	}

	public UIButtonMessage Button_OK { get { return transform.Find("Button_OK").GetComponent<UIButtonMessage>(); } }
	public UIButtonMessage Button_2 { get { return transform.Find("Button_2").GetComponent<UIButtonMessage>(); } }
	public FavoriteSetting_Item Favorite { get { return transform.Find("Favorite").GetComponent<FavoriteSetting_Item>(); } }

	public u_item ItemData { get; private set; }
	public u_stock StockData { get; private set; }

	/// <summary>
	/// An owned item. button chooses the action buttons (labels label1/label2, enabled by
	/// enable1/enable2); disp_close shows the close button.
	/// </summary>
	public void dispDetailData(u_item item, bool disp_favorite = false, GameObject target_obj = null,
		ButtonType button = ButtonType.None, string label1 = "", string label2 = "",
		bool enable1 = true, bool enable2 = true, bool disp_close = true)
	{
		ItemData = item;
		StockData = null;
		transform.Find("ItemIcon").GetComponent<ItemIcon>().setIcon(item);
		setName(item.getItemName(), 0);
		Favorite.gameObject.SetActive(disp_favorite);
		if (disp_favorite)
		{
			// The toggle marks its row; without one (another's slot item) Initialize hides it.
			Favorite.Initialize(target_obj != null ? item : null, target_obj);
		}
		setButton(button, label1, label2, enable1, enable2, disp_close);
	}

	/// <summary>
	/// A stock item: icon, name and count, no buttons.
	/// </summary>
	public void dispDetailData(u_stock stock)
	{
		ItemData = null;
		StockData = stock;
		transform.Find("ItemIcon").GetComponent<ItemIcon>().setIcon(Define.eItemType.stock, stock.Iid, stock.Num);
		setName(MenuCommon.GetItemName((int)Define.eItemType.stock, stock.Iid), 0);
		Favorite.gameObject.SetActive(false);
		setButton(ButtonType.None, string.Empty, string.Empty, false, false, true);
	}

	/// <summary>
	/// An item given by its master id (not owned); limit_lv above 0 is shown as its level cap.
	/// </summary>
	public void dispDetailData(Define.eItemType type, int id, int limit_lv, ButtonType button,
		string label1, string label2, bool enable1, bool enable2)
	{
		ItemData = null;
		StockData = null;
		transform.Find("ItemIcon").GetComponent<ItemIcon>().setIcon(type, id);
		setName(MenuCommon.GetItemName((int)type, id), limit_lv);
		Favorite.gameObject.SetActive(false);
		setButton(button, label1, label2, enable1, enable2, button == ButtonType.None);
	}

	void setName(string name, int limit_lv)
	{
		transform.Find("Name").GetComponent<UILabel>().text = name;
		UILabel limit = transform.Find("LimitLv").GetComponent<UILabel>();
		limit.gameObject.SetActive(limit_lv > 0);
		limit.text = "Lv." + limit_lv;
	}

	void setButton(ButtonType button, string label1, string label2, bool enable1, bool enable2, bool disp_close)
	{
		Button_OK.gameObject.SetActive(button != ButtonType.None);
		Button_2.gameObject.SetActive(button == ButtonType.DumpUse);
		transform.Find("Close").gameObject.SetActive(disp_close);
		if (button != ButtonType.None)
		{
			setButtonState(Button_OK, label1, enable1);
		}
		if (button == ButtonType.DumpUse)
		{
			setButtonState(Button_2, label2, enable2);
		}
	}

	static void setButtonState(UIButtonMessage button, string label, bool enable)
	{
		button.transform.Find("ButtonText").GetComponent<UILabel>().text = label;
		button.GetComponent<ItemTemplateEnabledManager>().setEnabled(enable);
		button.GetComponent<Collider>().enabled = enable;
	}
}
