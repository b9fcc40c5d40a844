/*
 * Debug controller for an ability-effect viewer: it places a single player character, loads every
 * effect prefab of one ability category under gobjAttackEffect, and plays a chosen one through
 * that character. Initialize must run first, because every other method uses gobjChara[0].
 * InitAbility fills DebugResData.abilityData and abilityNum, and PlayAbility later indexes that
 * table, so InitAbility has to run before any PlayAbility call. PlayAbility writes the chosen
 * ability into slot 0 of GameResData.player[0].abilityData before asking the PlayerChara to use
 * it, and the position methods step the character through the defPos table.
 */
using UnityEngine;

public class DebugAC_CharaController : MonoBehaviour {
	public enum eCharaAction {
		Idle = 0,	// 待機
		Down,		// ダウン
		Damage,		// ダメージ
		Joy,		// 勝利
		Wizard,		// 指示
		Die,		// 死亡
		Attack,		// 攻撃

		Max,
	};

	/// <summary>
	/// Holds playerNum entries, and only index 0 is used: the PlayerChara already present under
	/// gobjCopyBase, not an instantiated copy.
	/// </summary>
	private GameObject[]	gobjChara = null;		// 味方キャラクター

	public	GameObject	gobjCopyBase	= null;		// コピー対象
	public	GameObject	gobjAttackEffect	= null;	// アビリティエフェクト
	public	GameObject	gobjBattleMain	= null;		// BattleMain

	private int			mSelectId		= 0;		// 選ばれたID

	private Define.eAbilityType		mAbilityType;	// アビリティタイプ

	private int			mTestFrame;
	/// <summary>
	/// Row index into defPos for the character's current spot; it starts at 0 to match the row
	/// Initialize uses.
	/// </summary>
	private int			mPositionId;

	// 生成用関数群
	/////////////////////////////////////////////////////////

	private int playerNum = 1;

	/// <summary>
	/// Local (x, y) positions, one row per spot on the field.
	/// </summary>
	private int[,] defPos = new int[,]{{128, 322}, {128, 240}, {128, 158}, {238, 275}, {238, 193}, {238, 111}};

	// キャラの初期化
	public void Initialize () {
		// Character parameters are set up before the PlayerChara is initialized.
		FFPrsDebug.InitCharacterParam();

		gobjChara = new GameObject[playerNum];
		// The character is found among gobjCopyBase's children rather than created here.
		gobjChara[0] = gobjCopyBase.GetComponentInChildren<PlayerChara>().gameObject;
		gobjChara[0].transform.localPosition = new Vector3((float)defPos[0, 0], (float)defPos[0, 1], 0);
		gobjChara[0].GetComponent<PlayerChara>().Initialize(0, 1, gobjBattleMain);
	}

	// アビリティの初期化
	public void InitAbility(Define.eAbilityType type) {
		mAbilityType				= type;
		// The table is rebuilt with 100 empty entries on every call, matching the 100 prefab
		// numbers tried below, so num can never run past the array.
		DebugResData.abilityData	= null;

		DebugResData.abilityData	= new DebugResData.AbilityData[100]; 
		for(int i=0; i<100; ++i){
			DebugResData.abilityData[i]	= new DebugResData.AbilityData();
		}

		int	num	= 0;
		string	baseName;

		// The category picks the Resources path prefix. Any other type returns here after the
		// table was cleared, so no effects load and abilityNum keeps its old value.
		switch(type){
			case Define.eAbilityType.magic:
				baseName	= "AbilityPrefab/Ability_";
				break;
			case Define.eAbilityType.summon:
				baseName	= "AbilityPrefab/Summon_";
				break;
			case Define.eAbilityType.monster:
				baseName	= "Monster/SpAttackEffectPrefab/Mon_SpAttack_";
				break;
			case Define.eAbilityType.suport:
				baseName	= "AbilityPrefab/Command_";
				break;
			default:
				return;
		}

		// Tries prefix+000 through prefix+099 and packs the prefabs that exist to the front.
		// Example: if only Ability_003 and Ability_010 exist, abilityData[0].id=3,
		// abilityData[1].id=10 and abilityNum becomes 2.
		for(int i=0; i<100; ++i){
			GameObject	g	= Resources.Load(baseName+i.ToString("000")) as GameObject;

			if(g != null){
				DebugResData.abilityData[num].id	= i;
				// "none" stays when no table row matches, and it always stays for monster effects,
				// since no name lookup runs for that type.
				DebugResData.abilityData[num].name	= "none";
				++num;

				// Each prefab that is found is instantiated under gobjAttackEffect immediately.
				CopyObject(g);
			}
		}

		// Runs only after every copy has been parented under gobjAttackEffect.
		gobjAttackEffect.GetComponent<AttackEffectController>().Initialize(gobjChara[0]);

		DebugResData.abilityNum	= num;

		// 名前を参照する
		if(type == Define.eAbilityType.magic){
			MagicAbilityNameCheck();
		}
		else if(type == Define.eAbilityType.summon){
			SummonAbilityNameCheck();
		}
		else if(type == Define.eAbilityType.suport){
			CommandAbilityNameCheck();
		}
	}

