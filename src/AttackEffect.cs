/*
 * Plays a set of child SpriteStudio effect animations for one battle action and moves, targets and
 * retires them. Initialize sizes every per-child array from the child count, gives each child an
 * anchor (target, player or field centre) and a depth, and hooks the animation callbacks. Set,
 * SetOne, SetAll and SetStartRoot choose an inactive child by name and Play it at a position
 * worked out from that anchor. While an animation runs, its user data can spawn more effects, play
 * sounds, start moves, shots or homing, and pick targets, passing messages to the owning character
 * through SendMessage. Update advances those motions each frame and steps the play states, and
 * once no child is playing it deactivates this object and clears the target list, skip state and
 * loop sound. Initialize must run first, because every other member indexes the arrays it
 * allocates.
 */
using UnityEngine;

// 戦闘中使用する汎用エフェクト処理クラス.
public class AttackEffect : MonoBehaviour {
	private string			mLoopSe		=	string.Empty;						// ループSE名.
	private GameObject		gobjChara;												// エフェクトを焚いたキャラ.
	private GameObject		gobjPlayer;
	/// <summary>
	/// Copied from GameResData.battleFieldCenter when the component is created; Play and
	/// Set(Vector3) place Field-anchored children here.
	/// </summary>
	private Vector3			c_vecCenter	=	GameResData.battleFieldCenter;
	private eEffectPosition[] mEffectPos;											// それぞれのパーツの0座標.
	private GameObject[]	gobjEffects;											// エフェクトの仕込まれているオブジェクト.
	/// <summary>
	/// One play state per child, at the same index as gobjEffects; Play sets Active and Update
	/// moves it on until the object shuts down.
	/// </summary>
	private ePlayStat[]		mPlayStat;
	/// <summary>
	/// Each child's authored local z, kept as (0,0,z) so SetObjectTranslate can add the depth back
	/// after Initialize zeroes the position.
	/// </summary>
	private Vector3[]		mDepth;
    private GameObject		mFellowTarget;											// 共闘相手.

	private bool			mIsLoopSe;												// ループSE再生中か.
	private int				mEffectNum;												// 保有しているエフェクト数.
	/// <summary>
	/// True only while EffectDataFunc runs, so any Play it triggers for a Player-anchored child
	/// with isAnimTrans uses mTransSelf instead of the player position.
	/// </summary>
	private bool			mIsEffectInSelf;
	/// <summary>
	/// Set by SetFriend; while true, Player-anchored children play on the character's current
	/// target object. Cleared by an Effect_Start entry and when playback ends.
	/// </summary>
	private bool			mIsMemberAll;
	private bool			mIsAreaAll;												// エリア内の全域で再生するか.
	private bool			mIsMafukenAbility;										// マフケンスキル中か.

	private Vector3			mTransSelf;												// このエフェクトの生成時の座標保存.
	private Vector3			mEffectPointOfs;										// エフェクト生成場所のオフセット.
	private Vector3			mTargetTrans;											// ターゲット座標.
	private Vector3			mMoveTargetOfs;											// キャラ移動によるターゲットオフセット.
	private Vector3			mSetOfs;												// エフェクトの初期位置へのオフセット.

	private Material		mParentCharaMaterial;
	private Material		mWeaponMaterial;
	private Material		mEffectMaterial;

	/// <summary>
	/// When true, SetSub returns success without playing for the next mEffectSkipNum requests. This
	/// is how out-of-range target slots drop their effects.
	/// </summary>
	private bool			mIsSetSkip;
	/// <summary>
	/// Number of Set requests still to swallow; SetSub clears mIsSetSkip when it reaches 0.
	/// </summary>
	private int				mEffectSkipNum;
	/// <summary>
	/// Incremented by each RandomTarget command and decremented, floored at 0, by every SetSub
	/// call; skipping only takes effect once it is back to 0.
	/// </summary>
	private int				mRanTagCnt;
	/// <summary>
	/// Filled on demand by SetTarget, SetFriend or RandomTarget and reused until playback ends,
	/// SetAnimEnd or ResetTargetlist sets it back to null.
	/// </summary>
	private GameObject[]	gobjTargetList;
	private bool			mIsExSet;												// EXアビリティのエフェクトか.
	private bool			mIsPremiumSkill;										// プレミアムスキルか.

	private Vector3			mBasePosition;											// ミサイルの基本指定座標.

	// 移動データ.
	struct MoveData{
		public bool				isActive;
		public Vector3			targetPos;											// 指定の座標に特定の時間でたどり着く場合は目標座標格納用変数.
		public Vector3			moveVec;											// 指定の座標に特定の時間でたどり着く場合は毎フレームの平行移動値.
		public float			moveCnt;											// 指定の座標に特定の時間でたどり着く場合はフレームの残存時間格納変数.
		public GameObject		playObject;
		public int				mFrameChk;
		public string			loopSe;
		public bool				isShot;												// ショットかどうか.
		public bool				isOver;												// ショットオーバーかどうか.
		public string			nextEffect;											// Hit時に発生させるエフェクト.
		public bool				isEffectReq;										// エフェクト生成リクエスト発生済みか.
		public bool				isMoveZ;											// ショットも使った移動オブジェクトにZ座標も影響を与えるか.
	}
	/// <summary>
	/// One move slot per child. A slot holds either a timed move (SetMove) or a shot (SetShot), so
	/// no more than mEffectNum motions run at once.
	/// </summary>
	private MoveData[] mMoveData;

	// 追尾データ.
	struct GuidedData{
		public bool				isActive;
		public Vector3			targetPos;
		public float			angle;												// 角度.
		public Vector3			moveVec;
		public float			movSpeed;
		public float			rotSpeed;
		public GameObject		playObject;
	}
	/// <summary>
	/// Homing slots filled by SetMissile. Update uses playObject, targetPos and moveVec, and stops
	/// a slot once it is within 5 units of its target.
	/// </summary>
	private GuidedData[] mGuidedData;

	// エフェクト発生位置.
	private enum eEffectPosition{
		/// <summary>
		/// Chosen in Initialize from each child's authored z rotation. Max is never assigned.
		/// </summary>
		Monster,
		Player,
		Field,
		Max,
	}

	// 再生状態.
	private enum ePlayStat{
		/// <summary>
		/// Play sets Active directly. Update turns Active into EndNext once the animation stops,
		/// then End with the child hidden; ActiveStart, if present, becomes Active on the next
		/// frame.
		/// </summary>
		None,
		ActiveStart,
		Active,
		EndNext,
		End,
	}

	private JobSkillController.eSkillState mSkillState;								// スキル状態.
	/// <summary>
	/// Set at the end of Initialize; Update does nothing until it is true.
	/// </summary>
	private bool mIsInitialize;														// 初期化完了しているか.
	
	public bool IsInitialize(){
		return mIsInitialize;
	}
	
	/// <summary>
	/// Sets the character.
	/// </summary>
	/// <param name="chara">Chara.</param>
	public void	SetCharacter(GameObject chara){
		// Points both the message receiver and the position source at the same object, unlike
		// Initialize, which can take two different objects.
		gobjChara	= chara;
		gobjPlayer	= chara;
	}
	
