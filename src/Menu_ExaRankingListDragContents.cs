/*
 * One category row: it shows its name and passes its list index to exaRankingList.ClickListItem
 * when tapped.
 */
using UnityEngine;

public class Menu_ExaRankingListDragContents : MonoBehaviour {
	
	private int ID;

	public UILabel			listName;

	public Menu_ExaRankingList		exaRankingList;
	
	//セットアップ
	public void setData( string name, int index ) {
		listName.text = name;

		ID = index;
	}
	
	// クリックした時の処理を記述
	void ClickListItem() {
		exaRankingList.ClickListItem(ID);
	}
}
