/*
 * Keeps the exa battle event's state in static fields that its screens read, and moves between
 * those screens. startTop sends the "bef" flag to EXABATTLIA_TOP and hides the current prefab
 * behind the indicator and input mask. successTop then passes the reply's "returnData" to
 * SetTopData, which rebuilds the public lists and the private reward lookups before Exa_Top loads.
 * The Tap methods copy one slice of those lookups into rewardList or rrRankList, picked by
 * turnNum, rrListID or rrRankListID, and then load a prefab, so the caller must set the matching
 * selection static first. The To helpers read the reply with defaults for missing keys.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Body screen of the exa battle (エクサバトリア). Holds the event's state shared by its screens
/// (the monster matched, fever, support items, assists, plates, scores, rankings and rewards) and
/// changes between its screens (top, entry, medals, rankings, reward lists, turn list).
/// </summary>
public class Menu_ExaBattlia : BodyMenuBase
{
	//== 開催情報 ==
	public static ExaData exDat = new ExaData();
	/// <summary>
	/// Set on each top reply from "remTime", in seconds.
	/// </summary>
	public static RemainingTime remTime;
	public static bool isBefore = false;
	public static timeStamp severUpdateTime;
	public static string ranking_update_text = "";
	/// <summary>
	/// The share of the huge plate's cells broken, from 0 to 1, worked out in SetTopData.
	/// </summary>
	public static float HugePlatePerfection = 0f;
	public static List<Plate> plateList = new List<Plate>();
	/// <summary>
	/// Plates gained in the last won battle, overwritten by SetBattleResult.
	/// </summary>
	public static int getPlateNum;
	public static int buyEP;
	public static int useFriendPoint;
	public static int bonusCharaNum;
	public static int exaItemNum;
	public static List<int> lisItemUseNum;
	public static List<ePShop> ePShopList = new List<ePShop>();

	//== 対戦モンスター ==
	public static MatchingMonster matMonster;
	public static int befMonID;
	public static Fever feverDat;
	public static FeverMonster feverMonster;
	public static SupportItem supportItem;
	public static AssistMonster selectAssistMonster;
	public static Dictionary<int, AssistMonster> assistMonsterDic = new Dictionary<int, AssistMonster>();
	public static Dictionary<int, List<AssistMonster>> assistMonsterListDic = new Dictionary<int, List<AssistMonster>>();

	//== スコア ==
	public static bool haveNowTurnScore = false;
	public static List<UserScore> userScoreList = new List<UserScore>();
	public static List<UserScore> userScoreNowTurnList = new List<UserScore>();
	public static List<AllScore> allScoreList = new List<AllScore>();
	public static List<MyRankingData> myRankingDataList = new List<MyRankingData>();

	//== ランキング ==
	public static bool isRankingMiddleOpen = false;
	public static List<RankingItem> rankingItemList = new List<RankingItem>();
	public static List<RankingData> rankingDataList = new List<RankingData>();
	public static int rankingID;
	/// <summary>
	/// Starts at page 1, not 0.
	/// </summary>
	public static int rankingPage = 1;
	public static int rankingPart;
	public static int rankingSelf;

	//== 報酬 ==
	public static List<RewardItem> rewardItem = new List<RewardItem>();
	/// <summary>
	/// The one list that Exa_Medal shows. TapParsonalRewardTurn, TapQuestMedalList and
	/// TapRankingRewardRank each clear it and refill it.
	/// </summary>
	public static List<RewardData> rewardList = new List<RewardData>();
	/// <summary>
	/// Achievements from the last won battle, filled by SetBattleResult.
	/// </summary>
	public static List<RewardData> achieveList = new List<RewardData>();
	public static List<PersonalAchieveComp> personalAchiveCmpList = new List<PersonalAchieveComp>();
	public static List<RankingReward> rrList = new List<RankingReward>();
	public static List<RankingRewardRank> rrRankList = new List<RankingRewardRank>();
	public static int medalListID;
	/// <summary>
	/// A position in rrList, not a ranking_id, because rrRankDic and rrRewardDic are keyed by a
	/// group's position in the reply.
	/// </summary>
	public static int rrListID;
	public static int rrRankListID;
	/// <summary>
	/// The day whose missions TapParsonalRewardTurn shows; -1 stands for the whole event.
	/// </summary>
	public static int turnNum;

	public Menu_Root menuRoot;
	public API_Access apiAcs;

	/// <summary>
	/// Set in Awake, so GobjMyself is null until this screen has woken.
	/// </summary>
	private static GameObject gobjMyself;
	public static GameObject GobjMyself
	{
		get { return gobjMyself; }
	}

	private void Awake()
	{
		gobjMyself = gameObject;
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	/// <summary>
	/// Pairs with closeInvalid. Both the success path and the failure path of startTop call
	/// closeInvalid, so the indicator and mask come down on either outcome.
	/// </summary>
	public static void showInvalid()
	{
		Menu_DownloadingScript.startIndicator();
		MainMenuScript.dispMenuInputMask();
	}

	public static void closeInvalid()
	{
		Menu_DownloadingScript.endIndicator();
		MainMenuScript.closeMenuInputMask();
	}

	//== 画面データ (トップの応答) ==
	private static Dictionary<int, List<RewardData>> personalRewardDic = new Dictionary<int, List<RewardData>>();
	private static List<RewardData> questRewardList = new List<RewardData>();
	private static Dictionary<int, List<RankingRewardRank>> rrRankDic = new Dictionary<int, List<RankingRewardRank>>();
	/// <summary>
	/// Keys join a group's position and a rank band's position with "_". The third band of the
	/// second group is "1_2".
	/// </summary>
	private static Dictionary<string, List<RewardData>> rrRewardDic = new Dictionary<string, List<RewardData>>();

	/// <summary>
	/// The event's top data: state, scores, rankings, missions and rewards.
	/// </summary>
	public static string EXABATTLIA_TOP
	{
		get { return DefineURL.ServerURL + "exabattlia/top"; }
	}

	//================================================================
	//	トップ
	//================================================================
	void TopPanelActive()
	{
		isBefore = false;
		startTop();
	}

	// 前回開催分 (ランキングのみ)
	void TopPanelBefActive()
	{
		isBefore = true;
		startTop();
	}

	/// <summary>
	/// Clears the header UI and hides the root's current prefab before the request, so nothing can
	/// be tapped while the reply is pending.
	/// </summary>
	void startTop()
	{
		MainMenuScript.setUI(MenuCommon.UI.None);
		MainMenuScript.setSubCategoryName("");

		menuRoot.setActive(null, false);
		showInvalid();

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		// 1 asks for the previous event, which TopPanelBefActive sets; 0 asks for the current one.
		sendData.Add("bef", isBefore ? 1 : 0);
		apiAcs.StartAccess(EXABATTLIA_TOP, sendData, new DelegateSuccess(successTop), new DelegateFailure(failureAccess), false);
	}

	void successTop(Dictionary<string, object> retDat)
	{
		closeInvalid();
		// The reply must carry "returnData", or the lookup throws before Exa_Top loads.
		SetTopData((Dictionary<string, object>)retDat["returnData"]);
		menuRoot.loadPrefab("Exa_Top");
	}

	void failureAccess(Dictionary<string, object> retDat)
	{
		closeInvalid();
		// Used when the reply is null or has no "errorMessage".
		string message = "通信に失敗しました";
		if (retDat != null && retDat.ContainsKey("errorMessage"))
		{
			message = retDat["errorMessage"].ToString();
		}
		// The window's answer calls pushBackButton on this object, which hides the window and goes
		// back through MainMenuScript.
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, message, Vector2.zero, gameObject, "pushBackButton", "はい",
			null, null, "いいえ", false, "", true);
	}

	void pushBackButton()
	{
		Utility.HideUtilityWindow();
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
	}

	/// <summary>
	/// Fills the statics that the screens read from the top reply.
	/// </summary>
	public static void SetTopData(Dictionary<string, object> data)
	{
		// "exa" must be present and be a dictionary. A fresh ExaData drops every value from the
		// previous reply.
		Dictionary<string, object> exa = (Dictionary<string, object>)data["exa"];
		exDat = new ExaData();
		exDat.stat			= ToInt(exa, "stat");
		exDat.first			= ToInt(exa, "first") == 1;
		exDat.turn_interval	= ToInt(exa, "turn_interval");
		exDat.turn_num		= ToInt(exa, "turn_num");
		exDat.validDate		= new timeStamp(ToStr(exa, "valid_date"));
		exDat.plateFileName	= ToStr(exa, "plate_file");
		exDat.split_x		= ToInt(exa, "split_x");
		exDat.split_y		= ToInt(exa, "split_y");

		// The seconds are split into days, hours, minutes and seconds by RemainingTime.
		remTime = new RemainingTime((uint)ToInt(data, "remTime"));
		// Null when the reply has no "update_time".
		severUpdateTime = data.ContainsKey("update_time") ? new timeStamp(ToStr(data, "update_time")) : null;
		ranking_update_text = ToStr(data, "ranking_update_text");
		isRankingMiddleOpen = ToInt(data, "middle_open") == 1;

		// 巨大プレート
		plateList.Clear();
		int plate_hit = 0;
		int plate_max = 0;
		foreach (Dictionary<string, object> p in ToArray(data, "plate"))
		{
			Plate plate = new Plate();
			plate.x		= ToInt(p, "x");
			plate.y		= ToInt(p, "y");
			plate.brk	= ToInt(p, "brk_num");
			plate.max	= ToInt(p, "max_num");
			// Guards against a zero max. For example, brk 3 and max 4 give 0.75.
			plate.prop	= plate.max > 0 ? (float)plate.brk / plate.max : 0f;
			plateList.Add(plate);
			// Breaks past max don't count. Plates of (5 of 4) and (1 of 4) give a hit of 4 + 1 = 5
			// out of 8, so the perfection is 0.625.
			plate_hit += Mathf.Min(plate.brk, plate.max);
			plate_max += plate.max;
		}
		HugePlatePerfection = plate_max > 0 ? (float)plate_hit / plate_max : 0f;

		userScoreList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "user_score"))
		{
			userScoreList.Add(ToUserScore(d));
		}
		userScoreNowTurnList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "user_score_now"))
		{
			userScoreNowTurnList.Add(ToUserScore(d));
		}
		// True only when the reply held at least one score for the current turn.
		haveNowTurnScore = userScoreNowTurnList.Count > 0;

		allScoreList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "all_score"))
		{
			AllScore buf = new AllScore();
			buf.title	= ToStr(d, "title");
			buf.data	= ToLong(d, "data");
			buf.unit	= ToStr(d, "unit");
			allScoreList.Add(buf);
		}

		myRankingDataList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "my_ranking"))
		{
			MyRankingData buf = new MyRankingData();
			buf.ranking_id		= ToInt(d, "ranking_id");
			buf.column_name		= ToStr(d, "column_name");
			buf.unit			= ToStr(d, "unit");
			buf.ranking_name	= ToStr(d, "ranking_name");
			buf.turn			= ToInt(d, "turn");
			buf.my_data			= ToInt(d, "my_data");
			buf.my_order		= ToInt(d, "my_order");
			// "non" marks a ranking row that had no dif_text.
			buf.dif_text		= d.ContainsKey("dif_text") ? ToStr(d, "dif_text") : "non";
			myRankingDataList.Add(buf);
		}

		rankingItemList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "ranking_list"))
		{
			RankingItem buf = new RankingItem();
			buf.id		= ToInt(d, "ranking_id");
			buf.name	= ToStr(d, "name");
			buf.unit	= ToStr(d, "unit");
			buf.column	= ToStr(d, "chk_column");
			buf.turn	= ToInt(d, "turn");
			rankingItemList.Add(buf);
		}

		rewardItem.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "reward_item"))
		{
			RewardItem buf = new RewardItem();
			buf.id		= ToInt(d, "id");
			buf.title	= ToStr(d, "title");
			rewardItem.Add(buf);
		}

		// eP packs of the eP window (the endless entrance reply fills the same list)
		ePShopList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "shop_ep"))
		{
			ePShopList.Add(new ePShop { id = ToInt(d, "id"), ep = ToInt(d, "ep"), price = ToInt(d, "price") });
		}

		personalAchiveCmpList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "personal_achieve"))
		{
			PersonalAchieveComp buf = new PersonalAchieveComp();
			buf.turn	= ToInt(d, "turn");
			buf.r_num	= ToInt(d, "r_num");
			buf.a_num	= ToInt(d, "a_num");
			personalAchiveCmpList.Add(buf);
		}

		// 日別ミッション報酬 (turn -1: 通算)
		personalRewardDic.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "personal_reward"))
		{
			int turn = ToInt(d, "turn");
			if (!personalRewardDic.ContainsKey(turn))
			{
				personalRewardDic.Add(turn, new List<RewardData>());
			}
			personalRewardDic[turn].Add(ToRewardData(d));
		}

		questRewardList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "quest_reward"))
		{
			questRewardList.Add(ToRewardData(d));
		}

		// ランキング報酬: グループ → 順位帯 → 報酬
		rrList.Clear();
		rrRankDic.Clear();
		rrRewardDic.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "ranking_reward"))
		{
			RankingReward group = new RankingReward();
			group.ranking_id	= ToInt(d, "ranking_id");
			group.name			= ToStr(d, "name");
			group.column		= ToStr(d, "column");
			group.turn			= ToInt(d, "turn");
			// The group's position, taken before the Add, becomes its key in rrRankDic and the
			// first half of its rrRewardDic keys.
			int groupIndex = rrList.Count;
			rrList.Add(group);

			List<RankingRewardRank> ranks = new List<RankingRewardRank>();
			foreach (Dictionary<string, object> r in ToArray(d, "rank"))
			{
				RankingRewardRank rank = new RankingRewardRank();
				rank.upper	= ToInt(r, "upper");
				rank.lower	= ToInt(r, "lower");
				rank.name	= ToStr(r, "name");
				List<RewardData> rewards = new List<RewardData>();
				foreach (Dictionary<string, object> rw in ToArray(r, "reward"))
				{
					rewards.Add(ToRewardData(rw));
				}
				// ranks.Count before ranks.Add is this band's index. The first band of group 0 is
				// stored as "0_0", the next as "0_1".
				rrRewardDic[groupIndex + "_" + ranks.Count] = rewards;
				ranks.Add(rank);
			}
			rrRankDic[groupIndex] = ranks;
		}
	}

	/// <summary>
	/// Reads the battle end reply of a won battle: the plates gained ("get_plate") and the
	/// achievements reached ("achieve"), which Menu_ExaSuccess shows.
	/// </summary>
	public static void SetBattleResult(Dictionary<string, object> data)
	{
		// A missing "get_plate" gives 0. Clearing achieveList keeps a second result from adding to
		// the first.
		getPlateNum = ToInt(data, "get_plate");
		achieveList.Clear();
		foreach (Dictionary<string, object> d in ToArray(data, "achieve"))
		{
			achieveList.Add(ToRewardData(d));
		}
	}

	//================================================================
	//	画面切り替え
	//================================================================
	public void TapEntry()
	{
		Menu_ExaEntry.GetInstance(true);
	}

	public void TapQuestMedal()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar);
		MainMenuScript.setSubCategoryName("報酬");
		menuRoot.loadPrefab("Exa_MedalList");
	}

	public void TapRanking()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar);
		MainMenuScript.setSubCategoryName("ランキング");
		menuRoot.loadPrefab("Exa_RankingList");
	}

	// rankingID の順位表
	public void TapRankingList()
	{
		// The prefab is loaded first and then fetched, so setData reaches the fresh
		// Menu_ExaRankingMain with the access object and the rankingID that the caller chose.
		menuRoot.loadPrefab("Exa_RankingMain");
		GameObject go = menuRoot.getPrefab("Exa_RankingMain");
		go.GetComponent<Menu_ExaRankingMain>().setData(apiAcs, rankingID);
	}

	// 日別ミッション一覧
	public void TapParsonalReward()
	{
		MainMenuScript.setSubCategoryName("ミッション");
		menuRoot.loadPrefab("Exa_TurnList");
	}

	// turnNum 日目 (-1: 通算) のミッション報酬
	public void TapParsonalRewardTurn()
	{
		// If no rewards exist for turnNum, Exa_Medal opens on an empty list.
		rewardList.Clear();
		List<RewardData> list;
		if (personalRewardDic.TryGetValue(turnNum, out list))
		{
			rewardList.AddRange(list);
		}
		menuRoot.loadPrefab("Exa_Medal");
	}

	// クエストメダル報酬
	public void TapQuestMedalList()
	{
		rewardList.Clear();
		// Quest medal rewards don't depend on any selection static.
		rewardList.AddRange(questRewardList);
		menuRoot.loadPrefab("Exa_Medal");
	}

	// ランキング報酬グループ一覧
	public void TapRankingReward()
	{
		MainMenuScript.setSubCategoryName("ランキング報酬");
		menuRoot.loadPrefab("Exa_RankingRewardList");
	}

	// rrListID のグループの順位帯
	public void TapRankingRewardList()
	{
		rrRankList.Clear();
		List<RankingRewardRank> ranks;
		// An unknown rrListID leaves rrRankList empty.
		if (rrRankDic.TryGetValue(rrListID, out ranks))
		{
			rrRankList.AddRange(ranks);
		}
		menuRoot.loadPrefab("Exa_RankingRewardRankList");
	}

	// rrRankListID の順位帯の報酬
	public void TapRankingRewardRank()
	{
		rewardList.Clear();
		List<RewardData> rewards;
		// The key is built the same way SetTopData stores it, from the group position and the band
		// position.
		if (rrRewardDic.TryGetValue(rrListID + "_" + rrRankListID, out rewards))
		{
			rewardList.AddRange(rewards);
		}
		menuRoot.loadPrefab("Exa_Medal");
	}

	//================================================================
	//	応答の読み取り
	//================================================================
	static UserScore ToUserScore(Dictionary<string, object> d)
	{
		UserScore buf = new UserScore();
		buf.name	= ToStr(d, "name");
		buf.score	= ToLong(d, "score");
		buf.unit	= ToStr(d, "unit");
		return buf;
	}

	static RewardData ToRewardData(Dictionary<string, object> d)
	{
		RewardData buf = new RewardData();
		buf.id				= ToInt(d, "id");
		buf.title			= ToStr(d, "title");
		buf.conditions_text	= ToStr(d, "conditions_text");
		buf.reward_text		= ToStr(d, "reward_text");
		buf.description		= ToStr(d, "description");
		buf.category		= ToInt(d, "reward_category");
		buf.item_id			= ToInt(d, "reward_item_id");
		buf.quantity		= ToInt(d, "reward_quantity");
		buf.isClear			= ToInt(d, "clear") == 1;
		return buf;
	}

	/// <summary>
	/// A missing or null key gives an empty array, so the loops in SetTopData run zero times. Any
	/// other value must be a dictionary array, or the cast throws InvalidCastException.
	/// </summary>
	static Dictionary<string, object>[] ToArray(Dictionary<string, object> d, string key)
	{
		if (!d.ContainsKey(key) || d[key] == null)
		{
			return new Dictionary<string, object>[0];
		}
		return (Dictionary<string, object>[])d[key];
	}

	static int ToInt(Dictionary<string, object> d, string key)
	{
		// Parses the value's text, so "12" and 12 both give 12. A missing key gives 0, and text
		// that is not an integer throws FormatException.
		return d.ContainsKey(key) ? int.Parse(d[key].ToString()) : 0;
	}

	static long ToLong(Dictionary<string, object> d, string key)
	{
		// Same rules as ToInt, with the range of a long, for scores and totals.
		return d.ContainsKey(key) ? long.Parse(d[key].ToString()) : 0;
	}

	static string ToStr(Dictionary<string, object> d, string key)
	{
		// A missing key or a null value gives "", never null.
		return d.ContainsKey(key) && d[key] != null ? d[key].ToString() : "";
	}

	//================================================================
	//	定型
	//================================================================
	public class ExaData
	{
		public int		stat;			// 1: 戦闘開催中, それ以外: 祭り
		public bool		first;			// 初回訪問
		public int		turn_interval;	// 1日(ターン)の秒数
		public int		turn_num;		// 日数
		public timeStamp	validDate;
		public string	plateFileName;
		public int		split_x;
		public int		split_y;
	}

	/// <summary>
	/// A time left in seconds, split into days, hours, minutes and seconds.
	/// </summary>
	public class RemainingTime
	{
		public uint		time_stamp;
		public int		day;
		public int		hour;
		public int		minute;
		public int		second;

		public RemainingTime(uint time)
		{
			time_stamp	= time;
			// Uses whole-number division. 90061 seconds gives 1 day, then 3661 / 3600 = 1 hour, 61
			// / 60 = 1 minute and 1 second.
			day			= (int)(time / 86400);
			hour		= (int)(time % 86400 / 3600);
			minute		= (int)(time % 3600 / 60);
			second		= (int)(time % 60);
		}
	}

	public class Plate
	{
		public int		x;
		public int		y;
		public int		brk;	// 割れた数
		public int		max;
		/// <summary>
		/// Is 0 when max is 0.
		/// </summary>
		public float	prop;	// brk / max
	}

	public class ePShop
	{
		public int		id;
		public int		ep;
		public int		price;
	}

	public class MonsterDat
	{
		public int		id;
		public int		gid;
		public string	name;
		public int		hp;
		public int		hp_max;
		public int		atk;
		public int		def;
		public int		mdef;
		public int		def_rate;
		public int		mdef_rate;
		public int		regist;
		public string	reg_data;
		public int		week;
		public string	week_data;
		public int		difficulty;
		public int		position;
		public float	size;
		public float	menu_size;
		public int		disp_ofs_y;
		public string	add_param;
	}

	public class MatchingMonster
	{
		public int		id;
		public string	No;
		public int		lv;
		public int		stat;
		public int		times;
		public bool		isFever;
		public int		plate;
		public int		plate_hi;
		public int		assist_monster;
		public RemainingTime	limitTime;
		public MonsterDat	monDat;
		public List<MonsterDat>	monList = new List<MonsterDat>();
	}

	public class Fever
	{
		public int		index;
		public int		remTime;
		public int		rensenFever;
		public List<int>	feverArray = new List<int>();
	}

	public class FeverMonster
	{
		public int		gid;
		public string	name;
		public int		hp;
		public int		hp_max;
		public int		atk;
		public int		def;
		public int		regist;
		public string	reg_data;
		public int		week;
		public string	week_data;
		public int		difficulty;
		public int		position;
		public int		size;
		public int		disp_ofs_y;
		public string	add_param;
	}

	public class SupportItem
	{
		public int		strong;
		public int		textbook;
		public int		gravide;
		public int		elixir;
		public int		rensen;
		public int		rensen_remain;
		public int[]	useEp = new int[0];
	}

	public class AssistMonster
	{
		public int		id;
		public int		mid;
		public int		gid;
		public int		lv;
		public string	name;
		public string	description;
		public int		eP;
		public int		token;
		public int		stock_id;
		public int		effect_type;
		public int		effect_value;
		public int		effect_num;
		public int		effect_second;
		public string	effect_text;
	}

	public class UserScore
	{
		public string	name;
		public long		score;
		public string	unit;
	}

	public class AllScore
	{
		public string	title;
		public long		data;
		public string	unit;
	}

	public class MyRankingData
	{
		public int		ranking_id;
		public string	column_name;
		public string	unit;
		public string	ranking_name;
		public int		turn;
		public int		my_data;
		public int		my_order;
		public string	dif_text;
	}

	public class RankingItem
	{
		public int		id;
		public string	name;
		public string	unit;
		public string	column;
		public int		turn;
	}

	public class RankingData
	{
		public uint		uid;
		public uint		order;
		public uint		point;
		public string	name;
		public List<u_character>	partyList = new List<u_character>();
	}

	// 報酬の行はエンドレスと同じ欄
	public class RewardItem : Menu_Endless.RewardItem {}

	/// <summary>
	/// Has the same fields as the endless reward row, and ToRewardData fills them from the reply.
	/// </summary>
	public class RewardData : Menu_Endless.RewardData {}

	public class PersonalAchieveComp
	{
		/// <summary>
		/// Filled per turn from "personal_achieve".
		/// </summary>
		public int		turn;	// -1: 通算
		public int		r_num;	// 必要数
		public int		a_num;	// 達成数
	}

	public class RankingReward
	{
		public int		ranking_id;
		public string	name;
		public string	column;
		public int		turn;
	}

	public class RankingRewardRank
	{
		public int		upper;
		public int		lower;
		public string	name;
	}
}
