/*
 * Sets up one player unit for battle and restores its premium-skill state when a battle is
 * resumed. The three-argument Initialize must run first: it stores mId and the controller
 * reference, resets per-battle flags, and derives values from equipped abilities into
 * GameResData.player[mId]. The parameterless Initialize is then polled each time it returns false,
 * running one stage per call in mInitializeStep order 0, 1, 2, 3, 4 (the case labels are not in
 * that order), with waits on character loading and a premium-skill coroutine. SetPremiumResume
 * picks restore actions by job id, and SetActivated marks the premium as used in
 * QuestResData.resumeBattle.
 */
using UnityEngine;
using JsonFx.Json;

public partial class PlayerChara : MonoBehaviour {

	// プレミアム発動済みを再開用データに記録
	void SetActivated() {
		// Recording is skipped only when IsSheldOfAsylumTurn is true and the player controller
		// does not report IsEnergyShareTurn; in every other case the slot for mId is set to 1.
		if (BattleCommon.IsSheldOfAsylumTurn() && 
			!gobjPlayerController.GetComponent<PlayerCharaController>().IsEnergyShareTurn()) {
			return;
		}
		QuestResData.resumeBattle.premActivated[mId] = 1;
	}
	
	/// <summary>
	/// Initialize・最初に実行する　初期化周りを呼び出し
	/// </summary>
	/// <param name="positionId">配置ID</param>
	/// <param name="unitType">ユニット種別</param>
	/// <param name="battleController">バトルコントローラ</param>
	public void Initialize(int positionId, int unitType, GameObject battleController) {
		// 取り急ぎ参照
		gobjBattleController = battleController;
		// ID
		mId = positionId;
		// スタイ固定
		mAnimStat = EAnim.Stay;

		// mId must already be assigned here, because GameResData.player is indexed by it for the
		// common battle component.
		base.gameObject.GetComponent<BattleCharaCommon>().Initialize( GameResData.player[mId], mId, gobjCharaPosition );
		base.gameObject.GetComponent<BattleCharaCommon>().SetCharacterType( true );
		
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Initialize(mId);
		GameResData.player[mId].isDebuffGrant = false;
		
		mIsChangeMoveLine = false;
		gobjDamage = null;
		
		// The local position at setup time is kept as the unit's home position.
		mBasePosition = this.gameObject.transform.localPosition;

		mIsBattleField = false;
		mIsCounterIn = false;
		mIsSkill = false;
		mIsSkillEnd = false;
		mSingId = -1;
		mSingTurn = 0;
		mIsPlayArithmetic = false;
		mIsPlayArithmeticReq = false;
		mCalcSkip = false;
		mIsPlaySlot = false;
		mIsPlayPremiumSing = false;
		mPlayCaInterrupt = true;
		mIsSkillFirstPlay = false;
		mIsPremiumFirstPlay = false;
		mIsDeathAttack = false;
		mPlayMafuken = false;
		mIsMafukenDamage = false;
		exAbiData = null;
		mIsReflection = false;
		mIsMultiReflection = new bool[6];
		
		mSortieNum = -1;

		mPremSelectId = -1;

		// スキル演出時一時的に表示するユニット一覧
		gobjSkillTarget = new GameObject[9];
		// Clears all nine temporary target slots used while a skill effect plays.
		for (int i = 0; i < 9; i++) {
			gobjSkillTarget[i] = null;
		}
		
		// mMagicSwordId ends as the index of the first positive attr entry (0 to 7) of ability
		// slot 1, and only when that ability's attack type is magical; otherwise the first loop
		// pass breaks and it stays -1. Example: attr {0, 0, 5, ...} gives 2.
		mMagicSwordId = -1;
		int slot = 1;
		if ( GameResData.player[mId].abilityData[slot].isSet ) {
			for (int i = 0; i < 8; i++) {
				if ( (int)GameResData.player[mId].abilityData[slot].data.attackType != (int)Define.eAttack.magical ) break;
				int powerUp = GameResData.player[mId].abilityData[slot].data.attr[i];
				if (powerUp > 0) {
					mMagicSwordId = i;
					break;
				}
			}
		}

		// スキル効果の初期化
		GameResData.player[mId].skillBonus.strUp = 0;// スキルのstr上昇 
		GameResData.player[mId].skillBonus.skillTurn = 0;// 持続ターン
		GameResData.player[mId].skillBonus.skillPlayCnt = 0;// 持続発動回数
		GameResData.player[mId].skillBonus.guardRate = 0;// 完全ガード率
		GameResData.player[mId].skillBonus.strRate = 0;// 物理攻撃力倍率
		GameResData.player[mId].skillBonus.damageRate = 0; //攻撃＆被ダメージ倍率
		// These two rates are reset to 1.0, which leaves damage unchanged when multiplied, while
		// the skillBonus fields above reset to 0.
		GameResData.player[mId].premDamageRate = 1.0f; //プレミアムスキルの被ダメ倍率
		GameResData.player[mId].abilityDamageRate = 1.0f; //特定効果の被ダメージ倍率
		GameResData.player[mId].mdefBuffRate = 0.0f; //魔防バフ
		GameResData.player[mId].isTransForm = false;
		
		gobjOverPower.SetActive(false);
		gobjAbilityCharge.SetActive(false);
		
		// Nine damage entries are zeroed and set to the normal result type.
		mDamageParam = new DamageParam[9];
		for (int i = 0; i < 9; i++) {
			mDamageParam[i].damage = 0.0f;
			mDamageParam[i].isCritical = false;
			mDamageParam[i].type = DamageController.eDamageResultType.normal;
		}
		
		// The R6 dice takes precedence: the second scan for the plain dice runs only if
		// cheatingRate is still 0 after the first. Only equipped slots count, and the first match
		// in each scan ends it.
		GameResData.player[mId].cheatingRate = 0;
		for (int i = 0; i < 4; i++) {
			if ( !GameResData.player[mId].abilityData[i].isEquip ) continue;
			
			if (GameResData.player[mId].abilityData[i].masterId == Define.IID_IKASAMADICE_R6 ) {
				int rate = MasterData.UnitAbilityData[Define.IID_IKASAMADICE_R6].EffectRate;
				GameResData.player[mId].cheatingRate = rate;
				break;
			}
		}
		if ( GameResData.player[mId].cheatingRate == 0 ) {
			for (int i = 0; i < 4; i++) {
				if ( !GameResData.player[mId].abilityData[i].isEquip ) continue;
			
				if (GameResData.player[mId].abilityData[i].masterId == Define.IID_IKASAMADICE ) {
					int rate = MasterData.UnitAbilityData[Define.IID_IKASAMADICE].EffectRate;
					GameResData.player[mId].cheatingRate = rate;
					break;
				}
			}
		}
		
		// IsEquipExItem yields a percentage that is stored as a fraction, so 15 becomes 0.15.
		float ratio = IsEquipExItem( Define.IID_SNIPEREYE );
		GameResData.player[mId].criticalBonus = 0f;
		GameResData.player[mId].criticalBonus = ratio / 100f;
		
		float debuffRatio = IsEquipExItem( Define.IID_DEBUFFUP );
		GameResData.player[mId].tagDebuffUpRate = debuffRatio / 100f;		
		
		float ratio2 = IsEquipExItem( Define.IID_SWORD_BREAKER );
		GameResData.player[mId].healAcceRate = ratio2 / 100f;		
		
		GameResData.CharaStatus status = base.gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		mBaseDamageType = status.damageType;
		
		// The user-data handler is added with +=, but the play-end callback is assigned, which
		// replaces any earlier handler on the same root.
		if ( gobjCharaPosition != null && gobjCharaPosition.GetComponentInChildren<Script_SpriteStudio_Root>() != null ) {
			gobjCharaPosition.GetComponentInChildren<Script_SpriteStudio_Root>().FunctionUserData += UserDataFunc;
			gobjCharaPosition.GetComponentInChildren<Script_SpriteStudio_Root>().FunctionPlayEnd = AnimEndCall;
		}
	}

