/// <summary>
/// Expands the item inventory for gems, as Character_expandinventory does the memoria's.
/// </summary>
public class Item_expandinventory : Character_expandinventory
{
	protected override string path { get { return "item/expand_inventory"; } }
	protected override int inventoryNum
	{
		get { return MenuCommon.UserItem.InventoryNum; }
		set { MenuCommon.UserItem.InventoryNum = value; }
	}
}
