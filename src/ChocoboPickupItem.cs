/*
 * Drag preview for a picked-up item. Initialize sets its icon and its take-out frame, and a null
 * item leaves the previous sprites in place; ItemBoxTop moves it under the touch every frame.
 */
using UnityEngine;

public class ChocoboPickupItem : MonoBehaviour
{
	public UISprite itemBG = null;
	public UISprite itemIcon = null;

	public void Initialize(u_item_chocobo item)
	{
		if (item != null) {
			itemIcon.atlas = AssetLoader.GetItemAtlas();

			itemIcon.spriteName = MenuCommon.GetIconSprName((int)item.Type, item.Iid);
			itemBG.spriteName = ChocoboCommon.isTakeOutEnable(item.Type, item.Iid) ? ItemBoxItemTemplate.WindowTakeOutOK : ItemBoxItemTemplate.WindowTakeOutNG;
		}
	}

	public void updatePosition(Vector2 pos)
	{
		// Keeps the current z, so only x and y follow the touch.
		transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);
	}
}
