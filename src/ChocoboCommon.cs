/*
 * Holds the chocobo-mode state in static fields: a five-slot party, the owned items keyed by id,
 * the item buffs keyed by item id, and the quest collection totals. updateChocoboUserData rebuilds
 * all of these from a server dictionary and also copies saved per-slot battle counters and gysahl
 * multipliers into QuestResData. chocoboPartyInit then prepares the quest and battle globals from
 * master data and the party. chocoboStatusUpdate computes each slot's battle stats from the
 * memoria, its weapon and its four equipment slots, looking item ids up in ItemData, so user data
 * must be loaded first. SaveBattleData flattens the battle state into a post dictionary whose
 * per-memoria keys match the names updateChocoboUserData reads back, and the events tell listeners
 * when party, ability, weapon or item data changes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class ChocoboCommon
{
	public static readonly int ItemStackSize = 99;
	/// <summary>
	/// Indexed by party slot 0 to 4, and a null entry means the slot is empty. Every loop in this
	/// class runs to 5, so an array assigned through the setter must have at least five entries.
	/// </summary>
	private static u_chocobo_party_member[] partyData = new u_chocobo_party_member[5];
	/// <summary>
	/// 所持しているアイテム。
	/// </summary>
	private static Dictionary<string, u_item_chocobo> itemData = new Dictionary<string, u_item_chocobo>();
	/// <summary>
	/// アイテムバフ。
	/// </summary>
	private static Dictionary<int, u_item_chocobo_buff> itemBuffData = new Dictionary<int, u_item_chocobo_buff>();

	/// <summary>
	/// Collection results for the current quest: gil, six element counts and a registration date.
	/// updateChocoboUserData writes into this instance and does not replace it.
	/// </summary>
	private static u_chocobo_quest questData = new u_chocobo_quest();

	private static bool isUseTeleport;
	private static bool initItemDisplayFlg;

	/// <summary>
	/// The setter swaps the whole backing array. partyInit and the loaders then write into whatever
	/// array is current.
	/// </summary>
	public static u_chocobo_party_member[] PartyData
	{
		get { return partyData; }
		set{ partyData = value; }
	}
	
	public static Dictionary<string, u_item_chocobo> ItemData
	{
		get { return itemData; }
		set{ itemData = value; }
	}

	/// <summary>
	/// Defaults to slot 0. chocoboPartyInit and chocoboStatusUpdate copy it into
	/// QuestResData.leaderId.
	/// </summary>
	private static int leaderIndex = 0;
	public static int LeaderIndex
	{
		get { return leaderIndex; }
		set{ leaderIndex = value; }
	}

	public static Dictionary<int, u_item_chocobo_buff> ItemBuffData
	{
		get { return itemBuffData; }
		set{ itemBuffData = value; }
	}

	public static u_chocobo_quest QuestData
	{
		get { return questData; }
		set{ questData = value; }
	}

	/// <summary>
	/// evUpdateParty receives the EChocoUpdateState as an int. evUpdateAbility receives (party
	/// slot, ability index), or -1 as the index for a whole-slot update. evUpdateWeapon receives a
	/// party slot. evGetItem is raised with false after user data is reloaded.
	/// </summary>
	public static event Action<int> evUpdateParty;
	public static event Action<int, int> evUpdateAbility;
	public static event Action<int> evUpdateWeapon;
	public static event Action<bool> evGetItem;

	public static bool IsUseTeleport
	{
		get { return isUseTeleport; }
		set{ isUseTeleport = value; }
	}

	public static bool InitItemDisplayFlg
	{
		get { return initItemDisplayFlg; }
		set{ initItemDisplayFlg = value; }
	}

	/// <summary>
	/// Empties all five slots, so any slot missing from a later "party_memoria" list stays null.
	/// </summary>
	public static void partyInit()
	{
		for( int index = 0; index < 5; ++index )
		{
			partyData[index] = null;
		}
	}

	/// <summary>
	/// Result index k holds the Num of the buff entry for Define.gysahlIid[k], or 0 when that item
	/// has no buff entry. The result depends on ItemBuffData having been loaded.
	/// </summary>
	public static int[] getGysahlNum()
	{
		int[] rtn = new int[5];
		for( int index = 0; index < 5; ++index ) {
			// アイテムの所持数を調べる
			if( ItemBuffData.ContainsKey(Define.gysahlIid[index]) ) {
				rtn[index] = ItemBuffData[Define.gysahlIid[index]].Num;
			} else {
				rtn[index] = 0;
			}
		}
		return rtn;
	}

	/// <summary>
	/// Same lookup as getGysahlNum, but returns each entry's getParam() value.
	/// updateChocoboUserData turns these values into battle multipliers.
	/// </summary>
	public static int[] getGysahlParam()
	{
		int[] rtn = new int[5];
		for( int index = 0; index < 5; ++index ) {
			// アイテムのバフ発動数を調べる
			if( ItemBuffData.ContainsKey(Define.gysahlIid[index]) ) {
				rtn[index] = ItemBuffData[Define.gysahlIid[index]].getParam();
			} else {
				rtn[index] = 0;
			}
		}
		return rtn;
	}

	/// <summary>
	/// チョコボユーザーデータを更新する.
	/// </summary>
	/// <param name="chocobo_user_data">Chocobo user data.</param>
	public static void updateChocoboUserData( Dictionary<string, object> chocobo_user_data )
	{
		// Clearing first means the slots refilled below are exactly those named in this payload.
		partyInit();

		// スキルを持っている物(ジルガメッシュ等)はmemoria_progressには現れないので、先に検索しておく
		Dictionary<string, int> charaSkillData = new Dictionary<string, int>();
		// Each entry must carry "id" and "skill". Add throws on a repeated id. The values are
		// applied to party members by memoria id further down.
		if (	chocobo_user_data.ContainsKey("character_skill")
			&&	chocobo_user_data["character_skill"] is Dictionary<string, object>[] )
		{
			Dictionary<string, object>[] tmp_skill = ((Dictionary<string, object>[])chocobo_user_data["character_skill"]);
			foreach( var skill_data in tmp_skill )
			{
				string chara_id = Convert.ToString(skill_data["id"]);
				int skill = Convert.ToInt32( skill_data["skill"] );
				charaSkillData.Add( chara_id, skill );
			}
		}

		// チョコボパーティに居るメモリアを一時的に格納
		Dictionary<string, Dictionary<string, object>> tmp_memoria =
			new Dictionary<string, Dictionary<string, object>>();
		// If "memoria_progress" is absent, tmp_memoria stays empty, so no party entry passes its
		// ContainsKey check. The later scan of this array, whose single element is null, is
		// therefore never reached.
		Dictionary<string, object>[] tmp_memoria_progress = new Dictionary<string, object>[1];	//初期化に必要
		if (	chocobo_user_data.ContainsKey("memoria_progress")
			&&	chocobo_user_data["memoria_progress"] is Dictionary<string, object>[] )
		{
			tmp_memoria_progress = ((Dictionary<string, object>[])chocobo_user_data["memoria_progress"]);
			// Keyed by the u_character Id parsed from each entry. Two entries with the same Id
			// make Add throw.
			foreach( var character_data in tmp_memoria_progress )
			{
				u_character tmp_chara = new u_character( character_data );
				tmp_memoria.Add( tmp_chara.Id, character_data );
			}
		}

		// チョコボ編成データ
		if (	chocobo_user_data.ContainsKey("party_memoria")
			&&	chocobo_user_data["party_memoria"] is Dictionary<string, object>[] )
		{
			Dictionary<string, object>[] party_memoria_data =
				(Dictionary<string, object>[])chocobo_user_data["party_memoria"];
			foreach( var party_memoria in party_memoria_data )
			{
				// slot is used directly as the PartyData index and must be 0 to 4. An entry with
				// an empty memoria_id, or one absent from the progress list, leaves its slot null.
				int slot = Convert.ToInt32( party_memoria["slot"] );
				string mid = Convert.ToString( party_memoria["memoria_id"] );
				if(	!string.IsNullOrEmpty(mid)	// memoria_idがnull or empty以外 かつ
					// メモリアProgressに含まれる
					&&	tmp_memoria.ContainsKey(mid) )
				{
					// The member is built from the raw progress dictionary, and the separately
					// parsed u_character above is only used for its key.
					PartyData[slot] = new u_chocobo_party_member( tmp_memoria[mid] );
					if( charaSkillData.ContainsKey(mid) ) {
						PartyData[slot].Skill = charaSkillData[mid];
					}
					// js_quest をチェックしてバトルデータに反映
					foreach (var memoria_data in tmp_memoria_progress)
					{
						// The progress list is scanned again for the same memoria by comparing
						// "id" strings. The saved counters are restored into
						// QuestResData.resumeBattle at this party slot. These key names are the
						// suffixes SaveBattleData posts as "memoria{slot}...".
						if( memoria_data["id"].ToString().CompareTo( PartyData[slot].Memoria.Id ) == 0 )
						{
							QuestResData.resumeBattle.skillPlayCnt[slot] = int.Parse(memoria_data["js_play_cnt"].ToString());
							QuestResData.resumeBattle.skillTurn[slot] = int.Parse(memoria_data["js_turn"].ToString());
							// A stored 1 becomes true and any other number becomes false. Each
							// int.Parse throws if the key is missing or not numeric.
							QuestResData.resumeBattle.skillSingExtension[slot] = int.Parse(memoria_data["js_sing_extension"].ToString()) == 1 ? true : false;
							QuestResData.resumeBattle.skillQuest[slot] = int.Parse(memoria_data["js_quest"].ToString());

							QuestResData.resumeBattle.premiumGaugePoint[slot] = int.Parse(memoria_data["pre_gauge_point"].ToString());
							QuestResData.resumeBattle.premCount[slot] = int.Parse(memoria_data["pre_skill_cnt"].ToString());
							QuestResData.resumeBattle.premActivated[slot] = int.Parse(memoria_data["pre_activated"].ToString());
							QuestResData.resumeBattle.leaderSkillCnt[slot] = int.Parse(memoria_data["ls_cnt"].ToString());
							QuestResData.resumeBattle.avoidCnt[slot] = int.Parse(memoria_data["avoid_cnt"].ToString());
							// Indices 0 to 3 hold pow, wiz, pra and def, the same order
							// SaveBattleData uses for abilityCnt.
							QuestResData.resumeBattle.playerAbility[slot][0] = int.Parse(memoria_data["abi_cnt_pow"].ToString());
							QuestResData.resumeBattle.playerAbility[slot][1] = int.Parse(memoria_data["abi_cnt_wiz"].ToString());
							QuestResData.resumeBattle.playerAbility[slot][2] = int.Parse(memoria_data["abi_cnt_pra"].ToString());
							QuestResData.resumeBattle.playerAbility[slot][3] = int.Parse(memoria_data["abi_cnt_def"].ToString());
						}
					}
				}
			}
		}

		// パーティ装備ユーザデータ
		if (	chocobo_user_data.ContainsKey("party_item")
			&&	chocobo_user_data["party_item"] is Dictionary<string, object>[] )
		{
			Dictionary<string, object>[] party_item_data = (Dictionary<string, object>[])chocobo_user_data["party_item"];
			foreach (var party_item in party_item_data)
			{
				// memoria_index picks the party slot. slot picks the Item position, where 0 is the
				// weapon and 1 to 4 are the ability slots that chocoboStatusUpdate reads. Rows for
				// empty party slots are dropped, so this must run after the party is built.
				int memoria_index = Convert.ToInt32( party_item["memoria_index"] );
				int slot = Convert.ToInt32( party_item["slot"] );
				string item_id = Convert.ToString( party_item["item_id"] );
				// item_idが存在する && 有効なメモリアである
				if (	!string.IsNullOrEmpty(item_id)
					&&	PartyData[memoria_index] != null )
				{
					PartyData[memoria_index].Item[slot] = item_id;
				}
			}
		}

		// アイテムユーザデータ
		ItemData.Clear();
		// The item list was just cleared, so it holds only this payload's items. A repeated Id
		// makes Add throw. chocoboStatusUpdate later resolves party Item ids through this
		// dictionary.
		if (	chocobo_user_data.ContainsKey("item")
			&&	chocobo_user_data["item"] is Dictionary<string, object>[] )
		{
			Dictionary<string, object>[] item_data = (Dictionary<string, object>[])chocobo_user_data["item"];
			foreach (var item in item_data)
			{
				u_item_chocobo tmp_chocobo_item = new u_item_chocobo( item );
				ItemData.Add( tmp_chocobo_item.Id, tmp_chocobo_item );
			}
		}

		// チョコボアイテムバフユーザーデータ
		ItemBuffData.Clear();
		// Keyed by the integer item id that getGysahlNum and getGysahlParam look up.
		if (	chocobo_user_data.ContainsKey("item_buff")
			&&	chocobo_user_data["item_buff"] is Dictionary<string, object>[] )
		{
			Dictionary<string, object>[] item_buff_data =
				(Dictionary<string, object>[])chocobo_user_data["item_buff"];
			foreach (var item_buff in item_buff_data)
			{
				u_item_chocobo_buff tmp_chocobo_item_buff = new u_item_chocobo_buff( item_buff );
				ItemBuffData.Add( tmp_chocobo_item_buff.Iid, tmp_chocobo_item_buff );
			}
		}
		// チョコボアイテムパラメータをバトルパラメータにコピー
		int[] gysahl_param = getGysahlParam();
		if( QuestResData.partyBonus == null ) {
			QuestResData.partyBonus = new QuestResData.PartyBonusData();
		}
		for( int index = 0; index < 5; ++index ) {
			if( gysahl_param[index] > 0 ) {
				QuestResData.partyBonus.gysahlParam[index] = 1.0f + (((float)gysahl_param[index]) / 100.0f);
			} else {
				QuestResData.partyBonus.gysahlParam[index] = 1.0f;
			}
		}

		// 収集ユーザーデータ
		if (	chocobo_user_data.ContainsKey("chocobo_quest")				// データが存在する
			&&	chocobo_user_data["chocobo_quest"] is Dictionary<string,object>	// Dictionaryであるか
			)
		{
			Dictionary<string,object> chocobo_quest_data = (Dictionary<string,object>)chocobo_user_data["chocobo_quest"];
			// When the premium-skill master has the gil-steal entry, gil already taken during
			// battle is added as gilStealTotal times Param0[0]; for example, 3 steals with
			// Param0[0] = 10 add 30. Element counts come from keys "get_ele0" to "get_ele5".
			int wk_total_gil = Convert.ToInt32(chocobo_quest_data["get_gil"]);  // ギルを獲得
			// ギルスティールを使用してしている場合はここで先取りギルを反映しておく
			if (MasterData.UnitPremiumSkill.ContainsKey(Define.PSID_GILSTEAL))
			{
				wk_total_gil += QuestResData.gilStealTotal * MasterData.UnitPremiumSkill[Define.PSID_GILSTEAL].Param0[0];
			}
			questData.Gil = wk_total_gil;
			for( int index = 0; index < 6; ++index )
			{
                questData.Element[index] = Convert.ToInt32(chocobo_quest_data[string.Format("get_ele{0}",index)]);
            }
            // ミッション日付
            questData.RegDate = Convert.ToString( chocobo_quest_data["reg_date"] );
		}

		// 更新通知
		if (evGetItem != null)
		{
			// Raised on every call, including when the payload held none of the optional sections.
			evGetItem(false);
		}
	}	// updateChocoboUserData()

	/// <summary>
	/// 参照用のMemoriaDataを取得する.
	/// </summary>
	public static void SetBattleMemoriaData()
	{
		// Only sets each slot's enable flag: true when the party slot is filled, false otherwise.
		// No other player data is touched.
		for (int i = 0; i < 5; i++)
		{
			GameResData.player[i].enable = false;
			if (PartyData[i] == null)
			{
				continue;
			}
			
			GameResData.player[i].enable = true;
		}
	}

	/// <summary>
	/// バトル終了時に各記録を更新
	/// バフ、ターン数を記録し、トロフィー、スコアアップ判定
	/// </summary>
	public static Dictionary<string, object> SaveBattleData( Dictionary<string, object> post)
	{
		// ターン数
		post.Add("turn", QuestResData.resumeBattle.totalTurn);

		// The flag is cleared after use, so the next save posts the real HP again. Every post.Add
		// throws if the caller's dictionary already holds that key, so the dictionary passed in
		// should not contain any of the keys written here.
		if( QuestResData.isResetHp )
		{
			// 撤退時は1にする
			post.Add("hp", 1);
			QuestResData.isResetHp = false;
		}
		else
		{
			// 残HP
			post.Add("hp", HpController.GetNowHp());
		}
		post.Add("hp_max", HpController.GetMaxHp());
		Utility.Log("maxHP : "+HpController.GetMaxHp());

		// ブレイク
		post.Add("is_break", BreakGauge.IsBreakActive(true)?1:0);
		// Posts the break gauge rate and gauge count alongside the break flag posted just above.
		post.Add("break_gauge", BreakGauge.GetBreakRate());
		post.Add("break_num", BreakGauge.GetBreakGaugeNum(false));

		// メメント
		post.Add("memento", (int)QuestResData.memento.type);
		post.Add("master_summon", QuestResData.partyBonus.masterSummon);
		// ストーンスキン
		post.Add("stoneskin", QuestResData.partyBonus.stoneskin);
		// いざや召喚！
		post.Add("encouraged", QuestResData.partyBonus.encouraged);
		// エアリアルパルス
		post.Add("aerial_pulse", QuestResData.partyBonus.aerialPulse);

		// スコア用
		post.Add("meikyo", QuestResData.resumeBattle.meikyoNum);
		post.Add("excellent_num", QuestResData.resumeBattle.excellentNum);
		post.Add("ps_play_num", QuestResData.resumeBattle.premiumSkillCnt);
		post.Add("is_revival", QuestResData.resumeBattle.isRevival?1:0);
		post.Add("play_cosmos_ps", QuestResData.resumeBattle.isPlayCosmosSkill?1:0);

		// ギルスティールとフロッグ
		post.Add("prem_gil", QuestResData.gilStealTotal);
		post.Add("prem_frog", QuestResData.frogTotal);

		// バフカウント
		for (int i = 0;i < 10;i++)
		{
			// Covers ten party buff slots. A null slot is replaced with a default StateEffect, so
			// all twelve keys are still posted for every index and the post always has the same
			// key set.
			GameResData.StateEffect abiData = AbilityStateController.GetActiveAbilityData(true,i);
			int abiTurn = AbilityStateController.GetActiveAbilityTurn(true,i);
			if( abiData == null )
			{
				abiData = new GameResData.StateEffect();
			}
			
			// Keys are built by concatenation, so index 3 gives "party_buff3_enable",
			// "party_buff3_turn" and so on.
			post.Add("party_buff" + i + "_enable", abiData.enable ? 1 : 0);
			post.Add("party_buff" + i + "_abi_id", abiData.id);
			post.Add("party_buff" + i + "_turn", abiTurn);
			post.Add("party_buff" + i + "_count", abiData.count);
			post.Add("party_buff" + i + "_effect_type", (int)abiData.effectType);
			post.Add("party_buff" + i + "_effect_value", abiData.effectValue);
			post.Add("party_buff" + i + "_effect_value2", abiData.effectValue2);
			post.Add("party_buff" + i + "_abi_type", (int)abiData.abiType);
			post.Add("party_buff" + i + "_master_id", abiData.masterId);
			post.Add("party_buff" + i + "_chara_id", abiData.charaId);
			post.Add("party_buff" + i + "_is_extension",abiData.isExtension ? 1 : 0);
			post.Add("party_buff" + i + "_option", abiData.option);
		}
		// キャラごとのデータ
		for (int i = 0;i < 5;i++)
		{
			// ジョブスキル
			post.Add("memoria" + i + "js_play_cnt", GameResData.player[i].skillBonus.skillPlayCnt);
			// There is no separator between the index and the field name, so slot 2 gives
			// "memoria2js_turn". updateChocoboUserData reads the same names back without the
			// prefix when it restores resumeBattle.
			post.Add("memoria" + i + "js_turn", GameResData.player[i].skillBonus.skillTurn);
			post.Add("memoria" + i + "js_sing_extension",GameResData.player[i].skillBonus.singExtension ? 1 : 0);
			post.Add("memoria" + i + "js_quest", GameResData.player[i].skillBonus.skillQuest);

			// プレミアムスキル
			post.Add("memoria" + i + "pre_gauge_point", GameResData.player[i].premiumData.point);
			// These two values are passed through from QuestResData.resumeBattle, while the gauge
			// point above comes from the live player data.
			post.Add("memoria" + i + "pre_skill_cnt", QuestResData.resumeBattle.premCount[i]);
			post.Add("memoria" + i + "pre_activated", QuestResData.resumeBattle.premActivated[i]);

			// リーダースキル
			post.Add("memoria" + i + "ls_cnt", QuestResData.resumeBattle.leaderSkillCnt[i]);

			// 回避
			post.Add("memoria" + i + "avoid_cnt", QuestResData.resumeBattle.avoidCnt[i]);

			// 自分が能力を使用した回数
			post.Add("memoria" + i + "abi_cnt_pow", GameResData.player[i].abilityCnt[0]);
			// Positions 1 to 3 of abilityCnt are wiz, pra and def, following pow at 0.
			post.Add("memoria" + i + "abi_cnt_wiz", GameResData.player[i].abilityCnt[1]);
			post.Add("memoria" + i + "abi_cnt_pra", GameResData.player[i].abilityCnt[2]);
			post.Add("memoria" + i + "abi_cnt_def", GameResData.player[i].abilityCnt[3]);
		}

		// デバフ
		for (int i = 0;i < 5;i++)
		{
			// Five memorias by ten debuff slots, seven keys each, for 350 keys in total. For
			// example, "memoria1debuff4turn" is the turn count of debuff slot 4 of memoria 1.
			for (int j = 0;j < 10;j++)
			{
				PlayerCharaDebuffController.DebuffData debuffData = QuestResData.resumeBattle.playerDebuffData[i][j];
				post.Add("memoria" + i + "debuff" + j + "enable", debuffData.isActive ? 1 : 0);
				post.Add("memoria" + i + "debuff" + j + "buff_id", (int)debuffData.id);
				post.Add("memoria" + i + "debuff" + j + "turn", debuffData.turn);
				post.Add("memoria" + i + "debuff" + j + "param0", debuffData.param0);
				post.Add("memoria" + i + "debuff" + j + "param1", debuffData.param1);
				post.Add("memoria" + i + "debuff" + j + "extension", debuffData.isExtension ? 1 : 0);
				post.Add("memoria" + i + "debuff" + j + "option", debuffData.option);
			}
		}

		// Returns the same dictionary instance the caller passed in, now filled.
		return post;
	}	// SaveBattleData()

	/// <summary>
	/// チョコボメモリアをクエストデータに反映.
	/// </summary>
	public static void chocoboPartyInit()
	{
		// ブレイクゲージデータ
		m_battle_break_gauge bgMaster = MasterData.BattleBreakGaugeData;
		// A new object is made on every call, so nothing carries over from an earlier quest's
		// gauge settings.
		QuestResData.breakGaugeData = new QuestResData.BreakGaugeData();
		QuestResData.breakGaugeData.startRate = bgMaster.StartRate;
		QuestResData.breakGaugeData.breakTime = bgMaster.BreakTime;
		QuestResData.breakGaugeData.downSpeed = bgMaster.DownSpeed;
		QuestResData.breakGaugeData.magic_bonus = bgMaster.MagicBonus;
		QuestResData.breakGaugeData.heal_bonus = bgMaster.HealBonus;
		QuestResData.breakGaugeData.summon_bonus = bgMaster.SummonBonus;
		QuestResData.breakGaugeData.summon_int = bgMaster.SummonInt;

		// メメントデータ
		QuestResData.mementoData = new QuestResData.MementoData[4];
		// Master rows 1 to 4 map to eMemento values 0 to 3. For example, i = 0 reads
		// BattleMementoData[1].
		for (int i = 0;i < 4;i++)
		{
			m_battle_memento mMaster = MasterData.BattleMementoData[i + 1];
			QuestResData.mementoData[i] = new QuestResData.MementoData();
			QuestResData.mementoData[i].type = (Define.eMemento)i;
			QuestResData.mementoData[i].gaugeUp = mMaster.GaugeUp;
			QuestResData.mementoData[i].breakNumUp = mMaster.BreakNumUp;
			QuestResData.mementoData[i].gaugeWaitFrame = mMaster.GaugeDownWaitFrame;
			QuestResData.mementoData[i].gaugeDownRate = mMaster.GaugeDownRate;
			QuestResData.mementoData[i].atkBonus = mMaster.AtkBonus;
			QuestResData.mementoData[i].mgcBonus = mMaster.MgcBonus;
			QuestResData.mementoData[i].healBonus = mMaster.HealBonus;
			QuestResData.mementoData[i].healRate = mMaster.HealRate;
			QuestResData.mementoData[i].defBonus = mMaster.DefBonus;
			QuestResData.mementoData[i].healInt = mMaster.HealInt;
			QuestResData.mementoData[i].healMul = mMaster.HealMul;
		}

		GameResData.questData.isChocoboDungeon = true;
		// Battle slot 0, which each battle on the map fills (ChocoboInitialize).
		GameResData.questBattleData = new GameResData.QuestBattleData[] { new GameResData.QuestBattleData() };

		// The leader index must be set before the per-slot setup below.
		QuestResData.leaderId = LeaderIndex;
		// Only filled slots get enable, ids and cid here. Empty slots keep whatever enable value
		// they had, unlike SetBattleMemoriaData, which clears them.
		for (int i = 0; i < 5; i++)
		{
			u_character tmpChara = null;
			if (PartyData[i] != null)
			{
				tmpChara = PartyData[i].Memoria;
			}
			if (tmpChara != null)
			{
				GameResData.player[i].enable = true;
				GameResData.player[i].id = tmpChara.Id;
				GameResData.player[i].masterId = tmpChara.getMasterID();
				GameResData.player[i].cid = tmpChara.Cid;
			}
		}
	}	// chocoboPartyInit();

	/// <summary>
	/// chocoboStatusUpdate branches on this value. battleEnd keeps the existing command ability
	/// list and slot ability data, and skips ability events and job and premium skill setup.
	/// abilityUpdate runs everything except the premium-skill reset.
	/// </summary>
	public enum EChocoUpdateState
	{
		entrance,		// クエスト開始前(もしくは終了後)
		abilityUpdate,	// バトル中の能力更新・装備
		battleEnd,		// バトル終了後
		max,
	}
	/// <summary>
	/// 交換時
	/// ・ステータスは所持メモリアの素ステ＋能力補正値で計算する
	/// ・能力レベルやアビリティ所持スロットもこのタイミングで反映させる
	/// 能力装備時
	/// ・ステータス、能力今回必要な部分のみ更新する
	/// </summary>
	public static void chocoboStatusUpdate( EChocoUpdateState state = EChocoUpdateState.entrance )
	{
		// equipAbilityNum counts ability-kind items across the whole party. cnt is the next index
		// into GameResData.abilityDataList. hashCommandAbilityIndex maps item Iid, then invoke
		// count, to that index, so identical command abilities share one list entry.
		QuestResData.equipAbilityNum = 0;
		int cnt = 0;
		Dictionary<int, Dictionary<int, int>> hashCommandAbilityIndex = new Dictionary<int, Dictionary<int, int>>();

		//リセット
		if (state != EChocoUpdateState.battleEnd)
		{
			// In battleEnd the existing list is kept, because the code that appends to it and
			// indexes into it only runs outside battleEnd.
			GameResData.abilityDataList = new List<GameResData.CommandAbilityData>();
		}
		QuestResData.leaderId = LeaderIndex;

		// Each slot's def and mdef are recorded here just before the rate bonuses from equipped
		// abilities are added.
		var defBonusPct = new List<float>{ 0.0f, 0.0f, 0.0f, 0.0f, 0.0f };
		var mdefBonusPct = new List<float>{ 0.0f, 0.0f, 0.0f, 0.0f, 0.0f };
		for( int i = 0; i < 5; ++i )
		{
			// Protect flags are cleared for every slot, filled or empty, before stats are
			// recalculated.
			for (int j = 0;j < GameResData.player[i].protect.Length;j++)
			{
				if (GameResData.player[i] == null)
				{
					continue;
				}
				GameResData.player[i].protect[j] = false;
			}

			u_character tmpChara = null;
			List<u_item> tmpItemSet = null;
			int skillLv = 0;
			if (PartyData[i] != null)
			{
				tmpChara = PartyData[i].Memoria;
				// The memoria-form item set is kept for the job skill lookup later in this method.
				tmpItemSet = PartyData[i].convertToMemoriaSet().Item;
				skillLv = PartyData[i].Skill;
			}

			if( tmpChara != null ) // チョコボメモリア編成データが存在するか
			{
				// unitData supplies the default weapon id. Chocobo unit row 0 supplies the stat
				// multipliers and grades copied below.
				m_unit_character unitData = tmpChara.getUnitData();
				m_unit_character chocoStateData = tmpChara.getChocoboUnitData(0);

				// 基本ステータスをセット
				GameResData.player[i].enable = true;
				GameResData.player[i].jobId = tmpChara.getGid();
				GameResData.player[i].lv = tmpChara.Lv;
				GameResData.player[i].hp = tmpChara.getStatus(u_character.Status.HP, u_character.GetArea.ALL);
				GameResData.player[i].strength = tmpChara.getStatus(u_character.Status.STR, u_character.GetArea.ALL);
				GameResData.player[i].agility = tmpChara.getStatus(u_character.Status.AGI, u_character.GetArea.ALL);
				GameResData.player[i].intelligence = tmpChara.getStatus(u_character.Status.INT, u_character.GetArea.ALL);
				GameResData.player[i].luck = tmpChara.getStatus(u_character.Status.LUK, u_character.GetArea.ALL);
				GameResData.player[i].def = tmpChara.getStatus(u_character.Status.DEF, u_character.GetArea.ALL);
				GameResData.player[i].mdef = tmpChara.getStatus(u_character.Status.MDEF, u_character.GetArea.ALL);
				// The base values are the raw stat plus only the overfusion and plusfusion parts,
				// unlike the ALL totals above.
				GameResData.player[i].baseStr = tmpChara.Str + tmpChara.getStatus(u_character.Status.STR, (u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION));
				GameResData.player[i].baseInt = tmpChara.Int + tmpChara.getStatus(u_character.Status.INT, (u_character.GetArea.OVERFUSION | u_character.GetArea.PLUSFUSION));
				GameResData.player[i].critical = 0;
				GameResData.player[i].avoid = 0;
				GameResData.player[i].ofNum = tmpChara.OverFusionNum;

				float strMul = chocoStateData.StrMul;
				float intMul = chocoStateData.IntMul;
				GameResData.player[i].strMul = strMul;
				GameResData.player[i].intMul = intMul;
				GameResData.player[i].intAttackMul = chocoStateData.IntAttackMul;
				GameResData.player[i].intRecoveryMul = chocoStateData.IntRecoveryMul;
				GameResData.player[i].intSummonMul = chocoStateData.IntSummonMul;
				GameResData.player[i].gradeAttack = (int)chocoStateData.GradeAttack;
				GameResData.player[i].gradeRec = (int)chocoStateData.GradeRecovery;
				GameResData.player[i].gradeSummon = (int)chocoStateData.GradeSummon;
				GameResData.player[i].stateGrapType = chocoStateData.StateType;

				// 武器セット
				u_item tmpWeaponData = null;
				// Item[0] is the weapon slot. A party item id that is not in itemData throws
				// KeyNotFoundException, so updateChocoboUserData must have loaded the items.
				if (!string.IsNullOrEmpty(PartyData[i].Item[0]))
				{
					tmpWeaponData = new u_item(itemData[PartyData[i].Item[0]]);
				}
				m_unit_weapon weaponUnitData = null;
				if (tmpWeaponData == null)
				{
					//デフォルト武器
					weaponUnitData = MasterData.UnitWeaponData[unitData.DefWeapon];
					// With the weapon slot empty, the memoria's default weapon from master data is
					// used for both the stats and the unit weapon data.
					tmpWeaponData = new u_item(2, unitData.DefWeapon, 1, "0");
				}
				else
				{
					weaponUnitData = (m_unit_weapon)tmpWeaponData.getEquipData();
				}
				
				// The bonus stays at 1 unless the memoria is Gilgamesh. Scaled stats are floored,
				// so Str 50 with a bonus of 1.25 gives 62.
				float weaponBonus = 1;
				// ギルガメッシュの場合
				if (tmpChara.isGilgamesh())
				{
					weaponBonus = u_character.calcWeaponRatioFromSkill(skillLv);
				}

				GameResData.CharaEquipData equipData = new GameResData.CharaEquipData();
				equipData.id = weaponUnitData.Id;
				equipData.grpId = weaponUnitData.Gid;
				equipData.kind = weaponUnitData.Kind;
				equipData.type = 0;
				equipData.hp = Mathf.FloorToInt(tmpWeaponData.Hp * weaponBonus);
				equipData.strength = Mathf.FloorToInt(tmpWeaponData.Str * weaponBonus);
				equipData.intelligence = Mathf.FloorToInt(tmpWeaponData.Int * weaponBonus);
				equipData.agility = Mathf.FloorToInt(tmpWeaponData.Agi * weaponBonus);
				equipData.luck = Mathf.FloorToInt(tmpWeaponData.Luk * weaponBonus);
				equipData.attributeType = weaponUnitData.AttributeType;
				equipData.attributeParam = weaponUnitData.AttributeParam;
				equipData.attr[0] = weaponUnitData.Attr1;
				equipData.attr[1] = weaponUnitData.Attr2;
				equipData.attr[2] = weaponUnitData.Attr3;
				equipData.attr[3] = weaponUnitData.Attr4;
				equipData.attr[4] = weaponUnitData.Attr5;
				equipData.attr[5] = weaponUnitData.Attr6;
				equipData.attr[6] = weaponUnitData.Attr7;
				equipData.attr[7] = weaponUnitData.Attr8;
				equipData.attrFly = weaponUnitData.AttrFly;
				GameResData.player[i].equipMainWeapon = equipData;
				// Overwrites the kind taken from weaponUnitData.Kind with Id divided by 1000, so
				// Id 12034 gives 12.
				GameResData.player[i].equipMainWeapon.kind = (weaponUnitData.Id / 1000);
Utility.Log(
	"weapon hp:" + equipData.hp +
	" str:" + equipData.strength +
	" int:" + equipData.intelligence +
	" agi:" + equipData.agility +
	" luk:" + equipData.luck );
				// The weapon's def and mdef are scaled and added directly to the player, because
				// equipData has no fields for them.
				GameResData.player[i].hp += equipData.hp;
				GameResData.player[i].strength += equipData.strength;
				GameResData.player[i].agility += equipData.agility;
				GameResData.player[i].intelligence += equipData.intelligence;
				GameResData.player[i].luck += equipData.luck;
				GameResData.player[i].def += Mathf.FloorToInt(tmpWeaponData.Def * weaponBonus);
				GameResData.player[i].mdef += Mathf.FloorToInt(tmpWeaponData.Mdef * weaponBonus);
				
				// Called before the main weapon's eight attribute values and fly bonus are added
				// with +=.
				GameResData.player[i].AttributeInit();
				GameResData.player[i].atkAttribute[0] += weaponUnitData.Attr1;
				GameResData.player[i].atkAttribute[1] += weaponUnitData.Attr2;
				GameResData.player[i].atkAttribute[2] += weaponUnitData.Attr3;
				GameResData.player[i].atkAttribute[3] += weaponUnitData.Attr4;
				GameResData.player[i].atkAttribute[4] += weaponUnitData.Attr5;
				GameResData.player[i].atkAttribute[5] += weaponUnitData.Attr6;
				GameResData.player[i].atkAttribute[6] += weaponUnitData.Attr7;
				GameResData.player[i].atkAttribute[7] += weaponUnitData.Attr8;
				GameResData.player[i].flyBonus += weaponUnitData.AttrFly;
				GameResData.player[i].damageType = (Define.eDamageType)weaponUnitData.DamageType;
				// A fresh list is made on every recalculation, so additions from an earlier call
				// are dropped.
				GameResData.player[i].attackAddition = new List<int>();
				GameResData.player[i].critical += Mathf.FloorToInt(weaponUnitData.Critical * weaponBonus);
				GameResData.player[i].avoid += Mathf.FloorToInt(weaponUnitData.Avoid * weaponBonus);
				
				//	リーダースキル
				m_unit_leader_skill unitLeaderSkill = tmpChara.getUnitLeaderSkill();
				if( unitLeaderSkill != null )
				{
					GameResData.player[i].leaderSkillData.id = unitLeaderSkill.Id;
					GameResData.player[i].leaderSkillData.lv = unitLeaderSkill.SkillLv;
				}
				else
				{
					GameResData.player[i].leaderSkillData.id = 0;
					GameResData.player[i].leaderSkillData.lv = 0;
				}
				GameResData.player[i].leaderSkillData.isActive = false;
				
				// When LimitBreak is null, physicalLimit and magicLimit keep their previous
				// values. A positive Mystic value adds one limit-break entry to the weapon's
				// mystic additions.
				if (weaponUnitData.LimitBreak != null)
				{
					GameResData.player[i].physicalLimit = weaponUnitData.LimitBreak.Physic;
					GameResData.player[i].magicLimit = weaponUnitData.LimitBreak.Magic;
					
					if (weaponUnitData.LimitBreak.Mystic > 0)
					{
						GameResData.player[i].equipMainWeapon.mysticAddition.Add(
							new GameResData.MysticAdditionData()
							{
								type = m_mystic_additional.AdditionalType.LimitBreak,
								rate = 0,
								turn = 0,
								param = weaponUnitData.LimitBreak.Mystic,
								limit = 0,
								lv = 0
							}
							);
					}
				}

				// 防御力強化フィールドスキルの影響を受けるキャラはここで記録しておく
				List<float> defRate = new List<float>();
				List<float> mdefRate = new List<float>();

				// Ability slot j reads party Item[j + 1] and writes abilityData[j], so Item[1] to
				// Item[4] map to abilityData[0] to abilityData[3].
				for( int j = 0; j < 4; ++j ) // 能力分ループ
				{
					// The ready state of the old entry is captured before the entry is replaced.
					// It is copied back only when an ability-kind item occupies the slot.
					bool isReady = false;
					if (state != EChocoUpdateState.battleEnd)
					{
						if(GameResData.player[i].abilityData[j] != null)
						{
							isReady = GameResData.player[i].abilityData[j].isReady;
						}
						GameResData.player[i].abilityData[j] = new GameResData.CharaAbilityData();
						GameResData.player[i].abilityData[j].isEquip = false;
					}
					
					u_item tmpItemData = null;
					if (!string.IsNullOrEmpty(PartyData[i].Item[j + 1]))
					{
						tmpItemData = new u_item(itemData[PartyData[i].Item[j + 1]]);
					}
					if (tmpItemData != null)
					{
						// Only the three kinds listed have cases. An item of any other kind in a
						// slot changes nothing.
						switch( tmpItemData.Kind ) // 装備アイテムの種類の確認
						{
						// A weapon in an ability slot adds its stats unscaled and adds its
						// attributes. The slot is marked equipped but not set as a command
						// ability.
						case (int)MasterData.SlotItemKind.Weapon:
							weaponUnitData = MasterData.UnitWeaponData[tmpItemData.Iid];
							GameResData.player[i].hp += tmpItemData.Hp;
							GameResData.player[i].strength += tmpItemData.Str;
							GameResData.player[i].agility += tmpItemData.Agi;
							GameResData.player[i].intelligence += tmpItemData.Int;
							GameResData.player[i].luck += tmpItemData.Luk;
							GameResData.player[i].def += tmpItemData.Def;
							GameResData.player[i].mdef += tmpItemData.Mdef;
							GameResData.player[i].atkAttribute[0] += weaponUnitData.Attr1;
							GameResData.player[i].atkAttribute[1] += weaponUnitData.Attr2;
							GameResData.player[i].atkAttribute[2] += weaponUnitData.Attr3;
							GameResData.player[i].atkAttribute[3] += weaponUnitData.Attr4;
							GameResData.player[i].atkAttribute[4] += weaponUnitData.Attr5;
							GameResData.player[i].atkAttribute[5] += weaponUnitData.Attr6;
							GameResData.player[i].atkAttribute[6] += weaponUnitData.Attr7;
							GameResData.player[i].atkAttribute[7] += weaponUnitData.Attr8;
							GameResData.player[i].flyBonus += weaponUnitData.AttrFly;
							GameResData.player[i].abilityData[j].isSet = false;
							GameResData.player[i].abilityData[j].isEquip = true;
							break;
						case (int)MasterData.SlotItemKind.Equip:
							GameResData.player[i].abilityData[j].isSet = false;
							break;
						case (int)MasterData.SlotItemKind.Ability:
							m_unit_ability unitAbility = MasterData.UnitAbilityData[tmpItemData.Iid];
							GameResData.player[i].hp += unitAbility.Hp;
							GameResData.player[i].strength += unitAbility.Str;
							GameResData.player[i].agility += unitAbility.Agi;
							GameResData.player[i].intelligence += unitAbility.Int;
							GameResData.player[i].luck += unitAbility.Luk;
							GameResData.player[i].def += unitAbility.Def;
							GameResData.player[i].mdef += unitAbility.Mdef;
							
							// Percent bonuses apply to the memoria's own stat. With Hp 1000 and
							// HpRate 10, this adds 100.
							GameResData.player[i].hp += (tmpChara.Hp * (unitAbility.HpRate / 100.0f));
							GameResData.player[i].strength += (tmpChara.Str * (unitAbility.StrRate / 100.0f));
							GameResData.player[i].agility += (tmpChara.Agi * (unitAbility.AgiRate / 100.0f));
							GameResData.player[i].intelligence += (tmpChara.Int * (unitAbility.IntRate / 100.0f));
							GameResData.player[i].luck += (tmpChara.Luk * (unitAbility.LukRate / 100.0f));
							if (unitAbility.DefRate > 0)
							{
								defRate.Add(unitAbility.DefRate / 100.0f);
							}
							if (unitAbility.MdefRate > 0)
							{
								mdefRate.Add(unitAbility.MdefRate / 100.0f);
							}

							GameResData.player[i].critical += unitAbility.Critical;
							GameResData.player[i].avoid += unitAbility.Avoid;
							
							// Counted in every state, including battleEnd.
							QuestResData.equipAbilityNum ++;
							
							if( state != EChocoUpdateState.battleEnd )
							{
								GameResData.player[i].abilityData[j].isEquip = true;
								GameResData.player[i].abilityData[j].masterId = unitAbility.Id;
								GameResData.player[i].abilityData[j].isReady = isReady;
								GameResData.player[i].abilityData[j].data.invocCount = unitAbility.InvocCount;
								
								// A positive invoke count, computed from the item level, marks a
								// command ability. Zero or below takes the passive path, where the
								// ability's attributes are added to the player instead.
								int invocCount = MenuCommon.CalcInvocCount(unitAbility.Id, tmpItemData.Lv);	// レベル計算後の攻撃回数
								if (invocCount > 0)		// 攻撃アビリティのみ
								{
									GameResData.player[i].abilityData[j].isSet = true;
									GameResData.player[i].abilityData[j].type = (Define.eAbilityType)unitAbility.Kind;
									// The first slot that has a given Iid and invoke count builds
									// a CommandAbilityData, appends it to abilityDataList and
									// records its index. Later slots with the same pair clone that
									// entry instead. The same ability at two levels with different
									// counts gets two entries.
									bool hashAvailable = hashCommandAbilityIndex.ContainsKey(tmpItemData.Iid);
									bool containsInvocCount = hashAvailable
										? hashCommandAbilityIndex[tmpItemData.Iid].ContainsKey(invocCount)
										: false;
									if (!hashAvailable)
									{
										hashCommandAbilityIndex.Add(tmpItemData.Iid, new Dictionary<int, int>());
										hashAvailable = true;
									}
									if (hashAvailable && !containsInvocCount)
									{
										Dictionary<int, int> AbilityIndex = hashCommandAbilityIndex[tmpItemData.Iid];
										GameResData.CommandAbilityData commandAbilityData = new GameResData.CommandAbilityData();
										commandAbilityData.masterId = unitAbility.Id;
										commandAbilityData.id = unitAbility.EffectGrp;
										commandAbilityData.name = unitAbility.Name;
										commandAbilityData.actName = unitAbility.ActName;
										commandAbilityData.type = (Define.eAbilityType)unitAbility.Kind;
										commandAbilityData.attackType = (Define.eAbilityAttackType)unitAbility.AttackType;
										commandAbilityData.effectType = (Define.eAbilityEffectType)unitAbility.EffectKind;
										commandAbilityData.effectValue = unitAbility.EffectParam0;
										commandAbilityData.effectArea = (int)unitAbility.EffectParam1;
										commandAbilityData.effectTurn = (int)unitAbility.EffectParam2;
										commandAbilityData.effectValue2 = (int)unitAbility.EffectParam3;
										commandAbilityData.effectRate = unitAbility.EffectRate;
										commandAbilityData.sorceryType = (Define.eSorceryType)unitAbility.SorceryType;
										commandAbilityData.invocCount = invocCount;
										commandAbilityData.info = unitAbility.Info;
										commandAbilityData.attr[0] = unitAbility.Attr1;
										commandAbilityData.attr[1] = unitAbility.Attr2;
										commandAbilityData.attr[2] = unitAbility.Attr3;
										commandAbilityData.attr[3] = unitAbility.Attr4;
										commandAbilityData.attr[4] = unitAbility.Attr5;
										commandAbilityData.attr[5] = unitAbility.Attr6;
										commandAbilityData.attr[6] = unitAbility.Attr7;
										commandAbilityData.attr[7] = unitAbility.Attr8;
										commandAbilityData.attrFly = unitAbility.AttrFly;
										commandAbilityData.damageType = unitAbility.DamageType;
										commandAbilityData.atkAddition = unitAbility.AtkAddition;
										commandAbilityData.iconType = unitAbility.IconType;
										commandAbilityData.counter = unitAbility.Counter;
										commandAbilityData.damageLimit = unitAbility.DamageLimit;
										// Each player slot gets its own clone, and the uncloned
										// object goes into the shared list.
										GameResData.player[i].abilityData[j].data = commandAbilityData.Clone();
										GameResData.abilityDataList.Add(commandAbilityData);
										AbilityIndex.Add(invocCount, cnt);
										cnt ++;
									}
									else
									{
										GameResData.player[i].abilityData[j].data = GameResData.abilityDataList[hashCommandAbilityIndex[tmpItemData.Iid][invocCount]].Clone();
									}
									GameResData.player[i].abilityData[j].invocSet = GameResData.player[i].abilityData[j].data.invocCount;
									GameResData.player[i].abilityData[j].invocBase = GameResData.player[i].abilityData[j].data.invocCount;
									
								}
								else
								{
									GameResData.player[i].atkAttribute[0] += unitAbility.Attr1;
									GameResData.player[i].atkAttribute[1] += unitAbility.Attr2;
									GameResData.player[i].atkAttribute[2] += unitAbility.Attr3;
									GameResData.player[i].atkAttribute[3] += unitAbility.Attr4;
									GameResData.player[i].atkAttribute[4] += unitAbility.Attr5;
									GameResData.player[i].atkAttribute[5] += unitAbility.Attr6;
									GameResData.player[i].atkAttribute[6] += unitAbility.Attr7;
									GameResData.player[i].atkAttribute[7] += unitAbility.Attr8;
									GameResData.player[i].flyBonus += unitAbility.AttrFly;
									// Passive fly attributes are added both to flyBonus and to
									// flyAccesory.
									GameResData.player[i].flyAccesory += unitAbility.AttrFly;
								}
								GameResData.player[i].abilityData[j].invocSet = GameResData.player[i].abilityData[j].data.invocCount;
								GameResData.player[i].abilityData[j].invocBase = GameResData.player[i].abilityData[j].data.invocCount;
								// 装備能力通知
								if (evUpdateAbility != null)
								{
									// Raised once per equipped ability slot. A further call with
									// index -1 follows after all four slots.
									evUpdateAbility(i, j);
								}
							}	// !EChocoUpdateState.battleEnd
							break;
						}	// switch( tmpItemData.Kind )
					}	// if (tmpItemData != null)
				}	// for( int j = 0; j < 4; ++j )
				
				// 装備能力通知を全体で行う
				if (	state != EChocoUpdateState.battleEnd
					&&	evUpdateAbility != null )
				{
					evUpdateAbility(i, -1);
				}
				
				// Attack and max HP are taken here, before the def and mdef bonuses and before
				// clamping. For example, strength 120 with strMul 1.5 gives atk 180, and maxHp
				// keeps any value below 1 that hp is then raised from.
				GameResData.player[i].atk = GameResData.player[i].strength * GameResData.player[i].strMul;
				GameResData.player[i].maxHp = GameResData.player[i].hp;

				float addf = 0.0f;

				// 防御力増加フィールドスキルの判定
				defBonusPct[i] = GameResData.player[i].def;
				foreach (float rate in defRate)
				{
					addf += GameResData.player[i].def * rate;
				}
				GameResData.player[i].def += addf;

				addf = 0.0f;

				// 魔法防御力増加フィールドスキルの判定
				mdefBonusPct[i] = GameResData.player[i].mdef;
				foreach (float rate in mdefRate)
				{
					addf += GameResData.player[i].mdef * rate;
				}
				GameResData.player[i].mdef += addf;
				
				// After all additions, HP is kept at 1 or more and the other stats at 0 or more.
				GameResData.player[i].hp = Math.Max(GameResData.player[i].hp, 1);
				GameResData.player[i].strength = Math.Max(GameResData.player[i].strength, 0);
				GameResData.player[i].agility = Math.Max(GameResData.player[i].agility, 0);
				GameResData.player[i].intelligence = Math.Max(GameResData.player[i].intelligence, 0);
				GameResData.player[i].luck = Math.Max(GameResData.player[i].luck, 0);
				GameResData.player[i].def = Math.Max(GameResData.player[i].def, 0);
				GameResData.player[i].mdef = Math.Max(GameResData.player[i].mdef, 0);

				// バトル終了時は呼ばなくても良い
				if (state != EChocoUpdateState.battleEnd)
				{
					// ジョブスキル
					bool isFullUsed;
					// The job skill depends on the memoria's item set.
					m_unit_job_skill unitJobSkill = tmpChara.getUnitJobSkill(tmpItemSet, out isFullUsed);
					if (unitJobSkill != null)
					{
						// Skill data is filled only while its name is empty, so an already loaded
						// skill is kept across recalculations. Without a job skill, everything
						// including isHide is cleared.
						if (GameResData.player[i].skillData.name == string.Empty)
						{
							GameResData.player[i].skillData.id = (Define.eSkill)unitJobSkill.SkillKind;
							GameResData.player[i].skillData.listId = unitJobSkill.Id;
							GameResData.player[i].skillData.lv = unitJobSkill.SkillLv;
							GameResData.player[i].skillData.name = unitJobSkill.Name;
							GameResData.player[i].skillData.param0 = unitJobSkill.Param0;
							GameResData.player[i].skillData.param1 = unitJobSkill.Param1;
							GameResData.player[i].skillData.param2 = unitJobSkill.Param2;
							GameResData.player[i].skillData.param3 = unitJobSkill.Param3;
							GameResData.player[i].skillData.param4 = unitJobSkill.Param4;
							GameResData.player[i].skillData.param5 = unitJobSkill.Param5;
							GameResData.player[i].skillData.param6 = unitJobSkill.Param6;
							GameResData.player[i].skillData.limitBreak = unitJobSkill.LimitBreak;
						}
					}
					else
					{
						GameResData.player[i].skillData.id = Define.eSkill.none;
						GameResData.player[i].skillData.listId = 0;
						GameResData.player[i].skillData.lv = 0;
						GameResData.player[i].skillData.name = string.Empty;
						GameResData.player[i].skillData.param0 = 0;
						GameResData.player[i].skillData.param1 = 0;
						GameResData.player[i].skillData.param2 = 0;
						GameResData.player[i].skillData.param3 = 0;
						GameResData.player[i].skillData.param4 = 0;
						GameResData.player[i].skillData.param5 = 0;
						GameResData.player[i].skillData.param6 = 0;
						GameResData.player[i].skillData.limitBreak = 0;
						GameResData.player[i].skillData.isHide = false;
					}

					// プレミアムスキル
					// UserMemoriaからロードしない場合はデータを初期化しない
					bool initFlg = ( state != EChocoUpdateState.battleEnd &&
						state != EChocoUpdateState.abilityUpdate);
					// UserMemoria又はギルスティールでプレミアムスキルは発動中か
					bool isPlayPremiumSkill = GameResData.player[i].premiumData.isPlay;
					// The isPlay flag is saved before the call and restored after it, so a premium
					// skill already running survives the reset.
					MainMenuScript.SetPremiumSkill(tmpChara, i, initFlg);
					GameResData.player[i].premiumData.isPlay = isPlayPremiumSkill;
				}
			}
			else		// 未使用
			{
				// An empty slot is disabled, and its premium and leader skill data are reset so
				// nothing stale from an earlier member applies.
				GameResData.player[i].enable = false;
				GameResData.player[i].premiumData.Initialize();
				GameResData.player[i].leaderSkillData.id = 0;
				GameResData.player[i].leaderSkillData.lv = 0;
				GameResData.player[i].leaderSkillData.isActive = false;
			}
		}

		// The party's HP, which the battle's HP gauge starts from.
		GameResData.totalHp = 0;
		// Only enabled slots are summed, and each float HP is truncated to int before adding.
		for (int i = 0; i < 5; ++i)
		{
			if (GameResData.player[i].enable) GameResData.totalHp += (int)GameResData.player[i].hp;
		}

		// リーダースキル有効化
		LeaderSkill.CheckSkillAwake(false);

		// 通知
		if (evUpdateParty != null)
		{
			// Raised once per call, after leader skills are checked, with the update state as an
			// int.
			evUpdateParty((int)state);
		}
	}	// chocoboStatusUpdate()

	/// <summary>
	/// 能力装備時
	/// 使用中に能力を変更したときなど
	/// </summary>
	public static void chocoboAbilityEquip(int id,int abiOfs)
	{
		// 共通メソッド使用
		chocoboStatusUpdate(EChocoUpdateState.abilityUpdate);

		// A full recalculation runs first. abiOfs 0 then means the weapon, which is reloaded by
		// party slot id, and the weapon event is raised.
		if( abiOfs == 0 ) // 武器だったら
		{
			CharacterLoader.LoadRequestWeapon(id);
			if (evUpdateWeapon != null)
			{
				evUpdateWeapon(id);
			}
		}
		else
		{
			// abiOfs 3, for example, maps to ability index 2, which is party Item[3]. The use
			// count is cleared, and for a command ability the gauge is also hidden.
			int abi = abiOfs - 1;
			GameResData.player[id].abilityCnt[abi] = 0;
			if( GameResData.player[id].abilityData[abi].isSet ) // 二重チェック
			{
				// ゲージ表示を消す
				GameResData.player[id].abilityData[abi].isReady = false;
				// カウントなどもリセット
				GameResData.player[id].abilityCnt[abi] = 0;
			}
			if (evUpdateAbility != null)
			{
				evUpdateAbility(id,abiOfs - 1);
			}
		}
	}	// chocoboAbilityEquip()

	/// <summary>
	/// 能力装備時
	/// 使用中に能力を変更したときなど
	/// </summary>
	public static void chocoboAbilityEquipBase(int partyIndex, int slotIndex, string itemId )
	{
		// abiOfs starts at -1 and keeps that value when no party member holds itemId. That case
		// and a partyIndex of -1 both return early.
		int abiOfs = -1;
		int id = getItemEquipMemberIndex(itemId, ref abiOfs );
		if( partyIndex == -1 ) {
			// パーティをはずされている場合は何もしない
			return;
		}
		if( abiOfs < 0 ) {
			// 異常系は何もしない
			return;
		}
		// A weapon goes through chocoboAbilityEquip, which recomputes everything. An ability slot
		// only has its gauge and count reset, without a stat recalculation. The party slot used is
		// the one found by the lookup.
		if( abiOfs == 0 ) {
			// 武器の場合は装備共通処理を呼ぶ
			chocoboAbilityEquip( id, abiOfs );
		} else {
			abiOfs = abiOfs - 1;
			if( GameResData.player[id].abilityData[abiOfs].isSet ) // 二重チェック
			{
				// ゲージ表示を消す
				GameResData.player[id].abilityData[abiOfs].isReady = false;
				// カウントなどもリセット
				GameResData.player[id].abilityCnt[abiOfs] = 0;
			}
		}
	}	// chocoboAbilityEquipBase()

	/// <summary>
	/// Scans every chocobo drop item entry. Returns true for the first entry that is marked
	/// take_back and matches both kind and item_id, and false when no entry matches.
	/// </summary>
	public static bool isTakeOutEnable(Define.eItemType kind, int iid)
	{
		bool ret = false;
		foreach(KeyValuePair<int, m_chocobo_item> pair in MasterData.ChocoboDropItemData)
		{
			if( pair.Value.take_back && pair.Value.kind == (int)kind && pair.Value.item_id == iid)
			{
				ret = true;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// 指定された装備IDを装備しているメモリアのインデックスを返却する
	/// </summary>
	/// <returns>The item equip member index.</returns>
	/// <param name="id">Id.</param>
	public static int getItemEquipMemberIndex(string id)
	{
		// Returns the first party slot, in order 0 to 4, that has id in any Item position. Returns
		// -1 for a null or empty id or when no member holds it.
		if (!string.IsNullOrEmpty(id))
		{
			for( int i = 0; i < 5; ++i )
			{
				if (PartyData[i] != null)
				{
					foreach (string item_id in PartyData[i].Item)
					{
						if (item_id == id)
						{
							return i;
						}
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// 指定された装備IDを装備しているメモリアのインデックスを返却する
	/// </summary>
	/// <returns>The item equip member index.</returns>
	/// <param name="id">Id.</param>
	public static int getItemEquipMemberIndex(string id, ref int slot_index)
	{
		// Also reports the Item position found: 0 is the weapon and 1 to 4 are ability slots.
		// slot_index is left untouched when -1 is returned, which chocoboAbilityEquipBase relies
		// on by setting it to -1 beforehand.
		if (!string.IsNullOrEmpty(id))
		{
			for( int i = 0; i < 5; ++i )
			{
				if (PartyData[i] != null)
				{
					for ( int j = 0; j < 5; ++j )
					{
						if (PartyData[i].Item[j] == id)
						{
							slot_index = j;
							return i;
						}
					}
				}
			}
		}
		return -1;
	}

}