	/// <summary>
	/// Polled loader: true means finished or nothing to load, and false means call again. A stage
	/// that returns false early leaves mInitializeStep unchanged, so the same stage repeats on the
	/// next call.
	/// </summary>
	public bool Initialize(){
		if ( GameResData.player[mId] == null ) return true;
		if ( GameResData.player[mId].jobId < 0 
			&& !( GameResData.questData.isExa && mId == 4 ) ) {

			// A negative jobId marks the slot empty and disabled. The exception is slot 4 in an
			// EXA quest, which continues.
			GameResData.player[mId].enable = false;
			return true;
		}
		
		if ( !GameResData.player[mId].enable ) return true;

		CharaMgr controller = base.gameObject.GetComponentInChildren<CharaMgr>();
		
		// Only the last three digits of the equipment id are kept, so 12034 becomes 34.
		GameResData.player[mId].weaponType = GameResData.player[mId].equipMainWeapon.kind;
		GameResData.player[mId].weaponId = GameResData.player[mId].equipMainWeapon.id % 1000;
		
		CharacterLoader.CharaData cd = CharacterLoader.GetData( mId );
		
		// Waits while the character data for this slot is still loading. EXA slot 4 and units with
		// a negative jobId skip the wait.
		if ( !GameResData.questData.isExa || mId != 4 ) {
			if ( GameResData.player[mId].jobId >= 0 && CharacterLoader.IsLoading( mId ) ) return false;
		}
		
		// On map 701 while IsTutorial is false, the skill is forced to none before it is read
		// below, so every later stage sees none.
		if ( Menu_QuestScript.SelectMapID == 701 && !MainMenuScript.IsTutorial ) {
			// チュートリアルでスキルは使わせない
			GameResData.player[mId].skillData.id = Define.eSkill.none;
		}
		
		Define.eSkill skill = GameResData.player[mId].skillData.id;
		
		switch ( mInitializeStep ) {
		case 0:
			mIsLoadingPremium = false;
			mIsFinishLoadPrmeium = false;
			// For weaponType 2, every fourth material in the weapon effect's table is checked. The
			// first one whose name contains the effect object's name is kept for the Disturbance
			// case in stage 3.
			if ( GameResData.player[mId].weaponType == 2 ) {
				// 疾風モーションで弓から投剣になるパターンはエフェクトを投剣に
				Material[] mats = cd.weaponEffect.GetComponentInChildren<Script_SpriteStudio_Root>().TableMaterial;
				for ( int i = 0; i < mats.Length; i += 4 ) {
					if ( mats[i].name.IndexOf( cd.weaponEffect.name ) >= 0 ) {
						matWeaponEffect = mats[i];
						break;
					}
				}
			}
			break;
		case 3:
			// The flag makes sure the coroutine starts only once across repeated polls. This stage
			// then returns false without advancing until mIsFinishLoadPrmeium becomes true.
			if ( !mIsLoadingPremium ) {
				mIsLoadingPremium = true;
				StartCoroutine( "JoinPremiumSkill", cd );
			}
			if ( !mIsFinishLoadPrmeium ) return false;

			// Berserk copies param0 into strRate, replacing the 0 set in the first Initialize.
			if ( skill == Define.eSkill.s010_Berserk ) {
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			}

			string skillName = GameResData.player[mId].skillData.name;

			gobjSkillName.GetComponent<PlayerJobSkill>().Initialize( (int)skill, skillName );
			
			// For Comet in a Chocobo dungeon, placements 1 to 4 are all joined. Otherwise each set
			// ability with a nonzero CometNum joins two placements: CometNum 3 joins 3 and 4.
			if ( skill == Define.eSkill.s044_Comet ) {
				// 彗星のコスモ爆　出現場所を複数
				if ( GameResData.questData.isChocoboDungeon ) {
					gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( skill, gobjJobSkill, mId, 1 );
					gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( skill, gobjJobSkill, mId, 2 );
					gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( skill, gobjJobSkill, mId, 3 );
					gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( skill, gobjJobSkill, mId, 4 );
				}
				else {
					for (int i = 0; i < 4; i++) {
						if ( !GameResData.player[mId].abilityData[i].isSet ) continue;
					
						int iId = GameResData.player[mId].abilityData[i].masterId;
						int slt = MasterData.UnitAbilityData[iId].CometNum;
						if ( slt == 0 ) continue;
						
						gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( skill, gobjJobSkill, mId, slt );
						gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( skill, gobjJobSkill, mId, (slt+1) );
					}
				}
			}
			else {
				// In a Chocobo dungeon, Disturbance with weaponType 22, 18 or 20 uses the Chocobo
				// variant; every other case joins the unit's own skill with -1.
				if ( GameResData.questData.isChocoboDungeon && skill == Define.eSkill.s014_Disturbance ) {
					if ( GameResData.player[mId].weaponType == 22 ||
						GameResData.player[mId].weaponType == 18 ||
						GameResData.player[mId].weaponType == 20 ) {
						gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( Define.eSkill.s999_ChocoboDisturbance, gobjJobSkill, mId, -1 );   
					}
					else {
						gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( skill, gobjJobSkill, mId, -1 );
					}
				}
				else {
					gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( skill, gobjJobSkill, mId, -1 );
				}
			}
			// Job 207 with an enabled premium also joins Sing, unless Sing is already its skill,
			// so Sing is not joined twice.
			if ( GameResData.player[mId].jobId == 207 && 
				GameResData.player[mId].premiumData.enable && skill != Define.eSkill.s024_Sing ) {
				gobjJobSkill.GetComponent<JobSkillController>().JoinSkill( Define.eSkill.s024_Sing, gobjJobSkill, mId, -1 );	
			}
			
			// 使用するテクスチャを調整
			Material jobMat = null;
			Material weaponMat = null;
			Material weaponEffect = null;
			// Chooses the body and weapon materials passed to the skill controller. Skills not
			// listed pass null for all three, and only Disturbance passes the weapon effect found
			// in stage 0.
			switch (skill) {
			case Define.eSkill.s014_Disturbance:
				jobMat = cd.baseMaterial;
				weaponMat = cd.weaponMaterial;
				weaponEffect = matWeaponEffect;
				break;
			case Define.eSkill.s002_Guard:
			case Define.eSkill.s012_AlterEgo:
			case Define.eSkill.s013_Jump:
			case Define.eSkill.s018_DarkSword:
			case Define.eSkill.s023_MagicSword:
			case Define.eSkill.s024_Sing:
			case Define.eSkill.s027_Decapitate:
			case Define.eSkill.s029_FastBoost:
			case Define.eSkill.s031_OverRush:
			case Define.eSkill.s032_Throw:
			case Define.eSkill.s038_Dark:
			case Define.eSkill.s039_ShadowAlterEgo:
			case Define.eSkill.s043_Sentinel:
			case Define.eSkill.s041_ShootOverlaid:
			case Define.eSkill.s045_Sange:
			case Define.eSkill.s050_FullPower:
			case Define.eSkill.s054_LightningStorm:
			case Define.eSkill.s057_ReleaseOfAnger:
				jobMat = cd.baseMaterial;
				weaponMat = cd.weaponMaterial;
				break;
			case Define.eSkill.s011_Iai:
				jobMat = cd.skill_011_Iai;
				weaponMat = cd.weaponMaterial;
				break;
			case Define.eSkill.s015_Charge:
				jobMat = cd.skill_015_Charge;
				break;
			case Define.eSkill.s022_Dance:
			case Define.eSkill.s053_EncoreDance:
				jobMat = cd.skill_022_Dance;
				weaponMat = cd.weaponMaterial;
				break;
			case Define.eSkill.s026_Arithmetic:
				jobMat = cd.skill_026_Arithmetic;
				// Each unit whose skill is Arithmetic adds one to the quest-wide count when it
				// reaches this stage.
				QuestResData.arithmeticNum += 1;
				break;
			case Define.eSkill.s033_Mystery:
				jobMat = cd.skill_033_Mystery;
				weaponMat = cd.weaponMaterial;
				break;
			case Define.eSkill.s042_Praise:
				// ほめえんどう
				jobMat = cd.skill_042_Homeru;
				weaponMat = cd.weaponMaterial;
				break;
			case Define.eSkill.s046_CatchOut:
				// ドッキリ
				jobMat = cd.skill_046_CatchOut;
				break;
			case Define.eSkill.s048_Meikyo:
				// 明鏡止水
				jobMat = cd.skill_048_Meikyo;
				weaponMat = cd.weaponMaterial;
				break;
			case Define.eSkill.s055_WaveShock:
				// 伝説萌え
				jobMat = cd.skill_055_WaveShock;
				weaponMat = cd.weaponMaterial;
				break;
			}
			gobjJobSkill.GetComponent<JobSkillController>().Initialize(base.gameObject, jobMat, weaponMat, weaponEffect);
			break;
			
		case 1:
			// Stage 1 registers the character list and, when basic attacks are on, sets up the
			// attack motion and weapon material.
			controller.InitListCharacter( mId );

			if ( GameResData.isBasicAttack ) {
				// 通常攻撃は動作を登録
				GameObject attackMotion = null;
				GameObject weaponMotion = null;
				// When there is no attack animation, the common control prefab is loaded. If that
				// load fails, the failure is logged and null is still passed on.
				if ( cd.attackAnim == null ) {
					GameObject attackAnim = Resources.Load( "Character/BasicAttackAnimation/Job_Common_Attack_00_Control" ) as GameObject;
					if ( attackAnim == null ) {
						Utility.Log( "basicAttack == NULL" );
					}
					
					attackMotion = attackAnim;
				}
				else {
					attackMotion = cd.attackAnim;
				}
				// The rapid-fire rate is reset, then set by each RapidFire mystic addition when a
				// weapon-side animation exists, so the last matching addition wins.
				// JoinBasicAttackEffect runs once for each such addition and again below.
				mIsRapidFireRate = 0;
				int mysticCnt = GameResData.player[mId].equipMainWeapon.mysticAddition.Count;
				for ( int i = 0; i < mysticCnt; i++ ) {
					GameResData.MysticAdditionData ma = GameResData.player[mId].equipMainWeapon.mysticAddition[i];
					if ( ma.type == m_mystic_additional.AdditionalType.RapidFire &&
						cd.attackAnimW != null ) {
						// ラピッドファイア
						// 武器側はエフェクト追加のみ
						weaponMotion = cd.attackAnimW;
						// エフェクト読み込み
						JoinBasicAttackEffect();
						
						mIsRapidFireRate = ma.rate;
					}
				}
				controller.AddAttackAnim( attackMotion, weaponMotion );
				
				// If there is no weapon material, a default one is loaded from Resources; if that
				// also fails, the failure is logged and null is set.
				if ( cd.weaponMaterial == null ) {
					Material defaultWeaponMat = Resources.Load( "Character/WeaponMaterial/Job_Weapon_00_000" ) as Material;
					if ( defaultWeaponMat == null ) {
						Utility.Log( "weapon == NULL" );
					}

					controller.SetWeaponMaterial( defaultWeaponMat );
				}
				else {
					controller.SetWeaponMaterial( cd.weaponMaterial );
				}
				
				JoinBasicAttackEffect();
			}
			
			break;
		case 2:
			// Stage 2 joins the effect for each set ability, but only if an ability with that name
			// is not already enabled. This keeps the same ability from being joined twice.
			for (int i = 0; i < 4; i++) {
				if ( !GameResData.player[mId].abilityData[i].isSet ) continue;

				int aId = GameResData.player[mId].abilityData[i].data.id;
				Define.eAbilityType aType = GameResData.player[mId].abilityData[i].data.type;
				string abilityName = gobjAttackEffect.GetComponent<AttackEffectController>().GetAbilityName( aId, aType );
				if ( !gobjAttackEffect.GetComponent<AttackEffectController>().IsEnableAbility( abilityName ) ) {
					gobjAttackEffect.GetComponent<AttackEffectController>().JoinAbility( aId, aType, gobjAttackEffect );
				}
			}
			// The leader or slot 4, with job 265 and a nonzero leader skill id, also joins command
			// ability 98.
			if (mId == QuestResData.leaderId || 4 == mId ) {
				if (GameResData.player[mId].jobId == 265 && 0!= GameResData.player[mId].leaderSkillData.id ) {
					gobjAttackEffect.GetComponent<AttackEffectController>().JoinAbility( 98, Define.eAbilityType.command, gobjAttackEffect );
				}
			}
			break;
		case 4:
			// Stage 4 is the last one and returns true without advancing the step. The unit is
			// placed off to the side at x=500 and then deactivated.
			mIsInitialize = true;
			// アビリティ区分の先読み実施
			gobjAttackEffect.GetComponent<AttackEffectController>().Initialize(base.gameObject);
			
			gobjCharaPosition.transform.localPosition = new Vector3(500f, 0f, 0f);

			gobjAbilityCharge.SetActive(true);
			
			int jobId = GameResData.player[mId].jobId;
			// For these four jobs, the premium-skill object is moved to the same x=500 offset.
			if ( jobId == 250 ||
				jobId == 109 || jobId == 68 || jobId == 380 ) {
				gobjPremiumSkill.transform.localPosition = new Vector3( 500f, 0f, 0f );
			}
			LoadCosmosAura();
			LoadExaAura();
			
			// maxHp is taken from the current hp before the accessory bonuses and the status
			// update. The bonuses change attack, strength and intelligence, not hp.
			GameResData.player[mId].maxHp = GameResData.player[mId].hp;
			
			InitAccessoryBonus();
			
			base.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( GameResData.player[mId] );
			gameObject.SetActive(false);
			
			ResetWeaponOption();
			
			return true;
		}

		mInitializeStep ++;
		return false;
	}
	
