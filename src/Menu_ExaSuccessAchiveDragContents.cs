/*
 * Fills one achievement reward row: title and condition text, a quantity shown only above 1, and
 * an item icon looked up from category and item id.
 */
using UnityEngine;

public class Menu_ExaSuccessAchiveDragContents : MonoBehaviour {
	
	public UILabel title;
	public UILabel description;
	public UISprite sprItemIcon;
	
	public UILabel quantitiyNum;
	public UILabel batsu;
	
	public void setData(Menu_ExaBattlia.RewardData reward)
	{
		title.text = reward.title;
		description.text = reward.conditions_text;
		
		Set(reward.category, reward.item_id, reward.quantity);
	}
	
	void Set(int itemType, int itemId, int quantitiy)
	{
		Utility.Log(itemType + " : "+itemId);
		
		// A quantity of 1 or less hides both the count label and the batsu label beside it.
		if( quantitiy <= 1 )
		{
			quantitiyNum.gameObject.SetActive( false );
			batsu.gameObject.SetActive( false );
		}
		else
		{
			quantitiyNum.gameObject.SetActive( true );
			batsu.gameObject.SetActive( true );
			
			quantitiyNum.text = quantitiy.ToString();
			
		}
		// -1 in either field leaves the icon's sprite and atlas as they were in the template.
		if ( itemType != -1 && itemId != -1 ) {
			sprItemIcon.spriteName = MenuCommon.GetIconSprName( itemType, itemId );
			sprItemIcon.atlas = Utility.GetItemAtlas(itemType);
		}
	}
}
