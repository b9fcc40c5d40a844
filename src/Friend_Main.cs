using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the friend screen (scene "Menu_Friend"): friend list, friend requests, invitation and
/// mail, with the server calls behind them. The panels read the static lists filled here.
/// </summary>
public class Friend_Main : BodyMenuBase
{
	public class Friend
	{
		public string uid;
		public string name;
		public int rank;
		// Days since the last play; 0 or less means today.
		public int last_login;
		// The friend's leader memoria.
		public u_character friend;
		public List<u_item> items = new List<u_item>();
	}

	public class Request
	{
		public string uid;
		public string name;
		public string message;
		public int rank;
		public u_character chara;
		public List<u_item> items = new List<u_item>();
	}

	public class Mail
	{
		public int id;
		// 0 unread, 1 read, 2 and 3 carry a gift not yet claimed.
		public int state;
		public string title;
		public string body;
		public string from_name;
		public DateTime reg_date;
		public int gift_num;
		// JSON list of the gifts ({id, c, i, q, f}); null for a mail with one gift.
		public string gift_script;
		public int item_category;
		public int item_setNum;
		public int item_quantity;

		public string toStringRegDate()
		{
			return reg_date.ToString("yyyy/MM/dd HH:mm");
		}
	}

	public class Gift
	{
		public int id;
		public int item_category;
		public int item_no;
		public int item_quantity;
		// 1 once claimed.
		public int flag;
	}

	public class InviteData
	{
		public string code = string.Empty;
		public int rem_num;
		public string scheme_line = string.Empty;
		public string scheme_twitter = string.Empty;
		public string scheme_mail = string.Empty;
	}

	// Server calls of this screen.
	static string FRIEND_LIST		{ get { return DefineURL.ServerURL + "friend/list"; } }
	static string FRIEND_DELETE		{ get { return DefineURL.ServerURL + "friend/delete"; } }
	static string FRIEND_AGREE		{ get { return DefineURL.ServerURL + "friend/agree"; } }
	static string FRIEND_REFUSE		{ get { return DefineURL.ServerURL + "friend/refuse"; } }
	static string MAIL_LIST			{ get { return DefineURL.ServerURL + "mail/list"; } }
	static string MAIL_READ			{ get { return DefineURL.ServerURL + "mail/read"; } }
	static string MAIL_DELETE		{ get { return DefineURL.ServerURL + "mail/delete"; } }
	static string MAIL_GET_GIFT		{ get { return DefineURL.ServerURL + "mail/get_gift"; } }

	public static GameObject GobjMyself { get; private set; }
	public static List<Friend> friendList = new List<Friend>();
	public static List<Request> requestList = new List<Request>();
	public static List<Mail> mailList = new List<Mail>();
	public static InviteData inviteDat = new InviteData();
	public static List<int> deleteIdList = new List<int>();
	public static Friend selectFriendDat;
	public static Mail selectMailDat;
	public static int mail_now_page = 1;
	// Number of mail pages; the page buttons show when it is above 1.
	public static int mail_next_page = 1;
	// Set by a multi-delete, so the list comes back at the position kept for it.
	public static bool multi_delete = false;

	public GameObject topPanel;
	// Panels, made in Awake.
	[NonSerialized] public Friend_FriendList friendListPanel;
	[NonSerialized] public Friend_Agree agreePanel;
	[NonSerialized] public Friend_Invite invitePanel;
	[NonSerialized] public Friend_MailList mailListPanel;
	[NonSerialized] public Friend_MailWindow mailWindow;
	[NonSerialized] public Friend_ItemWindow itemWindow;
	[NonSerialized] public Friend_MailItemListWindow mailItemListWindow;

	API_Access mApi;