	/// <summary>
	/// Each bonus applies only when the matching leader-skill memoria is present, and it scales
	/// with the number of equipped copies. Example: two copies with EffectParam0 of 10 add 20 to
	/// both atk and strength. The cast to int drops any fraction of EffectParam0.
	/// </summary>
	void InitAccessoryBonus() {
		//ブレイズの証
		int iid = 3841;
		int num = IsEquipExItemNum( iid );
		bool isLeaderSkill = LeaderSkill.CheckMemoriaId( 496 );
		
		if ( isLeaderSkill ) {
			int vv = num * (int)MasterData.UnitAbilityData[iid].EffectParam0;
			GameResData.player[mId].atk += vv;
			GameResData.player[mId].strength += vv;	
		}
		
		//魅惑の証
		iid = 3842;
		num = IsEquipExItemNum( iid );
		isLeaderSkill = LeaderSkill.CheckMemoriaId( 495 );
		
		if ( isLeaderSkill ) {
			int vv = num * (int)MasterData.UnitAbilityData[iid].EffectParam0;
			GameResData.player[mId].intelligence += vv;
		}
	}
	
	/// <summary>
	/// Counts how many of the four ability slots are equipped with the given id. Returns 0 when the
	/// unit is disabled.
	/// </summary>
	int IsEquipExItemNum( int id ) {
		int result = 0;
		for (int i = 0; i < 4; i++) {
			if ( !GameResData.player[mId].enable ) continue;
			if ( !GameResData.player[mId].abilityData[i].isEquip ) continue;
		
			if (GameResData.player[mId].abilityData[i].masterId == id ) {
				result ++;
			}
		}
		return result;
	}
	
