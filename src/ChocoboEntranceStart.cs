/*
 * Start panel: shows the time limit and, on first play, asks ChocoboEntrance to open the info web
 * view one frame later. Its buttons open party edit or the info view.
 */
using UnityEngine;

public class ChocoboEntranceStart : MonoBehaviour {

	public UILabel timeLimitLabel;

	public void Initialize( string time_limit_text, bool is_first_play ) 
	{
		timeLimitLabel.text = time_limit_text;
		if(is_first_play)
		{
			// Only on first play is the info view opened without a tap.
			ChocoboEntrance.chocoboEntrance.setWaitChocoboInfo();
		}
		
	}

	private void selectChocoboPartyEdit()
	{
		SoundDrv.PlaySe( "se1001" );

		MainMenuScript.changeBodyMenu(
			"Menu_ChocoboParty",
			Menu_ChocoboParty.ChocoboEditObj, "chocoboPartyEdit",
			false, true, true, false, false );
	}
	
	private void selectWhatsChocobo()
	{
		SoundDrv.PlaySe( "se1001" );
		
		ChocoboEntrance.chocoboEntrance.dispChocoboInfo();
	}
}
