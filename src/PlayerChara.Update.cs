/*
 * Runs one player character's battle behaviour each frame and applies debuffs and damage motions
 * to enemies. SetTargetParamDown and SetTargetDamageMotion each keep their own cursor into
 * gobjSkillTarget (mTagDebuffId and mTagMotionId) while mIsMultiTarget is set, so each call
 * reaches the next target, and otherwise they use gobjTargetObject. ShowCharaAnimEnd runs after a
 * show animation: it clears the hide and skill flags and undoes the effects of the skill that just
 * played. Update returns until mIsInitialize is set, then counts down timers in 60-per-second
 * frame units, runs the escape sequence and the premium skill state machine held in
 * mPremiumSkillState. Only when no premium skill is playing, or the state is -1, does it go on to
 * the normal skill, movement and default-animation path. Flags such as mPlayCaInterrupt,
 * mIsPlayPremiumSkill, mIsMultiTarget and mIsMoruboruSkip are shared across these methods and are
 * reset only at particular state changes.
 */
using UnityEngine;

/// <summary>
/// プレイヤーキャラクター
/// </summary>
public partial class PlayerChara : MonoBehaviour
{
	//--------------------------------------------------------------------
	/// <summary>
	/// 攻撃対象のデバフパラメータをDown
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="param">Int.</param>
	/// <param name="turn">Turn.</param>
	/// <param name="count">Count.</param>
	///-------------------------------------------------------------------- */
	private void SetTargetParamDown( EnemyDebuffIcon.eType type, int param, int turn = 1, int count = 0, int param1 = 0 )
	{
		// ワニヤーロックオン対策
		if (gobjSkillTarget.Length <= mTagDebuffId)
		{
			// The guard checks the gobjSkillTarget length even in single-target mode, so once the
			// cursor reaches the array length, single-target debuffs are skipped as well.
			return;
		}
		
		// ret holds whether the enemy took the debuff, and CheckMoruboruHood runs only on true.
		bool ret = false;

		if( mIsMultiTarget == true )
		{
			// nullだった場合は引き返す
			if( gobjSkillTarget[mTagDebuffId] == null )
			{
				// A null slot returns before the cursor moves on, so the cursor stays on that slot
				// and later calls stop at it again.
				return;
			}
			
			// Each multi-target call uses the next slot. With three targets, successive calls
			// debuff slots 0, 1 and 2, and a fourth call returns at the length check.
			ret = gobjSkillTarget[mTagDebuffId].GetComponent<Enemy>().SetParamDown( type, turn, count, param, param1 );
		}
		else
		{
			ret = gobjTargetObject.GetComponent<Enemy>().SetParamDown( type, turn, count, param, param1 );
		}

		// The cursor moves on in both modes, so a later multi-target call starts after the slots
		// used so far.
		mTagDebuffId++;

		if( ret == true )
		{
			CheckMoruboruHood();
		}

	}

