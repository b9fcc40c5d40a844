/*
 * Runs a player character's per-frame skill logic and the resets around it. UpdateSkill counts
 * down frame-based timers scaled by Time.deltaTime * 60 and drives the combo skills. It closes a
 * finished skill once its JobSkillController stops, and starts a premium or job skill effect when
 * a requested skill's set counter runs out. The damage helpers walk every enemy from
 * BattleCommon.GetEnemyObjects, record results in mDamageParam or an array by enemy index, and
 * apply hits through Enemy.SetDamageFast. The reset methods clear the flags and the shared
 * QuestResData and GameResData counters these paths read, and the private setters rewrite single
 * fields of the BattleCharaCommon status.
 */
using UnityEngine;

using static Define;

/// <summary>
/// プレイヤーキャラクター情報
/// </summary>
public partial class PlayerChara : MonoBehaviour
{
	/// <summary>
	/// 攻撃前のスキル処理
	/// </summary>
	private void UpdateSkill() {
		// The skill id is read once here, and every later branch in this frame compares against
		// this value.
		eSkill skill = GameResData.player[mId].skillData.id;

		// オーバーパワーエフェクトの非表示
		if( gobjOverPower.activeSelf && !gobjOverPower.GetComponent<Animation>().isPlaying ) {
			// The over-power effect is hidden only after its Animation has finished, so it is
			// never cut off mid-play.
			gobjOverPower.SetActive( false );
		}
		if( mSkillEndWait > 0.0f ) {
			// mSkillEndWait is in 60 fps frame units: at 30 fps each frame subtracts 2, so a value
			// of 30 runs out after 15 frames, about half a second at any frame rate.
			mSkillEndWait -= Time.deltaTime * 60f;
			if( mSkillEndWait <= 0.0f ) {
				// Clamping to zero stops the countdown through the > 0 check above, and both skill
				// flags are cleared on the same frame.
				mSkillEndWait = 0.0f;
				mIsSkill = false;
				mIsSkillEnd = false;
			}
		}


		// 連撃系スキル
		if( skill == eSkill.s026_Arithmetic ) {
			// Combo skills get their own update whenever the player's skill matches, independent
			// of the set and end steps below.
			UpdateArithmetic();
		}
		if( skill == eSkill.s034_Slot ) {
			UpdateSlot();
		}
		if( skill == eSkill.s042_Praise ) {
			UpdatePraise();
		}
		if( skill == eSkill.s046_CatchOut ) {
			UpdateCatchOut();
		}


		// スキル終了
		if( mIsSkillEnd && !gobjJobSkill.GetComponent<JobSkillController>().IsPlaying() ) {
			// A skill marked as ended closes only after the job skill controller stops playing, so
			// mIsSkillEnd keeps this check firing frame after frame until then.
			mIsSkill = false;
			mIsSkillEnd = false;
			// ジャンプはオンライン中ターン毎にダメージ情報を送る
			if( GameResData.questData.isMulti && ( skill == eSkill.s013_Jump ) ) {
				var mgr = PffMultiPlay.PffmpManager.GetPffmpManager();
				// In multiplayer, Jump sends the current player HP and monster HP to all clients
				// as its action result when its skill closes.
				mgr.SetActionResult( HpController.GetNowHp(), HpController.GetMonsterHp(), PhotonTargets.All );
			}
			// ActionEnd runs for every skill closed here, but only the listed skills also end
			// their skill presentation through PlayerCharaController.
			gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
			if( ( skill == eSkill.s006_Holy ) || ( skill == eSkill.s008_Flare ) || 
				( skill == eSkill.s013_Jump ) || ( skill == eSkill.s023_MagicSword ) ||
				( skill == eSkill.s047_ElementalBurst ) ) {
				// スキル演出終了
				gobjPlayerController.GetComponent<PlayerCharaController>().EndSkillAbility( mId );
			}
			if( mIsPlaySlot ) {
				// After a slot play, the next slot roll is stored in the resume data. Integer
				// Random.Range excludes its upper bound, so the roll is 0 to 99, and the fever
				// offset and slot flag reset so the roll is used only once.
				QuestResData.resumeBattle.nextSlotRand = Random.Range( 0, 100 );
				mSlotFeverOfs = 0;
				mIsPlaySlot = false;
			}
		}

		// プレミアムスキル
		if( mIsPlayPremiumSkill ) {
			// 要求のみ
			if( mSkillSetCnt == 0.0f ) {
				// A zero set counter means the premium skill was only requested, so nothing else
				// happens this frame.
				return;
			}

			// This uses the same 60 fps frame countdown as mSkillEndWait, and the premium routine
			// fires on the frame the counter reaches zero.
			mSkillSetCnt -= Time.deltaTime * 60f;
			if( mSkillSetCnt <= 0.0f ) {
				mSkillSetCnt = 0.0f;
				// mIsMoruboruSkip is set only when BreakGauge reports no active break.
				if( !BreakGauge.IsBreakActive( false ) ) {
					// もるこるは演出をリセット
					mIsMoruboruSkip = true;
				}
				// Each job id picks its own premium routine. Jobs not listed start nothing but
				// still get the shared flag changes after the chain.
				int jobId = GameResData.player[mId].jobId;
				if( jobId == 6 ) {		// サマナー
					PlayNocturne();
				} else if( jobId == 490 ) {	// グノーシス
					PlayMasterSummon( 1 );
				} else if( jobId == 310 ) {	// サモナー
					PlayMasterSummon( 1 );
				} else if( jobId == 50 ) {		// パレット
					PlayMasterSummon( 0 );
				} else if( jobId == 108 ) {	// 吟遊詩人
					PlayPremiumSong( 0, 1 );
				} else if( jobId == 502 ) {	// テンプルナイト
					PlayPremiumSong( 1, 1 );
					BattleMsg.SetMsg( 132, false, false );
				} else if( jobId == 235 ) {	// ブレイズセイバー
					PlayPremiumSong( 1, 1 );
				} else if( jobId == 168 ) {	// ゲイザー
					PlayPremiumSong( 1, 1 );
				} else if( jobId == 463 ) {	// ポイズンアッシュ
					PlayPremiumSong( 1, 1 );
				} else if( jobId == 492 ) {	// マキナ
					PlayPremiumSong( 1, 1 );
				} else if( jobId == 356 ) {	// ミューズ
					// The level is the memento type plus one and becomes part of the asset id: a
					// type of 0 with job 356 gives AbiStart_Prem_3561_01_Control.
					int lv = (int)(QuestResData.memento.type) + 1;
					mIsMultiTarget = false;
					mAttackCnt = 0;
					string bodyId = "AbiStart_Prem_" + jobId.ToString("000") + "1_" + lv.ToString("00") + "_Control";
					gobjPremiumSkill.GetComponent<JobSkillController>().Set( 100, bodyId, Vector3.zero, Vector3.zero, false, false, false );
					SetPremiumSkillDamage( lv, null );
					BattleCommon.StartBattleController();
					HideChara();
					mIsPlayPremiumSkill = true;
					mPlayCaInterrupt = false;
					// This slot's premium use count is cleared in the resume data, and the tag
					// counters and cached enemy objects are reset before the state becomes 3.
					QuestResData.resumeBattle.premCount[mId] = 0;
					mIsAnimDefault = true;
					mAttackCnt = 0;
					mIsMultiTarget = false;
					mTagCnt = 0;
					mTagMotionId = 0;
					mTagDebuffId = 0;
					gobjEnemyObjects = null;
					mPremiumSkillState = 3;
				} else if( jobId == 375 ) {	// ハイランダー
					PlayNocturne();
					mNowAttackType = 0;
				} else if( jobId == 314 ) {	// ジャグラー
					PlayPremiumSong( 2, 2 );
				} else if( jobId == 68 ) {		// ショートカット
					// This plays the move chosen in mPremSelectId, which DispelReset later sets
					// back to -1.
					PlayHissatu( mPremSelectId, false );
					ChangeAnim( EAnim.CAMotion );
					mIsAnimDefault = true;
				} else if( jobId == 419 ) {		// びたすぱ
					PlayPremiumSong( 1, 1 );
					EnableArithmeticEffect( false );
				}
				// These steps run after whichever job branch was taken: mPlayCaInterrupt is
				// cleared, mIsNotBack is set and the job skill effect is hidden.
				mPlayCaInterrupt = false;		// アビリティ中断を無効化
				mIsNotBack = true;
				EnableJobSkillEffect( false );
			}
			// The method returns whether or not the counter ran out, so while a premium skill is
			// playing, none of the skill-set blocks below run.
			return ;
		}

		// スキルセット先踊り
		if( skill == eSkill.s029_FastBoost ) {
			// 要求のみ
			if( mSkillSetCnt == 0.0f ) {
				// As in the premium branch, a zero counter means no set is pending for this skill.
				return ;
			}
			mSkillSetCnt -= Time.deltaTime * 60f;
			if( mSkillSetCnt <= 0.0f ) {
				mSkillSetCnt = 0.0f;
				SetJobSkillName( true, string.Empty );

				// スタイル
				string weapon;
				// The weapon type picks the animation style code: blades share w00, canes and rods
				// share w03, the shuriken group shares w18, bows, guns and throwing use their own
				// type number, and anything else gets w99.
				switch( GameResData.player[mId].weaponType ) {
				case (int)eWeaponType.sword:
				case (int)eWeaponType.knightSword:
				case (int)eWeaponType.dagger:
				case (int)eWeaponType.katana:
					weapon = "w00";
					break;
				case (int)eWeaponType.bow:
				case (int)eWeaponType.gun:
				case (int)eWeaponType.throwing:
					// The enum value is zero-padded to two digits, so a weaponType of 7 would give
					// w07 and the body id AbiStart_Com_029_w07_Control.
					weapon = "w" + GameResData.player[mId].weaponType.ToString( "00" );
					break;
				case (int)eWeaponType.cane:
				case (int)eWeaponType.rod:
					weapon = "w03";
					break;
				case (int)eWeaponType.shuriken:
				case (int)eWeaponType.blitzBall:
				case (int)eWeaponType.boomerang:
					weapon = "w18";
					break;
				default:
					weapon = "w99";
					break;
				}

				string bodyId = "AbiStart_Com_029_" + weapon + "_Control";

				gobjJobSkill.GetComponent<JobSkillController>().Set( (int)GameResData.player[mId].skillData.id, bodyId, Vector3.zero, Vector3.zero, false, false, true );
				mIsAnimDefault = true;
				HideChara();
				// Raising both flags lets the skill-end step above close this skill once its
				// controller stops playing.
				mIsSkill = true;
				mIsSkillEnd = true;
			}
		}

		// スキルセットシェリング
		if( skill == eSkill.s017_Shelling ) {
			// 要求のみ
			if( mSkillSetCnt == 0.0f ) {
				return ;
			}
			mSkillSetCnt -= Time.deltaTime * 60f;
			if( mSkillSetCnt <= 0.0f ) {
				mSkillSetCnt = 0.0f;

				// The effect check decides both whether the controller shows the effect and
				// whether SetShellingDamage runs. Without the effect, the motion still plays and
				// the skill still closes.
				bool isEffect = ShellingEffectCheck();
				SetJobSkillName( true, string.Empty );
				gobjJobSkill.GetComponent<JobSkillController>().Set( (int)GameResData.player[mId].skillData.id, "AbiStart_Com_017_Control", Vector3.zero, Vector3.zero, isEffect, false, false );
				ChangeAnim( EAnim.CAMotion );
				mIsAnimDefault = true;
				if( isEffect ) {
					SetShellingDamage();
				}
				// Only the end flag is raised here and mIsSkill is left untouched, unlike in the
				// Fast Boost block.
				mIsSkillEnd = true;
			}
        }

		// スキルセット誘雷
		if( skill == eSkill.s054_LightningStorm ) {
			// 要求のみ
			if( mSkillSetCnt == 0.0f ) {
				return ;
			}
			mSkillSetCnt -= Time.deltaTime * 60f;
			if( mSkillSetCnt <= 0.0f ) {
				mSkillSetCnt = 0.0f;

				SetJobSkillName( true, "誘雷" );
				// This block only starts the controller and sets the name. It raises neither the
				// skill flag nor the end flag.
				gobjJobSkill.GetComponent<JobSkillController>().Set( (int)GameResData.player[mId].skillData.id, "AbiStart_Com_054_Control", Vector3.zero, Vector3.zero, false, false, true );
			}
        }

		// スキルセット聖光
		if( skill == eSkill.s056_HolyRay ) {
			// 要求のみ
			if( mSkillSetCnt == 0.0f ) {
				return ;
			}
			mSkillSetCnt -= Time.deltaTime * 60f;
			if( mSkillSetCnt <= 0.0f ) {
				mSkillSetCnt = 0.0f;
				SetJobSkillName( true, string.Empty );
				string bodyId = "AbiStart_Com_056_00_Control";
				// The 01 body is used once any enabled party member with this skill has a play
				// count above zero. So the first Holy Ray shows the 00 body and later ones show
				// 01, until ExaPsReset clears the count.
				if( IsPlayHolyRay() ) {
					bodyId = "AbiStart_Com_056_01_Control";
				}
				gobjJobSkill.GetComponent<JobSkillController>().Set( (int)GameResData.player[mId].skillData.id, bodyId, Vector3.zero, Vector3.zero, false, false, true );
				ChangeAnim( EAnim.CAMotion );
				eAbilityAttackType attr = eAbilityAttackType.skillHolyRay;
				SetSkillMagicDamage( eSkill.s056_HolyRay, attr, null );
				// クリスタルゲージ加算
				var skillEvent = AbilityStateController.GetStateValue( true, eAbilityEffectType.crystalMemory, 1 );
				if( skillEvent > 0f ) {
					AddGaugeSimple( skillEvent / 1000f );
				}
				mIsAnimDefault = true;
				mIsSkill = true;
				mIsSkillEnd = true;
				// The play is counted after IsPlayHolyRay was checked, so the current play keeps
				// the variant chosen before it.
				GameResData.player[mId].skillBonus.skillPlayCnt += 1;
				UpdateHumbaverBelt();
			}
		}
	}

