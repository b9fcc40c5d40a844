/*
 * Fills one ranking row. It shows the order with a suffix, the name, and the points with the unit
 * of the selected ranking item. Each label's width is limited, a medal appears for the top three,
 * and the self frame shows when the uid matches the user.
 */
using UnityEngine;

public class Menu_ExaRankingDragContents : MonoBehaviour {

	public UILabel			order;
	public UILabel			ul_name;
	public UILabel			point;
	public UISprite			medal;
	public UISprite			frame;
	public UISprite			frame_self;

	//セットアップ
	public void setData( Menu_ExaBattlia.RankingData rDat ) {
		order.text = rDat.order.ToString()+"位";
		ul_name.text = rDat.name;
		// rankingID indexes rankingItemList; Menu_ExaRankingList stores it when a category is
		// tapped.
		point.text = rDat.point.ToString()+Menu_ExaBattlia.rankingItemList[Menu_ExaBattlia.rankingID].unit;

		Utility.LabelSetWidthScaleFormat(this.order.gameObject, order.text, 90);
		Utility.LabelSetWidthScaleFormat(this.ul_name.gameObject, ul_name.text, 200);
		Utility.LabelSetWidthScaleFormat(this.point.gameObject, point.text, 120);

		// Orders 1 to 3 map to Menu_RankObj_0 to _2; for example, order 2 uses Menu_RankObj_1.
		if(rDat.order < 4) {
			medal.enabled = true;
			int i = ((int)rDat.order-1);
			medal.spriteName = "Menu_RankObj_"+i.ToString();
		} else {
			medal.enabled = false;
		}
		// Exactly one of the two frames is enabled.
		if(MenuCommon.UserCore.NativeUserID == rDat.uid) {
			frame_self.enabled = true;
			frame.enabled = false;
		} else {
			frame_self.enabled = false;
			frame.enabled = true;
		}
	}
}
