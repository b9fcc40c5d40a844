/*
 * Runs the endless-mode menu screen. Each start method shows the busy indicator and input mask,
 * then sends a request through apiAcs. Its success callback parses the returned dictionary into
 * the static fields and loads the next prefab through menuRoot. Each failure callback closes the
 * mask and opens an error window whose button calls a handler chosen by getErrorData. The static
 * lists and objects are shared with other menu scripts, so each handler clears or replaces what it
 * fills. Entry paths wait in WaitCharaLoad before the checkpoint prefab appears; block start and
 * debug paths end in BattleDataInit, which prepares battle data and starts the quest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Menu_Endless : BodyMenuBase
{
	public static bool		isOmoteClear = false;
	/// <summary>
	/// These static collections persist across instances and scenes. Each one filled in this class
	/// is cleared or replaced by its handler before new rows are added, so a response replaces the
	/// previous contents rather than appending to them.
	/// </summary>
	public static List<Menu_Endless.RankingItem>	rankingItemList = new List<Menu_Endless.RankingItem>();
	public static List<RankingData>	rankingDataList = new List<RankingData>();
	public static List<RewardItem>	rewardItem = new List<RewardItem>();
	public static List<RankingReward>	rrList = new List<RankingReward>();
	public static List<RankingRewardRank>	rrRankList = new List<RankingRewardRank>();
	public static List<MyRankingData> myRankingDataList = new List<MyRankingData>();
	public static List<RewardData>	rewardList = new List<RewardData>();
	public static List<RewardData>	achieveList = new List<RewardData>();

	/// <summary>
	/// Holds the rewards listed under next_reward in entrance or entry responses. A row with a
	/// reward_script expands into one entry per script element, so the count can exceed the number
	/// of server rows.
	/// </summary>
	public static List<RewardData>	notAchievedList = new List<RewardData>();
	public static Dictionary<int, RewardDataList> floorMapAchievedDic = new Dictionary<int, RewardDataList>();

	/// <summary>
	/// Sent as "side" in the event info, mission list, personal mission and entry requests. Start
	/// resets it to 0.
	/// </summary>
	public static int		stage_side;
	/// <summary>
	/// Index into rewardItem whose title labels the personal mission screen. It must be within
	/// rewardItem's range when startMissionPersonalData runs, or the indexer throws.
	/// </summary>
	public static int		missionListID;
	/// <summary>
	/// Passed unchanged to Menu_EndlessRankingMain.setData when the ranking screen opens.
	/// </summary>
	public static int		rankingID;
	/// <summary>
	/// Index into rrList that selects both the screen title and the chk_column sent by the rank
	/// list and ranking data requests.
	/// </summary>
	public static int		rrListID;
	/// <summary>
	/// Index into rrRankList whose upper and lower bounds are sent by startMissionRankingData. It
	/// must match the rrRankList filled by the previous response.
	/// </summary>
	public static int		rrRankListID;

	/// <summary>
	/// True only when the entrance response contains a "first" key, whatever that key's value is.
	/// </summary>
	public static bool		isFirst;
	/// <summary>
	/// Overwritten only when the entrance response has entry_ep, so a value from an earlier
	/// entrance survives otherwise.
	/// </summary>
	public static int		entryEp;
	/// <summary>
	/// Reset to null at every entrance, so a message from an earlier visit is never reused.
	/// </summary>
	public static string	backEpMess;

	/// <summary>
	/// Items offered at the entrance. Their option starts at -1 and, together with id, becomes the
	/// item selection serialized into the block start request.
	/// </summary>
	public static List<Item>		itemList = new List<Item>();
	public static List<EpDefine>	epDefList = new List<EpDefine>();
	public static List<UseItem>		useitemList = new List<UseItem>();

	public static List<FloorMapFriend>	floorMapFriendList = new List<FloorMapFriend>();

	/// <summary>
	/// Reset to 1.0 at the start of BattleDataInit.
	/// </summary>
	public static float statusUpRate;
	/// <summary>
	/// Quest bonus ids from quest_bonus_kind_a and quest_bonus_kind_b. Both lists are cleared at
	/// each entrance before the server arrays are parsed.
	/// </summary>
	public static List<int> buffIdList_A = new List<int>();
	public static List<int> buffIdList_B = new List<int>();

	/// <summary>
	/// Defaults to 25 whenever the entrance or entry response has no bg key.
	/// </summary>
	public static int		cpBgId;
	/// <summary>
	/// Null after an entrance response without "entry". successEntry and successBlockStart always
	/// create a new instance, so after them it is non-null even when the key is missing, and it
	/// keeps the constructor defaults.
	/// </summary>
	public static StatusData		statusData;
	public static PlayingQuest		playinqData;
	public static EndlessMain		mainData;
	public static LastFloor			lastFloor;

	/// <summary>
	/// The three next-reward fields are reset before each next_reward parse. The response flags are
	/// read only inside that block, so without next_reward they stay false and empty.
	/// </summary>
	public static bool		isNextRewardAtSkip;
	public static bool		isNextRewardOpen;
	public static string	NextRewardConditionsText;

	/// <summary>
	/// Set from the entry's bonus_playing at the entrance. successBlockStart reads it to take the
	/// floor from the quest data, and successReturn reads it to choose which sequence to load.
	/// </summary>
	public static bool		isBonusStage;
	public static int		toBonusStage;
	/// <summary>
	/// Server floor counters for the bonus stage. Both become 0 when the entrance response lacks
	/// their keys.
	/// </summary>
	public static int		bonus_max_floor;
	public static int		bonus_now_floor;

	/// <summary>
	/// Block ids are filled only when the entrance response carries a debug key, and only then are
	/// these lists cleared.
	/// </summary>
	public static List<int>	omoteBlockID = new List<int>();
	public static List<int>	uraBlockID = new List<int>();

	/// <summary>
	/// Receiver and message name used by CudtomFunc. Error windows built with the "CudtomFunc"
	/// handler forward through this pair, which stays set until setCustomFuncStatus replaces it.
	/// </summary>
	private static GameObject	funcObj;
	private static string		funcName;

	public Menu_Root		menuRoot;
	public API_Access		apiAcs;

	/// <summary>
	/// Set in Awake, so GoMyself returns the GameObject of the most recently awakened instance.
	/// </summary>
	private static GameObject	goMyself;
	public static GameObject GoMyself{
		get {return goMyself;}
	}

	/// <summary>
	/// startEntrance asks the server for monster data (get_monster = 1) while this dictionary is
	/// null.
	/// </summary>
	private static Dictionary<int, m_unit_monster> unitEndlessMonsterDataMaster = null;
	//--------------------------------------------
	public static void setCustomFuncStatus(GameObject go, string name)
	{
		// Stores the pair that CudtomFunc later uses to call SendMessage. Passing a null object or
		// an empty name makes CudtomFunc do nothing.
		funcObj	= go;
		funcName = name;
	}

	public static int BonusNowFloor()
	{
		// Turns the stored counter into a one-based number, e.g. bonus_now_floor 0 returns 1 and 4
		// returns 5.
		return (bonus_now_floor + 1);
	}

	//================================================================
	//
	//	初期化
	//
	//================================================================
	private void Awake()
	{
		// Caches the GameObject before any Start runs, so GoMyself is available to other scripts
		// as early as possible.
		goMyself = gameObject;
	}

	public override GameObject Initialize()
	{
		// Hands its own GameObject back to the BodyMenuBase caller; no other setup happens here.
		return(gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		// Returns to side 0 and drops ranking rows left over from a previous visit each time the
		// component starts.
		stage_side = 0;
		myRankingDataList.Clear();
	}

	void startDebug()
	{
		// The debug screen shows only the category header and return button, then loads its own
		// prefab.
		MainMenuScript.setUI(	MenuCommon.UI.Categorie	|
								MenuCommon.UI.ReturnButton);
		MainMenuScript.setSubCategoryName("デバッグ");

		menuRoot.loadPrefab("Endless_Debug");
	}

	void startEntrance()
	{
		// Marks the party screen as being in endless mode and not yet a re-entry; successEntrance
		// or successEntry may turn re-entry on later.
		Menu_PartyScript.IsEndless = true;
		Menu_PartyScript.IsEndlessReEntry = false;

		MainMenuScript.changeCategory(MenuCommon.MenuType.Endless);
		MainMenuScript.setUI(MenuCommon.UI.None);
		MainMenuScript.setSubCategoryName("");

		// Hides the scroll bar by making it fully transparent, then deactivates the current prefab
		// and masks input until the entrance response arrives.
		MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>().alpha = 0.0f;

		menuRoot.setActive(null, false);
		showInvalid();

		MainMenuScript.dispMenuInputMaskAlphaOriginal();

		// getM is 1 while the monster master dictionary is null, asking the server to include
		// monster data; otherwise 0 is sent.
		int getM = 0;
		if (unitEndlessMonsterDataMaster == null){
			getM = 1;
		}

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		sendData.Add("get_monster", getM);

		apiAcs.StartAccess(	DefineURL.ENDLESS_ENTRANCE,
							sendData,
							new DelegateSuccess(successEntrance),
							new DelegateFailure(failureEntrance),
							false);
	}

	void successEntrance(Dictionary<string, object> retDat)
	{
		// Parses the entrance response into shared state in a fixed order. Each section resets its
		// target before the optional key is read, so absent keys leave defaults rather than stale
		// data. The final branch either re-enters a run in progress or shows the entrance prefab.
		Dictionary<string, object> returnData = (Dictionary<string, object>)retDat["returnData"];

		// mainData is always a fresh object. Without a "stat" key its fields keep their defaults,
		// with null strings and timestamps.
		mainData = null;
		mainData			= new EndlessMain();
		if (returnData.ContainsKey("stat")){
			Dictionary<string, object> dicStat	= (Dictionary<string, object>)returnData["stat"];
			mainData.eid		= int.Parse(dicStat["eid"].ToString());
			mainData.gid		= int.Parse(dicStat["use_gid"].ToString());
			mainData.title		= dicStat["title"].ToString();
			mainData.omote_file_name = dicStat["title_pict_name_omote"].ToString();
			mainData.ura_file_name   = dicStat["title_pict_name_ura"].ToString();
			mainData.start		= new timeStamp(dicStat["start_date"].ToString());
			mainData.end		= new timeStamp(dicStat["end_date"].ToString());
			// Any end value of 1 or more marks the event as ended; 0 keeps it running.
			mainData.isEnd		= (int.Parse(dicStat["end"].ToString()) >= 1);
			mainData.remtimeText = dicStat["end_time"].ToString();
			// Descriptions may arrive as JSON null. They are checked first because calling
			// ToString on null would throw, and the field is left null instead.
			if (dicStat["description_a"] != null)
			{
				mainData.omote_description = dicStat["description_a"].ToString();
			}
			else
			{
				mainData.omote_description = null;
			}
			if (dicStat["description_b"] != null)
			{
				mainData.ura_description = dicStat["description_b"].ToString();
			}
			else
			{
				mainData.ura_description = null;
			}
		}
		// Cleared before "entry" is parsed, so a response without an entry block is treated as not
		// being on a bonus stage.
		isBonusStage = false;

		statusData = null;
		if (returnData.ContainsKey("entry")){
			statusData = new StatusData();
			Dictionary<string, object> dicEntry	= (Dictionary<string, object>)returnData["entry"];
			statusData.n_side		= int.Parse(dicEntry["n_side"].ToString());
			statusData.n_block		= int.Parse(dicEntry["n_block"].ToString());
			statusData.n_floor		= int.Parse(dicEntry["n_floor"].ToString());
			statusData.m_block_omote= int.Parse(dicEntry["m_block_omote"].ToString());
			statusData.m_floor_omote= int.Parse(dicEntry["m_floor_omote"].ToString());
			statusData.m_block_ura	= int.Parse(dicEntry["m_block_ura"].ToString());
			statusData.m_floor_ura	= int.Parse(dicEntry["m_floor_ura"].ToString());
			statusData.entry		= (int.Parse(dicEntry["entry"].ToString()) == 1);
			// side_open_num keeps the raw count while side_open is true for any value of 1 or
			// more, e.g. side_open 2 gives side_open_num 2 and side_open true.
			statusData.side_open_num= int.Parse(dicEntry["side_open"].ToString());
			statusData.side_open	= (int.Parse(dicEntry["side_open"].ToString()) >= 1);
			statusData.avoid_open	= (int.Parse(dicEntry["avoid_open"].ToString()) == 1);
			statusData.skip_avoid_open = (int.Parse(dicEntry["skip_avoid_open"].ToString()) == 1);
			statusData.is_bonus     = (int.Parse(dicEntry["bonus_playing"].ToString()) == 1);
			isBonusStage = statusData.is_bonus;
		}
		// toBonusStage goes back to 0 at every entrance.
		toBonusStage = 0;

		if (returnData.ContainsKey("first")){
			isFirst		= true;
		}else{
			isFirst		= false;
		}

		// The EP shop list belongs to Menu_ExaBattlia but is rebuilt here, so an entrance without
		// shop_ep leaves it empty.
		Menu_ExaBattlia.ePShopList.Clear();
		if (returnData.ContainsKey("shop_ep")){
			Dictionary<string, object>[] getEpShopInfo	= (Dictionary<string, object>[])returnData["shop_ep"];
			foreach(Dictionary<string, object> epShopInfo in getEpShopInfo){
				Menu_ExaBattlia.ePShop buf = new Menu_ExaBattlia.ePShop();
				buf.id    = int.Parse(epShopInfo["id"].ToString());
				buf.ep    = int.Parse(epShopInfo["ep"].ToString());
				buf.price = int.Parse(epShopInfo["price"].ToString());
				Menu_ExaBattlia.ePShopList.Add(buf);
			}
		}

		itemList.Clear();
		if (returnData.ContainsKey("item")){
			Dictionary<string, object>[]	getItemInfo		= (Dictionary<string, object>[])returnData["item"];
			foreach(Dictionary<string, object> itemInfo in getItemInfo){
				Item buf = new Item();
				buf.id			= (int.Parse(itemInfo["id"].ToString()));
				buf.price		= int.Parse(itemInfo["price"].ToString());
				buf.name		= itemInfo["name"].ToString();
				buf.description	= itemInfo["description"].ToString();
				// Option starts at -1 for every item. startBlockStartData sends it as opt
				// unchanged unless another script updates it first.
				buf.option		= -1;
				buf.valid		= int.Parse(itemInfo["valid"].ToString()) == 1;

				itemList.Add(buf);
			}
		}

		epDefList.Clear();
		if (returnData.ContainsKey("ep_def")){
			Dictionary<string, object>[] getEpInfo	= (Dictionary<string, object>[])returnData["ep_def"];
			foreach(Dictionary<string, object> epInfo in getEpInfo){
			EpDefine buf = new EpDefine();
				buf.id			= (int.Parse(epInfo["id"].ToString()));
				buf.eP			= int.Parse(epInfo["ep_num"].ToString());

				epDefList.Add(buf);
			}
		}

		// playinqData is null when no quest is in progress. useitemList is cleared either way, so
		// it only holds items of the current quest.
		playinqData = null;
		useitemList.Clear();
		if (returnData.ContainsKey("quest")){
			playinqData = new PlayingQuest();
			Dictionary<string, object> dicStat	= (Dictionary<string, object>)returnData["quest"];
			playinqData.n_side		= int.Parse(dicStat["n_side"].ToString());
			playinqData.n_block		= int.Parse(dicStat["n_block"].ToString());
			playinqData.n_floor		= int.Parse(dicStat["n_floor"].ToString());
			playinqData.status		= (ePlayStatus)int.Parse(dicStat["stat"].ToString());

			// The quest's item field is itself a JSON string. It is deserialized a second time and
			// cast to an array of objects, each with an id and opt.
			string var = dicStat["item"].ToString();
			Dictionary<string, object>[] item_setting = (Dictionary<string, object>[])JsonFx.Json.JsonReader.Deserialize(var);

			foreach(Dictionary<string, object> _item_setting in item_setting){
				UseItem buf = new UseItem();
				buf.id    = int.Parse(_item_setting["id"].ToString());
				buf.opt    = int.Parse(_item_setting["opt"].ToString());
				useitemList.Add(buf);
			}
		}

		// The endless quest bonus table is replaced wholesale. Rates that the response does not
		// carry are set to zero, and Add throws if two rows share an id.
		MasterData.UnitQuestBonusEndlessData = null;
		MasterData.UnitQuestBonusEndlessData = new Dictionary<int, m_unit_quest_bonus>();
		if (returnData.ContainsKey("bonus")){
			Dictionary<string, object>[]	getBonusInfo = (Dictionary<string, object>[])returnData["bonus"];
			foreach(Dictionary<string, object> bonusInfo in getBonusInfo){
				m_unit_quest_bonus buf = new m_unit_quest_bonus();
				buf.Id			= int.Parse(bonusInfo["id"].ToString());
				buf.UnitId		= int.Parse(bonusInfo["ui"].ToString());
				buf.ItemType	= int.Parse(bonusInfo["it"].ToString());
				buf.ItemId		= int.Parse(bonusInfo["ii"].ToString());
				buf.HpRate		= float.Parse(bonusInfo["h"].ToString());
				buf.StrRate		= float.Parse(bonusInfo["s"].ToString());
				buf.IntrRate	= float.Parse(bonusInfo["i"].ToString());
				buf.AgiRate		= float.Parse(bonusInfo["a"].ToString());
				buf.LukRate		= float.Parse(bonusInfo["l"].ToString());
				buf.DefRate		= float.Parse(bonusInfo["d"].ToString());
				buf.MdefRate	= float.Parse(bonusInfo["m"].ToString());
				buf.DropRate	= 0.0f;
				buf.GilRate		= 0.0f;
				buf.ExpRate		= 0.0f;
				buf.ElementRate	= 0.0f;
				buf.QuestGid	= 0;
				buf.QuestLv		= 0;
				buf.WeaponId	= int.Parse(bonusInfo["wid"].ToString());
				MasterData.UnitQuestBonusEndlessData.Add(buf.Id, buf);
			}
		}

		// Rebuilds the endless party, items and guest from the response's party block.
		if (returnData.ContainsKey("party")){
			PartyReset((Dictionary<string, object>)returnData["party"]);
		}

		// The guest id and friend flag are replaced only when present, so earlier guest selections
		// otherwise remain.
		if (returnData.ContainsKey("guest")){
			Menu_GuestSelectScript.GuestUserID = uint.Parse(returnData["guest"].ToString());
		}
		if (returnData.ContainsKey("is_friend")){
			Menu_GuestSelectScript.IsGuestFriend = (int.Parse(returnData["is_friend"].ToString()) == 1);
		}

		if (returnData.ContainsKey("entry_ep")){
			entryEp = int.Parse(returnData["entry_ep"].ToString());
		}

		backEpMess = null;
		if (returnData.ContainsKey("back_ep_mess")){
			backEpMess	= returnData["back_ep_mess"].ToString();
		}

		if (returnData.ContainsKey("debug")){
			omoteBlockID.Clear();
			uraBlockID.Clear();
			if (returnData.ContainsKey("omote")){
				Dictionary<string, object>[]	resultData	= (Dictionary<string, object>[])returnData["omote"];
				foreach(Dictionary<string, object> _data in resultData){
					omoteBlockID.Add(int.Parse(_data["block"].ToString()));
				}
			}
			if (returnData.ContainsKey("ura")){
				Dictionary<string, object>[]	resultData	= (Dictionary<string, object>[])returnData["ura"];
				foreach(Dictionary<string, object> _data in resultData){
					uraBlockID.Add(int.Parse(_data["block"].ToString()));
				}
			}
		}

		// Falls back to 25 when the response has no bg key.
		cpBgId = 25;
		if (returnData.ContainsKey("bg")){
			cpBgId = int.Parse(returnData["bg"].ToString());
		}
		if (returnData.ContainsKey("eP")){
			// Updates the shared point counter and sets MenuUINumUpdate so the header numbers are
			// refreshed.
			MenuCommon.UserPoint.FriendPoint = int.Parse(returnData["eP"].ToString());
			MainMenuScript.MenuUINumUpdate = true;
		}

		// bgMode becomes 2 when ufo_bg is absent.
		if (returnData.ContainsKey("ufo_bg")){
			Menu_EndlessUFO.bgMode = int.Parse(returnData["ufo_bg"].ToString());
		}else{
			Menu_EndlessUFO.bgMode = 2;
		}

		notAchievedList.Clear();
		isNextRewardOpen = false;
		isNextRewardAtSkip = false;
		NextRewardConditionsText = string.Empty;
		if (returnData.ContainsKey("next_reward"))
		{
			Dictionary<string, object>[] NextReward = (Dictionary<string, object>[])returnData["next_reward"];

			foreach (Dictionary<string, object> dicNextReward in NextReward)
			{
				// A row with a null reward_script describes one reward in flat fields. Otherwise
				// reward_script is a JSON array whose elements use the short keys t, c, i and q; a
				// script of three elements adds three entries.
				if (dicNextReward["reward_script"] == null)
				{
					RewardData buf = new RewardData();
					buf.reward_text		= dicNextReward["reward_text"].ToString();
					buf.category		= int.Parse(dicNextReward["reward_category"].ToString());
					buf.item_id			= int.Parse(dicNextReward["reward_item_id"].ToString());
					buf.quantity		= int.Parse(dicNextReward["reward_quantity"].ToString());
					notAchievedList.Add(buf);
					Utility.Log("notAchievedList Add " + notAchievedList.Count);
				}
				else
				{
					Dictionary<string, object>[] parent_result = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(dicNextReward["reward_script"].ToString());

					foreach (Dictionary<string, object> dicNextReward_second in parent_result)
					{
						RewardData buf = new RewardData();
						buf.reward_text		= dicNextReward_second["t"].ToString();
						buf.category		= int.Parse(dicNextReward_second["c"].ToString());
						buf.item_id			= int.Parse(dicNextReward_second["i"].ToString());
						buf.quantity		= int.Parse(dicNextReward_second["q"].ToString());
						notAchievedList.Add(buf);
						Utility.Log("notAchievedList Add " + notAchievedList.Count);
					}
				}
			}

			// These flags and the condition text are read only when next_reward exists, and 1 is
			// the only value that sets a flag.
			if (returnData.ContainsKey("next_reward_open"))
			{
				isNextRewardOpen = (int.Parse(returnData["next_reward_open"].ToString()) == 1);
			}
			
			if (returnData.ContainsKey("next_reward_skip"))
			{
				isNextRewardAtSkip = (int.Parse(returnData["next_reward_skip"].ToString()) == 1);
			}

			if(returnData.ContainsKey("next_reward_condition_text")){
				NextRewardConditionsText = returnData["next_reward_condition_text"].ToString();
			}

			Utility.Log("Next Reward Init");
		}

		// クエストボーナスＩＤをリストに入れる
		buffIdList_A.Clear();
		buffIdList_B.Clear();
		if (returnData.ContainsKey("quest_bonus_kind_a"))
		{
			// The bonus kinds arrive as an object array. Each element goes through ToString and
			// int.Parse, so both numeric and string values are accepted.
			foreach (object _value in (object[])returnData["quest_bonus_kind_a"])
			{
				buffIdList_A.Add(int.Parse((_value).ToString()));
			}
		}
		if (returnData.ContainsKey("quest_bonus_kind_b"))
		{
			foreach (object _value in (object[])returnData["quest_bonus_kind_b"])
			{
				buffIdList_B.Add(int.Parse((_value).ToString()));
			}
		}

		bonus_now_floor = 0;
		if (returnData.ContainsKey("bonus_now_floor"))
		{
			bonus_now_floor = int.Parse(returnData["bonus_now_floor"].ToString());
		}

		bonus_max_floor = 0;
		if (returnData.ContainsKey("bonus_max_floor"))
		{
			bonus_max_floor = int.Parse(returnData["bonus_max_floor"].ToString());
		}

		// マスターデータ初期化
		if (MasterData.EndlessSeriesBonusData == null)
			MasterData.EndlessSeriesBonusData = new Dictionary<int, m_endless_series_bonus>();
		// The series bonus dictionary is created once and then cleared at every entrance, so other
		// holders of the same reference see it emptied.
		MasterData.EndlessSeriesBonusData.Clear();

		// The type check means a bonus_chara value that is not an object array leaves the table
		// empty instead of failing the cast. Add throws on a repeated cid.
		if (returnData.ContainsKey("bonus_chara") && returnData["bonus_chara"] is Dictionary<string, object>[])
		{
			Dictionary<string, object>[] dicNextReward = (Dictionary<string, object>[])returnData["bonus_chara"];

			foreach (Dictionary<string, object> dicNextReward_second in dicNextReward)
			{
				m_endless_series_bonus buf = new m_endless_series_bonus();
				buf.Cid = int.Parse(dicNextReward_second["cid"].ToString());
				MasterData.EndlessSeriesBonusData.Add(buf.Cid, buf);
			}
		}

		// An existing entry resumes the run. The party is flagged as re-entry and WaitCharaLoad
		// closes the mask after characters load. Otherwise the mask closes now, resume data is
		// reset and saved, and the entrance prefab loads.
		if (statusData != null && statusData.entry){
			Menu_PartyScript.IsEndlessReEntry = true;
			StartCoroutine("WaitCharaLoad");
		}else{
			closeInvalid();
			MainMenuScript.closeMenuInputMaskAlphaOriginal();
			Menu_PartyScript.IsEndlessReEntry = false;
			QuestResData.resumeBattle = new ResumeData.BattleResume();
			QuestSave.SaveAll(true);

			menuRoot.loadPrefab("Endless_Entrance");
		}

	}

	void failureEntrance(Dictionary<string, object> retDat)
	{
		// Both the indicator mask and the alpha mask opened by startEntrance are closed before the
		// error window is shown.
		closeInvalid();
		MainMenuScript.closeMenuInputMaskAlphaOriginal();

		// HideWindow is the default handler here; getErrorData replaces it for error codes 101,
		// 121 and 222.
		Error	errorData	= getErrorData(retDat, "HideWindow");

		// The window is an OK window showing the error message. This gameObject and
		// errorData.funcName are passed with it, and the remaining arguments carry the fixed
		// button and label settings shared by every failure handler in this class.
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startEventInfo()
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Endless);
		MainMenuScript.setUI(MenuCommon.UI.Categorie	|	MenuCommon.UI.ReturnButton | 
		                     MenuCommon.UI.ScrollBar);
		MainMenuScript.setSubCategoryName("イベント情報");

		menuRoot.setActive(null, false);
		showInvalid();

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		// Event info is requested for the current stage_side.
		sendData.Add("side", stage_side);

		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_EVENTINFO,
			sendData,
			new DelegateSuccess(successEventInfo),
			new DelegateFailure(failureEventInfo),
			false);
	}

	void successEventInfo(Dictionary<string, object> retDat)
	{
		// One response fills both the ranking list and the reward list, and each list is cleared
		// first. A missing key leaves that list empty while the prefab still loads.
		Dictionary<string, object>	returnData	= (Dictionary<string, object>)retDat["returnData"];

		closeInvalid();

		rankingItemList.Clear();
		if (returnData.ContainsKey("ranking")){
			Dictionary<string, object>[]	getRankingInfo = (Dictionary<string, object>[])returnData["ranking"];
			foreach(Dictionary<string, object> rankingInfo in getRankingInfo){
				RankingItem buf		= new RankingItem();
				buf.id				= int.Parse(rankingInfo["ranking_id"].ToString());
				buf.name			= rankingInfo["name"].ToString();
				buf.unit			= rankingInfo["unit"].ToString();
				buf.column			= rankingInfo["chk_column"].ToString();

				rankingItemList.Add(buf);
			}
		}

		rewardItem.Clear();
		if (returnData.ContainsKey("reward")){
			Dictionary<string, object>[]	getRewardInfo = (Dictionary<string, object>[])returnData["reward"];
			foreach(Dictionary<string, object> rewardInfo in getRewardInfo){
				RewardItem buf		= new RewardItem();
				buf.id				= int.Parse(rewardInfo["rid"].ToString());
				buf.title			= rewardInfo["item"].ToString();
				
				rewardItem.Add(buf);
			}
		}
		
		menuRoot.loadPrefab("Endless_EventInfo");
	}

	void failureEventInfo(Dictionary<string, object> retDat)
	{
		closeInvalid();

		Error	errorData	= getErrorData(retDat, "HideWindow");

		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startRankingList()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie	|	MenuCommon.UI.ReturnButton | 
							 MenuCommon.UI.ScrollBar);
		MainMenuScript.setSubCategoryName("ランキング");

		menuRoot.setActive(null, false);
		showInvalid();

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();

		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_RANKING_LIST,
			sendData,
			new DelegateSuccess(successRankingList),
			new DelegateFailure(failureRankingList),
			false);
	}
	
	void successRankingList(Dictionary<string, object> retDat)
	{
		// Unlike the entrance response, returnData here is the array of ranking rows itself, not a
		// dictionary.
		Dictionary<string, object>[]	returnData	= (Dictionary<string, object>[])retDat["returnData"];

		closeInvalid();

		rankingItemList.Clear();
		foreach(Dictionary<string, object> rankingInfo in returnData){
			RankingItem buf		= new RankingItem();
			buf.id				= int.Parse(rankingInfo["ranking_id"].ToString());
			buf.name			= rankingInfo["name"].ToString();
			buf.unit			= rankingInfo["unit"].ToString();
			buf.column			= rankingInfo["chk_column"].ToString();

			rankingItemList.Add(buf);
		}
		
		menuRoot.loadPrefab("Endless_RankingList");
	}

	void failureRankingList(Dictionary<string, object> retDat)
	{
		closeInvalid();

		// On failure the window's button goes back through pushBackButton, unless the error code
		// maps to another handler.
		Error	errorData	= getErrorData(retDat, "pushBackButton");

		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startRanking()
	{
		// No request is made here. The prefab must be loaded before getPrefab can return it, and
		// the component then gets apiAcs and rankingID.
		menuRoot.loadPrefab("Endless_RankingMain");
		GameObject go = menuRoot.getPrefab("Endless_RankingMain");

		go.GetComponent<Menu_EndlessRankingMain>().setData(apiAcs, rankingID);
	}

	//======================================================
	void startMissionList()
	{
		menuRoot.setActive(null, false);
		showInvalid();
		
		MainMenuScript.setUI(MenuCommon.UI.Categorie	|
		                     MenuCommon.UI.ReturnButton	|
							 MenuCommon.UI.ScrollBar);
		MainMenuScript.setSubCategoryName("ミッション");

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		
		sendData.Clear();
		sendData.Add("side", stage_side);
		
		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_MISSION_LIST,
			sendData,
			new DelegateSuccess(successMissionList),
			new DelegateFailure(failureMissionList),
			false);
	}

	
	void successMissionList(Dictionary<string, object> retDat)
	{
		closeInvalid();
		// returnData is the mission array directly. rewardItem is rebuilt from rid and item and
		// feeds the titles used by startMissionPersonalData.
		Dictionary<string, object>[]	returnData = (Dictionary<string, object>[])retDat["returnData"];
		
		rewardItem.Clear();
		foreach(Dictionary<string, object> rewardInfo in returnData){
			RewardItem buf		= new RewardItem();
			buf.id				= int.Parse(rewardInfo["rid"].ToString());
			buf.title			= rewardInfo["item"].ToString();
			
			rewardItem.Add(buf);
		}
		
		menuRoot.loadPrefab("Endless_MissionList");
	}
	
	void failureMissionList(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "pushBackButton");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startMissionRankingList()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie	|	MenuCommon.UI.ReturnButton | 
							 MenuCommon.UI.ScrollBar);
		MainMenuScript.setSubCategoryName("ランキングミッション");

		showInvalid();
		menuRoot.setActive(null, false);

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();

		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_MISSION_RANKING_LIST,
			sendData,
			new DelegateSuccess(successMissionRankingList),
			new DelegateFailure(failureMissionRankingList),
			false);
	}
	
	void successMissionRankingList(Dictionary<string, object> retDat)
	{
		closeInvalid();
		Dictionary<string, object>[]	returnData = (Dictionary<string, object>[])retDat["returnData"];

		// rrList is rebuilt from the response. rrListID must later index into this list.
		rrList.Clear();
		foreach(Dictionary<string, object> result in returnData){
			RankingReward	buf = new RankingReward();

			buf.ranking_id	= int.Parse(result["ranking_id"].ToString());
			buf.name		= result["name"].ToString();
			buf.column		= result["chk_column"].ToString();

			rrList.Add(buf);
		}

		menuRoot.loadPrefab("Endless_MissionRankingList");
	}
	
	void failureMissionRankingList(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "pushBackButton");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startMissionRankingRankList()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie	|	MenuCommon.UI.ReturnButton | 
		                     MenuCommon.UI.ScrollBar);
		// rrListID must be a valid index into the current rrList; its name becomes the screen
		// title and its column is sent.
		MainMenuScript.setSubCategoryName(rrList[rrListID].name);

		showInvalid();
		menuRoot.setActive(null, false);

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		sendData.Add("chk_column", rrList[rrListID].column);

		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_MISSION_RANKING_RANK_LIST,
			sendData,
			new DelegateSuccess(successMissionRankingRankList),
			new DelegateFailure(failureMissionRankingRankList),
			false);
	}

	void successMissionRankingRankList(Dictionary<string, object> retDat)
	{
		closeInvalid();
		Dictionary<string, object>[]	returnData = (Dictionary<string, object>[])retDat["returnData"];
		
		rrRankList.Clear();
		foreach(Dictionary<string, object> result in returnData){
			RankingRewardRank	buf = new RankingRewardRank();

			buf.upper		= int.Parse(result["upper_order"].ToString());
			buf.lower		= int.Parse(result["lower_order"].ToString());
			// Equal bounds give a single rank label, e.g. upper 1 and lower 1 gives "1位", while
			// upper 4 and lower 10 gives "4位～10位".
			if (buf.upper == buf.lower){
				buf.name	= buf.upper + "位";
			}else{
				buf.name	= buf.upper + "位～" + buf.lower + "位";
			}

			rrRankList.Add(buf);
		}

		menuRoot.loadPrefab("Endless_MissionRankingRankList");
	}

	
	void failureMissionRankingRankList(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "pushBackButton");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}


	//======================================================
	void startMissionRankingData()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie	|	MenuCommon.UI.ReturnButton | 
		                     MenuCommon.UI.ScrollBar);
		// The label built in successMissionRankingRankList becomes the title, and its bounds are
		// sent along with the column selected in rrList.
		MainMenuScript.setSubCategoryName(rrRankList[rrRankListID].name);

		showInvalid();
		menuRoot.setActive(null, false);

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		sendData.Add("chk_column", rrList[rrListID].column);
		sendData.Add("upper", rrRankList[rrRankListID].upper);
		sendData.Add("lower", rrRankList[rrRankListID].lower);
		
		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_MISSION_RANKING_DATA,
			sendData,
			new DelegateSuccess(successMissionRankingData),
			new DelegateFailure(failureMissionRankingData),
			false);
	}

	void successMissionRankingData(Dictionary<string, object> retDat)
	{
		closeInvalid();
		Dictionary<string, object>[]	returnData = (Dictionary<string, object>[])retDat["returnData"];
		
		rewardList.Clear();
		foreach(Dictionary<string, object> result in returnData){
			// Flat rows become one RewardData each. Script rows produce one entry per script
			// element, each repeating the parent's id, title, conditions and description, so ids
			// can repeat in rewardList.
			if (result["reward_script"] == null)
			{
				RewardData buf = new RewardData();

				buf.id = int.Parse(result["id"].ToString());
				buf.title = result["title"].ToString();
				buf.conditions_text = result["conditions_text"].ToString();
				buf.reward_text = result["reward_text"].ToString();
				buf.description = result["description"].ToString();
				buf.category = int.Parse(result["reward_category"].ToString());
				buf.item_id = int.Parse(result["reward_item_id"].ToString());
				buf.quantity = int.Parse(result["reward_quantity"].ToString());
				buf.isClear = false;
				rewardList.Add(buf);
			}
			else
			{
				Dictionary<string, object>[] parent_result = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(result["reward_script"].ToString());

				foreach (Dictionary<string, object> second_result in parent_result)
				{
					RewardData buf = new RewardData();

					buf.id = int.Parse(result["id"].ToString());
					buf.title = result["title"].ToString();
					buf.conditions_text = result["conditions_text"].ToString();
					buf.reward_text = second_result["t"].ToString();
					buf.description = result["description"].ToString();
					buf.category = int.Parse(second_result["c"].ToString());
					buf.item_id = int.Parse(second_result["i"].ToString());
					buf.quantity = int.Parse(second_result["q"].ToString());
					buf.isClear = false;
					rewardList.Add(buf);
				}
			}
		}
		
		menuRoot.loadPrefab("Endless_MissionData");
	}
	
	
	void failureMissionRankingData(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "pushBackButton");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startMissionPersonalData()
	{
		MainMenuScript.setUI(MenuCommon.UI.Categorie	|	MenuCommon.UI.ReturnButton | 
		                     MenuCommon.UI.ScrollBar);
		// missionListID must index into the rewardItem list filled by the mission list or event
		// info response.
		MainMenuScript.setSubCategoryName(rewardItem[missionListID].title);

		showInvalid();
		menuRoot.setActive(null, false);

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		sendData.Add("side", stage_side);
		
		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_MISSION_PERSONAL_DATA,
			sendData,
			new DelegateSuccess(successMissionPersonalData),
			new DelegateFailure(failureMissionPersonalData),
			false);
	}
	
	void successMissionPersonalData(Dictionary<string, object> retDat)
	{
		closeInvalid();
		Dictionary<string, object>	returnData	= (Dictionary<string, object>)retDat["returnData"];
		// Unlike the other optional keys, "reward" is required here; the cast throws if it is
		// missing.
		Dictionary<string, object>[] missionInfo = (Dictionary<string, object>[])returnData["reward"];
		
		rewardList.Clear();
		foreach (Dictionary<string, object> result in missionInfo)
		{
			if (result["reward_script"] == null)
			{
				RewardData buf = new RewardData();

				buf.id = int.Parse(result["id"].ToString());
				buf.title = result["title"].ToString();
				buf.conditions_text = result["conditions_text"].ToString();
				buf.reward_text = result["reward_text"].ToString();
				buf.description = result["description"].ToString();
				buf.category = int.Parse(result["reward_category"].ToString());
				buf.item_id = int.Parse(result["reward_item_id"].ToString());
				buf.quantity = int.Parse(result["reward_quantity"].ToString());
				buf.isClear = false;
				rewardList.Add(buf);
			}
			else
			{
				Dictionary<string, object>[] parent_result = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(result["reward_script"].ToString());

				foreach (Dictionary<string, object> second_result in parent_result)
				{
					RewardData buf = new RewardData();

					buf.id = int.Parse(result["id"].ToString());
					buf.title = result["title"].ToString();
					buf.conditions_text = result["conditions_text"].ToString();
					buf.reward_text = second_result["t"].ToString();
					buf.description = result["description"].ToString();
					buf.category = int.Parse(second_result["c"].ToString());
					buf.item_id = int.Parse(second_result["i"].ToString());
					buf.quantity = int.Parse(second_result["q"].ToString());
					buf.isClear = false;
					rewardList.Add(buf);
				}
			}
		}

		// Marks every reward whose id equals any achieve_id. Expanded script entries share their
		// parent's id, so all rewards from one mission are marked cleared together.
		if (returnData.ContainsKey("achieve"))
		{
			Dictionary<string, object>[]	achieveData = (Dictionary<string, object>[])returnData["achieve"];
			foreach (RewardData reward in rewardList){
				foreach (Dictionary<string, object> achieve in achieveData)
				{
					int key = int.Parse(achieve["achieve_id"].ToString());
					if (key == reward.id)
					{
						reward.isClear = true;
					}
				}
			}
		}
		
		Utility.Log("Endless Endless_MissionData Start");
		menuRoot.loadPrefab("Endless_MissionData");
	}
	
	
	void failureMissionPersonalData(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "HideWindow");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startEntry()
	{
		// Sends the side, the guest id and a JSON description of the guest. GuestDataToJson reads
		// GuestCharacterData and GuestItem, so both must be set before this runs.
		MainMenuScript.setUI(MenuCommon.UI.None);

		menuRoot.setActive(null, false);
		showInvalid();

		MainMenuScript.dispMenuInputMaskAlphaOriginal();

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		sendData.Add("side", stage_side);
		sendData.Add("guest", Menu_GuestSelectScript.GuestUserID.ToString());
		sendData.Add("guestinfo", GuestDataToJson());

		apiAcs.StartAccess(
			DefineURL.ENDLESS_ENTRY,
			sendData,
			new DelegateSuccess(successEntry),
			new DelegateFailure(failureEntry),
			false);
	}

	void successEntry(Dictionary<string, object> retDat)
	{
		Dictionary<string, object>	returnData	= (Dictionary<string, object>)retDat["returnData"];
		
		// statusData is always replaced. Without an entry block every field keeps its constructor
		// default. is_bonus is not read here, so it stays false.
		statusData = new StatusData();
		if (returnData.ContainsKey("entry")){
			Dictionary<string, object> entryInfo = (Dictionary<string, object>)returnData["entry"];
			statusData.n_side		= int.Parse(entryInfo["n_side"].ToString());
			statusData.n_block		= int.Parse(entryInfo["n_block"].ToString());
			statusData.n_floor		= int.Parse(entryInfo["n_floor"].ToString());
			statusData.m_block_omote= int.Parse(entryInfo["m_block_omote"].ToString());
			statusData.m_floor_omote= int.Parse(entryInfo["m_floor_omote"].ToString());
			statusData.m_block_ura	= int.Parse(entryInfo["m_block_ura"].ToString());
			statusData.m_floor_ura	= int.Parse(entryInfo["m_floor_ura"].ToString());
			statusData.entry		= (int.Parse(entryInfo["entry"].ToString()) == 1);
			statusData.side_open_num= int.Parse(entryInfo["side_open"].ToString());
			statusData.side_open	= (int.Parse(entryInfo["side_open"].ToString()) >= 1);
			statusData.avoid_open	= (int.Parse(entryInfo["avoid_open"].ToString()) == 1);
			statusData.skip_avoid_open	= (int.Parse(entryInfo["skip_avoid_open"].ToString()) == 1);
		}
		
		// Re-entry is flagged only when the response brings a party to rebuild.
		Menu_PartyScript.IsEndlessReEntry = false;
		if (returnData.ContainsKey("party")){
			PartyReset((Dictionary<string, object>)returnData["party"]);
			Menu_PartyScript.IsEndlessReEntry = true;
		}
		
		if (returnData.ContainsKey("guest")){
			Menu_GuestSelectScript.GuestUserID = uint.Parse(returnData["guest"].ToString());
		}
		if (returnData.ContainsKey("is_friend")){
			Menu_GuestSelectScript.IsGuestFriend = (int.Parse(returnData["is_friend"].ToString()) == 1);
		}
		
		cpBgId = 25;
		if (returnData.ContainsKey("bg")){
			cpBgId = int.Parse(returnData["bg"].ToString());
		}
		
		notAchievedList.Clear();
		isNextRewardOpen = false;
		isNextRewardAtSkip = false;
		NextRewardConditionsText = string.Empty;
		if (returnData.ContainsKey("next_reward"))
		{
			Dictionary<string, object>[] NextReward = (Dictionary<string, object>[])returnData["next_reward"];
			
			foreach (Dictionary<string, object> dicNextReward in NextReward)
			{
				if (dicNextReward["reward_script"] == null)
				{
					RewardData buf = new RewardData();
					buf.reward_text		= dicNextReward["reward_text"].ToString();
					buf.category		= int.Parse(dicNextReward["reward_category"].ToString());
					buf.item_id			= int.Parse(dicNextReward["reward_item_id"].ToString());
					buf.quantity		= int.Parse(dicNextReward["reward_quantity"].ToString());
					notAchievedList.Add(buf);
					Utility.Log("notAchievedList Add " + notAchievedList.Count);
				}
				else
				{
					Dictionary<string, object>[] parent_result = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(dicNextReward["reward_script"].ToString());

					foreach (Dictionary<string, object> dicNextReward_second in parent_result)
					{
						RewardData buf = new RewardData();
						buf.reward_text		= dicNextReward_second["t"].ToString();
						buf.category		= int.Parse(dicNextReward_second["c"].ToString());
						buf.item_id			= int.Parse(dicNextReward_second["i"].ToString());
						buf.quantity		= int.Parse(dicNextReward_second["q"].ToString());
						notAchievedList.Add(buf);
						Utility.Log("notAchievedList Add " + notAchievedList.Count);
					}
				}
			}

			if (returnData.ContainsKey("next_reward_open"))
			{
				isNextRewardOpen = (int.Parse(returnData["next_reward_open"].ToString()) == 1);
			}
			
			if (returnData.ContainsKey("next_reward_skip"))
			{
				isNextRewardAtSkip = (int.Parse(returnData["next_reward_skip"].ToString()) == 1);
			}

			if(returnData.ContainsKey("next_reward_condition_text")){
				NextRewardConditionsText = returnData["next_reward_condition_text"].ToString();
			}
			
			Utility.Log("Next Reward Init");
		}
		
		// The mask opened by startEntry is closed by WaitCharaLoad once characters have finished
		// loading, not here.
		StartCoroutine("WaitCharaLoad");
	}

	void failureEntry(Dictionary<string, object> retDat)
	{
		closeInvalid();
		MainMenuScript.closeMenuInputMaskAlphaOriginal();

		Error	errorData	= getErrorData(retDat, "HideWindow");

		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startBlockStartData()
	{
		showInvalid();

		// useitemList is rebuilt from itemList so the id and option of every item are serialized
		// into the "items" field.
		useitemList.Clear();
		string var = string.Empty;
		foreach (Item _item in itemList){
			UseItem buf = new UseItem();
			buf.id = _item.id;
			buf.opt = _item.option;
			useitemList.Add(buf);
		}
		var = JsonFx.Json.JsonWriter.Serialize(useitemList);

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		sendData.Add("guest_id", Menu_GuestSelectScript.GuestUserID.ToString());
		sendData.Add("items", var);

		apiAcs.StartAccess(
			DefineURL.ENDLESS_BLOCK_START,
			sendData,
			new DelegateSuccess(successBlockStart),
			new DelegateFailure(failureBlockStart),
			false);
	}

	void successBlockStart(Dictionary<string, object> retDat)
	{
		closeInvalid();

		Dictionary<string, object>	returnData	= (Dictionary<string, object>)retDat["returnData"];

		// playinqData is a non-null default even without a quest block, so the bonus-stage branch
		// below can read it safely.
		playinqData = null;
		playinqData = new PlayingQuest();
		useitemList.Clear();

		if (returnData.ContainsKey("quest")){
			playinqData = new PlayingQuest();
			Dictionary<string, object> dicStat = (Dictionary<string, object>)returnData["quest"];
			playinqData.n_side = int.Parse(dicStat["n_side"].ToString());
			playinqData.n_block = int.Parse(dicStat["n_block"].ToString());
			playinqData.n_floor = int.Parse(dicStat["n_floor"].ToString());
			playinqData.status = (ePlayStatus)int.Parse(dicStat["stat"].ToString());
			
			string var = dicStat["item"].ToString();
			Dictionary<string, object>[] item_setting = (Dictionary<string, object>[])JsonFx.Json.JsonReader.Deserialize(var);
			
			foreach (Dictionary<string, object> _item_setting in item_setting)
			{
				UseItem buf = new UseItem();
				buf.id = int.Parse(_item_setting["id"].ToString());
				buf.opt = int.Parse(_item_setting["opt"].ToString());
				useitemList.Add(buf);
			}
		}

		// Only the position and side fields are parsed here. The avoid and bonus flags keep their
		// defaults in this fresh object.
		statusData = new StatusData();
		if (returnData.ContainsKey("entry")){
			Dictionary<string, object> dicEntry	= (Dictionary<string, object>)returnData["entry"];
			statusData.n_side		= int.Parse(dicEntry["n_side"].ToString());
			statusData.n_block		= int.Parse(dicEntry["n_block"].ToString());
			statusData.n_floor		= int.Parse(dicEntry["n_floor"].ToString());
			statusData.m_block_omote= int.Parse(dicEntry["m_block_omote"].ToString());
			statusData.m_floor_omote= int.Parse(dicEntry["m_floor_omote"].ToString());
			statusData.m_block_ura	= int.Parse(dicEntry["m_block_ura"].ToString());
			statusData.m_floor_ura	= int.Parse(dicEntry["m_floor_ura"].ToString());
			statusData.entry		= (int.Parse(dicEntry["entry"].ToString()) == 1);
			statusData.side_open_num= int.Parse(dicEntry["side_open"].ToString());
			statusData.side_open	= (int.Parse(dicEntry["side_open"].ToString()) >= 1);
		}

		// On a bonus stage the floor from the quest overrides the entry floor. Without a quest
		// block the default 0 is copied.
		if (isBonusStage)
		{
			statusData.n_floor = playinqData.n_floor;
		}

		// This response uses the key "ep", while the entrance response uses "eP", for the same
		// shared point counter.
		if (returnData.ContainsKey("ep")){
			MenuCommon.UserPoint.FriendPoint = int.Parse(returnData["ep"].ToString());
			MainMenuScript.MenuUINumUpdate = true;
		}

		BattleDataInit(retDat);
	}

	void failureBlockStart(Dictionary<string, object> retDat)
	{
		closeInvalid();

		// Failures here dismiss through CudtomFunc, which forwards to the object and message
		// stored by setCustomFuncStatus.
		Error	errorData	= getErrorData(retDat, "CudtomFunc");

		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startReturn()
	{
		showInvalid();
		
		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		
		apiAcs.StartAccess(
			DefineURL.ENDLESS_RETURN,
			sendData,
			new DelegateSuccess(successReturn),
			new DelegateFailure(failureReturn),
			false);
	}
	
	void successReturn(Dictionary<string, object> retDat)
	{
		closeInvalid();

		// Any window that is still open is hidden before scene changes begin.
		Utility.HideUtilityWindow();

		Dictionary<string, object>	returnData	= (Dictionary<string, object>)retDat["returnData"];


		// achieveList is rebuilt from this response's achieve block for the result screens.
		SetAchiveData(returnData);

		// lastFloor is always replaced. Its strings stay null when last_floor is absent.
		lastFloor = new LastFloor();
		if (returnData.ContainsKey("last_floor")){
			Dictionary<string, object>	dicInfo = (Dictionary<string, object>)returnData["last_floor"];
			lastFloor.floorNum = dicInfo["n"].ToString();
			lastFloor.maxFloorNum = dicInfo["m"].ToString();
		}

		Menu_EndlessEnd.isReturn = true;
		MenuCommon.isGotoEndless = true;
		// On a bonus stage with a drop_item key, the drop results are built and the quest clear
		// sequence loads. A bonus stage without drops plays the UFO event, and a normal stage goes
		// to the endless end sequence.
		if (isBonusStage)
		{
			if (returnData.ContainsKey("drop_item"))
			{
				QuestResData.InitializeWork();
				QuestResData.dropData.Reset();
				
				GameResData.questData = new GameResData.QuestData(1);
				GameResData.questData.groupTitle = "蜃気楼ボーナス";
				
				Quest_clear.SetDropItem(returnData);
				QuestResData.SetItemResult();
				QuestResData.QuestClearDataInit(false);
				SeqList.QuestClear.EntryLoading();
			}
			else
			{
				Menu_EndlessUFO.InitAnim(1);
				SeqList.Endless_UFOEvent.EntryLoading();
			}
		}
		else
		{
			SeqList.Endless_End.EntryLoading();
		}
	}

	void failureReturn(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "CudtomFunc");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}
	
	//======================================================
	void startDebugEntry()
	{
		showInvalid();
		
		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		// Sends the side and block chosen on the debug screen. The response is handled by the
		// debug battle data callbacks.
		sendData.Add("side", Menu_EndlessDebug.Side);
		sendData.Add("block", Menu_EndlessDebug.Block);
		
		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_DEBUG_BATTLE_DATA,
			sendData,
			new DelegateSuccess(successDebugBattleData),
			new DelegateFailure(failureDebugBattleData),
			false);
	}
	
	void successDebugEntry(Dictionary<string, object> retDat)
	{
		closeInvalid();
	}
	
	void failureDebugEntry(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "pushBackButton");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}
	
	//======================================================
	void startDebugBattleData()
	{
		showInvalid();
		
		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		sendData.Add("side", Menu_EndlessDebug.Side);
		sendData.Add("block", Menu_EndlessDebug.Block);
		sendData.Add("guest_id", Menu_GuestSelectScript.GuestUserID.ToString());
		
		apiAcs.StartAccess(
			DefineURL.ENDLESS_GET_DEBUG_BATTLE_DATA,
			sendData,
			new DelegateSuccess(successDebugBattleData),
			new DelegateFailure(failureDebugBattleData),
			false);
	}
	
	void successDebugBattleData(Dictionary<string, object> retDat)
	{
		closeInvalid();

		useitemList.Clear();
		// Creates five placeholder items with ids 0 to 4, each with option -1, in place of a real
		// item selection.
		for (int i = 0; i < 5; ++i){
			UseItem buf		= new UseItem();
			buf.id			= i;
			buf.opt			= -1;
			useitemList.Add(buf);
		}

		// Status and quest data are set to the debug side and block at floor 0 in AtBattle state,
		// so BattleDataInit sees a battle in progress.
		statusData = new StatusData();
		statusData.n_side	= Menu_EndlessDebug.Side;
		statusData.n_block	= Menu_EndlessDebug.Block;
		statusData.n_floor	= 0;

		playinqData			= new PlayingQuest();
		playinqData.n_side	= Menu_EndlessDebug.Side;
		playinqData.n_block	= Menu_EndlessDebug.Block;
		playinqData.n_floor	= 0;
		playinqData.status	= ePlayStatus.AtBattle;

		BattleDataInit(retDat);
	}
	
	void failureDebugBattleData(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "pushBackButton");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}

	//======================================================
	void startTestBlockStartData()
	{
		showInvalid();
		
		// Uses a local list, so useitemList is left unchanged, unlike startBlockStartData.
		List<UseItem> useItem = new List<UseItem>();
		useItem.Clear();
		string var = string.Empty;
		foreach (Item _item in itemList){
			UseItem buf = new UseItem();
			buf.id		= _item.id;
			buf.opt		= _item.option;
			useItem.Add(buf);
		}
		var = JsonFx.Json.JsonWriter.Serialize(useItem);
		
		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Clear();
		sendData.Add("guest_id", Menu_GuestSelectScript.GuestUserID.ToString());
		sendData.Add("items", var);
		
		apiAcs.StartAccess(
			DefineURL.ENDLESS_BLOCK_START,
			sendData,
			new DelegateSuccess(successTestBlockStart),
			new DelegateFailure(failureTestBlockStart),
			false);
	}
	
	void successTestBlockStart(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		// isTest makes BattleDataInit load the test sequence instead of starting the quest.
		BattleDataInit(retDat, true);
	}
	
	void failureTestBlockStart(Dictionary<string, object> retDat)
	{
		closeInvalid();
		
		Error	errorData	= getErrorData(retDat, "pushBackButton");
		
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.OK,
			errorData.message,
			Vector2.zero,
			gameObject,
			errorData.funcName,
			"はい",
			null,
			null,
			"いいえ",
			false,
			"プレミアムメモリアを返喚する",
			true);
	}
	
	//======================================================
	void BattleDataInit(Dictionary<string, object> retDat, bool isTest = false)
	{
		// Resets player work data, then loads quest headers, battles, monster stats, drops,
		// steals, gil, elements and premium asset versions into shared battle state. It finishes
		// by starting the quest, or the test sequence when isTest is set. questData, battleData,
		// questRoot, dropData, gilData and eleData are required keys.
		GameResData.PlayerWorkInit();
		statusUpRate = 1.0f;
		
		Dictionary<string, object>	returnData	= (Dictionary<string, object>)retDat["returnData"];

		// Percentage boosts for monster HP and attack, both 0 when upper_rate is absent.
		float statusupEleHp = 0.0f;
		float statusupEleAtk = 0.0f;
		if (returnData.ContainsKey("upper_rate"))
		{
			Dictionary<string, object>	dicInfo = (Dictionary<string, object>)returnData["upper_rate"];
			statusupEleHp = float.Parse(dicInfo["hp"].ToString());
			statusupEleAtk = float.Parse(dicInfo["atk"].ToString());
			Utility.Log("various rate log id=" + dicInfo["id"].ToString());
		}

		if (returnData.ContainsKey("used_pict_ep"))
		{
			// Only a value of 1 sets isGetPictroEp, and the flag is left untouched when the key is
			// missing.
			QuestResData.isGetPictroEp = Convert.ToInt32(returnData["used_pict_ep"]) == 1;
		}
		
		Dictionary<string, object>	questData	= (Dictionary<string, object>)returnData["questData"];
		Dictionary<string, object>[]		getCommentData = (Dictionary<string, object>[])returnData["battleData"];

		// When a battle is being resumed, the existing quest data object is kept and only its
		// fields are overwritten below.
		if (!QuestResData.resumeBattle.IsPlaying){
			GameResData.questData = new GameResData.QuestData(0);
		}

		GameResData.questData.isExa			= false;
		GameResData.questData.groupId		= 0;
		GameResData.questData.lv			= 0;
		GameResData.questData.groupTitle	= questData["g_title"].ToString();
		GameResData.questData.questTitle	= questData["q_title"].ToString();
		GameResData.questData.questText		= questData["q_text"].ToString();
		GameResData.questData.questTextEd	= questData["q_text2"].ToString();
		GameResData.questData.userExp		= 0;
		GameResData.questData.picDifficulty	= int.Parse(questData["pic_diff"].ToString());
		GameResData.questData.bgm			= int.Parse(questData["bgm"].ToString());
		GameResData.questData.itemType		= 0;
		GameResData.questData.itemId		= 0;
		
		if (MasterData.QuestBattleEndlessData != null)
			MasterData.QuestBattleEndlessData = null;
		// The endless battle table is rebuilt on every call. Add throws if two battles share a
		// bid.
		MasterData.QuestBattleEndlessData = new Dictionary<int, m_quest_battle>();
		foreach(Dictionary<string, object> data in getCommentData){
			m_quest_battle	work		= new m_quest_battle();
			work.Bid		= int.Parse(data["bid"].ToString());
			work.Kind		= int.Parse(data["kind"].ToString());
			work.Bg			= int.Parse(data["bg"].ToString());
			work.Prize		= int.Parse(data["prize"].ToString());
			work.Bgm		= int.Parse(data["bgm"].ToString());
			work.SortType	= int.Parse(data["dsort_type"].ToString());
			work.Element[0]	= 0;
			work.Element[1]	= 0;
			work.Element[2]	= 0;
			work.Element[3]	= 0;
			work.Element[4]	= 0;
			work.Element[5]	= 0;
			work.Gil		= 0;

			// Each battle has six monster and position slots, read from the keys monster0 to
			// monster5 and position0 to position5.
			for (int i = 0; i < 6; ++i){
				work.Monster[i]  = int.Parse(data["monster" + i].ToString());
				work.Position[i] = int.Parse(data["position" + i].ToString());
			}
			
			MasterData.QuestBattleEndlessData.Add(work.Bid, work);
		}
		
		MasterData.UnitEndlessMonsterData = null;
		// The monster table is emptied first, so without battle_master the scaling loop below
		// finds nothing to change.
		MasterData.UnitEndlessMonsterData = new Dictionary<int, m_unit_monster>();
		if (returnData.ContainsKey("battle_master")){
			MasterData.updateBattleMaster((Dictionary<string, object>)returnData["battle_master"], true);
		}
		foreach (m_unit_monster _monster in MasterData.UnitEndlessMonsterData.Values){
			// Adds a truncated percentage to each stat, e.g. HP 333 with hp rate 10 gives 333 +
			// (int)33.3 = 366, and Atk 1000 with atk rate 15 gives 1150.
			_monster.HP   = _monster.HP   + (int)((_monster.HP * statusupEleHp) / 100.0f);
			_monster.Atk  = _monster.Atk  + (int)((_monster.Atk * statusupEleAtk) / 100.0f);
		}
		
		string[] questRoot = (string[])returnData["questRoot"];
		GameResData.questData.rootId = questRoot;

		// クエストボーナスフラグをＯＮに
		MainMenuScript.isQuestBonus = true;
		// Set just before the party refresh so the refresh runs with the quest bonus flag on.
		MainMenuScript.QuestPartyUpdate(false);

		// The outer array is indexed by battle and the inner by drop slot, and values are written
		// into the existing questBattleData slots. A false drop flag sets none, while true leaves
		// the slot's previous drop value.
		Dictionary<string, object>[][]	dropData	= (Dictionary<string, object>[][])returnData["dropData"];
		int index1 = 0;
		foreach (Dictionary<string, object>[] _dropData in dropData){
			int index2 = 0;
			foreach (Dictionary<string, object> drop in _dropData){
				Int32	drop_item_id		= Convert.ToInt32(drop["drop_item_id"]);
				Int32	drop_item_type		= Convert.ToInt32(drop["drop_item_type"]);
				Int32	drop_item_num		= Convert.ToInt32(drop["drop_item_num"]);
				bool	drop_item_drop		= Convert.ToBoolean(drop["drop_drop"]);
				
				GameResData.questBattleData[index1].dropData[index2].itemId   = drop_item_id;
				GameResData.questBattleData[index1].dropData[index2].itemType = drop_item_type;
				GameResData.questBattleData[index1].dropData[index2].itemNum  = drop_item_num;
				if (drop_item_drop == false){
					GameResData.questBattleData[index1].dropData[index2].drop = Define.eDrop.none;
				}
				
				string name = string.Empty;
				// The display name comes from the master table for the item type. Types not listed
				// keep an empty name, and a missing id makes the dictionary lookup throw.
				switch((Define.eItemType)drop_item_type){
				case Define.eItemType.weapon:
					m_unit_weapon	weaponMaster	= MasterData.UnitWeaponData[drop_item_id];
					name = weaponMaster.Name;
					break;
				case Define.eItemType.ability:
					m_unit_ability	abilityMaster	= MasterData.UnitAbilityData[drop_item_id];
					name = abilityMaster.Name;
					break;
				case Define.eItemType.material:
					m_unit_material	materialMaster	= MasterData.UnitMaterialData[drop_item_id];
					name = materialMaster.Name;
					break;
				case Define.eItemType.plate:
					m_unit_character	characterMaster	= MasterData.UnitCharacterData[drop_item_id];
					name = characterMaster.Name;
					break;
				case Define.eItemType.stock:
					m_unit_stock characterStock = MasterData.UnitStockData[drop_item_id];
					name = characterStock.Name;
					break;
				}
				GameResData.questBattleData[index1].dropData[index2].itemName = name;
				
				index2++;
			}
			index1++;
		}
		
		// stealItem is always a new list. It stays empty when dropSteal is missing or null.
		QuestResData.stealItem = new List<QuestResData.DropItem>();
		if (returnData.ContainsKey("dropSteal")
			&& returnData["dropSteal"] != null)
		{
			Dictionary<string, object>[][] dropSteal = (Dictionary<string, object>[][])returnData["dropSteal"];
			if (dropSteal != null)
			{
				foreach (Dictionary<string, object>[] _dropSteal in dropSteal)
				{
					foreach (Dictionary<string, object> item in _dropSteal)
					{
						Int32 drop_item_id = Convert.ToInt32(item["drop_item_id"]);
						Int32 drop_item_type = Convert.ToInt32(item["drop_item_type"]);
						
						QuestResData.DropItem drop_item = new QuestResData.DropItem();
						drop_item.id = drop_item_id;
						drop_item.type = drop_item_type;

						string name = string.Empty;
						// Steal names only cover weapons, abilities and materials; other types get
						// an empty name.
						switch ((Define.eItemType)drop_item_type)
						{
							case Define.eItemType.weapon:
								m_unit_weapon weaponMaster = MasterData.UnitWeaponData[drop_item_id];
								name = weaponMaster.Name;
								break;
							case Define.eItemType.ability:
								m_unit_ability abilityMaster = MasterData.UnitAbilityData[drop_item_id];
								name = abilityMaster.Name;
								break;
							case Define.eItemType.material:
								m_unit_material materialMaster = MasterData.UnitMaterialData[drop_item_id];
								name = materialMaster.Name;
								break;
							default:
								break;
						}

						drop_item.name = name;

						QuestResData.stealItem.Add(drop_item);

					}
				}
			}
		}

		// Marks the drop data as prepared once both the drop and steal tables are filled.
		QuestResData.isDropSet = true;

		// One gil value per battle, written in order into the matching questBattleData slot.
		int[]	getGil	= (int[])returnData["gilData"];
		for (int i = 0; i < getGil.Length; ++i){
			GameResData.questBattleData[i].gil = getGil[i];
		}
		// Each battle's element array must hold at least six values, which are copied into element
		// 0 to 5.
		int[][] getEleData = (int[][])returnData["eleData"];
		for (int i = 0; i < getEleData.Length; ++i){
			int[] eleData = getEleData[i];
			for (int j = 0; j < 6; ++j){
				GameResData.questBattleData[i].element[j] = eleData[j];
			}
		}

		GameResData.questData.eventGil = 0;
		GameResData.questData.eventExp = 0;
		GameResData.questData.eventEle = 0;

		MenuCommon.isGotoEndless = true;
		MenuCommon.isGotoExabattlia = false;

		MainMenuScript.MenuUINumUpdate = true;
		Menu_QuestScript.SelectMapID = -1;
		
		// Five premium asset slots start with an empty directory and version 0. When psver is
		// present it must contain at least five entries.
		MenuCommon.PremiumAssetVer[]	premiumAsset	= new MenuCommon.PremiumAssetVer[5];
		for (int i = 0; i < 5; ++i){
			premiumAsset[i]			= new MenuCommon.PremiumAssetVer();
			premiumAsset[i].Directory	= string.Empty;
			premiumAsset[i].Version		= 0;
		}
		//-----
		if (returnData.ContainsKey("psver")){
			Dictionary<string, object>[] dicPremiumAsset	= (Dictionary<string, object>[])returnData["psver"];
			for (int i = 0; i < 5; ++i){
				premiumAsset[i].Directory	= Convert.ToString(dicPremiumAsset[i]["dir"]);
				premiumAsset[i].Version		= Convert.ToInt32(dicPremiumAsset[i]["ver"]);
			}
		}
		
		// Players that are null are skipped, so the slot i asset version goes only to an existing
		// player i.
		for (int i = 0; i < 5; ++i){
			if (GameResData.player[i] == null)
				continue;
			GameResData.player[i].premiumData.assetversion = premiumAsset[i];
		}
		
		if (!isTest){
			Menu_PartyScript.gotoQuest();
		}else{
			SeqList.EndleseTest.EntryLoading();
		}
	}

	private void PartyReset(Dictionary<string, object> partyDat)
	{
		// Rebuilds the endless user unit and item data from scratch. The five party keys are
		// required, and g_charas must hold at least one entry, since the guest character comes
		// from its first element.
		Dictionary<string, object>	party = (Dictionary<string, object>)partyDat["u_party_setting"];
		Dictionary<string, object>[]	charaData = (Dictionary<string, object>[])partyDat["u_charas"];
		Dictionary<string, object>[]	itemData = (Dictionary<string, object>[])partyDat["u_items"];
		Dictionary<string, object>[]	guestCharaData = (Dictionary<string, object>[])partyDat["g_charas"];
		Dictionary<string, object>[]	guestItemData = (Dictionary<string, object>[])partyDat["g_items"];

		MenuCommon.UserUnit_Endless = null;
		MenuCommon.UserUnit_Endless = new UserData.Unit();
		MenuCommon.UserUnit_Endless.CurrentPartyNo = 0;

		u_user_party	userParty	= new u_user_party();
		userParty.Pid = 0;
		// Party 0 holds four members, each with five equipment slots read from keys like
		// memoria2_slot4, converted to strings.
		for (int i = 0; i < 4; ++i){
			userParty.chara.Add(Convert.ToString(party["memoria" + i]));
			List<string>	equip = new List<string>();
			for (int j = 0; j < 5; ++j){
				equip.Add(Convert.ToString(party[string.Format("memoria{0}_slot{1}", i, j)]));
			}
			userParty.equip.Add(equip);
		}
		MenuCommon.UserUnit_Endless.PartyData.Add(userParty.Pid, userParty);

		foreach(Dictionary<string, object> data in charaData){
			u_character characterData = new u_character(data);
			MenuCommon.UserUnit_Endless.PossData.Add(characterData.Id, characterData);
		}

		// The leader index is only set when the server sends it; otherwise the party keeps its
		// default.
		if (party.ContainsKey("leader_index")){
			MenuCommon.UserUnit_Endless.getParty(0).LeaderIndex = Convert.ToInt32(party["leader_index"]);
		}
		
		MenuCommon.UserItem_Endless = null;
		MenuCommon.UserItem_Endless = new UserData.Item();
		foreach(Dictionary<string, object> data in itemData){
			u_item itemData_ = new u_item(data);
			MenuCommon.UserItem_Endless.PossData.Add(itemData_.Id, itemData_);
		}

		Dictionary<string, object> guestChara = guestCharaData[0];
		u_character userCharacter = new u_character(guestChara);
		Menu_GuestSelectScript.GuestCharacterData = userCharacter;
		Menu_GuestSelectScript.GuestItem = null;
		Menu_GuestSelectScript.GuestItem = new List<u_item>();
		foreach (Dictionary<string, object> data in guestItemData)
		{
			u_item itemData_ = new u_item(data);
			Menu_GuestSelectScript.GuestItem.Add(itemData_);
		}

		// Mastery entries are grouped first by Id and then by Weapon. An inner dictionary is
		// created when an Id is first seen, and a repeated weapon under the same Id makes Add
		// throw.
		if (partyDat.ContainsKey("gilgamesh") && partyDat["gilgamesh"] != null){
			Dictionary<string, object>[] dicGilgamesh = (Dictionary<string, object>[])partyDat["gilgamesh"];
			foreach (Dictionary<string, object> gilgamesh in dicGilgamesh){
				u_gilgamesh userGilgamesh = new u_gilgamesh(gilgamesh);
				if (!MenuCommon.UserUnit_Endless.Mastery.ContainsKey(userGilgamesh.Id)){
					MenuCommon.UserUnit_Endless.Mastery[userGilgamesh.Id] = new Dictionary<int, u_gilgamesh>();
				}
				MenuCommon.UserUnit_Endless.Mastery[userGilgamesh.Id].Add(userGilgamesh.Weapon, userGilgamesh);
			}
		}
	}

	public static void SetAchiveData(Dictionary<string, object> retDic)
	{
		// The achievement list is cleared even when the response has no achieve key. Script rows
		// expand like those in the mission handlers, and every new entry starts with isClear
		// false.
		achieveList.Clear();
		if (retDic.ContainsKey("achieve"))
		{
			Dictionary<string, object>[] achiveData = (Dictionary<string, object>[])retDic["achieve"];
			foreach (Dictionary<string, object> achive in achiveData)
			{
				if (achive["reward_script"] == null)
				{
					RewardData buf = new RewardData();

					buf.id = int.Parse(achive["id"].ToString());
					buf.title = achive["title"].ToString();
					buf.conditions_text = achive["conditions_text"].ToString();
					buf.reward_text = achive["reward_text"].ToString();
					buf.description = achive["description"].ToString();
					buf.category = int.Parse(achive["reward_category"].ToString());
					buf.item_id = int.Parse(achive["reward_item_id"].ToString());
					buf.quantity = int.Parse(achive["reward_quantity"].ToString());
					buf.isClear = false;
					achieveList.Add(buf);
				}
				else
				{
					Dictionary<string, object>[] parent_result = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>[]>(achive["reward_script"].ToString());

					foreach (Dictionary<string, object> dicAchieve_second in parent_result)
					{
						RewardData buf = new RewardData();

						buf.id = int.Parse(achive["id"].ToString());
						buf.title = achive["title"].ToString();
						buf.conditions_text = achive["conditions_text"].ToString();
						buf.reward_text = dicAchieve_second["t"].ToString();
						buf.description = achive["description"].ToString();
						buf.category = int.Parse(dicAchieve_second["c"].ToString());
						buf.item_id = int.Parse(dicAchieve_second["i"].ToString());
						buf.quantity = int.Parse(dicAchieve_second["q"].ToString());
						buf.isClear = false;
						achieveList.Add(buf);
					}
				}
			}
		}

	}

	
	IEnumerator WaitCharaLoad()
	{
		// The do-while yields at least one frame before checking, so loading that has not begun
		// yet is still waited for.
		do{
			yield return null;
		}while(CharacterLoader.IsLoading());
		closeInvalid();

		// Once the first load finishes, player data is reset, the party is refreshed, all
		// characters are loaded and the checkpoint prefab appears. The input mask closes only
		// after that second load completes.
		GameResData.PlayerWorkInit();
		MainMenuScript.QuestPartyUpdate(true);
		CharacterLoader.AllLoad();
		menuRoot.loadPrefab("Endless_CheckPoint");

		do{
			yield return null;
		}while(CharacterLoader.IsLoading());

		MainMenuScript.closeMenuInputMaskAlphaOriginal();

		yield break;
	}

	//-----------------------------------
	//	Utility
	//-----------------------------------
	public static void showInvalid()
	{
		// Pairs with closeInvalid, which the callbacks or WaitCharaLoad call to lift the indicator
		// and input mask.
		Menu_DownloadingScript.startIndicator();
		MainMenuScript.dispMenuInputMask();
	}
	
	public static void closeInvalid()
	{
		Menu_DownloadingScript.endIndicator();
		MainMenuScript.closeMenuInputMask();
	}

	Error getErrorData(Dictionary<string, object> retDat, string funcName = "pushBackButton")
	{
		// Starts from a fixed message, code -1 and the caller's handler, then takes the server's
		// errorMessage and errorCode when present. Codes 101, 121 and 222 replace the handler,
		// e.g. code 121 always gives ResetGuest; other codes keep the caller's name.
		Error	ret = new Error();
		ret.message	= "通信に失敗しました";
		ret.code	= -1;
		ret.funcName = funcName;

		if (retDat.ContainsKey("returnData")){
			Dictionary<string, object> getData	= (Dictionary<string, object>)retDat["returnData"];
			if (getData.ContainsKey("errorMessage")){
				ret.message	= getData["errorMessage"].ToString();
			}
			if (getData.ContainsKey("errorCode")){
				ret.code	= int.Parse(getData["errorCode"].ToString());
				switch(ret.code){
				case 101:
					ret.funcName = "ReturnEntrance";
					break;
				case 121:
					ret.funcName = "ResetGuest";
					break;
				case 222:
					ret.funcName = "ReturnMenu";
					break;
				}
			}
		}


		return (ret);
	}

	//======================================================
	string GuestDataToJson()
	{
		// Serializes the selected guest character and its equipment with JsonWriter, so the
		// GuestInfo and GuestItemInfo field names become the JSON keys.
		GuestInfo	guest = new GuestInfo();
		guest.uid = Menu_GuestSelectScript.GuestUserID.ToString();
		guest.mid = Menu_GuestSelectScript.GuestCharacterData.Id;
		guest.cid = Menu_GuestSelectScript.GuestCharacterData.Cid;
		guest.rare = Menu_GuestSelectScript.GuestCharacterData.Rare;
		guest.job = Menu_GuestSelectScript.GuestCharacterData.SkillID;
		guest.premium = Menu_GuestSelectScript.GuestCharacterData.PremiumSkillID;
		guest.items = new List<GuestItemInfo>();
		foreach (u_item item in Menu_GuestSelectScript.GuestItem)
		{
			GuestItemInfo	guestItem = new GuestItemInfo();
			guestItem.id = item.Id;
			guestItem.iid = item.Iid;
			guestItem.slot = item.EquipSlot;
			guest.items.Add(guestItem);
		}
		

		string request = JsonFx.Json.JsonWriter.Serialize(guest);
		Utility.Log("Guest Info Json = " + request);
		return (request);
	}

	//================================================================
	//
	//	関数フック
	//
	//================================================================
	void pushBackButton()
	{
		Utility.HideUtilityWindow();
		// Hides the error window, then triggers the main menu's own back button behavior.
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
	}

	void HideWindow()
	{
		Utility.HideUtilityWindow();
	}

	void CudtomFunc()
	{
		// Forwards through SendMessage only when both parts of the stored pair are set.
		if (funcObj != null && !string.IsNullOrEmpty(funcName)){
			funcObj.SendMessage(funcName);
		}
	}

	void ReturnEntrance()
	{
		// Returns to the main menu with endless mode set to reopen. The party is restored through
		// ReturnFixParty before the load.
		MenuCommon.isGotoEndless = true;
		MenuCommon.isGotoExabattlia = false;
		Menu_PartyScript.ReturnFixParty();
		SeqList.MainMenu.EntryLoading();
		Utility.HideUtilityWindow();
	}

	void ReturnMenu()
	{
		// Same steps as ReturnEntrance, except isGotoEndless is false, so the main menu opens
		// without re-entering endless mode.
		MenuCommon.isGotoEndless = false;
		MenuCommon.isGotoExabattlia = false;
		Menu_PartyScript.ReturnFixParty();
		SeqList.MainMenu.EntryLoading();
		Utility.HideUtilityWindow();
	}

	void ResetGuest()
	{
		MenuCommon.isGotoEndless = true;
		MenuCommon.isGotoExabattlia = false;
		// Also clears the loaded-guest flag so a guest is loaded again when endless mode reopens.
		Menu_GuestSelectScript.IsAlreadyLoadedGuest = false;
		Menu_PartyScript.ReturnFixParty();
		SeqList.MainMenu.EntryLoading();
		Utility.HideUtilityWindow();
	}

	void OnDisable()
	{
		// Destroys the EP window whenever this menu is disabled.
		MEnu_ExaEpWindow.DestroyMySelf();
		Utility.Log("Menu_Endless OnDisable");
	}

	//================================================================
	//
	//	定型
	//
	//================================================================
	public class RankingItem
	{
		public int		id;
		public string	name;
		public string	unit;
		/// <summary>
		/// Copied from the server's chk_column key.
		/// </summary>
		public string	column;
		public int		turn;
	};

	public class RankingData
	{
		public uint		uid;
		public uint		order;
		public uint		point;
		public string	name;
		public List<u_character>	partyList = new List<u_character>();
	};

	public class MyRankingData
	{
		public	int		ranking_id;
		public	string	column_name;
		public	string	unit;
		public	int		format;
		public	string	ranking_name;
		public	int		turn;
		public	int		my_data;
		public	int		my_order;
		public	int		up_data;
		public	int		up_order;
		public	string	dif_text;
	}

	//--
	//----
	public class RewardItem
	{
		public int		id;
		public string	title;
	}
	
	public class RewardData
	{
		/// <summary>
		/// Script-expanded rewards share their parent's id, which is why clearing by achieve_id
		/// marks all of them.
		/// </summary>
		public int		id;
		public string	title;
		public string	conditions_text;
		public string	reward_text;
		public string	description;
		public int		category;
		public int		item_id;
		public int		quantity;
		public bool		isClear;
	}

	public class Error
	{
		public int		code;
		public string	message;
		public string	funcName;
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

	public class StatusData
	{
		public int		n_side;
		public int		n_block;
		public int		n_floor;
		public int		m_block_omote;
		public int		m_floor_omote;
		public int		m_block_ura;
		public int		m_floor_ura;
		public int		side_open_num;
		public bool		side_open;
		public bool		entry;
		public bool		avoid_open;
		public bool		skip_avoid_open;
		public bool		is_bonus;	//課金回復蜃気楼解除
		public StatusData()
		{
			// Zero and false defaults mean that a response without an entry block reads as a run
			// that has not been entered.
			n_side			= 0;
			n_block			= 0;
			n_floor			= 0;
			m_block_omote	= 0;
			m_floor_omote	= 0;
			m_block_ura		= 0;
			m_floor_ura		= 0;
			side_open_num	= 0;
			side_open		= false;
			entry			= false;
			avoid_open		= false;
			skip_avoid_open	= false;
			is_bonus		= false;	//課金回復蜃気楼解除
		}
	}

	public class ChceckPoint
	{
		public int		n_side;
		public int		n_block;
		public int		n_floor;
	}

	public enum eItemID
	{
		avoid	= 0,
		skip	= 1,
		/// <summary>
		/// Without an explicit value statusup takes the next number, 2.
		/// </summary>
		statusup,
	}

	public class Item
	{
		public int		id;
		public int		price;
		public string	name;
		public string	description;
		public int		option;
		public bool		valid;
	}

	public class EpDefine
	{
		public int		id;
		public int		eP;
	}

	public enum ePlayStatus
	{
		/// <summary>
		/// Values come from the quest's integer "stat" field cast directly, so 0 to 4 map to these
		/// members in order.
		/// </summary>
		AtBattle = 0,
		CheckRetry,
		QuestFaild,
		QuestClear,
		NextBattle,
	}
	public class UseItem{
		public int		id;
		public int		opt;
	}
	public class PlayingQuest{
		public int		n_side;
		public int		n_block;
		public int		n_floor;
		public ePlayStatus	status;
	}

	public class EndlessMain
	{
		public	int		eid;
		public	int		gid;
		public	string	title;
		public	string	omote_file_name;
		public	string	ura_file_name;
		public	string	omote_description;
		public	string	ura_description;
		public	bool	isEnd;
		public	timeStamp	start;
		public	timeStamp	end;
		public	string	remtimeText;
	}

	public class GuestItemInfo{
		/// <summary>
		/// JsonWriter uses these field names as keys in the guestinfo JSON sent at entry.
		/// </summary>
		public int slot;
		public string id;
		public int iid;
	}
	public class GuestInfo{
		public string uid;
		public string mid;
		public int cid;
		public int rare;
		public int job;
		public int premium;
		public List<GuestItemInfo> items;
	}

	public class FloorMapFriend
	{
		public string name;
		public int cid;
		public int floor;
	}

	public class LastFloor
	{
		/// <summary>
		/// Kept as the server's strings, read from the n and m keys of last_floor.
		/// </summary>
		public string floorNum;
		public string maxFloorNum;
	}

	public class RewardDataList
	{
		public List<RewardData> rewardList;
		public RewardDataList()
		{
			// The list is created in the constructor so callers can add to it without a null
			// check.
			rewardList = new List<RewardData>();
		}
	}
};