	/// <summary>
	/// This checks the first five player slots, skipping disabled ones, for a Holy Ray user whose
	/// play count is above zero. It returns false when none qualifies.
	/// </summary>
	public bool IsPlayHolyRay() {
		for( int i=0,max=5; i<max; i++ ) {
			if( !GameResData.player[i].enable ) {
				continue;
			}
			if( GameResData.player[i].skillData.id == eSkill.s056_HolyRay ) {
				if( GameResData.player[i].skillBonus.skillPlayCnt > 0 ) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 次バトルへプレミアムスキルの参照を伝播できるかを調べる
	/// </summary>
	public void NextBattlePremCheck() {
		// 一度使用した場合引き継ぎする
		if( IsSetBuff( eStateEffectId.machineGun ) ) {
			// With the machine gun buff set, this slot's premium count becomes -1, which carries
			// into the next battle as already used.
			var resumeData = QuestResData.resumeBattle;
			resumeData.premCount[mId] = -1;	// 一度使用したプレミアムスキル
			// スキルとしての効果はリセット
			if( mSortieNum == -1 ) {
				// The skill-side effect is cleared through the debuff controller only when
				// mSortieNum is -1, the value ResetSkillBattleNext assigns.
				var debuffController = gobjDebuffController.GetComponent<PlayerCharaDebuffController>();
				debuffController.Reset( 128 );
			}
		}
	}

	/// <summary>
	/// スキル終了処理
	/// </summary>
	public void ResetSkillBattleNext() {
		// Per-battle flags and counters are cleared so the next battle starts without leftover
		// skill state. The shared mutsukiBombId and grandTrineId are reset here too, as
		// DispelReset also does.
		mIsPlayEndPhase = false;
		mIsMagicReflection = false;
		mIsSetSleepDebuffTurn = false;
		mSortieNum = -1;
		mIsTurnEndJs = false;
		QuestResData.mutsukiBombId = -1;
		QuestResData.grandTrineId = -1;
		mIsTurnEndHarrisen = false;
		mPictLightCnt = 0;
		mPictLightDamage = 0;
		mIsAttackSkip = false;
		mIsSkillFirstPlay = false;
		mIsPremiumFirstPlay = false;
		mIsMagicCombo = false;
		mIsMagicComboActive = false;
		mIsMagicComboReq = 0;
		int jobId = GameResData.player[mId].jobId;
		if( jobId == 424 ) {	// ssアディック
			// バトル終了後カウントを戻す
			QuestResData.resumeBattle.premActivated[mId] = 0;
		}

		if( ( GameResData.player[mId].jobId == 490 ) || ( GameResData.player[mId].jobId == 64 ) ) {	// グノーシス
			QuestResData.resumeBattle.premCount[mId] = 0;
		}

		// For each skill, this undoes what the skill leaves on the character: strength or damage
		// rates go back to 0, the damage type returns to mBaseDamageType, and mIsSkillAct is
		// cleared. Alter Ego and any skill not listed keep their state.
		switch( GameResData.player[mId].skillData.id ) {
		case eSkill.s015_Charge:
			gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
			GameResData.player[mId].skillBonus.strRate = 0;
			SetDamageType( mBaseDamageType );
			break;
		case eSkill.s055_WaveShock:
			GameResData.player[mId].skillBonus.strRate = 0;
			SetDamageType( mBaseDamageType );
			break;
		case eSkill.s012_AlterEgo:
			break;
		case eSkill.s013_Jump:
			// ポヨンは終了後ジャンプしてる
			if( ( GameResData.player[mId].jobId == 250 ) && !gobjPremiumSkill.activeSelf ) {
				// This runs only for job 250 while the premium skill object is inactive. When this
				// character's own object is also inactive, the premium object is moved to local x
				// = 500.
				SetArousalActive( true );
				if( !(gameObject.activeSelf) ) {
					// 待機なら位置を初期化
					gobjPremiumSkill.transform.localPosition = new Vector3( 500f, 0f, 0f );
				}
			}
			break;
		case eSkill.s011_Iai:
			GameResData.player[mId].skillBonus.strRate = 0;
			mIsSkillAct = false;
			break;
		case eSkill.s020_Preparation:
		case eSkill.s040_BlueMagic:
		case eSkill.s056_HolyRay:
			mIsSkillAct = false;
			break;
		case eSkill.s014_Disturbance:
		case eSkill.s045_Sange:
			GameResData.player[mId].skillBonus.strRate = 0;
			mAttackCnt = 0;
			mIsSkillAct = false;
			break;
		case eSkill.s022_Dance:
		case eSkill.s053_EncoreDance:
			mIsSkillAct = false;
			break;
		case eSkill.s026_Arithmetic:
			mIsSkillAct = false;
			mIsPlayArithmetic = false;
			mIsPlayArithmeticReq = false;
			gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
			break;
		case eSkill.s027_Decapitate:
		case eSkill.s050_FullPower:
			GameResData.player[mId].skillBonus.strRate = 0;
			mIsSkillAct = false;
			mIsSkillReq = false;
			break;
		case eSkill.s031_OverRush:
		case eSkill.s038_Dark:
			GameResData.player[mId].skillBonus.strRate = 0;
			mIsSkillAct = false;
			break;
		case eSkill.s032_Throw:
			GameResData.player[mId].skillBonus.damageRate = 0;
			mIsSkillAct = false;
			break;
		case eSkill.s017_Shelling:
		case eSkill.s034_Slot:
		case eSkill.s048_Meikyo:
			mIsSkillAct = false;
			break;
		case eSkill.s054_LightningStorm:
			mIsSkillAct = false;
			break;
		case eSkill.s039_ShadowAlterEgo:
			mAttackCnt = 0;
			break;
		case eSkill.s057_ReleaseOfAnger:
			GameResData.player[mId].skillBonus.strRate = 0;
			break;
		}
	}


	/// <summary>
	/// 特殊スキルによるダメージ計算
	/// </summary>
	/// <param name="abiData">Abi.
	/// スキルアビリティ情報</param>
	/// <param name="sumBreak">If set to <c>true</c> sum break.
	/// 重破する場合はTrue</param>
	private void SetSkillDamageAll( GameResData.CharaAbilityData abiData, bool sumBreak = false, bool isPremium=false ) {
		// Every enemy is damaged in turn. mDamageParam entries 0 to n-1 hold this hit's result for
		// the n enemies, in the order GetEnemyObjects returns them.
		eSkill skill = GameResData.player[mId].skillData.id;
		int jobId = GameResData.player[mId].jobId;
		GameObject[] enemyObjects = BattleCommon.GetEnemyObjects( false );
		int cnt = 0;
		int sumDamageNum = 0;
		float sumRate = 1f;

		// 重破判定
		if( sumBreak ) {
			// sumRate is the break gauge as a fraction, so a gauge of 150 multiplies ability
			// damage by 1.5. Premium damage ignores it and uses 1.
			sumRate = (float)BreakGauge.GetBreakGaugeNum( false ) / 100f;
		}

		foreach( var enemyObject in enemyObjects ) {
			// 固有プレミアム　ゲンツー確認
			float baseEffectVal = abiData.data.effectValue;
			if( jobId == 116 && enemyObject.GetComponent<Enemy>().IsSetDebuff( EnemyDebuffIcon.eType.all ) ) {
				abiData.data.effectValue *= GameResData.player[mId].premiumData.param0 / 100f;
			}

			// 次回攻撃アップ系考慮済みかつ重破反映
			DamageController.DamageData damageData;
			if( isPremium ) {
				damageData = DamageController.CalcPremiumValue( abiData, gameObject, enemyObject, 1f, false );
			} else {
				damageData = DamageController.CalcAbilityValue( abiData, gameObject, enemyObject, sumRate );
			}

			abiData.data.effectValue = baseEffectVal;
			DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
			attackData.skillId = skill;
			mDamageParam[cnt].damage = damageData.damageNum;
			mDamageParam[cnt].isCritical = false;
			mDamageParam[cnt].type = damageData.param;
			// Only hits flagged isDamage reach the enemy and count toward sumDamageNum and the
			// counter check, but the other hits still keep their calculated value in mDamageParam.
			if( damageData.isDamage ) {
				// 実際のダメージ
				sumDamageNum += enemyObject.GetComponent<Enemy>().SetDamageFast( (int)mDamageParam[cnt].damage, attackData, mDamageParam[cnt].type );
				var counterType = Enemy.eCounterType.JobSkill;
				if( isPremium ) {
					counterType = Enemy.eCounterType.Premium;
				}
				CounterCheck( enemyObject, counterType, attackData, damageData );
			}
			cnt++;
		}
		// オンライン同期
		if( GameResData.questData.isMulti ) {
			// In multiplayer, the calculated per-enemy damage list, including hits that did not
			// land, is sent to all players as this player's hate damage.
			int[] array = new int[cnt];
			for( int i=0; i<cnt; i++ ) {
				array[i] = (int)mDamageParam[i].damage;
			}

			var mgr = PffMultiPlay.PffmpManager.GetPffmpManager();
			mgr.AddHateDamage( mgr.myPlayerID, array, PhotonTargets.All );
		}
		if( !isPremium ) {
			// Only non-premium damage is added to the skill damage tally in the exa turn data.
			QuestResData.exaTurnData.skill_damage += sumDamageNum;
		}
	}

	/// <summary>
	/// This returns one calculated damage per enemy in a five-slot array, and unused slots stay 0.
	/// </summary>
	public int[] GetShellingDamage( GameResData.CharaAbilityData abiData ) {
		eSkill skill = GameResData.player[mId].skillData.id;
		GameObject[] enemyObjects = BattleCommon.GetEnemyObjects( false );
		int cnt = 0;
		int[] array = new int[5];

		// デストローヤを解除
		int kind = GameResData.player[mId].kind;
		// The character kind is set to 0 for the calculation and restored from the saved value
		// after the loop, so shelling damage is calculated with kind 0.
		UpdateDestroyer( 0 );

		foreach( var enemyObject in enemyObjects ) {
			// 攻撃力アップ効果の込み
			float baseEffectVal = abiData.data.effectValue;
			DamageController.DamageData damageData = DamageController.CalcAbilityValue( abiData, gameObject, enemyObject, 1f );

			abiData.data.effectValue = baseEffectVal;
			DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
			attackData.skillId = skill;
			array[cnt] = damageData.damageNum;
			if( damageData.isDamage ) {
				// 実際のダメージ
				enemyObject.GetComponent<Enemy>().SetDamageFast( array[cnt], attackData, DamageController.eDamageResultType.normal );
				var counterType = Enemy.eCounterType.JobSkill;
				CounterCheck( enemyObject, counterType, attackData, damageData );
			}
			cnt++;
		}

		// システム戻し
		UpdateDestroyer( kind );

		// フンババ反映
		UpdateHumbaverBelt();
		// UpdateHumbaverBelt runs here directly, and the pending flag is cleared afterwards.
		mIsUpdateHumbaver = false;

		return array;
	}

	/// <summary>
	/// プレミアムスキルによる剣気弾ダメージ計算
	/// </summary>
	/// <param name="abiData">Abi.
	/// スキルアビリティ情報</param>
	private void SetBladeBeamDamageAll( GameResData.CharaAbilityData abiData ) {
		// The current target takes premiumData.damage as its effect value and every other enemy
		// takes premiumData.param0. After the loop, abiData keeps the last enemy's value.
		eSkill skill = GameResData.player[mId].skillData.id;
		GameObject[] enemyObjects = BattleCommon.GetEnemyObjects( false );
		int cnt = 0;
		foreach( var enemyObject in enemyObjects ) {
			if( enemyObject == gobjTargetObject ) {
				abiData.data.effectValue = GameResData.player[mId].premiumData.damage;
			} else {
				abiData.data.effectValue = GameResData.player[mId].premiumData.param0;
			}

			// 次回攻撃アップ系考慮済みかつ重破反映
			DamageController.DamageData damageData = DamageController.CalcPremiumValue( abiData, gameObject, enemyObject, 1f, false );

			DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
			attackData.skillId = skill;
			mDamageParam[cnt].damage = damageData.damageNum;
			mDamageParam[cnt].isCritical = false;
			mDamageParam[cnt].type = damageData.param;
				// 実際のダメージ
				enemyObject.GetComponent<Enemy>().SetDamageFast( (int)mDamageParam[cnt].damage, attackData, mDamageParam[cnt].type );
				var counterType = Enemy.eCounterType.Premium;
				CounterCheck( enemyObject, counterType, attackData, damageData );
			cnt++;
		}
	}



	// ================
	// スキル関連
	// ================
	/// <summary>
	/// スキル使用中か取得
	/// </summary>
	/// <returns><c>true</c>, if skill playing was ised, <c>false</c> otherwise.</returns>
	public bool IsSkillPlaying() {
		// This returns mIsSkillAct, which is separate from the mIsSkill flag returned by
		// IsSkillActive. DispelReset keeps mIsSkillAct for Preparation, Slot and Blue Magic.
		return mIsSkillAct;
	}
	/// <summary>
	/// スキル再生要求中か
	/// </summary>
	/// <returns><c>true</c>, if skill active was ised, <c>false</c> otherwise.</returns>
	public bool IsSkillActive() {
		return mIsSkill;
	}
	/// <summary>
	/// ガード演出再生中か
	/// </summary>
	/// <returns><c>true</c>, if skill active was ised, <c>false</c> otherwise.</returns>
	public bool IsGuardSkillActive() {
		// This is true while the guard countdown is above zero.
		return ( mGuardPlayCnt > 0f );
	}
	/// <summary>
	/// プレミアム発動中か確認
	/// </summary>
	/// <returns><c>true</c>, if premium skill active was ised, <c>false</c> otherwise.</returns>
	public bool IsPremiumSkillActive() {
		return mIsPlayPremiumSkill || mIsEndReqPremiumSkill;
	}
	/// <summary>
	/// アビリティ中か確認
	/// </summary>
	/// <returns><c>true</c>, if ability active was ised, <c>false</c> otherwise.</returns>
	public bool IsAbilityActive() {
		return mIsCaPlay;
	}
	/// <summary>
	/// プレミアムアビリティが割り込み可能か確認
	/// </summary>
	/// <returns><c>true</c>, if premium skill active was ised, <c>false</c> otherwise.</returns>
	public bool IsPremiumSkillInterrrupt() {
		// This is true while a premium skill plays with mPlayCaInterrupt false, the value
		// UpdateSkill sets whenever it starts a premium skill.
		return mIsPlayPremiumSkill && !mPlayCaInterrupt;
	}
	/// <summary>
	/// プレミアムスキルキャラカットのみを使用するか確認
	/// </summary>
	/// <returns><c>true</c>, if premium skill active was ised, <c>false</c> otherwise.</returns>
	public bool IsPremiumSkillPlaying() {
		// Only jobs 354 and 174 report their premium controller's playback, and every other job
		// gets false.
		if( ( GameResData.player[mId].jobId == 354 ) || ( GameResData.player[mId].jobId == 174 ) ) {
			return gobjPremiumSkill.GetComponent<JobSkillController>().IsPlaying();
		} else {
			return false;
		}
	}

	/// <summary>
	/// 行動中判定
	/// </summary>
	/// <returns><c>true</c>, if attack was ised, <c>false</c> otherwise.</returns>
	public bool IsAttackFirst() {
		return mIsAttackFirst;
	}
	
	/// <summary>
	/// デバフの解除
	/// </summary>
	public void ResetDbuffAll( bool isAllReset ) {
		// isAllReset is passed unchanged to PlayerCharaController.
		gobjPlayerController.GetComponent<PlayerCharaController>().ResetBuffAll( isAllReset );
	}
	
	
	// プレイヤースキルリセット
	public void SkillReset() {
		// DispelReset runs first, so the counters cleared afterwards end at zero even if it
		// changed them. The premium skill count and excellent count are shared across the party
		// rather than kept per slot.
		DispelReset( -1 );
		QuestResData.resumeBattle.premCount[mId] = 0;

		// スキルリセット
		QuestResData.resumeBattle.leaderSkillCnt[mId] = 0;
		QuestResData.resumeBattle.premiumSkillCnt = 0;
		QuestResData.resumeBattle.avoidCnt[mId] = 0;
		QuestResData.resumeBattle.excellentNum = 0;
	}


	/// <summary>
	/// ディスペルリセット
	/// </summary>
	public void DispelReset( int id, PlayerCharaDebuffController.eResetType resetType = PlayerCharaDebuffController.eResetType.all, bool isAbility = false ) {
		// This clears the character's buffs, party bonuses and skill leftovers. id is compared
		// with mId, and any other value, such as -1 from SkillReset, also stops a running premium
		// skill unless its state is 5.
		var skill = GameResData.player[mId].skillData;
		eSkill id2 = skill.id;
		int jobId = GameResData.player[mId].jobId;
		// For these three jobs the premium count is cleared, which makes the premium usable again.
		switch( jobId ) {	// 完璧な王者・飛燕小町・ニードルダダウ
		case 186:
		case 221:
		case 110:
			QuestResData.resumeBattle.premCount[mId] = 0;	// 再使用可能
			break;
		}

		// 攻撃力アップ系リセット
		eSkill skillId = GameResData.player[mId].skillData.id;
		GameResData.player[mId].skillBonus.strUp = 0;
		// strUp is cleared for every skill, but skillQuest is cleared here only for Over Power and
		// War Cry.
		if( ( skillId == eSkill.s001_OverPower ) || ( skillId == eSkill.s036_WarCry ) ) {
			GameResData.player[mId].skillBonus.skillQuest = 0;
		}
		EnableOverPowerEffect( false );
		EnableWarCryEffect( false );
		EnableWaveShockEffect( false );

		// 影残像リセット
		if( ( skillId == eSkill.s012_AlterEgo ) || ( skillId == eSkill.s039_ShadowAlterEgo ) ) {	// 残像モード
			GameResData.player[mId].skillBonus.skillTurn = 0;
			mIsSkill = false;
			mIsSkillAct = false;
			gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
			GameResData.player[mId].skillBonus.damageRate = 0;
			GameResData.player[mId].skillBonus.skillQuest = 0;
			EnableAlterEgo( false );
			EnableShadowAlterEgo( false );
		}

		// Sing keeps both flags, while Preparation, Slot and Blue Magic clear mIsSkill but keep
		// mIsSkillAct.
		if( id2 != eSkill.s024_Sing ) {
			// 歌の時は非表示にしない
			mIsSkill = false;
			if( ( id2 != eSkill.s020_Preparation ) && ( id2 != eSkill.s034_Slot ) && ( id2 != eSkill.s040_BlueMagic ) ) {
				// オブジェ用意 hide スロットは継続起動を管理
				mIsSkillAct = false;
			}
		}

		// $マジックリセット
		if( skillId == eSkill.s051_MagicDisturbance ) {
			// The ability count at index 1 is zeroed only if the magic disturbance debuff is still
			// active.
			bool isBack = GetDebuffDataOne( eStateEffectId.magicDisturbance ).isActive;
			if( isBack ) {
				GameResData.player[mId].abilityCnt[1] = 0;
			}
			gobjPlayerController.GetComponent<PlayerCharaController>().ResetMagicDisturbance( mId );
		}

		// #ポヨン　リセット
		ResetSingState( false );
		mIsSingStart = false;
		QuestResData.partyBonus.skillCritical = false;

		QuestResData.partyBonus.stoneskin = 0;
		QuestResData.partyBonus.masterSummon = 0;
		QuestResData.partyBonus.aerialPulse = 0;

		// 鼓舞リセット
		QuestResData.partyBonus.encouraged = 0;

		// 属性解除
		QuestResData.partyBonus.addElement = -1;

		// オーバーフォトモア解除
		QuestResData.partyBonus.forceOfMore = 0;

		// ハーリセンボンリセット
		mIsTurnEndHarrisen = false;

		// モウジャ・グランドトライン
		QuestResData.mutsukiBombId = -1;
		QuestResData.grandTrineId = -1;

		// マフケン解除
		SetMafukenParam( false );

		// 熱情のシェリー
		mIsPlayTurnPremium = false;
		// For job 35 with a used premium, the base material is restored and the transformation
		// state cleared. The stand animation plays only on the battle field.
		if( jobId == 35 ) {
			if( QuestResData.resumeBattle.premCount[mId] > 0 ) {
				var data = CharacterLoader.GetData( mId );
				gobjCharaPosition.GetComponent<CharaMgr>().SetMaterial( data.baseMaterial );
				SetTransFormState( false );
				if( mIsBattleField ) {
					ChangeAnim( EAnim.Stand );
				}
				gobjPlayerController.GetComponent<PlayerCharaController>().UpdateAttrChara( mId, IsDown() );
			}
		}

		ResetPsSummon();

		// 今回発動したデバフがON状態なら再度振りなおす
		bool isEnochian = IsSetBuff( eStateEffectId.enochian );
		bool isSealMagic = IsSetBuff( eStateEffectId.sealMagic );
		bool isRemember = IsSetBuff( eStateEffectId.remember );
		bool isDragonTr = IsSetBuff( eStateEffectId.dragonTreasure );
		bool isMagicDisturbance = IsSetBuff( eStateEffectId.magicDisturbance );
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().ResetAll( resetType );
		SetArousalState( false );
		SetLastResortState( false );
		SetChaosPremState( null );	// カオティック

		// グノーシス(上書き系)
		if( GameResData.player[mId].jobId == 439 ) {
			QuestResData.resumeBattle.premCount[mId] = 0;
		}
		SetShieldOfLightState( false );	// 絶対光波の盾(pict)

		if( isEnochian ) {
			SetEnochianState( false, false );
		}
		if( isSealMagic ) {
			SetSealMagicState( false, false );
		}
		if( isRemember ) {
			SetRememberState( false, false, false );
		}
		if( isDragonTr ) {
			UpdateDragonTreasure( false );
		}
		SetLuckUpState( false );
		SetPretendStrongState( false );	// つもりで演出
		SetAddElement( -1 );
		SetEnCourageState( false, 0f );
		SetEarthquakeState( false );
		if( isMagicDisturbance ) {
			ResetMagicDisturbance( true );
		}
		// ダメージアップ残留情報リセット
		SetShoutState( false );
		SetRevengeModeState( false );
		// 必中残留情報リセット
		SetDolphinBuff( false );
		SetPremFlyBuff( false );
		SetBreezeCloakParam( 0 );
		SetAngelNecklaceParam( 0 );
		SetReceiveDamageState( false, 0f );
		SetPremiumPartyBonus( false, 0 );
		UpdateAvoid( false );
		SetGrandLethalParam( 0f, false );
		// Passing mId skips this block and leaves the premium skill running.
		if( id != mId ) {
			if( mPremiumSkillState != 5 ) {	// パージ以外
				mIsPlayPremiumSkill = false;
			}
			gobjPremiumSkill.SetActive( true );
			gobjPremiumSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
		}

		// アストラルパッセージ
		if (GameResData.player[mId].skillData.id == eSkill.s037_AstralPassage) {
			// skillQuest holds one decimal digit per ability slot, and a slot counts when its
			// digit is odd. With 1010, slots 1 and 3 match: their invocSet is refilled and half of
			// invocCount, using integer division, is added to abilityCnt.
			int num = 1;
			// 召喚回数を割合
			for (int i = 0; i < 4; i++) {
				// 割当が立ってるアビリティを更新
				if (GameResData.player[mId].skillBonus.skillQuest / num % 2 == 1) {
					GameResData.player[mId].abilityData[i].invocSet = GameResData.player[mId].abilityData[i].data.invocCount;
					GameResData.player[mId].abilityCnt[i] += GameResData.player[mId].abilityData[i].data.invocCount / 2;
				}
				num *= 10;
			}
			// Clearing skillQuest after the loop means the refund happens only once.
			GameResData.player[mId].skillBonus.skillQuest = 0;
		}
		if( isAbility ) {
			GameResData.player[mId].skillBonus.skillQuest = 0;
		}
		if( eSkill.s045_Sange == id2 ) {
			// 散々の終了判定
			GameResData.player[mId].skillBonus.skillPlayCnt = 0;
		}

		// メイキョ系リセット
		QuestResData.resumeBattle.meikyoNum = 0f;

		// 演出
		mPremSelectId = -1;	// 選択ID

		// ブレイククリティカル
		QuestResData.partyBonus.breakRate = 1f;

		// 竜神の力初期化
		QuestResData.partyBonus.dragonPower = 0f;

		// 壁発動値リセット
		SetPremDamageLimit( 0 );
		SetPremDamageUp( 0 );

		// オプション
		ResetWeaponOption();

		// Outside the battle field the down flag is cleared as well.
		if( !mIsBattleField ) {
			mIsDown = false;
		}
	}

	/// <summary>
	/// Only the debuff category is reset, while DispelReset resets everything.
	/// </summary>
	public void DebuffReset() {
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().ResetAll( PlayerCharaDebuffController.eResetType.debuff );
	}

	/// <summary>
	/// 探索終了時にリセットする固有パラメータ
	/// </summary>
	public void ExaPsReset() {
		int jobId = GameResData.player[mId].jobId;
		eSkill skill = GameResData.player[mId].skillData.id;
		// Clearing Holy Ray's play count makes UpdateSkill choose the 00 body again for the next
		// Holy Ray.
		if( skill == eSkill.s056_HolyRay ) {
			GameResData.player[mId].skillBonus.skillPlayCnt = 0;
		}

		if( GameResData.questData.isExa && ( jobId == 424 ) ) {	// 424 ssアディック
			QuestResData.resumeBattle.premActivated[mId] = 0;
		}
	}

	// ================
	// パーティ補正
	// ================
	/// <summary>
	/// 追加属性
	/// </summary>
	/// <param name="eleId">Ele identifier.</param>
	private void SetAddElement ( int eleId ) {
		// Each status setter here reads the status from BattleCharaCommon, changes one field and
		// passes it back to UpdateStatus.
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.addElement = eleId;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	
	/// <summary>
	/// ダメージ上限値のみ設定(基礎値)
	/// </summary>
	/// <param name="limit">Limit.</param>
	private void SetDamageLimit( int limit ) {
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.damageLimit = limit;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	/// <summary>
	/// ダメージ上限値のみ設定(プレミ)
	/// </summary>
	/// <param name="limit">Limit.</param>
	private void SetPremDamageLimit( int limit ) {
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.premLimit = limit;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	private void SetPremDamageUp( int param ) {
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.premDamageUp = param;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	
	/// <summary>
	/// 飛行ボーナスのみ設定
	/// </summary>
	/// <param name="flyBonus">Limit.</param>
	private void SetFlyBonus ( int flyBonus ) {
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.flyBonus = flyBonus;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	private void SetFlyStatus( bool active ) {
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.skillAttrFly = active;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	
	/// <summary>
	/// 加工/天敵を上書き
	/// </summary>
	/// <param name="dest">Kind.</param>
	private void UpdateDestroyer( int dest ) {
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// GetShellingDamage calls this with 0 and afterwards with the saved kind.
		status.kind = dest;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	
	/// <summary>
	/// エバ反射を設定
	/// </summary>
	/// <param name="notAvoid">If set to <c>true</c> not avoid.</param>
	private void UpdateAvoid( bool notAvoid ) {
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.isNotavoid = notAvoid;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	
	/// <summary>
	/// クリティカルを設定
	/// </summary>
	/// <param name="isCritical">If set to <c>true</c> is critical.</param>
	private void UpdateCritical( bool isCritical, bool isUpdateCltSkip=false ) {
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.isCritical = isCritical;
		// isCltSkip is only ever set to true here, and passing false leaves it as it was.
		if( isUpdateCltSkip ) {
			status.isCltSkip = true;	// クリティカルスキップを有効化
		}
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	
	
}
