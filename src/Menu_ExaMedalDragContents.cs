/*
 * Fills one reward row from a RewardData entry. It writes the title, condition and reward labels,
 * toggles the clear mark, then sets the icon, atlas, grade and frame. Tapping the row plays a
 * sound and opens an OK window with the reward's description.
 */
using UnityEngine;

public class Menu_ExaMedalDragContents : MonoBehaviour {
	
	public UILabel				title;
	public UILabel				conditions;
	public UILabel				reward;
	public GameObject			clearObj;

	public UISprite				sprItemFrame;		// フレームスプライトへの参照
	public UISprite				sprItemIcon;		// アイテムアイコンスプライトへの参照
	public UISprite				sprGrade;			// 装備グレードアイコンへの参照

	private Menu_ExaBattlia.RewardData rewardData;
	
	//セットアップ
	public void setData( int id, Menu_ExaBattlia.RewardData raDat ) {
		rewardData = raDat;
		title.text = raDat.title;
		conditions.text = "[00eaff]条件[-]："+raDat.conditions_text;
		reward.text = "[ffd200]報酬[-]："+raDat.reward_text;
		// clearObj is set on every call, so a reused row does not keep the mark from earlier data.
		if( raDat.isClear ) {
			clearObj.SetActive(true);
		} else {
			clearObj.SetActive(false);
		}

		// 報酬アイコンセット
		Set( raDat.category , raDat.item_id, raDat.quantity );
	}
	
	void ClickListItem() {
		// 戦利品を持っていたかどうかに関係無くアイテム情報を表示する
		ExabUtility.PlaySE_OK();
		// The string.Empty prefix makes a null description come out as an empty string.
		MainMenuScript.dispMenuWindow( MenuCommon.WindowType.OK,string.Empty+rewardData.description,Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する" );
	}
	
	private void Set(int itemType, int itemId, int itemQuantity) {
		Utility.Log(itemType+" : "+itemId);
		// If either value is -1, the icon and grade stay as they were and the reward label keeps
		// reward_text from setData; the frame is still set below.
		if (itemType != -1 && itemId != -1) {
			sprItemIcon.spriteName	= MenuCommon.GetIconSprName(itemType, itemId);	// アイコン設定
			sprItemIcon.atlas		= Utility.GetItemAtlas( itemType );

			// Replaces the reward text from setData with the item name built from type, id and
			// quantity.
			reward.text = "[ffd200]報酬[-]："+Utility.GetItemNameTypeA( itemType, itemId, itemQuantity );


			string grade = Utility.GetGradeIconName(itemType, itemId);
			// An empty or null grade name hides the grade icon.
			if(string.IsNullOrEmpty(grade)) {
				sprGrade.gameObject.SetActive(false);
			} else {
				sprGrade.gameObject.SetActive(true);
				sprGrade.spriteName = grade;
			}
		}
		
		sprItemFrame.spriteName	= MenuCommon.GetRarityFrameSprName(itemType, itemId);
	}

}
