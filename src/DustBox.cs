/*
 * Drop target for discarding a dragged item. ItemBoxTop enables it for each pickup, and it shows
 * focus only while a pickup is active; removeFocus clears focus unconditionally.
 */
using UnityEngine;

public class DustBox : MonoBehaviour
{
	public BoxCollider dustCollider = null;
	public UISprite focusIcon = null;
	public ItemBoxTop itemBox = null;
	public ItemTemplateEnabledManager colManager = null;
	public GameObject focusArrow;

	public void setPickupFocus(bool setting)
	{
		if(itemBox.isPickupping() == true)
		{
			focusIcon.gameObject.SetActive(setting);
			focusArrow.SetActive(setting);
		}
	}

	public void removeFocus()
	{
		focusIcon.gameObject.SetActive(false);
		focusArrow.SetActive(false);
	}

	public void setEnabled(bool setting)
	{
		dustCollider.enabled = setting;
		colManager.setEnabled(setting);
	}
}