	// アビリティ削除
	public void DestroyAbility(){
		// Only the effect copies are removed; DebugResData keeps its entries.
		gobjAttackEffect.GetComponent<AttackEffectController>().DestroyChild();
	}

	// オブジェクト複製
	private void CopyObject(GameObject gobj) {
		GameObject	gobjTmp;

		// After reparenting, local scale and position are reset so every effect sits at the
		// parent's origin at unit scale.
		gobjTmp						= Instantiate(gobj) as GameObject;
		gobjTmp.transform.parent	= gobjAttackEffect.transform;
		gobjTmp.transform.localScale= Vector3.one;	
		gobjTmp.transform.localPosition	= Vector3.zero;
	}

	// 名前取得
	void MagicAbilityNameCheck(){
		// Matches each loaded prefab number against the table, reading only the first row ([j][0])
		// of each group.
		IdxResCS.File<IdxResCS.IdxRes_Pripro_MagicAbility> magic	= new IdxResCS.File<IdxResCS.IdxRes_Pripro_MagicAbility>("IdxRes/Pripro_MagicAbility") ;

		for(int i=0; i<DebugResData.abilityNum; ++i){
			int	id	= DebugResData.abilityData[i].id;

			for(int j=0; j<magic.Count; ++j){
				if(id == magic[j][0].id){
					DebugResData.abilityData[i].name	= magic[j][0].name;
					// Setting j to Count ends the inner loop at the first match.
					j = magic.Count;
				}
			}
		}
	}

	void SummonAbilityNameCheck(){
		IdxResCS.File<IdxResCS.IdxRes_Pripro_SummonAbility> summon	= new IdxResCS.File<IdxResCS.IdxRes_Pripro_SummonAbility>("IdxRes/Pripro_SummonAbility") ;

		for(int i=0; i<DebugResData.abilityNum; ++i){
			int	id	= DebugResData.abilityData[i].id;

			for(int j=0; j<summon.Count; ++j){
				if(id == summon[j][0].id){
					// Summon entries take subName instead of name.
					DebugResData.abilityData[i].name	= summon[j][0].subName;
					j = summon.Count;
				}
			}
		}
	}

	void CommandAbilityNameCheck(){
		IdxResCS.File<IdxResCS.IdxRes_Pripro_CommandAbility> command	= new IdxResCS.File<IdxResCS.IdxRes_Pripro_CommandAbility>("IdxRes/Pripro_CommandAbility") ;

		for(int i=0; i<DebugResData.abilityNum; ++i){
			int	id	= DebugResData.abilityData[i].id;

			for(int j=0; j<command.Count; ++j){
				if(id == command[j][0].id){
					DebugResData.abilityData[i].name	= command[j][0].name;
					j = command.Count;
				}
			}
		}
	}

	// 回復
	public void SetHealAll(int num){
		RecoveryController.SetRecovery(RecoveryController.playerDefaultPos, num);
	}

	// キャラ移動
	public void AddPositionId(){
		// Cycles mPositionId through 0..4, with 4 wrapping to 0. The transform is moved before
		// UpdateBasePosition is called.
		mPositionId++;
		if(mPositionId >= 5){
			mPositionId	= 0;
		}
		gobjChara[0].transform.localPosition = new Vector3((float)defPos[mPositionId, 0], (float)defPos[mPositionId, 1], 0);
		gobjChara[0].GetComponent<PlayerChara>().UpdateBasePosition();
	}
	public void SubPositionId(){
		// Steps the other way through 0..4, with 0 wrapping to 4.
		mPositionId--;
		if(mPositionId < 0){
			mPositionId	= 4;
		}
		gobjChara[0].transform.localPosition = new Vector3((float)defPos[mPositionId, 0], (float)defPos[mPositionId, 1], 0);
		gobjChara[0].GetComponent<PlayerChara>().UpdateBasePosition();
	}

