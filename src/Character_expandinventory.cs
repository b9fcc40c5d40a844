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
		if (isCheck)
		{
			bool gem_error = System.Convert.ToInt32(ret_data["gem_error"]) != 0;
			bool gem_open = System.Convert.ToInt32(ret_data["gem_open"]) != 0;
			cleanup();
			if (isMenu)
			{
				Menu_ItemListScript.finishCheckExpand(gem_error, gem_open);
			}
			return;
		}
		inventoryNum = System.Convert.ToInt32(ret_data["inventory_num"]);
		MenuCommon.UserPoint.Gem = System.Convert.ToInt32(ret_data["gem"]);
		cleanup();
		if (isMenu)
		{
			Menu_ItemListScript.finishExpand();
		}
	}
}
