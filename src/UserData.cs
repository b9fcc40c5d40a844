/*
 * Holds the player's save state as a set of nested data classes, plus static version numbers and
 * file paths built from the platform data directories. The constructors create empty collections
 * and fixed-size arrays, so a new object can be read without null checks. The currency setters in
 * Point raise MainMenuScript.MenuUINumUpdate so the menu knows to redraw the counts. Unit and Item
 * answer queries by scanning their owned-data dictionaries, and some lookups fall back to
 * MasterData or Menu_TransParam. One Unit lookup, getParty, also adds an empty party the first
 * time a party number is asked for.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserData
{
	/// <summary>
	/// Built once, when UserData's static fields are first initialised, so later changes to
	/// SaveLoadUtility.UserDataPath do not update it.
	/// </summary>
	public static string SaveDataFileName = SaveLoadUtility.UserDataPath + "/usr.pfb";
	public static string SaveDataCryptoKey = "UserDataCore";//AES暗号鍵
	/// <summary>
	/// Holds the per-user link ID on its own, apart from Core.
	/// </summary>
	public class Save
	{
		/// <summary>ユーザー紐付け用ID</summary>
		public string	Uuid {get; set;}
	}

	/// <summary>
	/// Profile, stamina, quest and title state; each collection starts empty rather than null.
	/// </summary>
	public class Core
	{
		public Core()
		{
			if (QuestProgress == null)
			{
				QuestProgress = new List<u_quest_progress>();
			}
			if(GilQuest == null)
			{
				GilQuest = new Dictionary<int, u_quest_gil>();
			}
			if(PlayerTitle == null)
			{
				PlayerTitle = new List<int>();
			}
			// Tips always starts as five slots, each null until set.
			Tips = new string[5];
		}
		/// <summary>セーブデータバージョン</summary>
		public uint		Ver {get; set;}
		/// <summary>nativeユーザーID</summary>
		public uint		NativeUserID {get; set;}
		/// <summary>EXP</summary>
		public int	 	Exp	{get; set;}
		/// <summary>ランク</summary>
		public int	 	Rank	{get; set;}
		/// <summary>最大ランク</summary>
		public int	 	RankMax	{get; set;}
		/// <summary>AP</summary>
		public int		Stamina	{get; set;}
		/// <summary>最大AP</summary>
		public int		StaminaMax	{get; set;}
		/// <summary>前回最後にAP消費した時間</summary>
		public DateTime?		StaminaUseTime	{get; set;}
		/// <summary>ガ・チャ券残り時間算出用</summary>
		public DateTime?		PlateSearch {get; set;}
		/// <summary>認証で取得した文字列</summary>
		public string	SessionID {get; set;}
		/// <summary>クエスト進行状況</summary>
		public List<u_quest_progress>	QuestProgress {get; set;}
		/// <summary>ユーザー名</summary>
		public string UserName {get; set;}
		/// <summary>マスターデータバージョン</summary>
		public string MasterDataVersion {get; set;}
		/// <summary>所持しているTips</summary>
		public string[] Tips {get; set;}
		/// <summary>AP回復時間</summary>
		public int StaminaInterval { get;set; }
		/// <summary>各種入手ポイント回復時間</summary>
		public int HarvestInterval { get;set; }
		/// <summary>クリア毎に取得できるギル状況</summary>
		public Dictionary<int, u_quest_gil> GilQuest { get;set; }
		//保有称号一覧
		public List<int> PlayerTitle { get; set; }
		//現在つけている称号
		public int NowTitle { get; set; }

	}

	/// <summary>
	/// Currency counters; Gil, Gem, FriendPoint and Element raise the menu refresh flag whenever
	/// they are assigned, while the Mog values, MogNut and Frog do not.
	/// </summary>
	public class Point
	{
		int gil;//ギル
		/// <summary>ギル</summary>
		public int 	Gil	{
			get
			{
				return gil;
			}
			// The flag is set on every assignment, even when the new value equals the old one.
			set
			{
				gil= value;
				MainMenuScript.MenuUINumUpdate=true;
			}
			}
		int gem;//天空石
		/// <summary>天空石</summary>
		public int 	Gem	{
			get
			{
				return gem;
			}
			set
			{
				gem= value;
				MainMenuScript.MenuUINumUpdate=true;
			}
		}

		int friendPoint;//フレンドポイント
		/// <summary>フレンドポイント</summary>
		public int 	FriendPoint	{
			get
			{
				return friendPoint;
			}
			set
			{
				friendPoint = value;
				MainMenuScript.MenuUINumUpdate=true;
			}
		}
		/// <summary>
		/// Six counts, indexed in the order the comment gives.
		/// </summary>
		int[] element;//エレストーン[火][氷][風][雷][水][土]
		/// <summary>エレメント</summary>
		public int[]	Element	{
			get
			{
				return element;
			}
			set
			{
				// Only replacing the whole array raises the flag; writing Element[i] in place goes
				// through the getter and leaves the flag untouched.
				element = value;
				MainMenuScript.MenuUINumUpdate=true;
			}
		}
		/// <summary>ミッションポイント</summary>
		public int MogPoint
		{
			get
			{
				return mogPoint;
			}
			set
			{
				mogPoint = value;
			}
		}
		int mogPoint;
		/// <summary>ミッションポイント</summary>
		public int MogGoldTicket
		{
			get
			{
				return mogGoldTicket;
			}
			set
			{
				mogGoldTicket = value;
			}
		}
		int mogGoldTicket;
		/// <summary>ミッションポイント</summary>
		public int MogSilverTicket
		{
			get
			{
				return mogSilverTicket;
			}
			set
			{
				mogSilverTicket = value;
			}
		}
		int mogSilverTicket;
		//もぐナッツ 
		public int MogNut { get; set; }
		//カエルポイント
		public int Frog { get; set; }

		/// <summary>
		/// Ensures Element is never null on a new Point, so index 0 to 5 can be written at once.
		/// </summary>
		public Point()
		{
			if (element == null)
			{
				element = new int[6];	// 6属性
			}
		}
	}

	/// <summary>
	/// Owned characters, chocobos, parties and job-skill levels, with lookups that default to empty
	/// data or level 1 when nothing is stored.
	/// </summary>
	public class Unit
	{
		public int JobSkillLvDataCount;

		public Unit()
		{
			if (PossData == null)
			{
				PossData = new Dictionary<string, u_character>();
			}
			if (PartyData == null)
			{
				PartyData = new Dictionary<int, u_user_party>();
			}
			if (Mastery == null)
			{
				Mastery = new Dictionary<string, Dictionary<int, u_gilgamesh>>();
			}
			if (Chocobo == null)
			{
				Chocobo = new Dictionary<string, u_character>();
			}
			if (JobSkillLv == null)
			{
				JobSkillLv = new Dictionary<string, Dictionary<int, int>>();
			}
		}

		/// <summary>
		/// Keyed by unique ID; the other lookups treat a key missing here as not owned.
		/// </summary>
		public Dictionary<string, u_character>	PossData {get; set;}//ゲットしているキャラのリスト(ユニークID,値)
		public int CurrentPartyNo	{get; set;}
		/// <summary>
		/// May hold gaps: parties appear only once getParty has been called for that number.
		/// </summary>
		public Dictionary<int, u_user_party> PartyData {get; set;}		//パーティ情報保持
		public int				InventoryNum {get; set;}
		/// <summary>モーグリ配達物のインベントリ上限</summary>
		public int				InventoryNum_Quest {get; set;}
		public string				LeaderID {get; set;}
		/// <summary>異性チェインエフェクト用にゲットしているキャラのリスト(ID,ユニークID)</summary>
		public Dictionary<string, Dictionary<int, u_gilgamesh>>		Mastery {get; set;}
		/// <summary>オーガナイズ編成でセットしているサポートの数</summary>
		public int				OrganizeSupportNum {get; set;}
		/// <summary>ゲットしているチョコボのリスト(ユニークID,値)</summary>
		public Dictionary<string, u_character>	Chocobo {get; set;}
		/// <summary>ジョブのスキルLVリスト(メモリアID,{ジョブスキル種類, レベル})</summary>
		public Dictionary<string, Dictionary<int, int>>		JobSkillLv {get; set;}
		/// <summary>チョカダンジョン中のパーティ編成時のリーダー編集モードか</summary>
		public bool isLeaderEditMode {get;set;}

		/// <summary>現在のパーティを取得</summary>
		public u_user_party getCurrentParty()
		{
			// Reaches getParty, so asking for the current party can add an empty entry to
			// PartyData.
			return getParty(this.CurrentPartyNo);
		}
		
		/// <summary>未作成だったパーティを空データで事前生成する</summary>
		public u_user_party getParty(int pid)
		{
			// An existing party is returned as the stored object, so callers that edit it change
			// the saved data.
			if (this.PartyData.ContainsKey(pid))
			{
				return this.PartyData[pid];
			}
			else
			{
				// A new party gets four character slots, each with five empty equipment slots,
				// plus five empty support slots; for example pid 3 yields chara of length 4, equip
				// of 4 lists of 5, and support of length 5.
				u_user_party upData = new u_user_party();
				upData.Pid = pid;
				for (int i = 0; i < 4; ++i )
				{
					upData.chara.Add( string.Empty );
					List<string> list = new List<string>();
					for (int j = 0; j < 5; ++j)
					{
						list.Add( string.Empty );
					}
					upData.equip.Add(list);
				}
				
				// The party is stored before its support slots are filled, but both use the same
				// object, so the stored entry ends up with all five supports.
				this.PartyData.Add(pid, upData);
				
				for (int i = 0; i < 5; ++i)
				{
					upData.support.Add( string.Empty );
				}
				
				return upData;
			}
		}
		
		/// <summary>ユニットID指定から所持数を取得する</summary>
		public uint getUnitNum(int id)
		{
			// Counts owned characters whose unit data Id matches; for example three owned entries,
			// two of Id 100, give 2 for id 100. Cost grows with the number of owned characters.
			uint count = 0;
			foreach(var data in PossData)
			{
				var udata = data.Value.getUnitData();
				if (udata.Id == id) ++count;
			}
			return count;
		}
		
		/// <summary>現在のパーティが空かどうか</summary>
		public bool isCurrentPartyBlank()
		{
			// A party counts as blank unless at least one character slot names a unique ID that is
			// still in PossData, so slots naming released characters count as empty.
			bool isBlank = true;
			var party = this.getCurrentParty();
			if (party != null)
			{
				//キャラが空かどうか
				foreach(string charauid in party.chara)
				{
					if (!string.IsNullOrEmpty(charauid) && this.PossData.ContainsKey(charauid))
					{
						isBlank = false;
						break;
					}
				}
			}
			return isBlank;
		}
		
		/// <summary>
		/// ジョブLVテーブルを取得する
		/// </summary>
		public Dictionary<int, int> getJobSkillLvSet(string memoria_id)
		{
			// Returns the stored dictionary when the memoria is owned and has an entry, so edits
			// to it persist; otherwise it returns a new empty dictionary that is not stored, and
			// edits to that are lost.
			Dictionary<int, int> jobskill_lv_set = null;
			if(PossData.ContainsKey(memoria_id) && JobSkillLv.ContainsKey(memoria_id))
			{
				jobskill_lv_set = JobSkillLv[memoria_id];
			}
			if(jobskill_lv_set==null)
			{
				jobskill_lv_set = new Dictionary<int,int>();
			}
			return jobskill_lv_set;
		}

		/// <summary>
		/// ジョブスキルを指定して、LVを取得
		/// </summary>
		public int getJobSkillLv(string memoria_id, int jobskill_kind, bool is_trans_base = false, bool is_trans_mat = false)
		{
			// Level 1 is the result whenever no stored or transfer value is found.
			int lv = 1;
			// With neither transfer flag set, the level comes from JobSkillLv, but only for an
			// owned memoria; setting either flag reads from Menu_TransParam.TransParam instead.
			if (!is_trans_base && !is_trans_mat)
			{
				if (this.PossData.ContainsKey(memoria_id) && JobSkillLv.ContainsKey(memoria_id) && JobSkillLv[memoria_id].ContainsKey(jobskill_kind))
				{
					lv = JobSkillLv[memoria_id][jobskill_kind];
				}
			}
			else
			{
				// 移し変え
				if (is_trans_base)
				{
					// When both flags are true the base table wins, because the material branch is
					// only an else.
					if (Menu_TransParam.TransParam != null && Menu_TransParam.TransParam.baseTransSkillLv.ContainsKey(jobskill_kind))
					{
						lv = Menu_TransParam.TransParam.baseTransSkillLv[jobskill_kind];
					}
				}
				else if (is_trans_mat)
				{
					if (Menu_TransParam.TransParam != null && Menu_TransParam.TransParam.matTransSkillLv.ContainsKey(jobskill_kind))
					{
						lv = Menu_TransParam.TransParam.matTransSkillLv[jobskill_kind];
					}
				}
			}
			
			return lv;
		}
		
		/// <summary>
		/// ジョブスキルを指定して、ジョブスキルデータを取得する
		/// </summary>
		public m_unit_job_skill getJobSkill(string memoria_id, int jobskill_kind)
		{
			// Same level lookup as the non-transfer path of getJobSkillLv; the level and kind then
			// pick the master record.
			int lv = 1;
			if (this.PossData.ContainsKey(memoria_id) && JobSkillLv.ContainsKey(memoria_id) && JobSkillLv[memoria_id].ContainsKey(jobskill_kind))
			{
				lv = JobSkillLv[memoria_id][jobskill_kind];
			}
			return m_unit_job_skill.getJobSkillFromKind(jobskill_kind, lv);
		}

	}
	
	/// <summary>
	/// Owned items and stock counts, with scans that match on owner, slot, kind or item ID.
	/// </summary>
	public class Item
	{
		public Item()
		{
			if (PossData == null)
			{
				PossData = new Dictionary<string, u_item>();
			}
			if (LeaderItemID == null)
			{
				LeaderItemID = new List<string>();
			}
			if (Stock == null)
			{
				Stock = new Dictionary<string, u_stock>();
			}
		}

		public Dictionary<string, u_item>	PossData {get; set;}
		/// <summary>モーグリ配達物のインベントリ上限</summary>
		public int			InventoryNum {get; set;}
		/// <summary>モーグリ配達物のインベントリ上限</summary>
		public int				InventoryNum_Quest {get; set;}
		public List<string>			LeaderItemID {get; set;}
		public Dictionary<string, u_stock>		Stock {get; set;}
		
		/// <summary>装備中のアイテムを取得する</summary>
		public u_item getItemData(string char_id, int slot_no)
		{
			// Scans every owned item and returns the first with this owner and slot; an empty or
			// null char_id, or no match, gives null.
			u_item upData = null;
			if (!string.IsNullOrEmpty(char_id))
			{
				foreach(var data in PossData)
				{
					if (data.Value.OwnerId == char_id && data.Value.EquipSlot == slot_no)
					{
						upData = data.Value;
						break;
					}
				}
			}
			return upData;
		}
		
		/// <summary>装備中のアイテムデータを取得する</summary>
		public object getEquipData(string char_id, int slot_no)
		{
			object system_data = null;
			u_item upData = getItemData(char_id, slot_no);
			if (upData != null)
			{
				// Only Weapon and Ability kinds map to master data; any other kind, or no equipped
				// item, returns null.
				switch((MasterData.SlotItemKind)upData.Kind)
				{
					case MasterData.SlotItemKind.Weapon:
						system_data = MasterData.UnitWeaponData[upData.Iid];
						break;
					case MasterData.SlotItemKind.Ability:
						system_data = MasterData.UnitAbilityData[upData.Iid];
						break;
				}
			}
			return system_data;
		}

		/// <summary>ストック数を指定する</summary>
		public void setStock(int iid, uint num)
		{
			// Updates the first stock entry whose Iid matches; if none matches, nothing is added
			// and the call has no effect.
			foreach (var data in Stock)
			{
				if (data.Value.Iid == iid)
				{
					Stock[data.Key].Num = num;
					break;
				}
			}
		}
		

		/// <summary>ストック数を取得する</summary>
		public uint getStock(int iid)
		{
			// Returns the count of the first entry whose Iid matches, or 0 when there is none.
			foreach (var data in Stock)
			{
				if (data.Value.Iid == iid)
				{
					return Stock[data.Key].Num;
				}
			}
			return 0;
		}
		
		/// <summary>アイテム数を取得する</summary>
		public uint getItem(int type, int iid)
		{
			// Maps the item type to a stored Kind value, so weapon counts Kind 0, ability Kind 2
			// and material Kind 3; stock types are read from Stock, and any other type gives 0.
			int kind;
			switch((Define.eItemType)type)
			{
				case Define.eItemType.weapon:	kind = 0;	break;	//武器
				case Define.eItemType.ability:	kind = 2;	break;	//防具
				case Define.eItemType.material:	kind = 3;	break;	//素材
				case Define.eItemType.stock:
					return getStock(iid);
				default:
					return 0;
			}
			
			// Each matching owned item adds one, so the result is a count of entries rather than a
			// sum of quantities.
			uint num = 0;
			foreach (var data in PossData)
			{
				if (data.Value.Kind == kind && data.Value.Iid == iid)
				{
					++num;
				}
			}
			return num;
		}
		
		/// <summary>APを12時間回復するストックIDの取得。なければ-1</summary>
		public int getStaminaRecStockID()
		{
			// Returns the master stock Id, not the dictionary key, of the first held stock flagged
			// for stamina recovery in enumeration order.
			int stockid = -1;
			foreach (var st_d in Stock)
			{
				// Num is unsigned, so this skips only entries with a count of zero.
				if (st_d.Value.Num <= 0) continue;
				
				m_unit_stock m_stock = st_d.Value.getStockData();
				if (m_stock != null && m_stock.IsStaminaRec)
				{
					stockid = m_stock.Id;
					break;
				}
			}
			return stockid;
		}


		/// <summary>
		/// ジョブスキルの、指定のスキルLVアップに使用可能な素材を取得する
		/// 特定スキル用の素材があれば、それを優先して取得
		/// 特定スキル用の素材がなければ、汎用アイテム分解で作成した素材を取得
		/// </summary>
		public u_item getJobSkillLvUpMaterial(int skill_kind)
		{
			// A material made for this skill kind is returned at once; otherwise the first generic
			// material, marked -1, is kept and returned after the scan, or null if there is
			// neither.
			u_item get_item = null;
			foreach (var item in this.PossData)
			{
				// 素材以外は除外
				if (item.Value.Kind != 3) continue;

				// Non-material items were skipped above, so only material Iids reach this master
				// lookup.
				m_unit_material m_data = MasterData.UnitMaterialData[item.Value.Iid];
				if (m_data.JobSkillLvUpMaterial == skill_kind)
				{
					return item.Value;
				}
				else if (get_item == null && m_data.JobSkillLvUpMaterial == -1)
				{
					get_item = item.Value;
				}
			}
			return get_item;
		}
	}
	
	/// <summary>
	/// MenuList gets one flag per eMenuTutoOld entry before max, twelve in all, each starting
	/// false.
	/// </summary>
	public class Tutorial
	{
		public Tutorial()
		{
			Progress = 0;
			MenuList = new bool[(int)eMenuTutoOld.max];
			for (int i = 0;i < (int)eMenuTutoOld.max;i++)
			{
				MenuList[i] = false;
			}
		}
		/// <summary>/// チュートリアルの進捗状況/// </summary>
		public int	Progress {get;set;}
		
		public bool[] MenuList {get;set;}
	}
	
	/// <summary>
	/// Same shape as Tutorial, but the twelve flags are a fixed number rather than taken from the
	/// enum.
	/// </summary>
	public class Tutorial2
	{
		public Tutorial2()
		{
			Progress = 0;
			MenuList = new bool[12];
			for (int i = 0;i < 12;i++)
			{
				MenuList[i] = false;
			}
		}
		/// <summary>/// チュートリアルの進捗状況/// </summary>
		public int	Progress {get;set;}
		
		public bool[] MenuList {get;set;}
	}

	/// <summary>
	/// Sound, notification and frame-rate settings, with their defaults set in the constructor.
	/// </summary>
	public class Option
	{
		//スタミナ回復通知
		public bool	StaminaNext {get;set;}
		public bool SeOn { get; set; }
		public bool BgmOn { get; set; }
		//ガ・チャ券通知
		public bool PushNotification { get; set; }
		//通知ダイアログのIndex
		public int NotificationIndex { get; set; }
		/// <summary>
		/// One slot per NotificationType before Max, so two entries, indexed by
		/// (int)NotificationType.
		/// </summary>
		public int[] NotificationIDs;
		// 処理落ち開始のFPS
		public int Fps { get; set; }

		public enum NotificationType
		{
			Stamina,
			Plate,
			Max
		}

		public Option()
		{
			StaminaNext = true;
			SeOn = true;
			BgmOn = true;
			PushNotification = false;
			// -1 marks that no notification dialog or ID has been set.
			NotificationIndex = -1;
			NotificationIDs = new int[(int)NotificationType.Max];
			for (int i = 0; i < (int)NotificationType.Max; i++)
			{
				NotificationIDs[i] = -1;
			}
			// Default for the Fps setting.
			Fps = 60;
		}
	}

	/// <summary>メニュー編集詳細情報 </summary>
	public class Sort
	{
		public List<Menu_ItemListScript.FilterSortSet> FilterSortSetting {get;set;}

		/// <summary>
		/// A new Sort starts with an empty list; Initialize fills in the presets.
		/// </summary>
		public Sort()
		{
			FilterSortSetting = new List<Menu_ItemListScript.FilterSortSet>();
		}

		/// <summary>
		/// Rebuilds the preset list from scratch; because it clears first, repeated calls always
		/// leave exactly thirty entries in this fixed order.
		/// </summary>
		public void Initialize()
		{
			// Covers a FilterSortSetting that was set to null after construction, so Clear cannot
			// fail.
			if (FilterSortSetting == null)
			{
				FilterSortSetting = new List<Menu_ItemListScript.FilterSortSet>();
			}

			FilterSortSetting.Clear();

			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Job, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Party, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Register, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Job, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_JobSkill, -1, -1, Menu_ItemListScript.SortType.Memoria_Str, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Other, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Max, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Weapon, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_Premium, -1, -1, Menu_ItemListScript.SortType.Memoria_Id, false) );
			FilterSortSetting.Add( new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_JobSkill, -1, -1, Menu_ItemListScript.SortType.Memoria_Str, false) );
		}
	}

	// MenuMysticMapの最大まで希梳るを選んだ時にタグ
	public class MysticAlert
	{
		/// <summary>
		/// Starts empty; holds string tags.
		/// </summary>
		public List<string> mr4Alert { get; set; }
		public MysticAlert()
		{
			mr4Alert = new List<string>();
		}
	}
	/// <summary>
	/// Its max value sizes Tutorial.MenuList, so adding an entry before max also grows that array.
	/// </summary>
	public enum eMenuTutoOld
	{
		plate,					//ガ・チャ
		plateDeposit,			//ガ・チャ出金
		quest,					//クエスト
		party,					//パーティ編集
		partySetting,			//パーティ設定
		characterList,			//キャラ一覧
		itemList,				//アイテム一覧
		fusion,					//召喚
		alchemy,				//アルケミー
		shop,					//ショップ
		friend,					//フレンド
		other,					//その他
		max,					//MAX
	}
	
	
	public enum eTutorialOld
	{
		charaSelect,	//キャラ選択
		stageSelect1,	//クエスト一覧1
		quest1,			//戦闘説明
		partyCustom,	//パーティカスタマイズ
		quest2,			//戦闘2回目(敵がカード保持)
		abilityCustom,	//アビリティカスタムの説明
		quest3,			//戦闘
		nextQuest,		//疑似クエスト終了後
		quest4,			//疑似クエスト終了後
		guestSelect,	//応援選択
		quest5,			//応援が入って終了
		opening,		//オープニング再生中
		max,			//max
	}

	/// <summary>告知データ</summary>
	public class EventAnnounce
	{
		/// <summary>
		/// The type field stores these values as int; Non is 0, matching the field default.
		/// </summary>
		public enum Type
		{
			Non = 0,
			LimitedOuest,			//限定クエスト
			Exabattlia,				//エクサバトリア
			ExabattliaFesta,		//エクサバトリアフェスタ
		}
		public int id = 0;
		public int type = 0;
		public string filePath=null;
	}
	/// <summary>
	/// Wraps a JSON string, starting empty rather than null.
	/// </summary>
	public class EventAnnounceJson
	{
		public string json;
		public EventAnnounceJson()
		{
			json = string.Empty;
		}
	}
	public class EventAnnounceList
	{
		/// <summary>
		/// Starts as an empty list, so callers can add without a null check.
		/// </summary>
		public List<EventAnnounce> list = new List<EventAnnounce>();
	}

	/// <summary>ストア課金トランザクションデータ</summary>
	public class StoreKitTransactionInfo
	{
		/// <summary>プロダクトID</summary>
		public string productID=null;
		/// <summary>トランザクション数</summary>
		public int transactionCount=0;
		/// <summary>トランザクションステート(buy = 1 or restore = 2)</summary>
		public int transactionState=0;
	}
	/// <summary>
	/// Starts as an empty list of transactions.
	/// </summary>
	public class StoreKitTransactionInfoList
	{
		public List<StoreKitTransactionInfo> list = new List<StoreKitTransactionInfo>();
	}
	/// <summary>
	/// Wraps a JSON string, starting empty rather than null.
	/// </summary>
	public class StoreKitTransactionJson
	{
		public string json;
		public StoreKitTransactionJson()
		{
			json = string.Empty;
		}
	}

	//Plate探索ログ
	public class PlateDispLog
	{
		public List<int> MogList { get; set; }
		public List<int> AllGoldList { get; set; }
		public List<int> ChaosList { get; set; }
		/// <summary>
		/// Only the calendar day matters; alreadyCheckToday ignores the time of day.
		/// </summary>
		public DateTime CheckDate { get; set; }
		public List<int> CheckDailyMogList { get; set; }
		public bool CheckDailyGil { get; set; }

		/// <summary>
		/// CheckDate starts at a fixed past date, so alreadyCheckToday returns false until
		/// resetDailyCheck has run.
		/// </summary>
		public PlateDispLog()
		{
			MogList = new List<int>();
			AllGoldList = new List<int>();
			ChaosList = new List<int>();
			CheckDate = new DateTime(2018, 1, 1);
			CheckDailyMogList = new List<int>();
			CheckDailyGil = false;
		}

		/// <summary>
		/// Restores CheckDailyMogList when it is null; run it before resetDailyCheck, which calls
		/// Clear on that list.
		/// </summary>
		public void checkData()
		{
			if (CheckDailyMogList == null)
			{
				CheckDailyMogList = new List<int>();
			}
		}

		public bool alreadyCheckToday()
		{
			// Compares year, month and day against the local DateTime.Today, so the check turns
			// false again after local midnight.
			if (CheckDate.Year == DateTime.Today.Year
				&& CheckDate.Month == DateTime.Today.Month
				&& CheckDate.Day == DateTime.Today.Day)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Marks today as checked and clears the daily flags; callers use alreadyCheckToday to
		/// decide whether to call this.
		/// </summary>
		public void resetDailyCheck()
		{
			CheckDate = DateTime.Today;
			CheckDailyMogList.Clear();
			CheckDailyGil = false;
		}
	}
	public static uint TutorialDataVersion = 1;			//チュートリアル:セーブデータバージョン
	/// <summary>
	/// Built from Application.persistentDataPath, whereas the other data files here use
	/// SaveLoadUtility.UserDataPath.
	/// </summary>
	public static string TutorialDataFileName = Application.persistentDataPath+"/tutorialdata.dat";	//チュートリアル:端末保存ファイル名
	public static uint Tutorial2DataVersion = 1;			//チュートリアル:セーブデータバージョン
	public static string Tutorial2DataFileName = SaveLoadUtility.UserDataPath+"/tutorialdata2.dat";	//チュートリアル:端末保存ファイル名
	public static uint OptionDataVersion = 1;			//オプション項目:セーブデータバージョン
	public static string OptionDataFileName = SaveLoadUtility.UserDataPath+"/optiondata.dat";	//オプション項目:端末保存ファイル名
	/// <summary>
	/// Indexed by (int)Option.NotificationType, so the entry order must match that enum.
	/// </summary>
	public static string[] NotificationTypeKey = new string[] { "stamina", "plate", "max" };

	public static string SortDataFileName = SaveLoadUtility.UserDataPath + "/sortdata.dat";	//メニュー編集詳細情報:端末保存ファイル名
	public static string MysticAlertDataFileName = SaveLoadUtility.UserDataPath + "/mysticalert.dat";	//最大まで希梳るを選んだ時のタグ

	/// <summary>告知セーブデータバージョン</summary>
	public static uint AnnounceDataVersion = 1;
	/// <summary>告知端末保存ファイル名</summary>
	public static string AnnounceDataFileName = SaveLoadUtility.UserDataPath + "/announce.dat";

	/// <summary>ストア課金セーブデータバージョン</summary>
	public static uint StoreKitTransactionDataVersion = 1;
	/// <summary>ストア端末保存ファイル名</summary>
	public static string StoreKitTransactionDataFileName = SaveLoadUtility.UserDataPath + "/storekit.dat";

	public static string ServiceEndCheckedFileName = SaveLoadUtility.UserDataPath+"/sec.pfb";	// サービス終了チェック済み
	public static string OfflineConvertedFileName = SaveLoadUtility.UserDataPath+"/oc.pfb";	// データ変換処理済み
	public static string OfflineDBDirectory = SaveLoadUtility.UserDataPath+"/offline";		// オフラインDBディレクトリ

	/// <summary>
	/// Ends with a slash, so a file name can be appended directly, unlike the other paths here.
	/// </summary>
	public static string MasterSaveDirectory = Application.temporaryCachePath + "/local/";		//ローカルデータ保存ディレクトリ

	/// <summary>
	/// Save file for PlateDispLog.
	/// </summary>
	public static string PlateDispLogFileName = SaveLoadUtility.UserDataPath+"/pdl.dat";		// 前回開いたガチャ結果
}
