/*
 * One reward-list row: it shows the reward name fitted to a width of 400 and reports its list
 * index to the owning list when tapped.
 */
using UnityEngine;

public class Menu_ExaRankingRewardListDragContents : MonoBehaviour {
	public UILabel					name;
	private int						ID;
	
	// ドラッグバーから入ってくる物
	public Menu_ExaRankingRewardList		exaRankingRewardList;
	
	public void setData( Menu_ExaBattlia.RankingReward rDat, int index ){
		name.text		= rDat.name;
		Utility.LabelSetWidthScaleFormat( name.gameObject, name.text, 400 );
		ID				= index;
	}
	
	// アイテムリストをクリックしたので、
	void ClickListItem(){
		exaRankingRewardList.ClickListItem( ID );
	}
}