	/// <summary>
	/// The support-load flag is set only when the unit has a job, meaning jobId is 0 or higher.
	/// </summary>
	public void InitExaSupport() {
		if ( GameResData.player[mId].jobId < 0 ) return;

		mIsSupportLoad = true;
		return;
	}
	
	/// <summary>
	/// When IsCosmosMemoria holds, the aura container is shown and an instance of the prefab is
	/// parented to it with scale and position reset. The container is then placed at x=800.
	/// </summary>
	private void LoadCosmosAura() {
		if ( !IsCosmosMemoria() ) {
			return;
		}
		
		// オーラを常時表示
		gobjCosmosAura.SetActive( true );
		
		GameObject obj = Resources.Load( "AbilityPrefab/Cosmos_001_Control" ) as GameObject;		
		GameObject effectb = (GameObject)Object.Instantiate( obj );
		effectb.transform.parent = gobjCosmosAura.transform;
		effectb.transform.localScale = Vector3.one;
		effectb.transform.localPosition = Vector3.zero;

		gobjCosmosAura.transform.localPosition = new Vector3( 800f, 0f, 0f );
	}
	
	/// <summary>
	/// Uses the same aura container as LoadCosmosAura, so both auras end up attached when both
	/// memoria checks pass.
	/// </summary>
	private void LoadExaAura() {
		if ( !IsExaAuraMemoria() ) return;
		
		// オーラを常時表示
		gobjCosmosAura.SetActive( true );
		
		GameObject obj = Resources.Load( "AbilityPrefab/Exa_001" ) as GameObject;		
		GameObject effectb = (GameObject)Object.Instantiate( obj );
		effectb.transform.parent = gobjCosmosAura.transform;
		effectb.transform.localScale = Vector3.one;
		effectb.transform.localPosition = Vector3.zero;

		gobjCosmosAura.transform.localPosition = new Vector3( 800f, 0f, 0f );
	}

