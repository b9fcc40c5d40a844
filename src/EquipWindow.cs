using UnityEngine;

/// <summary>
/// Part of the item detail window ("Equip") telling which memoria has the item equipped: child
/// "Owner" (with "Name" and "Chara") and "Lock".
/// </summary>
public class EquipWindow : MonoBehaviour
{
	public u_character Owner { get; private set; }

	/// <summary>
	/// owner null hides the owner part; is_allow_remove false shows the lock; is_edit_party tells
	/// that the owner belongs to the party being edited.
	/// </summary>
	public void dispEquipMemoria(u_character owner, bool is_allow_remove, bool is_edit_party)
	{
		Owner = owner;
		GameObject ownerObject = transform.Find("Owner").gameObject;
		ownerObject.SetActive(owner != null);
		transform.Find("Lock").gameObject.SetActive(owner != null && !is_allow_remove);
		if (owner != null)
		{
			ownerObject.transform.Find("Name").GetComponent<UILabel>().text = is_edit_party ? "[編成中] " + owner.getName() : owner.getName();
			UISprite chara = ownerObject.transform.Find("Chara").GetComponent<UISprite>();
			chara.atlas = AssetLoader.GetCharaAtlas();
			chara.spriteName = string.Format("Menu_Job_{0:D3}_0", owner.getGid());
		}
	}
}
