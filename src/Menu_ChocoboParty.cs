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
	public GameObject nextButton;

	// The body scene of this screen has this class as its root.
	static Menu_ChocoboParty()
	{
		SeqList.Entry("Menu_ChocoboParty", "Menu_ChocoboParty");
	}

	void Awake()
	{
		ChocoboEditObj = gameObject;
		// The scene's buttons: each slot sends itself to selectMember, the next button selectNext.
		foreach (EasyMemberView slot in memberView)
		{
			wire(slot.gameObject, "selectMember");
		}
		wire(nextButton, "selectNext");
	}

	void wire(GameObject button, string function)
	{
		UIButtonMessage message = button.GetComponent<UIButtonMessage>();
		message.target = gameObject;
		message.functionName = function;
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	// Reached by changeBodyMenu: from the entrance's main panel (true) the back button returns
	// there; from its start panel (false) the next button goes on to the difficulty or the main panel.
	private void chocoboPartyEdit(bool from_main)
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Chocobo);
		MainMenuScript.setUI(from_main ? MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton : MenuCommon.UI.Categorie, MenuCommon.UI2.None);
		nextButton.SetActive(!from_main);
		updateMember();
	}

	public void updateMember()
	{
		for (int i = 0; i < memberView.Length; i++)
		{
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

	// A slot's press: pick its memoria from the list.
	private void selectMember(GameObject slot)
	{
		SoundDrv.PlaySe("se1001");
		ChocoboEdit.TempPartySelectIndex = System.Array.IndexOf(memberView, slot.GetComponent<EasyMemberView>());
		MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList",
			new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter), false, true);
	}

	// The next button: the difficulties when the master has them, else the default dungeon's panel.
	private void selectNext()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.changeBodyMenu("ChocoboEntrance", ChocoboEntrance.chocoboEntranceObj,
			MasterData.ChocoboDifficultData.Count > 0 ? "gotoSelectDifficult" : "gotoEntranceMain", null, false, true);
	}
}