	/// <summary>
	/// Initialize the specified playerObj.
	/// </summary>
	/// <param name="playerObj">Player object.</param>
	/// <param name="msgChara">Message chara.</param>
	public void Initialize(GameObject playerObj,GameObject msgChara){
		// The object is activated here so its children can be read and set up; it is deactivated
		// again at the end.
		gameObject.SetActive(true);
		mParentCharaMaterial	= null;
		mWeaponMaterial			= null;
		mEffectMaterial			= null;
		mIsPremiumSkill			= false;
		// Checks this GameObject's own name. RandomTarget uses the flag to fall back to
		// GetEnemyObjectDisp when no enemy list is available.
		if(name.IndexOf("Premium")>=0){
			mIsPremiumSkill		= true;
		}
	
		gobjChara		= msgChara;
		gobjPlayer		= playerObj;
		mIsExSet		= false;

		// All per-child arrays share this length, and index i always refers to transform child i.
		int num			= gameObject.transform.childCount;
		mEffectPos		= new eEffectPosition[num];
		mPlayStat		= new ePlayStat[num];
		gobjEffects		= new GameObject[num];
		mDepth			= new Vector3[num];
		mEffectNum		= num;
		mMoveData		= new MoveData[num];
		mGuidedData		= new GuidedData[num];
		mEffectPointOfs	= new Vector3(0.0f,0.0f,0.0f);
		mMoveTargetOfs	= Vector3.zero;
		mSetOfs			= Vector3.zero;
		mIsMafukenAbility = false;
		mSkillState		= JobSkillController.eSkillState.none;

		for(int i=0;i<num;i++){
			mMoveData[i].isActive		= false;
			mGuidedData[i].isActive		= false;
			mPlayStat[i]				= ePlayStat.None;
			GameObject obj				= gameObject.transform.GetChild(i).gameObject;
			gobjEffects[i]				= obj;

			// エフェクト発生位置を記録.
			float rot = obj.transform.localEulerAngles.z;
			// localEulerAngles.z is in degrees within [0,360). Roughly 2° marks Field and roughly
			// 1° marks Player; anything else, such as 0° or 90°, is Monster (target-anchored).
			if(rot > 1.5f && rot < 2.5f){			// 上.
				mEffectPos[i]		= eEffectPosition.Field;
			}else if(rot > 0.5f && rot < 1.5f){	// 下.
				mEffectPos[i]		= eEffectPosition.Player;
			}else{								// それ以外は左が基本.
				mEffectPos[i]		= eEffectPosition.Monster;
			}
			// The marker rotation is cleared after it is read, and the z depth is saved before the
			// position is reset to the origin, so the depth survives.
			obj.transform.localEulerAngles	= Vector3.zero;

	
			// Z座標を保存.
			mDepth[i] = new Vector3(0.0f,0.0f,obj.transform.localPosition.z);
			// ローカル座標を原点に.
			obj.transform.localPosition		= Vector3.zero;
			
			// Children without a draw manager get one, plus a MeshFilter and MeshRenderer, before
			// they are played.
			Script_SpriteStudio_ManagerDraw scrMd	= obj.GetComponent<Script_SpriteStudio_ManagerDraw>();
			if(scrMd == null){
				obj.AddComponent<Script_SpriteStudio_ManagerDraw>();
				obj.AddComponent<MeshFilter>();
				obj.AddComponent<MeshRenderer>();
			}

			// User data keys go to UserDataFunc, and animation end goes to AnimEndCall, which only
			// hides the root; Update deactivates the child later.
			if(gobjEffects[i].GetComponentInChildren<Script_SpriteStudio_Root>() != null){
				// 再生中コールバック.
				gobjEffects[i].GetComponentInChildren<Script_SpriteStudio_Root>().FunctionUserData += UserDataFunc;			
				// 再生終了コールバック.
				gobjEffects[i].GetComponentInChildren<Script_SpriteStudio_Root>().FunctionPlayEnd = AnimEndCall;
			}
				
			// 一時的に非アクティブに.
			gobjEffects[i].SetActive(false);
			// Every child starts inactive; SetSub and SetOne treat an inactive child as free to
			// play.
			mMoveData[i].mFrameChk						= 0;
		}

		// 一時的に非アクティブに.
		gameObject.SetActive(false);
		// 初期化完了.
		mIsInitialize	= true;
		mEffectSkipNum	= 0;
		mIsSetSkip		= false;
	}
	
	
	/// <summary>
	/// User Data call back.
	/// </summary>
	/// <param name="InstanceRoot">Instance root.</param>
	/// <param name="PartsName">Parts name.</param>
	/// <param name="PartsID">Parts ID.</param>
	/// <param name="AnimationNo">Animation no.</param>
	/// <param name="FrameNoDecode">Frame no decode.</param>
	/// <param name="FrameNoKeyData">Frame no key data.</param>
	/// <param name="Data">Data.</param>
	/// <param name="FlagWayBack">If set to <c>true</c> flag way back.</param>
	void UserDataFunc(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID,int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data,bool FlagWayBack){	
		// Only three part names are handled and any other name is ignored. For "UserData", the
		// root's parent object is the one that gets moved.
		switch(PartsName){
		case "Effect_In":
			EffectDataFunc(InstanceRoot,Data);
			break;
		case "Sound":
			SoundDataFunc(Data);
			break;
		case "UserData":
			UserDataFunc(InstanceRoot.transform.parent.gameObject,Data);
			break;
		}
	}

