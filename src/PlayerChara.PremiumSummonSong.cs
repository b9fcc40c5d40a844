/*
 * Runs a player character's premium attacks and the ability-slot swaps tied to certain jobs.
 * PlayMasterSummon, PlayPremiumSong and PlayHissatu share one pattern: find a premium skill
 * record, start its effect through JobSkillController, fill a CharaAbilityData, damage one target
 * or all targets under a temporary damage cap, then restore the player's own cap, reset the
 * per-attack counters and set mPremiumSkillState to 3. SetMineBullets hits the first enemy that
 * carries the mine debuff and arms a 30-frame timer, and UpdateMineBullets uses that timer to hit
 * each later marked enemy in turn. SetEnochianState (job 178) and SetSealMagicState (job 407) both
 * store the original ability data in enochianAbilityTmp on start and write it back on end, so an
 * end call needs an earlier start.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// プレイヤーキャラシーン
/// </summary>
public partial class PlayerChara : MonoBehaviour 
{
	/// <summary>
	/// プレミアムマスターのスキル処理を設定
	/// </summary>
	private void PlayMasterSummon(int type)
	{
		// With no enemy objects the skill is dropped: only mIsPlayPremiumSkill is cleared, and no
		// effect, damage or state change follows.
		if(BattleCommon.GetEnemyObjects(true) == null) {
			mIsPlayPremiumSkill = false;
			return;
		}
		// skillId selects the record for type 0 and is also part of the effect name, so for any
		// other type the name always uses 01.
		int skillId = 1;
		if(type == 0) {
			// 2回目なら2回目のスキルを取得
			float overTurn = AbilityStateController.GetActiveAbilityTurn(true,Define.eAbilityEffectType.masterSummon);
			// An active masterSummon turn value of exactly 1 selects the second skill, and it also
			// clears the masterSummon party bonus, its premium state and mIsPlayTurnPremium.
			if(overTurn == 1.0f)
			{
				// 2回目
				skillId = 2;
				QuestResData.partyBonus.masterSummon = 0;
				AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.masterSummon,false);
				mIsPlayTurnPremium = false;
			}
		}
		int cid = GameResData.player[mId].masterId;
		int jobId = GameResData.player[mId].jobId;

		int damage = 0;
		// data starts as an empty record, so when no row matches, the code reads default fields
		// instead of getting null.
		m_unit_premium_skill data = new m_unit_premium_skill();	
		m_unit_character uc = MasterData.UnitCharacterData[cid];
		if( type == 0 ) {
			// This is a linear scan in table order, and the first row that matches both the
			// character's Cid and skillId wins.
			foreach(m_unit_premium_skill temp in MasterData.UnitPremiumSkill.Values) {
				if(uc.Cid == temp.Cid && temp.SkillId == skillId) {
					data = temp;
					break;
				}
			}
			damage = data.DamageNum[0];
		}
		else {
			// Job 490 picks the row whose SkillId equals type and takes its table damage. Other
			// jobs take the first row for the Cid and get their damage from GetPremiumBreakDamage,
			// not from the table.
			if(jobId == 490)
			{
				//  みんなまとめて無敵貫通
				foreach(m_unit_premium_skill temp in MasterData.UnitPremiumSkill.Values)
				{
					if(uc.Cid == temp.Cid && type == temp.SkillId) {
						data = temp;
						break;
					}
				}
				damage = data.DamageNum[0];
			}
			else {
				// ブレイク成功時のマスターアビリティをセットする
				foreach(m_unit_premium_skill temp in MasterData.UnitPremiumSkill.Values) {
					if(uc.Cid == temp.Cid) {
						data = temp;
						break;
					}
				}
				damage = GetPremiumBreakDamage(GameResData.player[mId].cid,-1);
			}
		}

		// プレミアムスキルのプロパティ設定
		string actName = "AbiStart_Prem_" + jobId.ToString("000") + "1_" + skillId.ToString("00") + "_Control";
		// The effect name is built from the job id padded to three digits, then "1_", then the
		// skill id padded to two digits. For example, job 5 with skill 2 gives
		// "AbiStart_Prem_0051_02_Control".
		gobjPremiumSkill.GetComponent<JobSkillController>().Set(100,actName,Vector3.zero,Vector3.zero,false,false,true);
		GameResData.CharaAbilityData charaAbilityData = new GameResData.CharaAbilityData();
		// SetTarget must run before damage so that gobjTargetObject is set for the single-target
		// branch.
		SetTarget(null,false,true);
		
		// ダメージ設定
		charaAbilityData.data.effectValue = damage;
		charaAbilityData.data.attackType = Define.eAbilityAttackType.premium;
		charaAbilityData.data.effectType = Define.eAbilityEffectType.damage;
		charaAbilityData.data.effectArea = data.DamageArea;
		charaAbilityData.data.effectRate = 100;
		charaAbilityData.data.damageType = data.DamageType;
		// Copies eight attribute slots, so data.Attr must hold at least eight entries.
		for(int i = 0 ; i < 8; i++) {
			charaAbilityData.data.attr[i] = data.Attr[i];
		}
		charaAbilityData.data.attrFly = data.AttrFly;
		mNowAttackType = data.DamageArea;
		charaAbilityData.type = Define.eAbilityType.premium;

		mPremDeathRate = data.Param0[0];
		DamageController.PlayerAttackData preData = new DamageController.PlayerAttackData();
		// A table DamageLimit of zero or less falls back to a cap of 9999 during this attack. The
		// player's own limit is put back once damage is applied.
		if(data.DamageLimit > 0)
		{
			SetDamageLimit(data.DamageLimit);
		}
		else {
			SetDamageLimit(9999);
		}

		// Zero damage skips all damage. An effectArea of 0 hits only gobjTargetObject, and any
		// other value goes through SetSkillDamageAll.
		if(charaAbilityData.data.effectValue != 0) {
			if(charaAbilityData.data.effectArea == 0) {
				// ダメージ単体処理
				DamageController.DamageData damageData = DamageController.CalcPremiumValue(charaAbilityData,this.gameObject,gobjTargetObject,1.0f,false);
				// Slot 0 of mDamageParam keeps the computed hit, never marked critical, together
				// with its damage type.
				mDamageParam[0].damage = damageData.damageNum;
				mDamageParam[0].isCritical = false;
				mDamageParam[0].type = damageData.param;
				gobjTargetObject.GetComponent<Enemy>().SetDamageFast(damageData.damageNum,preData,damageData.param);
				// CounterCheck passes the same attack and damage data to the target as a
				// premium-type hit.
				CounterCheck(gobjTargetObject,Enemy.eCounterType.Premium,preData,damageData);
				// In multiplayer quests the skill start is sent to all players with the record Id,
				// but only from this single-target branch.
				if(GameResData.questData.isMulti) {
					PffMultiPlay.PffmpManager manager = PffMultiPlay.PffmpManager.GetPffmpManager();
					manager.SetActionStart(mId,PffMultiPlay.ePffmpAction.PremiumSkill,data.Id,PhotonTargets.All);
				}
			}
			else {
				// ダメージ複数処理
				SetSkillDamageAll(charaAbilityData,false,true);
			}
		}

		// Puts the player's normal damage limit back after the temporary premium cap.
		SetDamageLimit(GameResData.player[mId].damageLimit);

		// Clears the per-attack counters, the tag data and the enemy list so the next action does
		// not reuse this attack's targets.
		mIsAnimDefault = true;
		mAttackCnt = 0;
		mIsMultiTarget = false;				///< プレミアム複数対象判定
		mTagCnt = 0;
		mTagMotionId = 0;
		mTagDebuffId = 0;
		gobjEnemyObjects= null;

		mPremiumSkillState = 3;
		mIsNotBack = false;
		// Records the premium master_id in the turn's characteristic skill list.
		QuestResData.exaTurnData.characteristic_skill_id_list.Add(GameResData.player[mId].premiumData.master_id);
	}

	/// <summary>
	/// プレミアムソング全体処理
	/// </summary>
	private void PlayPremiumSong(int type,int pId = 1)
	{
		// 敵キャラがいないなら飛ばす
		if(BattleCommon.GetEnemyObjects(true) == null) {
			// No enemies means no effect and no damage, and only the playing flag is cleared.
			mIsPlayPremiumSkill = false;
			return;
		}
		int jobId = GameResData.player[mId].jobId;
		// pId fills the two-digit part of the effect name. pId 2 ignores this name and plays a
		// fixed effect instead.
		string actName = "AbiStart_Prem_" + jobId.ToString("000") + "1_" + pId.ToString("00") + "_Control";
		// Only the character's local z is kept, so the fixed effect is placed at the character's
		// depth.
		Vector3 pos = new Vector3(0f,0f,this.gameObject.transform.localPosition.z);
		if(pId == 2) {
			// CA発動演出
			gobjPremiumSkill.GetComponent<JobSkillController>().Set(100,"Abi_Prem_3141_Carban_Control",Vector3.zero,pos,false,false,true);
		}
		else {
			gobjPremiumSkill.GetComponent<JobSkillController>().Set(100,actName,Vector3.zero,Vector3.zero,false,false,true);
		}

		int masterAbilityId = GameResData.player[mId].premiumData.master_id;
		// The record is looked up directly by the premium master_id rather than by scanning.
		m_unit_premium_skill data = MasterData.UnitPremiumSkill[masterAbilityId];
		GameResData.CharaAbilityData charaAbilityData = new GameResData.CharaAbilityData();

		SetTarget(null,false,true);

		charaAbilityData.data.effectValue = data.DamageNum[0];
		charaAbilityData.data.attackType = Define.eAbilityAttackType.premium;
		charaAbilityData.data.effectType = Define.eAbilityEffectType.damage;
		charaAbilityData.data.effectArea = data.DamageArea;
		charaAbilityData.data.effectRate = 100;
		charaAbilityData.data.damageType = data.DamageType;
		for(int i = 0 ; i < 8; i++) {
			charaAbilityData.data.attr[i] = data.Attr[i];
		}
		charaAbilityData.data.attrFly = data.AttrFly;
		mNowAttackType = data.DamageArea;
		// For pId 2 an active rouse state scales damage by its param0 percent. For example, 1000
		// with param0 150 gives 1000 × 1.5 = 1500.
		if(pId == 2) {
			PlayerCharaDebuffController.DebuffData debuffData = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.rouse);
			if(debuffData.isActive) {
				charaAbilityData.data.effectValue *= debuffData.param0 / 100.0f;
			}
		}
		charaAbilityData.type = Define.eAbilityType.premium;

		mPremDeathRate = data.Param0[0];
		DamageController.PlayerAttackData preData = new DamageController.PlayerAttackData();
		if(data.DamageLimit > 0)
		{
			SetDamageLimit(data.DamageLimit);
		}
		else {
			SetDamageLimit(9999);
		}

		if(charaAbilityData.data.effectValue != 0) {
			if(charaAbilityData.data.effectArea == 0) {
				// ダメージ単体処理
				DamageController.DamageData damageData = DamageController.CalcPremiumValue(charaAbilityData,this.gameObject,gobjTargetObject,1.0f,false);
				mDamageParam[0].damage = damageData.damageNum;
				mDamageParam[0].isCritical = false;
				mDamageParam[0].type = damageData.param;

				gobjTargetObject.GetComponent<Enemy>().SetDamageFast(damageData.damageNum,preData,damageData.param);
				CounterCheck(gobjTargetObject,Enemy.eCounterType.Premium,preData,damageData);
				// As in the master summon, only the single-target path broadcasts the skill start
				// to all players.
				if(GameResData.questData.isMulti) {
					PffMultiPlay.PffmpManager manager = PffMultiPlay.PffmpManager.GetPffmpManager();
					manager.SetActionStart(mId,PffMultiPlay.ePffmpAction.PremiumSkill,data.Id,PhotonTargets.All);
				}
			}
			else {
				// ダメージ複数処理
				SetSkillDamageAll(charaAbilityData,false,true);
			}
		}

		SetDamageLimit(GameResData.player[mId].damageLimit);

		// Type 2 leaves the character visible, and every other type hides it after damage.
		if(type != 2) {
			HideChara();
		}
		mIsAnimDefault = true;
		mAttackCnt = 0;
		mIsMultiTarget = false;				///< プレミアム複数対象判定
		mTagCnt = 0;
		mTagMotionId = 0;
		mTagDebuffId = 0;
		gobjEnemyObjects= null;

		mPremiumSkillState = 3;
		mIsNotBack = false;
	}

	/// <summary>
	/// プレミアムスキル(必殺モード)
	/// </summary>
	private void PlayHissatu(int hissatuId,bool isMsg = true)
	{
		// 敵キャラがいないなら飛ばす
		if(BattleCommon.GetEnemyObjects(true) == null) {
			mIsPlayPremiumSkill = false;
			return;
		}
		int setNo = 100;
		int cid = GameResData.player[mId].masterId;
		m_unit_character uc = MasterData.UnitCharacterData[cid];
		// Rows are matched on SkillId equal to hissatuId + 1, so hissatuId is zero-based here. The
		// job 68 shift happens only after this lookup.
		m_unit_premium_skill data = new m_unit_premium_skill();
		foreach(m_unit_premium_skill temp in MasterData.UnitPremiumSkill.Values) {
			if(uc.Cid == temp.Cid && temp.SkillId == hissatuId + 1) {
				data = temp;
				break;
			}
		}

		mPremMsgCnt = 0;
		// max is the bound below which a skill id deals damage, and setNo is the effect slot
		// passed to JobSkillController.
		int max = 4;
		// For job 66, an id of -1 is left as is, 4 or more clamps to 4 and sets mPremMsgCnt to 1,
		// and lower ids show the record name as a premium message when isMsg is set. For job 68
		// the id is shifted up by one, with slot 101 and max 10.
		if(GameResData.player[mId].jobId == 66) {
			if(hissatuId == -1) {
			}
			else if(hissatuId >= 4) {
				mPremMsgCnt = 1;
				hissatuId = 4;
			}
			else {
				if(isMsg) {
					MsgWindow.SetMessage(data.Name,MsgWindow.ePriority.premium,true,0,60);
				}
			}
		}
		else if(GameResData.player[mId].jobId == 68){
			hissatuId += 1;
			setNo = 101;
			max = 10;
		}

		int jobId = GameResData.player[mId].jobId;
		int skillId = hissatuId;
		// An id of -1 becomes skill 4. For job 66 this is not below max 4, so only the effect
		// plays and no damage is dealt.
		if(skillId == -1) {
			skillId = 4;
		}
		string actName = "AbiStart_Prem_" + jobId.ToString("000") + "1_" + skillId.ToString("00") + "_Control";

		// プレミアムスキルのプロパティ設定
		bool ret = gobjPremiumSkill.GetComponent<JobSkillController>().Set(setNo,actName,Vector3.zero,Vector3.zero,false,false,true);
		// If the effect cannot be set, the method returns before any reset, so mPremiumSkillState
		// and the attack counters stay as they were.
		if(!ret) {
			return;
		}

		//　デュエルピアーズで通常攻撃必殺で必殺技を判定回避されないように属性を設定しなおしする 
		bool isDuelPiers = false;
		// Only ids below max deal damage. For example, job 66 with an id clamped to 4 plays the
		// effect with no damage.
		if(skillId < max) {
			//　デュエルピアーズ必殺の場合の特殊処理
			if(GameResData.player[mId].jobId == 68) {
				hissatuId = 1;
				isDuelPiers = true;
			}

			GameResData.CharaAbilityData charaAbilityData = new GameResData.CharaAbilityData();
			// isDuelPiers is true only for job 68 and is passed to SetTarget.
			SetTarget(null,isDuelPiers,true);
			
			// ダメージ設定
			charaAbilityData.data.effectValue = data.DamageNum[0];
			charaAbilityData.data.attackType = Define.eAbilityAttackType.premium;
			charaAbilityData.data.effectType = Define.eAbilityEffectType.damage;
			charaAbilityData.data.effectArea = data.DamageArea;
			charaAbilityData.data.effectRate = 100;
			charaAbilityData.data.damageType = data.DamageType;
			for(int i = 0 ; i < 8; i++) {
				charaAbilityData.data.attr[i] = data.Attr[i];
			}
			charaAbilityData.data.attrFly = data.AttrFly;
			mNowAttackType = data.DamageArea;
			charaAbilityData.type = Define.eAbilityType.premium;

			mPremDeathRate = data.Param0[0];
			DamageController.PlayerAttackData preData = new DamageController.PlayerAttackData();
			if(data.DamageLimit > 0)
			{
				SetDamageLimit(data.DamageLimit);
			}
			else {
				SetDamageLimit(9999);
			}
			// This follows the same single or all-target split as the other premium paths, but
			// with no multiplayer broadcast here.
			if(charaAbilityData.data.effectValue != 0) {
				if(charaAbilityData.data.effectArea == 0) {
					// ダメージ単体処理
					DamageController.DamageData damageData = DamageController.CalcPremiumValue(charaAbilityData,this.gameObject,gobjTargetObject,1.0f,false);
					mDamageParam[0].damage = damageData.damageNum;
					mDamageParam[0].isCritical = false;
					mDamageParam[0].type = damageData.param;

					gobjTargetObject.GetComponent<Enemy>().SetDamageFast(damageData.damageNum,preData,damageData.param);
					CounterCheck(gobjTargetObject,Enemy.eCounterType.Premium,preData,damageData);
				}
				else {
					// ダメージ複数処理
					SetSkillDamageAll(charaAbilityData,false,true);
				}
			}
			SetDamageLimit(GameResData.player[mId].damageLimit);
		}

		// Job 66 always hides the character after the skill, and skill 3 also sets mNowAttackType
		// to 0.
		if(GameResData.player[mId].jobId == 66) {
			if(skillId == 3) {
					mNowAttackType = 0;
			}
			HideChara();
		}

		mIsAnimDefault = true;
		mAttackCnt = 0;
		mIsMultiTarget = false;				///< プレミアム複数対象判定
		mTagCnt = 0;
		mTagMotionId = 0;
		mTagDebuffId = 0;
		gobjEnemyObjects= null;

		mPremiumSkillState = 3;
		mIsNotBack = false;
		QuestResData.exaTurnData.characteristic_skill_id_list.Add(GameResData.player[mId].premiumData.master_id);
	}

	/// <summary>
	/// マフチェッカー
	/// </summary>
	public bool IsPlayMafuken()
	{
		// Returns mPlayMafuken only when the character is not down, is on the battlefield, and is
		// not asleep, frozen or paralysed.
		if(IsDown()) {
			return false;
		}
		if(!mIsBattleField) {
			return false;
		}
		if(IsSetBuff(Define.eStateEffectId.sleep)) {
			return false;
		}
		if(IsSetBuff(Define.eStateEffectId.freeze)) {
			return false;
		}
		if(IsSetBuff(Define.eStateEffectId.paralysis)) {
			return false;
		}
		return mPlayMafuken;
	}

	public bool IsPlayNocturne()
	{
		// True while the noctune state is set on the character.
		return IsSetBuff(Define.eStateEffectId.noctune);
	}

	/// <summary>
	/// 設置型バレット設置処理
	/// </summary>
	public bool SetMineBullets(GameObject[] tag)
	{
		// Only job 260 can place mine bullets, and every other job gets false with no change.
		if(GameResData.player[mId].jobId != 260) {
			return false;
		}

		// Activates the character object before any targeting or damage.
		this.gameObject.SetActive(true);
		
		// Clears every target slot so that the null check in UpdateMineBullets ends the chain
		// after the last marked enemy.
		for(int i = 0 ; i < gobjSkillTarget.Length ; i++) {
			gobjSkillTarget[i] = null;
		}

		int tagNum = 0;
		// Packs the non-null enemies that carry the MineBullets debuff to the front. For example,
		// [A, null, B (unmarked), C] gives [A, C, null, ...] and tagNum 2. gobjSkillTarget must be
		// long enough for every match.
		for(int i = 0 ; i < tag.Length ; i++) {
			if(tag[i] == null) {
				continue;
			}
			if(!tag[i].GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.MineBullets)) {
				continue;
			}
			gobjSkillTarget[tagNum] = tag[i];
			tagNum++;
		}

		// The first marked enemy is targeted and damaged at once, and later ones wait for the
		// timer.
		gobjTargetObject = gobjSkillTarget[0];
		this.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(gobjTargetObject);
		SetPremiumEvent(1);
		SetPremiumSkillDamage(1,gobjTargetObject);

		// With more than one target, the timer starts at 30 frames, the next index is 1, and the
		// count drops by one for the hit just made.
		mMineBulletsNum = tagNum;

		if(tagNum > 1) {
			mIsSetMineBullets = true;
			mSetMineBulletsCnt = 30f;
			mSetMineBulletsId = 1;
			mMineBulletsNum--;
		}

		// プレミアムスキル設定
		mIsMultiTarget = true;				///< プレミアム複数対象判定
		mAttackCnt = 0;
		mTagCnt = 0;

		// Starts the battle controller and enters premium state 4 with the premium skill flagged
		// as playing.
		BattleCommon.StartBattleController();
		mPremiumSkillState = 4;
		mIsPlayPremiumSkill = true;
		mPlayCaInterrupt = false;

		gobjTargetObject.GetComponent<Enemy>().UpdateMineBullets();

		return true;
	}

	/// <summary>
	/// 設置型バレットの更新処理
	/// </summary>
	private void UpdateMineBullets()
	{
		// Runs only while a chain set up by SetMineBullets is still pending.
		if(mIsSetMineBullets == false) return;

		// The timer counts 60-per-second frames, so 30 is about half a second at any frame rate.
		mSetMineBulletsCnt -= Time.deltaTime * 60f;
		// 次の設置型
		if(mSetMineBulletsCnt <= 0) 
		{
			mSetMineBulletsCnt = 30f;

			// SetPremiumSkillDamage leaves its result in slot 0. So the first hit is saved here,
			// the new hit is moved into this target's slot, and slot 0 gets the first hit back.
			float defaultDamage = mDamageParam[0].damage;

			gobjTargetObject = gobjSkillTarget[mSetMineBulletsId];
			// If the next target no longer carries the debuff, the chain stops without hitting it.
			if(!gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.MineBullets)) {
				mIsSetMineBullets = false;
				return;
			}
			this.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(gobjTargetObject);
			SetPremiumEvent(1);
			SetPremiumSkillDamage(1,gobjTargetObject);

			mDamageParam[mSetMineBulletsId].damage = mDamageParam[0].damage;
			mDamageParam[mSetMineBulletsId].type = mDamageParam[0].type;
			mDamageParam[0].damage = defaultDamage;

			gobjTargetObject.GetComponent<Enemy>().UpdateMineBullets();

			mSetMineBulletsId += 1;
			// The chain ends when the index passes the array end or reaches the first empty slot.
			if(gobjSkillTarget.Length <= mSetMineBulletsId ||
				gobjSkillTarget[mSetMineBulletsId] == null) {
				mIsSetMineBullets = false;
			}

			mMineBulletsNum--;
		}
	}

	public bool IsPlayMineBullets()
	{
		// Reports the premium-playing flag only for job 260, and false for every other job.
		if(GameResData.player[mId].jobId != 260) {
			return false;
		}
		return mIsPlayPremiumSkill;
	}

	/// <summary>
	/// マスターのエノキアンによるステート変化 
	/// </summary>
	private void SetEnochianState(bool start,bool isResume = false)
	{
		int jobId = GameResData.player[mId].jobId;
		// Only job 178 changes state here, and other jobs return with nothing done.
		if(jobId != 178) {
			return;
		}
		// スタート設定
		if(start) {

			// バトル中の復帰で黒魔が設定されていたら退避しない
			if(IsSetBuff(Define.eStateEffectId.enochian) && !isResume) {
				for(int i = 0 ; i < 4 ; i++) {
					if(!GameResData.player[mId].abilityData[i].isSet) {
						continue;
					}
					if(GameResData.player[mId].abilityData[i].data.sorceryType != Define.eSorceryType.black) {
						continue;
					}
					if(GameResData.player[mId].abilityData[i].data.attr[0] > 0 || GameResData.player[mId].abilityData[i].data.attr[1] > 0)
					{
						// 次ターン使用できる
						GameResData.player[mId].abilityData[i].isReady = false;
						if(!isResume) {
							GameResData.player[mId].abilityCnt[i] = 5000;
						}

						gobjPlayerController.GetComponent<PlayerCharaController>().SetCommandAbilityPoint(0,false,-1,false,Define.eSorceryType.none);
					}
				}
				return;
			}

			// エノキアン情報を退避
			enochianAbilityTmp = new GameResData.CommandAbilityData[4];
			for(int i = 0 ; i < 4 ; i++) {
				enochianAbilityTmp[i] = new GameResData.CommandAbilityData();
				enochianAbilityTmp[i].id = -1;
				// セットしていない場合はすぐ終わらせる
				if(!GameResData.player[mId].abilityData[i].isSet)
				{
					continue;
				}	
				enochianAbilityTmp[i] = GameResData.player[mId].abilityData[i].data.Clone();
			}

			for(int i = 0 ; i < 4 ; i++) {
				if(!GameResData.player[mId].abilityData[i].isSet) {
					continue;
				}
				if(GameResData.player[mId].abilityData[i].data.sorceryType != Define.eSorceryType.black) {
					continue;
				}
				m_unit_ability data = null;
				// For black slots, attr[0] is checked first and maps to ability 91, otherwise
				// attr[1] maps to 92. Only id, name, invocCount, effectValue and effectType are
				// overwritten, and the other fields stay.
				if(GameResData.player[mId].abilityData[i].data.attr[0] > 0) {
					data = MasterData.UnitAbilityData[91];
					GameResData.player[mId].abilityData[i].data.masterId = 91;
				}
				else if(GameResData.player[mId].abilityData[i].data.attr[1] > 0) {
					data = MasterData.UnitAbilityData[92];
					GameResData.player[mId].abilityData[i].data.masterId = 92;
				}
				// ステート設定に入り込む
				if(data != null) {
				
					GameResData.player[mId].abilityData[i].data.id 				= data.EffectGrp;
					GameResData.player[mId].abilityData[i].data.name 			= data.Name;
					GameResData.player[mId].abilityData[i].data.invocCount 		= data.InvocCount;
					GameResData.player[mId].abilityData[i].data.effectValue 	= data.EffectParam0;
					GameResData.player[mId].abilityData[i].data.effectType 		= Define.eAbilityEffectType.damage;
					
					// すでにステートが設定されているなら黒魔導士終了
					bool noctuneState = IsSetBuff(Define.eStateEffectId.magicDisturbance);
					if(noctuneState) {
						ResetMagicDisturbance(true);
					}
					
					GameResData.player[mId].abilityData[i].isReady = false;
					// A resume keeps the current counter, while a fresh start sets it to 5000.
					if(!isResume) {
						GameResData.player[mId].abilityCnt[i] = 5000;
					}
				}	
			}

			gobjPlayerController.GetComponent<PlayerCharaController>().InitAbilityJobSkill(mId,start,true);
		}
		// 解除処理
		else {
		
			// すでにステートが設定されているなら黒魔導士終了
			bool noctuneState = IsSetBuff(Define.eStateEffectId.magicDisturbance);
			if(noctuneState) {
				// The slot index comes from the memento type cast to int. magicDisturbance is
				// reset only if that slot is black with attr[0] or attr[1].
				int sIndex = (int)QuestResData.memento.type;
				if(GameResData.player[mId].abilityData[sIndex].data.sorceryType == Define.eSorceryType.black)
				{
					if(GameResData.player[mId].abilityData[sIndex].data.attr[0] > 0
					||	GameResData.player[mId].abilityData[sIndex].data.attr[1] > 0) {
						ResetMagicDisturbance(true);
					}
				}
			}
	
			for(int i = 0 ; i < 4 ; i++) {
				if(!GameResData.player[mId].abilityData[i].isSet) {
					continue;
				}
				if(GameResData.player[mId].abilityData[i].data.sorceryType != Define.eSorceryType.black) {
					continue;
				}
				
				// 退避からの復帰
				if(GameResData.player[mId].abilityData[i].data.attr[0] > 0) {
					GameResData.player[mId].abilityData[i].data = enochianAbilityTmp[i];
					GameResData.player[mId].abilityData[i].isReady = false;
					GameResData.player[mId].abilityCnt[i] = 0;
					
					GameResData.player[mId].abilityData[i].invocSet = GameResData.player[mId].abilityData[i].data.invocCount;
				}
				else if(GameResData.player[mId].abilityData[i].data.attr[1] > 0) {
					GameResData.player[mId].abilityData[i].data = enochianAbilityTmp[i];
					GameResData.player[mId].abilityData[i].isReady = false;
					GameResData.player[mId].abilityCnt[i] = 0;
					
					GameResData.player[mId].abilityData[i].invocSet = GameResData.player[mId].abilityData[i].data.invocCount;
				}
			}
			
			// アビリティ同時集中の同スキル判定
			GameResData.SkillData data = GameResData.player[mId].skillData;
			Define.eSkill skillId = data.id;
			int cnt = 0;
			int skillKind = -1;
			int enemyId = -1;
			if(skillId == Define.eSkill.s009_Continuous) {
				for(int j = 0 ; j < 4 ; j++) {
					if(GameResData.player[mId].abilityData[j].isSet) {
						if(enemyId == -1) {
							enemyId = GameResData.player[mId].abilityData[j].data.id;
							skillKind = (int)GameResData.player[mId].abilityData[j].data.type;
							cnt++;
						}
						else if(enemyId == GameResData.player[mId].abilityData[j].data.id &&
								skillKind == (int)GameResData.player[mId].abilityData[j].data.type) {
							cnt++;
						}
					}
				}
				if(cnt > 1) {
					GameResData.player[mId].skillData.isHide = false;
				}
			}
			else {
				gobjPlayerController.GetComponent<PlayerCharaController>().InitAbilityJobSkill(mId,start,true);
			}
		}
		// Both the start and end paths finish by refreshing the low-ability display and the
		// command points.
		gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId,true);

		gobjPlayerController.GetComponent<PlayerCharaController>().SetCommandAbilityPoint(0,false,-1,true,Define.eSorceryType.none);
	}


	/// <summary>
	/// マスターのオーファンズコール試作品である デバフ中はふういん魔法により技は使えない
	/// </summary>
	private void SetSealMagicState(bool start,bool isResume = false)
	{
		int jobId = GameResData.player[mId].jobId;
		// Only job 407 changes state here, and only slot 1 is swapped.
		if(jobId != 407) {
			return;
		}

		int handsIndex = 1;

		// バトル中の復帰でふういん魔法が設定されていたら退避しない
		if(start)
		{
			PlayerCharaDebuffController.DebuffData debuffDataCur = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.sealMagic);
			// A fresh start while sealMagic is still active first runs the end path, which
			// restores slot 1 from the previous save before a new save is taken.
			if(debuffDataCur.isActive && !isResume)
			{
				SetSealMagicState(false,false);
			}

			// エノキアン情報を退避
			enochianAbilityTmp = new GameResData.CommandAbilityData[4];
			enochianAbilityTmp[handsIndex] = new GameResData.CommandAbilityData();

			enochianAbilityTmp[handsIndex] = GameResData.player[mId].abilityData[handsIndex].data.Clone();

			m_unit_ability data = null;

			// ふういん魔法
			int sealMagicId = 195;

			// A fresh start chooses the id by premCount: 15 or more gives 197, 7 or more gives
			// 196, and less gives 195. For example, 10 gives 196. A resume takes the id from the
			// active debuff's param0.
			if(!isResume)
			{
				if(QuestResData.resumeBattle.premCount[mId] >= 15) {
					// オーファンズ戦禍
					sealMagicId = 197;
				}
				else if(QuestResData.resumeBattle.premCount[mId] >= 7) {
					// ふういん魔法
					sealMagicId = 196;
				}
			}else {
				sealMagicId = debuffDataCur.param0;
			}

			data = MasterData.UnitAbilityData[sealMagicId];
			GameResData.player[mId].abilityData[handsIndex].data.masterId = sealMagicId;

			// ステート設定に入り込む
			if(data != null) {
				// Slot 1 is forced to set, and its whole definition, including a new eight-entry
				// attribute array, is rebuilt from the ability row.
				GameResData.player[mId].abilityData[handsIndex].isSet = true;

				GameResData.player[mId].abilityData[handsIndex].data.id 				= data.EffectGrp;
				GameResData.player[mId].abilityData[handsIndex].data.name 				= data.Name;
				GameResData.player[mId].abilityData[handsIndex].data.actName 			= string.Empty;

				GameResData.player[mId].abilityData[handsIndex].data.type 				= (Define.eAbilityType)data.Kind;
				GameResData.player[mId].abilityData[handsIndex].data.attackType 	= (Define.eAbilityAttackType)data.AttackType;
				GameResData.player[mId].abilityData[handsIndex].data.sorceryType 	= (Define.eSorceryType)data.SorceryType;					///< 魔法属性(白魔、黒魔)
				GameResData.player[mId].abilityData[handsIndex].data.invocCount 	= data.InvocCount;
				GameResData.player[mId].abilityData[handsIndex].data.effectValue 	= data.EffectParam0;
				GameResData.player[mId].abilityData[handsIndex].data.effectType 	= Define.eAbilityEffectType.damage;
				GameResData.player[mId].abilityData[handsIndex].data.effectArea 	= (int)data.EffectParam1;
				GameResData.player[mId].abilityData[handsIndex].data.damageType 		= data.DamageType;
				GameResData.player[mId].abilityData[handsIndex].data.damageLimit 	= data.DamageLimit;
				GameResData.player[mId].abilityData[handsIndex].data.attr 					= new int[8];
				GameResData.player[mId].abilityData[handsIndex].data.attr[0] 				= data.Attr1;
				GameResData.player[mId].abilityData[handsIndex].data.attr[1] 				= data.Attr2;
				GameResData.player[mId].abilityData[handsIndex].data.attr[2] 				= data.Attr3;
				GameResData.player[mId].abilityData[handsIndex].data.attr[3] 				= data.Attr4;
				GameResData.player[mId].abilityData[handsIndex].data.attr[4] 				= data.Attr5;
				GameResData.player[mId].abilityData[handsIndex].data.attr[5] 				= data.Attr6;
				GameResData.player[mId].abilityData[handsIndex].data.attr[6] 				= data.Attr7;
				GameResData.player[mId].abilityData[handsIndex].data.attr[7] 				= data.Attr8;
				GameResData.player[mId].abilityData[handsIndex].data.counter 				= data.Counter;

				// 初期化時は常時起動
				int invocCount 		= data.InvocCount;

				// マナフォント
				float manafont = 0;

				// If several Manafont entries are present, the last one wins. Its param is
				// truncated to an int and lowers the invocation count by that percent. For
				// example, 300 with manafont 20 gives (int)(300 × 0.8) = 240.
				int equipCount = GameResData.player[mId].equipMainWeapon.mysticAddition.Count;
				for(int i = 0 ; i < equipCount ; i++)
				{
					GameResData.MysticAdditionData ma = GameResData.player[mId].equipMainWeapon.mysticAddition[i];
					if(ma.type == m_mystic_additional.AdditionalType.Manafont)
					{
						manafont = (int)ma.param;
					}
				}
				invocCount = (int)(invocCount * ((100 - manafont)/ 100.0f));

				GameResData.player[mId].abilityData[handsIndex].invocSet = invocCount;
				GameResData.player[mId].abilityData[handsIndex].isReady = false;

				// A resume keeps the current counter, while a fresh start sets slot 1's counter to
				// 5000.
				if(!isResume)
				{
					GameResData.player[mId].abilityCnt[handsIndex] = 5000;
				}

				gobjPlayerController.GetComponent<PlayerCharaController>().SetCommandAbilityPoint(0,false,-1,false,Define.eSorceryType.none);
			}

			// A fresh start applies sealMagic with premiumData.param1 and the chosen id. The
			// resume path reads that id back from the debuff's param0.
			if(!isResume)
			{
				SetDebuffState(Define.eStateEffectId.sealMagic,GameResData.player[mId].premiumData.param1,sealMagicId,0,0);
			}
		}
		// 解除処理
		else {
			// A saved id of 0 marks slot 1 as unset again before the saved data is written back.
			if(enochianAbilityTmp[handsIndex].id == 0) {
				GameResData.player[mId].abilityData[handsIndex].isSet = false;
			}
			GameResData.player[mId].abilityData[handsIndex].data = enochianAbilityTmp[handsIndex];

			// Every slot, not only slot 1, loses readiness, has its counter zeroed and gets
			// invocSet reset from its invocCount.
			for(int i = 0 ; i < 4 ; i++) {
				GameResData.player[mId].abilityData[i].isReady = false;
				GameResData.player[mId].abilityCnt[i] = 0;
				GameResData.player[mId].abilityData[i].invocSet = GameResData.player[mId].abilityData[i].data.invocCount;	
			}

			gobjPlayerController.GetComponent<PlayerCharaController>().InitAbilityJobSkill(mId,start,true);

			gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId,true);
		}
	}
}
