/*
 * One reward-band row: it names the reward and uses the _1 window sprite for a single-rank band or
 * _0 for a range. It shows the rank-in animation with the user's order when that order lies within
 * the band.
 */
using UnityEngine;

public class Menu_ExaRankingRewardRankListDragContents : MonoBehaviour {
	public UILabel					name;
	public UISlicedSprite			window;
	private int						ID;
	public	GameObject				rankinAnim;
	public	UILabel					rank;
	
	// ドラッグバーから入ってくる物
	public Menu_ExaRankingRewardRankList		exaRankingRewardRankList;
	
	public void setData( Menu_ExaBattlia.RankingRewardRank rDat, int index, int my_order ){
		name.text		= rDat.name;
		Utility.LabelSetWidthScaleFormat( name.gameObject, name.text, 400 );
		if( rDat.upper == rDat.lower ){
			window.spriteName		= "Menu_QuestInfoWindow_1";
		} else {
			window.spriteName		= "Menu_QuestInfoWindow_0";
		}
		// Band bounds are inclusive; for example, upper 11, lower 50 and order 23 shows 23位.
		if( rDat.upper <= my_order && rDat.lower >= my_order ){
			rankinAnim.SetActive( true );
			rank.text				= my_order + "位";
		} else {
			rankinAnim.SetActive( false );
		}
		ID				= index;
	}
	
	// アイテムリストをクリックしたので、
	void ClickListItem(){
		exaRankingRewardRankList.ClickListItem( ID );
	}
}
