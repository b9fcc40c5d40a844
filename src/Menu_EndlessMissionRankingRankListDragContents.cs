/*
 * Draws one rank band with its name scaled within a width of 400. It uses one window sprite for a
 * single rank and another for a range. It shows a rank-in marker with the player's rank when that
 * rank falls in the band. A tap sends the row index to the owning list.
 */
using UnityEngine;
using JsonFx.Json;

public class Menu_EndlessMissionRankingRankListDragContents : MonoBehaviour
{
	public UILabel name;
	public UISlicedSprite window;
	int ID;
	public GameObject rankinAnim;
	public UILabel rank;
    public Menu_EndlessMissionRankingRankList endMissionRankingRankList;
	
	public void setData(Menu_Endless.RankingRewardRank rDat, int index, int my_order) {
		name.text = rDat.name;
		Utility.LabelSetWidthScaleFormat(name.gameObject,name.text,400);
        // upper equal to lower means the band covers one rank.
        if (rDat.upper == rDat.lower) {
            window.spriteName = "Menu_QuestInfoWindow_1";
        }else
        {
            window.spriteName = "Menu_QuestInfoWindow_0";
        }
        
        // The range is inclusive: with upper 11, lower 20 and my_order 15, the marker shows and
        // the label reads 15位.
        if (rDat.upper <= my_order && rDat.lower >= my_order) {
            rankinAnim.SetActive(true);
            rank.text = my_order + "位";
        }else
        {
            rankinAnim.SetActive(false);
        }
        
        ID = index;
	}
	
	private void ClickListItem() {
		endMissionRankingRankList.ClickListItem(ID);
	}
}
