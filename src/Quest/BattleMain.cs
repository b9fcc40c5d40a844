/*
 * Builds the quest battle screen from named parts on demand and passes QuestMain's turn, puzzle
 * and scene requests to BattleController, PlayerCharaController, EnemyController and the other
 * parts. Part maps a name through s_alias to one cached GameObject per key, creating it with the
 * components that s_partType lists by type name. Wire uses reflection to fill a component's empty
 * GameObject fields with those shared parts, or with new per-character children taken from
 * s_charaPartType. Initialize runs Build once, sets the global party and memento data, then starts
 * BattleCommon and BattleController, and the other public methods rely on the parts it made. Most
 * helpers look their component up again on every call instead of keeping it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 戦闘の窓口: クエスト画面の戦闘部品を組み立てて繋ぎ、QuestMain からの要求を
/// BattleController / PlayerCharaController / EnemyController に渡す。
/// BattleController と BattleMsg と同じオブジェクトに付く
/// </summary>
public class BattleMain : MonoBehaviour
{
	// 部品名 → 付ける部品 (型名。同じ名前のオブジェクトは 1 つだけ作って共有する)
	private static readonly Dictionary<string, string[]> s_partType = new Dictionary<string, string[]>()
	{
		{ "gobjBattleMain", new[] { "BattleMain", "BattleController", "BattleMsg" } },
		{ "gobjQuestMain", new[] { "QuestMain" } },
		{ "gobjPlayer", new[] { "PlayerCharaController" } },
		{ "gobjEnemy", new[] { "EnemyController" } },
		{ "gobjMsgWindow", new[] { "MsgWindow" } },
		{ "gobjDamageController", new[] { "DamageController" } },
		{ "gobjRecoveryController", new[] { "RecoveryController" } },
		{ "gobjBreakGauge", new[] { "BreakGauge" } },
		{ "gobjBattleBg", new[] { "BattleBgController" } },
		{ "gobjBgController", new[] { "PictBgController" } },
		{ "gobjSupportMemoria", new[] { "SupportCharaListController" } },
		{ "gobjOtherParty", new[] { "OtherPartyInfo" } },
		{ "gobjAttrCharaController", new[] { "AttrCharaController" } },
		{ "gobjAbiStateController", new[] { "AbilityStateController" } },
		{ "gobjMagicComboController", new[] { "MagicComboController", "AttackEffectController" } },
		{ "gobjSupportController", new[] { "SupportCharaController" } },
		{ "gobjHpController", new[] { "HpController" } },
		{ "gobjPotionEffect", new[] { "PotionEffect" } },
		{ "gobjCharaWindow", new[] { "CharaWindow" } },
		{ "gobjAbilityPanel", new[] { "AbilityPanelController" } },
		{ "gobjShareAbility", new[] { "AttackEffectController" } },
		{ "gobjNextQuestion", new[] { "NextQuestion" } },
		{ "gobjGameOver", new[] { "GameOver" } },
		{ "gobjBlackMaskHalf", new[] { "BlackMask" } },
		{ "gobjClearText", new[] { "MenuQuestStartTextController", "BlackMask" } },
		{ "gobjGiveupScene", new[] { "GiveupWindow" } },
		{ "gobjTimeupScene", new[] { "ExaContinueWindow" } },
		{ "gobjExaTimer", new[] { "ExaTimer" } },
		{ "gobjExaChain", new[] { "ExaChain" } },
		{ "gobjSafeAreaMask", new[] { "BattleSafeAreaMask" } },
		{ "gobjLcokCursor", new[] { "TargetLock" } },
		{ "gobjCompEffect", new[] { "PrsCompEffect", "UnityEngine.Animation, Stubs" } },
		{ "gobjOptimaBtn", new[] { "Memento" } },
		{ "gobjInput", new[] { "PrsInput" } },
		{ "gobjMenuBtn", new[] { "UnityEngine.BoxCollider, Stubs", "UIButton, Stubs", "UIButtonMessage, Stubs" } },
		{ "gobjMultiTimer", new[] { "UILabel, Stubs" } },
		{ "gobjBreak", new[] { "Script_SpriteStudio_Root, Stubs" } },
		{ "gobjExaSuccess", new[] { "Script_SpriteStudio_Root, Stubs" } },
		{ "gobjFloorClear", new[] { "Quest_FloorClear" } },
		{ "gobjBonusFloorClear", new[] { "Quest_BonusFloorClear" } },
		{ "gobjChocoboLvUp", new[] { "ChocoboLvUpController" } },
	};

	// 型名から部品を付ける (無い型は付けない)
	private static void AddParts(GameObject obj, string[] typeNames)
	{
		// A null list adds nothing; otherwise each type name that resolves is added at most once.
		if (typeNames == null) return;
		foreach (string n in typeNames)
		{
			// Type.GetType finds a plain name only in the calling assembly or the core library,
			// and a name with a trailing assembly, such as "UILabel, Stubs", in that assembly; a
			// name it cannot resolve gives null and is skipped without error.
			Type t = Type.GetType(n);
			// A component already on the object is not added again, so AddParts can run twice on
			// one object, as Build does for gobjBattleMain and gobjQuestMain.
			if (t != null && obj.GetComponent(t) == null) obj.AddComponent(t);
		}
	}

	// 同じ部品の別名
	private static readonly Dictionary<string, string> s_alias = new Dictionary<string, string>()
	{
		{ "gobjPlayerCharaController", "gobjPlayer" },
		{ "gobjPlayerController", "gobjPlayer" },
		{ "gobjEnemyCharaController", "gobjEnemy" },
		{ "gobjEnemyController", "gobjEnemy" },
		{ "gobjAttrChara", "gobjAttrCharaController" },
	};

	// キャラ 1 人分の部品 (キャラの子に作る)
	private static readonly Dictionary<string, Type> s_charaPartType = new Dictionary<string, Type>()
	{
		{ "gobjCharaPosition", typeof(CharaMgr) },
		{ "gobjAttackEffect", typeof(AttackEffectController) },
		{ "gobjJobSkill", typeof(JobSkillController) },
		{ "gobjPremiumSkill", typeof(JobSkillController) },
		{ "gobjSkillName", typeof(PlayerJobSkill) },
		{ "gobjSkillBonus", typeof(PlayerJobSkillBonus) },
		{ "gobjAbilityCharge", typeof(ChargeAbility) },
		{ "gobjDebuffController", typeof(PlayerCharaDebuffController) },
		{ "gobjStateHitEffect", typeof(StateHitEffectController) },
		{ "gobjCriticalEffect", typeof(CriticalEffect) },
	};

	/// <summary>
	/// Cache of shared parts keyed by the name after s_alias, so "gobjPlayerController" and
	/// "gobjPlayer" share one entry; only Part and Register write it.
	/// </summary>
	private Dictionary<string, GameObject> mParts = new Dictionary<string, GameObject>();
	/// <summary>
	/// Set before Build runs, so a second Initialize returns at once.
	/// </summary>
	private bool mIsInitialize;
	private bool mIsBossEffect;
	private bool mIsInvulnerability;
	/// <summary>
	/// Starts true so InputCheck turns the lower buttons back on until SceneEnable(false, ...)
	/// clears it.
	/// </summary>
	private bool mIsSceneEnable = true;
	private int mDarknessCount;
	/// <summary>
	/// Set by SingCheck and kept only while Player().SingAction() keeps returning true in
	/// IsPlaySing.
	/// </summary>
	private bool mIsSing;

	/// <summary>
	/// These look the component up on every call; the three that go through Part create a bare part
	/// if Build has not run yet.
	/// </summary>
	private BattleController Battle(){ return gameObject.GetComponent<BattleController>(); }
	private PlayerCharaController Player(){ return Part("gobjPlayer").GetComponent<PlayerCharaController>(); }
	private EnemyController EnemyCtrl(){ return Part("gobjEnemy").GetComponent<EnemyController>(); }
	private QuestMain Quest(){ return Part("gobjQuestMain").GetComponent<QuestMain>(); }

	//==================================================
	// 組み立て
	//==================================================

	// 部品を取る (無ければ作る)
	public GameObject Part(string name)
	{
		// An alias first becomes its main key, e.g. "gobjEnemyController" becomes "gobjEnemy", so
		// both names reach the same object.
		string key = s_alias.ContainsKey(name) ? s_alias[name] : name;
		GameObject obj;
		// Unity's null check is also true for a destroyed GameObject, so a part destroyed
		// elsewhere is made again rather than returned.
		if (mParts.TryGetValue(key, out obj) && obj != null) return obj;
		// The object's name drops the "gobj" prefix: "gobjHpController" becomes "HpController".
		obj = new GameObject(key.StartsWith("gobj") ? key.Substring(4) : key);
		// New parts sit beside BattleMain under its parent, or under BattleMain itself when it is
		// at the root.
		obj.transform.parent = transform.parent != null ? transform.parent : transform;
		string[] types;
		// A name with no entry in s_partType yields an empty GameObject that is still cached.
		if (s_partType.TryGetValue(key, out types)) AddParts(obj, types);
		mParts[key] = obj;
		return obj;
	}

	// 既にある部品を登録する (場面の根が持っているもの)
	public void Register(string name, GameObject obj)
	{
		// A null object is ignored and leaves any earlier entry; a non-null one replaces the
		// cached part for that key.
		if (obj != null) mParts[s_alias.ContainsKey(name) ? s_alias[name] : name] = obj;
	}

	// 部品の空いている GameObject 欄を埋める
	private void Wire(Component comp, Dictionary<string, Type> local)
	{
		// Walks from the concrete type up through its bases and stops before MonoBehaviour;
		// DeclaredOnly makes each level list just its own fields, so private fields of base
		// classes are reached once each.
		for (Type t = comp.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.FieldType != typeof(GameObject)) continue;
				// Only fields Unity serializes are filled: public ones or ones marked
				// SerializeField.
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				GameObject now = f.GetValue(comp) as GameObject;
				// A field already holding an object whose isPlaceholder is false is left as it is.
				if (now != null && !now.isPlaceholder) continue;
				GameObject obj;
				Type lt;
				// With a table, a field named in it gets a new child of the component carrying the
				// listed type, e.g. gobjJobSkill becomes a child "JobSkill" with
				// JobSkillController, so each character owns its own.
				if (local != null && local.TryGetValue(f.Name, out lt))
				{
					// Substring(4) drops the "gobj" prefix, so every key in the table must be at
					// least four characters long.
					obj = new GameObject(f.Name.Substring(4));
					obj.transform.parent = comp.transform;
					if (lt != null) obj.AddComponent(lt);
				}
				else if (now != null && local != null)
				{
					// With a table, a field that still holds an isPlaceholder object and is not in
					// the table keeps it; only empty fields fall through to the shared parts.
					continue;
				}
				else
				{
					// The field name picks the shared part, e.g. a field gobjBreakGauge receives
					// Part("gobjBreakGauge").
					obj = Part(f.Name);
				}
				f.SetValue(comp, obj);
			}
		}
	}

	// 画面の部品を組んで繋ぐ
	private void Build()
	{
		// Registering itself makes Part("gobjBattleMain") return this object, and AddParts then
		// adds BattleController and BattleMsg here.
		Register("gobjBattleMain", gameObject);
		AddParts(gameObject, s_partType["gobjBattleMain"]);
		// 場面の根 (QuestInitialize) が持つクエスト運営オブジェクトを共有する
		QuestInitialize qi = FindObjectOfType<QuestInitialize>();
		if (qi != null)
		{
			Register("gobjQuestInitialize", qi.gameObject);
			if (qi.gobjQuestMain != null) Register("gobjQuestMain", qi.gobjQuestMain);
			// 起動役 (QuestInitialize) は終わると自分を隠すので、戦闘とクエスト運営はその下に置かない
			if (transform.parent == qi.transform) transform.parent = null;
			// QuestMain is moved only when it is a direct child of QuestInitialize, and it goes
			// under BattleMain.
			if (qi.gobjQuestMain != null && qi.gobjQuestMain.transform.parent == qi.transform) qi.gobjQuestMain.transform.parent = transform;
		}
		// Makes sure a QuestMain component exists, whether the object came from QuestInitialize or
		// Part has just created it.
		AddParts(Part("gobjQuestMain"), s_partType["gobjQuestMain"]);
		// An object named "AttributeChara" in the scene is reused; otherwise the created part is
		// given that name, so later lookups by that name find it.
		GameObject attr = GameObject.Find("AttributeChara");
		if (attr != null) Register("gobjAttrCharaController", attr);
		else Part("gobjAttrCharaController").name = "AttributeChara";
		// A "BaseLeftTop" sprite is made under BattleMain only when the scene has no object of
		// that name.
		if (GameObject.Find("BaseLeftTop") == null)
		{
			GameObject blt = new GameObject("BaseLeftTop");
			blt.transform.parent = transform;
			blt.AddComponent<UISlicedSprite>();
		}

		// Each Wire may create parts through Part, so after these calls every empty GameObject
		// field of these components points at a shared part.
		Wire(Battle(), null);
		Wire(Quest(), null);
		Wire(Player(), null);
		// BattleCommon is added when missing because Initialize later fetches it with GetComponent
		// and calls its Initialize.
		Wire(gameObject.GetComponent<BattleCommon>() ?? gameObject.AddComponent<BattleCommon>(), null);
		Wire(Part("gobjHpController").GetComponent<HpController>(), null);
		Wire(Part("gobjGameOver").GetComponent<GameOver>(), null);
		Wire(Part("gobjAttrCharaController").GetComponent<AttrCharaController>(), null);
		// メニューボタン: 押すと QuestMain のポーズメニュー (降参の窓)
		Part("gobjMenuBtn").GetComponent<UIButtonMessage>().target = Part("gobjQuestMain");
		Part("gobjMenuBtn").GetComponent<UIButtonMessage>().functionName = "OnPauseMenu";
		Wire(Part("gobjGiveupScene").GetComponent<GiveupWindow>(), null);
		EnemyController ec = EnemyCtrl();
		// 敵の置き場の子は敵だけ (欄の仮置きは捨てる: 子は敵として数えられる)
		for (int i = ec.transform.childCount - 1; i >= 0; i--)
		{
			// Counting down keeps the indices of the remaining children valid while
			// DestroyImmediate removes them one at a time.
			if (ec.transform.GetChild(i).gameObject.isPlaceholder) DestroyImmediate(ec.transform.GetChild(i).gameObject);
		}
		// These three fields are set directly rather than through Wire, so they always receive the
		// shared parts even when already filled.
		ec.gobjPlayer = Part("gobjPlayer");
		ec.gobjBreakGauge = Part("gobjBreakGauge");
		ec.gobjBattleBg = Part("gobjBattleBg");
		// メッセージ窓のアイコン (1 行に最大 6 個)
		MsgWindow msg = Part("gobjMsgWindow").GetComponent<MsgWindow>();
		// Six icons are made only when the array is null; an existing array is kept whatever its
		// length.
		if (msg.gobjIcon == null)
		{
			msg.gobjIcon = new GameObject[6];
			for (int i = 0; i < msg.gobjIcon.Length; i++)
			{
				msg.gobjIcon[i] = new GameObject("Icon" + i);
				msg.gobjIcon[i].transform.parent = msg.transform;
				msg.gobjIcon[i].AddComponent<UISprite>();
			}
		}
		// 文字 (窓の子のラベル: 「ぜんめつした」など)
		if (msg.GetComponentInChildren<UILabel>(true) == null)
		{
			// Made only when no UILabel exists under the window, and inactive labels count as
			// well.
			msg.gobjMessage = new GameObject("Message");
			msg.gobjMessage.transform.parent = msg.transform;
			msg.gobjMessage.AddComponent<UILabel>();
		}

		// 味方キャラの元 (PlayerCharaController が複製する)
		PlayerCharaController pc = Player();
		// gobjCopyBase must already be filled, which Wire(Player()) above does; the template
		// character is built only when none exists under it.
		if (pc.gobjCopyBase.GetComponentInChildren<PlayerChara>() == null)
		{
			GameObject chara = new GameObject("PlayerChara");
			chara.transform.parent = pc.gobjCopyBase.transform;
			PlayerChara pchara = chara.AddComponent<PlayerChara>();
			chara.AddComponent<BattleCharaCommon>();
			// These are set before Wire, which then skips them as long as their objects'
			// isPlaceholder is false, and fills the remaining fields.
			pchara.gobjPlayerController = Part("gobjPlayer");
			pchara.gobjEnemyController = Part("gobjEnemy");
			pchara.gobjBreakGauge = Part("gobjBreakGauge");
			// Fields named in s_charaPartType become children of this character, such as
			// gobjCharaPosition with CharaMgr; the other empty fields get the shared parts.
			Wire(pchara, s_charaPartType);
			// キャラの体 (Chara_Basic の制御プレハブ): 動作 (PlayerChara.EAnim 順) とその鍵 (攻撃の Damage など) は体のアニメーションが持つ
			GameObject body = (GameObject)Instantiate(Resources.Load("Character/Chara_Basic_Control"));
			// gobjCharaPosition exists only because the Wire call above created it from
			// s_charaPartType.
			body.transform.parent = pchara.gobjCharaPosition.transform;
			pchara.gobjCharaPosition.AddComponent<BoxCollider>();
			// The loaded body becomes the one and only entry of the animation list.
			pchara.gobjCharaPosition.GetComponent<CharaMgr>().gobjAnimList = new GameObject[] { body };
		}
	}

	public void Initialize()
	{
		// Repeated calls return at once, so Build and the memento setup run once per BattleMain.
		if (mIsInitialize) return;
		mIsInitialize = true;
		Build();
		// クエストの戦闘: 5 枠 (ゲスト込み) を並べ、通常攻撃の動作を流す
		GameResData.partyNum = GameResData.PLAYER_MAX;
		GameResData.isBasicAttack = true;
		// 今のメメント: 再開なら保存した型、ほかは最初の型。値はメメントの表 (マスターの 1..4 が型 0..3)
		Define.eMemento type = GameResData.questData.isResume ? (Define.eMemento)QuestResData.resumeBattle.Memento : Define.eMemento.power;
		QuestResData.memento = new QuestResData.MementoData();
		QuestResData.memento.type = type;
		m_battle_memento master;
		// If the table is null or the key is missing, the memento keeps the defaults of a new
		// MementoData.
		if (MasterData.BattleMementoData != null && MasterData.BattleMementoData.TryGetValue((int)type + 1, out master))
		{
			QuestResData.memento.gaugeUp = master.GaugeUp;
			QuestResData.memento.breakNumUp = master.BreakNumUp;
			QuestResData.memento.gaugeWaitFrame = master.GaugeDownWaitFrame;
			QuestResData.memento.gaugeDownRate = master.GaugeDownRate;
			QuestResData.memento.atkBonus = master.AtkBonus;
			QuestResData.memento.mgcBonus = master.MgcBonus;
			QuestResData.memento.healBonus = master.HealBonus;
			QuestResData.memento.healRate = master.HealRate;
			QuestResData.memento.defBonus = master.DefBonus;
			QuestResData.memento.healInt = master.HealInt;
			QuestResData.memento.healMul = master.HealMul;
		}
		// 戦闘の共通窓口 (static) に味方・敵・戦闘を覚えさせる
		gameObject.GetComponent<BattleCommon>().Initialize();
		Battle().InitializeStart();
	}

	/// <summary>
	/// False until Initialize has run and BattleController also reports its own setup done.
	/// </summary>
	public bool IsInitializeEnd(){ return mIsInitialize && Battle().IsInitializeEnd(); }

	//==================================================
	// ターンの流れ (QuestMain から)
	//==================================================

	// 戦闘開始の準備: ボス演出の要否
	public void CheckBossEffect(){ mIsBossEffect = false; }
	public bool IsBossEffect(){ return mIsBossEffect; }

	/// <summary>
	/// Raises the turn to at least 1 and otherwise keeps it: 0 becomes 1, 4 stays 4.
	/// </summary>
	public void SetBattleTurn(){ QuestResData.battleTurn = Mathf.Max(1, QuestResData.battleTurn); }
	public void SetBattleStartSkill(){ Player().SetBattleFirstSkill(); }
	// 最初のバトルの開始 (QuestMain にバトル番号を知らせる: チュートリアルの台本もここから)
	public void StartSet(){ Battle().SetBattleStart(); EnemyCtrl().SetBattleStart(); Quest().SetNextBattle(Battle().GetNowBattleId(), false); }

	// ターン数を進める
	public void UpdateTurn(){ QuestResData.battleTurn++; }

	// ターンの行動中か (開幕スキルの連鎖・行動の列・ターン終わりの処理)
	public bool IsEndTurn(){ return Battle().IsTurnEndFunc() || Battle().IsActiveOrActiveReq() || Player().IsPlayerSkillActive(); }
	/// <summary>
	/// True while either kind of player skill is still running.
	/// </summary>
	public bool IsSkillPlaying(){ return Player().IsPlayerSkillActive() || Player().IsPremiumSkillPlaying(); }
	public bool IsPlaySing()
	{
		// SingAction is polled only while singing; its first false return clears the flag, and
		// later calls return false without calling it.
		if (mIsSing) mIsSing = Player().SingAction();
		return mIsSing;
	}
	/// <summary>
	/// True while BattleController has an action running or requested.
	/// </summary>
	public bool IsEndlessNext(){ return Battle().IsActiveOrActiveReq(); }

	// 問題が解けた: 盤の横列 y はスロット y の味方。列が揃った順に出撃させ (linePanelNum はその列の塗りパネル数)、
	// 行動の列 (出撃エントリー) に積む。積んだ行動は開幕スキルの後で PlayerCharaController が EntryCharacterAll で流す
	public void SetQuestionClear()
	{
		// The entry list is emptied first, so each solved puzzle starts a fresh queue.
		Player().gobjEntryList.Clear();
		QuestionController question = Quest().GetComponent<QuestionController>();
		// Slots come in the order their lines were completed; the slot bound is checked before
		// GameResData.player[i] is read, so a larger index never reaches the array.
		foreach (int i in question.GetLineOrder())
		{
			// エクサの空きサポート枠 (ジョブ無し) は隠したまま出撃しない
			if (i >= AttrCharaController.CHARA_MAX || !GameResData.player[i].enable || GameResData.player[i].jobId < 0) continue;
			// Each sortie gets the number of filled panels in its line.
			Battle().SetCharacter(i, question.GetLinePanelNum(i));
			BattleCommon.GetEnergyCharacter(i);
		}
	}
	public void NextQuestionStart(){ Part("gobjAttrCharaController").GetComponent<AttrCharaController>().NextQuestion(); }

	// 入力の終わり (行動を締める)
	public void MainInputEnd(){ Part("gobjAttrCharaController").GetComponent<AttrCharaController>().SetBoxColliderEnable(false, false); }
	// プレミアムスキルの演出の終わりを受け付ける: 画面が有効なら下段のボタン (プレミアム込み) を戻す
	public void InputCheck()
	{
		// While SceneEnable(false, ...) is in effect this does nothing, so the buttons stay off.
		if (mIsSceneEnable) Part("gobjAttrCharaController").GetComponent<AttrCharaController>().SetBoxColliderEnable(true, true);
	}

	// 次のバトル(ウェーブ)へ
	public void SetNextBattle(bool isChocobo){ Quest().SetNextBattle(Battle().NextInit(isChocobo)); }
	/// <summary>
	/// Unlike SetNextBattle, the battle id from NextInit is not passed on to QuestMain.
	/// </summary>
	public void SetChocoboNextBattle(bool isFirst){ Battle().NextInit(true); }
	// 勝った: 最後のバトルならクエストの終わり (true)、まだなら次のバトルを始める (ダンジョンはマップへ戻す)。
	// BattleController は勝った時点でバトル番号を次へ進めてある (エンドレスは戦闘の終わりを送り、次のバトルの窓の後で QuestMain が次へ進める)
	public bool SetNext()
	{
		// The chocobo dungeon check comes first, so such quests never end through this method.
		if (GameResData.questData.isChocoboDungeon) { Quest().ChocoboNextBattle(); return false; }
		// E.g. with three ids in battleIdSet, a current id of 3 ends the quest and an id of 2 goes
		// on to the next battle.
		if (GameResData.questData.battleIdSet.Length <= Battle().GetNowBattleId()) return true;
		// In endless mode QuestMain moves on to the next battle instead of SetNextBattle.
		if (Menu_PartyScript.IsEndless) { Quest().EndlessNextBattle(); return false; }
		SetNextBattle(false);
		// 盤の途中で倒れた (アビリティなど): 倒れた時に止めた盤の入力を次のバトルで戻す
		if (!Quest().IsClear()) SceneEnable(true, false);
		return false;
	}
	// クエストクリア: 戦闘ごとに貯めたギル・属性・経験値をクエストの取り分に確定する (エンドレスは返事で受け取る)
	public void SetQuestClear()
	{
		// Skipped in endless mode or when no per-battle drop exists.
		if (!Menu_PartyScript.IsEndless && QuestResData.battleDropTmp != null)
		{
			QuestResData.dropData.gil += QuestResData.battleDropTmp.gil;
			QuestResData.dropData.exp += QuestResData.battleDropTmp.exp;
			// The loop follows dropData.element's length and casts each per-battle element value
			// to int before adding it.
			for (int i = 0; i < QuestResData.dropData.element.Length; i++)
			{
				QuestResData.dropData.element[i] += (int)QuestResData.battleDropTmp.element[i];
			}
			// The per-battle store is reset after its amounts have been moved into the quest
			// totals.
			QuestResData.battleDropTmp.Reset();
		}
		// QuestMain's clear runs in every mode, endless included.
		Quest().SetQuestClear();
	}
	public void UpdateFloor(){ }	// ダンジョンの新しい階: 戦闘側に階ごとの表示は無い (階の数字は ChocoboUI が出す)
	public void ReturnChocoboBgm(){ SoundDrv.PlayBgm("plusp_bgm012"); }
	public void ChocoboEscape(){ Quest().ChocoboEscape(); }

	// 詠唱
	public void SingCheck()
	{
		// When the sing skill is not available nothing changes and mIsSing keeps its value.
		if (!Player().IsEnableSingSkill()) return;
		Player().SingInit();
		mIsSing = true;
	}
	public void ExaNextSing(){ SingCheck(); }

	// パズル (QuestMain の盤)
	public void ResetQuestion(bool isFever){ Quest().Set5x5Question(isFever); }
	public void Set5x5Question(){ Quest().Set5x5Question(); }
	/// <summary>
	/// DontRequireReceiver means no error when nothing on the background part handles SetBgEffect.
	/// </summary>
	public void SetBgEffect(int num){ Part("gobjBattleBg").SendMessage("SetBgEffect", num, SendMessageOptions.DontRequireReceiver); }

	// 暗闇の残りターン
	public void SetDarknessUpdate(){ mDarknessCount++; }

	// 無敵 (演出中にダメージを受けない)
	public void SetInvulnerability(){ mIsInvulnerability = !mIsInvulnerability; }
	public bool IsmInvulnerability(){ return mIsInvulnerability; }

	// 画面の有効/無効 (盤の入力も)
	// isActAbiLock: アビリティの入力も止める
	public void SceneEnable(bool isActive, bool isActAbiLock)
	{
		// The flag is stored first so that InputCheck follows it; QuestMain always gets false as
		// its second argument, and only the attribute buttons receive isActAbiLock.
		mIsSceneEnable = isActive;
		Battle().BoxColliderEnable(isActive);
		Quest().SceneEnable(isActive, false);
		Part("gobjAttrCharaController").GetComponent<AttrCharaController>().SetBoxColliderEnable(isActive, isActAbiLock);
	}

	// エクストラバトル
	public void ExaReStart(bool isRetry){ Battle().InitReStart(isRetry); }
	// サポートメモリアの窓 (プレミアムスキルの間は隠す)
	public void SetExaSupportWindowEnable(bool enable, bool update){ Part("gobjSupportMemoria").SetActive(enable); }
}
