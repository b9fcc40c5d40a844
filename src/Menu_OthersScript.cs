using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the "Others" screen (scene "Menu_Others"): the menu list, news, options, name change,
/// serial code and gem balance panels.
/// </summary>
public class Menu_OthersScript : BodyMenuBase
{
	static string SERIAL_INPUT { get { return DefineURL.ServerURL + "serial/input"; } }

	public static GameObject MenuOtherScriptObject { get; private set; }
	// The news shown when the menu starts; its button goes on to the quest map.
	public static bool IsFirstInformation = false;
	// Set when a web page closes with a news popup pending.
	public static bool isWaitingNewsPopup = false;

	public GameObject topPanel;
	public GameObject informationPanel;
	public GameObject optionPanel;
	public GameObject nameChangePanel;
	public GameObject serialCodePanel;
	public GameObject gemRemainPanel;
	public UILabel seLabel;
	public UILabel bgmLabel;
	public UILabel staminaLabel;
	public UIInput nameInput;
	public UIInput serialInput;
	public UILabel gemLabel;
	// The top's entry (MenuItemUtility and a Title label), copied under the top panel for each screen.
	public GameObject itemTemplate;
	public static readonly float ItemInterval = -110f;
	// The top's entries: the screens itemPushFunc opens from this menu, by their MenuScreenList value.
	static readonly MenuCommon.MenuScreenList[] TopItems = {
		MenuCommon.MenuScreenList.PlateDeposit, MenuCommon.MenuScreenList.Pictologica, MenuCommon.MenuScreenList.SearchOnOwn,
		MenuCommon.MenuScreenList.SearchOnMoogle, MenuCommon.MenuScreenList.SearchSpecial, MenuCommon.MenuScreenList.PlateLineup,
		MenuCommon.MenuScreenList.SearchMogSecret, MenuCommon.MenuScreenList.UseMogPoint, MenuCommon.MenuScreenList.UseMogGoldTicket,
		MenuCommon.MenuScreenList.SearchOnMoogleChain, MenuCommon.MenuScreenList.SearchUseMogNut,
		MenuCommon.MenuScreenList.SearchOnNormalChain, MenuCommon.MenuScreenList.SearchOnMoogleChainAll,
	};
	static readonly string[] TopItemTitles = { "お知らせ", "アップデート", "ヘルプ", "オプション", "クレジット", "名前変更", "サポート", "タイトルへ戻る", "ブリッジ登録", "シリアルコード", "ジェム残高", "ブリッジログイン", "ポータル" };

	// Set while info/set_name runs (Info_setname destroys its own object when it ends).
	bool mIsNameSetting;

	void Awake()
	{
		MenuOtherScriptObject = gameObject;
		gameObject.name = "Menu_Others";
		itemTemplate.SetActive(false);
		for (int i = 0; i < TopItems.Length; i++)
		{
			addItem(TopItems[i], TopItemTitles[i], i);
		}
	}