	/// <summary>
	/// Effects the data func.
	/// </summary>
	/// <param name="InstanceRoot">Instance root.</param>
	/// <param name="ssData">Ss data.</param>
	void EffectDataFunc(Script_SpriteStudio_Root InstanceRoot,Library_SpriteStudio.Data.AttributeUserData ssData){
		// The spawn point starts at the animation object's local position plus the TraceLine
		// part's offset, with x mirrored when the object is flipped. Example: parent x 100,
		// TraceLine x 20, scale.x -1 gives mTransSelf.x 80.
		GameObject ssRootObj	= InstanceRoot.transform.parent.gameObject;
		mIsEffectInSelf			= true;
		mTransSelf				= ssRootObj.transform.localPosition;
		int tParts				= InstanceRoot.IDGetParts("TraceLine");
		if(tParts != -1){
			Library_SpriteStudio.Control.Parts tCon = InstanceRoot.ControlGetParts(tParts);
			if(tCon != null){
				if(ssRootObj.transform.localScale.x > 0){
					mTransSelf.x	+= tCon.InstanceTransform.transform.localPosition.x;
				}else{
					mTransSelf.x	-= tCon.InstanceTransform.transform.localPosition.x;
				}
				mTransSelf.y		+= tCon.InstanceTransform.transform.localPosition.y;
				mTransSelf.z		+= tCon.InstanceTransform.transform.localPosition.z;
			}
		}

		bool isPlayer = gobjPlayer.GetComponent<BattleCharaCommon>().IsPlayer();
		// Entries whose Number is uint.MaxValue are ignored unless SetSkillState set the EX flag.
		if(ssData.Number == uint.MaxValue && mIsExSet == false){
			return;
		}
		// ターゲットが1体でもTargetAllで生成可能になってしまうので、
		// 初回使用時にこの変数を書き換える.
		// TargetAllタグが真なら.
		bool contFlg			= false;
		// contFlg stays true for later entries once a TargetAll entry is read, so TargetAll must
		// come before the effect names it applies to.
		bool randFlg			= false;
		// Each entry becomes a child-name fragment: trimmed, "_00_ssa" removed and "_Control"
		// added, so "Fire_00_ssa" becomes "Fire_Control".
		string[] data			= ssData.Text.Split(new char[]{','});

		for(int i=0;i<data.Length;i++){
			// 空白を削除.
			data[i]				= data[i].ToString().Trim();
			data[i]				= data[i].Replace("_00_ssa","");
			data[i]				+= "_Control";
			// RandomSet replaces itself with a random entry from index 1 to Length-1; Random.Range
			// on ints excludes its upper bound. With 4 entries, tmpNum is 3 and the pick is 1, 2
			// or 3. randFlg then stops the loop after the first spawn.
			if(data[i].IndexOf("RandomSet") >= 0){
				randFlg			= true;
				int tmpNum		= data.Length-1;
				if(tmpNum <= 0){
					return;
				}
				int tmpTarget	= UnityEngine.Random.Range(0,tmpNum)+1;
				data[i]			= data[tmpTarget].ToString().Trim();
				data[i]			= data[i]+"_Control";
			}

			// Effect_Start clears the member-all mode; for a non-player caster the entry is
			// skipped entirely.
			if(data[i].IndexOf("Effect_Start") >= 0){
				mIsMemberAll	= false;
				if(isPlayer == false){
					continue;
				}
			}

			// 表示のみで終了タグが真なら.
			if(data[i].IndexOf("TargetAll") >= 0){
				// A TargetAll entry only arms the flag and spawns nothing itself.
				contFlg		= true;
			// ランダムヒットを返す.
			}else if(data[i].IndexOf("RandomHitEffect") >= 0){
				AttackEffectController.ReceiveData receiveData	= new AttackEffectController.ReceiveData();
				receiveData.str			= "RandomHitEffect";
				gobjChara.SendMessage("ReceiveMessage", receiveData);
			}else{
				// 囮付きか、生きている敵全体.
				if(contFlg == true){
					// A player caster spawns one copy per enemy. An enemy that is reflecting
					// redirects its copy to the Mafuken object, or to the player if there is none.
					if(isPlayer == true){
						GameObject[] objs	= BattleCommon.GetEnemyObjects();
						if(objs == null){
							continue;
						}

						for(int j=0;j<objs.Length;j++){
							if(objs[j].GetComponent<Enemy>().IsReflection()){
								// まふけん中なら.
								GameObject tgt	= BattleCommon.GetMafukenObject();
								if(tgt == null){
									tgt			= gobjPlayer;
								}
								SetOne(tgt.transform.localPosition,data[i]);
							}else{
								SetOne(objs[j].transform.localPosition,data[i]);
							}
						}
					}else{
						GameObject[] objs	= BattleCommon.GetPlayerObjectsActive();
						for(int j=0;j<objs.Length;j++){
							SetOne(objs[j].transform.localPosition,data[i]);
						}
					}
				// 主人公座標.
				}else{
					// With a single target, the position is the target's local position raised by
					// 64 for gsize 1 or by 96 for gsize 2, the same offsets as GetTargetOfs.
					GameObject traObj	= gobjPlayer.GetComponent<BattleCharaCommon>().GetTargetObject();
					Vector3 transAdd	= new Vector3(0,0,0);
					if(traObj != null){
						transAdd		= traObj.transform.localPosition;
						if(traObj.GetComponent<BattleCharaCommon>().GetStatus().gsize == 1){
							transAdd.y += 64;
						}else if(traObj.GetComponent<BattleCharaCommon>().GetStatus().gsize == 2){
							transAdd.y += 96;
						}
					}
					
					// A TargetDead entry from a player caster aborts the whole call while the
					// target still reports IsLiveFastOrNotEndAction.
					if(isPlayer && data[i].IndexOf("TargetDead") >= 0 && traObj != null && traObj.GetComponent<Enemy>().IsLiveFastOrNotEndAction()){
						return;
					}

					mEffectPointOfs		= Vector3.zero;
					// An authored coordinate becomes the spawn offset. It is cleared after each
					// entry so it does not carry over to the next.
					if(ssData.IsCoordinate == true){
						mEffectPointOfs.x	= ssData.Coordinate.x;
						mEffectPointOfs.y	= ssData.Coordinate.y;
					}

					// ヒット系エフェクトなら調整を行う.
					if(data[i].IndexOf("Hit_00")>=0){
						// For hit effects the move offset is subtracted here and added back
						// through setOfs, so it cancels out: target (200,0) with offset (50,0)
						// ends at x 200. Other effects end up shifted by the offset.
						transAdd		-= mMoveTargetOfs;
					}
					if(data[i].IndexOf("0701_Hit")>=0){
						transAdd		-= mMoveTargetOfs;
					}
					Vector3 setOfs		= mEffectPointOfs + mMoveTargetOfs;
					// mSetOfs from SetStartOfs applies only when the animation has no TraceLine
					// part.
					if(tParts == -1){
						setOfs			+= mSetOfs;
					}
					
					Set(data[i].ToString(),transAdd,setOfs,ssData.IsCoordinate);
				}
				mEffectPointOfs			= Vector3.zero;
				// 一つ目で終了.
				if(randFlg == true){
					break;
				}
			}
		}
		mIsEffectInSelf		= false;
	}
	
