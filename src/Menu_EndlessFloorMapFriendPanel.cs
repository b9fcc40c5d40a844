using UnityEngine;

/// <summary>
/// A friend's panel on the endless floor map: the first friend standing on a floor, its memoria
/// icon, and how many more friends are on the same floor.
/// </summary>
public class Menu_EndlessFloorMapFriendPanel : MonoBehaviour
{
	public UILabel ulName;
	public UISprite usCharacter;
	public GameObject goOtherNum;
	public UILabel ulOtherNum;

	public void setData(Menu_EndlessScrollFloorMap.FloorMapFriend data)
	{
		ulName.text = data.floorMapFriend.name;
		usCharacter.atlas = AssetLoader.GetCharaAtlas();
		usCharacter.spriteName = string.Format("Menu_Job_{0:D3}_0", data.floorMapFriend.cid);

		// otherNum counts the friends besides the one shown.
		if (data.otherNum > 0)
		{
			goOtherNum.SetActive(true);
			ulOtherNum.text = "他" + data.otherNum.ToString() + "名";
		}
		else
		{
			goOtherNum.SetActive(false);
		}
	}
}
