using System.Collections.Generic;

/// <summary>
/// Sends the gear edit of ability item_id: per slot (0-8) a removal, a move from another slot
/// (-1 none) and a newly set possessed gear (empty none). On success the ability's slots take the
/// new gear, set gear leave the possession list and the labyrinth stones are spent (the reply's
/// "labyrinth_stone" count when given); then the result screen opens.
/// </summary>
public class Item_setgear : MenuApiAction
{
	private string abilityId;
	private bool[] removeCheck;
	private int[] moveCheck;
	private string[] setCheck;
	private GearMain gearMain;
	private int cost;

	public void startSet(string item_id, bool[] remove_check, int[] move_check, string[] set_check, GearMain gear_main)
	{
		abilityId = item_id;
		removeCheck = remove_check;
		moveCheck = move_check;
		setCheck = set_check;
		gearMain = gear_main;
		cost = gear_main.calcCost();

		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", abilityId);
		post.Add("remove", new List<bool>(removeCheck));
		post.Add("move", new List<int>(moveCheck));
		post.Add("set", new List<string>(setCheck));
		send(DefineURL.ServerURL + "item/set_gear", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		u_item ability = Menu_Gear.gearAbility;
		int?[] after = applyGearEdit(ability.Gear, removeCheck, moveCheck, setCheck);
		ability.Gear = after;
		if (MenuCommon.UserItem.PossData.ContainsKey(abilityId))
		{
			MenuCommon.UserItem.PossData[abilityId].Gear = (int?[])after.Clone();
		}
		int stones = (int)MenuCommon.UserItem.getStock(Define.IID_LABYRINTH_STONE);
		MenuCommon.UserItem.setStock(Define.IID_LABYRINTH_STONE, (uint)System.Math.Max(0, readInt(ret_data, "labyrinth_stone", stones - cost)));
		cleanup();
		gearMain.finishSetGear();
	}

	/// <summary>
	/// The slots after an edit: a moved gear leaves its old slot first (so a slot it moves into is
	/// not cleared again), removed slots empty, moved slots take the gear of their source slot and
	/// set slots take the possessed gear's Iid; a set gear leaves the possession list.
	/// </summary>
	public static int?[] applyGearEdit(int?[] before, bool[] remove_check, int[] move_check, string[] set_check)
	{
		int?[] after = (int?[])before.Clone();
		for (int i = 0; i < after.Length; ++i)
		{
			if (move_check[i] != -1)
			{
				after[move_check[i]] = null;
			}
		}
		for (int i = 0; i < after.Length; ++i)
		{
			if (remove_check[i])
			{
				after[i] = null;
			}
			if (move_check[i] != -1)
			{
				after[i] = before[move_check[i]];
			}
			if (!string.IsNullOrEmpty(set_check[i]) && MenuCommon.UserItem.PossData.ContainsKey(set_check[i]))
			{
				after[i] = MenuCommon.UserItem.PossData[set_check[i]].Iid;
				MenuCommon.UserItem.PossData.Remove(set_check[i]);
			}
		}
		return after;
	}
}
