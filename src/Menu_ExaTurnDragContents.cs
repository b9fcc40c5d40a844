/*
 * One mission-list row: shows its name, keeps its index as ID and picks the completed or open
 * medal sprite; ClickListItem passes ID to exaTurnList.
 */
using UnityEngine;

public class Menu_ExaTurnDragContents : MonoBehaviour {
	public int ID;
	
	public UILabel listName;
	public UISprite spCmpMedal;
	
	public Menu_ExaTurnList exaTurnList;
	
	public void setData( string name, int index, bool is_comp)
	{
		listName.text = name;
		
		ID = index;
		
		if( is_comp )
		{ spCmpMedal.spriteName = "Menu_Exa_MissionIcon_1"; }
		else
		{ spCmpMedal.spriteName = "Menu_Exa_MissionIcon_0"; }
		
	}
	
	void ClickListItem()
	{
		exaTurnList.OnClick(ID);
	}
}