	/// <summary>
	/// Sounds the data func.
	/// </summary>
	/// <param name="ssData">Ss data.</param>
	void SoundDataFunc(Library_SpriteStudio.Data.AttributeUserData ssData){
		// Number 1 marks a looping sound. The same loop already running is not restarted; it is
		// stopped when a move finishes or playback ends.
		if(ssData.Number == 1){
			if(mLoopSe != string.Empty && mLoopSe == ssData.Text){
				return;
			}
			mIsLoopSe	= true;
			mLoopSe		= ssData.Text;
		}
		SoundDrv.PlaySe((ssData.Text as string));
	}
	
	
	/// <summary>
	/// Users the data func.
	/// </summary>
	/// <param name="partsObj">Parts object.</param>
	/// <param name="ssData">Ss data.</param>
	void UserDataFunc(GameObject partsObj,Library_SpriteStudio.Data.AttributeUserData ssData){
		// Only text data is handled. Each comma-separated entry is a command, and receiveData
		// carries Number as num and Coordinate as point for every entry.
		AttackEffectController.ReceiveData receiveData;

		if(ssData.IsText == true){
			string[] data	= ssData.Text.Split(new char[]{','});
			receiveData		= new AttackEffectController.ReceiveData();
			// マスターIDは初期値に戻しておく.
			receiveData.masterAbiId	= -1;
			for(int i=0;i<data.Length;i++){
				string str	= data[i].ToString();
				// 空白を削除.
				str			= str.Trim();
				receiveData.str	= str;
				receiveData.num	= (int)ssData.Number;
				receiveData.point.x	= ssData.Coordinate.x;
				receiveData.point.y	= ssData.Coordinate.y;
				receiveData.gobjSender	= null;
				switch(str){
				// MoveBase and MoveBaseXY move the part to the caster's translate over num frames;
				// the XY form leaves z untouched when the move ends.
				case "MoveBase":{ // 移動.
					Vector3 target	= gobjPlayer.GetComponent<BattleCharaCommon>().GetTranslate();
					SetMove(partsObj,target,receiveData.num,true);
				}break;
				case "MoveBaseXY":{ // 移動(XYのみ).
					Vector3 target	= gobjPlayer.GetComponent<BattleCharaCommon>().GetTranslate();
					SetMove(partsObj,target,receiveData.num,false);
				}break;
				// MoveShot fires the part toward mTargetTrans at num units per frame. The second
				// entry, if present, names the effect spawned when the shot arrives.
				case "MoveShot":{ // ショット.
					string nextEffect = string.Empty;
					if(data.Length > 1){
						nextEffect = data[1].ToString();
					}
					SetShot(partsObj,mTargetTrans,receiveData.num,nextEffect,false);
				}break;
				// MoveShotOver behaves like MoveShot, but the part keeps flying past the target
				// until Update finds it off screen.
				case "MoveShotOver":{ // ショットオーバー.
					string nextEffect = string.Empty;
					if(data.Length > 1){
						nextEffect = data[1].ToString();
					}
					SetShot(partsObj,mTargetTrans,receiveData.num,nextEffect,true);
				}break;
				case "MoveTrans":{ // 移動.
					Vector3 target	= new Vector3(receiveData.point.x,receiveData.point.y,0.0f);
					SetMove(partsObj,target,receiveData.num,true);
				}break;
				case "MoveCenter":{ // 移動.
					SetMove(partsObj,GameResData.battleFieldCenter,receiveData.num,true);
				}break;
				case "MoveTarget":{ // 移動.
					SetMove(partsObj,mTargetTrans,receiveData.num,true);
				}break;
				case "MoveTargetXY":{ // 移動(X軸,Y軸だけの移動).
					SetMove(partsObj,mTargetTrans,receiveData.num,false);
				}break;
				case "Homing":{	// ホーミング.
					SetMissile(partsObj,mTargetTrans);
				}break;
				// SetTarget builds the list once per playback from enemies for a player caster, or
				// from players otherwise, reports it to the character, then shares the
				// SetTargetFriend path.
				case "SetTarget":{ // ターゲットに対してのヒットエフェクト発生容認＆ターゲット指定
					bool isPlayer	= gobjPlayer.GetComponent<BattleCharaCommon>().IsPlayer();
					// ターゲットがまだ無い.
					if(gobjTargetList == null){
						if(isPlayer){
							gobjTargetList	= BattleCommon.GetEnemyObjects();
							gobjChara.SendMessage("SetTargetList",gobjTargetList);
						}else{
							gobjTargetList	= BattleCommon.GetPlayerObjects(0,true,0,mIsMafukenAbility);
							if(gobjTargetList != null && mIsMafukenAbility == true){
								if(gobjTargetList[0].GetComponent<BattleCharaCommon>().IsPlayer()){
									mIsMafukenAbility	= gobjTargetList[0].GetComponent<PlayerChara>().IsPlayMafuken();
								}
							}
							gobjChara.SendMessage("SetTargetList",gobjTargetList);
						}
					}
					goto case "SetTargetFriend";
				}
				// SetFriend picks the player list when the caster is a player or its ability
				// target is one, and turns on area-all. Otherwise it uses enemies, but only if
				// area-all was already set through SetEffectArea.
				case "SetFriend":{	// エリア全体に対してのエフェクト発生容認.
					bool isPlayer			= gobjPlayer.GetComponent<BattleCharaCommon>().IsPlayer();
					bool isObjPlayer		= false;
					// 通常攻撃.
					GameObject targetObj	= gobjPlayer.GetComponent<BattleCharaCommon>().GetAbilityTarget();
					if(targetObj != null){
						isObjPlayer		= targetObj.GetComponent<BattleCharaCommon>().IsPlayer();
					}
					// ターゲットがまだ無い.
					if(gobjTargetList == null){
						if(isPlayer || (isPlayer == false && isObjPlayer == true)){
							gobjTargetList	= BattleCommon.GetPlayerObjects(0,true,0,false);
							mIsAreaAll		= true;
						}else{
							gobjTargetList	= BattleCommon.GetEnemyObjects();
							if(mIsAreaAll == false){
								break;
							}
							gameObject.transform.localPosition	= Vector3.zero;
						}
						mIsMemberAll	= true;
					}else{
						if(mIsAreaAll == false){
							// フレンド対象じゃない場合は処理スキップ.
							mIsSetSkip	= true;
							break;
						}
					}
					goto case "SetTargetFriend";
				}
				// num is an index into the target list. If it is out of range, point.x requests
				// are skipped: a list of 2, num 3 and point.x 2 makes the next two SetSub calls
				// return true without playing.
				case "SetTargetFriend":{
					// 発動対象がいない場合はスキップ.
					if(gobjTargetList == null){
						// With no target at all, skipping is armed in the same way.
						mEffectSkipNum	= (int)receiveData.point.x;
						mIsSetSkip		= true;
					}else{
						// 発動対象番号が発動対象数以上のなら.
						if(gobjTargetList.Length <= receiveData.num){
							// マフケンスキル中は、見た目上の発動者で判定を行う.
							if(mIsMafukenAbility == true){
								// 見た目上発動対象数以上なら.
								if(BattleCommon.GetPlayerObjectsActive().Length <= receiveData.num){
									// In Mafuken mode the index is checked against the visible
									// active players, so the message can still be sent while
									// SetTargetObject is skipped for an index past the list.
									mEffectSkipNum	= (int)receiveData.point.x;
									mIsSetSkip		= true;
									break;
								}
							}else{
								mEffectSkipNum		= (int)receiveData.point.x;
								mIsSetSkip			= true;
								break;
							}
						}
						mIsSetSkip			= false;
						mEffectSkipNum		= 0;
						gobjChara.SendMessage("ReceiveMessage", receiveData);
						if(gobjTargetList.Length > receiveData.num){
							gobjPlayer.GetComponent<BattleCharaCommon>().SetTargetObject(gobjTargetList[receiveData.num]);
						}
					}
				}
				break;
				// Each RandomTarget picks a random list entry as the character's target.
				// mTargetTrans is set only while it is still zero, so later shots reuse the first
				// point until ResetTargetlist clears it.
				case "RandomTarget":{	// ランダム対象の取得処理が終わるまでこのエフェクトはスキップする.
					bool isPlayer	= gobjPlayer.GetComponent<BattleCharaCommon>().IsPlayer();
					if(isPlayer){
						if(BattleCommon.GetEnemyObjects(true) == null && 
							mIsPremiumSkill == true ){
							gobjTargetList	= BattleCommon.GetEnemyObjectDisp();
						}else if(gobjPlayer.GetComponent<BattleCharaCommon>().GetJobId() == 68){
							gobjTargetList	= BattleCommon.GetEnemyObjects();
						}else{
							gobjTargetList	= BattleCommon.GetEnemyObjects(true);
							if(gobjTargetList != null){
								gobjChara.SendMessage("SetTargetList",gobjTargetList);
							}
						}
					}else{
						gobjTargetList	= BattleCommon.GetPlayerObjectsActive();
					}
					// Raising mRanTagCnt holds back pending skips until SetSub has consumed this
					// count.
					mRanTagCnt++;
					if(gobjTargetList == null && mIsPremiumSkill == false){
						mEffectSkipNum	= 1;
						mIsSetSkip		= true;
					}else{
						int randomValue	= UnityEngine.Random.Range(0,gobjTargetList.Length);
						if(mTargetTrans == Vector3.zero){
							mTargetTrans	= gobjTargetList[randomValue].transform.localPosition+GetTargetOfs(gobjTargetList[randomValue]);
						}
						gobjPlayer.GetComponent<BattleCharaCommon>().SetTargetObject(gobjTargetList[randomValue]);
						gobjChara.SendMessage("ReceiveMessage", receiveData);
					}
				}break;
				// The destination is the default position table row for the last memoria id. Its
				// offset from the caster is kept in mMoveTargetOfs for later hit placement in
				// EffectDataFunc.
				case "MoveLastMemberPos":{ // トルネード.
					int memoriaId		= gobjPlayer.GetComponent<PlayerChara>().GetLastMemoriaId();
					Vector3 target		= new Vector3(PlayerCharaController.charaDefaultPos[memoriaId,0],
					                                      PlayerCharaController.charaDefaultPos[memoriaId,1],0);
					SetMove(partsObj,target,receiveData.num,true);
					mMoveTargetOfs		= target - gobjPlayer.GetComponent<BattleCharaCommon>().GetTranslate();	
				}break;
				// Any other command is forwarded as ReceiveMessage. Enemy casters attach their
				// ability master id, and with a fellow target the message goes to the fellow with
				// the sender, ability value and point.x of -1.
				default:{
					if(gobjPlayer.GetComponent<BattleCharaCommon>().IsPlayer() == false){
						receiveData.masterAbiId = gobjChara.GetComponent<Enemy>().GetPlayAbilityMasterId();
					}
					if(mFellowTarget != null){
						receiveData.gobjSender	= gobjChara;
						receiveData.num		= (int)gobjChara.GetComponent<Enemy>().GetPlayAbilityValue();
						receiveData.point.x	= -1;
						mFellowTarget.GetComponentInChildren<BattleCharaCommon>().transform.gameObject.SendMessage("ReceiveMessage", receiveData);
					}else{
						gobjChara.SendMessage("ReceiveMessage", receiveData);
					}
				}break;
				}
			}
		}
	}