	/// <summary>
	/// SetPremiumResume・プレミアム情報セット
	/// 主に再開時に使う
	/// </summary>
	/// <param name="stateData">再開時の状態効果</param>
	public void SetPremiumResume(GameResData.StateEffect stateData){
		// The job id picks the restore path. Branches that return stop here; the others fall
		// through to later checks and usually end at the generic state call at the bottom. For
		// example, job 177 copies stoneskin and then also reaches that generic call.
		int premiumId = GameResData.player[mId].jobId;

		// Job 207 restores sing only for its own state entry; entries for other characters fall
		// through to the generic path.
		if ( premiumId == 207 && mId == stateData.charaId ){	// リーゼのプレミアムスキル
			AddSingState( false, premiumId );
			SetPremiumSingIcon( stateData.turn, stateData.isExtension );
			EnableSingEffect( false );
			return;
		}
		if ( premiumId == 313 && mId == stateData.charaId ) {	// キングプレミアムスキル
			// ジョブプレミアムスキル効果でキング以外の場合はキングのプレミアムスキルの効果を反映させない。
			SetPremiumStateEx( Define.eAbilityEffectType.aria, stateData.isExtension, -1 );
			return;
		}
		if ( premiumId == 357 && mId == stateData.charaId ) {			// ガーネットプレミアムスキル
			SetPremiumStateEx( Define.eAbilityEffectType.redBeard, stateData.isExtension, stateData.turn );
			
			mIsPlayTurnPremium = true;
			return;
		}
		if ( premiumId == 103 && mId == stateData.charaId ) {			// アディーリプレミアムスキル
			SetPremiumStateEx( Define.eAbilityEffectType.ultraBaall, stateData.isExtension, stateData.turn );
			return;
		}
		if ( premiumId == 337 && mId == stateData.charaId ) {			// 蒼魔導士、聖なる輝き
			SetPremiumStateEx( Define.eAbilityEffectType.guidingLight, stateData.isExtension, stateData.turn );
			return;
		}
		if ( premiumId == 177 ) {
			QuestResData.partyBonus.stoneskin = QuestResData.resumeBattle.stoneskin;
		}
		if ( premiumId == 50 ) {
			QuestResData.partyBonus.masterSummon = QuestResData.resumeBattle.masterSummon;
			
			// 年を経た竜
			mIsPlayTurnPremium = true;
		}
		// Jobs 108 and 235 restore their song only when premCount shows the premium was used;
		// otherwise they fall through.
		if ( premiumId == 108 && QuestResData.resumeBattle.premCount[mId] > 0 ) {	// 姫リコ
			SetPremiumAbilityState( Define.eAbilityEffectType.healSong, 0f, -1, 0, stateData.isExtension, -1, -1 );
			QuestResData.partyBonus.isProtect = true;
			return;
		}
		if ( premiumId == 235 && QuestResData.resumeBattle.premCount[mId] > 0 ) {	// フランツ
			SetPremiumAbilityState( Define.eAbilityEffectType.blackRequiem, 0f, -1, 0, stateData.isExtension, -1, -1 );
			return;
		}
		if ( premiumId == 221 ) {
			// The saved count is added to the current party value rather than assigned.
			QuestResData.partyBonus.forceOfMore += QuestResData.resumeBattle.premCount[mId];
			SetForceOfMoreParam( false );
			return;
		}
		if ( premiumId == 109 ) {	// ガーデンメイジ　土地力取得
			gobjPremiumSkill.GetComponent<JobSkillController>().Set( 101, "Abi_Prem_1091_During_Control", Vector3.zero, Vector3.zero, false, false, false );
		}
		if ( premiumId == 253 ) {
			gobjBattleController.GetComponent<BattleMain>().Set5x5Question();
		}
		if ( premiumId == 239 ) {
			BattleBgController.StartCrystalCore();
		}
		if ( premiumId == 44 ) {
			SetAngeloSearch(stateData.turn);
			return;
		}
		if ( premiumId == 86 ) {
			SetSynchroDriveBuff(stateData.turn);
			return;
		}
		if( premiumId == 254){	// 吟遊詩人
			SetPremiumPartyBonus( true, stateData.option );
		}
		// These jobs each set the element to their own fixed value and then continue to the
		// generic call.
		if ( premiumId == 114 ) {
			QuestResData.partyBonus.addElement = 0;
		}
		if ( premiumId == 289 ) {
			QuestResData.partyBonus.addElement = 7;
		}
		if ( premiumId == 327 ) {
			QuestResData.partyBonus.addElement = 5;
		}
		if ( premiumId == 483 ) {
			QuestResData.partyBonus.addElement = 3;
		}
		if ( premiumId == 269 ) {
			// フェアリー
			m_unit_premium_skill ups = this.GetFairyPremiumSkill( stateData.charaId );
			if ( stateData.charaId == 2 ) {
				SetPremiumAbilityState( Define.eAbilityEffectType.premHasteFairy, 0, stateData.turn, 2, false, 2, -1 );
			}
			if ( stateData.charaId == 1 ) {
				SetPremiumAbilityState( Define.eAbilityEffectType.elementAllUp, ups.Param0[0], stateData.turn, 1, false, 1, -1 );
			}
			return;
		}
		if ( premiumId == 291 ) {
			SetPremiumAbilityState2( stateData.effectType, stateData.effectValue, stateData.effectValue2, stateData.turn, stateData.count, stateData.isExtension, stateData.charaId, stateData.option );
			// For architectureDefence with a count of 3 or more, max HP is raised to effectValue2
			// plus the current forceOfMore HP value.
			if ( stateData.effectType == Define.eAbilityEffectType.architectureDefence && stateData.count >= 3 ) {
				float forceOfMoreHpUp = AbilityStateController.GetStateValue( true, Define.eAbilityEffectType.forceOfMore, 0  );
				HpController.UpdateHpMax( stateData.effectValue2 + forceOfMoreHpUp, false );
			}
			return;
		}
		// Job 354 copies aerialPulse here and then also matches the message list below, which
		// returns.
		if ( premiumId == 354 ){
			QuestResData.partyBonus.aerialPulse = QuestResData.resumeBattle.aerialPulse;
		}
		if ( premiumId == 430 ) {//タイナー
			SetPremiumAbilityState2( stateData.effectType, stateData.effectValue, stateData.effectValue2, stateData.turn, stateData.count, stateData.isExtension, stateData.charaId, stateData.option );
			return;
		}
		if ( premiumId == 448 ) {//レネ
			SetPremiumAbilityState2( stateData.effectType, stateData.effectValue, stateData.effectValue2, stateData.turn, stateData.count, stateData.isExtension, stateData.charaId, stateData.option );
			return;
		}
		if ( premiumId == 455 || premiumId ==  458 || premiumId == 494) {//ププー
			SetPremiumAbilityState2( stateData.effectType, stateData.effectValue, stateData.effectValue2, stateData.turn, stateData.count, stateData.isExtension, stateData.charaId, stateData.option );
			return;
		}
		if ( premiumId == 341 || premiumId == 342 ||
				premiumId == 343 || premiumId == 345 || 
				premiumId == 354 ||
				premiumId == 353 || premiumId == 351 || 
				premiumId == 348 || premiumId == 346 || 
				premiumId == 350 || premiumId == 344 || 
				premiumId == 480 || premiumId == 492 ||
				premiumId == 352 || premiumId == 347 || 
				premiumId == 349 || premiumId == 355 ) {
			// メッセージ作る
			mPremMsgCnt = stateData.option;
			// The saved option becomes the message counter before the cosmos state is re-applied.
			SetCosmosAbilityState( true );
			return;
		}
		if ( premiumId == 356 ) {
			// ネロだけキャラメッセージ入る
			if ( mId == stateData.charaId ) {
				mPremMsgCnt = stateData.option;
				SetCosmosAbilityState( true );
			}
			return;
		}
		// Generic fallback that passes all saved fields of the state entry back to
		// SetPremiumAbilityState.
		SetPremiumAbilityState( stateData.effectType, stateData.effectValue, stateData.turn, stateData.count, stateData.isExtension, stateData.charaId, stateData.option );
	}
}
