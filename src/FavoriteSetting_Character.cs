/*
 * Toggles the favorite flag of the character in Menu_PartyScript.SelectStatusDetail and shows the
 * matching on or off icon. setFavorite plays a sound chosen by the current flag, then hands the
 * inverted flag and this component to a Character_setfavorite on a newly created GameObject.
 */
using UnityEngine;

public class FavoriteSetting_Character : MonoBehaviour {
	public GameObject onIcon;
	public GameObject offIcon;
	
	private void setFavorite() {
		if (Menu_PartyScript.SelectStatusDetail!=null) {
			
			if(Menu_PartyScript.SelectStatusDetail.Favorite == false )
			{
				SoundDrv.PlaySe("se1001");
			}
			else
			{
				SoundDrv.PlaySe("se1002");
			}
			GameObject apiObj = new GameObject("setfavorite_apiobj") as GameObject;
			Character_setfavorite favorite = apiObj.AddComponent<Character_setfavorite>();
			favorite.startSet(Menu_PartyScript.SelectStatusDetail.Id, Menu_PartyScript.SelectStatusDetail.Favorite == false, this);
		}
	}
	
	public void settingIcon(bool setting)
	{
		if (setting) {
			onIcon.SetActive(true);
			offIcon.SetActive(false);
		}else{
			onIcon.SetActive(false);
			offIcon.SetActive(true);
		}
	}
}