	void addItem(MenuCommon.MenuScreenList id, string title, int index)
	{
		GameObject obj = Instantiate(itemTemplate);
		obj.transform.parent = topPanel.transform;
		obj.transform.localScale = itemTemplate.transform.localScale;
		obj.transform.localPosition = new Vector3(itemTemplate.transform.localPosition.x, itemTemplate.transform.localPosition.y + ItemInterval * index, itemTemplate.transform.localPosition.z);
		obj.name = "OtherItem" + (int)id;
		MenuItemUtility item = obj.GetComponent<MenuItemUtility>();
		item.type = MenuCommon.MenuType.Other;
		item.id = (int)id;
		obj.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
		obj.transform.Find("Title").GetComponent<UILabel>().text = title;
		obj.SetActive(true);
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	void Update()
	{
		// The name change ends when the server has answered; a name it refuses (IsNG) leaves the
		// input for another one, as the download's name input does.
		if (mIsNameSetting && Info_setname.IsFinish)
		{
			bool isNG = Info_setname.IsNG;
			Info_setname.Initialize();
			mIsNameSetting = false;
			MainMenuScript.closeMenuInputMask();
			if (!isNG)
			{
				MainMenuScript.mainMenuScript.pushBackButtonNoSE();
			}
		}
	}

	void showPanel(GameObject panel)
	{
		topPanel.SetActive(panel == topPanel);
		informationPanel.SetActive(panel == informationPanel);
		optionPanel.SetActive(panel == optionPanel);
		nameChangePanel.SetActive(panel == nameChangePanel);
		serialCodePanel.SetActive(panel == serialCodePanel);
		gemRemainPanel.SetActive(panel == gemRemainPanel);
	}

	void setOtherTopMenu()
	{
		IsFirstInformation = false;
		MainMenuScript.changeCategory(MenuCommon.MenuType.Other);
		MainMenuScript.setSubCategoryName(string.Empty);
		MainMenuScript.setUI(MenuCommon.UI.Categorie, MenuCommon.UI2.None);
		showPanel(topPanel);
	}

	// News of the plates, first page.
	void setOtherInformation(object arg)
	{
		MainMenuScript.setUI(IsFirstInformation ? MenuCommon.UI.None : MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
		showPanel(informationPanel);
		MainMenuScript.setActiveWebView(true, string.Format(DefineURL.PlateNews, MenuCommon.UserCore.SessionID, 1));
	}

	//== オプション ==
	void setOption()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
		showPanel(optionPanel);
		dispOption();
	}

	void dispOption()
	{
		seLabel.text = MenuCommon.Option.SeOn ? "ON" : "OFF";
		bgmLabel.text = MenuCommon.Option.BgmOn ? "ON" : "OFF";
		staminaLabel.text = MenuCommon.Option.StaminaNext ? "次の回復まで" : "全回復まで";
	}

	void pushSeOption()
	{
		MenuCommon.Option.SeOn = !MenuCommon.Option.SeOn;
		SoundDrv.PlaySe("se1001");
		MenuCommon.SaveOption();
		dispOption();
	}

	void pushBgmOption()
	{
		SoundDrv.PlaySe("se1001");
		MenuCommon.Option.BgmOn = !MenuCommon.Option.BgmOn;
		MenuCommon.SaveOption();
		dispOption();
	}

	void pushStaminaOption()
	{
		SoundDrv.PlaySe("se1001");
		MenuCommon.Option.StaminaNext = !MenuCommon.Option.StaminaNext;
		MenuCommon.SaveOption();
		dispOption();
	}

	//== 名前変更 ==
	void setNameChange()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
		showPanel(nameChangePanel);
		nameInput.text = MenuCommon.UserCore.UserName;
	}

	void pushNameOK()
	{
		// Names with characters the font lacks are refused, as in the search box.
		if (string.IsNullOrEmpty(nameInput.text) || Utility.CheckSurrogateOrCombiningCharacter(nameInput.text) || !Utility.isIncludeFont(nameInput))
		{
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, "使用できない文字列が\n含まれています", Vector2.zero);
			return;
		}
		SoundDrv.PlaySe("se1001");
		MainMenuScript.dispMenuInputMask();
		Info_setname.Initialize();
		mIsNameSetting = true;
		new GameObject("info_setname_apiobj").AddComponent<Info_setname>().startSet(nameInput.text, MenuCommon.UserCore.NowTitle);
	}

	//== シリアルコード ==
	void setInputSerialCode()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
		showPanel(serialCodePanel);
		serialInput.text = string.Empty;
	}

	void pushSerialOK()
	{
		if (string.IsNullOrEmpty(serialInput.text))
		{
			return;
		}
		SoundDrv.PlaySe("se1001");
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("code", serialInput.text);
		API_Access api = gameObject.GetComponent<API_Access>() ?? gameObject.AddComponent<API_Access>();
		MainMenuScript.dispMenuInputMask();
		api.StartAccess(SERIAL_INPUT, post, finishSerial, failSerial, true);
	}

	// The reply says what the code gave: the message is shown and the gifts go to the mail box.
	void finishSerial(Dictionary<string, object> ret)
	{
		MainMenuScript.closeMenuInputMask();
		serialInput.text = string.Empty;
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, Convert.ToString(ret["message"]), Vector2.zero);
		Friend_MailCheck.haveMail = true;
	}

	void failSerial(Dictionary<string, object> ret)
	{
		MainMenuScript.closeMenuInputMask();
		string message = ret.ContainsKey("message") ? Convert.ToString(ret["message"]) : MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error];
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, message, Vector2.zero);
	}

	//== ジェム残高 ==
	void dispGemRemain()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.None);
		showPanel(gemRemainPanel);
		gemLabel.text = MenuCommon.UserPoint.Gem.ToString();
	}

	/// <summary>
	/// The game's web site.
	/// </summary>
	public void selectPortal()
	{
		MainMenuScript.dispMenuInputMask();
		MainMenuScript.dispWebViewCloseButton();
		MainMenuScript.setActiveWebView(true, DefineURL.AppSiteURL);
	}

	// Yes of the "back to title" dialog.
	void pushReturnToTitleButton()
	{
		SoundDrv.PlaySe("se1001");
		AssetLoader.Unload();
		Menu_PartyScript.ReturnFixParty();
		MainMenuScript.closeMenuWindow();
		MainMenuScript.dispMenuInputMask();
		SeqList.Title.EntryLoading();
	}
}
