using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メインメニューのクエスト画面: 選んだマップ/クエストと、クエスト情報 (Quest_getinfomation の返事)
/// </summary>
public class Menu_QuestScript : MonoBehaviour
{
	// 情報窓のタブ
	public enum InfoTabMode
	{
		None = 0,
		Story,
		Reward,
		Mission,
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

	void Awake()
	{
		MenuQuestScriptObject = gameObject;
	}

	/// <summary>
	/// クエストの進捗を作り直す: 選択中のマップのクリア済み数を、前回選んだクエストまでに揃える
	/// </summary>
	public static void updateQuestProgress()
	{
		if (SelectMapID < 0) return;
		int cleared;
		s_progress.TryGetValue(SelectMapID, out cleared);
		if (SelectQuestID > cleared) s_progress[SelectMapID] = SelectQuestID;
	}

	public static int GetProgress(int mapId)
	{
		int n;
		return s_progress.TryGetValue(mapId, out n) ? n : 0;
	}

	// Quest_getinfomation の返事
	public void SetInfomation(QuestInfomaton info, List<QuestClearBonus> bonus)
	{
		InfoData = info;
		ClearBonus = bonus ?? new List<QuestClearBonus>();
		IsQuestSelect = true;
	}

	// Quest_getbgid の返事
	public void SetBgId(int bgId){ BgId = bgId; }

	/// <summary>
	/// デイリークエストのマップを出す (新着・未クリア・初回)
	/// </summary>
	public void setQuestMap(bool isNewIssue, bool isNoCleared, bool isFirst)
	{
		mIsDaily = true;
		IsQuestSelect = false;
		InfoData.IsNew = isNewIssue || isFirst;
		if (isNoCleared && SelectMapID >= 0) s_progress[SelectMapID] = 0;
	}
}
