/*
 * Builds the encrypted payload that describes an endless-mode battle. setEndlessBattleData reads
 * the break gauge and mementos 1 to 4 from MasterData, the current endless party plus an optional
 * guest with their equipped items, and the matching master weapon, ability and job skill rows. It
 * also reads GameResData per-slot stats and the caller's per-turn records. Each record becomes one
 * string of comma-terminated columns, with list fields joined by underscores. The records are
 * grouped into ArrayLists under fixed keys, serialized with JsonFx and encrypted with AESCrypt.
 * The instance fields and ActionData hold per-battle values that the static builder does not
 * touch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// エンドレスの戦闘データを送信するために取っておくデータ。
/// 未入力
///・味方ID
///・味方LV、必殺ゲージ速さ、HP、攻撃力、マジック力、回復力、召喚力(カード召喚の場合)、倍率、属性力(8属性)、
///・飛行攻撃力
///・敵ID
///・敵の場所
///・敵LV、HP
///・ターン(何行目かという指定)
///・連続魔法の使用回数
///・攻撃又は消費MP（アクション使ってなかったり回復だけの場合はnull)連撃にしている場合「100_150_130」みたいにして格納、
///
///・タイプ　通常攻撃、MP系アクション、HP系アクション、バフのみ、デバフのみ、その他
///・敵かプレイヤーか
///・対象者が１人の場合のID
///・横アクションなのか単体攻撃なのか
///・アクション使用時の数値
///
/// </summary>
public class BattleLog :  MonoBehaviour
{

	/// <summary>
	/// Members take implicit values 0 through 6 in declaration order, which is what lets
	/// act_type_id store (int)eActionType. Inserting or reordering members shifts every stored
	/// code.
	/// </summary>
	public enum eActionType{
		Non,
		Attack,
		Ability,
		JobSkill,
		PremiumSkill,//必殺スキル
		MementEffect,
		Other,
	}

	//アクションの効果系統
	public enum eActionEffectType{
		/// <summary>
		/// Combined members such as BuffDamage are distinct values, not bit flags, so a mixed
		/// effect is one value. The values run from 0 (non) to 10 (Other) in declaration order.
		/// </summary>
		non,
		Damage,
		Recovery,
		DamageRecovery,
		Buff,
		Debuff,
		BuffDamage,
		DebuffDamage,
		BuffRecovery,
		DebuffRecovery,
		Other,
	}

	//アクションの対象
	public enum eActionTarget{
		/// <summary>
		/// Values run from 0 to 5 in declaration order. Enemy marks a single target and EnemyAll
		/// the column range noted on it.
		/// </summary>
		non,
		Player,
		PlayerAll,
		Enemy,
		EnemyAll,//縦範囲のみ使うから縦一列を表す。
		Other
	}

	/// <summary>
	/// アクションデータの格納
	/// </summary>
	public class ActionData{

		//敵かどうか　敵なら1,味方もしくは不明なら0
		public int is_enemy;
		//アクション実行キャラ配列番号
		public int act_ch_id;
		//アクションタイプ Non:0 Attack:1 Ability:2 JobSkill:3 PremiumSkill:4 MementEffect:5 Other:6
		public int act_type_id;
		//アクションユニークid(スキルidやアビリティID)
		public int act_unique_id;
		//アクション数値 for文の中に入れて格納 すれ違いマジックの総回数は何回か分からないから可変
		public List<int> argList;

		/// <summary>
		/// argList is created here so per-hit values can be appended without a null check. The
		/// other fields start at 0, which per the field notes means ally-or-unknown for is_enemy
		/// and Non for act_type_id.
		/// </summary>
		public ActionData(){

			argList = new List<int>();
		}

	}

	/// <summary>
	/// These per-battle values are public fields set from outside. setEndlessBattleData is static
	/// and builds its payload from master data, the party and the turn records instead.
	/// </summary>
	public int turn = 0;					//エンドレスの挑戦回数 フロアが上がれば繰り上がる
	public int memento = 0;			//表示されている五つの記憶のどれか
	public int hp;							//hpゲージの値
	public float breakRate = 0;				//ブレイクのパンパンゲージの値
	public int rem_break_time;				//重圧が時計針の何番目を指しているか
	public int mondai;						//どの問題だったか
	public int block_num;					//どのブロックで戦っていたか
	
	//ターンデータ、こちらは数値なのでZwriteの中で文字を飛ばす(どの文字を飛ばすか指定しなくても大丈夫。name→nameみたいにすればいい） 
	//消費MP（アクション使ってなかったり回復だけの場合はnull)連撃にしている場合「100_150_130」みたいにして格納、
	public List< int > remAbilityCostList = new List<int>();
	//多次元アクションは「アクションごとの反応」が異なるのでサーバーで処理する
	//アクションの種類や対象等で格納
	public List< ActionData > actionList = new List<ActionData>();
	public List<int> premiumSkillChargeList = new List<int>();//必殺技のゲージ
	public List<int> enemyHpList = new List<int>();			//戦闘終了時の敵のhp。

	/// <summary>
	/// Returns the AES-encrypted JSON of every battle input. turnDatList may be null, in which case
	/// no turn_data key is written. The method reads global state from MasterData,
	/// MenuCommon.UserUnit_Endless, Menu_GuestSelectScript and GameResData, so those must be loaded
	/// for the current endless run before it is called.
	/// </summary>
	public static string setEndlessBattleData( List<ExabUtility.BattleTurnData> turnDatList ){

		// Keys are added only for groups that gained at least one entry, so the receiver must read
		// a missing key as no data for that group.
		Dictionary< string , object > sendParam = new Dictionary<string, object>();
		//　ブレイクゲージ情報
		string break_dat = string.Empty;
		// Every field is followed by a comma, so the string ends with a trailing one; for example,
		// Id 1 then BreakTime 30 starts it as "1,30,". Columns are positional, so a new field
		// added anywhere but the end shifts every later column.
		m_battle_break_gauge BreakData = MasterData.BattleBreakGaugeData;
		break_dat += BreakData.Id.ToString() + ",";
		break_dat += BreakData.BreakTime.ToString() + ",";
		break_dat += BreakData.DownSpeed.ToString() + ",";
		break_dat += BreakData.HealBonus.ToString() + ",";
		break_dat += BreakData.MagicBonus.ToString() + ",";
		break_dat += BreakData.StartRate.ToString() + ",";
		break_dat += BreakData.SummonBonus.ToString() + ",";
		break_dat += BreakData.SummonInt.ToString() + ",";
		//　記憶情報
		ArrayList mement_dat_list = new ArrayList();
		// Reads entries 1 to 4 through i+1 and never reads entry 0. Each entry yields seven
		// comma-terminated values and one list element.
		for(int i=0;i<4;i++){
			string mement_dat = string.Empty;
			m_battle_memento MementoData = MasterData.BattleMementoData[i+1];
			mement_dat += MementoData.Id.ToString() + ",";
			mement_dat += MementoData.AtkBonus.ToString() + ",";
			mement_dat += MementoData.BreakNumUp.ToString() + ",";
			mement_dat += MementoData.GaugeDownRate.ToString() + ",";
			mement_dat += MementoData.GaugeDownWaitFrame.ToString() + ",";
			mement_dat += MementoData.GaugeUp.ToString() + ",";
			mement_dat += MementoData.MgcBonus.ToString() + ",";
			mement_dat_list.Add( mement_dat );
		}
		u_user_party party = MenuCommon.UserUnit_Endless.getCurrentParty();
		//　ユーザーキャラ情報
		ArrayList u_chara_dat_list = new ArrayList();
		ArrayList m_chara_dat_list = new ArrayList();
		ArrayList u_item_dat_list = new ArrayList();
		ArrayList m_weapon_dat_list = new ArrayList();
		ArrayList m_ability_dat_list = new ArrayList();
		ArrayList m_skill_dat_list = new ArrayList();
		ArrayList game_res_data_list = new ArrayList();
		// Slots 0 to 3 are party members, found in PossData by party.chara[i]. Slot 4 is the
		// guest, taken only when GuestCharacterData is set. A slot without a character is skipped
		// whole. As a result, the user, master and GameResData lists each gain exactly one entry
		// per present character in the same order, while the item, weapon, ability and skill lists
		// gain a variable number.
		for(int i=0;i<5;i++){
			u_character charaData = null;
			if(i != 4){
				if( MenuCommon.UserUnit_Endless.PossData.ContainsKey( party.chara[i] ) ){
					charaData = MenuCommon.UserUnit_Endless.PossData[ party.chara[i] ];
				}
			}else if( Menu_GuestSelectScript.GuestCharacterData != null ){
				charaData = Menu_GuestSelectScript.GuestCharacterData;
			}
			if( charaData == null ){
				continue;
			}
			//　ユーザーキャラ情報
			string chara_dat = string.Empty;
			chara_dat += charaData.Id + ",";
			chara_dat += charaData.Agi.ToString() + ",";
			chara_dat += charaData.Cid.ToString() + ",";
			chara_dat += charaData.Exp.ToString() + ",";
			chara_dat += charaData.Hp.ToString() + ",";
			chara_dat += charaData.Int.ToString() + ",";
			chara_dat += charaData.Luk.ToString() + ",";
			chara_dat += charaData.Lv.ToString() + ",";
			chara_dat += charaData.Rare.ToString() + ",";
			chara_dat += charaData.SkillID.ToString() + ",";
			chara_dat += charaData.Str.ToString() + ",";
			chara_dat += charaData.Def.ToString() + ",";
			chara_dat += charaData.Mdef.ToString() + ",";
			chara_dat += charaData.PlusHp.ToString() + ",";
			chara_dat += charaData.PlusStr.ToString() + ",";
			chara_dat += charaData.PlusInt.ToString() + ",";
			chara_dat += charaData.PlusLuk.ToString() + ",";
			chara_dat += charaData.PlusAgi.ToString() + ",";
			chara_dat += charaData.OverFusionNum.ToString() + ",";
			chara_dat += charaData.WeaponType.ToString() + ",";
			u_chara_dat_list.Add( chara_dat );

			//　マスターキャラ情報
			m_unit_character mUnitData = charaData.getUnitData();
			string m_chara_dat = string.Empty;
			m_chara_dat += mUnitData.Id.ToString() + ",";
			m_chara_dat += mUnitData.IntAttackMul.ToString() + ",";
			m_chara_dat += mUnitData.IntMul.ToString() + ",";
			m_chara_dat += mUnitData.IntRecoveryMul.ToString() + ",";
			m_chara_dat += mUnitData.IntSummonMul.ToString() + ",";
			m_chara_dat += mUnitData.MergeLv.ToString() + ",";
			string mcdStrList = string.Empty;
			foreach(int eq in mUnitData.StrEquip){
				mcdStrList += eq.ToString() + "_";
			}
			// Removing the last character drops the trailing underscore. This requires StrEquip to
			// hold at least one value, because an empty string would make Remove(-1) throw
			// ArgumentOutOfRangeException. The same holds for StrWeapon below.
			mcdStrList = mcdStrList.Remove( mcdStrList.Length - 1 );
			m_chara_dat += mcdStrList + ",";
			mcdStrList = string.Empty;
			foreach(int wpn in mUnitData.StrWeapon){
				mcdStrList += wpn.ToString() + "_";
			}
			mcdStrList = mcdStrList.Remove( mcdStrList.Length - 1 );
			m_chara_dat += mcdStrList + ",";
			// StrMul closes this record without a trailing comma, unlike the other record strings
			// built here.
			m_chara_dat += mUnitData.StrMul.ToString();
			m_chara_dat_list.Add( m_chara_dat );

			//抽出できないデータをサーバー側でマスターアップデート対応できr用に抽出しておく。
			string res_data = string.Empty;
			// GameResData.player is indexed by the same slot number i, including 4 for the guest,
			// so its entries must line up with the party slots. atkAttribute 6 and 7 are written
			// after the skill params rather than next to 0 to 5. Because the order is positional,
			// any new column belongs at the end.
			res_data += GameResData.player[i].id + ",";
			res_data += GameResData.player[i].jobId.ToString() + ",";
			res_data += GameResData.player[i].lv.ToString() + ",";
			res_data += GameResData.player[i].hp.ToString() + ",";
			res_data += GameResData.player[i].strength.ToString() + ",";
			res_data += GameResData.player[i].intelligence.ToString() + ",";
			res_data += GameResData.player[i].agility.ToString() + ",";
			res_data += GameResData.player[i].luck.ToString() + ",";
			res_data += GameResData.player[i].strMul.ToString() + ",";
			res_data += GameResData.player[i].intMul.ToString() + ",";
			res_data += GameResData.player[i].intAttackMul.ToString() + ",";
			res_data += GameResData.player[i].intRecoveryMul.ToString() + ",";
			res_data += GameResData.player[i].intSummonMul.ToString() + ",";
			res_data += GameResData.player[i].atkAttribute[0].ToString() + ",";
			res_data += GameResData.player[i].atkAttribute[1].ToString() + ",";
			res_data += GameResData.player[i].atkAttribute[2].ToString() + ",";
			res_data += GameResData.player[i].atkAttribute[3].ToString() + ",";
			res_data += GameResData.player[i].atkAttribute[4].ToString() + ",";
			res_data += GameResData.player[i].atkAttribute[5].ToString() + ",";
			res_data += GameResData.player[i].flyBonus.ToString() + ",";
			res_data += GameResData.player[i].skillData.id.ToString() + ",";
			res_data += GameResData.player[i].skillData.listId.ToString() + ",";
			res_data += GameResData.player[i].skillData.param0.ToString() + ",";
			res_data += GameResData.player[i].skillData.param1.ToString() + ",";
			res_data += GameResData.player[i].skillData.param2.ToString() + ",";
			res_data += GameResData.player[i].skillData.param3.ToString() + ",";
			res_data += GameResData.player[i].skillData.param4.ToString() + ",";
			res_data += GameResData.player[i].skillData.param5.ToString() + ",";
			res_data += GameResData.player[i].skillData.param6.ToString() + ",";
			res_data += GameResData.player[i].atkAttribute[6].ToString() + ",";
			res_data += GameResData.player[i].atkAttribute[7].ToString() + ",";
			res_data += GameResData.player[i].def.ToString() + ",";
			res_data += GameResData.player[i].mdef.ToString() + ",";
			res_data += GameResData.player[i].gearBonus.attr[0].ToString() + ",";
			res_data += GameResData.player[i].gearBonus.attr[1].ToString() + ",";
			res_data += GameResData.player[i].gearBonus.attr[2].ToString() + ",";
			res_data += GameResData.player[i].gearBonus.attr[3].ToString() + ",";
			res_data += GameResData.player[i].gearBonus.attr[4].ToString() + ",";
			res_data += GameResData.player[i].gearBonus.attr[5].ToString() + ",";
			res_data += GameResData.player[i].gearBonus.attr[6].ToString() + ",";
			res_data += GameResData.player[i].gearBonus.attr[7].ToString() + ",";
			res_data += GameResData.player[i].gearBonus.fly.ToString() + ",";
			game_res_data_list.Add( res_data );

			//　ユーザー装備品情報
			for(int j=0;j<5;j++){
				u_item itemData = null;
				if( i != 4 ){
					itemData = MenuCommon.UserItem_Endless.getItemData( charaData.Id , j );
				}else{
					foreach(u_item data in Menu_GuestSelectScript.GuestItem){
						if( data.EquipSlot == j ){
							itemData = data;
							break;
						}
					}
				}
				if( itemData != null ){
					string item_dat = string.Empty;
					item_dat += itemData.Id + ",";
					item_dat += itemData.Agi.ToString() + ",";
					item_dat += itemData.Attr1.ToString() + ",";
					item_dat += itemData.Attr2.ToString() + ",";
					item_dat += itemData.Attr3.ToString() + ",";
					item_dat += itemData.Attr4.ToString() + ",";
					item_dat += itemData.Attr5.ToString() + ",";
					item_dat += itemData.Attr6.ToString() + ",";
					item_dat += itemData.AttrFly.ToString() + ",";
					item_dat += itemData.EquipSlot.ToString() + ",";
					item_dat += itemData.Hp.ToString() + ",";
					item_dat += itemData.Iid.ToString() + ",";
					item_dat += itemData.Int.ToString() + ",";
					item_dat += itemData.Kind.ToString() + ",";
					item_dat += itemData.Luk.ToString() + ",";
					item_dat += itemData.Lv.ToString() + ",";
					item_dat += itemData.OwnerId + ",";
					item_dat += itemData.Str.ToString() + ",";
					item_dat += itemData.Def.ToString() + ",";
					item_dat += itemData.Mdef.ToString() + ",";
					item_dat += itemData.ElementAttachLv1.ToString() + ",";
					item_dat += itemData.ElementAttachLv2.ToString() + ",";
					item_dat += itemData.ElementAttachLv3.ToString() + ",";
					u_item_dat_list.Add( item_dat );
					//　マスターアイテムデータ
					switch( (MasterData.SlotItemKind)itemData.Kind ){
						case MasterData.SlotItemKind.Weapon:
							m_unit_weapon wpnData = MasterData.UnitWeaponData[itemData.Iid];
							string wpn_dat = string.Empty;
							wpn_dat += wpnData.Id.ToString() + ",";
							wpn_dat += wpnData.Attr1.ToString() + ",";
							wpn_dat += wpnData.Attr2.ToString() + ",";
							wpn_dat += wpnData.Attr3.ToString() + ",";
							wpn_dat += wpnData.Attr4.ToString() + ",";
							wpn_dat += wpnData.Attr5.ToString() + ",";
							wpn_dat += wpnData.Attr6.ToString() + ",";
							wpn_dat += wpnData.AttrFly.ToString() + ",";
							wpn_dat += wpnData.Kind.ToString() + ",";
							wpn_dat += wpnData.Limits.ToString() + ",";
							wpn_dat += wpnData.Attr7.ToString() + ",";
							wpn_dat += wpnData.Attr8.ToString() + ",";
							m_weapon_dat_list.Add( wpn_dat );
						break;
						case MasterData.SlotItemKind.Ability:
							m_unit_ability abData = MasterData.UnitAbilityData[itemData.Iid];
							string ab_dat = string.Empty;
							ab_dat += abData.Id.ToString() + ",";
							ab_dat += abData.AttackType.ToString() + ",";
							ab_dat += abData.Attr1.ToString() + ",";
							ab_dat += abData.Attr2.ToString() + ",";
							ab_dat += abData.Attr3.ToString() + ",";
							ab_dat += abData.Attr4.ToString() + ",";
							ab_dat += abData.Attr5.ToString() + ",";
							ab_dat += abData.Attr6.ToString() + ",";
							ab_dat += abData.AttrFly.ToString() + ",";
							ab_dat += abData.EffectKind.ToString() + ",";
							ab_dat += abData.EffectParam0.ToString() + ",";
							ab_dat += abData.EffectParam1.ToString() + ",";
							ab_dat += abData.EffectParam2.ToString() + ",";
							ab_dat += abData.EffectParam3.ToString() + ",";
							ab_dat += abData.EffectRate.ToString() + ",";
							ab_dat += abData.InvocCount.ToString() + ",";
							ab_dat += abData.Kind.ToString() + ",";
							ab_dat += abData.ShortPerLevel.ToString() + ",";
							ab_dat += abData.SorceryType.ToString() + ",";
							ab_dat += abData.Hp.ToString() + ",";
							ab_dat += abData.HpRate.ToString() + ",";
							ab_dat += abData.Str.ToString() + ",";
							ab_dat += abData.StrRate.ToString() + ",";
							ab_dat += abData.Agi.ToString() + ",";
							ab_dat += abData.AgiRate.ToString() + ",";
							ab_dat += abData.Int.ToString() + ",";
							ab_dat += abData.IntRate.ToString() + ",";
							ab_dat += abData.Luk.ToString() + ",";
							ab_dat += abData.LukRate.ToString() + ",";
							ab_dat += abData.Attr7.ToString() + ",";
							ab_dat += abData.Attr8.ToString() + ",";
							ab_dat += abData.Def.ToString() + ",";
							ab_dat += abData.DefRate.ToString() + ",";
							ab_dat += abData.Mdef.ToString() + ",";
							ab_dat += abData.MdefRate.ToString() + ",";
							ab_dat += abData.TargetJobSkill.ToString() + ",";
							m_ability_dat_list.Add( ab_dat );
						break;
					}
				}
			}
			//　ユーザーJOBスキル情報
			m_unit_job_skill jobSkillData = null;
			if( MasterData.UnitJobSkillData.ContainsKey( charaData.SkillID ) ){
				jobSkillData = MasterData.UnitJobSkillData[ charaData.SkillID ];
			}else if( MasterData.UnitJobSkillData.ContainsKey( mUnitData.SkillID ) ){
				jobSkillData = MasterData.UnitJobSkillData[ mUnitData.SkillID ];
			}
			if( jobSkillData != null ){
				string js_dat = string.Empty;
				js_dat += jobSkillData.Id.ToString() + ",";
				js_dat += jobSkillData.Param0.ToString() + ",";
				js_dat += jobSkillData.Param1.ToString() + ",";
				js_dat += jobSkillData.Param2.ToString() + ",";
				js_dat += jobSkillData.Param3.ToString() + ",";
				js_dat += jobSkillData.Param4.ToString() + ",";
				js_dat += jobSkillData.Param5.ToString() + ",";
				js_dat += jobSkillData.Param6.ToString() + ",";
				js_dat += jobSkillData.SkillKind.ToString() + ",";
				m_skill_dat_list.Add( js_dat );
			}
		}
		//　　ターンデータ情報
		ArrayList turn_dat_list = new ArrayList();
		// When turnDatList is null, turn_dat_list stays empty, so the turn_data key is left out.
		if(turnDatList!=null)foreach(ExabUtility.BattleTurnData turnDat in turnDatList){
			string turn_dat = string.Empty;
			//単一値
			turn_dat += turnDat.physical_damage.ToString() + ",";
			turn_dat += turnDat.magical_damage.ToString() + ",";
			turn_dat += turnDat.skill_damage.ToString() + ",";
			turn_dat += turnDat.break_point.ToString() + ",";
			turn_dat += turnDat.critical_num.ToString() + ",";
			//マジックオブジェクトのリスト。
			string listWork = string.Empty;
			// This list and the other underscore-joined turn lists (skill, debuff, characteristic
			// skill ids and gauges, monster hp) must each be non-empty, since the following Remove
			// needs at least one character. For example, magic ids 12 and 40 give "12_40".
			foreach(int id in turnDat.magic_id_list){
				listWork += id.ToString() + "_";
			}
			listWork = listWork.Remove( listWork.Length - 1 );
			turn_dat += listWork + ",";
			//スキルオブジェクトのリスト
			listWork = string.Empty;
			foreach(int id in turnDat.skill_id_list){
				listWork += id.ToString() + "_";
			}
			listWork = listWork.Remove( listWork.Length - 1 );
			turn_dat += listWork + ",";
			//ターン開始時点の針の位置
			turn_dat += turnDat.rem_break_time.ToString() + ",";
			//ターン開始時点の記憶のタイプ
			turn_dat += turnDat.mement.ToString() + ",";
			//ターン開始時点の戦闘バトル番号。
			turn_dat += turnDat.block_num.ToString() + ",";
			//コンティニューやリトライの回数
			turn_dat += turnDat.retry_num.ToString() + ",";
			//エンドレスにおける経過時間
			turn_dat += turnDat.elapsed_time.ToString() + ",";
			//ターン開始時の難易度ブロック番号
			turn_dat += turnDat.difficulty.ToString() + ",";
			//このターンのリーダースキルの番号
			turn_dat += turnDat.leader_skill.ToString() + ",";
			//戦闘終了に残ったデバフのリスト
			listWork = string.Empty;
			foreach(int id in turnDat.debuff_id_list){
				listWork += id.ToString() + "_";
			}
			listWork = listWork.Remove( listWork.Length - 1 );
			turn_dat += listWork + ",";
			//デバフによるダメージ数(ゼロ表記は0)
			turn_dat += turnDat.debuff_damage.ToString() + ",";
			//特性スキルIDのリスト
			listWork = string.Empty;
			foreach(int id in turnDat.characteristic_skill_id_list){
				listWork += id.ToString() + "_";
			}
			listWork = listWork.Remove( listWork.Length - 1 );
			turn_dat += listWork + ",";
			//特性スキルゲージのリスト
			listWork = string.Empty;
			foreach(int id in turnDat.characteristic_skill_gauge){
				listWork += id.ToString() + "_";
			}
			listWork = listWork.Remove( listWork.Length - 1 );
			turn_dat += listWork + ",";
			//特性スキルによる攻撃数値
			turn_dat += turnDat.characteristic_skill_damage.ToString() + ",";
			//プレイヤーのHP値
			turn_dat += turnDat.party_hp.ToString() + ",";
			//敵プレイヤーのHPの値
			listWork = string.Empty;
			foreach(int id in turnDat.monster_hp_list){
				listWork += id.ToString() + "_";
			}
			listWork = listWork.Remove( listWork.Length - 1 );
			turn_dat += listWork + ",";
			// Each turn string holds 21 comma-terminated columns in the order written above.
			// Reordering any column breaks positional parsing of every later column.
			turn_dat_list.Add( turn_dat );
		}
		///////////
		///登録する
		///////////
		if( break_dat.Length > 0 ){		sendParam.Add( "break" , break_dat );	}
		// The break string always contains at least its commas, so the "break" key is always sent.
		// The other keys depend on their lists; for example, a party with no equipped weapon sends
		// no m_weaponDat.
		if( mement_dat_list.Count > 0 ){	sendParam.Add( "mement" , mement_dat_list );	}
		if( u_chara_dat_list.Count > 0 ){	sendParam.Add( "u_charaDat" , u_chara_dat_list );	}
		if( m_chara_dat_list.Count > 0 ){	sendParam.Add( "m_charaDat" , m_chara_dat_list );	}
		if( u_item_dat_list.Count > 0 ){	sendParam.Add( "u_itemDat" , u_item_dat_list );	}
		if( m_weapon_dat_list.Count > 0 ){	sendParam.Add( "m_weaponDat" , m_weapon_dat_list );	}
		if( m_ability_dat_list.Count > 0 ){	sendParam.Add( "m_abilityDat" , m_ability_dat_list );	}
		if( m_skill_dat_list.Count > 0 ){	sendParam.Add( "m_skillDat" , m_skill_dat_list );	}
		if( turn_dat_list.Count > 0 ){	sendParam.Add( "turn_data" , turn_dat_list );	}
		if( game_res_data_list.Count > 0 ){	sendParam.Add( "game_res_data" , game_res_data_list );	}
		string jsonString = string.Empty;
		if( sendParam.Count > 0 ){
			// JsonFx serializes each ArrayList as a JSON array of strings under its key. The top
			// level is one object, for example {"break":"...","mement":["...", ...]}.
			jsonString = JsonWriter.Serialize( sendParam );
		}
		Utility.Log( "battle_data" + jsonString );
		System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
		// The key passed to AESCrypt is the UTF-8 decoding of Utility.getByte(1). Callers receive
		// only the encrypted string, not the JSON.
		string crypt = AESCrypt.EncryptString( jsonString , utf8.GetString( Utility.getByte(1) ) );
		Utility.Log( "crypt_battle_data" + crypt );
		return crypt;
	}

}
