/*
 * Builds up to six enemies for one battle wave from the quest battle data. Each slot index is also
 * the GameResData.enemy index and the id given to Enemy.Initialize. Almost every other call
 * forwards a turn, operation, damage or buff step to each existing Enemy through the Enemies
 * iterator, which skips empty slots. A wipe is tracked in two stages. mIsEndFast is set as soon as
 * no enemy can still live (SetDead, AttackEndLifeCheck), and mIsEnd follows once every death
 * animation is done (Update) or right away in AttackEndLifeCheck. In co-op play,
 * SetMultiPhaseEntry closes this device's enemy queue or ends its phase.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1 バトル(ウェーブ)分の敵の生成と、敵全体への処理
/// </summary>
public class EnemyController : MonoBehaviour
{
	public const int ENEMY_MAX = 6;

	public bool mIsEnd;			// 全滅(演出後)
	public bool mIsEndFast;		// 全滅(確定)
	public GameObject gobjPlayer;		// PlayerCharaController
	public GameObject gobjBreakGauge;
	public GameObject gobjBattleBg;

	/// <summary>
	/// Indexed by slot. A null entry means the slot is empty in this wave.
	/// </summary>
	private GameObject[] gobjEnemys = new GameObject[ENEMY_MAX];
	private bool mIsInitEnd;
	private bool mIsInitialize;
	private bool mIsLockTarget;
	/// <summary>
	/// -1 means no enemy is locked. OnEnemyClick toggles this value.
	/// </summary>
	private int mLockTargetId = -1;
	private bool mIsScene = true;
	private bool mIsExaFever;
	private int mPaintCount;
	private int mAttackCount;

	public void Initialize()
	{
		mIsInitialize = true;
		mIsEnd = mIsEndFast = false;
		// Initialize only forgets the slots; it does not destroy objects. InitCharacter destroys
		// any that are left.
		for (int i = 0; i < ENEMY_MAX; i++) gobjEnemys[i] = null;
		// ダンジョンは戦闘が始まるまで敵がいない (開始を待たせない)
		mIsInitEnd = GameResData.questData.isChocoboDungeon;
	}

	public bool IsInitializeEnd(){ return mIsInitEnd; }
	public GameObject[] GetEnemyObject(){ return gobjEnemys; }

	/// <summary>
	/// Yields lazily in slot order. It skips null slots and objects without an Enemy, so callers
	/// never check for null.
	/// </summary>
	private IEnumerable<Enemy> Enemies()
	{
		foreach (GameObject o in gobjEnemys)
		{
			if (o == null) continue;
			Enemy e = o.GetComponent<Enemy>();
			if (e != null) yield return e;
		}
	}

	// 残っている敵の数
	public int GetMonsterNum()
	{
		int n = 0;
		// Counts the displayed live flag, not the Fast value decided earlier.
		foreach (Enemy e in Enemies()) if (e.mIsLive) n++;
		return n;
	}

	// 配置番号の位置
	public Vector3 GetSlotPosition(int posId)
	{
		// An unknown position id falls back to the origin instead of throwing.
		if (posId >= 0 && posId < GameResData.enemyPosData.Count)
		{
			return new Vector3(GameResData.enemyPosData[posId].x, GameResData.enemyPosData[posId].y, 0f);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// battleId のウェーブの敵を作る。GameResData.enemy をモンスターの値で埋め、Enemy を出す
	/// </summary>
	public void InitCharacter(int battleId)
	{
		// Cleared while the wave is built, so IsAddingWait reports true until the end of this
		// method.
		mIsInitEnd = false;
		mIsEnd = mIsEndFast = false;
		for (int i = 0; i < ENEMY_MAX; i++)
		{
			// Unity's Destroy takes effect at the end of the frame, so the old object can still
			// exist briefly after its slot is cleared.
			if (gobjEnemys[i] != null) Destroy(gobjEnemys[i]);
			gobjEnemys[i] = null;
			// GameResData.enemy can be shorter than six entries; slots beyond its length are only
			// cleared.
			if (i >= GameResData.enemy.Length) continue;	// デバッグ画面は 5 体分
			if (GameResData.enemy[i] == null) GameResData.enemy[i] = new GameResData.CharaStatus();
			// Every status entry starts disabled. SetStatus then replaces the entries for used
			// slots with new, enabled ones.
			GameResData.enemy[i].enable = false;
		}
		// If the battle data is missing or out of range, the wave finishes with no enemies, so the
		// caller does not wait.
		if (GameResData.questBattleData == null || battleId >= GameResData.questBattleData.Length)
		{
			mIsInitEnd = true;
			return;
		}
		GameResData.QuestBattleData bd = GameResData.questBattleData[battleId];
		GameObject[] players = gobjPlayer != null ? gobjPlayer.GetComponent<PlayerCharaController>().GetCharacterAll() : new GameObject[0];
		for (int j = 0; j < ENEMY_MAX; j++)
		{
			int enemyId = bd.enemyId[j];
			// An enemy id that is negative or out of range leaves this slot empty.
			if (enemyId < 0 || enemyId >= GameResData.questMonsterDataList.Count) continue;
			SetStatus(j, enemyId, bd.kind);
			// Saved values override the master values only when a saved max HP above 0 exists for
			// this slot.
			if (GameResData.questData.isResume && QuestResData.resumeBattle.monsterHpMax[j] > 0) ResumeStatus(j);
			gobjEnemys[j] = CreateEnemy(j, GetSlotPosition(bd.positionId[j]));
			// Initialize must come after SetStatus, because it reads GameResData.enemy[j].
			gobjEnemys[j].GetComponent<Enemy>().Initialize(j, gameObject, players);
		}
		mIsInitEnd = true;
	}

	// モンスターのパラメータを戦闘用ステータスに
	private void SetStatus(int slot, int enemyId, int kind)
	{
		GameResData.QuestMonsterParam mon = GameResData.questMonsterDataList[enemyId];
		GameResData.CharaStatus st = new GameResData.CharaStatus();
		st.enable = true;
		st.masterId = mon.grapId;
		st.kind = kind;
		st.maxHp = mon.maxHp;
		// An HP of 0 or less means full HP; otherwise HP is capped at max. For example, hp 1500
		// with max 1000 gives 1000.
		st.hp = mon.hp > 0 ? Mathf.Min(mon.hp, mon.maxHp) : mon.maxHp;
		st.def = mon.def;
		st.mdef = mon.mdef;
		// def_rate is a percentage: 80 gives 0.8, and 0 or less gives 1.
		st.defOpt = mon.def_rate > 0 ? mon.def_rate / 100f : 1f;
		st.debuffRate = 1f;
		// Attack stays at its default unless the monster master has an entry for grapId.
		if (MasterData.UnitMonsterData != null && MasterData.UnitMonsterData.ContainsKey(mon.grapId))
		{
			st.atk = MasterData.UnitMonsterData[mon.grapId].Atk;
		}
		// Writes into the status's own attribute arrays; ParseAttr does nothing if an array is
		// null.
		ParseAttr(mon.weakData, st.weakAttribute);
		ParseAttr(mon.resistData, st.resistAttribute);
		st.operationData = CreateOperationList(mon.grapId);
		GameResData.enemy[slot] = st;
	}

	// 再開: QuestMain.QuestDataSave が保存したそのウェーブの残りHPと行動の数
	private void ResumeStatus(int slot)
	{
		GameResData.CharaStatus st = GameResData.enemy[slot];
		st.maxHp = QuestResData.resumeBattle.monsterHpMax[slot];
		// Saved HP is capped at the saved max HP.
		st.hp = Mathf.Min(QuestResData.resumeBattle.monsterHp[slot], st.maxHp);
		st.actCount = QuestResData.resumeBattle.monsterActCnt[slot];
		st.invocCount = QuestResData.resumeBattle.monsterInvocCnt[slot];
	}

	// "1,0,0,..." の属性並び
	private static void ParseAttr(string data, int[] attr)
	{
		if (string.IsNullOrEmpty(data) || attr == null) return;
		string[] s = data.Split(',');
		// Stops at the shorter of the two lengths. Entries that are not numbers leave their slot
		// unchanged: "1, x,2" into a two-element array sets attr[0] to 1 and leaves attr[1] as it
		// was.
		for (int i = 0; i < s.Length && i < attr.Length; i++)
		{
			int v;
			if (int.TryParse(s[i].Trim(), out v)) attr[i] = v;
		}
	}

	// マスターの行動(オペレーション)行をモンスター分集める
	public static List<GameResData.CharaOperation> CreateOperationList(int monsterId)
	{
		List<GameResData.CharaOperation> list = new List<GameResData.CharaOperation>();
		if (MasterData.UnitMonsterOperationData == null) return list;
		// Scans every operation row and keeps those for this monster. They are listed in the
		// dictionary's enumeration order.
		foreach (m_unit_monster_operation row in MasterData.UnitMonsterOperationData.Values)
		{
			if (row.MonsterId != monsterId) continue;
			GameResData.CharaOperation op = new GameResData.CharaOperation();
			op.masterId = row.Id;
			op.inId = (Define.eCharaOpIn)row.InId;
			// Null scripts become empty strings, so later code can read them without checking for
			// null.
			op.inScript = row.InScript ?? string.Empty;
			op.outId = (Define.eCharaOpOut)row.OutId;
			op.outScript = row.OutScript ?? string.Empty;
			op.lockScript = row.LockScript ?? string.Empty;
			op.unlockScript = row.UnlockScript ?? string.Empty;
			op.overrideScript = row.OverrideScript ?? string.Empty;
			op.validNum = row.ValidNum;
			// Starts equal to validNum, keeping the original count beside the one that changes.
			op.validNumMax = row.ValidNum;
			op.continueLock = row.ContinueLock;
			op.missionFlag = row.MissionFlag;
			list.Add(op);
		}
		return list;
	}

	// 敵 1 体分のオブジェクト (表示部品は子に作る)
	private GameObject CreateEnemy(int slot, Vector3 pos)
	{
		// Enemy and BattleCharaCommon share one object, so each can find the other with
		// GetComponent.
		GameObject obj = new GameObject("Enemy" + slot);
		obj.transform.parent = transform;
		obj.transform.localPosition = pos;
		Enemy enemy = obj.AddComponent<Enemy>();
		obj.AddComponent<BattleCharaCommon>();
		enemy.gobjEnemy = obj;
		enemy.gobjBreakGauge = gobjBreakGauge;
		enemy.gobjHpGauge = Child(obj, "HpGauge", typeof(CharaHpGauge));
		enemy.gobjTurnGauge = Child(obj, "TurnGauge", typeof(EnemyTurnGauge));
		enemy.gobjBuffIcon = Child(obj, "BuffIcon", typeof(EnemyDebuffIcon));
		enemy.gobjAttackBase = Child(obj, "AttackBase", typeof(AttackEffectController));
		enemy.gobjStateHitEffect = Child(obj, "StateHitEffect", typeof(StateHitEffectController));
		enemy.gobjDeathEffect = Child(obj, "DeathEffect", null);
		enemy.gobjHate = Child(obj, "Hate", null);
		enemy.gobjInvincibleEffect = Child(obj, "Invincible", null);
		enemy.gobjProtectEffect = Child(obj, "Protect", null);
		// Effect children start hidden.
		enemy.gobjDeathEffect.SetActive(false);
		enemy.gobjHate.SetActive(false);
		enemy.gobjInvincibleEffect.SetActive(false);
		enemy.gobjProtectEffect.SetActive(false);
		// The HP gauge is filled from the status written by SetStatus or ResumeStatus.
		enemy.gobjHpGauge.GetComponent<CharaHpGauge>().Initialize((int)GameResData.enemy[slot].hp, (int)GameResData.enemy[slot].maxHp);
		return obj;
	}

	private static GameObject Child(GameObject parent, string name, System.Type comp)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent.transform;
		o.transform.localPosition = Vector3.zero;
		if (comp != null) o.AddComponent(comp);
		return o;
	}

	//==================================================
	// 生死
	//==================================================

	// 敵が死んだ (確定): 全滅を判定する
	public void SetDead(int id, bool isFast)
	{
		// The wave is wiped once no enemy is alive by the Fast value and none is waiting to
		// revive. The enemy that just died is counted too.
		bool isAll = true;
		foreach (Enemy e in Enemies())
		{
			if (e.mIsLiveFast || e.mIsDeadRevival) isAll = false;
		}
		if (isAll) mIsEndFast = true;
		foreach (Enemy e in Enemies())
		{
			// Every other enemy gets the chance to react to this death through its operations.
			if (e.GetId() != id) e.UpdateOperation_EnemyDead(gobjEnemys);
		}
	}

	public void PlayDeadSe(){ SoundDrv.PlaySe("se1051"); }

	public bool IsLiveFastOrNotEndAction()
	{
		// True if any enemy is still alive by the Fast value or has not finished its final action.
		foreach (Enemy e in Enemies()) if (e.IsLiveFastOrNotEndAction()) return true;
		return false;
	}

	public bool IsDeadRevival()
	{
		foreach (Enemy e in Enemies()) if (e.mIsDeadRevival) return true;
		return false;
	}

	// 全滅が確定し、みな死亡の演出を終えたら全滅 (演出後)
	void Update()
	{
		// Waits only after the Fast wipe and stops checking once mIsEnd is set.
		if (!mIsEndFast || mIsEnd) return;
		foreach (Enemy e in Enemies())
		{
			// Any enemy that is alive, waiting to revive or still playing its death delays the end
			// until a later frame.
			if (e.mIsLive || e.mIsDeadRevival || !e.mIsEnd) return;
		}
		mIsEnd = true;
	}

	// 攻撃後: 全滅していれば終わり
	public void AttackEndLifeCheck()
	{
		// Each enemy updates its own state first, so the loop below sees the results.
		foreach (Enemy e in Enemies()) e.AttackEndLifeCheck();
		bool isLive = false;
		foreach (Enemy e in Enemies()) if (e.mIsLive || e.mIsDeadRevival) isLive = true;
		// Sets both flags at once, skipping the wait for death animations that Update would do.
		if (!isLive)
		{
			mIsEndFast = true;
			mIsEnd = true;
		}
	}

	public void PremDeadCheck()
	{
		// Each enemy handles any death request before the wipe check runs.
		foreach (Enemy e in Enemies()) e.DeadReqCheck();
		AttackEndLifeCheck();
	}

	public bool IsEnemyAnimEnd()
	{
		foreach (Enemy e in Enemies()) if (e.IsAnimPlay()) return false;
		return true;
	}

	// 敵を出している途中 (ウェーブの生成が終わるまで) はターンの終わりを待たせる
	public bool IsAddingWait(){ return mIsInitialize && !mIsInitEnd; }
	/// <summary>
	/// True while some enemy's special attack has not finished its action.
	/// </summary>
	public bool IsPlayAbility(){ foreach (Enemy e in Enemies()) if (e.mIsSpAttack && !e.mIsEndAction) return true; return false; }

	// 残り HP 割合が param% 以下の敵がいるか
	public bool IsHpRateMonsterActive(int param)
	{
		// The enemy's rate is multiplied by 100 before the comparison; a rate of 0.25 gives 25,
		// which matches param 30.
		foreach (Enemy e in Enemies()) if (e.mIsLive && e.GetHpRate() * 100f <= param) return true;
		return false;
	}

	//==================================================
	// ターン
	//==================================================

	// 戦闘開始
	public void SetBattleStart()
	{
		foreach (Enemy e in Enemies()) e.SetInitGaugeCount();
	}

	public void SetBattlePhaseStart()
	{
		foreach (Enemy e in Enemies()) e.UpdateOperation_Init();
	}

	public void BattleStartOperation()
	{
		foreach (Enemy e in Enemies()) e.UpdateOperation_BattleStart();
	}

	// 敵の行動順を積む: ゲージの回った敵がオペレーションに従って、無ければ通常攻撃
	public void EntryAttackTurnList()
	{
		foreach (Enemy e in Enemies())
		{
			// Dead and transparent enemies are skipped.
			if (!e.mIsLive || e.mIsTransparency) continue;
			// If an enabled operation queues this enemy's action, the normal attack is not added.
			if (e.IsEnabledOperation() && e.UpdateOperation_AttackEntry(gobjEnemys, e.IsTurnAbility())) continue;
			BattleCommon.EntryBattleController(e.gameObject, null, BattleController.ActionType.attack);
			// 協力: 攻撃も 1 件ずつ敵の列に積む (オペレーションは Enemy が積む)
			if (GameResData.questData.isMulti) PffMultiPlay.PffmpManager.GetPffmpManager().AddQueueEnemy(PffMultiPlay.PffmpManager.MyPlayerID, e.GetId());
		}
		// Runs once, after every enemy has been queued.
		if (GameResData.questData.isMulti) SetMultiPhaseEntry();
	}

	// 協力: この端末の敵の行動 (敵の列) を印 (multiNext) で締めて動かす。行動が無ければこの端末のフェーズを終える
	public void SetMultiPhaseEntry()
	{
		PffMultiPlay.PffmpManager pffmp = PffMultiPlay.PffmpManager.GetPffmpManager();
		// The multiNext action and an extra queue entry with id 0 mark the end of this device's
		// batch before the controller starts.
		if (pffmp.CountLocalQueueEnemy > 0)
		{
			BattleCommon.EntryBattleController(null, null, BattleController.ActionType.multiNext, 1f, null);
			pffmp.AddQueueEnemy(pffmp.myPlayerID, 0);
			BattleCommon.StartBattleController();
		}
		else
		{
			// With nothing queued, this device's phase ends straight away.
			pffmp.ClearActiveClient();
			pffmp.SetPhaseEnd(pffmp.myPlayerID);
		}
	}

	// ターン経過
	public void AddTurn()
	{
		foreach (Enemy e in Enemies()) e.AddGaugeTurn();
	}

	public void TurnStateUpdate(){ foreach (Enemy e in Enemies()) e.TurnStateUpdate(); }
	/// <summary>
	/// In co-op play, the turn-end operations are followed by closing or ending this device's phase
	/// as well.
	/// </summary>
	public void TurnEndOperation(){ foreach (Enemy e in Enemies()) e.UpdateOperation_TurnEnd(gobjEnemys); if (GameResData.questData.isMulti) SetMultiPhaseEntry(); }
	public void TurnEndLateOperation(){ foreach (Enemy e in Enemies()) e.UpdateOperation_TurnEndLate(gobjEnemys); }
	public void SetEndPhase(){ foreach (Enemy e in Enemies()) e.SetEndPhase(); }
	public bool IsEndPhaseEnd(){ foreach (Enemy e in Enemies()) if (!e.IsEndPhaseEnd()) return false; return true; }
	public void TurnEndUpdate(){ foreach (Enemy e in Enemies()) e.UpdateOperation_TurnStart(gobjEnemys); }
	public void SetBattleNextStatus(){ foreach (Enemy e in Enemies()) e.BuffStateUpdate(); }
	public void UpdateOperationElsMonster(int id)
	{
		// Every enemy except the damaged one (id) runs its reaction to another monster's damage.
		foreach (Enemy e in Enemies()) if (e.GetId() != id) e.UpdateOperation_DamageFast_ElsMonster(gobjEnemys, id);
	}

	public void CheckPremiumSkillOp(int masterId){ foreach (Enemy e in Enemies()) e.UpdateOperation_PremiumSkill(masterId); }
	public void CheckJobSkillOp(int skillListId, int skillId, GameObject playObject)
	{
		foreach (Enemy e in Enemies())
		{
			e.UpdateOperation_JobSkill(skillId, playObject);
			e.UpdateOperation_JobSkillKind(skillListId, playObject);
		}
	}

	//==================================================
	// 全体への効果
	//==================================================

	public void SetDamageAll(int damage, int rate, bool isDead)
	{
		foreach (Enemy e in Enemies())
		{
			if (!e.mIsLiveFast) continue;
			// isDead ignores damage and rate and kills each enemy that is alive by the Fast value.
			if (isDead) { e.SetInstantDead(); continue; }
			// A positive rate is a percentage of max HP: max 5000 at rate 10 deals 500. Otherwise
			// the fixed damage is used.
			int d = rate > 0 ? (int)(e.GetHpMax() * rate / 100f) : damage;
			e.SetDamageFast(d, null, DamageController.eDamageResultType.normal);
			e.SetDamage(d, DamageController.eDamageResultType.normal, false, true);
		}
	}

	public void SetHealAll(int num){ foreach (Enemy e in Enemies()) if (e.mIsLive) e.SetHeal(num); }

	public void SetParamDownAll(EnemyDebuffIcon.eType type, int turn, int count, int param0, int param1)
	{
		foreach (Enemy e in Enemies())
		{
			if (!e.mIsLive) continue;
			// The same call applies buff or debuff depending on the type.
			if (EnemyDebuffIcon.IsBuffType(type)) e.SetParamUp(type, turn, count, param0, param1);
			else e.SetParamDown(type, turn, count, param0, param1);
		}
	}

	public void AddDebuffTurn(int turn)
	{
		foreach (Enemy e in Enemies())
		{
			foreach (EnemyDebuffIcon.IconData d in e.GetDebuffData())
			{
				// Extends only debuff icons that still have turns left; buffs and icons at 0 turns
				// are untouched.
				if (!EnemyDebuffIcon.IsBuffType(d.type) && d.turn > 0) d.turn += turn;
			}
		}
	}

	public void ResetDebuffAll(){ foreach (Enemy e in Enemies()) e.ResetBuff(); }
	public void ResetElsShootOverlaid(int id){ foreach (Enemy e in Enemies()) if (e.GetId() != id) e.ResetShootOverlaid(); }
	public void SkillReset(){ foreach (Enemy e in Enemies()) e.SkillReset(); }
	/// <summary>
	/// Also zeros the attack count, which SkillReset leaves alone.
	/// </summary>
	public void ExaSkillReset(){ SkillReset(); mAttackCount = 0; }
	public void ResetHp(){ foreach (Enemy e in Enemies()) e.ResetHp(); }
	/// <summary>
	/// Every enemy's turn gauge is reset regardless of isInit.
	/// </summary>
	public void ResetGauge(bool isInit){ foreach (Enemy e in Enemies()) e.ResetTurnGauge(); }
	public void ResetAction(){ foreach (Enemy e in Enemies()) e.TurnReset(); }
	public void PlayerDie(){ ResetAction(); }
	public void AddAttackCount(int count){ mAttackCount += count; }
	public void AddPaintCount(){ mPaintCount++; }
	public void SetDebugEnemyDebuff(EnemyDebuffIcon.eType type){ foreach (Enemy e in Enemies()) e.SetParamDown(type, 3); }
	/// <summary>
	/// DontRequireReceiver means nothing happens if the background has no SetBgEffect handler.
	/// </summary>
	public void SetBgEffect(int num){ if (gobjBattleBg != null) gobjBattleBg.SendMessage("SetBgEffect", num, SendMessageOptions.DontRequireReceiver); }

	// 表示
	public void SetScene(bool isEnable)
	{
		mIsScene = isEnable;
		foreach (GameObject o in gobjEnemys)
		{
			if (o == null) continue;
			Enemy e = o.GetComponent<Enemy>();
			// Live enemies stay (targets of the abilities used between turns); a dying one stays
			// until its death has played out (its Update ends it).
			o.SetActive(e.IsLiveOrTransparencyOrDeadRevival() || !e.mIsEnd);
		}
	}
	public void SetEnemyInOut(bool isIn){ SetScene(isIn); }
	/// <summary>
	/// Unlike SetScene, this hides or shows every slot without regard to life.
	/// </summary>
	public void SetOutAll(bool isOut){ foreach (GameObject o in gobjEnemys) if (o != null) o.SetActive(!isOut); }
	public void SetExaFeverStat(bool isFever){ mIsExaFever = isFever; }

	// ターゲット選択
	public void SetLockTargetClick(bool isLock){ mIsLockTarget = isLock; }
	public void OnEnemyClick(int id, bool isLock)
	{
		TargetLock cursor = FindObjectOfType<TargetLock>();
		// Clicking the locked enemy again clears the lock. The id is stored even when no cursor
		// exists.
		mLockTargetId = (mLockTargetId == id) ? -1 : id;
		if (cursor == null) return;
		// The cursor is removed when the lock is cleared or the slot is empty.
		if (mLockTargetId == -1 || gobjEnemys[id] == null) cursor.OutTarget();
		else cursor.SetTarget(gobjEnemys[id], id, GameResData.enemy[id].gsize, true);
	}

	// 状態異常の控え (敵の番号ごと)
	private static Dictionary<int, EnemyDebuffIcon.IconData[]> s_debuffSave = new Dictionary<int, EnemyDebuffIcon.IconData[]>();
	public static EnemyDebuffIcon.IconData[] GetSavedDebuff(int id){ EnemyDebuffIcon.IconData[] d; return s_debuffSave.TryGetValue(id, out d) ? d : null; }

	public void SaveDebuffData()
	{
		// Cleared first, so slots without an enemy now have no saved entry and GetSavedDebuff
		// returns null for them.
		s_debuffSave.Clear();
		foreach (Enemy e in Enemies()) s_debuffSave[e.GetId()] = e.GetDebuffData();
	}
	public void SaveExaDebuffData(){ SaveDebuffData(); }
}
