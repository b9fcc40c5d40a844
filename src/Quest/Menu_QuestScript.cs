/*
 * Drives the quest menu body by rebuilding one list of template buttons for each screen:
 * genMapItem lists maps, with fixed entries in the normal category, and genQuestItem lists the
 * quests of SelectMapID. dispQuestInfo shows InfoData in the info window. Every screen begins with
 * setScreen, which empties the list and hides the info window and the daily banner. SetBgId and
 * SetInfomation store what arrives and then reach the next screen through
 * MainMenuScript.changeBodyMenu by method name. Selection and per-map progress are static, so they
 * outlive each screen. The daily mission screen hands this object to a DailyQuest_check, which
 * calls setQuestMap back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メインメニューのクエスト画面 (scene "Menu_Quest", ホーム画面): マップ一覧 → マップのクエスト一覧
/// (Quest_getbgid の返事) → クエスト情報 (Quest_getinfomation の返事) と次へボタン; デイリーミッション
/// </summary>
public class Menu_QuestScript : BodyMenuBase
{
	// 情報窓のタブ (報酬タブは 0 で比べられる)
	public enum InfoTabMode
	{
		Reward = 0,
		Story,
		Mission,
		None,
	}

	// 報酬/ドロップ 1 つ
	public class QuestRewardInfo
	{
		public Define.eItemType Type;
		public int Id;
		public int Num;
		public int Rare;
		public int Limit;			// 入手上限 (0 は無制限)
		public int GetNum;			// 入手済みの数
		public bool IsFirstClearReward;
		public bool IsAlreadyGetted;
		public string Info = string.Empty;
	}

	// クリアボーナスの進捗 (Numerator / Denominator)
	public class QuestClearBonus
	{
		public Define.eItemType Type;
		public int Id;
		public int Numerator;
		public int Denominator = 1;
	}

	// クエスト 1 つの情報
	public class QuestInfomaton
	{
		public int MapId;
		public int QuestId;
		public string QuestName = string.Empty;
		public string QuestOP = string.Empty;
		public string QuestED = string.Empty;
		public int Difficult;
		public int Stamina;
		public bool MitStamina;		// スタミナ軽減中
		public int BattleNum;
		public int ClearNum;
		public int Count;
		public bool IsNew;
		public int GilMin;
		public int GilMax;
		public int[] Element = new int[6];
		public List<QuestRewardInfo> QuestReward = new List<QuestRewardInfo>();
		public List<QuestRewardInfo> QuestDrop = new List<QuestRewardInfo>();
		public List<string> QuestMission = new List<string>();
	}

	// 情報窓の配置
	public static readonly Vector3 QuestInfoElementBasePosition = new Vector3(-150f, -40f, 0f);
	public const float QuestInfo_ItemInterval = 60f;
	public static readonly Vector3 QuestRewardBasePosition = new Vector3(-180f, 60f, 0f);
	public static readonly Vector3 QuestDropBasePosition = new Vector3(-180f, -60f, 0f);
	public const int QuestRewardItemSetSideNum = 4;
	public const float QuestRewardItemIntervalWidth = 120f;
	public const float QuestRewardItemIntervalHeight = -120f;

	// 選択中 (-1 は未選択)
	public static int SelectMapID = -1;
	public static int SelectQuestID = -1;
	public static bool IsQuestSelect;
	public static bool IsMultiSelect;
	public static GameObject MenuQuestScriptObject;

	// マップごとのクリア済みクエスト数 (進捗)
	private static Dictionary<int, int> s_progress = new Dictionary<int, int>();

	public QuestInfomaton InfoData = new QuestInfomaton();
	public List<QuestInfomaton> InfoList = new List<QuestInfomaton>();
	public List<QuestClearBonus> ClearBonus = new List<QuestClearBonus>();
	public int BgId = -1;
	private bool mIsDaily;

	// 一覧のボタン (MenuItemUtility と Title ラベルを持つ) とその親
	public GameObject itemTemplate;
	public GameObject itemParent;
	/// <summary>
	/// Negative, so each next button sits 110 units below the one before it.
	/// </summary>
	public static readonly float ItemInterval = -110f;
	// クエスト情報
	public GameObject questInfoWindow;
	public UILabel infoQuestName;
	public UILabel infoStamina;
	public UILabel infoBattleNum;
	public UILabel infoClearNum;
	public UILabel infoText;
	// デイリーミッション
	public DailyMissionBanner dailyMissionBanner;

	void Awake()
	{
		MenuQuestScriptObject = gameObject;
		gameObject.name = "Menu_Quest";
		itemTemplate.SetActive(false);
		questInfoWindow.SetActive(false);
		dailyMissionBanner.gameObject.SetActive(false);
		// The banner calls selectItem, while list buttons built by addItem call selectMenuItem.
		dailyMissionBanner.GetComponent<UIButtonMessage>().functionName = "selectItem";
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	// 一覧を空にして、画面の枠を設定する
	void setScreen(string name, MenuCommon.UI ui)
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Quest);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ScrollBar | ui);
		MainMenuScript.setSubCategoryName(name);
		// Walks the children back to front; Unity's Destroy is deferred to the end of the frame,
		// so old buttons still count as children until then.
		for (int i = itemParent.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(itemParent.transform.GetChild(i).gameObject);
		}
		itemParent.SetActive(true);
		questInfoWindow.SetActive(false);
		dailyMissionBanner.gameObject.SetActive(false);
	}

	GameObject addItem(int id, string title, int index)
	{
		GameObject obj = Instantiate(itemTemplate);
		obj.transform.parent = itemParent.transform;
		obj.transform.localScale = itemTemplate.transform.localScale;
		// Offsets from the template by ItemInterval × index; for example, index 2 gives the
		// template's y minus 220.
		obj.transform.localPosition = new Vector3(itemTemplate.transform.localPosition.x, itemTemplate.transform.localPosition.y + ItemInterval * index, itemTemplate.transform.localPosition.z);
		// The name prefix depends on IsQuestSelect, so callers set that flag before adding items.
		obj.name = (IsQuestSelect ? "QuestItem" : "MapItem") + id;
		MenuItemUtility item = obj.GetComponent<MenuItemUtility>();
		item.type = MenuCommon.MenuType.Quest;
		item.id = id;
		obj.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
		obj.transform.Find("Title").GetComponent<UILabel>().text = title;
		obj.SetActive(true);
		return obj;
	}

	// 今開いている期間か (SpecialQuestLimitedType: 曜日、土日、日にち指定とギルクエの期間)
	static bool isOpenNow(m_quest q, DateTime now)
	{
		switch ((MasterData.SpecialQuestLimitedType)q.LimitedType)
		{
		case MasterData.SpecialQuestLimitedType.None:
			return true;
		case MasterData.SpecialQuestLimitedType.WeekendOnly:
			return now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday;
		case MasterData.SpecialQuestLimitedType.TimeLimited:
		case MasterData.SpecialQuestLimitedType.Gil:
			return (!q.LimitedStart.HasValue || q.LimitedStart.Value <= now) && (!q.LimitedEnd.HasValue || now < q.LimitedEnd.Value);
		default:
			// Any other type is a weekday number with Monday 1 through Saturday 6 and Sunday 7,
			// because DayOfWeek puts Sunday at 0; for example, a Wednesday matches type 3.
			return q.LimitedType == (now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek);
		}
	}

	// 今のカテゴリのクエスト (通常: R、スペシャル: 協力以外の S、ギル: ギルクエの S)、マップ順
	static List<m_quest> categoryQuests(bool multi)
	{
		List<m_quest> list = new List<m_quest>();
		// The R table is used only for the normal category outside multiplayer lists; every other
		// case reads the S table and filters it below.
		bool normal = MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Normal && !multi;
		Dictionary<int, m_quest> table = normal ? MasterData.QuestRData : MasterData.QuestSData;
		// The Mist category always yields an empty list.
		if (table == null || MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Mist) return list;
		DateTime now = DateTime.Now;
		foreach (m_quest q in table.Values)
		{
			// Multiplayer lists keep only quests with MultiPlayerNum above 0, and the other lists
			// keep only those with 0.
			if (!normal && (q.MultiPlayerNum > 0) != multi) continue;
			// Outside multiplayer lists, Gil-limited quests appear only in the Gil category, and
			// all other quests appear only outside it.
			if (!normal && !multi && (q.LimitedType == (int)MasterData.SpecialQuestLimitedType.Gil) != (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Gil)) continue;
			if (isOpenNow(q, now)) list.Add(q);
		}
		// The lastGid checks in genMapItem drop only repeats of adjacent Gid values, so they
		// depend on this sort grouping equal groups together.
		list.Sort(MenuSort.QuestSort_Group_Asc);
		return list;
	}

	/// <summary>
	/// ホーム画面: マップ一覧 (通常カテゴリでは先頭に、開いているイベントとミッション)
	/// </summary>
	void genMapItem()
	{
		IsQuestSelect = false;
		IsMultiSelect = false;
		mIsDaily = false;
		setScreen("クエスト", MenuCommon.UI.None);
		MainMenuScript.hideQuestBG();
		MainMenuScript.changeQuestCategory(MenuCommon.nowQuestCategorie);
		int index = 0;
		// Fixed entries use negative ids: -1 or -2 for Exabattlia, -5 for endless, -8 for the
		// chocobo dungeon, -3 for daily missions and -4 for missions. They are not added during
		// the tutorial.
		if (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Normal && !MainMenuScript.IsTutorial)
		{
			// The Exabattlia entry uses -1 when its status is known and falls back to -2 only if
			// BeforeExabattliaEnable is set.
			if (MainMenuScript.ExabattliaStatus != (int)MenuCommon.ExabattliaStatus.Unknown) addItem(-1, "エクサバトリア", index++);
			else if (MainMenuScript.BeforeExabattliaEnable) addItem(-2, "エクサバトリア", index++);
			if (MainMenuScript.EndlessStatus != (int)MenuCommon.EndlessStatus.Unknown) addItem(-5, "エンドレス", index++);
			if (MainMenuScript.ChocoboStatus == (int)MenuCommon.ChocoboStatus.Open) addItem(-8, "チョコボダンジョン", index++);
			addItem(-3, "デイリーミッション", index++);
			addItem(-4, "ミッション", index++);
		}
		// The sentinel makes sure the first quest always starts a new map entry.
		int lastGid = int.MinValue;
		foreach (m_quest q in categoryQuests(false))
		{
			if (q.Gid == lastGid) continue;
			lastGid = q.Gid;
			// The new-tutorial group is listed under id -999 instead of its Gid.
			addItem(q.Gid == Define.NEW_TUTORIAL_GID ? -999 : q.Gid, q.GTitle, index++);
		}
		// 協力クエストはスペシャルのマップとして出す
		if (MenuCommon.nowQuestCategorie != MenuCommon.QuestType.Special) return;
		lastGid = int.MinValue;
		foreach (m_quest q in categoryQuests(true))
		{
			if (q.Gid == lastGid) continue;
			lastGid = q.Gid;
			// Every multiplayer map shares id -7, so its group is carried on the added
			// MultiQuestInfo component.
			addItem(-7, q.GTitle, index++).AddComponent<MultiQuestInfo>().multiQuestGroup = q.Gid;
		}
	}

	/// <summary>
	/// 選んだマップのクエスト一覧 (進捗までのクエストにクリア印)
	/// </summary>
	void genQuestItem()
	{
		IsQuestSelect = true;
		setScreen(string.Empty, MenuCommon.UI.ReturnButton);
		int index = 0;
		// IsMultiSelect decides which list is read, so it must already match the map that was
		// chosen.
		foreach (m_quest q in categoryQuests(IsMultiSelect))
		{
			if (q.Gid != SelectMapID) continue;
			// The first matching quest supplies the header title.
			if (index == 0) MainMenuScript.setSubCategoryName(q.GTitle);
			// Quest buttons use q.Lv as their id, and the same Lv is compared against the map's
			// progress below.
			GameObject obj = addItem(q.Lv, q.QTitle, index++);
			obj.transform.Find("Stamina").GetComponent<UILabel>().text = q.Stamina.ToString();
			// Shows the clear mark when Lv is at most the progress; for example, progress 3 marks
			// Lv 1 to 3.
			obj.transform.Find("Clear").gameObject.SetActive(q.Lv <= GetProgress(SelectMapID));
		}
	}

	/// <summary>
	/// クエスト情報と次へボタン (MainMenuScript.pushQuestNextButton)
	/// </summary>
	void dispQuestInfo()
	{
		setScreen(string.Empty, MenuCommon.UI.ReturnButton | MenuCommon.UI.QuestNextButton);
		// If q is null, only the header stays empty; the window is still filled from InfoData.
		m_quest q = Utility.getQuestStageData(SelectMapID, SelectQuestID);
		MainMenuScript.setSubCategoryName(q != null ? q.GTitle : string.Empty);
		itemParent.SetActive(false);
		questInfoWindow.SetActive(true);
		infoQuestName.text = InfoData.QuestName;
		// The [00FF00] colour tag shows the stamina in green while stamina reduction applies.
		infoStamina.text = (InfoData.MitStamina ? "[00FF00]" : string.Empty) + InfoData.Stamina;
		infoBattleNum.text = InfoData.BattleNum.ToString();
		infoClearNum.text = "クリア回数: " + InfoData.ClearNum;
		infoText.text = InfoData.QuestOP;
		if (MainMenuScript.IsTutorial)
		{
			MainMenuScript.setQuestNextButtonTutorial(true);
		}
	}

	/// <summary>
	/// デイリーミッション: 状態を問い合わせ (DailyQuest_check) 、返事で setQuestMap
	/// </summary>
	void dispDailyMissionList()
	{
		mIsDaily = true;
		IsQuestSelect = false;
		setScreen("デイリーミッション", MenuCommon.UI.ReturnButton);
		MainMenuScript.hideQuestBG();
		// The new object hosts the check, which receives this script so it can call setQuestMap
		// with the result.
		GameObject apiObj = new GameObject("dailyquest_check_apiobj");
		apiObj.AddComponent<DailyQuest_check>().startCheck(this);
	}

	/// <summary>
	/// クエストの進捗を作り直す: 選択中のマップのクリア済み数を、前回選んだクエストまでに揃える
	/// </summary>
	public static void updateQuestProgress()
	{
		// A negative map id means nothing is selected, so progress is left unchanged.
		if (SelectMapID < 0) return;
		int cleared;
		// TryGetValue leaves cleared at 0 when the map has no entry.
		s_progress.TryGetValue(SelectMapID, out cleared);
		// Progress only rises; for example, a stored 2 becomes 5 when SelectQuestID is 5, but
		// stays 2 when SelectQuestID is 1.
		if (SelectQuestID > cleared) s_progress[SelectMapID] = SelectQuestID;
	}

	public static int GetProgress(int mapId)
	{
		int n;
		return s_progress.TryGetValue(mapId, out n) ? n : 0;
	}

	// Quest_getinfomation の返事: クエスト情報の画面へ
	public void SetInfomation(QuestInfomaton info, List<QuestClearBonus> bonus)
	{
		InfoData = info;
		// A null bonus list is replaced with an empty one so later code can iterate it.
		ClearBonus = bonus ?? new List<QuestClearBonus>();
		IsQuestSelect = true;
		// dispQuestInfo runs later by name and reads InfoData, which is why InfoData is assigned
		// first.
		MainMenuScript.changeBodyMenu("Menu_Quest", gameObject, "dispQuestInfo", null, false, true);
	}

	// Quest_getbgid の返事: マップの背景を出して、そのクエスト一覧の画面へ
	public void SetBgId(int bgId)
	{
		BgId = bgId;
		MainMenuScript.dispQuestBG(bgId);
		// BgId is stored and the background shown before genQuestItem is scheduled.
		MainMenuScript.changeBodyMenu("Menu_Quest", gameObject, "genQuestItem", null, false, true);
	}

	/// <summary>
	/// デイリーミッションのバナーを出す (新着・未クリア・初回)
	/// </summary>
	public void setQuestMap(bool isNewIssue, bool isNoCleared, bool isFirst)
	{
		mIsDaily = true;
		IsQuestSelect = false;
		// The new marker is set for a new issue or a first visit.
		InfoData.IsNew = isNewIssue || isFirst;
		// An uncleared result resets the selected map's progress to 0.
		if (isNoCleared && SelectMapID >= 0) s_progress[SelectMapID] = 0;
		if (isNewIssue)
		{
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[68], Vector2.zero);
		}
		u_daily_mission mission = new u_daily_mission();
		// Casting through int carries the state across the two enum types by its numeric value.
		mission.State = (u_daily_mission.Status)(int)Menu_DailyQuest.State;
		mission.Difficulty = Menu_DailyMission.displayMissionDifficulty;
		dailyMissionBanner.Initialize(mission);
	}
}
