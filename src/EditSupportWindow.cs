using UnityEngine;

/// <summary>
/// Window of the party's support memoria (MainMenuScript.editSupportWindow): one child
/// "Support0".."Support4" per slot showing the memoria's name; a slot's tap opens the support
/// list for it, and the party screen opens this window again on the way back (IsReturnSupport);
/// "CloseButton" closes it.
/// </summary>
public class EditSupportWindow : MonoBehaviour
{
	public u_user_party Party { get; private set; }

	public void Initialize(u_user_party party)
	{
		Party = party;
		for (int i = 0; i < party.support.Count; i++)
		{
			string id = party.support[i];
			u_character chara = (!string.IsNullOrEmpty(id) && MenuCommon.UserUnit.PossData.ContainsKey(id)) ? MenuCommon.UserUnit.PossData[id] : null;
			Transform slot = transform.Find("Support" + i);
			slot.GetComponent<UILabel>().text = chara != null ? chara.getName() : string.Empty;
			UIButtonMessage button = slot.GetComponent<UIButtonMessage>();
			button.target = gameObject;
			button.functionName = "selectSupport";
		}
		UIButtonMessage close = transform.Find("CloseButton").GetComponent<UIButtonMessage>();
		close.target = gameObject;
		close.functionName = "pushClose";
		gameObject.SetActive(true);
		MainMenuScript.dispMenuInputMask();
	}

	// The support list of the tapped slot (SelectPartySupport).
	void selectSupport(GameObject slot)
	{
		pushClose();
		Menu_ItemListScript.SelectSupportIndex = int.Parse(slot.name.Substring("Support".Length));
		Menu_PartyScript.IsReturnSupport = true;
		Menu_PartyScript.IsSetRemoveButton = false;
		Menu_PartyScript.IsPartyMemberFront = true;
		Menu_PartyScript.IsInitializeFilter = true;
		MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SelectPartySupport), false, true);
	}

	void pushClose()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
		MainMenuScript.closeMenuInputMask();
	}
}
