using UnityEngine;

/// <summary>
/// A checkpoint (every 10th floor) on the endless floor map: the floor number, a star when the
/// floor has rewards to win, and the number of friends standing there. A tap sends
/// ClickCheckPoint(floor) up to Menu_EndlessScrollFloorMap.
/// </summary>
public class Menu_EndlessFloorMapCheckPoint : MonoBehaviour
{
	public UILabel ulFloor;
	public GameObject goStar;
	public GameObject goOtherNum;
	public UILabel ulOtherNum;

	private int mFloor;

	// otherNum is the number of friends on the floor (0: none).
	public void setData(int floor, bool starAchieveFlg, int otherNum)
	{
		mFloor = floor;
		ulFloor.text = floor.ToString() + "F";
		goStar.SetActive(starAchieveFlg);
		if (otherNum > 0)
		{
			goOtherNum.SetActive(true);
			ulOtherNum.text = otherNum.ToString() + "名";
		}
		else
		{
			goOtherNum.SetActive(false);
		}
	}

	private void OnClick()
	{
		SendMessageUpwards("ClickCheckPoint", mFloor);
	}
}
