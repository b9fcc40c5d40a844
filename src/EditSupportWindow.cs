using UnityEngine;

/// <summary>
/// Window of the party's support memoria (MainMenuScript.editSupportWindow): one child
/// "Support0".."Support4" per slot showing the memoria's name.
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
			transform.Find("Support" + i).GetComponent<UILabel>().text = chara != null ? chara.getName() : string.Empty;
		}
		gameObject.SetActive(true);
		MainMenuScript.dispMenuInputMask();
	}

	void pushClose()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
		MainMenuScript.closeMenuInputMask();
	}
}