	/// <summary>
	/// Takes the first free homing slot and aims a fixed 5-unit step at the target's position at
	/// this moment. From (0,0) toward (30,40) the step is (3,4) each frame, not scaled by frame
	/// time.
	/// </summary>
	void SetMissile( GameObject thisObj,Vector3 targetTrans ){
		for(int i=0;i<mEffectNum;i++){
			if(mGuidedData[i].isActive == false){
				mGuidedData[i].isActive		= true;
				mGuidedData[i].targetPos	= targetTrans;
				mGuidedData[i].playObject	= thisObj;
				Vector3 target				= targetTrans;
				Vector3 obj					= thisObj.transform.localPosition;
				mGuidedData[i].targetPos	= target;
				mGuidedData[i].moveVec		= target-obj;
				mGuidedData[i].moveVec.Normalize();
				mGuidedData[i].moveVec		*= 5.0f;
				mGuidedData[i].targetPos.z	= 0.0f;
				mGuidedData[i].angle		= UnityEngine.Random.Range(0,360);
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Sets the move.
	/// </summary>
	/// <param name="thisObj">This object.</param>
	/// <param name="targetTrans">Target trans.</param>
	/// <param name="frame">Frame.</param>
	/// <param name="isMoveZ">If set to <c>true</c> is move z.</param>
	void SetMove( GameObject thisObj,Vector3 targetTrans ,int frame,bool isMoveZ){
		// Finds an active slot already moving thisObj. Because that slot is active, the second
		// loop then takes no slot, so a second move request for a moving object has no effect.
		int isMove	= -1;
		for(int i=0;i<mEffectNum;i++){
			// アクティブなら次へ.
			if(mMoveData[i].isActive == false){
				continue;
			}
			if(mMoveData[i].playObject == thisObj){
				isMove = i;
				break;
			}
		}

		for(int i=0;i<mEffectNum;i++){
			if(mMoveData[i].isActive == false){
				if(isMove == -1 || isMove == i){
					mMoveData[i].isActive			= true;
					mMoveData[i].isShot				= false;
					mMoveData[i].isOver				= false;
					mMoveData[i].moveCnt			= frame;
					mMoveData[i].isEffectReq		= false;
					Vector3 target = targetTrans;
					Vector3 obj = thisObj.transform.localPosition;
					mMoveData[i].playObject 		= thisObj;
					mMoveData[i].targetPos			= target - obj;
					mMoveData[i].targetPos.z		= 0.0f;
					// The per-frame step is the xy distance divided by frame, so frame must be
					// positive. Example: from (0,0) to (120,60) over 30 frames gives (4,2).
					mMoveData[i].moveVec			= mMoveData[i].targetPos/frame;
					mMoveData[i].moveVec.z			= 0f;
					mMoveData[i].targetPos			= target;
					mMoveData[i].isMoveZ			= isMoveZ;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Ignores the request if thisObj already has an active slot. Otherwise it sets a normalized xy
	/// direction times speed, with the slot count derived from the x distance.
	/// </summary>
	void SetShot( GameObject thisObj,Vector3 targetTrans, int speed,string nextEffect, bool isOver ){
		for(int i=0;i<mEffectNum;i++){
			// アクティブなら次へ.
			if(mMoveData[i].isActive == false){
				continue;
			}
			if(mMoveData[i].playObject == thisObj){
				// 既に同一オブジェクトで稼働中なら設定しない.
				return;
			}
		}
		
		for(int i=0;i<mEffectNum;i++){
			if(mMoveData[i].isActive == false){
				mMoveData[i].isActive			= true;
				mMoveData[i].isShot				= true;
				mMoveData[i].isOver				= isOver;
				// エフェクト名からファイル名より識別子を取る(向き調整).
				if(nextEffect == string.Empty){
					mMoveData[i].nextEffect	= string.Empty;
				}else{
					mMoveData[i].nextEffect	= nextEffect.Replace("_00_ssa","");
					mMoveData[i].nextEffect	+= "_Control";
				}
				mMoveData[i].isEffectReq	= false;
				Vector3 target					= targetTrans;
				Vector3 obj						= thisObj.transform.localPosition;
				mMoveData[i].playObject 		= thisObj;
				mMoveData[i].targetPos			= target - obj;
				mMoveData[i].targetPos.z		= 0.0f;
				mMoveData[i].moveVec			= mMoveData[i].targetPos;
				mMoveData[i].moveVec.Normalize();
				mMoveData[i].moveVec			= mMoveData[i].moveVec * speed;
				mMoveData[i].moveVec.z			= 0f;
				mMoveData[i].isMoveZ			= false;
				// moveCnt is the number of frames needed to cover x, plus one. For dx 300 straight
				// along x at speed 10, the step x is 10 and moveCnt is 31.
				if(mMoveData[i].targetPos.x == 0 && mMoveData[i].moveVec.x == 0){
					mMoveData[i].moveCnt		= 1.0f;
				}else{
					mMoveData[i].moveCnt		= mMoveData[i].targetPos.x / mMoveData[i].moveVec.x + 1.0f;
				}
				mMoveData[i].targetPos			= target;
				break;
			}
		}
	}	
	
	/// <summary>
	/// Set the specified targetTrans.
	/// </summary>
	/// <param name="targetTrans">Target trans.</param>
	public bool Set(string str,Vector3 targetTrans,Vector3 setOfs, bool isAnimTrans = false, bool isSkipNon = false,bool isLeft = false){
		// Overrides the spawn offset for this call only; it is reset to zero before returning.
		mEffectPointOfs		= setOfs;
		bool isEnad			= gameObject.activeSelf;
		mTargetTrans		= targetTrans;
		gameObject.SetActive(true);
		bool isPlay			= SetSub(str,targetTrans,isAnimTrans,isSkipNon);
		// 左向きフラグが真なら.
		if(isLeft == true){
			SetFlipChild();
		}
		// 発生できなかったら.
		if(isPlay == false){
			// A failed spawn is tried once more. That call decrements mRanTagCnt again, and if it
			// also fails, the object's earlier active state is restored.
			isPlay			= SetSub(str,targetTrans,isAnimTrans,isSkipNon);
			if(isPlay == false){
				gameObject.SetActive(isEnad);
			}
		}
		mEffectPointOfs		= Vector3.zero;
		return isPlay;
	}
	
	/// <summary>
	/// Sets the fellow.
	/// </summary>
	/// <returns><c>true</c>, if fellow was set, <c>false</c> otherwise.</returns>
	/// <param name="str">String.</param>
	/// <param name="fellowTarget">Fellow target.</param>
	public bool SetFellow(string str, GameObject fellowTarget){
		// The fellow stays set for messages and positioning until ResetFellow or SetStartRoot
		// replaces it.
		mFellowTarget	= fellowTarget;
		return Set(str,Vector3.zero,Vector3.zero);
	}
	
	/// <summary>
	/// Resets the fellow.
	/// </summary>
	public void ResetFellow(){
		mFellowTarget	= null;
	}
	
	/// <summary>
	/// Sets the sub.
	/// </summary>
	/// <returns><c>true</c>, if sub was set, <c>false</c> otherwise.</returns>
	/// <param name="str">String.</param>
	/// <param name="targetTrans">Target trans.</param>
	bool SetSub(string str,Vector3 targetTrans,bool isAnimTrans, bool isSkipNon){
		// Returns true when a child played, when the request was swallowed by skipping, or when
		// str is empty. It returns false only when no inactive child's name contains str.
		bool isSuccess	= false;
		// ランダム対象設定数が減る.
		mRanTagCnt--;
		if(mRanTagCnt <= 0){
			mRanTagCnt	= 0;
		}

		// スキップ権が発生しているなら.
		if(mIsSetSkip == true && isSkipNon == false && mRanTagCnt <= 0){
			// Passing isSkipNon, as Update does for shot follow-ups, bypasses the skip countdown.
			if(mEffectSkipNum > 0){
				mEffectSkipNum--;
			}
			if(mEffectSkipNum == 0){
				mIsSetSkip	= false;
			}
			return true;
		}
		// エフェクト無し設定なら抜ける.
		if(str == string.Empty){
			return true;
		}else{
			// エフェクト発生処理.
			for(int i=0;i<mEffectNum;i++){
				if(gobjEffects[i].activeSelf == true){
					continue;
				}
				// Matching is by substring on the child name, so the first inactive child
				// containing str wins.
				if(gobjEffects[i].name.IndexOf(str) >= 0){
					Play(i,targetTrans,isAnimTrans);
					isSuccess	= true;
					break;
				}
			}
		}
		return isSuccess;
	}

	/// <summary>
	/// Sets the start root.
	/// </summary>
	/// <returns><c>true</c>, if start root was set, <c>false</c> otherwise.</returns>
	/// <param name="isLeft">If set to <c>true</c> is left.</param>
	/// <param name="fellowTarget">Fellow target.</param>
	public bool SetStartRoot(bool isLeft = false,GameObject fellowTarget = null){
		// Plays the first inactive child named with "AbiStart" at the origin, with the fellow
		// target as its anchor.
		bool isSuccess	= false;
		mFellowTarget	= fellowTarget;
		gameObject.SetActive(true);
		// エフェクト発生処理.
		for(int i=0;i<mEffectNum;i++){
			// 既に発生中ならスルー.
			if(gobjEffects[i].activeSelf == true){
				continue;
			}
			// 開始置き場を探して.
			if(gobjEffects[i].name.IndexOf("AbiStart") >= 0){
				Play(i,new Vector3(0.0f,0.0f,0.0f),false);
				isSuccess	= true;
				break;
			}
		}
		
		// 左向きフラグが真なら.
		Vector3 tmpScl			= gameObject.transform.localScale;
		if(isLeft == true){
			SetFlipChild();
		}
		// SetFlipChild changes only the children, and the parent's scale is written back
		// unchanged.
		gameObject.transform.localScale	= tmpScl;
		return isSuccess;
	}

	/// <summary>
	/// Sets each child's x scale to -1 rather than toggling it, so calling it again keeps the
	/// children flipped.
	/// </summary>
	void SetFlipChild(){
		foreach (Transform child in gameObject.transform) {
			Vector3 childScl	= child.localScale;
			childScl.x			= -1.0f;
			child.localScale	= childScl;
		}
	}
	
	/// <summary>
	/// Sets all.
	/// </summary>
	public void SetAll(){
		// Plays every inactive child at the origin, each placed by its own anchor.
		gameObject.SetActive(true);
		for(int i=0;i<mEffectNum;i++){
			// 動作中は再発生しない.
			if(gobjEffects[i].activeSelf){
				continue;
			}
			Play(i,new Vector3(0.0f,0.0f,0.0f),false);
		}
	}
	
	/// <summary>
	/// Sets the one.
	/// </summary>
	/// <param name="trans">Trans.</param>
	/// <param name="childStr">Child STR.</param>
	public void SetOne(Vector3 trans ,string childStr){
		gameObject.SetActive(true);
		for(int i=0;i<mEffectNum;i++){
			// 動作中は再発生しない.
			if(gobjEffects[i].activeSelf){
				continue;
			}
			// An empty name plays the first inactive child.
			if(childStr == string.Empty){
				Play(i,trans,false);
				break;
			}else{
				if(gobjEffects[i].name.IndexOf(childStr) >= 0){
					Play(i,trans,false);
					break;
				}
			}
		}
	
	}

	/// <summary>
	/// Activates the child, places it by its anchor, reapplies the stored materials to all children
	/// and restarts the animation from its start.
	/// </summary>
	void Play(int id,Vector3 targetTrans,bool isAnimTrans){
		gobjEffects[id].SetActive(true);
		mPlayStat[id]	= ePlayStat.Active;
		switch(mEffectPos[id]){
		case eEffectPosition.Monster:
			// With a fellow target, this parent object is raised by the fellow's height offset and
			// the child is placed at the fellow's translate.
			if(mFellowTarget != null){	// 共闘相手がいれば.
				// 渡された座標に自身の現在の座標分のオフセット
				gameObject.transform.localPosition	= GetTargetOfs(mFellowTarget);
				SetObjectTranslate(id,mFellowTarget.GetComponent<BattleCharaCommon>().GetTranslate());
			}else{
				SetObjectTranslate(id,targetTrans);
			}
			break;
		case eEffectPosition.Player:
			// For Player anchors, a fellow target takes precedence unless member-all is on, then
			// the animation's own position, then the current target in member-all mode, then the
			// caster.
			if(mFellowTarget != null && mIsMemberAll == false){	// 共闘相手がいれば.
				SetObjectTranslate(id,mFellowTarget.transform.localPosition);
			}else if(isAnimTrans == true){
				if(mIsEffectInSelf == true){
					SetObjectTranslate(id,mTransSelf);
				}else{
					SetObjectTranslate(id,gobjPlayer.transform.localPosition);
				}
			}else if(mIsMemberAll == true){
				// Member-all mode needs the caster to have a target object set.
				SetObjectTranslate(id,gobjPlayer.GetComponent<BattleCharaCommon>().GetTargetObject().GetComponent<BattleCharaCommon>().GetTranslate());
			}else{
				SetObjectTranslate(id,gobjPlayer.GetComponent<BattleCharaCommon>().GetTranslate());
			}
			break;
		case eEffectPosition.Field:
			SetObjectTranslate(id,c_vecCenter);
			break;
		}

		// マテリアルを書き換え
		if(ChangeCharaMaterial(mParentCharaMaterial,mWeaponMaterial,mEffectMaterial)){
		}

		// The stored materials have just been written into every child's table, not only this
		// one's; null materials leave entries unchanged.
		Script_SpriteStudio_ManagerDraw scrMd	= gobjEffects[id].GetComponentInChildren<Script_SpriteStudio_ManagerDraw>();
		if(scrMd != null){
			scrMd.ResetDrawObject();
		}
		
		Script_SpriteStudio_Root effRoot = gobjEffects[id].GetComponentInChildren<Script_SpriteStudio_Root>();
		if(effRoot == null){
			return;
		}
		// 新しい描画方式.
		effRoot.AnimationPlay( -1, -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue );
		// Clears the hide flag that AnimEndCall may have set during a previous play.
		effRoot.FlagHideForce	= false;
	}

	/// <summary>
	/// Height offset by size: gsize 1 adds 64 to y, gsize 2 adds 96, anything else adds nothing; a
	/// null object gives zero.
	/// </summary>
	Vector3 GetTargetOfs(GameObject fellowObj){
		if(fellowObj == null){
			return Vector3.zero;
		}
		
		Vector3 traVec	= Vector3.zero;
		if(fellowObj.GetComponent<BattleCharaCommon>().GetStatus().gsize == 1){
			traVec.y += 64;
		}else if(fellowObj.GetComponent<BattleCharaCommon>().GetStatus().gsize == 2){
			traVec.y += 96;
		}
		return traVec;
	}

	/// <summary>
	/// Returns false as soon as a child has no root, leaving later children unchanged. Material
	/// names are checked in order, so a name containing "WeaponEffect" gets the effect material,
	/// not the weapon one.
	/// </summary>
	bool ChangeCharaMaterial(Material mat,Material wepMat,Material effMat){
		// 自身のキャラマテリアルへ変える
		foreach (Transform child in gameObject.transform) {
			Script_SpriteStudio_Root root	= child.gameObject.GetComponentInChildren<Script_SpriteStudio_Root>();
			if(root == null){
				return false;
			}
			// The table is visited in steps of 4, so only entries at multiples of 4 are checked.
			for(int j=0;j<root.TableMaterial.Length;j+=4){
				string tableName			= root.TableMaterial[j].name;
				if(tableName.IndexOf("WeaponEffect") >= 0){
					if(effMat != null){
						root.TableMaterial[j]	= effMat;
					}
				}else if(tableName.IndexOf("Weapon_") >= 0){
					if(wepMat != null){
						root.TableMaterial[j]	= wepMat;
					}
				}else if(tableName.IndexOf("Job") >= 0){
					if(mat != null){
						root.TableMaterial[j]	= mat;
					}
                }else if (tableName.IndexOf("Mon_Dummy") >= 0 ){
                    if(mat != null){
						root.TableMaterial[j]	= mat;
                    }
                }
			}
		}
		return true;
	}
	
	/// <summary>
	/// Writes mat into entries whose name contains "Mon_", with the same early false return and the
	/// same step of 4.
	/// </summary>
	public bool ChangeMonsterMaterial(Material mat){
		// 自身のキャラマテリアルへ変える
		foreach (Transform child in gameObject.transform) {
			Script_SpriteStudio_Root root	= child.gameObject.GetComponentInChildren<Script_SpriteStudio_Root>();
			if(root == null){
				return false;
			}
			for(int j=0;j<root.TableMaterial.Length;j+=4){
				string tableName			= root.TableMaterial[j].name;
				if(tableName.IndexOf("Mon_") >= 0 ){
					if(mat != null ){
						root.TableMaterial[j]	= mat;
					}
				}
			}
		}
		return true;
	}

	
	/// <summary>
	/// Sets the object translate.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="setPos">Set position.</param>
	void SetObjectTranslate(int id,Vector3 setPos){
		// The caller's z is dropped in favor of the saved depth. Example: setPos (100,50,3), depth
		// 2 and offset (10,0,0) place the child at (110,50,2).
		setPos.z = 0;
		gobjEffects[id].transform.localPosition = setPos+mDepth[id]+mEffectPointOfs;
	}
	
	/// <summary>
	/// Moves only the active children to setPos as given, without depth or offset.
	/// </summary>
	public void SetTranslateAll(Vector3 setPos){
		for(int i=0;i<gobjEffects.Length;i++){
			if(gobjEffects[i].activeSelf == false){
				continue;
			}
			gobjEffects[i].transform.localPosition = setPos;
		}
	}

	
	/// <summary>
	/// Set the specified targetTrans.
	/// </summary>
	/// <param name="targetTrans">Target trans.</param>
	public void Set(Vector3 targetTrans){
		// Positions every child by its anchor without playing it; this relies on transform order
		// matching the indices from Initialize.
		gameObject.SetActive(true);
		int i=0;
		foreach (Transform child in gameObject.transform) {
			switch(mEffectPos[i]){
			case eEffectPosition.Monster:
				child.localPosition = targetTrans;
				break;
			case eEffectPosition.Player:
				child.localPosition = gobjPlayer.transform.localPosition;
				break;
			case eEffectPosition.Field:
				child.localPosition = c_vecCenter;
				break;
			}
			i++;
		}
	}
	
	#region Task.
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		// Nothing runs before Initialize or while this object is inactive.
		if(mIsInitialize == false){
			return;
		}
		if(gameObject.activeSelf == false){
			return;
		}

		// During charaLock and premium, "During" and "Under" children follow the player's
		// animation offset. Hit effects named 015_Hit or 055_Hit stay where they are.
		switch(mSkillState){
		case JobSkillController.eSkillState.charaLock:{
			// plPos.z builds up across children. In charaLock it starts at -0.2, a first During
			// child sits at -0.4, and a following Under child at 0.0.
			Vector3 plPos	= gobjPlayer.GetComponent<PlayerChara>().GetAnimOfs();
			plPos.z			-= 0.2f;
			for(int i=0;i<mEffectNum;i++){
				if(mPlayStat[i] == ePlayStat.None){
					continue;
				}
				// ジェノサイザー中のダメージはキャラの上.
				if(gobjEffects[i].name.IndexOf("015_Hit") >= 0){
					continue;
				}
				if(gobjEffects[i].name.IndexOf("055_Hit") >= 0){
					continue;
				}
				
				if(gobjEffects[i].name.IndexOf("During") >= 0){
					plPos.z	-= 0.2f;
					gobjEffects[i].transform.localPosition	= plPos;
				}else if(gobjEffects[i].name.IndexOf("Under") >= 0){
					plPos.z	+= 0.4f;
					gobjEffects[i].transform.localPosition	= plPos;
				}
			}
		}break;
		case JobSkillController.eSkillState.premium:{
			Vector3 plPos	= gobjPlayer.GetComponent<PlayerChara>().GetAnimOfs();
			for(int i=0;i<mEffectNum;i++){
				if(mPlayStat[i] == ePlayStat.None){
					continue;
				}
				// ジェノサイザー中のダメージはキャラの上.
				if(gobjEffects[i].name.IndexOf("015_Hit") >= 0){
					continue;
				}
				if(gobjEffects[i].name.IndexOf("055_Hit") >= 0){
					continue;
				}
				if(gobjEffects[i].name.IndexOf("During") >= 0){
					plPos.z	-= 0.2f;
					gobjEffects[i].transform.localPosition	= plPos;
				}else if(gobjEffects[i].name.IndexOf("Under") >= 0){
					plPos.z	+= 0.4f;
					gobjEffects[i].transform.localPosition	= plPos;
				}
			}
		}break;
		}
		
		// 移動データの計算をまとめて行う.
		for(int i=0;i<mEffectNum;i++){
			// 一定の座標に特定の時間で移動するタイプの処理.
			if(mMoveData[i].isActive == false){
				continue;
			}
			// FPS60台じゃない端末でも動いて欲しい.
			float pram							= Time.deltaTime*60.0f;
			// Steps are in 60 fps frames: at 30 fps, pram is 2, so each step and the countdown
			// double and the speed per second stays the same.
			mMoveData[i].playObject.transform.localPosition += mMoveData[i].moveVec * pram;

			mMoveData[i].moveCnt -= pram;
			if(mMoveData[i].moveCnt <= 0){
				// A normal move ends by stopping the loop sound and snapping to the target. The XY
				// kind keeps its current z; the other kind uses the target's z minus 1.5.
				if(!mMoveData[i].isOver){
					mMoveData[i].isActive = false;
					if(mIsLoopSe == true){
						SoundDrv.StopSe(mLoopSe);
						mIsLoopSe	= false;
					}
					if(!mMoveData[i].isMoveZ){
						Vector3 target = mMoveData[i].playObject.transform.localPosition;
						target.x = mMoveData[i].targetPos.x;
						target.y = mMoveData[i].targetPos.y;
						mMoveData[i].playObject.transform.localPosition = target;
					}else{
						Vector3 target = mMoveData[i].targetPos;
						target.z				-= 1.5f;
						mMoveData[i].playObject.transform.localPosition = target;
					}
				}else{	// ショットオーバーの場合
					Vector3 tmpPos = mMoveData[i].playObject.transform.localPosition;
					// An over-shot keeps flying after its count runs out and frees its slot only
					// once x < -500 or y > 650.
					if(tmpPos.x < -500 || tmpPos.y > 650){
						mMoveData[i].isActive = false;
						mMoveData[i].playObject = null;
					}
				}
				// When a shot arrives, a normal shot is stopped and hidden. The follow-up effect
				// is spawned once at the target, since isEffectReq blocks repeats while an
				// over-shot is still flying.
				if(mMoveData[i].isShot && mMoveData[i].isEffectReq == false){
					if(!mMoveData[i].isOver){
						Script_SpriteStudio_Root effRoot = mMoveData[i].playObject.GetComponentInChildren<Script_SpriteStudio_Root>();
						effRoot.AnimationStop();
						mMoveData[i].playObject.SetActive(false);
					}
					if(mMoveData[i].nextEffect != string.Empty){
						string tmpStr	= mMoveData[i].nextEffect;
						tmpStr			= tmpStr.Replace("_00_ssa","");
						Set(tmpStr,mMoveData[i].targetPos,mEffectPointOfs,false,true);
						mMoveData[i].isEffectReq	= true;
					}
				}
			}
		}

		// 追尾データ計算.
		for(int i=0;i<mEffectNum;i++){
			// Homing moves by a fixed step toward the target point recorded at launch, and the
			// target does not follow later movement.
			if(mGuidedData[i].isActive == false){
				continue;
			}

			mGuidedData[i].playObject.transform.localPosition	+= mGuidedData[i].moveVec;


			Vector3 dir		= mGuidedData[i].playObject.transform.localPosition - mGuidedData[i].targetPos;
			// 目標物への角度（ラジアン）

			float angle		= Mathf.Atan2(dir.y, dir.x);
			// Rotates the part along the line between it and the target, with 90 degrees added to
			// the angle.
			Vector3 setRot	= new Vector3(0.0f,0.0f,angle * Mathf.Rad2Deg + 90.0f);
			mGuidedData[i].playObject.transform.localEulerAngles	= setRot;

			// The distance is compared squared: under 25 means closer than 5 units, which ends the
			// slot.
			if(dir.x * dir.x + dir.y * dir.y < 25){
				mGuidedData[i].isActive	= false;
				Utility.Log("End + "+i);
			}
		}

		// アニメ再生中のもので、終了したものを洗い出す.
		bool isFound = false;
		// isFound stays true while any child is Active or EndNext. A child therefore lingers one
		// frame in EndNext after its animation stops before it is hidden.
		for(int i=0;i<mEffectNum;i++){
			if(mPlayStat[i] == ePlayStat.None){
				continue;
			}
			
			// 再生開始状態なら.
			if(mPlayStat[i] == ePlayStat.ActiveStart){
				mPlayStat[i]	= ePlayStat.Active;
			}else if(mPlayStat[i] == ePlayStat.Active){			// エフェクト再生中なら.
				// 再生が終了しているか.
				Script_SpriteStudio_Root effRoot = gobjEffects[i].GetComponentInChildren<Script_SpriteStudio_Root>();
				if(effRoot == null){
					continue;
				}
				if(!effRoot.StatusIsPlaying){
					mPlayStat[i]	= ePlayStat.EndNext;
					effRoot.AnimationStop();
				}
				isFound			= true;
			}else if(mPlayStat[i] == ePlayStat.EndNext){		// 終了待ちなら.
				mPlayStat[i]	= ePlayStat.End;
				gobjEffects[i].SetActive(false);
				isFound			= true;
			}
		}
		// Children in End or None do not keep the object alive, so once all have finished, the
		// reset below runs.
		if(isFound == true){
			return;
		}
		// このオブジェクト以下のアニメーションも全てループオフ推奨.
		// ↑現在はループオフが防止されているので特に気にせずでも問題ないはず.
		gameObject.SetActive(false);
		// Shared state for the next use: the EX flag, skipping, the target list, member-all, play
		// states, loop sound and all move slots.
		mIsExSet		= false;
		mIsSetSkip		= false;
		mEffectSkipNum	= 0;
		gobjTargetList	= null;
		mIsMemberAll	= false;
		for(int i=0;i<mEffectNum;i++){
			mPlayStat[i]	= ePlayStat.None;
		}

		mIsLoopSe	= false;
		if(mLoopSe != string.Empty){
			SoundDrv.StopSe(mLoopSe);
		}
		for(int i=0;i<mMoveData.Length;i++){
			mMoveData[i].isActive		= false;
			mMoveData[i].playObject		= null;
		}
		mLoopSe = string.Empty;
	}

	/// <summary>
	/// Hides the root instead of deactivating it; Update sees StatusIsPlaying false and does the
	/// deactivation.
	/// </summary>
	public bool AnimEndCall(Script_SpriteStudio_Root root,GameObject objectColtrol){
		root.FlagHideForce = true;
		return true;
	}

	/// <summary>
	/// Moves only Player-anchored children to the player's position plus (x,y); z stays the
	/// player's z.
	/// </summary>
	public void SetPositionOfs(float x,float y){
		Vector3 	addPos		= new Vector3(x,y);
		int i=0;
		foreach (Transform child in gameObject.transform) {
			if(mEffectPos[i] == eEffectPosition.Player){
				child.localPosition = gobjPlayer.transform.localPosition + addPos;
			}
			i++;
		}
	}

	/// <summary>
	/// Stored for EffectDataFunc, which adds it only for animations without a TraceLine part.
	/// </summary>
	public void SetStartOfs(float x,float y){
		mSetOfs.x	= x;
		mSetOfs.y	= y;
	}

	#endregion Task.

	/// <summary>
	/// Sets the anim end.
	/// </summary>
	public void SetAnimEnd(bool isParentHide = true){
		// Stops every child and move slot at once. The loop sound, skip state and homing slots are
		// left as they are.
		for(int i=0;i<mEffectNum;i++){
			gobjEffects[i].SetActive(false);
			mPlayStat[i]	= ePlayStat.None;
		}
		for(int i=0;i<mMoveData.Length;i++){
			mMoveData[i].isActive		= false;
		}
		// 必要時にのみ親オブジェクトのスルーを.
		if(isParentHide){
			gameObject.SetActive(false);
		}
		gobjTargetList	= null;
	}
	
	/// <summary>
	/// Sets the anim end.
	/// </summary>
	public void SetAnimEnd(string name){
		// Hides children whose name contains name, and leaves the parent active. Update
		// deactivates the parent on the next frame if nothing else is playing.
		for(int i=0;i<mEffectNum;i++){
			if(gobjEffects[i].name.IndexOf(name) >= 0){
				gobjEffects[i].SetActive(false);
				mPlayStat[i]	= ePlayStat.None;
			}
		}
		gobjTargetList	= null;
	}
	
	/// <summary>
	/// Sets the loopp anim end.
	/// </summary>
	public void SetLooppAnimEnd(){
		// Hides children whose name contains "Loop".
		for(int i=0;i<mEffectNum;i++){
			if(gobjEffects[i].name.IndexOf("Loop") >= 0){
				gobjEffects[i].SetActive(false);
				mPlayStat[i]	= ePlayStat.None;
			}
		}
	}
	
	/// <summary>
	/// Destroies the child.
	/// </summary>
	public void DestroyChild(){
		// Destroys the whole GameObject this component is on, children included.
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Determines whether this instance is set effect the specified str.
	/// </summary>
	/// <returns><c>true</c> if this instance is set effect the specified str; otherwise, <c>false</c>.</returns>
	/// <param name="str">String.</param>
	public bool IsSetEffect(string str){
		// Compares exact child names, unlike the substring matching in Set, and logs each
		// comparison.
		for(int i=0;i<mEffectNum;i++){
			Utility.Log(gobjEffects[i].name +":"+str);
			if(gobjEffects[i].name == str){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Sets the effect area.
	/// </summary>
	/// <param name="isAll">If set to <c>true</c> is all.</param>
	public void SetEffectArea(bool isAll,bool isMafuken){
		// Read by SetFriend and SetTargetFriend: area-all allows the enemy-list path, and Mafuken
		// mode changes list building and index checks.
		mIsAreaAll			= isAll;
		mIsMafukenAbility	= isMafuken;
	}
	
	/// <summary>
	/// Sets the state of the skill.
	/// </summary>
	/// <param name="state">State.</param>
	public void SetSkillState(JobSkillController.eSkillState state,bool isExSet){
		// isExSet lets user data with Number uint.MaxValue through EffectDataFunc; it is cleared
		// when playback ends.
		mSkillState	= state;
		mIsExSet	= isExSet;
	}
	
	/// <summary>
	/// Sets the material.
	/// </summary>
	/// <param name="mat">Mat.</param>
	/// <param name="wepMat">Wep mat.</param>
	/// <param name="effMat">Eff mat.</param>
	public void SetMaterial(Material mat,Material wepMat,Material effMat){
		// Stored until the next Play, which writes them into every child's material table.
		mParentCharaMaterial	= mat;
		mWeaponMaterial			= wepMat;
		mEffectMaterial			= effMat;
	}
	
	/// <summary>
	/// Resets the position.
	/// </summary>
	public void ResetPosition(){
		// Zeroes every child position and the move offset left behind by MoveLastMemberPos.
		for(int i=0;i<mEffectNum;i++){
			gobjEffects[i].transform.localPosition	= Vector3.zero;
		}
		mMoveTargetOfs	= Vector3.zero;
	}
	
	/// <summary>
	/// Resets the targetlist.
	/// </summary>
	/// <returns>The targetlist.</returns>
	public void ResetTargetlist(){
		// Clearing mTargetTrans lets the next RandomTarget pick a new point.
		gobjTargetList	= null;
		mTargetTrans	= Vector3.zero;
		mMoveTargetOfs	= Vector3.zero;
	}
}
