/*
 * Applies the effects of equipped accessories and job-specific battle counters to one battle
 * character, and holds the wide set of per-character flags the rest of the class uses. Most
 * accessory checks scan the character's four ability slots in GameResData.player[mId] for an
 * equipped master id and read that item's parameters from MasterData.UnitAbilityData. The results
 * go out either as state effects through SetDebuffState or as CharaStatus fields changed between
 * GetStatus and UpdateStatus on BattleCharaCommon. Stacking effects rebuild their count from the
 * debuff controller's current data on every call, so how often and in what order callers invoke
 * them decides the stack. Sortie counters live in QuestResData.resumeBattle, and multiplayer
 * helpers reach PffmpManager only when the quest is multi.
 */
using UnityEngine;
using JsonFx.Json;
using PffMultiPlay;

public partial class PlayerChara : MonoBehaviour {
	public GameObject gobjPlayerController;
	public GameObject gobjEnemyController;
	public GameObject gobjCharaPosition;
	public GameObject gobjAttackEffect;
	public GameObject gobjJobSkill;
	public GameObject gobjPremiumSkill;
	public GameObject gobjBreakGauge;
	public GameObject gobjSkillName;
	public GameObject gobjSkillBonus;
	public GameObject gobjAbilityCharge;
	public GameObject gobjOverPower;
	public GameObject gobjDebuffController;
	public GameObject gobjStateHitEffect;
	public GameObject gobjCutIn;
	public GameObject gobjCutInIllust;
	public GameObject gobjCutInBg;
	public GameObject gobjCosmosAura;
	private int mLastMemoriaId = -1;
	private const int c_skillTargetMax		= 9;
	private int mEscapeStat;
	private bool mIsCaPlay;
	private eAbilityState mCaStatus;
	private int mGuardTargetId	= -1;
	private int mSkillMemento	= -1;
	/// <summary>
	/// One flag per sing slot; sixteen slots are allocated up front.
	/// </summary>
	private bool[] mSingState = new bool[16];
	public GameObject gobjCriticalEffect;
	private GameObject gobjTargetObject;
	private GameObject gobjCounterObject;	//カウンター中に攻撃対象となる敵を保存する
	private GameObject gobjBattleController;
	private GameObject gobjDamage;
	private int mId;
	private bool mIsAttack;
	public bool mIsBattleField {get; private set;} //出撃中か？
	private bool mIsAnimDefault;
	private bool mIsSplitAttack;
	private bool mIsChangeMoveLine;
	private bool mIsSingBattleField;	//トランス終わりのBF
	private bool mIsDown;
	private bool mIsMissDown;
	public bool mIsCounterIn {get; private set;}
	private bool mIsAttackFirst;
	private bool mIsAttackLast;
	private int mSortieNum;
	public EAnim mAnimStat {get; private set;}
	public bool IsCaPlay(){ return mIsCaPlay; }
	/// <summary>
	/// Animation states ordered at or below Ready count as standing, so the order of EAnim values
	/// matters here.
	/// </summary>
	public bool IsStand(){ return mAnimStat <= EAnim.Ready; }
	/// <summary>
	/// A character counts as down after a normal down or a missed down.
	/// </summary>
	public bool IsDown(){ return mIsDown || mIsMissDown; }
	public bool IsCounterIn(){ return mIsCounterIn; }
	private bool mIsSkill;
	private bool mIsSkillAct;
	private bool mIsSkillEnd;
	private bool mIsSkillReq;
	private bool mIsSkillFirstPlay;
	private bool mIsPremiumFirstPlay;
	private bool mIsDeathAttack;
	private bool mIsSkillHeal;
	public int GetId(){ return mId; }
	private bool mIsAttackSkip;
	private bool mIsPlayArithmetic;
	private bool mIsPlayArithmeticReq;
	private int mPraiseBeforeId;
	private int mPraiseAfterId;
	private int mJobSkillType;
	private int mJobSkillPlayStat;
	private int mSingId;
	private int mMagicSwordId;
	private bool mIsPlaySlot;
	private bool mIsPlayPremiumSing;
	private int mSingTurn;
	private int mSlotFeverOfs;
	/// <summary>
	/// Also true while an action-blocking state is active, so callers that only need to know
	/// whether the character can act should use this rather than IsDown.
	/// </summary>
	public bool IsDownOrDownState(){
		return mIsDown || mIsMissDown || IsCanNotAction(true);
	}
	public bool IsHide(){
		return mIsHide;
	}
	private bool mIsHide;
	private bool mCalcSkip;
	private bool mIsResetPosition;
	public bool IsPlayPremiumSkill(){ return mIsPlayPremiumSkill; }
	private bool mIsEndReqPremiumSkill;
	private int mTagMotionId;
	private int mTagDebuffId;
	private int mTagCnt;
	private int mAbilityChargeReqNum;
	private float mAbilityChargeReqCnt;
	private float mTransBackCnt;
	private int mPictLightDamage;
	private int mPictLightCnt;
	private int mMagicDisturbance;
	private bool mIsArakureInvoc;
	private bool mIsSetAttrSkill;
	private bool mCommandSkip;
	private bool mPlayCaInterrupt;
	private bool mIsMagicCombo;
	private bool mIsMagicComboActive;
	private int mIsMagicComboReq;
	private bool mPlayMafuken;
	private bool mIsMafukenDamage;
	private bool mPlayPremiumEnd;
	private int mPremiumGaugeBreakNum;
	private int mPremiumGauge;
	private float mAbilityGaugeRate;
	private bool mIsGuardTarget;
	private float mGuardPlayCnt;
	private bool mIsSingStart;
	private bool mIsPlayEndPhase;
	private bool mIsSupportLoad;
	private int mIsRapidFireRate;
	private bool mIsSetBreeze;
	private bool mIsSetMineBullets;
	private float mSetMineBulletsCnt;
	private int mSetMineBulletsId;
	private int mMineBulletsNum;
	private bool mIsRfAbility;
	private bool mIsNextDamageAbility;
	private bool mIsPremiumPlayDead;
	private bool mIsReflection;
	private bool[] mIsMultiReflection;
	private bool mIsTurnEndHarrisen;
	private bool mIsUpdateHumbaver;
	private bool mIsMoruboruSkip;
	private int mAbilityLimit;
	private bool mIsTurnEndJs;
	private bool mIsMultiResult;
	private Define.eDamageType mBaseDamageType;
	private DamageParam[] mDamageParam;
	private int mAbilityDrainNum;
	private string mStrBasicEffect;
	private int mNowAttackType;
	private bool mIsSetSleepDebuffTurn;
	private Vector3 mBasePosition;
	private MoveData mMoveData;
	private float mSkillSetCnt;
	private bool mIsSkillSkip;
	private float mSkillEndWait;
	private int mSkillMementoCnt;
	private bool mIsMagicReflection;
	private bool mIsPremAbility;
	private bool mIsAbilityIn;
	private bool mIsDamage;
	private bool mIsContinuousSkip;
	private int mAttackCnt;
	private int mTargetCnt;
	private int mJumpNum;
	private bool mIsDamageSkip;
	private bool mIsPoison;
	private bool mIsPlayTurnPremium;
	private bool mIsNotBack;
	private int mPremDeathRate;
	private int mPremMsgCnt;
	private int mCounterNum;
	private bool mIsCritical;
	private bool mIsPlayPremiumSkill;
	private int mPremiumSkillState;
	private int mPremDamageCnt;
	private int mPremSelectId;
	private GameObject[] gobjSkillTarget;
	private bool mIsMultiTarget;
	GameResData.CharaAbilityData exAbiData;
	private Material matTransMaterial;
	private Material matWeaponEffect;	//mat_MeshHeroWeapon00
	private GameObject[] gobjEnemyObjects;
	private PlayerCharaController.eEndPhaseStat mEndPhaseState;
	/// <summary>
	/// Static, so every PlayerChara instance shares one attack material.
	/// </summary>
	static Material mAttackMat = null;
	private bool mIsChocoboChangeWeapon;
	public bool mIsInitialize;
	private int mInitializeStep;
	private bool mIsLoadingPremium;
	private bool mIsFinishLoadPrmeium;
	private GameResData.CommandAbilityData[] enochianAbilityTmp;
	/// <summary>
	/// Default tint for the ability charge number; PlayAbilityChargeAnim uses it when no colour
	/// code is given.
	/// </summary>
	Color defaultAbiColor = new Color(0.3882353f,0.7490196f,1f);
	void CheckBreakUpAccessory(GameResData.CharaAbilityData abiData){
		// Only black sorcery abilities feed the break gauge through this accessory.
		if(abiData.data.sorceryType != Define.eSorceryType.black){
			return;
		}
		bool isEquip = false;
		// All four ability slots are scanned; if the player entry is disabled every pass is
		// skipped and isEquip stays false.
		for(int i=0;i<4;i++){
			if(GameResData.player[mId].enable == false){
				continue;
			}
			if(GameResData.player[mId].abilityData[i].isEquip == false){
				continue;
			}
			if(GameResData.player[mId].abilityData[i].masterId == Define.IID_Talisman){
				isEquip = true;
				break;
			}
		}
		if(isEquip == false){
			return;
		}
		int id = abiData.data.masterId;
		// The lookup is guarded so an ability with no master record adds nothing instead of
		// throwing.
		if(MasterData.UnitAbilityData.ContainsKey(id) == false){
			return;
		}
		BreakGauge.SetGaugeNumberEx(MasterData.UnitAbilityData[id].Talisman);
	}
	void CheckMagicUpAccessory(GameResData.CharaAbilityData abiData){
		bool isEquip = false;
		// Starts as an empty record so it is never null, but it is only read after a matching slot
		// has been found.
		m_unit_ability abiData2 = new m_unit_ability();
		for(int i=0;i<4;i++){
			if(GameResData.player[mId].enable == false){
				continue;
			}
			if(GameResData.player[mId].abilityData[i].isEquip == false){
				continue;
			}
			if(GameResData.player[mId].abilityData[i].masterId == Define.IID_WISEMANRING){
				abiData2    = MasterData.UnitAbilityData[Define.IID_WISEMANRING];
				isEquip = true;
				break;
			}
		}
		if(isEquip == false){
			return;
		}
		int eleId = -1;
		// Finds the first of the eight attribute slots with a positive value; for attr {0,0,5,...}
		// eleId becomes 2. The index only decides whether an element bonus applies at all.
		for(int i=0;i<8;i++){
			if(abiData.data.attr[i] <= 0){
				continue;
			}
			eleId = (int)i;
			break;
		}
		// The intelligence boost applies to every ability cast while the ring is equipped, before
		// the element check.
		SetDebuffState(Define.eStateEffectId.intUp,(int)abiData2.EffectParam2,(int)abiData2.EffectParam0,0,0);
		if(eleId == -1){
			return;
		}
		// The current memento type doubles as the ability slot index whose attributes become the
		// element bonus.
		int memento = (int)QuestResData.memento.type;
		SetDebuffState(Define.eStateEffectId.elementUp,(int)abiData2.EffectParam2,(int)abiData2.EffectParam0,0,memento);
		UpdateAcceElementBonus(true,memento);
	}
	void UpdateAcceElementBonus(bool start,int memento){
		// Status is read, edited and written back through UpdateStatus; edits have no effect until
		// that write.
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		if(start){
			GameResData.CommandAbilityData data = GameResData.player[mId].abilityData[memento].data;
			// Copies all eight attribute values of the ability in the memento slot into the
			// element bonus; passing false zeroes them.
			for(int i=0;i<8;i++){
				status.eleBonus[i] = data.attr[i];
			}
		}
		else{
			for(int i=0;i<8;i++){
				status.eleBonus[i] = 0;
			}
		}
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
	}
	public void InitBattleStart(){
		// Clears the defence states that UpdateDefBracelet shows, so each battle starts without
		// them.
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.defUp);
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.mdefUp);
		if(GameResData.player[mId].jobId == 380){
			mIsDown = false;
		}
		// Hermes shoes add two states that stay until BreakEndFunc resets them.
		m_unit_ability a = GetEquipExItem(Define.IID_HERMES_SHOES);
		if(a != null){
			SetDebuffState(Define.eStateEffectId.hermesDamage,(int)a.EffectParam2,(int)a.EffectParam1,0,0);
			SetDebuffState(Define.eStateEffectId.hermesGauge,(int)a.EffectParam3,(int)a.EffectParam0,0,0);
		}
	}
	public void CheckHealUpAccessory(){
		// Callers treat a positive first effect parameter as proof the item is equipped.
		int param = (int)IsEquipExItem(Define.IID_ANGEL_NECKLACE);
		if(param > 0){
			SetDebuffState(Define.eStateEffectId.angelNecklace,-1,param,0,0);
			SetAngelNecklaceParam(param);
		}
		int param2 = (int)IsEquipExItem(Define.IID_IMPERATOR_HOOD);
		if(param2 <= 0){
			return;
		}
		
		// The hood only builds stages while break is active.
		if(BreakGauge.IsBreakActive(true) == false){
			return;
		}
		PlayerCharaDebuffController.DebuffData data;
		data = GetDebuffDataOne(Define.eStateEffectId.imperatorHood);
		m_unit_ability_option abilityOption = MasterData.UnitAbilityOption[Define.IID_IMPERATOR_HOOD];
		// First call starts the hood at stage 1 with param0.
		if(data.isActive == false){
			SetDebuffState(Define.eStateEffectId.imperatorHood,1,abilityOption.param0,-2,0);
		}
		else{
			// Later calls read the value for the next stage from this table by the current stage.
			// From stage 1 the stage becomes 2 with param1; from stage 4 it becomes 5 with param4.
			int[] adapParams = {0,abilityOption.param1,abilityOption.param2,abilityOption.param3,abilityOption.param4,abilityOption.param5};
			// Stage 5 or higher, or a zero entry in the table, stops further growth.
			if(data.turn >= 5){
				return;
			}
			if(adapParams[data.turn] == 0){
				return;
			}
			SetDebuffState(Define.eStateEffectId.imperatorHood,data.turn+1,adapParams[data.turn],-2,0);
		}
	}

	void SetAngelNecklaceParam(int param){
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// Zero restores the neutral rate of 1 and clears the necklace state.
		if(param == 0){
			status.healDamageUpRate = 1f;
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.angelNecklace);
		}
		else{
			// The parameter is a percentage: 120 gives a rate of 1.2.
			status.healDamageUpRate = param / 100f;
		}
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
	}

	public void CheckMoruboruHood(){
		int param = (int)IsEquipExItem(Define.IID_MORUBORU_HOOD);
		// The skip flag suppresses the gauge bonus even when the hood is equipped.
		if(mIsMoruboruSkip){
			return;
		}
		if(param <= 0){
			return;
		}
		BreakGauge.SetGaugeNumberEx(param);
	}

	/// <summary>
	/// Returns the master record for the first equipped slot holding id, or null when nothing
	/// matches or the player entry is disabled. The dictionary is indexed without a key check.
	/// </summary>
	m_unit_ability GetEquipExItem(int id){
		for(int i=0;i<4;i++){
			if(GameResData.player[mId].enable == false){
				continue;
			}
			if(GameResData.player[mId].abilityData[i].isEquip == false){
				continue;
			}
			//一致した情報
			if(GameResData.player[mId].abilityData[i].masterId == id){
				return MasterData.UnitAbilityData[id];
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the item's first effect parameter when it is equipped and 0 otherwise, so the result
	/// serves both as an equip test and as the effect value.
	/// </summary>
	float IsEquipExItem(int id){
		for(int i=0;i<4;i++){
			if(GameResData.player[mId].enable == false){
				continue;
			}
			if(GameResData.player[mId].abilityData[i].isEquip == false){
				continue;
			}
			//一致した情報
			if(GameResData.player[mId].abilityData[i].masterId == id){
				return MasterData.UnitAbilityData[id].EffectParam0;
			}
		}
		return 0f;
	}
	
	/// <summary>
	/// id selects which break ring parameter comes back: 0 gives EffectParam0, 1 gives
	/// EffectParam1, and any other value gives EffectParam2. Without the ring the result is 0.
	/// </summary>
	float IsEquipBreakRing(int id){
		for(int i=0;i<4;i++){
			if(GameResData.player[mId].enable == false){
				continue;
			}
			if(GameResData.player[mId].abilityData[i].isEquip == false){
				continue;
			}
			//一致した情報
			if(GameResData.player[mId].abilityData[i].masterId == Define.IID_BREAKRING){
				if(id == 0){
					return MasterData.UnitAbilityData[Define.IID_BREAKRING].EffectParam0;
				}
				else if(id == 1){
					return MasterData.UnitAbilityData[Define.IID_BREAKRING].EffectParam1;
				}
				else{
					return MasterData.UnitAbilityData[Define.IID_BREAKRING].EffectParam2;
				}
			}
		}
		return 0f;
	}

	void UpdateAngerRing(){
		// strUp is the boost per stack and maxNum is the stack cap, both taken from the ring's
		// master data.
		int strUp = 0;
		int maxNum = 0;
		bool isEquip = false;
		for(int i=0;i<4;i++){
			if(GameResData.player[mId].enable == false){
				continue;
			}
			if(GameResData.player[mId].abilityData[i].isEquip == false){
				continue;
			}
			//一致した情報
			if(GameResData.player[mId].abilityData[i].masterId == Define.IID_ANGERRING){
				strUp = (int)MasterData.UnitAbilityData[Define.IID_ANGERRING].EffectParam0;
				maxNum = (int)MasterData.UnitAbilityData[Define.IID_ANGERRING].EffectParam1;
				isEquip = true;
				break;
			}
		}
		if(isEquip == false){
			//一致したアビリティデータが無かった
			return;
		}
		
		PlayerCharaDebuffController.DebuffData data;
		data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.angerRing);
		// The stack is rebuilt from the current state each call, then raised by one and capped.
		// With strUp 5 and maxNum 3, calls give 5, 10, 15, 15.
		int addTurn = 0;
		if(data.isActive){
			addTurn = data.turn;
		}
		addTurn ++;
		if(addTurn > maxNum){
			addTurn = maxNum;
		}
		SetDebuffState(Define.eStateEffectId.angerRing,addTurn,strUp*addTurn,-2,0);
	}

	void SetBreezeCloakParam(int param){
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// Same percentage rule as the angel necklace: 0 means a neutral rate of 1, 150 means 1.5.
		if(param == 0){
			status.abilityDamageRate = 1f;
		}
		else{
			status.abilityDamageRate = param / 100f;
		}
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
	}
	
	public void BreakStart(){
		PlayerCharaDebuffController.DebuffData data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>()
			.GetDataOne(Define.eStateEffectId.breakRing);
		// The current ring stage picks the parameter for this break.
		int addTurn = 0;
		if(data.isActive){
			addTurn = data.turn;
		}
		// The bonus is chosen before the stage is raised. Stage 0 uses EffectParam0 and becomes 1,
		// stage 1 uses EffectParam1 and becomes 2. From then on EffectParam2 is used and the stage
		// stays capped at 3.
		int add = (int)IsEquipBreakRing(addTurn);
		if(add != 0){
			addTurn ++;
			if(addTurn > 3){
				addTurn = 3;
			}
			SetDebuffState(Define.eStateEffectId.breakRing,addTurn,add,-2,0);
		}
		float debuffParam = IsEquipExItem(Define.IID_HUMBAVER_BELT);
		if(debuffParam > 0){
			//フンババの帯を持っている
			SetDebuffState(Define.eStateEffectId.humbaverBelt,1,(int)debuffParam,-2,0);
		}
		// Each break starts with a fresh skill play count.
		GameResData.player[mId].skillBonus.skillPlayCnt = 0;
	}

	public void BreakEndFunc(){
		// Only the bonuses of the character's own skill are cleared when the break ends.
		switch(GameResData.player[mId].skillData.id){
		case Define.eSkill.s036_WarCry:
			GameResData.player[mId].skillBonus.strUp = 0;
			GameResData.player[mId].skillBonus.skillQuest = 0;
			EnableWarCryEffect(false);
			break;
		case Define.eSkill.s045_Sange:
			GameResData.player[mId].skillBonus.skillPlayCnt = 0;
			break;
		case Define.eSkill.s050_FullPower:
			GameResData.player[mId].skillBonus.skillQuest = 0;
			break;
		case Define.eSkill.s056_HolyRay:
			GameResData.player[mId].skillBonus.skillPlayCnt = 0;
			break;
		case Define.eSkill.s035_FastCast:
			// Fast cast keeps four saved values per character in the resume data; all are zeroed.
			for(int i=0;i<4;i++){
				QuestResData.resumeBattle.jobSkillFastCast[mId][i] = 0;
			}
			break;
		}
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.trinityParfait);
		//ヘルメスの靴クリア
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.hermesDamage);
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.hermesGauge);
	}

	public void CheckHealPremiumSkillUp(){
		// Only job 436 with an enabled, visible premium skill gains gauge here.
		if(GameResData.player[mId].jobId != 436 ){
			return;
		}
		if(GameResData.player[mId].premiumData.enable == false ||
		   GameResData.player[mId].premiumData.isHide == true){
			return;
		}
		gobjPlayerController.GetComponent<PlayerCharaController>().AddPremiumGauge(
			mId,GameResData.player[mId].premiumData.param0);
	}
	public int GetDanceHealRate(){
		if(GameResData.player[mId].jobId != 435){
			return 0;
		}
		if(GameResData.player[mId].premiumData.enable == false ||
		   GameResData.player[mId].premiumData.isHide == true){
			return 0;
		}
		// Heal is max HP times param2 percent, raised by the accessory heal rate. With 1000 max
		// HP, param2 10 and healAcceRate 0.2 the result is 100 × 1.2 = 120, truncated to an int.
		float param = ((float)HpController.GetMaxHp()) * (GameResData.player[mId].premiumData.param2 / 100.0f);
		param *= (1+GameResData.player[mId].healAcceRate);
		return (int)(param);
	}
	public void UpdateDefBracelet(){
		float param = IsEquipExItem(Define.IID_DEFBRACELET);
		// A parameter below 100 leaves status untouched, as does a missing bracelet, which returns
		// 0.
		if(param < 100){
			return;
		}
		// Below full HP the rate becomes the parameter as a fraction (150 gives 1.5), and defUp
		// and mdefUp are shown as markers. At full HP both are reset to the neutral 1.
		if(HpController.GetMaxHp() > HpController.GetNowHp()){
			float setParam = param / 100;
			GameResData.CharaStatus status =gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			status.defMdefUpRate = setParam;
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
			SetDebuffState(Define.eStateEffectId.defUp,-1,0,0,0);
			SetDebuffState(Define.eStateEffectId.mdefUp,-1,0,0,0);
		}
		else{
			GameResData.CharaStatus status =gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			status.defMdefUpRate = 1f;
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.defUp);
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.mdefUp);
		}
	}
	public void HumbaverBeltCheck(){
		float param = IsEquipExItem(Define.IID_HUMBAVER_BELT);
		if(param <= 0){
			return;
		}
		// Starts the belt at stage 1 only when it is not already running and break is active.
		if(gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.humbaverBelt).isActive == false){
			//フンババの帯を持っている
			if(BreakGauge.IsBreakActive(true)){
				SetDebuffState(Define.eStateEffectId.humbaverBelt,1,(int)param,-2,0);
			}
		}
	}
	public void UpdateHumbaverBelt(){
		float param = IsEquipExItem(Define.IID_HUMBAVER_BELT);
		if(param <= 0){
			return;
		}
		// Belt decay runs only while no memento is active.
		if((int)QuestResData.memento.type != 0){
			return;
		}
		PlayerCharaDebuffController.DebuffData data;
		data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.humbaverBelt);
		if(data.isActive == false){
			return;
		}
		
		m_unit_ability masterData;
		// Never null here, because a positive parameter above came from the same slot scan.
		masterData = GetEquipExItem(Define.IID_HUMBAVER_BELT);
		int value = data.param0;
		int turnCnt = data.turn;
		// While the stage is below EffectParam2, each call raises the stage and lowers the value
		// by EffectParam1; after that the value holds. With 30, 10 and 3 the sequence is 30, 20,
		// 10, 10.
		if((int)masterData.EffectParam2 > turnCnt){
			turnCnt++;
			value -= (int)masterData.EffectParam1;
		}
		SetDebuffState(Define.eStateEffectId.humbaverBelt,turnCnt,value,-2,0);
	}
	bool IsHumbaverBelt(){
		float param = IsEquipExItem(Define.IID_HUMBAVER_BELT);
		if(param <= 0){
			return false;
		}
		return gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.humbaverBelt).isActive;
	}
	public void SetInvulnerability(){
		// Only the leader or slot 4, with job 265, triggers this.
		if(mId == QuestResData.leaderId || mId == 4 ){
			if(GameResData.player[mId].jobId == 265 ){
				// Brings the character onto the field and out of the down state when it is not
				// already deployed.
				if(mIsBattleField == false){
					mIsBattleField = true;
					gameObject.SetActive(true);
					gobjCharaPosition.transform.localPosition = new Vector3( 0, 0, 0 );
					SetDown(false);
				}
				gobjAttackEffect.GetComponent<AttackEffectController>().SetParent("Ability_098",gameObject,false);
				// In multiplayer the action is sent under the leader's id, not mId.
				if(GameResData.questData.isMulti){
					PffmpManager ppMgr = PffmpManager.GetPffmpManager();
					ppMgr.SetActionStart(QuestResData.leaderId, ePffmpAction.LsGameOver, 0, PhotonTargets.All);
				}
			}
		}
	}
	public void CheckSortieSkill(int id){
		if(GameResData.player[mId].jobId != 439 ){
			return;
		}
		// The leader count climbs to a cap of 13. The leader skill effect fires on the call that
		// finds it at 12, and the last argument tells it whether this character is the one
		// sortieing.
		if(QuestResData.leaderId == mId || mId == 4 ){
			if(QuestResData.resumeBattle.leaderSkillCnt[mId] == 12){
				gobjPlayerController.GetComponent<PlayerCharaController>().SetLeaderSkillEffect(mId,(mId == id));
			}
			QuestResData.resumeBattle.leaderSkillCnt[mId] ++;
			if(QuestResData.resumeBattle.leaderSkillCnt[mId] > 13){
				QuestResData.resumeBattle.leaderSkillCnt[mId] = 13;
			}
		}
		PlayerCharaDebuffController.DebuffData data;
		data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.eyebrowsDragon);
		// While this state is active each sortie adds one to premCount, capped at 13. The status
		// rate is premCount × param0 percent: 3 × 5 gives 15, which is a rate of 1.15.
		if(data.isActive == true){
			QuestResData.resumeBattle.premCount[mId] ++;
			if(QuestResData.resumeBattle.premCount[mId] > 13){
				QuestResData.resumeBattle.premCount[mId] = 13;
			}
			int param = QuestResData.resumeBattle.premCount[mId] * data.param0;
			UpdateSortieParam(param);
		}
	}
	public void DownSortieSkill(){
		if(GameResData.player[mId].jobId != 439){
			return;
		}
		// Undoes one CheckSortieSkill step, with both counters held at 0 or above.
		if(QuestResData.leaderId == mId || mId == 4){
			QuestResData.resumeBattle.leaderSkillCnt[mId] --;
			if(QuestResData.resumeBattle.leaderSkillCnt[mId] < 0){
				QuestResData.resumeBattle.leaderSkillCnt[mId] = 0;
			}
		}
		PlayerCharaDebuffController.DebuffData data;
		data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.eyebrowsDragon);
		if(data.isActive == true){
			QuestResData.resumeBattle.premCount[mId] --;
			if(QuestResData.resumeBattle.premCount[mId] < 0){
				QuestResData.resumeBattle.premCount[mId] = 0;
			}
			int param = QuestResData.resumeBattle.premCount[mId] * data.param0;
			UpdateSortieParam(param);
			
		}
	}
	void UpdateSortieParam(int param){
		GameResData.CharaStatus status =gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// param is a percentage above 1: 15 gives 1.15 and 0 gives 1.
		status.sortieParam = (1 + (param / 100.0f));
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
	}
	public void CheckSortiePowPraSkill(int id){
		// Counting is allowed only with no memento or the wisdom memento.
		if(QuestResData.memento.type != Define.eMemento.none &&
		   QuestResData.memento.type != Define.eMemento.wisdom){
			return ;
		}
		if(GameResData.player[mId].jobId != 521 ){
			return;
		}
		// The cap is the number of sortie table rows for this job, so each sortie raises the count
		// by one up to that many.
		int maxNum = GetSortieMaxNum(GameResData.player[mId].jobId);
		
		QuestResData.resumeBattle.leaderSkillCnt[mId] ++;
		if(QuestResData.resumeBattle.leaderSkillCnt[mId] > maxNum){
			QuestResData.resumeBattle.leaderSkillCnt[mId] = maxNum;
		}
	}
	int GetSortieMaxNum(int cid){
		int sum = 0;
		int cnt = 0;
		// Probes keys 0 through Count-1 and skips gaps, counting rows whose Cid matches.
		while(cnt < MasterData.UnitLeaderSkillSortieData.Count){
			if(MasterData.UnitLeaderSkillSortieData.ContainsKey(cnt) == false){
				cnt ++;
				//ない場合はスルーする
				continue;
			}
			if(MasterData.UnitLeaderSkillSortieData[cnt].Cid == cid){
				sum ++;
			}
			cnt ++;
		}
		return sum;
	}
	public void SetCommandAbility(){
		mIsCaPlay = true;
		gameObject.SetActive(true);
		ChangeAnim( EAnim.In );
		EnableJobSkillEffect(true);
		gobjCharaPosition.transform.localPosition = new Vector3( 0, 0, 0 );
		gobjPremiumSkill.transform.localPosition = new Vector3( 0, 0, 0 );
		mIsBattleField = true;
		mIsAbilityIn = true;
		// The first ability counter restarts every time a command ability begins.
		GameResData.player[mId].abilityCnt[0] = 0;
		if(GameResData.player[mId].jobId == 331){
			QuestResData.resumeBattle.premCount[mId] ++;
		}
		mIsSkillSkip = false;
		mAttackCnt = 0;
		mCaStatus = eAbilityState.init;
		mMagicDisturbance = 1;
		// When the skill uses magic disturbance and its state is active, the state's turn value is
		// kept. Otherwise the count drops to 0. Either way ResetMagicDisturbance is then called.
		if(IsSkillMagicDisturbance()){
			PlayerCharaDebuffController.DebuffData data;
			data = GetDebuffDataOne(Define.eStateEffectId.magicDisturbance);
			if(data.isActive == true){
				mMagicDisturbance = data.turn;
				ResetMagicDisturbance(true);
			}
		}
		else{
			mMagicDisturbance = 0;
			ResetMagicDisturbance(true);
		}
		
		
		//マルチバトル
		if(GameResData.questData.isMulti){
			PffmpManager ppMgr = PffmpManager.GetPffmpManager();
			// Queues this player's ability for every client through the server.
			ppMgr.AddQueuePlayerA(mId, ePffmpAction.Ability, PhotonTargets.AllViaServer);
		}
	}
	public void EndCommandAbility(){
		//アビリティ終了コールバック
		gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
	}

	public void SetKnightsOfRound(int turn,bool isExtension,int value=0){
		int memento = (int)QuestResData.memento.type;
		GameResData.CharaAbilityData data = new GameResData.CharaAbilityData();
		
		data.type = Define.eAbilityType.summon;
		data.data.type = Define.eAbilityType.summon;
		data.data.id = GameResData.player[mId].abilityData[(int)QuestResData.memento.type].data.id;
		data.data.effectType = Define.eAbilityEffectType.knightsOfRound;
		// With no explicit value the power is effectValue2 of the memento slot ability times the
		// ability kill count: 3 with 4 kills gives 12.
		if(value == 0){
			data.data.effectValue = (GameResData.player[mId].abilityData[memento].data.effectValue2 * QuestResData.abilityKillNum);
		}
		else{
			data.data.effectValue = value;
		}
		data.data.effectTurn = turn;
		data.data.effectArea = 1;
		gobjPlayerController.GetComponent<PlayerCharaController>().SetAbilityStateAll(data,mId,isExtension,mId,-1);
	}
	public void SetAbilityParam(int num){
		// Overwrites only the first damage entry, so mDamageParam must already hold one.
		mDamageParam[0].damage = num;
	}
	public void SetAbilityData(GameResData.CharaAbilityData data){
		exAbiData = data;
	}
	/// <summary>
	/// Maps a master ability row onto the fields that exAbiData consumers read: EffectGrp becomes
	/// the ability id, and the four effect parameters become value, area, turn and second value.
	/// </summary>
	public void SetAbilityData(m_unit_ability data){
		exAbiData = new GameResData.CharaAbilityData();
		exAbiData.data.masterId  = data.Id;
		exAbiData.data.id 		= data.EffectGrp;
		exAbiData.data.effectType 		= (Define.eAbilityEffectType)data.EffectKind;
		exAbiData.data.effectValue 		= data.EffectParam0;
		exAbiData.data.effectArea 		= (int)data.EffectParam1;
		exAbiData.data.effectTurn 		= (int)data.EffectParam2;
		exAbiData.data.effectValue2 	= (int)data.EffectParam3;
		exAbiData.data.effectRate		= data.EffectRate;
	}

	public void PlayAbilityChargeAnim(int playId,int point,int color=0){
		// Slots with no job show no charge number.
		if(GameResData.player[mId].jobId == -1){
			return;
		}
		Color setColor = defaultAbiColor;
		// Any nonzero colour code turns the number red.
		if(color != 0){
			setColor = new Color(1f,0f,0f);
		}
		Vector3 pos = gameObject.transform.localPosition;
		// The number is placed 32 right and 64 above the character's default slot position, at z
		// -5 so it draws in front.
		pos.x = PlayerCharaController.charaDefaultPos[mId,0] + 32f;
		pos.y = PlayerCharaController.charaDefaultPos[mId,1] + 64f;
		pos.z = -5f;
		gobjAbilityCharge.GetComponent<ChargeAbility>().Set(point,pos,setColor);
	}
	
	bool IsCosmosMemoria(){
		int masterId = GameResData.player[mId].masterId;
		// A character with master id -1 has no master record, so the lookup is skipped.
		if(masterId == -1){
			return false;
		}
		m_unit_character chara = MasterData.UnitCharacterData[masterId];
		return (chara.Kind == 3);
	}
	
	bool IsExaAuraMemoria(){
		int masterId = GameResData.player[mId].masterId;
		if(masterId == -1){
			return false;
		}
		m_unit_character chara = MasterData.UnitCharacterData[masterId];
		return (chara.Kind == 6);
	}
	void SetDamageType(Define.eDamageType setType){
		GameResData.CharaStatus base_status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// Writing back is skipped when the damage type is unchanged.
		if(base_status.damageType == setType){
			return;
		}
		base_status.damageType = setType;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(base_status);
	}
	public void ExaRestart(){
		mIsPlayTurnPremium = false;
	}

	void SetExaSkillId(){
		// Appends the current skill's list id to the quest's turn record.
		QuestResData.exaTurnData.skill_id_list.Add(GameResData.player[mId].skillData.listId);
	}
	//--- マルチ関係 -------------------
	void SetMultiActionStartPs(int premId){
		// Each multiplayer helper returns early outside multi quests.
		if(!GameResData.questData.isMulti){
			return;
		}
		PffmpManager ppMgr = PffmpManager.GetPffmpManager();
		ppMgr.SetActionStart(mId,ePffmpAction.PremiumSkill,premId,PhotonTargets.All);

	}

	void SetPsHate() {
		if(!GameResData.questData.isMulti){
			return;
		}
		PffmpManager ppMgr = PffmpManager.GetPffmpManager();
		// Hate is added for the local player's id, not mId.
		ppMgr.AddHatePS(ppMgr.myPlayerID, PhotonTargets.All);
	}

	void MultiCaEnd(){
		if(GameResData.questData.isMulti == false){
			return;
		}
		if(GameResData.questData.isMulti){
			PffmpManager ppMgr = PffmpManager.GetPffmpManager();
			// Removes the entry at the head of the ability queue, broadcasts current player and
			// monster HP, and then clears the active client on every peer.
			ppMgr.DeleteQueuePlayerA(ppMgr.FetchQueuePlayerA().Id,PhotonTargets.All);
			ppMgr.SetActionResult(HpController.GetNowHp(),HpController.GetMonsterHp(),PhotonTargets.All);
			ppMgr.ClearActiveClient(PhotonTargets.All);
		}
	}
	
}