	void Awake()
	{
		GobjMyself = gameObject;
		gameObject.name = "Menu_Friend";
		mApi = gameObject.AddComponent<API_Access>();
		friendListPanel = newPart<Friend_FriendList>("FriendList");
		agreePanel = newPart<Friend_Agree>("Agree");
		invitePanel = newPart<Friend_Invite>("Invite");
		mailListPanel = newPart<Friend_MailList>("MailList");
		mailWindow = newPart<Friend_MailWindow>("MailWindow");
		// The mail's two buttons send to the mail window (setData names their functions).
		mailWindow.okBtn.GetComponent<UIButtonMessage>().target = mailWindow.gameObject;
		mailWindow.dlBtn.GetComponent<UIButtonMessage>().target = mailWindow.gameObject;
		itemWindow = newPart<Friend_ItemWindow>("ItemWindow");
		mailItemListWindow = newPart<Friend_MailItemListWindow>("MailItemListWindow");
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	// Shows one panel of the screen and hides the others.
	void showPanel(GameObject panel)
	{
		topPanel.SetActive(panel == topPanel);
		friendListPanel.gameObject.SetActive(panel == friendListPanel.gameObject);
		agreePanel.gameObject.SetActive(panel == agreePanel.gameObject);
		invitePanel.gameObject.SetActive(panel == invitePanel.gameObject);
		mailListPanel.gameObject.SetActive(panel == mailListPanel.gameObject);
		mailWindow.gameObject.SetActive(panel == mailWindow.gameObject);
		itemWindow.gameObject.SetActive(panel == itemWindow.gameObject);
		mailItemListWindow.gameObject.SetActive(panel == mailItemListWindow.gameObject);
	}

	// close_error: the error window's OK.
	void request(string url, Dictionary<string, object> post, DelegateSuccess success, string close_error = "closeError")
	{
		MainMenuScript.dispMenuInputMask();
		mApi.StartAccess(url, post, (Dictionary<string, object> ret) => {
			MainMenuScript.closeMenuInputMask();
			success(ret);
		}, (Dictionary<string, object> ret) => requestFailure(close_error), true);
	}

	void requestFailure(string close_error)
	{
		MainMenuScript.closeMenuInputMask();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Vector2.zero, gameObject, close_error, "OK", null, null, "いいえ");
	}

