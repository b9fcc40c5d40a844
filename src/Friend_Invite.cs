/*
 * Shows the remaining invite count and the invite code from Friend_Main.inviteDat, opens the share
 * schemes it holds, or shows the invite info page in a web view.
 */
using UnityEngine;

public class Friend_Invite : MonoBehaviour
{
	public UILabel inviteRemNum;
	public UILabel inviteCode;

	// Use this for initialization
	void OnStart ()
	{
		inviteRemNum.text = "あと"+ Friend_Main.inviteDat.rem_num +"人招待出来ます";
		inviteCode.text = Friend_Main.inviteDat.code;
	}

	private void clickLine(){
		Application.OpenURL(Friend_Main.inviteDat.scheme_line);
	}
	private void clickTwitter(){
		Application.OpenURL(Friend_Main.inviteDat.scheme_twitter);
	}
	private void clickMail(){
		Application.OpenURL(Friend_Main.inviteDat.scheme_mail);
	}
	private void clickInfo(){
		// Input is masked and a close button is shown before the web view opens.
		MainMenuScript.dispMenuInputMask();
		MainMenuScript.dispWebViewCloseButton ();
		MainMenuScript.setActiveWebView (true,
			DefineURL.InviteInfo,
			false,
			false);
	}
}
