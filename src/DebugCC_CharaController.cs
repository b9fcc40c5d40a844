/*
 * Controls the single character in the character viewer. It places the PlayerChara found under
 * gobjCopyBase, steps it through positions, and applies a chosen character id, animation, attack,
 * weapon and weapon type to it. Initialize must run before anything else, since every method uses
 * gobjChara[0]. Weapon changes keep gobjAttackEffect's effects in step with the character: a new
 * weapon adds its basic attack effect, and a type change resets the set.
 */
using UnityEngine;

public class DebugCC_CharaController : MonoBehaviour {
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

	private GameObject[]	gobjChara = null;		// 味方キャラクター

	public	GameObject	gobjCopyBase	= null;		// コピー対象
	public	GameObject	gobjAttackEffect	= null;	// アビリティエフェクト
	public	GameObject	gobjBattleMain	= null;		// BattleMain

	private int		mSelectId		= 0;		// 選ばれたID

	private int		mTestFrame;
	private int		mPositionId;

	// 生成用関数群
	/////////////////////////////////////////////////////////

	private int playerNum = 1;

	private int[,] defPos = new int[,]{{128, 322}, {128, 240}, {128, 158}, {238, 275}, {238, 193}, {238, 111}};

	// キャラの初期化
	public void Initialize () {
		FFPrsDebug.InitCharacterParam();

		gobjChara = new GameObject[playerNum];
		gobjChara[0] = gobjCopyBase.GetComponentInChildren<PlayerChara>().gameObject;
		gobjChara[0].transform.localPosition = new Vector3((float)defPos[0, 0], (float)defPos[0, 1], 0);
		int idx = 0;
		int weaponId = 0;
		// The skill is cleared before PlayerChara.Initialize, which receives index 0 and weapon id
		// 0.
		GameResData.player[0].skillData.id	= Define.eSkill.none;
		gobjChara[0].GetComponent<PlayerChara>().Initialize(idx, weaponId, gobjBattleMain);
	}

	// キャラ移動
	public void AddPositionId(){
		// Cycles through defPos rows 0..4, with 4 wrapping to 0, then calls UpdateBasePosition.
		mPositionId++;
		if(mPositionId >= 5){
			mPositionId	= 0;
		}
		gobjChara[0].transform.localPosition = new Vector3((float)defPos[mPositionId, 0], (float)defPos[mPositionId, 1], 0);
		gobjChara[0].GetComponent<PlayerChara>().UpdateBasePosition();
	}
	public void SubPositionId(){
		mPositionId--;
		if(mPositionId < 0){
			mPositionId	= 4;
		}
		gobjChara[0].transform.localPosition = new Vector3((float)defPos[mPositionId, 0], (float)defPos[mPositionId, 1], 0);
		gobjChara[0].GetComponent<PlayerChara>().UpdateBasePosition();
	}

	// キャラ生成
	public void CreateCharacter() {
		// The basic attack effect is joined and the character marked initialized before
		// AttackEffectController receives it.
		gobjChara[0].GetComponent<PlayerChara>().JoinBasicAttackEffect();
		gobjChara[0].GetComponent<PlayerChara>().mIsInitialize	= true;

		// アビリティの初期化
		gobjAttackEffect.GetComponent<AttackEffectController>().Initialize(gobjChara[0]);
	}

	// キャラ削除
	public void DestroyCharacter() {
		gobjChara[0].GetComponentInChildren<CharaMgr>().SubAnim();

		// アビリティ削除
		gobjAttackEffect.GetComponent<AttackEffectController>().DestroyChild();
	}

	// 生成開始ボタン
	public void	StartBtn() {
		// Order: SetUnitType, then CreateCharacter, then InStart; InitCharacter reloads the body
		// last with player[0]'s weapon type and id.
		gobjChara[0].GetComponent<PlayerChara>().SetUnitType(mSelectId);
		CreateCharacter();
		gobjChara[0].GetComponent<PlayerChara>().InStart(false);
		// The loader keeps the look by party slot: SetUnitType loaded the chosen id into this one's.
		gobjChara[0].GetComponentInChildren<CharaMgr>().InitCharacter(gobjChara[0].GetComponent<PlayerChara>().GetId(), GameResData.player[0].weaponType, GameResData.player[0].weaponId);
	}

	// 更新
	void Update () {
		if(mTestFrame < 5){
			mTestFrame++;

			// On the second Update only, the effect object's children are cleared once.
			if(mTestFrame == 2){
				gobjAttackEffect.GetComponent<AttackEffectController>().DestroyChild();
			}
		}

	}

	// タッチイベント
	public void SetSelectId(int id){
		mSelectId = id;
	}
	public void ChangeAnim(int id){
		gobjChara[0].GetComponent<PlayerChara>().ChangeAnim(id);
	}

	public void SetAttack() {
		gobjChara[0].GetComponent<PlayerChara>().SetAttack();
	}

	public void ChangeWeapon(int type, int id){
		// The model's weapon is changed before the effect set is checked for this type and id.
		gobjChara[0].GetComponentInChildren<CharaMgr>().Debug_ChangeWeapon(type, id);

		// アビリティの追加
		if(gobjAttackEffect.GetComponent<AttackEffectController>().DebugIsSetEffect(type, id)){
			// アビリティが生成済みだったら名前だけ変えて終わる
			gobjChara[0].GetComponent<PlayerChara>().Debug_JoinBasicEffectName();
		}
		else{
			// 新規だったらアビリティを追加する
			GameObject gobj = gobjChara[0].GetComponent<PlayerChara>().JoinBasicAttackEffect();
			// The effect object returned by JoinBasicAttackEffect is handed to the controller.
			gobjAttackEffect.GetComponent<AttackEffectController>().DebugAddEffect(gobj);
		}
	}

	public void ChangeWeaponType(int type){
		// A type change swaps the attack animation and resets all effects; the weapon itself is
		// applied afterwards by the caller.
		gobjChara[0].GetComponentInChildren<CharaMgr>().DebugChangeAttackAnim(type);

		// アビリティ削除
		gobjAttackEffect.GetComponent<AttackEffectController>().DebugReset();
	}
}