	void closeError()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
	}

	// OK of a gift claim's error: the open mail is as before its button (its buttons work, its screen is the top again).
	void closeGiftError()
	{
		closeError();
		Friend_MailWindow.isClick = false;
		MainMenuScript.popBackState();
	}

	//== 画面 ==
	// Footer entry: fetches friends, requests and the invitation, then shows the top.
	void setTopList()
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Friend);
		MainMenuScript.setUI(MenuCommon.UI.Categorie, MenuCommon.UI2.None);
		showPanel(topPanel);
		request(FRIEND_LIST, null, finishFriendList);
	}

	void finishFriendList(Dictionary<string, object> ret)
	{
		friendList = new List<Friend>();
		foreach (Dictionary<string, object> d in list(ret, "friend"))
		{
			Friend f = new Friend();
			f.uid = Convert.ToString(d["uid"]);
			f.name = Convert.ToString(d["name"]);
			f.rank = Convert.ToInt32(d["rank"]);
			f.last_login = Convert.ToInt32(d["last_login"]);
			f.friend = chara(d);
			f.items = items(d);
			friendList.Add(f);
		}
		requestList = new List<Request>();
		foreach (Dictionary<string, object> d in list(ret, "request"))
		{
			Request r = new Request();
			r.uid = Convert.ToString(d["uid"]);
			r.name = Convert.ToString(d["name"]);
			r.message = Convert.ToString(d["message"]);
			r.rank = Convert.ToInt32(d["rank"]);
			r.chara = chara(d);
			r.items = items(d);
			requestList.Add(r);
		}
		if (ret.ContainsKey("invite"))
		{
			Dictionary<string, object> d = (Dictionary<string, object>)ret["invite"];
			inviteDat = new InviteData();
			inviteDat.code = Convert.ToString(d["code"]);
			inviteDat.rem_num = Convert.ToInt32(d["rem_num"]);
			inviteDat.scheme_line = Convert.ToString(d["scheme_line"]);
			inviteDat.scheme_twitter = Convert.ToString(d["scheme_twitter"]);
			inviteDat.scheme_mail = Convert.ToString(d["scheme_mail"]);
		}
	}

	static Dictionary<string, object>[] list(Dictionary<string, object> ret, string key)
	{
		if (ret.ContainsKey(key) && ret[key] is Dictionary<string, object>[])
		{
			return (Dictionary<string, object>[])ret[key];
		}
		return new Dictionary<string, object>[0];
	}

	// The row's memoria, with the row's uid: another user's, not the user's own.
	static u_character chara(Dictionary<string, object> d)
	{
		u_character c = new u_character((Dictionary<string, object>)d["character"]);
		c.Uid = Convert.ToUInt32(d["uid"]);
		return c;
	}

	static List<u_item> items(Dictionary<string, object> d)
	{
		List<u_item> l = new List<u_item>();
		foreach (Dictionary<string, object> i in list(d, "item"))
		{
			l.Add(new u_item(i));
		}
		return l;
	}

	// Top buttons.
	void pushFriendList()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.changeBodyMenu("Menu_Friend", gameObject, "setFriendList", null, false, true);
	}

	void pushRequestList()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.changeBodyMenu("Menu_Friend", gameObject, "setRequest", null, false, true);
	}

	void pushInvite()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.changeBodyMenu("Menu_Friend", gameObject, "setInvite", null, false, true);
	}

	void pushMailList()
	{
		SoundDrv.PlaySe("se1001");
		mail_now_page = 1;
		MainMenuScript.changeBodyMenu("Menu_Friend", gameObject, "setMailList", null, false, true);
	}

	void setFriendList()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar, MenuCommon.UI2.None);
		showPanel(friendListPanel.gameObject);
		friendListPanel.OnStart();
	}

	// The oldest pending request is shown first; with none left the screen goes back.
	void setRequest()
	{
		if (requestList.Count == 0)
		{
			MainMenuScript.mainMenuScript.pushBackButtonNoSE();
			return;
		}
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
		showPanel(agreePanel.gameObject);
		Request r = requestList[0];
		agreePanel.setData(r.chara, r.items, r.name, r.message, r.rank);
		agreePanel.OnStart();
	}

	void setInvite()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
		showPanel(invitePanel.gameObject);
		invitePanel.SendMessage("OnStart");
	}

	//== フレンド ==
	public void requestAgree()
	{
		answerRequest(FRIEND_AGREE);
	}

	public void deleteRequest()
	{
		answerRequest(FRIEND_REFUSE);
	}

	void answerRequest(string url)
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("uid", requestList[0].uid);
		request(url, post, (Dictionary<string, object> ret) => {
			requestList.RemoveAt(0);
			request(FRIEND_LIST, null, (Dictionary<string, object> list_ret) => {
				finishFriendList(list_ret);
				setRequest();
			});
		});
	}

	// Yes of the delete dialog of a friend row (selectFriendDat).
	void deleteFriendAccept()
	{
		MainMenuScript.closeMenuWindow();
		SoundDrv.PlaySe("se1001");
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("uid", selectFriendDat.uid);
		request(FRIEND_DELETE, post, (Dictionary<string, object> ret) => {
			friendList.Remove(selectFriendDat);
			selectFriendDat = null;
			friendListPanel.OnStart();
		});
	}

	// The friend's memoria with its equipment, on the party's equipment screen.
	public void goFriendUnitInfo()
	{
		SoundDrv.PlaySe("se1001");
		Menu_GuestSelectScript.GuestItemDisplay = selectFriendDat.items;
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setSlotEquipMenu", selectFriendDat.friend, false, true);
	}

	// Mail to the friend of the row (selectFriendDat).
	void sendMailSet()
	{
		MainMenuScript.dispSendMaillWindow();
		MainMenuScript.getFriendSendMailWindow().setData(selectFriendDat);
	}

	//== メール ==
	void setMailList()
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("page", mail_now_page);
		request(MAIL_LIST, post, finishMailList);
	}

	void finishMailList(Dictionary<string, object> ret)
	{
		mailList = new List<Mail>();
		foreach (Dictionary<string, object> d in list(ret, "mail"))
		{
			mailList.Add(toMail(d));
		}
		mail_now_page = ret.ContainsKey("now_page") ? Convert.ToInt32(ret["now_page"]) : 1;
		mail_next_page = ret.ContainsKey("next_page") ? Convert.ToInt32(ret["next_page"]) : 1;
		Friend_MailCheck.haveMail = false;
		foreach (Mail m in mailList)
		{
			if (m.state == 0 || m.state == 2)
			{
				Friend_MailCheck.haveMail = true;
			}
		}
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar, mail_next_page > 1 ? MenuCommon.UI2.PageChangeButton : MenuCommon.UI2.None);
		showPanel(mailListPanel.gameObject);
		mailListPanel.OnStart();
	}

	static Mail toMail(Dictionary<string, object> d)
	{
		Mail m = new Mail();
		m.id = Convert.ToInt32(d["id"]);
		m.state = Convert.ToInt32(d["state"]);
		m.title = Convert.ToString(d["title"]);
		m.body = d.ContainsKey("body") ? Convert.ToString(d["body"]) : string.Empty;
		m.from_name = Convert.ToString(d["from_name"]);
		m.reg_date = DateTime.Parse(Convert.ToString(d["reg_date"]));
		m.gift_num = d.ContainsKey("gift_num") ? Convert.ToInt32(d["gift_num"]) : 0;
		m.gift_script = d.ContainsKey("gift_script") && d["gift_script"] != null ? Convert.ToString(d["gift_script"]) : null;
		m.item_category = d.ContainsKey("item_category") ? Convert.ToInt32(d["item_category"]) : 0;
		m.item_setNum = d.ContainsKey("item_no") ? Convert.ToInt32(d["item_no"]) : 0;
		m.item_quantity = d.ContainsKey("item_quantity") ? Convert.ToInt32(d["item_quantity"]) : 0;
		return m;
	}

	void pushNextPage()
	{
		if (mail_now_page < mail_next_page)
		{
			SoundDrv.PlaySe("se1001");
			mail_now_page++;
			setMailList();
		}
	}

	void pushPrevPage()
	{
		if (mail_now_page > 1)
		{
			SoundDrv.PlaySe("se1001");
			mail_now_page--;
			setMailList();
		}
	}

	// Opens the mail of the row (selectMailDat); the server marks it read.
	void getMailBody()
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("mail_id", selectMailDat.id);
		request(MAIL_READ, post, (Dictionary<string, object> ret) => {
			Mail read = toMail((Dictionary<string, object>)ret["mail"]);
			selectMailDat.body = read.body;
			selectMailDat.state = read.state;
			selectMailDat.gift_script = read.gift_script;
			MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
			showPanel(mailWindow.gameObject);
			mailWindow.setData(selectMailDat);
			mailWindow.SendMessage("OnStart");
		});
	}

	// Yes of the delete dialog of the open mail.
	public void deleteReadingMail()
	{
		deleteMail(new List<int> { selectMailDat.id }, false);
	}

	// Delete button of the list's multi-delete mode (deleteIdList).
	void deleteMultiMail()
	{
		SoundDrv.PlaySe("se1001");
		deleteMail(new List<int>(deleteIdList), true);
	}

	void deleteMail(List<int> ids, bool multi)
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("mail_ids", string.Join(",", ids));
		request(MAIL_DELETE, post, (Dictionary<string, object> ret) => {
			deleteIdList.Clear();
			mailList.RemoveAll((Mail m) => ids.Contains(m.id));
			if (multi)
			{
				multi_delete = true;
				MainMenuScript.removeUI(MenuCommon.UI.DeleteWindow, MenuCommon.UI2.None);
				setMailList();
			}
			else
			{
				// Back from the mail to the list.
				MainMenuScript.mainMenuScript.pushBackButtonNoSE();
			}
		});
	}

	// A mail with one gift: claimed at once, then shown in the item window.
	void getMailGift()
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("mail_id", selectMailDat.id);
		request(MAIL_GET_GIFT, post, (Dictionary<string, object> ret) => {
			receiveGift(ret);
			MainMenuScript.setUI(MenuCommon.UI.Categorie, MenuCommon.UI2.None);
			showPanel(itemWindow.gameObject);
			itemWindow.setData(selectMailDat);
			itemWindow.SendMessage("OnStart");
		}, "closeGiftError");
	}

	// A mail with several gifts: the list to pick from.
	void setGiftList()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie, MenuCommon.UI2.None);
		showPanel(mailItemListWindow.gameObject);
		mailItemListWindow.setData(selectMailDat, this);
	}

	/// <summary>
	/// Claims the gifts of the open mail whose ids are listed ("12,15") and shows the list again
	/// with them marked as received.
	/// </summary>
	public void GetMultiItem(string ids)
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("mail_id", selectMailDat.id);
		post.Add("gift_ids", ids);
		request(MAIL_GET_GIFT, post, (Dictionary<string, object> ret) => {
			receiveGift(ret);
			mailItemListWindow.setData(selectMailDat, this);
		});
	}

	// Puts what a gift claim gave into the local data.
	void receiveGift(Dictionary<string, object> ret)
	{
		foreach (Dictionary<string, object> d in list(ret, "char_data"))
		{
			MenuCommon.getCharacterForLocal(d);
		}
		foreach (Dictionary<string, object> d in list(ret, "item_data"))
		{
			MenuCommon.getItemForLocal(d);
		}
		foreach (Dictionary<string, object> d in list(ret, "stock_data"))
		{
			u_stock.setLocal(d);
		}
		if (ret.ContainsKey("gil")) MenuCommon.UserPoint.Gil = Convert.ToInt32(ret["gil"]);
		if (ret.ContainsKey("gem")) MenuCommon.UserPoint.Gem = Convert.ToInt32(ret["gem"]);
		if (ret.ContainsKey("ep")) MenuCommon.UserPoint.FriendPoint = Convert.ToInt32(ret["ep"]);
		MainMenuScript.MenuUINumUpdate = true;
		if (ret.ContainsKey("mail"))
		{
			Mail m = toMail((Dictionary<string, object>)ret["mail"]);
			selectMailDat.state = m.state;
			selectMailDat.gift_script = m.gift_script;
		}
	}
}
