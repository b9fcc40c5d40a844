/*
 * Lets the user write a mail to one friend and send it to the server. setData must run before
 * pushSend: it keeps the friend whose uid pushSend posts, shows the name and clears both inputs.
 * pushSend posts only when title and body are both filled. On success the window closes through
 * MainMenuScript; on failure the connection-error window shows and this window stays open with its
 * text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window for writing a mail to a friend (MainMenuScript.sendMailWindow): children "To", "Title"
/// and "Body".
/// </summary>
public class Friend_SendMailWindow : MonoBehaviour
{
	static string MAIL_SEND { get { return DefineURL.ServerURL + "mail/send"; } }

	UIInput titleInput { get { return transform.Find("Title").GetComponent<UIInput>(); } }
	UIInput bodyInput { get { return transform.Find("Body").GetComponent<UIInput>(); } }

	Friend_Main.Friend mFriend;

	public void setData(Friend_Main.Friend friend)
	{
		mFriend = friend;
		transform.Find("To").GetComponent<UILabel>().text = "To：" + friend.name;
		titleInput.text = string.Empty;
		bodyInput.text = string.Empty;
	}

	void pushSend()
	{
		// An empty mail is not sent.
		if (string.IsNullOrEmpty(titleInput.text) || string.IsNullOrEmpty(bodyInput.text))
		{
			return;
		}
		SoundDrv.PlaySe("se1001");
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("uid", mFriend.uid);
		post.Add("title", titleInput.text);
		post.Add("body", bodyInput.text);
		// The API_Access component is added on the first send and reused by later sends from this
		// window.
		API_Access api = gameObject.GetComponent<API_Access>();
		if (api == null)
		{
			api = gameObject.AddComponent<API_Access>();
		}
		api.StartAccess(MAIL_SEND, post, finishSend, failSend, true);
	}

	void finishSend(Dictionary<string, object> ret)
	{
		MainMenuScript.closeSendMailWindow();
	}

	void failSend(Dictionary<string, object> ret)
	{
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Vector2.zero, null, null, "OK", null, null, "いいえ");
	}

	void pushCancel()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeSendMailWindow();
	}
}
