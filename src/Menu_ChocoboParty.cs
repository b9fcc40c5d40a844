using UnityEngine;

/// <summary>
/// Party screen of the chocobo dungeon (body menu "Menu_ChocoboParty"): four member slots and the
/// leader. A slot opens the memoria list (ChocoboDungeonCharacter), which writes the choice into
/// ChocoboEdit; the run starts with ChocoboEdit's party.
/// </summary>
public class Menu_ChocoboParty : BodyMenuBase
{
	/// <summary>
	/// The party being edited: memoria ids by slot ("" for empty), the leader slot and the slot the
	/// memoria list fills.
	/// </summary>
	public class ChocoboEditData
	{
		public string[] TempParty = new string[] { "", "", "", "", "" };
		public int TempLeaderIndex = 0;
		public int TempPartySelectIndex = 0;
	}

	public static ChocoboEditData ChocoboEdit = new ChocoboEditData();
	public static GameObject ChocoboEditObj;

	public EasyMemberView[] memberView = new EasyMemberView[4];

	// The body scene of this screen has this class as its root.
	static Menu_ChocoboParty()
	{
		SeqList.Entry("Menu_ChocoboParty", "Menu_ChocoboParty");
	}

	void Awake()
	{
		ChocoboEditObj = gameObject;
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	// Reached by changeBodyMenu.
	private void chocoboPartyEdit()
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Chocobo);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
		updateMember();
	}

	public void updateMember()
	{
		for (int i = 0; i < memberView.Length; i++)
		{
			if (memberView[i] == null)
			{
				continue;
			}
			MenuCommon.MemoriaSet memoria = null;
			string id = ChocoboEdit.TempParty[i];
			if (!string.IsNullOrEmpty(id) && MenuCommon.UserUnit.PossData.ContainsKey(id))
			{
				memoria = new MenuCommon.MemoriaSet();
				memoria.Memoria = MenuCommon.UserUnit.PossData[id];
			}
			memberView[i].Initialize(memoria, ChocoboEdit.TempLeaderIndex == i, true, false);
		}
	}

	// A slot: pick its memoria from the list.
	public void selectMember(int index)
	{
		SoundDrv.PlaySe("se1001");
		ChocoboEdit.TempPartySelectIndex = index;
		MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList",
			new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter), false, true);
	}

	// A filled slot becomes the leader.
	public void selectLeader(int index)
	{
		if (string.IsNullOrEmpty(ChocoboEdit.TempParty[index]))
		{
			return;
		}
		SoundDrv.PlaySe("se1001");
		ChocoboEdit.TempLeaderIndex = index;
		updateMember();
	}
}