	// 生成開始ボタン
	public void	StartBtn() {
		// The chosen id is applied before InStart, and before InitCharacter reloads the body with
		// player[0]'s weapon type and id.
		gobjChara[0].GetComponent<PlayerChara>().SetUnitType(mSelectId);
		gobjChara[0].GetComponent<PlayerChara>().InStart(false);
		// The loader keeps the look by party slot: SetUnitType loaded the chosen id into this one's.
		gobjChara[0].GetComponentInChildren<CharaMgr>().InitCharacter(gobjChara[0].GetComponent<PlayerChara>().GetId(), GameResData.player[0].weaponType, GameResData.player[0].weaponId);
	}

	// 更新
	void Update () {
		// Counts frames up to 5, then stops.
		if(mTestFrame < 5){
			mTestFrame++;
		}

	}

	// タッチイベント
	public void SetSelectId(int id){
		mSelectId = id;
	}

	// アビリティ
	public void PlayAbility(int abilityId){
		// abilityId is an index into abilityData, already offset by page; the stored id is the
		// prefab number. For the monster type none of the setters below run, so slot 0 keeps
		// whatever it held before DebugSetCommandAbility.
		int	id	= DebugResData.abilityData[abilityId].id;

		if(mAbilityType == Define.eAbilityType.magic){
			SetMagicAbilityParam(id);
		}
		else if(mAbilityType == Define.eAbilityType.summon){
			SetSummonAbilityParam(id);
		}
		else if(mAbilityType == Define.eAbilityType.suport){
			SetSuportAbilityParam(id);
		}
		gobjChara[0].GetComponent<PlayerChara>().DebugSetCommandAbility();
	}

	// アビリティパラメータセット
	private void SetMagicAbilityParam(int id){
		IdxResCS.File<IdxResCS.IdxRes_Pripro_MagicAbility> data = new IdxResCS.File<IdxResCS.IdxRes_Pripro_MagicAbility>("IdxRes/Pripro_MagicAbility");
		GameResData.CharaAbilityData	abilitySel	= new GameResData.CharaAbilityData();

		abilitySel.data.type		= Define.eAbilityType.command;
		abilitySel.data.id			= id;
	    // idx stays 0 when no row matches, so row 0's name and target are used.
	    int idx = 0;
	    for (int i = 0; i < data.Count; i++){
	        if (id == data[i][0].id){
				idx	= i;
	            break;
	        }
	    }
		abilitySel.data.actName		= data[idx][0].name;
		abilitySel.data.name		= data[idx][0].name;
		abilitySel.data.effectArea	= data[idx][0].target;
		// The effect value is fixed at 1.0 for every tested ability.
		abilitySel.data.effectValue	= 1.0f;
		// Only slot 0 of player 0's ability list is overwritten.
		GameResData.player[0].abilityData[0]	= abilitySel;
	}

	private void SetSummonAbilityParam(int id){
		IdxResCS.File<IdxResCS.IdxRes_Pripro_SummonAbility> data = new IdxResCS.File<IdxResCS.IdxRes_Pripro_SummonAbility>("IdxRes/Pripro_SummonAbility");
		GameResData.CharaAbilityData	abilitySel	= new GameResData.CharaAbilityData();

		abilitySel.data.type		= Define.eAbilityType.summon;
		abilitySel.data.id			= id;
	    int idx = 0;
	    for (int i = 0; i < data.Count; i++){
	        if (id == data[i][0].id){
				idx	= i;
	            break;
	        }
	    }
		abilitySel.data.actName		= data[idx][0].name;
		abilitySel.data.name		= data[idx][0].name;
		abilitySel.data.effectArea	= data[idx][0].target;
		abilitySel.data.effectValue	= 1.0f;
		GameResData.player[0].abilityData[0]	= abilitySel;
	}

	private void SetSuportAbilityParam(int id){
		IdxResCS.File<IdxResCS.IdxRes_Pripro_CommandAbility> data = new IdxResCS.File<IdxResCS.IdxRes_Pripro_CommandAbility>("IdxRes/Pripro_CommandAbility");
		GameResData.CharaAbilityData	abilitySel	= new GameResData.CharaAbilityData();

		abilitySel.data.type		= Define.eAbilityType.suport;
		abilitySel.data.id			= id;
	    int idx = 0;
	    for (int i = 0; i < data.Count; i++){
	        if (id == data[i][0].id){
				idx	= i;
	            break;
	        }
	    }
		abilitySel.data.actName		= data[idx][0].name;
		abilitySel.data.name		= data[idx][0].name;
		abilitySel.data.effectArea	= data[idx][0].target;
		abilitySel.data.effectValue	= 1.0f;
		GameResData.player[0].abilityData[0]	= abilitySel;
	}
}
