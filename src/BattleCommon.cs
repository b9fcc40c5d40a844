/*
 * Publishes the player root, enemy root, lock cursor and this object through static fields once
 * Initialize has run, so battle code anywhere can reach them through static helpers. Every static
 * method here reads those fields, so Initialize must run first. Enemy queries scan the enemy
 * root's child slots, filter each one by state checks on its Enemy component, and return the Enemy
 * GameObjects. They also store the match count in a shared counter that GetEnemyObject(isRandom)
 * reads right afterwards. Player queries go through the root's PlayerCharaController, which can
 * swap in a guarding or phantom character, and action-list calls are forwarded to BattleController
 * on this object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// それぞれのgameobjectのリンクが行われます。
/// </summary>
public class BattleCommon : MonoBehaviour {
	/// <summary>
	/// Parent of the player characters; the player queries below reach its PlayerCharaController or
	/// walk its children.
	/// </summary>
	public	GameObject	gobjPlayer;
	/// <summary>
	/// Parent of the enemy slots; a child's index is the id that TargetLock and GetEnemyObject(int)
	/// use.
	/// </summary>
	public	GameObject	gobjEnemy;
	/// <summary>
	/// Holds the TargetLock component that GetEnemyObject asks for the locked child index.
	/// </summary>
	public	GameObject	gobjLcokCursor;

	private	static GameObject	s_player;		//プレイヤーオブジェクトの参照
	private	static GameObject	s_enemy;		//エネミーオブジェクトの参照
	private	static GameObject	s_thisObj;		//自身のゲームオブジェクトの参照
	private	static GameObject	s_lockCursor;	//ロックカーソルの参照
	/// <summary>
	/// Written by both enemy list methods, so it only holds the count from the most recent query;
	/// GetEnemyObject(isRandom) depends on reading it straight after GetEnemyObjects.
	/// </summary>
	private static int s_nowActiveEnemyNum;	//現在出現中の敵数

	/// <summary>
	/// 初期化用
	/// </summary>
	public void Initialize()
	{
		//初期化処理
		s_player = this.gobjPlayer;
		s_enemy = this.gobjEnemy;
		// This object must also carry BattleController and BattleMain, because the forwarding
		// methods look them up on s_thisObj.
		s_thisObj = this.gameObject;
		s_lockCursor = this.gobjLcokCursor;
		s_nowActiveEnemyNum = 0;
		//初期状態では隠しておく.戦闘中のみ表示する
		this.gobjLcokCursor.SetActive(false);
	}

	/// <summary>
	/// 敵オブジェクトの情報を配列で返します.
	/// </summary>
	/// <returns>The enemy objects.敵オブジェクトが見つからない場合はnull</returns>
	/// isFastChk: falseでremoveもチェックする
	public static GameObject[] GetEnemyObjects(bool isFastChk=true)
	{
		// obj is sized for the worst case, where every slot passes, and is filled from index 0
		// with the counter as the write position, so gaps from skipped slots never appear.
		int num = s_enemy.transform.childCount;
		GameObject[] obj = new GameObject[num];
		s_nowActiveEnemyNum = 0;
		for(int i=0;i<num;i++)
		{
			//非アクティブはチェック対象にしない.
			if (!s_enemy.transform.GetChild (i).gameObject.activeSelf) {
				continue;
			}
			GameObject now = s_enemy.transform.GetChild(i).gameObject;
			// Example: slots A (inactive), B (not a damage target) and C (passes) give obj[0] = C
			// and a count of 1, then an array of length 1.
			if (!now.GetComponentInChildren<Enemy>().IsSetDamageTarget())
			{
				continue;
			}
			//次の行動を取るまで有効かチェック
			if (isFastChk && !now.GetComponentInChildren<Enemy>().IsLiveFastOrNotEndAction())
			{
				continue;
			}
			obj[s_nowActiveEnemyNum] = now;
			//参照した数を記録
			s_nowActiveEnemyNum += 1;
		}
		// With no matches the caller gets null, not an empty array, and the counter is left at 0.
		if (s_nowActiveEnemyNum == 0)
		{
			return null;
		}
		//戻り値
		GameObject[] ret = new GameObject[s_nowActiveEnemyNum];
		for (int i = 0; i < s_nowActiveEnemyNum; ++i)
		{
			// The entry is the object that holds the Enemy component, which may be a descendant of
			// the slot rather than the slot from GetChild.
			ret[i] = obj[i].GetComponentInChildren<Enemy>().transform.gameObject;
		}
		return ret;
	}
	/// <summary>
	/// 敵オブジェクトの情報を配列で返します。消えても戦場に残ってるモーションするやつ
	/// </summary>
	/// <returns>検索条件に合致せず数が0の場合null</returns>
	public static GameObject[] GetEnemyObjectDisp(bool isTransparency=false)
	{
		// Uses the same compact fill as GetEnemyObjects, but the filter is a display state rather
		// than damage targeting.
		int num = s_enemy.transform.childCount;
		GameObject[] obj = new GameObject[num];
		s_nowActiveEnemyNum = 0;
		for (int i = 0; i < num; i++)
		{
			if (!s_enemy.transform.GetChild(i).gameObject.activeSelf)
			{
				continue;
			}
			GameObject now = s_enemy.transform.GetChild(i).gameObject;
			// The flag only decides which Enemy check admits a slot; the counter and null return
			// work as above.
			if (isTransparency) {
				//透明チェック
				if (!now.GetComponentInChildren<Enemy>().IsLiveOrTransparencyOrDeadRevival())
				{
					continue;
				}
			} else {
				//生存・移動中・倒しても次に出てくる個体もチェック
				if (!now.GetComponentInChildren<Enemy>().IsLiveOrDeadRevival())
				{
					continue;
				}
			}
			obj[s_nowActiveEnemyNum] = now;
			//参照した数を記録
			s_nowActiveEnemyNum += 1;
		}
		if (s_nowActiveEnemyNum == 0)
		{
			return null;
		}
		//戻り値
		GameObject[] ret = new GameObject[s_nowActiveEnemyNum];
		for (int i = 0; i < s_nowActiveEnemyNum; ++i)
		{
			ret[i] = obj[i].GetComponentInChildren<Enemy>().transform.gameObject;
		}
		return ret;
	}

	/// <summary>
	/// 敵オブジェクトの情報を返します。
	/// </summary>
	/// <returns>The enemy object.</returns>
	public static GameObject GetEnemyObject(bool isRandom = false, bool nonLock = false)
	{
		//ランダム指定の場合はターゲットオブジェクトを返す
		if (isRandom)
		{
			// Random.Range with ints excludes the upper bound, so a count of 3 picks index 0, 1 or
			// 2 from the filled part of the array.
			GameObject[] obj = GetEnemyObjects();
			if (s_nowActiveEnemyNum == 0)
			{
				return null;
			}
			GameObject temp = obj[Random.Range(0, s_nowActiveEnemyNum)];
			return temp;
		}
		//ターゲットロック中であればターゲットを返す
		if (!nonLock)
		{
			// -1 means nothing is locked. A locked enemy is returned only if both checks pass;
			// otherwise the code falls through to the lowest-HP choice.
			int id = s_lockCursor.GetComponent<TargetLock>().GetTargetId();
			if (id != -1)
			{
				var enemy = s_enemy.transform.GetChild(id).GetComponentInChildren<Enemy>();
				if (enemy.IsLiveFastOrNotEndAction() && enemy.mIsLive)
				{
					return enemy.transform.gameObject;
				}
			}
		}
		//ランダムでもターゲット指定でもない場合は一番体力量の低い敵を取得
		GameObject[] objAll = GetEnemyObjects();
		if (objAll == null)
		{
			return null;
		}
		//キー値を積み上がっていった値に
		Dictionary<int, GameObject> target = new Dictionary<int, GameObject>();

		// The start value lies above any rate under 2.0, so the first enemy replaces it.
		float hpMin = 2.0f;//指定が不正にならないように100%超に

		//一番HPが低い敵を取得
		foreach (GameObject enemy in objAll)
		{
			float rate = enemy.GetComponentInChildren<Enemy>().GetHpRate();
			if (rate < hpMin)
			{
				// A lower rate drops all earlier ties. After Clear the key target.Count is 0, so
				// the keys stay 0..n-1 and work as random indices. Example: rates 0.5, 0.3, 0.3
				// give {0:A}, then {0:B}, then {0:B, 1:C}.
				target.Clear ();
				target.Add (target.Count, enemy);
				hpMin = rate;
			}
			else if (rate == hpMin)
			{
				target.Add (target.Count, enemy);
			}
		}
		//同数の敵をキーに配列からランダムで選択する
		int rand = Random.Range(0, target.Count);
		return target[rand];

	}

	/// <summary>
	/// 指定番号の敵オブジェクトが存在し生存しているか
	/// </summary>
	/// <returns>The enemy object.</returns>
	/// <param name="targetNo">Target no.</param>
	public static GameObject GetEnemyObject(int targetNo)
	{
		// The slot must be active, and the Enemy must have both mIsLive and mIsLiveFast set;
		// otherwise the result is null.
		if (s_enemy.transform.GetChild (targetNo).gameObject.activeSelf) {
			Enemy enemy = s_enemy.transform.GetChild (targetNo).GetComponentInChildren<Enemy> ();
			if (enemy.mIsLive && enemy.mIsLiveFast) {
				return enemy.transform.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// プレイヤーオブジェクトの情報を配列で返します。
	/// </summary>
	/// <returns>最大2体のプレイヤーオブジェクト</returns>
	public static GameObject[] GetPlayerObjects(int damageType, bool isAbility = false, int atkWait = 0, bool isMafukenTarget = false)
	{
		//戦技や詠唱など対象が指定されている行動で
		//ターゲット専用かつ行動中の詠唱キャラが存在する場合
		if(isAbility && isMafukenTarget)
		{
			//ここからの動きはマスターデータを参照して
			//幻影状態のキャラをターゲットにとります。
			GameObject mafuken = GetMafukenObject();
			// The phantom target is returned alone, and guard reset and substitution are skipped.
			if (mafuken != null)
			{
				GameObject[] ret = new GameObject[1];
				ret[0] = mafuken;
				return ret;
			}
		}

		// Guard state is reset before the check. DamageSkillCheck then returns, for each active
		// id, the object that takes the hit, and that object replaces the entry in place.
		s_player.GetComponent<PlayerCharaController>().ResetGuardSkill();
		GameObject[] obj = s_player.GetComponent<PlayerCharaController>().GetActiveCharacterAll();
		for (int i = 0; i < obj.Length; i++)
		{
			int nowId = obj[i].GetComponentInChildren<PlayerChara>().GetId();
			obj[i] = s_player.GetComponent<PlayerCharaController>().DamageSkillCheck(nowId, damageType, isAbility, atkWait);
		}
		return obj;
	}

	/// <summary>
	/// The active characters with no guard reset and no substitution.
	/// </summary>
	public static GameObject[] GetPlayerObjectsActive()
	{
		return s_player.GetComponent<PlayerCharaController>().GetActiveCharacterAll();
	}

	/// <summary>
	/// プレイヤーオブジェクトの情報を返します。
	/// </summary>
	/// <returns>プレイヤーオブジェクト</returns>
	public static GameObject GetPlayerObject(int damageType, bool isAbility = false, int atkWait = 0, bool isMafukenTarget = false, int targetNo = -1)
	{
		//プレイヤーがいない場合はnullで返す
		int childCount = s_player.transform.childCount;
		// With no player children, the method returns null before any controller call.
		if (childCount == 0)
		{
			return null;
		}

		//幻影状態のキャラのステータス解除
		if (!isMafukenTarget)
		{
			// Unless the phantom is the wanted target, its state is cleared through
			// ResetMafuken(-1) before a target is chosen.
			s_player.GetComponent<PlayerCharaController>().ResetMafuken(-1);
		}

		//戦技や詠唱など対象が指定されている行動で
		//ターゲット専用かつ行動中の詠唱キャラが存在する場合
		if (isAbility && isMafukenTarget)
		{
			//ここからの動きはマスターデータを参照して
			//幻影状態のキャラをターゲットにとります。
			GameObject mafuken = GetMafukenObject();
			if (mafuken != null)
			{
				// Enables the phantom flag on the character before handing it back as the target.
				mafuken.GetComponent<PlayerChara>().SetMafukenEnable(true);
				return mafuken;
			}
		}

		//プレイヤーがいる場合は生存しているオブジェクトを返す
		s_player.GetComponent<PlayerCharaController>().ResetGuardSkill ();
		// targetNo, -1 by default, is passed through as is. The chosen character can still be
		// swapped for a guarding one by DamageSkillCheck.
		GameObject obj = s_player.GetComponent<PlayerCharaController>().GetActiveCharacterOne(targetNo);
		
		int id = obj.GetComponentInChildren<PlayerChara>().GetId();
		GameObject backObj = s_player.GetComponent<PlayerCharaController>().DamageSkillCheck(id, damageType, isAbility, atkWait);

		return backObj;
	}

	/// <summary>
	/// プレイヤーオブジェクトのガード状態をチェックして変更します
	/// </summary>
	/// <returns>参照したオブジェクト自身もしくはガード状態のキャラのオブジェクト</returns>
	/// <param name="GameObject">Game object.</param>
	public static GameObject GetGuardObject(GameObject playerObj, int damageType, bool isAbility, int atkWait = 0)
	{
		// Non-player objects come back unchanged. For players only the substitution runs, without
		// the ResetGuardSkill call the other player queries make.
		if (!playerObj.GetComponentInChildren<BattleCharaCommon>().IsPlayer ())
		{
			return playerObj;
		}

		int nowId = playerObj.GetComponentInChildren<PlayerChara>().GetId();
		return s_player.GetComponent<PlayerCharaController>().DamageSkillCheck(nowId, damageType, isAbility, atkWait);
	}

	/// <summary>
	/// 戦技取得で使う移動先の指定でよく使うアレ
	/// </summary>
	/// <returns>The player ability object.</returns>
	public static GameObject GetPlayerAbilityObject()
	{
		//現在選ばれている戦技が自身のものであれば
		//そのオブジェクトを返す
		GameObject playerObj = s_player.GetComponent<PlayerCharaController>().GetAbilityCharacter();
		// Without a character for the selected ability, falls back to GetActiveCharacterOne(-1).
		if (playerObj == null)
		{
			//いなければけつにでもしておく。
			GameObject obj = s_player.GetComponent<PlayerCharaController>().GetActiveCharacterOne(-1);
			return obj;
		}
		return playerObj;
	}

	/// <summary>
	/// 最低レベルのキャラクターのオブジェクトを返します。
	/// </summary>
	/// <returns>The low level character.</returns>
	public static GameObject GetLowLevelCharacter(bool isMafuken)
	{
		//マフエネが出ているなら使うよ
		if(isMafuken)
		{
			// With isMafuken set, an active phantom character comes before the lowest-level
			// search.
			GameObject mafuken = GetMafukenObject();
			if (mafuken != null){
				return mafuken;
			}
		}

		GameObject playerObj = s_player.GetComponent<PlayerCharaController>().GetLowLevelCharacter();
		if (playerObj == null)
		{
			GameObject obj = s_player.GetComponent<PlayerCharaController>().GetActiveCharacterOne(-1);
			return obj;
		}
		return playerObj;
	}

	/// <summary>
	/// 魔風玉が出ている場合のゲームオブジェクトを参照して返す.
	/// </summary>
	/// <returns>The mafuken object.</returns>
	public static GameObject GetMafukenObject()
	{
		//プレイヤーがいない場合はnullで返す
		int childCount = s_player.transform.childCount;
		if (childCount == 0)
		{
			return null;
		}
		// Walks the direct children in order, and the first PlayerChara reporting IsPlayMafuken
		// wins. Its own object is returned, which may not be the child slot.
		foreach (Transform children in s_player.transform)
		{
			PlayerChara mafuken = children.transform.gameObject.GetComponentInChildren<PlayerChara>();
			if (mafuken == null)
			{
				continue;
			}
			else if (mafuken.IsPlayMafuken())
			{
				return mafuken.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// エナジーが足りないキャラクターのオブジェクトを返します。
	/// </summary>
	/// <returns>The low level character.</returns>
	public static GameObject GetEnergyCharacter(int energyType)
	{
		return s_player.GetComponent<PlayerCharaController>().GetEnargyCharacter(energyType);
	}

	/// <summary>
	/// バトルコントローラーに情報を登録します.
	/// </summary>
	/// <param name="actObj">Act object.</param>
	/// <param name="tagObj">Tag object.</param>
	/// <param name="type">Type.</param>
	/// <param name="optNum">Opt number.</param>
	/// <param name="actionArg">引数</param>
	/// <param name="isLock">ロック状態</param>
	public static void EntryBattleController(GameObject actObj, GameObject tagObj, BattleController.ActionType type, float optNum = 1.0f, BattleController.ActionArg actionArg = null, bool isLock = false)
	{
		// Both registration methods only forward their arguments to the BattleController on this
		// object.
		s_thisObj.GetComponent<BattleController> ().EntryAction (actObj, tagObj, type, optNum, actionArg, isLock);
	}

	/// <summary>
	/// バトルコントローラーに情報を優先して登録します.
	/// </summary>
	/// <param name="actObj">Act object.</param>
	/// <param name="tagObj">Tag object.</param>
	/// <param name="type">Type.</param>
	/// <param name="optNum">Opt number.</param>
	/// <param name="isFirst">trueの場合先頭にinsertします</param>
	/// <param name="arg">ステータスBUFFで使用</param>
	public static void InsertBattleController(GameObject actObj, GameObject tagObj, BattleController.ActionType type, float optNum = 1.0f, bool isFirst = false, BattleController.ActionArg actionArg = null, bool isLock = false)
	{
		// isFirst is passed through; per its doc, true inserts at the head of the list.
		s_thisObj.GetComponent<BattleController> ().InsertAction (actObj, tagObj,type,optNum,isFirst,actionArg,isLock);
	}

	/// <summary>
	/// バトルコントローラーの行動リストをリセットします
	/// </summary>
	public static void ResetActionList(bool isPlayer, int charId, BattleController.ActionType type,int opIndex = -1)
	{
		// The player overload names the character, action type and an optional index; the enemy
		// overload below uses an event type instead.
		s_thisObj.GetComponent<BattleController> ().ResetActionList (isPlayer, charId, type, opIndex);
	}
	/// <summary>
	/// エネミー用
	/// </summary>
	/// <param name="charaId">Chara identifier.</param>
	/// <param name="eventType">Event type.</param>
	public static void ResetActionList(int charaId, Enemy.eEnemyEvent eventType)
	{
		s_thisObj.GetComponent<BattleController> ().ResetEnemyActionList (charaId, eventType);
	}

	/// <summary>
	/// プレイヤーの行動待機状態のリストをリセットします
	/// </summary>
	public static void ResetPlayerActionList()
	{
		// Calls SkipPlayerAction(true) to clear the waiting player actions.
		s_thisObj.GetComponent<BattleController> ().SkipPlayerAction (true);
	}

	/// <summary>
	/// 行動リストを初期化
	/// </summary>
	public static void ResetActionListAll()
	{
		s_thisObj.GetComponent<BattleController> ().ResetAll ();
	}

	/// <summary>
	/// 行動リストを進める
	/// </summary>
	public static void PlayNextAction()
	{
		s_thisObj.GetComponent<BattleController> ().PlayNextAction ();
	}

	/// <summary>
	/// バトルコントローラーを動かす
	/// </summary>
	public static bool StartBattleController()
	{
		// Returns whatever BattleController.SetActive(true) reports.
		return s_thisObj.GetComponent<BattleController> ().SetActive (true);
	}

	/// <summary>
	/// バトルコントローラーが動作中か調べる
	/// </summary>
	public static bool IsActiveBattleController()
	{
		return s_thisObj.GetComponent<BattleController> ().IsActive ();
	}

	/// <summary>
	/// 共通的に使用するだろうテーブルのセット
	/// </summary>
	/// <returns>The player controller.</returns>
	public static GameObject GetPlayerController()
	{
		// Gives callers the player root that PlayerCharaController lives on.
		return s_player;
	}

	/// <summary>
	/// 戦技アイコンファイル名を返却
	/// </summary>
	/// <param name="type">戦技タイプ</param>
	/// <param name="id">戦技ID</param>
	public static string GetBattleAbilityIconName(Define.eAbilityType type, int id, int param, Define.eAbilityEffectType eType)
	{
		// Names join a prefix with the zero-padded id. Example: command with id 7 gives
		// "Battle_Magic_007", and skill pads to two digits, giving "Battle_Skill_20_07".
		switch (type)
		{
			case Define.eAbilityType.command:	return "Battle_Magic_" + id.ToString("000");
			case Define.eAbilityType.summon:	return "Battle_Beast_" + id.ToString("000");
			case Define.eAbilityType.suport:    return "Battle_Assist_" + id.ToString("000");
			case Define.eAbilityType.monster:   return "Battle_Assist_" + id.ToString("000");
			case Define.eAbilityType.skill:		return "Battle_Skill_20_" + id.ToString("00");
			case Define.eAbilityType.sing:		return "Battle_Skill_24_00";
			case Define.eAbilityType.mantra:	return "Battle_Skill_03_00";
			case Define.eAbilityType.singStr:	return "Battle_Skill_24_01";
			case Define.eAbilityType.singInt:	return "Battle_Skill_24_04";
			case Define.eAbilityType.singAgi:	return "Battle_Skill_24_03";
			case Define.eAbilityType.singLuk:	return "Battle_Skill_24_05";
			case Define.eAbilityType.singDef:	return "Battle_Skill_24_02";
			case Define.eAbilityType.singMdef:	return "Battle_Skill_24_06";
			case Define.eAbilityType.singRec:	return "Battle_Skill_24_07";
			case Define.eAbilityType.singFire:	return "Battle_Skill_24_08";
			case Define.eAbilityType.singIce:	return "Battle_Skill_24_09";
			case Define.eAbilityType.singThunder:	return "Battle_Skill_24_10";
			case Define.eAbilityType.singWind:	return "Battle_Skill_24_11";
			case Define.eAbilityType.singEarth:	return "Battle_Skill_24_12";
			case Define.eAbilityType.singSaint:		return "Battle_Skill_24_13";
			case Define.eAbilityType.singWater:		return "Battle_Skill_24_14";
			case Define.eAbilityType.singDark:		return "Battle_Skill_24_15";
			case Define.eAbilityType.singSummon:	return "Battle_Skill_24_16";
			case Define.eAbilityType.aura:		return "Battle_Skill_28_00";
			case Define.eAbilityType.meikyo:		return "Battle_Skill_48_00";
			case Define.eAbilityType.encouraged:	return "Battle_Skill_49_00";
			case Define.eAbilityType.luckyGirl:		return "Battle_Skill_34_00";
			case Define.eAbilityType.premium:
			case Define.eAbilityType.cosmos:
				// For these ids, param 1 to 3 picks a lettered variant; other params fall through
				// to the later checks. Example: id 68 with param 2 gives "Battle_Prem_0681_b".
				if (id == 269||
					id == 68||
					id == 438||
					id == 437||
					id == 455
				){
					if(param == 1){
						//PLからみえない効果音だけのパターン
						return "Battle_Prem_" + id.ToString("000")+ "1_a";
					}else if(param == 2){
						//PLからUIが見えるパターン
						return "Battle_Prem_" + id.ToString("000")+ "1_b";
					}else if(param == 3){
						//開始と終わりにエフェクトがつくパターン
						return "Battle_Prem_" + id.ToString("000")+ "1_c";
					}
				}
				// An effect type not listed falls through to the plain "1" suffix.
				if (id == 291)
				{
					//建物スキルだけ独自エフェクト
					switch (eType)
					{
					case Define.eAbilityEffectType.architecturePower:
						return "Battle_Prem_" + id.ToString("000")+ "1_a";
					case Define.eAbilityEffectType.architectureWizdom:
						return "Battle_Prem_" + id.ToString("000")+ "1_b";
					case Define.eAbilityEffectType.architecturePrayer:
						return "Battle_Prem_" + id.ToString("000")+ "1_c";
					case Define.eAbilityEffectType.architectureDefence:
						return "Battle_Prem_" + id.ToString("000")+ "1_d";
					}
				}
				if (id == 354)
				{
					//空中で独自エフェクト
					if (eType == Define.eAbilityEffectType.aerialHeal)
					{
						return "Battle_Prem_" + id.ToString("000")+ "1_a";//曲だけ
					}
					else if (eType == Define.eAbilityEffectType.aerialPulse){
						return "Battle_Prem_" + id.ToString("000")+ "1_b";//演出のみ
					}
				}
				// The default premium name, for example id 12 gives "Battle_Prem_0121".
				return "Battle_Prem_" + id.ToString("000")+ "1";
			case Define.eAbilityType.sancStone:
			// sancStone and any unlisted type share one fixed magic icon.
			default:							return "Battle_Magic_000";
		}
	}

	/// <summary>
	/// 回復量計算後の回復量を返します
	/// </summary>
	/// <param name="totalHp">対象のHp最大値</param>
	/// <param name="totalInt">対象のINT</param>
	/// <param name="breakNum">回復倍率</param>
	/// <returns>int</returns>
	public static int GetHealRate(int totalHp, int totalInt, float breakNum)
	{
		// These defaults apply when BattleMementoData is not loaded; num is the index read from it
		// when it is.
		int num = 3;
		int add = 12;
		int mul = 1;
		float intRate = 1.0f;

		if (MasterData.BattleMementoData != null)
		{
			add = MasterData.BattleMementoData [num].HealRate;
			mul = MasterData.BattleMementoData [num].HealMul;
			intRate = MasterData.BattleMementoData [num].HealInt;
		}

		float skillRate = PlayerJobSkillBonus.GetSkillRate(PlayerJobSkillBonus.eBonus.rec);
		float rate;

		//0割りを回避
		if (totalHp == 0)
		{
			// Zero max HP gives a rate of 0 and so a heal of 0, with no division.
			rate = 0;
		}
		else
		{
			// The rate is a percentage, worked left to right. Example: HP 1000, INT 500, intRate
			// 1, mul 1, add 12 gives 500/1000 = 0.5, plus 12, so 12.5.
			rate = (float)totalInt * intRate / (float)totalHp * mul + add;
		}

		// Continuing the example with breakNum 1 and skillRate 1: 1000 * 0.125 = 125. The int cast
		// truncates any fraction.
		int backHeal = (int)((float)(totalHp) * (rate / 100) * breakNum * skillRate);

		return backHeal;
	}

	/// <summary>
	/// 指定したオーラの倍率を返します、
	/// </summary>
	/// <returns>The hp rate.</returns>
	public static int GetAuraRate(int aId, int id)
	{
		// 100 is returned when there is no player root or no table row matches.
		int rate = 100;
		if (s_player == null)
		{
			return rate;
		}
		int lv = s_player.GetComponent<PlayerCharaController>().GetAuraLv(id);

		//技に登録されているオーラの倍率を確認
		if (GameResData.player[id].skillData.id == Define.eSkill.s028_Aura)
		{
			//テーブルから倍率検索
			foreach (m_unit_aura table in MasterData.UnitAuraData.Values)
			{
				if (table.Aid != aId)
				{
					continue;
				}

				if (table.Lv != lv)
				{
					continue;
				}
				rate = table.Param;
			}
		}
		else if (GameResData.player[id].skillData.id == Define.eSkill.s049_Encouraged)
		{
			//テーブルから倍率検索
			foreach (m_unit_aura table in MasterData.UnitAuraCurtainData.Values)
			{
				if (table.Aid != aId)
				{
					continue;
				}

				if (table.Lv != lv)
				{
					continue;
				}
				rate = table.Param;
			}
		}

		return rate;

	}

	/// <summary>
	/// ダメージ演出番号を発行.
	/// </summary>
	/// <param name="num">Number.</param>
	public static void SetDamageMotion(int num, bool isAll = true)
	{
		// Forwards with the third argument fixed to false.
		s_player.GetComponent<PlayerCharaController>().SetDamageMotion(num, isAll, false);		//ダメージ演出開始
	}

	/// <summary>
	/// プレミアムスキル使用開始.
	/// ※プレミアムスキル専用の関数です。
	/// PC側にスキル使用を通知し、各種演出の開始命令を行います。
	/// </summary>
	/// <param name="id">Id.</param>
	public static void PlayPremiumSkill(int id)
	{
		// PC側にスキル使用を通知(各種演出)
		s_player.GetComponent<PlayerCharaController>().PlayPremiumSkill(id);

		// プレミアムスキル演出終了を受け付けないと「盾の守護は2回目から演出が挿入されない」
		// ので、強制的に終了を受け付ける。
		s_thisObj.GetComponent<BattleMain>().InputCheck();
	}

	/// <summary>
	/// 盾の守護のターンかどうか調べる
	/// </summary>
	public static bool IsSheldOfAsylumTurn()
	{
		// 盾の守護が有効なターン数か調べる
		if (!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.sheldOfAsylum)) {
			// Outside the active state, this is never a trigger turn.
			return false;
		}

		// 盾の守護が何ターンに一回起動するかを調べる
		int time = 10;	// 標準値
		// The period comes from Param1[0] of the first row matching these keys. A 0 is replaced by
		// 10, so the modulo below never divides by zero.
		foreach(m_unit_premium_skill one in MasterData.UnitPremiumSkill.Values) {
			if (one.Cid == 480 &&
				one.SkillId == 0) {
				time = one.Param1[0];
				if (time == 0) {
					time = 10;	// 設定されてないときのデフォルト値
				}
				break;
			}
		}

		// ターンがマスタに設定されている数か調べる。
		if (QuestResData.battleTurn != 0 &&
			QuestResData.battleTurn % time == 0) {
			// True on nonzero multiples of the period. Example: with a period of 10, turns 20 and
			// 30 trigger, but turn 25 and turn 0 do not.
			return true;
		}

		return false;
	}

	/// <summary>
	/// プレミアムスキル演出中か調べる.
	/// PCが使用しているかで判断致す
	/// </summary>
	public static bool IsPlayPremiumSkill()
	{
		// Asks PlayerCharaController whether a premium skill is active.
		return s_player.GetComponent<PlayerCharaController>().IsPremiumSkillActive();
	}
}
