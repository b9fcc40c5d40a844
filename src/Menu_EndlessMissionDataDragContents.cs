/*
 * Fills one reward row with a title, a condition label and a reward label, a clear mark or lock
 * icon, and item icon, frame and grade sprites. setData stores the entry and writes the labels. It
 * then calls Set, which replaces the reward text with the item's name when the entry names an
 * item. ClickListItem opens an OK dialog showing the stored entry's description, so it relies on
 * setData having run first.
 */
using UnityEngine;
using JsonFx.Json;

public class Menu_EndlessMissionDataDragContents : MonoBehaviour
{
	public UILabel title;
	public UILabel conditions;
	public UILabel reward;
    public GameObject clearObj;
    public GameObject lockIcon;
	public UISprite sprItemFrame;	// 武器フレーム
	public UISprite sprItemIcon;	// 武器アイコン
	public UISprite sprGrade; 		// レアリティ

    private Menu_Endless.RewardData rewardData;

	public void setData(int id, Menu_Endless.RewardData raDat) {
        rewardData = raDat;
        title.text = raDat.title;
        conditions.text = "[00eaff]条件[-]：" + raDat.conditions_text;
        reward.text = "[ffd200]報酬[-]：" + raDat.reward_text;
        
        // Exactly one of the clear mark and the lock icon is active, chosen by isClear.
        if (raDat.isClear) {
            clearObj.SetActive(true);
            lockIcon.SetActive(false);
        }
        else {
            clearObj.SetActive(false);
            lockIcon.SetActive(true);
        }
        //アイテム情報設定
        Set( raDat.category, raDat.item_id, raDat.quantity );
	}
	
	private void ClickListItem() {
		JalvodexUtility.PlaySE_OK();
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK,"" + rewardData.description,Vector2.zero,null,null,"はい",null,null,"いいえ",false,"プレミアムメモリアを返喚する");
    }
    
    private void closeWindow() {
        JalvodexUtility.PlaySE_OK();
        Utility.HideUtilityWindow();
    }
    
    //アイテム情報設定
    private void Set( int itemType, int itemId, int itemQuantity )
    {
    	Utility.Log(itemType+" : "+itemId);
    	// A value of -1 in either the type or the id means no item; icon, atlas, grade and the
    	// reward_text label are then left as they were.
    	if( itemType != -1 && itemId != -1 )		// なしでなければ
    	{
    		sprItemIcon.spriteName = MenuCommon.GetIconSprName( itemType, itemId  );
    		sprItemIcon.atlas = Utility.GetItemAtlas( itemType );
    		
    		// Overwrites the reward_text label written in setData with the item name and quantity.
    		reward.text = "[ffd200]報酬[-]："+Utility.GetItemNameTypeA( itemType, itemId, itemQuantity);

    		string grade = Utility.GetGradeIconName( itemType, itemId );
    		// An empty or null grade name hides the grade sprite, otherwise it is shown with that
    		// name.
    		if( string.IsNullOrEmpty(grade) )
    		{
    			sprGrade.gameObject.SetActive(false);
    		}
    		else
    		{
    			sprGrade.gameObject.SetActive(true);
    			sprGrade.spriteName = grade;
    		}
    	}
    	// The frame sprite is set even when the type or id is -1.
    	sprItemFrame.spriteName = MenuCommon.GetRarityFrameSprName( itemType, itemId );		// アイテムフレーム
    }

}
