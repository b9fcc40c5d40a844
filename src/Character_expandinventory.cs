using System.Collections.Generic;

/// <summary>
/// Expands the memoria inventory for gems (Item_expandinventory: the item inventory). With
/// is_check the server only checks the gems ("gem_error", "gem_open"); otherwise it expands and
/// replies the new "inventory_num" and "gem". is_menu sends the result to the catalogue.
/// </summary>
public class Character_expandinventory : MenuApiAction
{
	private bool isMenu;
	private bool isCheck;

	protected virtual string path { get { return "character/expand_inventory"; } }
	protected virtual Define.eUseGemDefine gemDefine { get { return Define.eUseGemDefine.MEMORIA_EXTEND; } }
	protected virtual int inventoryNum
	{
		get { return MenuCommon.UserUnit.InventoryNum; }
		set { MenuCommon.UserUnit.InventoryNum = value; }
	}

	public void startSet(int inventory_num, bool is_menu, bool is_check)
	{
		isMenu = is_menu;
		isCheck = is_check;
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("inventory_num", inventory_num);
		post.Add("check", is_check ? 1 : 0);
		send(DefineURL.ServerURL + path, post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		int cost = Define.getUseGemNum(gemDefine);
		if (isCheck)
		{
			bool gem_error = readInt(ret_data, "gem_error", MenuCommon.UserPoint.Gem < cost ? 1 : 0) != 0;
			bool gem_open = readInt(ret_data, "gem_open", 1) != 0;
			cleanup();
			if (isMenu)
			{
				Menu_ItemListScript.finishCheckExpand(gem_error, gem_open);
			}
			return;
		}
		inventoryNum = readInt(ret_data, "inventory_num", inventoryNum);
		MenuCommon.UserPoint.Gem = readInt(ret_data, "gem", MenuCommon.UserPoint.Gem - cost);
		cleanup();
		if (isMenu)
		{
			Menu_ItemListScript.finishExpand();
		}
	}
}
