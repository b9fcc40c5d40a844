/*
 * Shows one ranking group's name, scaled within a width of 400, and passes its list index to
 * Menu_EndlessMissionRankingList.ClickListItem when tapped.
 */
using UnityEngine;
using JsonFx.Json;

public class Menu_EndlessMissionRankingListDragContents : MonoBehaviour
{
	public UILabel name;
	int ID;
    public Menu_EndlessMissionRankingList endRankingRewardList;
	
	public void setData(Menu_Endless.RankingReward rDat, int index) {
		name.text = rDat.name;
		Utility.LabelSetWidthScaleFormat(name.gameObject,name.text,400);
        ID = index;
	}
	
	private void ClickListItem() {
		endRankingRewardList.ClickListItem(ID);
	}
}
