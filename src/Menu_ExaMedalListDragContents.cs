/*
 * One category row: it shows its name, and when tapped it passes its ID to exaMedalList.OnClick.
 */
using UnityEngine;

public class Menu_ExaMedalListDragContents : MonoBehaviour {
	
	public int ID;

	public UILabel			listName;
	
	public Menu_ExaMedalList		exaMedalList;

	//セットアップ
	public void setData( string name, int index ) {
		listName.text = name;

		ID = index;
	}
	
	void ClickListItem() {
		exaMedalList.OnClick(ID);
	}
}
