/*
 * Picks an attribute sprite from the attribute's numeric value and shows or hides its boost and
 * enchant overlays.
 */
using UnityEngine;

public class AttrIcon : MonoBehaviour
{
	public UISprite icon;
	public UISprite boost;
	public UISprite enchant;
	
	public void setIcon(Define.eCharaAttr type, bool is_boost, bool is_enchant)
    {
        icon.spriteName = string.Format("Attribute_{0}", (int)type);
        boost.gameObject.SetActive(is_boost);
        enchant.gameObject.SetActive(is_enchant);
    }
}
