/*
 * Holds one menu row's label and ID and forwards its tap to the owning Menu_EndlessMissionList.
 */
using UnityEngine;
using JsonFx.Json;

public class Menu_EndlessMissionListDragContents : MonoBehaviour
{
	public int ID;
	public UILabel listName;
	public Menu_EndlessMissionList missionList;
	
	public void setData(string name,int index) {
        listName.text = name;
        ID = index;
	}
	
	private void ClickListItem() {
		missionList.OnClick(ID);
	}
}
