using UnityEngine;

/// <summary>
/// Root of the "Endless_End" scene: the end of a run in the tower. Shows the floor reached and
/// the best floor (Menu_Endless.lastFloor), whether the party returned (isReturn) or fell, and
/// the missions achieved on the way; a tap goes back to the main menu, which reopens endless.
/// </summary>
public class Menu_EndlessEnd : MonoBehaviour
{
	// true: 帰還 (retire / return), false: 全滅
	public static bool isReturn = false;

	public UILabel ulTitle;
	public UILabel ulFloor;
	public UILabel ulMaxFloor;
	public UILabel ulAchieve;

	private bool isClick = false;

	void Start()
	{
		isClick = false;
		ulTitle.text = isReturn ? "帰還" : "全滅";

		string floor = "";
		string maxFloor = "";
		if (Menu_Endless.lastFloor != null)
		{
			floor = Menu_Endless.lastFloor.floorNum;
			maxFloor = Menu_Endless.lastFloor.maxFloorNum;
		}
		ulFloor.text = floor + "F";
		ulMaxFloor.text = maxFloor + "F";

		string achieve = "";
		foreach (Menu_Endless.RewardData reward in Menu_Endless.achieveList)
		{
			achieve += reward.title + "\n";
		}
		ulAchieve.text = achieve;
	}

	void Update()
	{
		if (Input.GetMouseButtonUp(0))
		{
			OnTouch();
		}
	}

	// 画面タップでメインメニューへ
	void OnTouch()
	{
		if (isClick)
		{
			return;
		}
		isClick = true;
		SoundDrv.PlaySe("se1001");
		MenuCommon.isGotoEndless = true;
		Menu_PartyScript.ReturnFixParty();
		SeqList.MainMenu.EntryLoading();
	}
}
