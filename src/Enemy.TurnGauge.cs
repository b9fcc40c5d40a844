/*
 * Turns an enemy's animation events into damage, healing and drain, and runs the countdown gauge
 * for its special action. ReceiveMessage handles each event string; a "Damage" event goes through
 * AnimCallBack, which briefly writes the ability's power and area into the shared
 * GameResData.enemy entry, works out damage per area through DamageController, applies it to the
 * targets and then restores the entry. The gauge counts from one of two sources: operation entries
 * in mStatus.operationData (turnNow, selected by playAbiNo), or the enemy's ability list
 * (abilityCnt, indexed by QuestResData.resumeBattle.monsterPlayAbilityId). AddGaugeTurn lowers the
 * count, SetGaugeActive moves on once it reaches zero, and SetInitGaugeCount/InitTurnGauge set up
 * the display. mDrainNum is set by the damage step and read by a later "Drain" event;
 * mTagCnt/mTagAtkCnt are shared by the SetTarget, damage and AbilityChargeUp steps.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Enemy : MonoBehaviour {
	/// <summary>
	/// 敵の攻撃アニメのコールバック
	/// </summary>
	/// <param name="stat">ステータス</param>
	/// <param name="id">敵のID？</param>
	/// <param name="num">通常攻撃での回復力</param>
	public void AnimCallBack(CharaMgr.eStatus stat, int id, int num = 0)
	{
		// The damage case can jump into the heal case through goto, so a bonus heal from an attack
		// addition runs the same code as a heal event.
		switch (stat)
		{
			// ダメージ
			case CharaMgr.eStatus.damage:
				// The override is taken and the field cleared at once, so it applies to this one
				// damage result only.
				DamageController.OverrideAtkData overrideAtkData = this.mOverrideAtkData;
				this.mOverrideAtkData = null;
				
				// MonsterPlayAbilityIdを取得？
				int abilityIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId];

				GameResData.CharaAbilityData data = null;
				// data is built only for special actions and otherwise stays null. With no
				// operation data, the ability comes from the enemy's own list at the current play
				// index; otherwise it is built from the master ability given by mSpAttackMasterId,
				// the same choice GetAttackAdditional makes.
				if (this.mIsSpAttack == true)
				{
// 特殊行動が操作指定かマスター指定か.
		if (this.mStatus.operationData.Count == 0)
		{
					data = GameResData.enemy[this.mId].abilityData[abilityIndex].Clone();
		}
		else
		{
					data = new GameResData.CharaAbilityData();
					data.Import(MasterData.UnitAbilityData[this.mSpAttackMasterId]);
		}
					// The reflection flag is copied onto the ability here and cleared again once
					// the damage is resolved.
					data.data.isReflection = this.mIsReflection;
				}
				
				// The damage functions read atk and attackArea from the shared enemy entry, so
				// both are saved here and restored after resolution; without the restore, the next
				// normal attack would use the ability's values.
				float oldAtk = GameResData.enemy[this.mId].atk;
				// 送られてきた値で倍率を変更できるように矯正
				int oldArea = GameResData.enemy[this.mId].attackArea;
				
				if (this.mIsSpAttack == true)
				{
					// For a special action, the ability's effectValue stands in for atk, and
					// effectArea picks the branch below: 1 hits all, 2 loops over the enemy-side
					// list, anything else hits one target.
					GameResData.enemy[this.mId].atk = data.data.effectValue;
					GameResData.enemy[this.mId].attackArea = data.data.effectArea;
					// Destruct applies only when mTagCnt equals mTagAtkCnt; HP is zeroed in both
					// mCheckHp and the shared data.
					if (data.data.effectType == Define.eAbilityEffectType.destruct && this.mTagCnt == this.mTagAtkCnt)
					{
						// 才能にデストラクトが発動したらライフを0にしちゃう
						this.mCheckHp = 0;
						GameResData.enemy[this.mId].hp = 0;
						// With mIsLiveFast false, SetGaugeActive and SetHeal skip this enemy from
						// now on.
						this.mIsLiveFast = false;
					}
				}
				// 全体攻撃特殊行動かどうかで行動終了が決まる
				if (this.mIsEndActionFast == true)
				{
					// 与えられた数値で攻撃力を上げて
					GameResData.enemy[this.mId].atk += this.mOverDamage;
					// The stored over-damage raises both atk and the ability value, and is then
					// cleared so it applies once.
					data.data.effectValue += this.mOverDamage;
				}
				// 保存数値は初期化する
				this.mOverDamage = 0;
				
				DamageController.DamageData ddata;
				// ダメージは攻撃力依存なのでここでは攻撃力は変更しない。
				// 攻撃力計算式部分で変更する
				// 倍率指定部分
				
				// 追加効果あるかどうか
				List<m_unit_attack_addition> atkAdditionData = this.GetAttackAdditional(this.mIsSpAttack);

				// 条件追加
				this.BuffStateUpdate();

				// 使用スキルのエフェクトエリアで切り分け
				if (GameResData.enemy[this.mId].attackArea == 1)
				{
					// 全体
					ddata = new DamageController.DamageData();
					
					// ダメージ・回復状態
					if (this.mIsSpAttack == true)
					{
						// マスターから持ってきているのでリセットされちゃう
						this.mDrainNum = DamageController.CalcAbilityAllEnemy(data, this.gameObject, this.mDamageOpt);
					}
					else
					{
						// For a normal all-target attack, the total returned becomes the drain
						// amount that a later "Drain" event reads.
						this.mDrainNum = DamageController.CalcDamageAllEnemy(this.gameObject, this.mDamageOpt, true, (int)this.mAttackEffectWait, overrideAtkData);
					}
					
					// 吸収はマイナス値を通さない
					if (this.mDrainNum < 0)
					{
						// A negative result is clamped to 0 so a drain never lowers this enemy's
						// HP.
						this.mDrainNum = 0;
					}
					ddata.damageNum = this.mDrainNum;
				}
				else if (GameResData.enemy[this.mId].attackArea == 2)
				{	// 2人まで
					// Area 2 applies the ability to every object from
					// BattleCommon.GetEnemyObjects(false); each pass overwrites ddata, so after
					// the loop it holds the last target's result.
					ddata = new DamageController.DamageData();

					/// ダメージ・回復状態 
					GameObject[] targetList = BattleCommon.GetEnemyObjects(false);
					foreach (GameObject t in targetList)
					{
						ddata = DamageController.CalcAbilityValue(data, this.gameObject, t, 1.0f);
						DamageController.PlayerAttackData dm = new DamageController.PlayerAttackData();
						// SetDamageFast is called before SetDamage, the same order used in the
						// single-target branch for enemy targets.
						t.GetComponent<Enemy>().SetDamageFast(ddata.damageNum, dm, ddata.param);
						t.GetComponent<Enemy>().SetDamage(ddata.damageNum, ddata.param, this.gameObject, false);
					}
					
					// 吸収するので数値
					this.mDrainNum = DamageController.CalcAbilityAllEnemy(data, this.gameObject, this.mDamageOpt);
				}
				else
				{
					// 単体
					
					if (this.mIsSpAttack == true)
					{
						// For multi-target specials, each damage event uses the next slot of
						// gobjSkillTarget that "SetTarget" events filled. For example, with slots
						// 0 and 1 filled, the first event hits slot 0 and sets mTagAtkCnt to 1,
						// and the second hits slot 1. Once the count passes the array length, the
						// previous target is kept.
						if (this.mIsMultiTarget == true)
						{
							/// マフケン・トーキョーはSA指定
							if (this.mIsMafukenAtiliby == false)
							{
								if (this.gobjSkillTarget.Length > this.mTagAtkCnt)
								{
									this.gobjTarget = this.gobjSkillTarget[this.mTagAtkCnt];
									this.mTagAtkCnt++;
								}
							}
						}
						// 最低レベルを取りに行く〜
						if (data.data.effectType == Define.eAbilityEffectType.flareStar)
						{
							// flareStar picks the lowest-level player, by MGC when sorceryType is
							// 1 or 2 and by ATK otherwise.
							int type = (int)data.data.sorceryType;
							if (type == 1 || type == 2)
							{
								// 攻撃属性が魔法ならMGC
								this.gobjTarget = BattleCommon.GetLowLevelCharacter(true);
							}
							else
							{
								// それ以外はATK
								this.gobjTarget = BattleCommon.GetLowLevelCharacter(false);
							}
							int level = this.gobjTarget.GetComponent<PlayerChara>().GetLevel();
							// The value is effectTurn + level × effectValue2; for example, 100 + 5
							// × 20 = 200. atk was already set from the old effectValue above, so
							// only the value passed to CalcAbilityValue changes.
							data.data.effectValue  = data.data.effectTurn + (level * data.data.effectValue2);
						}
						if (this.gobjTarget == null)
						{
							// If no target has been chosen yet, one is fetched by the ability's
							// damageType.
							this.gobjTarget = BattleCommon.GetPlayerObject(data.data.damageType);
						}
						
						// The multiplier is fixed at 1.0 here, while normal attacks pass
						// mDamageOpt.
						ddata = DamageController.CalcAbilityValue(data, this.gameObject, this.gobjTarget, 1.0f);
					}
					else
					{
						// 通常攻撃はタゲ決めを行うので再度取得する必要なし
						ddata = DamageController.CalcDamageNum(this.gameObject, this.gobjTarget, this.mDamageOpt, !this.mIsSpAttack, overrideAtkData);
					}
					// 対象がプレイヤーならば
					if (this.gobjTarget.GetComponent<BattleCharaCommon>().IsPlayer() == true)
					{
						// 先行してダメージを反映しておく
						this.gobjTarget.GetComponent<PlayerChara>().SetDamageFast(this.mIsSpAttack);
					}
					
					// タゲに対してダメージ追加属性の条件データを送る
					if (atkAdditionData != null && ddata.damageNum != -1)
					{
						// isAdd becomes true if any addition's condition passes for this target
						// and damage; the check runs only when the result is not the -1 miss code.
						bool isAdd = false;
						for (int i = 0; i < atkAdditionData.Count; i++)
						{
							bool isCheck = AtkAdditionCommon.CheckEnemyAttackAddition(atkAdditionData[i], this.gobjTarget, ddata.damageNum);
							if (isCheck == true)
							{
								isAdd = true;
							}
						}
						// Only the -10 result code is remapped, to -11; other codes pass through
						// unchanged.
						if (isAdd == true)
						{
							// クリティカル表示
							if (ddata.damageNum == -10)
							{
								// 表示を変更する
								ddata.damageNum = -11;
							}
						}
					}
					
					// 吸収するので数値
					this.mDrainNum = ddata.damageNum;
					// A miss gives no drain, and negative codes are clamped out next, so mDrainNum
					// stays 0 or more.
					if (ddata.isMiss == true)
					{
						this.mDrainNum = 0;
					}
					// 吸収はマイナス値を通さない
					if (this.mDrainNum < 0)
					{
						this.mDrainNum = 0;
					}
					// ミス
					if (ddata.damageNum == -1)
					{
						// mIsMiss is set from the -1 code itself, separately from the isMiss flag
						// above.
						this.mIsMiss = true;
					}
					
					// ダメージ・回復状態
					if (this.gobjTarget.GetComponent<BattleCharaCommon>().IsPlayer() == true)
					{
						// 特殊行動ならアビリティのマスターIDを渡す
						int masterAbiId = -1;
						// Normal attacks pass -1 as the ability master ID.
						if (this.mIsSpAttack == true)
						{
							masterAbiId = data.data.masterId;
						}
						this.gobjTarget.GetComponent<PlayerChara>().SetDamage(ddata.damageNum, ddata.param, ddata.damageType, this.gameObject, masterAbiId);
						// CheckProtect runs after the damage has been set on the player.
						this.gobjTarget.GetComponent<PlayerChara>().CheckProtect();
					}
					else
					{
						// An enemy target gets an empty PlayerAttackData and the same
						// SetDamageFast-then-SetDamage order as area 2.
						DamageController.PlayerAttackData playerAttackData = new DamageController.PlayerAttackData();
						this.gobjTarget.GetComponent<Enemy>().SetDamageFast(ddata.damageNum, playerAttackData, ddata.param);
						this.gobjTarget.GetComponent<Enemy>().SetDamage(ddata.damageNum, ddata.param, this.gameObject, false);
					}
				}
				
				// ダメージを計算する上で攻撃力を使用したため値をリセットしておく
				GameResData.enemy[this.mId].atk = oldAtk;
				// エフェクトエリアもリセットしておく
				GameResData.enemy[this.mId].attackArea = oldArea;
				// リフレクションを戻す
				if (this.mIsSpAttack == true)
				{
					// The reflection flag set on the ability at the start is cleared again.
					data.data.isReflection = false;
				}

				// 追加データが存在しているなら
				// ダメージ確定した後に判定する
				if (atkAdditionData != null && ddata.damageNum > 0 && this.mIsSpAttack == false)
				{
					// 回復
					for (int i = 0; i < atkAdditionData.Count; i++)
					{
						// 追加回復
						if (atkAdditionData[i].Type == 2)
						{
							// Type 2 additions heal only after a normal attack that did positive
							// damage. A fixed Param0 takes priority over Param1, which is a
							// percentage of the damage: 300 damage with Param1 25 heals 75, and a
							// heal-down debuff of 50 then gives 37.
							int healValue = ddata.damageNum;
							if (atkAdditionData[i].Param0 > 0)
							{
								healValue = atkAdditionData[i].Param0;
							}
							else if (atkAdditionData[i].Param1 > 0)
							{
								healValue = (int)(healValue * (atkAdditionData[i].Param1 / 100.0f));
							}

							healValue = this.HealDownCheck(healValue);
							
							// If zombie status did not turn the heal into damage, control jumps to
							// the heal case. That leaves this case, so later additions and the
							// multiplayer send below are skipped.
							if (this.IsZombie(healValue) == false)
							{
								num = healValue;
								goto case CharaMgr.eStatus.heal;
							}
						}
					}
				}

				// Shareの場合はここで送る
				if (GameResData.questData.isMulti == true)
				{
					// In multiplayer, the current player HP and monster HP are sent to all clients
					// after the damage is applied.
					PffMultiPlay.PffmpManager pm = PffMultiPlay.PffmpManager.GetPffmpManager();
					pm.SetActionResult(HpController.GetNowHp(), HpController.GetMonsterHp(), PhotonTargets.All);
				}
				break;
			// 回復
			case CharaMgr.eStatus.heal:
				// While mCheckHp is positive, healing is added to it, capped at maxHp and copied
				// into hp; for example, maxHp 1000, mCheckHp 950 and a heal of 100 give 1000.
				// Otherwise the heal is added straight to hp.
				float healNum = (float)num;
				if (this.mCheckHp > 0)
				{
					// 回復でプレイヤーが生き返ることを許容する
					this.mCheckHp += (int)healNum;
					if (this.mCheckHp > this.mStatus.maxHp)
					{
						this.mCheckHp = (int)this.mStatus.maxHp;
					}
					this.mStatus.hp = this.mCheckHp;
				}
				else
				{
					this.mStatus.hp += (int)healNum;
				}
				// The HP gauge is updated and a heal number is shown above the enemy, raised by
				// mOptOfsY.
				this.gobjHpGauge.GetComponent<CharaHpGauge>().SetHp((int)this.mStatus.hp);
				Vector3 pos = this.gameObject.transform.localPosition;
				pos.y += this.mOptOfsY;
				RecoveryController.SetRecovery(pos, (int)healNum, false);
				break;
			// ドレイン
			case CharaMgr.eStatus.drain:
				float drainNum = (float)num;
				// The drain heal is capped at maxHp; the "Drain" event has already added the same
				// amount to mCheckHp.
				this.mStatus.hp += (int)drainNum;
				if (this.mStatus.hp > this.mStatus.maxHp)
				{
					this.mStatus.hp = this.mStatus.maxHp;
				}
				this.gobjHpGauge.GetComponent<CharaHpGauge>().SetHp((int)this.mStatus.hp);
				Vector3 drainOfs = this.gameObject.transform.localPosition;
				drainOfs.y += this.mOptOfsY;
				RecoveryController.SetRecovery(drainOfs, (int)drainNum, false);
				break;
		}
	}

	/// <summary>
	/// スペシャル攻撃のターン更新
	/// </summary>
	public void TurnReset()
	{
		// The damage multiplier and damage-skip flag last one turn; AddGaugeTurn resets them at
		// its start.
		this.mDamageOpt = 1.0f;
		this.mIsDamageSkip = false;
	}

	/// <summary>
	/// 追加効果の配列を取得する
	/// </summary>
	/// <returns>追加データ配列</returns>
	/// <param name="isAbility">追加効果が特殊行動用か</param>
	private List<m_unit_attack_addition> GetAttackAdditional(bool isAbility)
	{
		// Addition IDs not found in the master table are skipped. An empty result returns null, so
		// callers test for null rather than Count.
		int additionId = -1;

		// マスターから持ってくる方式
		List<m_unit_attack_addition> atkAdditionData = new List<m_unit_attack_addition>();
		// 特殊行動か？
		if (isAbility == false)
		{	// 通常行動
			// Normal attacks use the enemy's attackAddition list, and a null master table is
			// tolerated on this path.
			for (int i = 0; i < GameResData.enemy[this.mId].attackAddition.Count; i++)
			{
				// 現在設定している追加効果のidを取得する
				additionId = GameResData.enemy[this.mId].attackAddition[i];
				// マスターデータの中から追加効果のマスターを格納する
				if (MasterData.UnitAttackAdditionData != null)
				{
					if (MasterData.UnitAttackAdditionData.ContainsKey(additionId) == true)
					{
						atkAdditionData.Add(MasterData.UnitAttackAdditionData[additionId]);
					}
				}
			}
		}
		else
		{
			// 特殊行動
			GameResData.CharaAbilityData ab = null;

			// Special actions take their additions from the same ability that AnimCallBack builds.
			if (this.mStatus.operationData.Count == 0)
			{
			int abilityIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId];
			ab = GameResData.enemy[this.mId].abilityData[abilityIndex];
			}
			else
			{
				ab = new GameResData.CharaAbilityData();
				ab.Import(MasterData.UnitAbilityData[this.mSpAttackMasterId]);
			}

			for (int i = 0; i < ab.data.atkAddition.Count; i++)
			{
				// 現在設定している追加効果のidを取得する
				additionId = ab.data.atkAddition[i];

				// マスターデータの中から追加効果のマスターを格納する
				if (MasterData.UnitAttackAdditionData.ContainsKey(additionId) == true)
				{
					atkAdditionData.Add(MasterData.UnitAttackAdditionData[additionId]);
				}
			}
		}
		// Returning null for an empty list lets callers skip the addition step with a single null
		// test.
		if (atkAdditionData.Count == 0)
		{
			return null;
		}
		return atkAdditionData;
	}

	/// <summary>
	/// ターンゲージが有効かどうか
	/// </summary>
	/// <returns><c>true</c>, if turn ability was ised, <c>false</c> otherwise.</returns>
	public bool IsTurnAbility()
	{
		// Only reports the flag set by SetGauseMaster.
		return this.mIsTurnGaugeActive;
	}

	/// <summary>
	/// SPゲージが操作指定だった場合に有効化する
	/// </summary>
	public void SetGauseMaster()
	{
		// Until this is called, the gauge methods below return early without touching the gauge.
		this.mIsTurnGaugeActive = true;
	}
	
	/// <summary>
	/// ターンゲージの初期化
	/// </summary>
	public void InitTurnGauge(int masterId, int now, int max, bool isFirst = false, int iconType = -1, Define.eAbilityEffectType effectKind = Define.eAbilityEffectType.none)
	{
		// Returns early when the gauge is off, when the enemy is neither alive nor transparent, or
		// when max is below zero.
		if (this.mIsTurnGaugeActive == false)
		{
			return;
		}
		if (this.mIsLive == false && this.mIsTransparency == false)
		{	// 生きてないなら
			return;
		}
		if (max < 0)
		{	// 行動なし
			return;
		}

		if (isFirst == true)
		{
			// On the first call, the gauge is switched on only long enough to initialise and is
			// then hidden again; later calls only advance it to now.
			this.gobjTurnGauge.SetActive(true);
			this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().InitTurn(masterId, now, max, iconType, effectKind);
			this.gobjTurnGauge.SetActive(false);
		}
		else
		{
			this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().NextTurn(now);
		}
	}
	
	/// <summary>
	/// ターンゲージのターン数を戻す
	/// </summary>
	public void ResetTurnGauge()
	{
		if (this.mIsTurnGaugeActive == false)
		{
			return;
		}
		if (this.mIsLive == false && this.mIsTransparency == false)
		{	// 生きてないなら
			return;
		}

		// On the operation path, the current entry's turnNow goes back to its full turn count, and
		// nothing happens when no entry is playing (-1). On the ability-list path, abilityCnt goes
		// back to invocCount. Both then show the gauge.
		if (this.IsEnabledOperation() == true)
		{
			if (this.mStatus.operationWork.playAbiNo == -1)
			{
				return;
			}
			
			int index = this.GetOperationTurnAbilityIndex(this.mStatus.operationWork.playAbiNo);
			GameResData.CharaOperation obj = this.mStatus.operationData[index];
			GameResData.OpInTurn inTurn = obj.inData.turn;
			inTurn.turnNow = inTurn.turn;
			this.gobjTurnGauge.SetActive(true);
			this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().ResetTurn();
		}
		else
		{
			this.gobjTurnGauge.SetActive(true);
			int abilityIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId];
			int num = GameResData.enemy[this.mId].abilityData[abilityIndex].data.invocCount;
			GameResData.enemy[this.mId].abilityCnt[abilityIndex] = num;
			this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().ResetTurn();
		}
	}
	
	/// <summary>
	/// ターンゲージのターン数を戻す
	/// セットするターン数を返す
	/// </summary>
	public int ResetTurnGaugeNum(int setTurn = -1)
	{
		// Returns -1 when nothing was reset, otherwise the count set. A setTurn of -1 means the
		// full count; for example, with turn 3, setTurn -1 sets 3 and setTurn 1 sets 1. The gauge
		// object is not touched.
		if (this.mIsTurnGaugeActive == false)
		{
			return -1;
		}
		if (this.mIsLive == false && this.mIsTransparency == false)
		{	// 生きてないなら
			return -1;
		}

		if (this.IsEnabledOperation() == true)
		{
			if (this.mStatus.operationWork.playAbiNo == -1)
			{
				return -1;
			}
			
			int index = this.GetOperationTurnAbilityIndex(this.mStatus.operationWork.playAbiNo);
			GameResData.CharaOperation obj = this.mStatus.operationData[index];
			GameResData.OpInTurn inTurn = obj.inData.turn;
			int ret = inTurn.turn;
			if (setTurn != -1)
			{
				ret = setTurn;
			}
			inTurn.turnNow = ret;
			
			return ret;
		}
		else
		{
			int abilityIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId];
			int num = GameResData.enemy[this.mId].abilityData[abilityIndex].data.invocCount;
			if (setTurn != -1)
			{
				num = setTurn;
			}
			GameResData.enemy[this.mId].abilityCnt[abilityIndex] = num;
			
			return num;
		}
	}
	
	/// <summary>
	/// スペシャルターンの減算
	/// </summary>
	public void SetGaugeActive(bool isActive)
	{	
		if (this.mIsTurnGaugeActive == false)
		{
			return;
		}
		// The alive check here uses mIsLiveFast, which a destruct clears before mIsLive changes.
		if (this.mIsLiveFast == false && this.mIsTransparency == false)
		{	// 生きてないなら
			return;
		}
		
		if (isActive == true)
		{
			this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().SetActive();

			// 操作行動かどうか
			if (this.IsEnabledOperation() == true)
			{
				GameResData.CharaOperation operation = null;
				int nextNo = -1;
				// The gauge ends and playAbiNo becomes -1 when the current entry is missing, or
				// when it is used up (validNum 0) with no next entry.
				int index = this.GetOperationTurnAbilityIndex(this.mStatus.operationWork.playAbiNo);
				if (index != -1)
				{
					operation = this.mStatus.operationData[index];
				}
				int nextIndex = this.GetOperationTurnAbilityNext(this.mStatus.operationWork.playAbiNo + 1, out nextNo);
				if (index == -1 || (operation != null && operation.validNum == 0 && nextIndex == -1))
				{
					this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().SetActiveEnd();
					this.mStatus.operationWork.playAbiNo = -1;
					return;
				}
				GameResData.OpInTurn inTurn = operation.inData.turn;
				// While the current entry's count is not yet 0, this returns and leaves mDamageOpt
				// unchanged.
				if (inTurn.turnNow != 0)
				{	// 0になってないなら
					return;
				}
				// At zero, play moves to the next entry: its turnNow is refilled, the gauge is set
				// up with that ability's icon and effect, and its entry message is shown with the
				// break gauge hidden.
				this.mStatus.operationWork.playAbiNo = nextNo;
				if (nextIndex == -1)
				{
					this.mStatus.operationWork.playAbiNo = -1;
					this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().SetActiveEnd();
					return;
				}

				GameResData.OpInTurn nextInTurn = this.mStatus.operationData[nextIndex].inData.turn;
				nextInTurn.turnNow = nextInTurn.turn;

				// ゲージの初期値を入れなおす
				int masterId = this.mStatus.operationData[nextIndex].outData.ability.abilityId;
				m_unit_ability data = MasterData.UnitAbilityData[masterId];
				this.gobjTurnGauge.SetActive(true);
				this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().InitTurn(data.Id, nextInTurn.turn, nextInTurn.turn, data.IconType, (Define.eAbilityEffectType)data.EffectKind);
				int msg = this.mStatus.operationData[nextIndex].outData.ability.entryMsg;
				if (msg != -1)
				{
					BattleMsg.SetMsg(msg, false, true);
					this.gobjBreakGauge.GetComponent<BreakGauge>().SetActive(false);
				}
				return;
			}
			else
			{
				int abilityIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId];
				int nowNum = GameResData.enemy[this.mId].abilityCnt[abilityIndex];
				// On the ability-list path, a count of 0 refills from invocCount.
				if (nowNum == 0)
				{
					if (GameResData.enemy[this.mId].abilityData == null)
					{	// データがなかったらここから先は処理を行わない
						return;
					}

					nowNum = GameResData.enemy[this.mId].abilityData[abilityIndex].data.invocCount;
					GameResData.enemy[this.mId].abilityCnt[abilityIndex] = nowNum;
					// When actParam0 is 7, the play index alternates between 0 and 1 (1 → 2 → 0),
					// and the new entry's count is loaded before the gauge is rebuilt at full.
					if (GameResData.enemy[this.mId].actParam0 == 7)
					{
						QuestResData.resumeBattle.monsterPlayAbilityId[this.mId]++;
						if (QuestResData.resumeBattle.monsterPlayAbilityId[this.mId] > 1)
						{	// 2以下のアクションなのでここでは0か1が条件
							QuestResData.resumeBattle.monsterPlayAbilityId[this.mId] = 0;
						}
						
						// この後の描画更新のため取得しなおす
						abilityIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId];
						nowNum = GameResData.enemy[this.mId].abilityData[abilityIndex].data.invocCount;
						GameResData.enemy[this.mId].abilityCnt[abilityIndex] = nowNum;
					}
					this.gobjTurnGauge.SetActive(true);
					this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().InitTurn(GameResData.enemy[this.mId].abilityData[abilityIndex].data.masterId,
												  		nowNum,
												  		nowNum,
														GameResData.enemy[this.mId].abilityData[abilityIndex].data.iconType,
														GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectType);
				}
			}
			// Reached only on the ability-list path, so the operation path returns above without
			// resetting mDamageOpt.
			this.mDamageOpt = 1.0f;
		}
		else
		{
			// With isActive false, the gauge is only ended.
			this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().SetActiveEnd();
		}
	}

	// ゲージが残っていたら専用処理を行う
	public void SetInitGaugeCount()
	{
		// Does nothing while the gauge is held.
		if (this.mIsTurnGaugeHold == true)
		{
			return;
		}


		if (this.IsEnabledOperation() == true)
		{
			GameResData.CharaOperation operation = null;
			int nextNo = -1;

			int index = this.GetOperationTurnAbilityIndex(this.mStatus.operationWork.playAbiNo);
			// A missing operation entry turns the gauge off entirely.
			if (index == -1)
			{
				this.mStatus.operationWork.playAbiNo = -1;
				mIsTurnGaugeActive = false;
				this.gobjTurnGauge.SetActive(false);
				return;
			}

			int nextIndex = this.GetOperationTurnAbilityNext(this.mStatus.operationWork.playAbiNo + 1, out nextNo);

			operation = this.mStatus.operationData[index];
			// A used-up entry moves on to the next one, or turns the gauge off when there is none.
			if (operation != null && operation.validNum == 0)
			{
				// 最終アビリティがどんなに有効でも
				if (nextIndex == -1)
				{
					this.mStatus.operationWork.playAbiNo = -1;
					mIsTurnGaugeActive = false;
					this.gobjTurnGauge.SetActive(false);
					return;
				}

				this.mStatus.operationWork.playAbiNo = nextNo;
				index = nextIndex;
			}
			
			// 行動しないモンスターを避けるためにアビリティIdは今取得を行う
			int masterId = this.mStatus.operationData[index].outData.ability.abilityId;
			m_unit_ability data = MasterData.UnitAbilityData[masterId];

			// ターンゲージの初期化を行う
			GameResData.OpInTurn inTurn = this.mStatus.operationData[index].inData.turn;
			// InitTurnGauge is called with isFirst, so the gauge is left hidden, and it does
			// nothing while mIsTurnGaugeActive is false.
			InitTurnGauge(masterId, inTurn.turnNow, inTurn.turn,
			              true, data.IconType, (Define.eAbilityEffectType)data.EffectKind);

			// そもそもゲージの表示をしない
			if (inTurn.turnNow <= 0)
			{
				mIsTurnGaugeActive = false;
				this.gobjTurnGauge.SetActive(false);
			}
			else if (inTurn.turnNow == inTurn.turn)
			{
				// ターン開始時のメッセージを追加
				int msg = this.mStatus.operationData[index].outData.ability.entryMsg;
				if (msg != -1)
				{
					BattleCommon.InsertBattleController(this.gameObject, this.gameObject, BattleController.ActionType.message, msg, false, null, false);
				}
			}
		}
		else
		{
			// このif文に入った時にはスペシャル増減アビリティがなかった場合のエラー対策で入っていると思われる
			if (GameResData.enemy[this.mId].abilityData == null)
			{
				return;
			}

			int actionIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId];
			
			// そもそもインデックスがおかしくならないようにリセットを行う
			if (GameResData.enemy[this.mId].abilityData[actionIndex] == null)
			{
				// A null entry at the current play index resets the index to 0.
				actionIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId] = 0;
			}
			
			int num = GameResData.enemy[this.mId].abilityData[actionIndex].data.invocCount;
			// The gauge max is the larger of invocCount and the current count, so now never
			// exceeds max; for example, invocCount 3 with count 5 gives 5 of 5.
			if (num < GameResData.enemy[this.mId].abilityCnt[actionIndex])
			{
				num = GameResData.enemy[this.mId].abilityCnt[actionIndex];
			}
			int abilityCnt = GameResData.enemy[this.mId].abilityCnt[actionIndex];

			// ターンゲージの初期化を行う
			this.InitTurnGauge(GameResData.enemy[this.mId].abilityData[actionIndex].data.masterId, abilityCnt, num,
			              	   true, GameResData.enemy[this.mId].abilityData[actionIndex].data.iconType,
			                   GameResData.enemy[this.mId].abilityData[actionIndex].data.effectType);
		}
	}
	
	//ターンゲージ減算
	public void AddGaugeTurn()
	{
		if (this.mIsLive == false && this.mIsTransparency == false)
		{	// 生きていないなら加算しない。
			return;
		}
		
		// 与ダメージ倍率を初期化
		this.TurnReset();
		
		// 条件付強化効果を最新の状態にしておく
		this.BuffStateUpdate();
		
		// The stored count is lowered before the mIsTurnGaugeActive check, so the countdown still
		// runs while the gauge is hidden. Used-up operation entries (validNum 0) are not lowered.
		int abilityCount = 0;

		// 操作行動かどうか
		if (this.mStatus.operationData.Count == 0)
		{
			if (GameResData.enemy[this.mId].abilityData == null)
			{
				return;
			}
			
			int abilityIndex = QuestResData.resumeBattle.monsterPlayAbilityId[this.mId];
			// The ability-list path returns early when abilityData is null, so abilityCnt is
			// indexed only when the enemy has ability data.
			GameResData.enemy[this.mId].abilityCnt[abilityIndex]--;
			abilityCount = GameResData.enemy[this.mId].abilityCnt[abilityIndex];
		}
		else
		{
			int index = this.GetOperationTurnAbilityIndex(this.mStatus.operationWork.playAbiNo);
			if (index == -1)
			{
				return;
			}
			if (this.mStatus.operationData[index].validNum == 0)
			{
				return;
			}
			
			GameResData.OpInTurn openInTurn = this.mStatus.operationData[index].inData.turn;
			openInTurn.turnNow--;
			
			abilityCount = openInTurn.turnNow;
		}

		// プレイヤーの画面には敵のスペシャルは表示しない
		if (this.mIsTurnGaugeActive == false)
		{
			return;
		}
		if (this.mIsLive == false && this.mIsTransparency == false)
		{	// 生きていないなら加算しない。
			return;
		}
		
		// ターンゲージの更新
		this.gobjTurnGauge.GetComponent<EnemyTurnGauge>().NextTurn(abilityCount);
	}

	// スリップ系統のダメージが不発かどうかをチェック
	private bool IsZombie(int damage)
	{
		// With no zombie debuff, returns false and the caller heals normally. Otherwise the amount
		// is dealt as damage, one zombie count is used, and true tells the caller to skip the
		// heal.
		if (this.gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Zombie).isSet == false)
		{
			return false;
		}
		
		// ダメージを与えて、与えたダメージを反映
		this.SetDamageFast(damage, null, DamageController.eDamageResultType.normal);
		this.SetDamage(damage, DamageController.eDamageResultType.normal, false, false);
		
		// ゾンビの数値を１つ減らす
		this.gobjBuffIcon.GetComponent<EnemyDebuffIcon>().UpdateCount(EnemyDebuffIcon.eType.Zombie);
		
		return true;
	}

	/// <summary>
	/// 蘇生薬効果持続中に状態異常を受けた場合の解除処理
	/// </summary>
	public void UpdateMineBullets() 
	{
		// 蘇生薬の効果を1回分進める
		this.gobjBuffIcon.GetComponent<EnemyDebuffIcon>().UpdateCount(EnemyDebuffIcon.eType.MineBullets);
	}

	/// <summary>
	/// 回復低下のデバフチェック
	/// </summary>
	private int HealDownCheck(int healNum)
	{
		// The heal is scaled by param0 percent and truncated; for example, 200 with param0 30
		// gives 60.
		EnemyDebuffIcon.IconData data = this.gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.HealDown);
		// 回復低下解除中なら無条件で回復させる
		if (data.isSet == false)
		{
			return healNum;
		}
		healNum = (int)(healNum * (data.param0 / 100.0f));
		
		return healNum;
	}

	// 回復のデータを送ってくるのは攻撃アビリティのため、使用される・されないにかかわらず値は送られてくる
	// 回復エフェクトを与ダメージに変換したほうがスムーズ？
	public void SetHeal(int healNum)
	{
		// Dead or transparent enemies take no heal.
		if (this.mIsLiveFast == false || this.mIsTransparency == true)
		{
			return;
		}
		
		AttackEffectController.ReceiveData data;
		data = new AttackEffectController.ReceiveData();

		// 回復低下チェック
		healNum = this.HealDownCheck(healNum);
		
		// 回復仕様を変えたのでここで送る回復値は倍率前の倍率で
		data.num = healNum;
		data.str = "healAll";
		if (this.IsZombie(data.num) == false)
		{
			// The heal goes through the heal case of AnimCallBack, with the amount passed as both
			// id and num.
			this.AnimCallBack(CharaMgr.eStatus.heal, data.num, data.num);
		}
	}

	/// <summary>
	/// メッセージが送られてきたときの処理
	/// </summary>
	private void ReceiveMessage(AttackEffectController.ReceiveData data)
	{
		// Operation specials, and events that carry a master ability ID, are handled by
		// ReceiveMessage_Op. All other events read the enemy's own ability at the current play
		// index.
		if (this.IsSpAttackOp() == true || data.masterAbiId != -1)
		{
			this.ReceiveMessage_Op(data);
			return;
		}

		int abilityIndex = QuestResData.resumeBattle.monsterPlayAbilityId[mId];
		switch (data.str)
		{
		// Damage events are ignored between DamageSkip and DamageSkipEnd, or until TurnReset
		// clears the flag.
		case "Damage":
			if (this.mIsDamageSkip == true)
			{
				return;
			}
			this.AnimCallBack(CharaMgr.eStatus.damage, data.num, 0);
			break;
			
			// 加算値よりも先に処理する必要がある処理なのでここに記述
		case "DamageSkip":
			this.mIsDamageSkip = true;
			break;
		case "DamageSkipEnd":
			this.mIsDamageSkip = false;
			break;
			
		case "Heal":
			// A heal amount of 0 means the ability's effectValue. An all-area special heal is
			// handed to EnemyController.SetHealAll without the heal-down and zombie checks made
			// here.
			if (data.num == 0)
			{
				data.num = (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue;
			}
			if (this.mIsSpAttack == true && GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectArea == 1)
			{
				this.gobjEnemyController.GetComponent<EnemyController>().SetHealAll(data.num);
			}
			else
			{
				// 回復低下チェック
				data.num = this.HealDownCheck(data.num);
				
				if (this.IsZombie(data.num) == false)
				{
					this.AnimCallBack(CharaMgr.eStatus.heal, data.num, data.num);
				}
			}
			break;
			
		case "Drain":
			// The drain uses the mDrainNum stored by the last damage step, cut by heal-down. It is
			// added to mCheckHp with a cap before the drain case adds it to hp.
			mDrainNum = HealDownCheck(mDrainNum);
			if (this.IsZombie(this.mDrainNum) == false)
			{
				// 回した回復での生存状態を認める
				this.mCheckHp += this.mDrainNum;
				if (this.mCheckHp > (int)this.mStatus.maxHp)
				{
					this.mCheckHp = (int)this.mStatus.maxHp;
				}
				this.AnimCallBack(CharaMgr.eStatus.drain, data.num, this.mDrainNum);
			}
			break;
			
		case "Death":
			break;
			
		case "DamageMotionAll":
			// -1 together with true asks for the damage motion on all players.
			BattleCommon.SetDamageMotion(-1, true);
			break;
			
		case "DamageMotionRandom":
			// 生きているだけならターゲットがおかしくなる可能性があるので一緒にチェックする
			BattleCommon.SetDamageMotion(data.num, false);
			break;
			
		case "DamageMotionOne":
			if (this.gobjTarget != null)
			{
				this.gobjTarget.GetComponent<PlayerChara>().SetDamageMotion(false);
			}
			break;
			
		case "AttackUp":
			// 攻撃力アップ
			// 新規実装
			if (GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectArea == 1)
			{
				// The buff goes to all enemies through the controller when effectArea is 1,
				// otherwise to this enemy; effectTurn is the duration and effectValue the amount.
				// MagicUp, Guard and Shell follow the same pattern.
				this.gobjEnemyController.GetComponent<EnemyController>().SetParamDownAll(EnemyDebuffIcon.eType.AtkUp,
				                                                                         GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				                                                                         0,
				                                                                         (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue,
				                                                                         0);
			}
			else
			{
				this.SetParamDown(EnemyDebuffIcon.eType.AtkUp,
				                  GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				                  0,
				                  (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue);
			}
			break;
			
		case "MagicUp":
			// 魔法力アップ
			// 新規実装
			if (GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectArea == 1)
			{
				this.gobjEnemyController.GetComponent<EnemyController>().SetParamDownAll(EnemyDebuffIcon.eType.MgcUp,
				                                                                         GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				                                                                         0,
				                                                                         (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue,
				                                                                         0);
			}
			else
			{
				this.SetParamDown(EnemyDebuffIcon.eType.MgcUp,
				                  GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				                  0,
				                  (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue);
			}
			break;
			
		case "Guard":
			// 防御力スペシャルアップ
			// 新規実装
			if (GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectArea == 1)
			{
				this.gobjEnemyController.GetComponent<EnemyController>().SetParamDownAll(EnemyDebuffIcon.eType.DefUp,
				                                                                         GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				                                                                         0,
				                                                                         (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue,
				                                                                         0);
			}
			else
			{
				this.SetParamDown(EnemyDebuffIcon.eType.DefUp,
				                  GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				                  0,
				                  (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue);
			}
			break;
			
		case "Shell":
			// 魔法防御力スペシャルアップ
			// 新規実装
			if (GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectArea == 1)
			{
				this.gobjEnemyController.GetComponent<EnemyController>().SetParamDownAll(EnemyDebuffIcon.eType.MdefUp,
				                                                                         GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				                                                                         0,
				                                                                         (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue,
				                                                                         0);
			}
			else
			{
				this.SetParamDown(EnemyDebuffIcon.eType.MdefUp,
				                  GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				                  0,
				                  (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue);
			}
			break;
			
		case "MoveOwnPosition":
			// エネミーの座標位置に移動する
			this.gobjAttackBase.GetComponent<AttackEffectController>().SetPosition(Vector3.zero);
			break;
			
		case "ShowChara":
			// The enemy is shown only if hidden, and its offsets are refreshed.
			if (this.gobjEnemy.activeSelf == false)
			{
				this.gobjEnemy.SetActive(true);
				this.gameObject.GetComponent<BattleCharaCommon>().SetOfsUpdate(true);
			}
			break;
			
		case "SetTarget":	// 単体
			// The player list is fetched once per action until InitMultiTargetObject clears it, or
			// it comes from SetTargetList. mIsMafukenAtiliby forces slot 0, and an index outside
			// the list is ignored.
			if (this.gobjPlayerObjects == null)
			{
				this.gobjPlayerObjects = BattleCommon.GetPlayerObjects(0, true, 0, this.mIsMafukenAtiliby);
			}
			this.mIsMultiTarget = true;
			if (this.mIsMafukenAtiliby == true)
			{
				data.num = 0;
			}
			if (this.gobjPlayerObjects.Length > data.num)
			{
				// this.gobjPlayerObjectsの数を言えるため
				this.mTagCnt = data.num;
				// ターゲットと併せて行う
				this.gobjSkillTarget[this.mTagCnt] = this.gobjPlayerObjects[data.num];
			}
			break;

		case "AbilityChargeUp":
			// plus and minus are effectValue and effectValue2. Area 0 hits the current target.
			// Multi-target mode hits the next listed player and advances mTagAtkCnt, the same
			// counter the damage step uses. Otherwise all players are hit.
			int plus		= (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue;
			int minus		= (int)GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectValue2;
			if (GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectArea == 0)
			{
				this.gobjTarget.GetComponent<PlayerChara>().AddAbilityCharge(plus, minus);
			}
			else
			{
				// アニメーションがあったらその時点のターゲットに増減
				if (this.mIsMultiTarget == true)
				{	// この条件分岐は単体指定
					// ターゲット指定時に数が一致しているので大丈夫かなと
					this.gobjPlayerObjects[this.mTagAtkCnt].GetComponent<PlayerChara>().AddAbilityCharge(plus, minus);
					this.mTagAtkCnt++;
				}
				else
				{	// 全体
					GameObject[] gobj = BattleCommon.GetPlayerObjects(0);
					for (int i = 0; i < gobj.Length; i++)
					{
						gobj[i].GetComponent<PlayerChara>().AddAbilityCharge(plus, minus);
					}
				}
			}
			break;

		case "Reflecting":
			// Reflecting uses only the ability's effectTurn, with no value.
			this.SetParamDown(EnemyDebuffIcon.eType.Reflecting,
				              GameResData.enemy[this.mId].abilityData[abilityIndex].data.effectTurn,
				              0,
				              0);
			break;
			
		case "ShakeField":
			this.gobjEnemyController.GetComponent<EnemyController>().SetBgEffect(data.num);
			break;
			
		case "AllAnimEnd":
			this.gobjAttackBase.GetComponent<AttackEffectController>().SetAnimEnd();
			break;
			
		case "TargetDeath":
		case "SetTargetDeath":	// 単体
			// Area 1 kills every player through the player controller; any other area kills only
			// the current target.
			if (GameResData.enemy[mId].abilityData[abilityIndex].data.effectArea == 1)
			{
				BattleCommon.GetPlayerController().GetComponent<PlayerCharaController>().SetDeathAll(this.gameObject);
			}
			else
			{
				this.gobjTarget.GetComponent<PlayerChara>().SetDeath(this.gameObject, true);
			}
			break;

		case "Esuna":
			// Debuffs are cleared first so that BuffStateUpdate works out conditional buffs on the
			// new state.
			this.gobjBuffIcon.GetComponent<EnemyDebuffIcon>().ResetDebuff();
			this.BuffStateUpdate();
			break;
			
		case "SetMsgWindow":
			// A number of 0 or less is ignored, so no empty message window opens.
			if (data.num <= 0)
			{	// 空欄でメッセージウインドウを表示してしまう可能性があるため
				return;
			}
			
			BattleMsg.SetMsg(data.num, false, true);
			break;

		default:
			break;
		}
	}
	
	/// <summary>
	/// 単体攻撃回数を送信するスクリプトからの送信用。
	/// </summary>
	private void InitMultiTargetObject()
	{
		// Clears the targeting state so that SetTarget events and the damage step start counting
		// from 0.
		this.mIsMultiTarget = false;
		this.gobjPlayerObjects = null;
		this.mTagCnt = 0;
		this.mTagAtkCnt = 0;
	}

	private void SetTargetList(GameObject[] targetObjects)
	{
		// Supplies the list that SetTarget would otherwise fetch from BattleCommon.
		this.gobjPlayerObjects = targetObjects;
	}
}
