/// <summary>
/// Shows one mail's title, body, date and sender, and chooses what the second button does from the
/// mail. A mail with gift_num above 0 and state 2 or 3 gets a claim action; any other mail gets a
/// delete action. All click handlers share the static isClick guard. Delete opens a yes/no window
/// whose handlers clear the guard, and Yes calls deleteReadingMail on Friend_Main. Claim switches
/// the body menu to Menu_Friend, calling getMailGift or setGiftList on Friend_Main.GobjMyself.
/// </summary>
public class Friend_MailWindow : UnityEngine.MonoBehaviour
{
	private void OnStart()
	{
		Friend_MailWindow.isClick = false;
		this.drag_panel.ResetPosition();
	}

	public void setData(Friend_Main.Mail mail)
	{
		this.mailwindow.SetActive(true);
		this.mailDat = mail;
		this.Title.text = this.mailDat.title;
		this.Body.text = this.mailDat.body;
		this.dateTime.text = this.mailDat.toStringRegDate();
		this.fromName.text = "From：" + this.mailDat.from_name;
		UILabel okLabel = this.okBtn.transform.Find("ButtonText").GetComponent<UILabel>();
		UIButtonMessage okMessage = this.okBtn.GetComponent<UIButtonMessage>();
		// Both buttons' labels and function names are rewritten on every setData, so a reused
		// window doesn't keep the previous mail's action.
		okLabel.text = "OK";
		okMessage.functionName = "clickOK";
		UILabel dlLabel = this.dlBtn.transform.Find("ButtonText").GetComponent<UILabel>();
		UIButtonMessage dlMessage = this.dlBtn.GetComponent<UIButtonMessage>();
		// For example, gift_num 1 with state 2 gets the claim action, and gift_num 1 with state 1
		// gets delete.
		if (mail.gift_num > 0 && (mail.state == 3 || mail.state == 2))
		{
			dlLabel.text = "受け取る";
			dlMessage.functionName = "clickGetItem";
			this.giftIcon.SetActive(true);
		}
		else
		{
			dlLabel.text = "削除";
			dlMessage.functionName = "clickDelete";
			this.giftIcon.SetActive(false);
		}
	}

	private void clickOK()
	{
		// isClick is static and shared by every window instance, so one click blocks all further
		// clicks. Only the Yes/No handlers, OnStart and a gift error's OK (Friend_Main.closeGiftError) clear it.
		if (Friend_MailWindow.isClick)
		{
			return;
		}
		Friend_MailWindow.isClick = true;
		JalvodexUtility.PlaySE_OK();
		// isClick stays set after going back.
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButtonNoSE();
	}

	private void clickDelete()
	{
		if (Friend_MailWindow.isClick)
		{
			return;
		}
		Friend_MailWindow.isClick = true;
		JalvodexUtility.PlaySE_OK();
		// The Yes and No choices call this object's deleteReadingMailYes and deleteReadingMailNo
		// by name.
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[30], UnityEngine.Vector2.zero, base.gameObject, "deleteReadingMailYes", "はい", base.gameObject, "deleteReadingMailNo", "いいえ", false, "プレミアムメモリアを返喚する");
	}

	private void deleteReadingMailYes()
	{
		MainMenuScript.closeMenuWindow();
		JalvodexUtility.PlaySE_OK();
		Friend_MailWindow.isClick = false;
		// Friend_Main is taken from the transform that Find.FindParent returns for the name
		// "Menu_Friend".
		UnityEngine.Transform transform = Find.FindParent(base.gameObject.transform, "Menu_Friend");
		transform.GetComponent<Friend_Main>().deleteReadingMail();
	}

	private void deleteReadingMailNo()
	{
		MainMenuScript.closeMenuWindow();
		JalvodexUtility.PlaySE_OK();
		Friend_MailWindow.isClick = false;
	}

	private void clickGetItem()
	{
		if (Friend_MailWindow.isClick)
		{
			return;
		}
		Friend_MailWindow.isClick = true;
		JalvodexUtility.PlaySE_OK();
		// A null gift_script routes to getMailGift, otherwise to setGiftList; isClick is left set
		// in both cases.
		if (this.mailDat.gift_script == null)
		{
			MainMenuScript.changeBodyMenu("Menu_Friend", Friend_Main.GobjMyself, "getMailGift", null, false, true, false, false);
		}
		else
		{
			MainMenuScript.changeBodyMenu("Menu_Friend", Friend_Main.GobjMyself, "setGiftList", null, false, true, false, false);
		}
	}

	public UILabel Title;

	public UILabel Body;

	public UILabel dateTime;

	public UILabel fromName;

	public UIDraggablePanel drag_panel;

	private Friend_Main.Mail mailDat;

	public UnityEngine.GameObject okBtn;

	public UnityEngine.GameObject dlBtn;

	public static bool isClick = false;

	public UnityEngine.GameObject mailwindow;

	public UnityEngine.GameObject giftIcon;
}