	//--------------------------------------------------------------------
	/// <summary>
	/// 敵全員にデバフパラメータをDown
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="param">Int.</param>
	/// <param name="turn">Turn.</param>
	/// <param name="count">Count.</param>
	///-------------------------------------------------------------------- */
	private void SetTargetParamDownAll( EnemyDebuffIcon.eType type, int param, int turn, int count = 0 )
	{
		// Uses the same cursor guard as the single-target version but never moves mTagDebuffId
		// itself, so it stops only after other calls push the cursor past the end.
		if( gobjSkillTarget.Length <= mTagDebuffId )
		{
			return;
		}

		// Targets come from BattleCommon.GetEnemyObjects, not from the skill target list. A null
		// result means no enemy is debuffed.
		GameObject[]	targetObjs = BattleCommon.GetEnemyObjects();
		if( targetObjs == null )
		{
			return;
		}

		for( int i=0; i<targetObjs.Length; i++ )
		{
			// param1 is not passed here. CheckMoruboruHood can run once for each enemy that takes
			// the debuff.
			bool ret = targetObjs[i].GetComponent<Enemy>().SetParamDown( type, turn, count, param );
			if( ret == true )
			{
				CheckMoruboruHood();
			}
		}
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// 攻撃対象の苦手属性パラメータをDown
	/// </summary>
	/// <param name="param">Int.</param>
	///-------------------------------------------------------------------- */
	private void SetWeakElementParam( GameObject tagObj, Define.eCharaAttr attr, int downNum, int limit, int turn )
	{
		// Takes the target directly and uses no cursor, so it can be called in any order relative
		// to the other debuff helpers.
		bool ret = tagObj.GetComponent<Enemy>().SetWeakElementInit( attr, downNum, limit, turn );
		if( ret == true )
		{
			CheckMoruboruHood();
		}
	}

	/// <summary>
	/// ウィークポイント、デバフ解除
	/// </summary>
	private void ResetBuffAll()
	{
		// Calls ResetAll on every enemy returned by GetEnemyObjects. A null list leaves all
		// enemies unchanged.
		GameObject[]	targetObjs = BattleCommon.GetEnemyObjects();
		if( targetObjs == null )
		{
			return;
		}
		for( int i=0; i<targetObjs.Length; i++ )
		{
			targetObjs[i].GetComponent<Enemy>().ResetAll();
		}
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// 攻撃対象のダメージモーションを開始
	/// </summary>
	///-------------------------------------------------------------------- */
	private void SetTargetDamageMotion( bool isRandom = false )
	{
		// Multi-target motions use mTagMotionId, which is separate from the debuff cursor, so
		// motions and debuffs move through the targets independently.
		if( mIsMultiTarget == true )
		{
			if (gobjSkillTarget.Length <= mTagMotionId)
			{
				return;
			}

			if( gobjSkillTarget[mTagMotionId] == null )
			{
				return;
			}

			if( isRandom == true )
			{
				// Picks an enemy with the integer Random.Range, whose upper bound is excluded:
				// three enemies give index 0, 1 or 2.
				GameObject[]	randomObjs = BattleCommon.GetEnemyObjects();
				if( randomObjs == null )
				{
					return;
				}
				int id = Random.Range( 0, randomObjs.Length );
				randomObjs[id].GetComponent<Enemy>().SetDamageMotion();
				// Returning here skips the increment, so a random hit never uses up a target slot.
				return;
			}
			else
			{
				gobjSkillTarget[mTagMotionId].GetComponent<Enemy>().SetDamageMotion();
			}
			mTagMotionId++;
		}
		else
		{
			if (isRandom == true)
			{
				// This branch calls GetEnemyObjects with false, while the multi-target random
				// branch uses the default argument.
				GameObject[] randomObjs = BattleCommon.GetEnemyObjects(false);
				if (randomObjs == null)
				{
					return;
				}
				int id = Random.Range(0, randomObjs.Length);
				randomObjs[id].GetComponent<Enemy>().SetDamageMotion();
			}
			else
			{
				if (gobjTargetObject == null)
				{
					return;
				}
				gobjTargetObject.GetComponent<Enemy>().SetDamageMotion();
			}
		}
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// 攻撃対象のダメージモーションを開始
	/// </summary>
	///-------------------------------------------------------------------- */
	private void SetTargetDamageMotionAll()
	{
		// Plays the damage motion on every enemy from GetEnemyObjects(false) and uses no cursor.
		GameObject[] randomObjs = BattleCommon.GetEnemyObjects(false);
		if (randomObjs == null)
		{
			return;
		}
		foreach( GameObject enemy in randomObjs )
		{
			enemy.GetComponent<Enemy>().SetDamageMotion();
		}
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// 非表示
	/// </summary>
	///-------------------------------------------------------------------- */
	private void HideChara()
	{
		// Sets both the local hide flag and the shared BattleCharaCommon flag, refreshes the buff
		// display for the Skill animation and turns the aura off. It does not hide the model.
		// HideChara2 does that through CharaMgr.
		mIsHide = true;
		gameObject.GetComponent<BattleCharaCommon>().IsHide = true;
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().UpdateBuff( EAnim.Skill );
		SetCosmosAuraActive( false );
	}

	/// <summary>
	/// Hides only the model through CharaMgr and leaves the hide flags and aura unchanged.
	/// </summary>
	private void HideChara2()
	{
		gobjCharaPosition.GetComponent<CharaMgr>().HideChara();
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// 登場
	/// </summary>
	///-------------------------------------------------------------------- */
	private void ShowChara()
	{
		// The reverse of HideChara and HideChara2 together: clears both hide flags, shows the
		// model and refreshes the buff display for Stand.
		mIsHide = false;
		gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
		gobjCharaPosition.GetComponent<CharaMgr>().ShowChara();
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().UpdateBuff( EAnim.Stand );
	}

	private void ShowCharaAnimEnd()
	{
		SetCosmosAuraActive (true);
		// For these job ids the character position is reset to the origin and the aura object is
		// turned on directly, after SetCosmosAuraActive(true).
		if( GameResData.player[mId].jobId == 354 || GameResData.player[mId].jobId == 375 || GameResData.player[mId].jobId == 453 || 
			GameResData.player[mId].jobId == 458 || GameResData.player[mId].jobId == 481) {
			this.gobjCharaPosition.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			this.gobjCosmosAura.SetActive( true );
		}
		
		if( mIsPlayPremiumSkill == true ) {
			// For job 46 during a premium skill, the method returns before the hide and skill
			// flags are cleared, so the character stays hidden.
			if((int)GameResData.player[mId].jobId == 46) {
				// 出現アニメの再生を行わない
				return;
			}
		}
		
		Define.eSkill skillId = GameResData.player[mId].skillData.id;

		// hide解除処理
		mIsHide = false;
		gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
		gobjCharaPosition.GetComponent<CharaMgr>().ShowChara();

		// バトル演出スキルフラグを解除
		mIsSkill = false;
		mIsSkillEnd = false;

		// ActionEnd is skipped only for job 389 while mIsSkillAct is false. Every other job always
		// calls it.
		if ((int)GameResData.player [mId].jobId != 389 || mIsSkillAct) {
			gameObject.GetComponent<BattleCharaCommon> ().ActionEnd ();
		}

		if( mIsPlayPremiumSkill == false )
		{
			// Per-skill clean-up runs only when no premium skill is playing. The premium path
			// handles only the alter-ego hide below.
			switch( skillId )
			{
				// バトル演出スキル
				case Define.eSkill.s043_Sentinel:
					{
						// Moves back to the default x and y from charaDefaultPos for this slot and
						// keeps the current z. It also clears guardRate and the move-back counter.
						// s002_Guard below does the same steps.
						Vector3 targetTrans = gameObject.transform.localPosition;
						targetTrans.x = PlayerCharaController.charaDefaultPos[mId,0];
						targetTrans.y = PlayerCharaController.charaDefaultPos[mId,1];

						gameObject.transform.localPosition = targetTrans;
						
						GameResData.player[mId].skillBonus.guardRate = 0;

						mTransBackCnt = 0f;

						mIsSkillAct = false;
					}
					break;

				// バトル演出スキル
				case Define.eSkill.s002_Guard:
					{
						Vector3 targetTrans = gameObject.transform.localPosition;
						targetTrans.x = PlayerCharaController.charaDefaultPos[mId,0];
						targetTrans.y = PlayerCharaController.charaDefaultPos[mId,1];

						gameObject.transform.localPosition = targetTrans;
						
						GameResData.player[mId].skillBonus.guardRate = 0;

						mTransBackCnt = 0f;

						mIsSkillAct = false;
					}
					break;

				// バトル演出スキル
				case Define.eSkill.s014_Disturbance:

					// Clears the multi-target flag before ending the ability, so later SetTarget
					// calls use gobjTargetObject again.
					mIsMultiTarget = false;
					gobjPlayerController.GetComponent<PlayerCharaController>().EndSkillAbility( mId );

					break;

				// バトル演出スキル
				case Define.eSkill.s048_Meikyo:

					gobjPlayerController.GetComponent<PlayerCharaController>().EndSkillAbility( mId );

					break;

				// バトル演出スキル
				case Define.eSkill.s031_OverRush:
				case Define.eSkill.s033_Mystery:
				case Define.eSkill.s038_Dark:
				case Define.eSkill.s054_LightningStorm:
				case Define.eSkill.s056_HolyRay:
				case Define.eSkill.s057_ReleaseOfAnger:
				case Define.eSkill.s018_DarkSword:
				case Define.eSkill.s023_MagicSword:
					gobjPlayerController.GetComponent<PlayerCharaController>().EndSkillAbility( mId );
					mIsAnimDefault = false;

					break;

				// バトル演出スキル
				case Define.eSkill.s055_WaveShock:
					gobjPlayerController.GetComponent<PlayerCharaController>().EndSkillAbility( mId );
					mIsAnimDefault = false;

					mIsSkillAct = false;
					break;

				// バトル演出スキル
				case Define.eSkill.s011_Iai:
					mIsAnimDefault = false;
					QuestResData.partyBonus.breakShellingRate = 1f;
					gobjBreakGauge.GetComponent<BreakGauge>().SetActive(true);

					break;

				case Define.eSkill.s029_FastBoost:
					// FastBoost sets both skill flags back to true right after they were cleared
					// above, so its skill stays marked as active and ended.
					mIsSkill = true;
					mIsSkillEnd = true;
					break;

				// バトル演出スキル
				case Define.eSkill.s032_Throw:
					mIsAnimDefault = false;
					break;
					
				case Define.eSkill.s039_ShadowAlterEgo:
					if( mIsSkillAct == true )
					{
						gameObject.GetComponent<BattleCharaCommon>().IsHide = true;
					}
					break;
				
				case Define.eSkill.s045_Sange:
				
					// クリティカルが発動していたら精霊力アビ使用回数を倍増する
					if( mIsCritical == true )
					{
						// Adds one play count and caps it at 4. For example, 2 becomes 3 and 4
						// stays 4. The result is passed to SetOverPowerNum with 30.
						GameResData.player[mId].skillBonus.skillPlayCnt += 1;
						if( 4<GameResData.player[mId].skillBonus.skillPlayCnt )
						{
							GameResData.player[mId].skillBonus.skillPlayCnt = 4;
						}
						SetOverPowerNum( GameResData.player[mId].skillBonus.skillPlayCnt, 30 );
					}

					UpdateHumbaverBelt();
					mIsUpdateHumbaver = false;
					mIsCritical = false;
					
					GameResData.player[mId].skillBonus.strRate = 0;

					break;
					
				case Define.eSkill.s050_FullPower:
					// The FullPower bonus is applied only while the break gauge is active.
					if(BreakGauge.IsBreakActive(true) == true)
					{
						SetOverPowerNum( GameResData.player[mId].skillBonus.skillQuest, 30 );
					}
					break;
			}
			// mIsDamageSkip is cleared only on the non-premium path.
			mIsDamageSkip = false;
		}
		else
		{
			// After a premium skill, the alter-ego skills hide the character again if the skill
			// action is still marked active.
			if( skillId == Define.eSkill.s012_AlterEgo ||
				skillId == Define.eSkill.s039_ShadowAlterEgo )
			{
				if( mIsSkillAct == true )
				{
					gameObject.GetComponent<BattleCharaCommon>().IsHide = true;
				}
			}
		}

		// ギガンテレプター プレミアムスキルが発動していなかったらプレミアムスキルを戻す
		if( (int)GameResData.player[mId].skillData.id == (int)Define.eSkill.s013_Jump &&
			gobjPremiumSkill.activeSelf == false )
		{
			// アビ UI戻す
			SetArousalActive( true );

			// For the Jump skill with the premium object inactive, the arousal UI comes back. The
			// character is hidden again only when a premium skill is playing and this slot's
			// premCount is 0.
			if( mIsPlayPremiumSkill == true
				
				&& QuestResData.resumeBattle.premCount[mId] == 0 )
			{
				HideChara();
			}
		}

		// プレミアム再生中、勝利状態の場合は通常モーションをしないように変更
		if( mIsPlayPremiumSkill == true &&
			mAnimStat == EAnim.Joy )
		{

		}
		else if( (int)GameResData.player[mId].jobId == 380 && mIsPlayPremiumSkill == true )
		{
			// Job 380 during a premium skill drops to Down only when down and the Chocobo map is
			// not active. The empty branch above leaves a premium Joy animation alone.
			ChangeAnim( EAnim.Stand );
			
			// デバフジョブ
			if( IsDown() == true &&
				gobjPlayerController.GetComponent<PlayerCharaController>().IsChocoboMapActive() == false )
			{
				ChangeAnim( EAnim.Down );
			}
		}
		else
		{
			// Stand is set first and Down then overrides it when IsDown is true, so a downed
			// character never stays in Stand.
			ChangeAnim( EAnim.Stand );

			// デバフジョブ
			if( IsDown() == true )
			{
				ChangeAnim( EAnim.Down );
			}
		}
		// The quickDraw buff sets the shared hide flag again after the earlier clears.
		if( IsSetBuff( Define.eStateEffectId.quickDraw ) )
		{
			// バトル演出スキル
			gameObject.GetComponent<BattleCharaCommon>().IsHide = true;
		}
	}

	/// <summary>
	/// Returns the single target even while multi-target mode is active.
	/// </summary>
	public GameObject GetTargetObject()
	{
		return gobjTargetObject;
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// トランスフォーム設定
	/// </summary>
	/// <param name="targetTrans">Target trans.</param>
	/// <param name="frame">Frame.</param>
	///-------------------------------------------------------------------- */
	private void SetCharaMove( Vector3 targetTrans, float frame )
	{
		// Example: targetTrans (10,0,0) with this object at local (4,0,0) gives targetPos (6,0,0).
		// With the character position at (0,0,0) and frame 12, moveVec is (0.5,0,0) per
		// 60-per-second frame, which Update applies.
		mMoveData.isActive = true;
		mMoveData.moveCnt = frame;

		// 移動先とparentObjとの位置の調整
		Vector3 targetPosDt = targetTrans;
		Vector3 oldPosDt    = gameObject.transform.localPosition;
		mMoveData.targetPos = targetPosDt - oldPosDt;

		// move Value
		Vector3 oldPos		= gobjCharaPosition.transform.localPosition;
		mMoveData.moveVec = ( mMoveData.targetPos - oldPos )/( float )frame;
	}

	//--------------------------------------------------------------------
	/// <summary>
	/// 処理
	/// </summary>
	///-------------------------------------------------------------------- */
	private void Update()
	{
		// Nothing, not even the timers, runs until initialization is done.
		if( mIsInitialize == false ) return;
	
		// Mines and the sentinel are updated before any early return, so they keep running during
		// escape and premium skills.
		UpdateMineBullets();

		UpdateSentinel();

		if( gobjCosmosAura.activeSelf == true ) {
			// The aura follows the animation offset relative to this object, with z moved 0.4
			// lower.
			Vector3 pos = GetAnimOfs() - gameObject.transform.localPosition;
			pos.z -= 0.4f;
			this.gobjCosmosAura.transform.localPosition = pos;
		}

		// アビサポートメモリア後の遅延読み込み
		if( mIsSupportLoad == true )
		{
			// Checks every frame until the character's base material is available, then applies it
			// and restarts the Stand animation. The flag is cleared only when that succeeds.
			CharacterLoader.CharaData data = CharacterLoader.GetData( mId );
			if( data.baseMaterial != null )
			{
				var cm = gobjCharaPosition.GetComponentInChildren<CharaMgr>();
				cm.SetMaterial( data.baseMaterial );
				cm.ChangeSsAnim( CharaMgr.eCharaStat.Stand, true );
				
				mIsSupportLoad = false;
			}
		}
		
		// ガードスキル再生待ち
		if( mGuardPlayCnt > 0 )
		{
			// Timers count in frame units: deltaTime*60 removes about one per frame at 60 fps, so
			// 30 counts last about half a second. When the count reaches zero the action fires
			// once and the count is set to 0.
			mGuardPlayCnt -= Time.deltaTime*60f;
			if( mGuardPlayCnt <= 0 )
			{
				SetGuardSkill( mGuardTargetId );
				mGuardPlayCnt = 0f;
			}
		}

		// アビ再使用可能カウント
		if( mAbilityChargeReqCnt > 0f ) {
			mAbilityChargeReqCnt -= Time.deltaTime*60f;
			if( mAbilityChargeReqCnt <= 0f ) {
				// Applies the stored charge number, then clears the count, the stored number and
				// the controller's command ability point.
				SetAbilityChargeNum( mAbilityChargeReqNum, true );
				mAbilityChargeReqCnt = 0f;
				mAbilityChargeReqNum = 0;

				gobjPlayerController.GetComponent<PlayerCharaController>().SetCommandAbilityPoint(0);
			}
		}
		
		// 脱出中
		if( 0 < mEscapeStat ) {
			// State 1 waits until the Chocobo dungeon case or errorCode 1. Any other code keeps
			// state 1 and checks again next frame. States 2 and 3 do nothing, and the return below
			// blocks all other updates while escaping.
			switch( mEscapeStat ) {
				case 1:
					int err = Quest_tonzura.errorCode;
					if(GameResData.questData.isChocoboDungeon) {
						// 漆黒のチョコボ
						mEscapeStat = 3; // メニュー画面遷移時のローディング解放のフラグを回避.
						mIsBattleField = false;
						gobjBattleController.GetComponent<BattleMain>().ChocoboEscape();
						mIsPlayPremiumSkill = false;
						mPremiumSkillState = 0;
					}else if(err == 1) {
						// 逃げることが出来ます
						SeqList.MainMenu.EntryLoading();
						QuestSave.EndSet();
						mEscapeStat = 2;
					}
					break;
				case 2:
					break;
			}
			return;
		}
		
		// プレミアムスキル発動会
		if( mIsPlayPremiumSkill == true ) {
			
			// In multiplayer the whole frame ends while the manager is inactive, so the premium
			// sequence pauses.
			if( GameResData.questData.isMulti ) {
				PffMultiPlay.PffmpManager manager = PffMultiPlay.PffmpManager.GetPffmpManager();
				if( !manager.IsActive ) return;
			}
			
			switch( mPremiumSkillState ) {
				case 1:
					// State 1 waits for the current character animation to finish, and for the
					// cut-in atlas unless the debug flag is set, then starts every child cut-in
					// animation and moves to state 2.
					if( gobjCharaPosition.GetComponentInChildren<CharaMgr>().IsPlaying() == false )
					{
						int charaId = GameResData.player[mId].jobId;
						UIAtlas tempAtlas = AssetLoader.GetCharaCutInAtlas( charaId );
						// フラグでskipできるようにする
						if( FFPrsDebug.isPremiumDebug == false )
						{
							if( tempAtlas == null ) return;
						}

						ChangeAnim( EAnim.Stay );

						gobjCutIn.SetActive( true );
						// 動かすもの再生
						for( int i=0; i<gobjCutIn.transform.childCount; i++ ) {
							GameObject gobjCom = gobjCutIn.transform.GetChild( i ).gameObject;
							Script_SpriteStudio_Root	scriptSS = gobjCom.GetComponentInChildren<Script_SpriteStudio_Root>();
							scriptSS.AnimationPlay();
						}

						mPremiumSkillState = 2;

						// Auraを消す
						SetCosmosAuraActive( false );

						if( tempAtlas != null ) {	// チャット欄では読み込みしていなく、ぬるぽになるため
							// 切り抜き画像
							Material mat = tempAtlas.spriteMaterial;
							Script_SpriteStudio_Root img = gobjCutInIllust.GetComponentInChildren<Script_SpriteStudio_Root>();
							img.TableMaterial[0] = mat;
						}

						// カットイン背景画像
						int type = (int)QuestResData.memento.type;

						// Cosmos memoria forces background type 4. The material path is built from
						// the type, so type 2 loads SkillCutIn_2.
						if( IsCosmosMemoria() == true ) {
							type = 4;
						}

						Material cutInBg = Resources.Load( "SkillCutIn_Tex/SkillCutIn_" + type.ToString("0"))as Material;
						cutInBg.shader = Shader.Find( "Custom/SpriteStudio5/Mix" );
						Script_SpriteStudio_Root bgScript = gobjCutInBg.GetComponentInChildren<Script_SpriteStudio_Root>();
						// The background material goes into slot 4 of the cut-in background's
						// material table.
						bgScript.TableMaterial[4] = cutInBg;
						SoundDrv.PlaySe("se2147");

						// デバフアイコンを非表示にする
						gobjDebuffController.SetActive( false );

						// マルチ プレミアムスキル発動開始送信
						if(GameResData.questData.isMulti) {
							PffMultiPlay.PffmpManager manager = PffMultiPlay.PffmpManager.GetPffmpManager();
							// Sends the premium start to all clients, then calls SetPsHate.
							manager.SetActionStart(mId, PffMultiPlay.ePffmpAction.PremiumSkill, GameResData.player[mId].premiumData.master_id, PhotonTargets.All );
							SetPsHate();
						}
					}
					break;

				case 2:
					Script_SpriteStudio_Root scriptCutInUpper = gobjCutIn.GetComponentInChildren<Script_SpriteStudio_Root>();
					// State 2 waits for the upper cut-in to stop. Jobs 106, 343 and 68 open their
					// input screens, and every other job starts the premium skill at once. All of
					// them then move to state 3.
					if( scriptCutInUpper.StatusIsPlaying == false )
					{
						if( GameResData.player[mId].jobId == 106 )
						{
							// 忍者のみ入力待機
							gobjPlayerController.GetComponent<PlayerCharaController>().SetNinjutsuInput( mId );
						}
						else if( GameResData.player[mId].jobId == 343 )
						{
							gobjPlayerController.GetComponent<PlayerCharaController>().SetJobChangeInput( mId );
							QuestResData.resumeBattle.isPlayCosmosSkill = true;
						}
						else if( GameResData.player[mId].jobId == 68 )
						{
							// バイオラント
							gobjPlayerController.GetComponent<PlayerCharaController>().SetViolentInput( mId );
						}
						else
						{
							//プレミアム再生
							PlayPremiumSkill();
						}

						if( GameResData.player[mId].jobId == 313 ) {
							SoundDrv.SetFadeVolume(0.05f, 60);
						}

						mPremiumSkillState = 3;

						// カットイン消す
						BattleCommon.StartBattleController();

						// ロボマーが盾になれるかをチェック
						int targetId = GameResData.player[mId].premiumData.master_id;
						// The enemy controller's premium check is skipped for job 46.
						if( GameResData.player[mId].jobId != 46 )
						{
							gobjEnemyController.GetComponent<EnemyController>().CheckPremiumSkillOp( targetId );
						}

						gobjCutIn.SetActive( false );

						// ビクティに入力があれば入力状態に入る
						if( GameResData.player[mId].jobId == 66 )
						{
							gobjPlayerController.GetComponent<PlayerCharaController>().SetHissatuInput();
						}
					}
					break;

				case 3:
					// State 3: input jobs poll their input state. 0 returns each frame, 1 launches
					// the chosen action and returns, and any other value falls through to the end
					// check.
					int jobId = GameResData.player[mId].jobId;

					// ドラゴンは間隔なし
					if( jobId == 250 )
					{
						// Job 250 leaves the state while the premium object is inactive, so the
						// end check is not reached until it turns on.
						if( gobjPremiumSkill.activeSelf == false )
						{
							break;
						}
					}

					if( GameResData.player[mId].jobId == 106 ) {
						int iputState = gobjPlayerController.GetComponent<PlayerCharaController>().GetNinjutsuState();
						if( iputState == 0 ) { // 未入力
							return;
						}
						else if( iputState == 1 ) { // ボタン入力
							mIsPlayPremiumSkill = true;
							int ninjutsuId = gobjPlayerController.GetComponent<PlayerCharaController>().GetNinjutsuId();
							PlayHissatu( ninjutsuId, false ); // 変わり身
							return;
						}
					}

					if( GameResData.player[mId].jobId == 343 ) {
						int iputState = gobjPlayerController.GetComponent<PlayerCharaController>().GetJobChangeState();
						if( iputState == 0 ) { // 未入力
							return;
						}
						else if( iputState == 1 ) { // ボタン入力（ジョブチェンジ）

							mIsPlayPremiumSkill = true;

							int skillId = gobjPlayerController.GetComponent<PlayerCharaController>().GetJobChangeId();

							string s;

							// ToString("000") and ("00") pad with zeros, so job 343 with skill 5
							// gives "AbiStart_Prem_3431_05_Control".
							s = "AbiStart_Prem_" + jobId.ToString("000") + "1" + "_" + skillId.ToString("00") + "_Control";

							bool ret = gobjPremiumSkill.GetComponent<JobSkillController>().Set( 100, s, Vector3.zero, Vector3.zero, false, false,true  );

							// If Set fails, the method returns before any premium damage is
							// applied.
							if( ret == false ) {
								return;
							}

							// プレミアムスキルダメージ
							SetPremiumSkillDamage( skillId, null );
							mPremMsgCnt = skillId;
							return;
						}
					}

					if( GameResData.player[mId].jobId == 66 ) {
						int iputState = gobjPlayerController.GetComponent<PlayerCharaController>().GetHissatuState();
						if( iputState == 0 ) { // 未入力
							return;
						}
						else if( iputState == 1 ) { // ボタン入力
							mIsPlayPremiumSkill = true;
							int hissatuId = gobjPlayerController.GetComponent<PlayerCharaController>().GetHissatuId();
							PlayHissatu( hissatuId, true );
							return;
						}
					}

					// バイオラント
					if( GameResData.player[mId].jobId == 68 )
					{
						// 選択するのは一回のみ
						if( mPremSelectId == -1 ) {
							// mPremSelectId starts at -1. Once a choice is stored, later frames
							// skip this polling and go to the end check.
							int iputState = gobjPlayerController.GetComponent<PlayerCharaController>().GetViolentState();
							if( iputState == 0 ) { // 未入力
								return;
							}
							else if( iputState == 1 ) { // ボタン入力
								mIsPlayPremiumSkill = true;
								mPremSelectId = gobjPlayerController.GetComponent<PlayerCharaController>().GetViolentId();
								PlayPremiumSkill();
								return;
							}
						}
					}

					// The premium ends when the skill controller stops playing or mPlayPremiumEnd
					// forces it. It then checks dead enemies, restarts the battle controller and
					// moves to state 5.
					if( gobjPremiumSkill.GetComponentInChildren<JobSkillController>().IsPlaying() == false ||
						mPlayPremiumEnd == true ) {
						gobjEnemyController.GetComponent<EnemyController>().PremDeadCheck();

						BattleCommon.StartBattleController();
						
						mPlayCaInterrupt = true;

						mPremiumSkillState = 5;
						mPlayPremiumEnd = false;
					}
					break;

				// State 5 only handles down and damage motions while the battle controller is
				// active, and waits further while BattleMain reports invulnerability.
				case 5:
					
					// 復帰中はダウン・ダメージモーションのみ処理
					if( BattleCommon.IsActiveBattleController() == true )
					{
						if( HpController.GetNowHp() == 0 )
						{
							if( mAnimStat != EAnim.Down &&
								gobjCharaPosition.GetComponentInChildren<CharaMgr>().IsPlaying() == false )
							{
								ChangeAnim( EAnim.Down );
							}

							break;
						}

						CheckAnimDamageDefault();
						break;
					}
					
					if( gobjBattleController.GetComponent<BattleMain>().IsmInvulnerability() )
					{
						break;
					}
					
					// プレミアムスキル終了コールバック
					gobjEnemyController.GetComponent<EnemyController>().PremDeadCheck();
					gobjBreakGauge.GetComponent<BreakGauge>().SetPremStartRate(0);

					// Dying during a premium skill keeps state 5, so each later frame repeats
					// these checks and shows Down once the animation finishes.
					if( HpController.GetNowHp() == 0 )
					{
						mPlayCaInterrupt = true;
						mIsPremiumPlayDead = true;

						if( mAnimStat != EAnim.Down &&
							gobjCharaPosition.GetComponentInChildren<CharaMgr>().IsPlaying() == false )
						{
							ChangeAnim( EAnim.Down );
						}

						break;
					}

					gobjPlayerController.GetComponent<PlayerCharaController>().EndButigireInput(); // エンド処理は絶対する必要がある

					mPlayCaInterrupt = true;

					// If the battle controller has become active again, the rest waits for a later
					// frame, which runs the steps above again.
					if( BattleCommon.IsActiveBattleController() == true )
					{
						break;
					}

					int charaId2 = GameResData.player[mId].jobId;
					// Job 46 starts the escape object outside the Chocobo dungeon, sets the escape
					// state and returns, so the escape branch takes over from the next frame.
					if( charaId2 == 46 )
					{
						if(GameResData.questData.isChocoboDungeon == false) {
							GameObject gobjParent = new GameObject( "tonzura_apiobj" );
							Quest_tonzura script = gobjParent.AddComponent<Quest_tonzura>();
							script.startSet();
						}
						// 逃走
						mEscapeStat = 1;
						return;
					}
					else if( charaId2 == 313 ) {
						SoundDrv.SetFadeVolume(1.0f, 60);
					}

					// In the premium end phase, mIsNotBack is set, so EndAbility is told not to
					// return the character, and SetOut below is replaced by re-enabling the job
					// skill effect.
					if( mEndPhaseState == PlayerCharaController.eEndPhaseStat.premium )
					{
						mIsNotBack = true;
						mEndPhaseState = PlayerCharaController.eEndPhaseStat.none;

						gobjPlayerController.GetComponent<PlayerCharaController>().EndAbility( mId, !mIsNotBack, true );

						if( charaId2 == 52 )
						{
							gobjPlayerController.GetComponent<PlayerCharaController>().EndButigireInput(); // エンド処理は絶対する必要がある
						}
					}

					// JAMMER
					if( charaId2 == 61 ) {
						int masterId = GameResData.player[mId].masterId;
						// Job 61 reloads its premium data from GetPremiumSkillData with 0 and its
						// master id.
						GameResData.player[mId].premiumData.Set( GetPremiumSkillData( 0, masterId ) );
					}

					// The character goes out and the ability ends only if CheckEnemyEndFast is
					// false. Jobs 407, 107 and 178 end without the ability voice.
					if( mIsNotBack == false )
					{
						// 差分対応 バトルじゃない時処理を飛ばすかどうかのチェック
						if( !gobjBattleController.GetComponent<BattleController>().CheckEnemyEndFast() )
						{
							// アウト
							SetOut();

							bool isAbiVoice = true;
							if( charaId2 == 407 ||
								charaId2 == 107 ||
								charaId2 == 178 )
							{
								isAbiVoice = false;
							}

							gobjPlayerController.GetComponent<PlayerCharaController>().EndAbility( mId, true, isAbiVoice );
						}
					}
					else
					{
						EnableJobSkillEffect( true );
					}

					// State 0 with the premium flag cleared returns the character to the normal
					// update path from the next frame.
					mPremiumSkillState = 0;
					mIsPlayPremiumSkill = false;

					// 複数攻撃フラグを解除
					mIsMultiTarget = false;

					mIsResetPosition = true;

					mPremDamageCnt = 0;
					mAttackCnt = 0;

					gobjEnemyObjects = null;
					mIsMoruboruSkip = false;
					QuestResData.partyBonus.breakShellingRate = 1f;

					// デバフアイコンを表示する
					gobjDebuffController.SetActive( true );
					gobjPlayerController.GetComponent<PlayerCharaController>().SetSupportMemoriaWindow( true, false );

					// ミドミドのバブルをARITHMETICCOUNTつに戻す
					if( charaId2 == 419 )
					{
						EnableArithmeticEffect( true );
					}

					// 差分対応 全体回復させていたら敵の装備をチェックしてバーサク入れる
					if( gobjBattleController.GetComponent<BattleController>() != null &&
						charaId2 != 6 &&	// 風っさん
						charaId2 != 250 &&	// ドラゴン系
						charaId2 != 35 &&	// 忍者
						charaId2 != 380 && // 漆黒の主	ここでループしてたのでは
						charaId2 != 168 &&	// スノウ
						charaId2 != 314 )	// ビクティ
					{
						gobjBattleController.GetComponent<BattleController>().CheckEnemyLife();
					}

					mIsNotBack = false;

					mPlayCaInterrupt = true;

					// クラウドが耐えたときの処理
					if( charaId2 == 238 && mIsPremiumPlayDead == false ) {
						gobjPlayerController.GetComponent<PlayerCharaController>().EndEnergyShare();
					}else{
						gobjPlayerController.GetComponent<PlayerCharaController>().PremiumSkillEnd();
					}

					// 罰使用プレイヤーから開始したが、別キャラからスタートしていたら
					// 罰を外した状態にする
					if( charaId2 == 315 && mId != mPraiseBeforeId ) {
						gobjPlayerController.GetComponent<PlayerCharaController>().LowCharacterUpdate( mPraiseBeforeId, false );
					}
					mIsPremiumPlayDead = false;

					// Aura
					SetCosmosAuraActive( true );

					// マルチ プレミアムスキル終了送信
					if(GameResData.questData.isMulti) {
						// Removes the queue entry returned by FetchQueuePlayerA, then sends HP, a
						// timeout count of 30 and an active-client reset to all clients.
						PffMultiPlay.PffmpManager manager = PffMultiPlay.PffmpManager.GetPffmpManager();
						// プレミアムスキルリストから自キャラを検索して削除
						manager.DeleteQueuePlayerA(manager.FetchQueuePlayerA().Id, PhotonTargets.All );

						// HP
						manager.SetActionResult(HpController.GetNowHp(), HpController.GetMonsterHp(),PhotonTargets.All );

						// アクションタイムアウトカウント
						manager.SetTimeoutCountAll( 30, PhotonTargets.All );

						// プレイヤーIDリストのクリア
						manager.ClearActiveClient( PhotonTargets.All );
					}

					break;

				case 4:
					// Job 70 moves the premium skill object with mMoveData during playback and
					// snaps both objects to targetPos when the count runs out. The normal movement
					// code below does not run during a premium skill.
					if( (int)GameResData.player[mId].jobId == 70 && mMoveData.isActive == true ) {
						float dt = Time.deltaTime*60f;
						gobjPremiumSkill.transform.localPosition += mMoveData.moveVec*dt;
						mMoveData.moveCnt -= dt;
						if( mMoveData.moveCnt <= 0f ) {
							gobjPremiumSkill.transform.localPosition = mMoveData.targetPos;
							gobjCharaPosition.transform.localPosition = mMoveData.targetPos;

							mMoveData.isActive = false;
						}
					}

					// On end, only job 260 restarts the battle controller here. Every job
					// re-enables the job skill effect and ends the premium event state.
					if( gobjPremiumSkill.GetComponentInChildren<JobSkillController>().IsPlaying() == false ||
						mPlayPremiumEnd == true ) {
						if( (int)GameResData.player[mId].jobId == 260 )
						{
							BattleCommon.StartBattleController();
						}

						// バグモン
						EnableJobSkillEffect( true );

						gobjEnemyController.GetComponent<EnemyController>().PremDeadCheck();

						EndPremiumEventState();
						mPlayCaInterrupt = true;
						mPlayPremiumEnd = false;

						mIsMoruboruSkip = false;
						QuestResData.partyBonus.breakShellingRate = 1f;

						// ジョブ要件の為、関数ではなく直打
						if( (int)GameResData.player[mId].jobId == 47 ||
							(int)GameResData.player[mId].jobId == 64 ||
							(int)GameResData.player[mId].jobId == 389 )
						{
							// カウンター攻撃チェック
							if( (int)GameResData.player[mId].jobId == 64 ||
								(int)GameResData.player[mId].jobId == 389 )
							{
								// Each end uses one counter. For example, mCounterNum 2 drops to 1
								// and leaves the state without showing the break gauge, and the
								// next end reaches 0 and goes on.
								mCounterNum--;
								// カウンター発生中なのでゲージをつけてはいけない
								if( 0<mCounterNum )
								{
									break;
								}
							}

							gobjBreakGauge.GetComponent<BreakGauge>().SetActive( true );

							// 侍のみ
							if( true == mIsPremAbility )
							{
								// The samurai path goes out only while enemies remain. It ends the
								// ability itself unless another player's premium or ability is
								// active, and then only lowers this character.
								if( gobjBattleController.GetComponent<BattleController>().CheckEnemyEndFast() == false )
								{
									// アウト
									SetOut();

									// 他のマジックパーティで、自キャラだけスキル発動中だったら、アビ出し演出を外しアウトする
									if( true != gobjPlayerController.GetComponent<PlayerCharaController>().IsElsPlayerPremiumActive( mId ) &&
										true != gobjPlayerController.GetComponent<PlayerCharaController>().IsElsPlayerAbilityActive( mId ) )
									{
										gobjPlayerController.GetComponent<PlayerCharaController>().EndAbility( mId, true, true );
									}
									else
									{
										gobjPlayerController.GetComponent<PlayerCharaController>().LowCharacterUpdate( mId, false );
									}
									
									mIsPremAbility = false;
									mIsCounterIn = false;
								}
							}
						}

						if( (int)GameResData.player[mId].jobId == 357 )
						{
							mEndPhaseState = PlayerCharaController.eEndPhaseStat.none;
						}
					}
					break;

				// State 6 applies default animations every frame and, on end, marks the event
				// finished and moves to the state 5 clean-up with the break gauge shown.
				case 6:
					CheckAnimDefault();
					if( gobjPremiumSkill.GetComponentInChildren<JobSkillController>().IsPlaying() == false ||
						mPlayPremiumEnd == true ) {
						gobjEnemyController.GetComponent<EnemyController>().PremDeadCheck();

						gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
						mPremiumSkillState = 5;
						mEndPhaseState = PlayerCharaController.eEndPhaseStat.none;
						mPlayCaInterrupt = true;
						mPlayPremiumEnd = false;
						gobjBreakGauge.GetComponent<BreakGauge>().SetActive( true );
					}
					break;
				case 7: // マジックコンボ中断
					// An interrupted combo clears the premium flags directly, without the state 5
					// clean-up.
					if( gobjPremiumSkill.GetComponentInChildren<JobSkillController>().IsPlaying() == false ) {
						gobjEnemyController.GetComponent<EnemyController>().PremDeadCheck();
						mIsPlayPremiumSkill = false;
						mPremiumSkillState = 0;
						mPlayPremiumEnd = false;
						mIsMoruboruSkip = false;
					}
					break;
				case 8: // グラトリを選択する
					// -1 means no choice yet, so the frame returns until the player picks one.
					int grandTrineSelectId = gobjPlayerController.GetComponent<PlayerCharaController>().GetGrandTrineId();

					// 入力されていない
					if( grandTrineSelectId == -1 ) {
						return;
					}
					else {
						QuestResData.grandTrineId = grandTrineSelectId;
						mIsPlayPremiumSkill = false;
						mIsMoruboruSkip = false;
						mPremiumSkillState = 0;

						// グラトリ終わったらイベント終了
						gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
					}
					break;
				case 9: // 機雷爆破を選択する

					// Works like the selection above: -1 waits, and any other id is stored in
					// QuestResData before the event ends.
					int reMutsukiBombId = gobjPlayerController.GetComponent<PlayerCharaController>().GetMutsukiBombId();
					
					// 入力されていない
					if(reMutsukiBombId == -1 ) {
						return;
					}else {
						QuestResData.mutsukiBombId = reMutsukiBombId;
						mIsPlayPremiumSkill = false;
						mPremiumSkillState = 0;
						mIsMoruboruSkip = false;
						
						// 機雷爆破終わったらイベント終了
						gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
					}
					break;
			}

			// プレミアムスキルが有効になっていない場合、通常処理を再生
			if( mPremiumSkillState != -1 )
			{
				// Any state other than -1, including 0 or an unlisted value, ends the frame here
				// while a premium skill is playing. Only -1 lets it fall through to the normal
				// update.
				return;
			}
		}

		// The normal skill update runs only when no premium skill holds control.
		UpdateSkill();

		// Uses the step set by SetCharaMove. With moveVec 0.5 and moveCnt 12, the move takes about
		// 12 frames at 60 fps. The final snap to targetPos removes the drift from uneven
		// deltaTime.
		if( mMoveData.isActive == true ) {
			float dt = Time.deltaTime*60f;
			gobjCharaPosition.transform.localPosition += mMoveData.moveVec*dt;

			// Auraが有効な場合は移動
			if (this.gobjCosmosAura.transform.childCount != 0) {
				// The aura's first child copies the character position while moving.
				this.gobjCosmosAura.transform.GetChild (0).transform.localPosition = gobjCharaPosition.transform.localPosition;
			}

			mMoveData.moveCnt -= dt;
			// Aura移動
			if( mMoveData.moveCnt <= 0f ) {
				gobjCharaPosition.transform.localPosition = mMoveData.targetPos;
				mMoveData.isActive = false;

				// In the Chocobo dungeon, reaching the target shows the debuff UI again, resets
				// the position and puts the character and aura child back at zero.
				if(GameResData.questData.isChocoboDungeon) {
					// 位置移動演出終了
					gobjDebuffController.GetComponent<PlayerCharaDebuffController>().SetActive( true );
					ResetPosition( false );
					gobjCharaPosition.transform.localPosition = Vector3.zero;

					// Aura初期位置
					if (this.gobjCosmosAura.transform.childCount != 0) {
						this.gobjCosmosAura.transform.GetChild (0).transform.localPosition = Vector3.zero;
					}
				}
			}
		}

		Vector3 tmp = Vector3.zero;
		// The debuff UI is anchored at the animation offset relative to this object, with z fixed
		// at -1.
		tmp = GetAnimOfs() - gameObject.transform.localPosition;
		tmp.z = -1f;
		gobjDebuffController.transform.localPosition = tmp;

		
		// サポメモ用ボイス再生中再生
		if( mIsCaPlay == true ) {	// JobSkill
			// While the ability voice plays, AbilityPlayFunc runs each frame. Default animations
			// resume only after mPlayCaInterrupt is set by the premium end states.
			AbilityPlayFunc();
			if( mPlayCaInterrupt ) {
				CheckAnimDefault();
			}
		}
		else {
			// マジックコンボ終了かどうか
			if( mIsMagicComboActive == true &&
				gobjPlayerController.GetComponent<PlayerCharaController>().IsPlayMagicCombo() == false )
			{
				// When the controller reports the magic combo finished, the ability ends once and
				// the flag is cleared, so this runs only on that frame.
				gobjPlayerController.GetComponent<PlayerCharaController>().EndAbility( mId, false, true );
				mIsMagicComboActive = false;
			}

			// damageを消す
			if( gobjDamage != null ) {
				// Drops the reference once the damage number reports it is done, so a new one can
				// be assigned.
				if(gobjDamage.GetComponent<DamageNum>().IsEnd()) {
					gobjDamage = null;
				}
			}

			CheckAnimDefault();
		}
	}
	
	//--------------------------------------------------------------------
	/// <summary>
	/// モーションデフォルトチェック(ダメージ系)
	/// </summary>
	///-------------------------------------------------------------------- */
	private void CheckAnimDamageDefault() {
		// Returns to Stand, or to Down if the character is down, only when default animations are
		// allowed, the current animation is Damage and the model has stopped playing.
		if( mIsAnimDefault == true &&
			mAnimStat == EAnim.Damage &&
			gobjCharaPosition.GetComponent<CharaMgr>().IsPlaying() == false )
		{	// デフォルト
			if( IsDown() == false )
			{
				ChangeAnim( EAnim.Stand );
			}
			else
			{
				ChangeAnim( EAnim.Down );
			}
		}
	}
}
