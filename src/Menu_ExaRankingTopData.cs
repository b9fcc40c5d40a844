/*
 * Fills one top-ranking row: the name, the points with the current ranking item's unit, the order
 * with 位, a medal for orders below 4, and one job icon per party member.
 */
using UnityEngine;

public class Menu_ExaRankingTopData : MonoBehaviour {
	public GameObject[]		charaDat;
	public UILabel			userName;
	public UILabel			point;
	public UILabel			order;
	public UISprite			medal;
	
	public void setData( Menu_ExaBattlia.RankingData rTopData ){
		userName.text		= rTopData.name;
		point.text			= "" + rTopData.point + Menu_ExaBattlia.rankingItemList[Menu_ExaBattlia.rankingID].unit;
		order.text			= "" + rTopData.order + "位";
		// The medal sprite index is the order minus 1; for example, order 2 uses Menu_RankObj_1.
		if( rTopData.order < 4 ){
			medal.enabled		= true;
			int oder_int 		= (int)rTopData.order-1;
			medal.spriteName	= "Menu_RankObj_" + oder_int;
		} else {
			medal.enabled		= false;
		}

		foreach( GameObject obj in charaDat ){
			obj.SetActive( false ); // 非表示
		}
		
		int c = 0;
		// Icons fill the charaDat slots in party order; a gid of 7 gives Menu_Job_007_0.
		foreach( u_character prm in rTopData.partyList ){
			GameObject obj	= charaDat[c];
			obj.SetActive( true );
			UISprite _sprite	= obj.GetComponentInChildren<UISprite>();
			_sprite.atlas			= AssetLoader.GetCharaAtlas();
			_sprite.spriteName		= string.Format( "Menu_Job_{0:D3}_0", prm.getGid() );
			c++;
		}
	}
}
