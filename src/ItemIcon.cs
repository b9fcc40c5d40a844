using UnityEngine;

/// <summary>
/// Icon of one item on a list template: the icon sprite (from the item or memoria atlas), the
/// rarity frame and, unless DispType is 0, the count. Fields left unset on the template are
/// looked up by child name ("Icon", "Frame", "Num") on first use.
/// </summary>
public class ItemIcon : MonoBehaviour
{
	public UISprite itemIcon;
	public UISprite rareFrame;
	public UILabel numLabel;

	/// <summary>
	/// Display mode of the template: 0 shows the plain icon (no count, no change animation),
	/// any other value the full display.
	/// </summary>
	public int DispType = 1;

	/// <summary>
	/// Atlas holding the icons of type: memoria (plate) icons are in the character atlas.
	/// </summary>
	public UIAtlas getIconAtlas(Define.eItemType type)
	{
		return Utility.GetItemAtlas((int)type);
	}

	/// <summary>
	/// Shows item type/id; a count above 1 is shown as "xN".
	/// </summary>
	public void setIcon(Define.eItemType type, int id, long num = 0)
	{
		FindParts();
		if (itemIcon != null)
		{
			itemIcon.atlas = getIconAtlas(type);
			itemIcon.spriteName = MenuCommon.GetIconSprName((int)type, id);
		}
		if (rareFrame != null)
		{
			rareFrame.spriteName = MenuCommon.GetRarityFrameSprName((int)type, id);
		}
		if (numLabel != null)
		{
			bool show = DispType != 0 && num > 1;
			numLabel.gameObject.SetActive(show);
			numLabel.text = show ? "x" + num.ToString() : string.Empty;
		}
	}

	/// <summary>
	/// Shows an owned item (weapon kind 0, ability 2, material 3 by its Kind).
	/// </summary>
	public void setIcon(u_item item)
	{
		Define.eItemType type = Define.eItemType.material;
		if (item.Kind == 0)
		{
			type = Define.eItemType.weapon;
		}
		else if (item.Kind == 2)
		{
			type = Define.eItemType.ability;
		}
		setIcon(type, item.Iid, 0);
	}

	void FindParts()
	{
		if (itemIcon == null)
		{
			itemIcon = FindPart<UISprite>("Icon");
			if (itemIcon == null)
			{
				itemIcon = GetComponent<UISprite>();
			}
		}
		if (rareFrame == null)
		{
			rareFrame = FindPart<UISprite>("Frame");
		}
		if (numLabel == null)
		{
			numLabel = FindPart<UILabel>("Num");
		}
	}

	T FindPart<T>(string name) where T : Component
	{
		Transform t = transform.Find(name);
		return (t != null) ? t.GetComponent<T>() : null;
	}
}
