/*
 * Fills one difficulty row from a m_chocobo_difficult record. When selected, the row stores its
 * Difficult value on ChocoboEntrance and switches the body menu to the entrance screen.
 */
using UnityEngine;

public class ChocoboDifficultTemplate : MonoBehaviour
{
	public UILabel name;
	public UILabel ep;
	public UILabel floor;
	public int difficult;
	public UISprite clearSpr;
	public GameObject newObj;

	public void Initialize(m_chocobo_difficult dif, bool is_clear, bool is_new, bool is_mission_all_clear)
	{
		name.text = dif.Name;
		ep.text = dif.useEp.ToString();
		// Counts floors inclusively: StartFloor 1 and EndFloor 10 show 10.
		floor.text = (dif.EndFloor - dif.StartFloor + 1).ToString();
		clearSpr.gameObject.SetActive(is_clear);
		newObj.SetActive(is_new);
		difficult = dif.Difficult;

		//クリア表示
		if (is_mission_all_clear) {
			// Sets only which clear sprite shows; it stays hidden unless is_clear.
			clearSpr.spriteName = "Menu_ClearAll";
		} else {
			clearSpr.spriteName = "Menu_Clear";
		}
	}

	private void selectItem()
	{
		//SE再生
        SoundDrv.PlaySe("se1001");

		ChocoboEntrance.chocoboEntrance.SelectDifficult = difficult;
		//補完表示
		MainMenuScript.changeBodyMenu("ChocoboEntrance", ChocoboEntrance.chocoboEntranceObj, "gotoEntranceMain", null, false, true, true, true);

	}
}
