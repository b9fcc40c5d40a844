using System.Collections.Generic;

/// <summary>
/// Unlocks additional ability add_data on a mystic weapon with the picked rosettas; an element
/// attach also sends the chosen element. On success the weapon learns it (the reply's "item" when
/// given), the rosettas are used up and the tree is redrawn.
/// </summary>
public class Item_setadditional : MenuApiAction
{
	private u_item weapon;
	private m_mystic_additional additional;
	private List<u_item> materials;
	private int element;
	private Menu_Mystic mysticMenu;

	public void startAdditional(u_item weapon_item, m_mystic_additional add_data, List<u_item> mat_items, int element_type, Menu_Mystic mystic_menu)
	{
		weapon = weapon_item;
		additional = add_data;
		materials = new List<u_item>(mat_items);
		element = element_type;
		mysticMenu = mystic_menu;

		List<string> ids = new List<string>();
		foreach (u_item item in materials)
		{
			ids.Add(item.Id);
		}
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", weapon.Id);
		post.Add("additional_id", additional.Id);
		post.Add("materials", ids);
		post.Add("element", element);
		send(DefineURL.ServerURL + "item/set_additional", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		foreach (u_item item in materials)
		{
			MenuCommon.UserItem.PossData.Remove(item.Id);
		}
		u_item result = readItem(ret_data, "item");
		if (result == null)
		{
			result = weapon;
			learn(result, additional, element);
		}
		Menu_Mystic.SelectMysticWeapon = result;
		cleanup();
		mysticMenu.finishAdditional();
	}

	/// <summary>The weapon learns the ability; an element attach of level 1-3 keeps its element.</summary>
	public static void learn(u_item item, m_mystic_additional add_data, int element_type)
	{
		if (!item.LearningAdditional.Contains(add_data.Id))
		{
			item.LearningAdditional.Add(add_data.Id);
		}
		if (add_data.Type != m_mystic_additional.AdditionalType.ElementAttach)
		{
			return;
		}
		switch (add_data.Lv)
		{
		case 1: item.ElementAttachLv1 = element_type; break;
		case 2: item.ElementAttachLv2 = element_type; break;
		case 3: item.ElementAttachLv3 = element_type; break;
		}
	}
}
