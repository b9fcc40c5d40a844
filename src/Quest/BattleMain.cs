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
		{ "gobjMenuBtn", new[] { "UIButton, Stubs" } },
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
		if (typeNames == null) return;
		foreach (string n in typeNames)
		{
			Type t = Type.GetType(n);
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

	private Dictionary<string, GameObject> mParts = new Dictionary<string, GameObject>();
	private bool mIsInitialize;
	private bool mIsBossEffect;
	private bool mIsInvulnerability;
	private bool mIsSceneEnable = true;
	private int mDarknessCount;
	private bool mIsSing;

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
		string key = s_alias.ContainsKey(name) ? s_alias[name] : name;
		GameObject obj;
		if (mParts.TryGetValue(key, out obj) && obj != null) return obj;
		obj = new GameObject(key.StartsWith("gobj") ? key.Substring(4) : key);
		obj.transform.parent = transform.parent != null ? transform.parent : transform;
		string[] types;
		if (s_partType.TryGetValue(key, out types)) AddParts(obj, types);
		mParts[key] = obj;
		return obj;
	}

	// 既にある部品を登録する (場面の根が持っているもの)
	public void Register(string name, GameObject obj)
	{
		if (obj != null) mParts[s_alias.ContainsKey(name) ? s_alias[name] : name] = obj;
	}

	// 部品の空いている GameObject 欄を埋める
	private void Wire(Component comp, Dictionary<string, Type> local)
	{
		for (Type t = comp.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.FieldType != typeof(GameObject)) continue;
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				GameObject now = f.GetValue(comp) as GameObject;
				if (now != null && !now.isPlaceholder) continue;
				GameObject obj;
				Type lt;
				if (local != null && local.TryGetValue(f.Name, out lt))
				{
					obj = new GameObject(f.Name.Substring(4));
					obj.transform.parent = comp.transform;
					if (lt != null) obj.AddComponent(lt);
				}
				else if (now != null && local != null)
				{
					continue;
				}
				else
				{
					obj = Part(f.Name);
				}
				f.SetValue(comp, obj);
			}
		}
	}

	// 画面の部品を組んで繋ぐ
	private void Build()
	{
		Register("gobjBattleMain", gameObject);
		AddParts(gameObject, s_partType["gobjBattleMain"]);
		// 場面の根 (QuestInitialize) が持つクエスト運営オブジェクトを共有する
		QuestInitialize qi = FindObjectOfType<QuestInitialize>();
		if (qi != null)
		{
			Register("gobjQuestInitialize", qi.gameObject);
			if (qi.gobjQuestMain != null) Register("gobjQuestMain", qi.gobjQuestMain);
		}
		AddParts(Part("gobjQuestMain"), s_partType["gobjQuestMain"]);
		GameObject attr = GameObject.Find("AttributeChara");
		if (attr != null) Register("gobjAttrCharaController", attr);
		else Part("gobjAttrCharaController").name = "AttributeChara";
		if (GameObject.Find("BaseLeftTop") == null)
		{
			GameObject blt = new GameObject("BaseLeftTop");
			blt.transform.parent = transform;
			blt.AddComponent<UISlicedSprite>();
		}

		Wire(Battle(), null);
		Wire(Quest(), null);
		Wire(Player(), null);
		Wire(gameObject.GetComponent<BattleCommon>() ?? gameObject.AddComponent<BattleCommon>(), null);
		Wire(Part("gobjHpController").GetComponent<HpController>(), null);
		EnemyController ec = EnemyCtrl();
		ec.gobjPlayer = Part("gobjPlayer");
		ec.gobjBreakGauge = Part("gobjBreakGauge");
		ec.gobjBattleBg = Part("gobjBattleBg");

		// 味方キャラの元 (PlayerCharaController が複製する)
		PlayerCharaController pc = Player();
		if (pc.gobjCopyBase.GetComponentInChildren<PlayerChara>() == null)
		{
			GameObject chara = new GameObject("PlayerChara");
			chara.transform.parent = pc.gobjCopyBase.transform;
			PlayerChara pchara = chara.AddComponent<PlayerChara>();
			chara.AddComponent<BattleCharaCommon>();
			pchara.gobjPlayerController = Part("gobjPlayer");
			pchara.gobjEnemyController = Part("gobjEnemy");
			pchara.gobjBreakGauge = Part("gobjBreakGauge");
			Wire(pchara, s_charaPartType);
		}
	}

	public void Initialize()
	{
		if (mIsInitialize) return;
		mIsInitialize = true;
		Build();
		Battle().InitializeStart();
	}

	public bool IsInitializeEnd(){ return mIsInitialize && Battle().IsInitializeEnd(); }

	//==================================================
	// ターンの流れ (QuestMain から)
	//==================================================

	// 戦闘開始の準備: ボス演出の要否
	public void CheckBossEffect(){ mIsBossEffect = false; }
	public bool IsBossEffect(){ return mIsBossEffect; }

	public void SetBattleTurn(){ QuestResData.battleTurn = Mathf.Max(1, QuestResData.battleTurn); }
	public void SetBattleStartSkill(){ Player().SetBattleFirstSkill(); }
	public void StartSet(){ Battle().SetBattleStart(); EnemyCtrl().SetBattleStart(); }

	// ターン数を進める
	public void UpdateTurn(){ QuestResData.battleTurn++; }

	public bool IsEndTurn(){ return Battle().IsTurnEndFunc() || Battle().IsActiveOrActiveReq(); }
	public bool IsSkillPlaying(){ return Player().IsPlayerSkillActive() || Player().IsPremiumSkillPlaying(); }
	public bool IsPlaySing()
	{
		if (mIsSing) mIsSing = Player().SingAction();
		return mIsSing;
	}
	public bool IsEndlessNext(){ return !Battle().IsActiveOrActiveReq(); }

	// 問題が解けた: 味方の行動を積んで戦闘を動かす
	public void SetQuestionClear(){ Battle().EntryCharacterAll(); }
	public void NextQuestionStart(){ Part("gobjAttrCharaController").GetComponent<AttrCharaController>().NextQuestion(); }

	// 入力の終わり (行動を締める)
	public void MainInputEnd(){ Part("gobjAttrCharaController").GetComponent<AttrCharaController>().SetBoxColliderEnable(false, false); }
	public void InputCheck(){ }

	// 次のバトル(ウェーブ)へ
	public void SetNextBattle(bool isChocobo){ Battle().NextInit(isChocobo); }
	public void SetChocoboNextBattle(bool isFirst){ Battle().NextInit(true); }
	// 勝った: 最後のバトルならクエストの終わり (true)
	public bool SetNext()
	{
		if (GameResData.questData.isChocoboDungeon) return false;
		return GameResData.questData.battleIdSet.Length <= Battle().GetNowBattleId() + 1;
	}
	public void SetQuestClear(){ Quest().SetQuestClear(); }
	public void UpdateFloor(){ }
	public void ReturnChocoboBgm(){ SoundDrv.PlayBgm("plusp_bgm012"); }
	public void ChocoboEscape(){ Battle().TonzuraInit(); }

	// 詠唱
	public void SingCheck()
	{
		if (!Player().IsEnableSingSkill()) return;
		Player().SingInit();
		mIsSing = true;
	}
	public void ExaNextSing(){ SingCheck(); }

	// パズル (QuestMain の盤)
	public void ResetQuestion(bool isFever){ Quest().Set5x5Question(isFever); }
	public void Set5x5Question(){ Quest().Set5x5Question(); }
	public void SetBgEffect(int num){ Part("gobjBattleBg").SendMessage("SetBgEffect", num, SendMessageOptions.DontRequireReceiver); }

	// 暗闇の残りターン
	public void SetDarknessUpdate(){ mDarknessCount++; }

	// 無敵 (演出中にダメージを受けない)
	public void SetInvulnerability(){ mIsInvulnerability = !mIsInvulnerability; }
	public bool IsmInvulnerability(){ return mIsInvulnerability; }

	// 画面の有効/無効
	// isActAbiLock: アビリティの入力も止める
	public void SceneEnable(bool isActive, bool isActAbiLock)
	{
		mIsSceneEnable = isActive;
		Battle().BoxColliderEnable(isActive);
		Part("gobjAttrCharaController").GetComponent<AttrCharaController>().SetBoxColliderEnable(isActive, isActAbiLock);
	}

	// エクストラバトル
	public void ExaReStart(bool isRetry){ Battle().InitReStart(isRetry); }
	public void SetExaSupportWindowEnable(bool enable, bool update){ }
}
