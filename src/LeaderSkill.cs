/*
 * Decides whether the leader's and the friend's leader skills fire, and folds their effects into
 * the shared GameResData.leaderSkill bonus table that other code reads through IsActive, GetRate,
 * GetNum, GetWeaponRate, GetWeaponNum and GetCalcParam. CheckSkillAwake and CalcUpdate each reset
 * that table with Initialize. Each takes the leader slot from QuestResData.leaderId, falling back
 * to 0 when it is outside 0..3, plus friend slot 4, and runs CheckSkillAwakeSub on them.
 * CheckSkillAwakeSub stores its battle flag in static mIsBattle, reads the skill's condition from
 * master data and dispatches to one Check helper. On success UpdateParam turns the skill's output
 * and level into rate entries (param, weaponParam) or flat entries (num, weaponNum).
 * CheckSkillAwake records results in leaderSkillData.isActive, which CalcUpdate reuses before
 * falling back to a fresh in-battle check and setting isPlaying.
 */
using UnityEngine;
using Master;

/// <summary>
/// Holds no instance state: every member is static, and all results live in GameResData and the two
/// static flags.
/// </summary>
public class LeaderSkill: MonoBehaviour
{
	// ★追加クエストリザルトで死亡扱いになってしまうため予備保存用
	static private bool mIsBattle = false;

	/// <summary>
	/// Set true by UpdateParam for the lo039_AllElement and lo059_FireIceEarth outputs and cleared
	/// only at the start of CheckSkillAwake, so CalcUpdate can raise it but never lower it.
	/// </summary>
	static private bool mIsEmperor = false;		//＜皇帝＞

	#region 個別called
	/// <summary>
	/// Character ids compared against each slot's cid by CheckMemoriaId for the li060, li061 and
	/// li063 conditions.
	/// </summary>
	public const int CID_Calco		= 495;	//カルコ
	public const int CID_Burina		= 496;	//ブリナ
	public const int CID_Cherinka	= 458;	//チェリンカ
	#endregion

	/// <summary>
	/// Reflects the UpdateParam calls made since the last CheckSkillAwake, which is the only place
	/// it is cleared.
	/// </summary>
	public static bool IsEmperor()
	{
		return mIsEmperor;
	}

	#region 外部確認

	/// <summary>
	/// idのスキルが発動しているかどうか
	/// </summary>
	/// <param name="playerId"></param>
	/// <returns></returns>
	public static bool IsActive(int playerId)
	{
		// Reads isPlaying, which only CalcUpdate writes; CheckSkillAwake writes isActive instead,
		// so this keeps its previous value until CalcUpdate runs.
		return GameResData.player[playerId].leaderSkillData.isPlaying;
	}

	public static bool IsActive(Define.eLeaderSkillOut outp)
	{
		// True only when the accumulated rate for this output is positive; a guard output whose
		// rate was pushed to zero or below by the subtractions in UpdateParam reads as inactive.
		return (GameResData.leaderSkill.param[(int)outp] > 0);
	}

	public static float GetRate(Define.eLeaderSkillOut outp)
	{
		// Raw rate entry: its starting value comes from LeaderSkillBonus.Initialize, and
		// UpdateParam adds or subtracts table percentages as fractions, so a table value of 15
		// becomes 0.15.
		return GameResData.leaderSkill.param[(int)outp];
	}

	public static int GetNum(Define.eLeaderSkillOut outp)
	{
		// Flat bonus entry, filled by UpdateParam when the skill's OutType is non-zero; each value
		// added is truncated to int.
		return GameResData.leaderSkill.num[(int)outp];
	}

	//武器スキル
	public static float GetWeaponRate(int wId)
	{
		// Indexed directly by weapon kind, the same kind numbers UpdateParam writes for
		// lo019_Weapon and lo063_WeaponOver.
		return GameResData.leaderSkill.weaponParam[wId];
	}

	public static int GetWeaponNum(int wId)
	{
		return GameResData.leaderSkill.weaponNum[wId];
	}

	//算出
	public static float GetCalcParam(Define.eLeaderSkillOut outp, float baseNum)
	{
		// Applies the rate before the flat part: with rate 1.2 and num 30, a base of 100 gives 100
		// * 1.2 + 30 = 150.
		baseNum = baseNum * GetRate(outp);
		baseNum = baseNum + GetNum(outp);
		return baseNum;
	}
	#endregion

	/// <summary>
	/// テーブルに登録されているパラメータを更新する
	/// 条件確認も含む
	/// OT中,クエスト中以外なら呼び出してよい
	/// </summary>
	public static void CalcUpdate()
	{
		// Creates the table on first use; Initialize then clears what earlier calls accumulated,
		// so the leader and friend contributions below are rebuilt from scratch on every call.
		if(GameResData.leaderSkill == null)
		{
			//インスタンス
			GameResData.leaderSkill = new GameResData.LeaderSkillBonus();
		}

		//初期化
		GameResData.leaderSkill.Initialize();

		bool isSkill = false;
		int leaderId = QuestResData.leaderId;
		// Slot 4 is the friend and negative ids are invalid, so any leaderId outside 0..3 falls
		// back to slot 0; for example, leaderId 4 makes member 0 act as leader while the friend is
		// still handled separately below.
		if(leaderId >= 4)
		{
			// フレンドをリーダーにすると、メインメモリアを false にする
			leaderId = 0;
		}

		if(leaderId < 0)
		{
			leaderId = 0;
		}
		//リーダー
		GameResData.player[leaderId].leaderSkillData.isPlaying = false;
		// Reuses a passing isActive result from CheckSkillAwake; otherwise re-evaluates with
		// isBattle true, which enables the battle-only conditions and makes most menu-only ones
		// fail.
		if(GameResData.player[leaderId].leaderSkillData.isActive)
		{
			isSkill = true;
		}
		else
		{
			isSkill = CheckSkillAwakeSub(leaderId, true);
		}
		
		if(isSkill == true)
		{
			// Runs before isPlaying is written, so UpdateParam works from the skill id and level
			// alone; its additions go into the shared table, and the friend's call adds to them.
			UpdateParam(GameResData.player[leaderId].leaderSkillData.id, GameResData.player[leaderId].leaderSkillData.lv, leaderId);
		}
		GameResData.player[leaderId].leaderSkillData.isPlaying = isSkill;
		
		//フレンド
		if(!GameResData.player[4].enable)
		{
			// Without an enabled friend only the leader's bonuses remain, and slot 4's isPlaying
			// keeps whatever it held before.
			return;
		}
		int friendId = 4;
		// Same sequence as for the leader; both skills stack in one table, so a friend skill with
		// the same output adds to the leader's amount.
		GameResData.player[friendId].leaderSkillData.isPlaying = false;
		if(GameResData.player[friendId].leaderSkillData.isActive)
		{
			isSkill = true;
		}
		else
		{
			isSkill = CheckSkillAwakeSub(friendId, true);
		}
		
		if(isSkill == true)
		{
			UpdateParam(GameResData.player[friendId].leaderSkillData.id, GameResData.player[friendId].leaderSkillData.lv, friendId);
		}
		GameResData.player[friendId].leaderSkillData.isPlaying = isSkill;
	}

	/// <summary>
	/// スキル発生チェック
	/// </summary>
	/// <remarks>
	/// クエストウィンドウでスキル発生確認のために呼び出される
	/// </remarks>
	public static void CheckSkillAwake(bool isBattle = false)
	{
		// Cleared here and nowhere else, so within this call only the leader skill evaluated below
		// can set it.
		mIsEmperor = false;

		if(GameResData.leaderSkill == null)
		{
			//インスタンス
			GameResData.leaderSkill = new GameResData.LeaderSkillBonus();
		}

		//初期化
		GameResData.leaderSkill.Initialize();

		int leaderId = QuestResData.leaderId;
		if(leaderId >= 4)
		{
			//フレンドをリーダーにすると、メインメモリアをふさせる
			leaderId = 0;
		}

		if(leaderId < 0)
		{
			leaderId = 0;
		}
		//リーダー
		bool result = false;
		// isBattle is passed to CheckSkillAwakeSub, which stores it in mIsBattle for every helper;
		// the default false makes the menu-time conditions apply.
		result = CheckSkillAwakeSub(leaderId, isBattle);
		GameResData.player[leaderId].leaderSkillData.isActive = result;
		if(result == true)
		{
			UpdateParam(GameResData.player[leaderId].leaderSkillData.id, GameResData.player[leaderId].leaderSkillData.lv, leaderId);
		}
		//フレンド
		result = CheckSkillAwakeSub(4, isBattle);
		// Only the friend's pass or fail is recorded here, and no UpdateParam call is made for
		// slot 4; CalcUpdate adds the friend's bonuses when it finds isActive set.
		GameResData.player[4].leaderSkillData.isActive = result;
	}

	/// <summary>
	/// 個別のステータスチェック
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public static bool CheckSkillAwakeSub(int id, bool isBattle = false)
	{
		//スキル無し判定
		if(GameResData.player[id].leaderSkillData.id <= 0)
		{
			// A skill id of zero or less means no skill; this returns before mIsBattle is updated,
			// so the flag keeps the value from the previous call.
			return false;
		}

		// Every Check helper reads this static instead of taking a parameter, so it must be set
		// before the switch; most menu-time checks fail in battle, and most battle-time checks
		// fail outside it.
		mIsBattle = isBattle;

		int condId = GameResData.player[id].leaderSkillData.id;
		// InParam selects the condition and InNum supplies its threshold; the row is indexed
		// without a key check, so the skill id must exist in UnitLeaderSkillData.
		m_unit_leader_skill cond = MasterData.UnitLeaderSkillData[condId];

		int inNum = (int)cond.InNum;

		switch((Define.eLeaderSkillIn)cond.InParam)
		{
			case Define.eLeaderSkillIn.none:
				//No判定
				return true;
				
			// With isSelfCheck true the member itself is counted and an empty count still passes;
			// the Other variants skip the member and need at least one match.
			case Define.eLeaderSkillIn.li001_AllMen:
				return CheckSex(id, Define.eSex.male, true);
				
			case Define.eLeaderSkillIn.li002_AllWoman:
				return CheckSex(id, Define.eSex.female, true);
				
			case Define.eLeaderSkillIn.li003_OtherMen:
				return CheckSex(id, Define.eSex.male, false);
				
			case Define.eLeaderSkillIn.li004_OtherWoman:
				return CheckSex(id, Define.eSex.female, false);
				
			case Define.eLeaderSkillIn.li005_Series:
				return CheckSelease(id);
				
			case Define.eLeaderSkillIn.li006_JobMemoria:
				return CheckJobMemoria();
				
			case Define.eLeaderSkillIn.li007_WeaponMore:
				// inNum counts matching weapons including the member's own, because
				// CheckWeaponType starts its tally at 1.
				return CheckWeaponType(id, inNum, true);
				
			case Define.eLeaderSkillIn.li008_WeaponLess:
				return CheckWeaponType(id, inNum, false);
				
			case Define.eLeaderSkillIn.li009_NoAbility:
				return CheckAbilitySet();
				
			case Define.eLeaderSkillIn.li010_SetBuff:
				return CheckBuffState(true);
				
			case Define.eLeaderSkillIn.li011_NoBuff:
				// Outside battle CheckBuffState(false) returns true, so li011 fails there just as
				// li010 does; in battle li011 passes only while no ability state is active.
				return (!CheckBuffState(false));
				
			case Define.eLeaderSkillIn.li012_AttackNum:
				// The type code 0 asks for an exact attack count, 1 for at least inNum and 2 for
				// at most inNum.
				return CheckAttackMember(inNum, 0);

			case Define.eLeaderSkillIn.li013_MementoPower:
				return CheckMemento(Define.eMemento.power);

			case Define.eLeaderSkillIn.li014_MementoWisdom:
				return CheckMemento(Define.eMemento.wisdom);

			case Define.eLeaderSkillIn.li015_MementoPraver:
				return CheckMemento(Define.eMemento.prayer);

			case Define.eLeaderSkillIn.li016_MementoDefence:
				return CheckMemento(Define.eMemento.defence);

			case Define.eLeaderSkillIn.li017_BreakGaugeMore:
				return CheckBreakGauge(inNum, true);

			case Define.eLeaderSkillIn.li018_BreakGaugeLess:
				return CheckBreakGauge(inNum, false);

			case Define.eLeaderSkillIn.li019_RementGaugeMore:
				return CheckRementGauge(inNum, true);

			case Define.eLeaderSkillIn.li020_RementGaugeLess:
				return CheckRementGauge(inNum, false);

			case Define.eLeaderSkillIn.li021_PaintMore:
				return CheckPaintNum(inNum, true);

			case Define.eLeaderSkillIn.li022_PaintLess:
				return CheckPaintNum(inNum, false);

			case Define.eLeaderSkillIn.li023_PartyHpEqual:
				// Uses the same 0, 1 and 2 comparison codes as CheckAttackMember, applied to the
				// party HP percentage.
				return CheckHpRate(inNum, 0);

			case Define.eLeaderSkillIn.li024_PartyHpMore:
				return CheckHpRate(inNum, 1);

			case Define.eLeaderSkillIn.li025_PartyHpLess:
				return CheckHpRate(inNum, 2);

			case Define.eLeaderSkillIn.li026_StrMore:
				return CheckStr(id, true, inNum);

			case Define.eLeaderSkillIn.li027_StrLess:
				return CheckStr(id, false, inNum);

			case Define.eLeaderSkillIn.li028_IntMore:
				return CheckInt(id, true, inNum);

			case Define.eLeaderSkillIn.li029_IntLess:
				return CheckInt(id, false, inNum);

			case Define.eLeaderSkillIn.li030_AgiMore:
				return CheckAgi(id, true, inNum);

			case Define.eLeaderSkillIn.li031_AgiLess:
				return CheckAgi(id, false, inNum);

			case Define.eLeaderSkillIn.li032_LukMore:
				return CheckLuck(id, true, inNum);

			case Define.eLeaderSkillIn.li033_LukLess:
				return CheckLuck(id, false, inNum);

			case Define.eLeaderSkillIn.li034_DefMore:
				return CheckDef(id, true, inNum);

			case Define.eLeaderSkillIn.li035_DefLess:
				return CheckDef(id, false, inNum);

			case Define.eLeaderSkillIn.li036_MdefMore:
				return CheckMdef(id, true, inNum);

			case Define.eLeaderSkillIn.li037_MdefLess:
				return CheckMdef(id, false, inNum);

			case Define.eLeaderSkillIn.li038_AttackNumMore:
				return CheckAttackMember(inNum, 1);

			case Define.eLeaderSkillIn.li039_AttackNumLess:
				return CheckAttackMember(inNum, 2);

			case Define.eLeaderSkillIn.li040_MenMore:
				return CheckSexNum(Define.eSex.male, inNum, true);

			case Define.eLeaderSkillIn.li041_MenLess:
				return CheckSexNum(Define.eSex.male, inNum, false);

			case Define.eLeaderSkillIn.li042_WomenMore:
				return CheckSexNum(Define.eSex.female, inNum, true);

			case Define.eLeaderSkillIn.li043_WomenLess:
				return CheckSexNum(Define.eSex.female, inNum, false);

			case Define.eLeaderSkillIn.li044_DebuffOne:
				return CheckDebuff(id);

			case Define.eLeaderSkillIn.li045_NoAbilityOne:
				return CheckAbilitySetOne(id);
				
			case Define.eLeaderSkillIn.li046_TurnEven:
				return CheckTurnNum(true);
				
			case Define.eLeaderSkillIn.li047_TurnOdd:
				return CheckTurnNum(false);
				
			case Define.eLeaderSkillIn.li048_DebuffAll:
				return CheckDebuffAll();

			case Define.eLeaderSkillIn.li049_WhenDead:
				return CheckDead();

			case Define.eLeaderSkillIn.li050_WaveWeapon:
				return CheckWave(id);

			case Define.eLeaderSkillIn.li051_WeaponOver:
				// Uses a fixed threshold of 2 matching weapons, the member's own included, and
				// ignores InNum.
				return CheckWeaponType(id, 2, true);

			case Define.eLeaderSkillIn.li052_MonsterNum:
				// li052, li054 and li055 only require battle; their amounts come from the
				// per-character tables that UpdateParam reads.
				return mIsBattle;		//戦闘中

			case Define.eLeaderSkillIn.li053_MonsterKill:
				if(!mIsBattle)
				{
					return false;
				}
				// li053, li059 and li062 need a positive per-slot count in the resumed battle
				// data; UpdateParam uses the same count to scale or look up the bonus.
				return QuestResData.resumeBattle.leaderSkillCnt[id] > 0;

			case Define.eLeaderSkillIn.li054_PuzzleSpeed:
				return mIsBattle;		//戦闘中

			case Define.eLeaderSkillIn.li055_BattleStart:
				return mIsBattle;		//戦闘中
				
			case Define.eLeaderSkillIn.li056_PremiumSkill:
				if(!mIsBattle)
				{
					return false;
				}
				return QuestResData.resumeBattle.premiumSkillCnt > 0;
				
			// CheckFriendSet constrains only the slot equal to the raw leaderId; every other slot
			// passes.
			case Define.eLeaderSkillIn.li057_FriendSet:
				//フレンドセット判定
				return CheckFriendSet(id);

			case Define.eLeaderSkillIn.li058_None:
				//環境でオフ
				return false;

			case Define.eLeaderSkillIn.li059_SortieNum:
				if(!mIsBattle)
				{
					return false;
				}
				return QuestResData.resumeBattle.leaderSkillCnt[id] > 0;

			case Define.eLeaderSkillIn.li060_Calco:
				// The character-presence conditions are menu-only: in battle they fail even when
				// the character is in the party.
				if(mIsBattle)
				{
					return false;
				}
				return CheckMemoriaId(CID_Calco);

			case Define.eLeaderSkillIn.li061_Burina:
				if(mIsBattle)
				{
					return false;
				}
				return CheckMemoriaId(CID_Burina);

		case Define.eLeaderSkillIn.li062_SortiePowWiz:
			if(!mIsBattle)
			{
				return false;
			}
			return QuestResData.resumeBattle.leaderSkillCnt[id] > 0;

		case Define.eLeaderSkillIn.li063_Cherinka:
			if(mIsBattle)
			{
				return false;
			}
			return CheckMemoriaId(CID_Cherinka);

			default:
				break;
		}
		// Condition codes not listed here fall through to false.
		return false ;
	}
	
	/// <summary>
	/// 性別確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckSex(int myId, Define.eSex checkSex, bool isSelfCheck = false)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		// Any enabled member with a job and known master data that lacks the requested sex ends
		// the check with false, and okNum counts only those that passed; members with jobId below
		// 0 or an unknown masterId are skipped rather than failing.
		int okNum = 0;
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			
			if(!isSelfCheck)
			{
				if(myId == i)
				{
					continue;
				}
			}
			if(GameResData.player[i].jobId < 0)
			{
				continue;
			}
			int masterId = GameResData.player[i].masterId;
			if(!MasterData.UnitCharacterData.ContainsKey(masterId))
			{
				continue;
			}
			if(checkSex == Define.eSex.male)
			{
				if(!MasterData.UnitCharacterData[masterId].Male)
				{
					return false;
				}
			}
			else if(checkSex == Define.eSex.female)
			{
				if(!MasterData.UnitCharacterData[masterId].Female)
				{
					return false;
				}
			}
			okNum++;
		}
		
		//自分のチェック以外で対象がいなければfalse
		if(!isSelfCheck && okNum == 0)
		{
			// For the Other variants, a party with no other qualifying member fails, because every
			// member was either skipped or was the member itself.
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// 性別の数確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckSexNum(Define.eSex checkSex, int checkNum, bool isMore)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		// Unlike CheckSex, non-matching members are skipped instead of failing, and the member
		// itself is counted. Example: with two female members and inNum 2, both li042 (2 >= 2) and
		// li043 (2 <= 2) pass.
		int okNum = 0;
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			if(GameResData.player[i].jobId < 0)
			{
				continue;
			}
			int masterId = GameResData.player[i].masterId;
			if(!MasterData.UnitCharacterData.ContainsKey(masterId))
			{
				continue;
			}
			
			if(checkSex == Define.eSex.male)
			{
				if(!MasterData.UnitCharacterData[masterId].Male)
				{
					continue;
				}
			}
			else if(checkSex == Define.eSex.female)
			{
				if(!MasterData.UnitCharacterData[masterId].Female)
				{
					continue;
				}
			}
			
			okNum++;
		}
		
		if(isMore)
		{
			return (okNum >= checkNum);
		}
		else
		{
			return (okNum <= checkNum);
		}
	}
	
	/// <summary>
	/// シリーズ確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckSelease(int myId)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		// Compares every enabled slot, the friend and the member included, against the member's
		// Selease value; UnitCharacterData is indexed directly, so each enabled slot's masterId
		// must be present.
		int masterId = GameResData.player[myId].masterId;
		int series = MasterData.UnitCharacterData[masterId].Selease;
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			
			int id = GameResData.player[i].masterId;
			if(MasterData.UnitCharacterData[id].Selease != series)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// ジョブメモリア確認
	/// </summary>
	/// <returns></returns>
	public static bool CheckJobMemoria(bool isPremCheck = false)
	{
		//戦闘時は使えない
		if(mIsBattle && !isPremCheck)
		{
			return false;
		}
		
		// Passes as soon as one qualifying member has IsPremium false; with isPremCheck true the
		// battle gate is bypassed, and the mIsBattle it reads is whatever the last
		// CheckSkillAwakeSub call stored.
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			if(GameResData.player[i].jobId < 0)
			{
				continue;
			}
			int id = GameResData.player[i].masterId;
			if(!MasterData.UnitCharacterData.ContainsKey(id))
			{
				continue;
			}
			if(MasterData.UnitCharacterData[id].IsPremium == false)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 武器確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckWeaponType(int myId, int checkNum, bool isMore)
	{
		// Starts at 1 to count the member's own weapon. Example: if two other members share the
		// member's kind, okNum is 3; li007 with inNum 3 passes (3 <= 3) and li008 with inNum 2
		// fails. There is no battle gate.
		int okNum = 1;
		int myWeaponType = GameResData.player[myId].equipMainWeapon.kind;
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			if(GameResData.player[i].jobId < 0)
			{
				continue;
			}
			int id = GameResData.player[i].masterId;
			if(!MasterData.UnitCharacterData.ContainsKey(id))
			{
				continue;
			}
			if(i == myId)
			{
				continue;
			}
			// When the member's own kind is one of the four grouped types, any other member
			// holding kind 18, 19, 20 or 22 counts, so those kinds match one another; every other
			// kind needs an exact match.
			switch((Define.eWeaponType)myWeaponType)
			{
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blasterEdge:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				//チョネ、ユラユラ、ぎゅうぎゅう、めっせ
				if(GameResData.player[i].equipMainWeapon.kind == 18)
				{
					okNum++;
				}
				if(GameResData.player[i].equipMainWeapon.kind == 19)
				{
					okNum++;
				}
				if(GameResData.player[i].equipMainWeapon.kind == 20)
				{
					okNum++;
				}
				if(GameResData.player[i].equipMainWeapon.kind == 22)
				{
					okNum++;
				}
				break;
			default:
				if(myWeaponType == GameResData.player[i].equipMainWeapon.kind)
				{
					okNum++;
				}
				break;
			}
		}

		if(isMore)
		{
			return (checkNum <= okNum);
		}
		else
		{
			return (checkNum >= okNum);
		}
	}
	
	/// <summary>
	/// 能力セット無し確認
	/// </summary>
	/// <returns></returns>
	 private static bool CheckAbilitySet()
	{
		//戦闘時は使えない
		if(mIsBattle)
		{
			return false;
		}
		
		// Two party sources: with IsChocoboDungeon set, ChocoboCommon.PartyData covers all five
		// slots; otherwise the user's current party covers slots 0..3 and the guest item list
		// covers the friend.
		if(Menu_PartyScript.IsChocoboDungeon)
		{
			for(int i = 0; i < 5; i++)
			{
				if(!GameResData.player[i].enable)
				{
					continue;
				}
				if(GameResData.player[i].jobId < 0)
				{
					continue;
				}
				MenuCommon.MemoriaSet partyMemoria = ChocoboCommon.PartyData[i].convertToMemoriaSet();
				// Only item slots 1 through 4 are examined, so an item in slot 0 does not fail the
				// check.
				for(int j = 1; j < 5; j++)
				{
					if(partyMemoria.Item[j] != null)
					{
						return false;
					}
				}
			}
		}
		else
		{
			u_user_party party = MenuCommon.UserUnit.getCurrentParty();
			for(int i = 0; i < 4; i++)
			{
				if(!GameResData.player[i].enable)
				{
					continue;
				}
				if(GameResData.player[i].jobId < 0)
				{
					continue;
				}
				// party.chara[i] maps the party position to a possession record, whose Id keys the
				// equipped-item lookup.
				u_character dataPoss = MenuCommon.UserUnit.PossData[party.chara[i]];
				for(int j = 1; j < 5; j++)
				{
					u_item paramMain = MenuCommon.UserItem.getItemData(dataPoss.Id, j);
					if(paramMain != null)
					{
						return false;
					}
				}
			}
			//フレンドチェック
			if(GameResData.player[4].enable && 
			   GameResData.player[4].jobId > 0)
			{
				// Any guest item with a non-zero EquipSlot fails the check, and a null list
				// passes; this branch requires the friend's jobId to be above 0 rather than using
				// the jobId below 0 skip applied to the other slots.
				if(Menu_GuestSelectScript.GuestItem != null)
				{
					foreach(u_item paramMain in Menu_GuestSelectScript.GuestItem)
					{
						if(paramMain.EquipSlot != 0)
						{
							return false;
						}
					}
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// 指定能力セット無し確認
	/// </summary>
	private static bool CheckAbilitySetOne(int myId)
	{
		//戦闘時は使えない
		if(mIsBattle)
		{
			return false;
		}
		
		if(Menu_PartyScript.IsChocoboDungeon)
		{
			// Same rule as CheckAbilitySet applied to one slot; with IsChocoboDungeon set, slot 4
			// also reads PartyData, while otherwise slot 4 uses the guest item list.
			MenuCommon.MemoriaSet partyMemoria = ChocoboCommon.PartyData[myId].convertToMemoriaSet();
			for(int j = 1; j < 5; j++)
			{
				if(partyMemoria.Item[j] != null)
				{
					return false;
				}
			}
		}
		else
		{
			if(myId != 4)
			{
				u_user_party party = MenuCommon.UserUnit.getCurrentParty();
				u_character dataPoss = MenuCommon.UserUnit.PossData[party.chara[myId]];
				for(int j = 1; j < 5; j++)
				{
					u_item paramMain = MenuCommon.UserItem.getItemData(dataPoss.Id, j);
					if(paramMain != null)
					{
						return false;
					}
				}
			}
			else
			{
				//フレンドチェック
				if(Menu_GuestSelectScript.GuestItem != null)
				{
					// Friend items count only when the friend has a jobId above 0; otherwise the
					// check passes.
					if(GameResData.player[4].jobId > 0)
					{
						foreach(u_item paramMain in Menu_GuestSelectScript.GuestItem)
						{
							if(paramMain.EquipSlot != 0)
							{
								return false;
							}
						}
					}
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// ターン数確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckTurnNum(bool isEven)
	{
		//戦闘時
		if(!mIsBattle)
		{
			return false;
		}

		// Turn 0 fails both parities; from turn 1 on they alternate, so turn 3 passes li047 and
		// fails li046.
		if(QuestResData.battleTurn == 0)
		{
			return false;
		}
		if(isEven)
		{
			return (QuestResData.battleTurn % 2 == 0);
		}
		else
		{
			return (QuestResData.battleTurn % 2 == 1);
		}
	}

	/// <summary>
	/// バフ状態確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckBuffState(bool isSet)
	{
		//戦闘時以外
		if(!mIsBattle)
		{
			// Outside battle this returns true for isSet false and false for isSet true.
			return !isSet;
		}

		// In battle the answer ignores isSet; the caller inverts it for the no-buff condition.
		return AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.all);
	}
	
	/// <summary>
	/// 攻撃キャラ確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckAttackMember(int checkNum, int type)
	{
		//主に戦闘時
		if(!mIsBattle)
		{
			return false;
		}
		
		// Any type other than 0 or 1 behaves like 2.
		int attackNum = QuestResData.attackNum;
		switch(type)
		{
		case 0:
			return (attackNum == checkNum);
		case 1:
			return (attackNum >= checkNum);
		case 2:
		default:
			return (attackNum <= checkNum);
		}
	}
	
	private static bool CheckMemento(Define.eMemento memento)
	{
		//戦闘時のみ
		if(!mIsBattle)
		{
			return false;
		}
		
		// A quest with no memento fails every memento condition.
		if(QuestResData.memento == null)
		{
			return false;
		}
		return (memento == QuestResData.memento.type);
	}
	
	private static bool CheckPaintNum(int checkNum, bool isMore)
	{
		//戦闘時のみ
		if(!mIsBattle)
		{
			return false;
		}
		
		// Both comparisons are inclusive, so a paintNum equal to checkNum passes both the More and
		// the Less condition.
		if(isMore)
		{
			return (QuestResData.paintNum >= checkNum);
		}
		else
		{
			return (QuestResData.paintNum <= checkNum);
		}
	}
	
	/// <summary>
	/// ブレイク値確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckBreakGauge(int checkNum, bool isMore)
	{
		//戦闘時のみ
		if(!mIsBattle)
		{
			return false;
		}
		
		// An inactive break fails in both directions, even for a Less condition that a gauge of 0
		// would otherwise satisfy.
		if(!BreakGauge.IsBreakActive(false))
		{
			return false;
		}
		// The gauge is floored before comparing, so 12.9 compares as 12.
		int targetNum = (int)Mathf.FloorToInt(BreakGauge.GetBreakGaugeNum(false));
		if(isMore)
		{
			return (targetNum >= checkNum);
		}
		else
		{
			return (targetNum <= checkNum);
		}
	}
	
	/// <summary>
	/// リメントゲージ確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckRementGauge(int checkNum, bool isMore)
	{
		//戦闘時のみ
		if(!mIsBattle)
		{
			return false;
		}
		
		// The break rate is scaled to a whole percentage, so 0.456 becomes 45; unlike
		// CheckBreakGauge there is no active-break requirement.
		int targetNum = (int)Mathf.FloorToInt(BreakGauge.GetBreakRate() * 100);
		if(isMore)
		{
			return (targetNum >= checkNum);
		}
		else
		{
			return (targetNum <= checkNum);
		}
	}
	
	/// <summary>
	/// 全員HP確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckHpRate(int checkNum, int type)
	{
		//戦闘時のみ
		if(!mIsBattle)
		{
			return false;
		}
		
		// The percentage is floored, so 0.999 reads as 99, and li023 with inNum 100 passes only at
		// exactly full HP.
		int targetNum = (int)Mathf.FloorToInt(HpController.GetHpRate() * 100);

		switch(type)
		{
		case 0:
			return (targetNum == checkNum);
		case 1:
			return (targetNum >= checkNum);
		case 2:
		default:
			return (targetNum <= checkNum);
		}
	}
	
	/// <summary>
	/// Str数値確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckStr(int myId, bool isMore, int inNum)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		// The stat is cast to int, truncating toward zero, and compared inclusively; CheckInt,
		// CheckAgi, CheckLuck, CheckDef and CheckMdef below follow the same menu-only pattern for
		// their stats.
		int targetNum = (int)GameResData.player[myId].strength;
		if(isMore)
		{
			return (targetNum >= inNum);
		}
		else
		{
			return (targetNum <= inNum);
		}
	}
	
	/// <summary>
	/// Int数値確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckInt(int myId, bool isMore, int inNum)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		int targetNum = (int)GameResData.player[myId].intelligence;
		if(isMore)
		{
			return (targetNum >= inNum);
		}
		else
		{
			return (targetNum <= inNum);
		}
	}
	
	/// <summary>
	/// Agi数値確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckAgi(int myId, bool isMore, int inNum)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		int targetNum = (int)GameResData.player[myId].agility;
		if(isMore)
		{
			return (targetNum >= inNum);
		}
		else
		{
			return (targetNum <= inNum);
		}
	}
	
	/// <summary>
	/// Luck数値確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckLuck(int myId, bool isMore, int inNum)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		int targetNum = (int)GameResData.player[myId].luck;
		if(isMore)
		{
			return (targetNum >= inNum);
		}
		else
		{
			return (targetNum <= inNum);
		}
	}
	
	/// <summary>
	/// Def数値確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckDef(int myId, bool isMore, int inNum)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		int targetNum = (int)GameResData.player[myId].def;
		if(isMore)
		{
			return (targetNum >= inNum);
		}
		else
		{
			return (targetNum <= inNum);
		}
	}
	
	/// <summary>
	/// Mdef数値確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckMdef(int myId, bool isMore, int inNum)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		int targetNum = (int)GameResData.player[myId].mdef;
		if(isMore)
		{
			return (targetNum >= inNum);
		}
		else
		{
			return (targetNum <= inNum);
		}
	}
	
	/// <summary>
	/// フレンドセット確認
	/// </summary>
	/// <returns></returns>
	private static bool CheckFriendSet(int id)
	{
		//リーダー
		int leaderId = QuestResData.leaderId;
		// leaderId is not clamped here, so after CalcUpdate or CheckSkillAwake turns leaderId 4
		// into slot 0, slot 0 passes unconditionally.
		if(id == leaderId)
		{
			return GameResData.player[4].cid > 0;
		}
		
		//それ以外
		return true;
	}
	
	private static bool CheckDebuff(int myId)
	{
		//戦闘時
		if(!mIsBattle)
		{
			return false;
		}
		// Reads only this member's isDebuffGrant flag.
		return GameResData.player[myId].isDebuffGrant;
	}
	
	private static bool CheckDebuffAll()
	{
		//戦闘時
		if(!mIsBattle)
		{
			return false;
		}
		// Passes if any enabled slot, the friend included, has isDebuffGrant set.
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
				continue;
			if(GameResData.player[i].isDebuffGrant)
			{
				return true;
			}
		}
		return false;
	}
	
	private static bool CheckDead()
	{
		//戦闘時
		if(!mIsBattle)
		{
			return false;
		}
		
		//復活した場合は無条件にオフっぽい
		if(QuestResData.resumeBattle.isRevival)
		{
			return false;
		}
		// Passes only when the current HP is exactly 0.
		if(HpController.GetNowHp() == 0)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// ウェィヴ
	/// </summary>
	private static bool CheckWave(int myId)
	{
		if(mIsBattle)
		{
			return false;
		}
		
		// Menu-only presence test for another member holding weapon kind 25; GetWaveNum counts the
		// same members for UpdateParam.
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			if(GameResData.player[i].jobId < 0)
			{
				continue;
			}
			
			int masterId = GameResData.player[i].masterId;
			if(!MasterData.UnitCharacterData.ContainsKey(masterId))
			{
				continue;
			}
			if(i == myId)
			{
				continue;
			}
			if(GameResData.player[i].equipMainWeapon.kind == 25)	//ウェィヴ
			{
				return true;
			}
		}
		return false;
	}
	
	private static int GetWaveNum(int myId)
	{
		// Counts other members only, so a party of the member plus two kind-25 holders yields 2;
		// there is no battle gate.
		int waveNum = 0;
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			if(GameResData.player[i].jobId < 0)
			{
				continue;
			}
			int id = GameResData.player[i].masterId;
			if(!MasterData.UnitCharacterData.ContainsKey(id))
			{
				continue;
			}
			if(i == myId)
			{
				continue;
			}
			if(GameResData.player[i].equipMainWeapon.kind == 25)	//ウェィヴ
			{
				waveNum++;
			}
		}
		return waveNum;
	}
	
	private static int GetWeaponOver(int myId)
	{
		// Counts other members the way CheckWeaponType does, but starts at 0 and compares each
		// member's weaponType field rather than equipMainWeapon.kind, while the member's own type
		// still comes from equipMainWeapon.kind; UpdateParam multiplies the rate by this count.
		int okNum = 0;
		int myWeaponType = GameResData.player[myId].equipMainWeapon.kind;
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			if(GameResData.player[i].jobId < 0)
			{
				continue;
			}
			if(i == myId)
			{
				continue;
			}
			switch((Define.eWeaponType)myWeaponType)
			{
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blasterEdge:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				//チョネ、ユラユラ、ぎゅうぎゅう、めっせ
				if(GameResData.player[i].weaponType == 18)
				{
					okNum++;
				}
				if(GameResData.player[i].weaponType == 19)
				{
					okNum++;
				}
				if(GameResData.player[i].weaponType == 20)
				{
					okNum++;
				}
				if(GameResData.player[i].weaponType == 22)
				{
					okNum++;
				}
				break;
			default:
				if(myWeaponType == GameResData.player[i].weaponType)
				{
					okNum++;
				}
				break;
			}
		}
		return okNum;
	}

	/// <summary>
	/// アンサー速度算出
	/// </summary>
	private static int GetAnswerSpeed(int myId)
	{
		//戦闘時
		if(!mIsBattle)
		{
			return 0;
		}
		int speedType = QuestResData.resumeBattle.puzzleSpeed;
		// ofNum 0 reads the table's Lv 1 rows, ofNum 1 reads Lv 2, and so on.
		int limitBreak = GameResData.player[myId].ofNum + 1;	//Zeroは1凸扱い
		int cid = GameResData.player[myId].cid;
		int recordNum = 0;
		// i counts keys actually found while recordNum walks key values, so the loop visits ids 0,
		// 1, 2 and so on until Count present keys have been seen; with keys {0, 2, 3} and Count 3
		// it checks 0, skips 1, checks 2 and 3, then stops.
		for(int i = 0; i < MasterData.UnitLeaderSkillSpeedData.Count; recordNum++)
		{
			if(!MasterData.UnitLeaderSkillSpeedData.ContainsKey(recordNum))
			{
				continue;
			}
			if(MasterData.UnitLeaderSkillSpeedData[recordNum].Cid == cid && 
			   MasterData.UnitLeaderSkillSpeedData[recordNum].Lv == limitBreak)
			{
				// puzzleSpeed 0 picks Excellent, 1 picks Great and anything else picks Nice; the
				// first row matching both cid and level wins.
				switch(speedType)
				{
				case 0:
					return MasterData.UnitLeaderSkillSpeedData[recordNum].Excellent;
				case 1:
					return MasterData.UnitLeaderSkillSpeedData[recordNum].Great;
				default:
					return MasterData.UnitLeaderSkillSpeedData[recordNum].Nice;
				}
			}
			i++;
		}
		
		return 0;
	}
	
	/// <summary>
	/// 出現モンスター数算出
	/// </summary>
	private static int GetMonsterNum(int myId)
	{
		//戦闘時
		if(!mIsBattle)
		{
			return 0;
		}
		
		int monsterNum = QuestResData.monsterNum;
		// Zero or negative monster counts give 0.
		if(monsterNum <= 0)
		{
			return 0;
		}
		int limitBreak = GameResData.player[myId].ofNum + 1;	//Zeroは1凸扱い
		int cid = GameResData.player[myId].cid;
		int recordNum = 0;
		for(int i = 0; i < MasterData.UnitLeaderSkillEnemyData.Count; recordNum++)
		{
			if(!MasterData.UnitLeaderSkillEnemyData.ContainsKey(recordNum))
			{
				continue;
			}
			if(MasterData.UnitLeaderSkillEnemyData[recordNum].Cid == cid && 
			   MasterData.UnitLeaderSkillEnemyData[recordNum].Lv == limitBreak)
			{
				// Monster counts 1 to 5 select Mon1 to Mon5; larger counts give 0.
				switch(monsterNum)
				{
				case 1:
					return MasterData.UnitLeaderSkillEnemyData[recordNum].Mon1;
				case 2:
					return MasterData.UnitLeaderSkillEnemyData[recordNum].Mon2;
				case 3:
					return MasterData.UnitLeaderSkillEnemyData[recordNum].Mon3;
				case 4:
					return MasterData.UnitLeaderSkillEnemyData[recordNum].Mon4;
				case 5:
					return MasterData.UnitLeaderSkillEnemyData[recordNum].Mon5;
				default:
					//今のところ5匹固定
					return 0;
				}
			}
			i++;
		}
		
		return 0;
	}
	
	/// <summary>
	/// バトル開始時能力使用数
	/// </summary>
	private static int GetBattleStartAbility(int myId)
	{
		//戦闘時
		if(!mIsBattle)
		{
			return 0;
		}
		int useNum = QuestResData.resumeBattle.BattleNum + 1;	//0スタート
		int cid = GameResData.player[myId].cid;
		int paramNum = 0;
		int recordNum = 0;
		// Later rows overwrite earlier ones, so the result is the Param of the last matching row
		// in key order whose BattleNum is at or below useNum. Example: rows with BattleNum 1
		// (Param 5) and 3 (Param 10) give 10 once useNum reaches 3.
		for(int i = 0; i < MasterData.UnitLeaderSkillAbilityData.Count; recordNum++)
		{
			if(!MasterData.UnitLeaderSkillAbilityData.ContainsKey(recordNum))
			{
				continue;
			}
			
			//開始時の戦闘番号を指定、0スタート
			if(MasterData.UnitLeaderSkillAbilityData[recordNum].Cid == cid && 
			   MasterData.UnitLeaderSkillAbilityData[recordNum].BattleNum <= useNum)
			{
				paramNum = MasterData.UnitLeaderSkillAbilityData[recordNum].Param;
			}
			i++;
		}
		
		return paramNum;
	}
	
	/// <summary>
	/// 戦闘経過ダメージ減少
	/// </summary>
	private static float GetTurnDamageDown(int myId)
	{
		// Uses the resumed quest's total turn count, or the current battle turn when
		// IsChocoboDungeon is set; there is no battle gate.
		int battleTurn = QuestResData.resumeBattle.totalTurn;
		if(Menu_PartyScript.IsChocoboDungeon)
		{
			battleTurn = QuestResData.battleTurn;
		}
		int cid = GameResData.player[myId].cid;
		int ofNum = GameResData.player[myId].ofNum;
		int paramValue = 0;
		int recordNum = 0;
		for(int i = 0; i < MasterData.UnitLeaderSkillTurnData.Count; recordNum++)
		{
			if(!MasterData.UnitLeaderSkillTurnData.ContainsKey(recordNum))
			{
				continue;
			}
			// Each row at or below the turn count overwrites paramValue, so the last qualifying
			// row in key order wins; ofNum picks Param or Of1 to Of5, and an ofNum above 5 leaves
			// paramValue unchanged.
			if(MasterData.UnitLeaderSkillTurnData[recordNum].Cid == cid && 
			   MasterData.UnitLeaderSkillTurnData[recordNum].Turn <= battleTurn)
			{
				//MasterDataから逆算して取得
				switch(ofNum)
				{
				case 0:
					paramValue = MasterData.UnitLeaderSkillTurnData[recordNum].Param;
					break;
				case 1:
					paramValue = MasterData.UnitLeaderSkillTurnData[recordNum].Of1;
					break;
				case 2:
					paramValue = MasterData.UnitLeaderSkillTurnData[recordNum].Of2;
					break;
				case 3:
					paramValue = MasterData.UnitLeaderSkillTurnData[recordNum].Of3;
					break;
				case 4:
					paramValue = MasterData.UnitLeaderSkillTurnData[recordNum].Of4;
					break;
				case 5:
					paramValue = MasterData.UnitLeaderSkillTurnData[recordNum].Of5;
					break;
				}
			}
			i++;
		}

		if(GameResData.player[myId].premLsUp > 0)
		{
			// premLsUp acts as a percentage multiplier truncated to int: 20 with premLsUp 150
			// gives 30, and with 50 gives 10.
			paramValue = (int)(paramValue * (GameResData.player[myId].premLsUp / 100f));
		}
		return paramValue;
	}

	/// <summary>
	/// 出撃回数に応じた能力値を取得
	/// </summary>
	private static m_unit_leader_skill_sortie GetSortieParam(int myId)
	{
		// Requires an exact SortieNum match with the slot's count; when nothing matches it returns
		// null, and UpdateParam then keeps the level value.
		int sortieNum = QuestResData.resumeBattle.leaderSkillCnt[myId];

		int cid = GameResData.player[myId].cid;
		int recordNum = 0;
		for(int i = 0; i < MasterData.UnitLeaderSkillSortieData.Count; recordNum++)
		{
			if(!MasterData.UnitLeaderSkillSortieData.ContainsKey(recordNum))
			{
				continue;
			}

			if(MasterData.UnitLeaderSkillSortieData[recordNum].Cid == cid && 
				MasterData.UnitLeaderSkillSortieData[recordNum].SortieNum == sortieNum)
			{
				return MasterData.UnitLeaderSkillSortieData[recordNum];
			}				
			i++;
		}


		return null;
	}

	public static bool CheckMemoriaId(int cid)
	{
		// Includes the friend slot, so the condition also passes when the friend is the named
		// character.
		for(int i = 0; i < 5; i++)
		{
			if(!GameResData.player[i].enable)
			{
				continue;
			}
			if(GameResData.player[i].cid == cid)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// スキルと確認結果を元にパラメータ情報を更新
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="lv">レベル</param>
	/// <param name="partyId">メモリア位置。</param>
	private static void UpdateParam(int id, int lv, int partyId)
	{
		// Reads the skill row without a key check; paramType is OutParam as an int and indexes
		// param or num directly, while Weapon indexes weaponParam and weaponNum.
		Define.eLeaderSkillOut outp = (Define.eLeaderSkillOut)MasterData.UnitLeaderSkillData[id].OutParam;
		Define.eLeaderSkillIn inp = (Define.eLeaderSkillIn)MasterData.UnitLeaderSkillData[id].InParam;
		int paramType = MasterData.UnitLeaderSkillData[id].OutParam;
		int valueType = MasterData.UnitLeaderSkillData[id].OutType;
		int weaponType = MasterData.UnitLeaderSkillData[id].Weapon;
		
		int expId = MasterData.UnitLeaderSkillData[id].OutExpId;
		float value = 0f;
		// lv 1 to 10 picks the matching column of the exp row; any other lv leaves value at 0, so
		// nothing is added.
		switch(lv)
		{
		//ここは基礎ステータスの時点でかけておく
		case 1:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv1;
			break;

		case 2:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv2;
			break;

		case 3:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv3;
			break;

		case 4:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv4;
			break;

		case 5:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv5;
			break;

		case 6:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv6;
			break;

		case 7:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv7;
			break;

		case 8:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv8;
			break;

		case 9:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv9;
			break;

		case 10:
			value = MasterData.UnitLeaderSkillExpData[expId].Lv10;
			break;
		}

		//個別で計算するもの
		switch(inp)
		{
			// The input-specific steps below replace or scale the level value before the output is
			// applied.
			case Define.eLeaderSkillIn.li052_MonsterNum:	//制覇する砂塵の闇水晶
				value = GetMonsterNum(partyId);
				break;

			case Define.eLeaderSkillIn.li053_MonsterKill:	//☆皇帝、制覇する風雲の闇水晶、制覇する水害の闇水晶
				// The cap comes from the character's own LeaderSkillID row, not from id. Example:
				// a level value of 5, a count of 7 and an UpLimit of 4 give 5 * 4 = 20.
				int tbId = MasterData.UnitCharacterData[GameResData.player[partyId].masterId].LeaderSkillID;
				int upLimit = MasterData.UnitLeaderSkillData[tbId].UpLimit;
				int skillCnt = QuestResData.resumeBattle.leaderSkillCnt[partyId];
				if(skillCnt > upLimit)
				{
					skillCnt = upLimit;
				}

				value = value * skillCnt;
				break;

			case Define.eLeaderSkillIn.li054_PuzzleSpeed:	//☆神速女王ジルニトラ
				value = GetAnswerSpeed(partyId);
				break;

			case Define.eLeaderSkillIn.li055_BattleStart:	//★荒野の女ミッドナイト
				value = GetBattleStartAbility(partyId);
				break;

			case Define.eLeaderSkillIn.li056_PremiumSkill:	//☆きまぐれシヴ
				tbId = MasterData.UnitCharacterData[GameResData.player[partyId].masterId].LeaderSkillID;
				upLimit = MasterData.UnitLeaderSkillData[tbId].UpLimit;
				int overLimitCnt = QuestResData.resumeBattle.premiumSkillCnt;

				// An UpLimit of 0 means no cap here, whereas under li053 a cap of 0 brings the
				// bonus to 0.
				if(upLimit != 0 && overLimitCnt > upLimit)
				{
					overLimitCnt = upLimit;
				}

				value = value * overLimitCnt;
				break;

			case Define.eLeaderSkillIn.li059_SortieNum:
				//出撃回数
				m_unit_leader_skill_sortie sortie = GetSortieParam(partyId);
				if(sortie == null)
				{
					break;
				}
				// ofNum 0 to 5 picks Base or Of1 to Of5; other values keep the level value.
				switch(GameResData.player[partyId].ofNum)
				{
				case 0:
					value = sortie.Base;	// Zero
					break;
				case 1:
					value = sortie.Of1;
					break;
				case 2:
					value = sortie.Of2;
					break;
				case 3:
					value = sortie.Of3;
					break;
				case 4:
					value = sortie.Of4;
					break;
				case 5:
					value = sortie.Of5;
					break;
				}
				// Besides the main value, the row's LimitBreak is added to a fixed num slot (80
				// here, 94 for li062), whatever OutType does with value.
				GameResData.leaderSkill.num[80] += sortie.LimitBreak;
				break;

			case Define.eLeaderSkillIn.li062_SortiePowWiz:
				//出撃回数
				m_unit_leader_skill_sortie powerWizard = GetSortieParam(partyId);
				if(powerWizard == null)
				{
					break;
				}
				switch(GameResData.player[partyId].ofNum)
				{
				case 0:
					value = powerWizard.Base;	// Zero
					break;
				case 1:
					value = powerWizard.Of1;
					break;
				case 2:
					value = powerWizard.Of2;
					break;
				case 3:
					value = powerWizard.Of3;
					break;
				case 4:
					value = powerWizard.Of4;
					break;
				case 5:
					value = powerWizard.Of5;
					break;
				}
				GameResData.leaderSkill.num[94] += powerWizard.LimitBreak;
				break;
		}
		
		//outpは個別で小細工が必要
		switch(outp)
		{
		//消費タイプ　データは100でめる＋
		case Define.eLeaderSkillOut.lo068_ElementFireAndBuff://　(attTypeFire) = 68,//火属性強化(ボス戦)
		case Define.eLeaderSkillOut.lo069_ElementIceAndBuff://　(attTypeIce) = 69,////氷属性強化(ボス戦)
		case Define.eLeaderSkillOut.lo070_ElementThunderAndBuff://　(attTypeThunder) = 70,////雷属性強化(ボス戦)
		case Define.eLeaderSkillOut.lo071_ElementWindAndBuff://　(attTypeAir) = 71,
		case Define.eLeaderSkillOut.lo072_ElementEarthAndBuff://　(attTypeEarth) = 72,
		case Define.eLeaderSkillOut.lo073_ElementSaintAndBuff://　(attTypeSacred) = 73,
		case Define.eLeaderSkillOut.lo074_ElementWaterAndBuff://　(attTypeWater) = 74,
		case Define.eLeaderSkillOut.lo075_ElementDarkAndBuff://　(attTypeDark) = 75,
		case Define.eLeaderSkillOut.lo076_ElementSaintDarkAndBuff://　(attTypeSecretDark) = 76,
		case Define.eLeaderSkillOut.lo077_DamageUpAndBuff://　(attTargetDealUpGrant) = 77,
		case Define.eLeaderSkillOut.lo078_DamageDownAndBuff://　(attTargetDealDownGrant) = 78,
		case Define.eLeaderSkillOut.lo079_RecoveryUpAndBuff://　(attTargetHealUpGrant) = 79,
		case Define.eLeaderSkillOut.lo083_MagicWhiteUpAndBuff://　(attTargetDealUpWhiteMagGrant) = 83,
		case Define.eLeaderSkillOut.lo084_MagicBlackUpAndBuff://　(attTargetDealUpBlackMagGrant) = 84,
		case Define.eLeaderSkillOut.lo085_MagicSummonUpAndBuff://　(attTargetDealUpSummonMagGrant) = 85,
		case Define.eLeaderSkillOut.lo086_PhysicalUpAndBuff://　(attTargetDealUpPhysicsGrant) = 86,
		case Define.eLeaderSkillOut.lo087_MagicUpAndBuff://　(attTargetDealUpMagGrant) = 87,
		case Define.eLeaderSkillOut.lo088_StrUpAndBuff://　(attTargetStrUpGrant) = 88,
		case Define.eLeaderSkillOut.lo092_DebuffDamageUpAndBuff://　(attTargetDealUpDebuffGrant) = 92,
		case Define.eLeaderSkillOut.lo093_ElementFlyAndBuff:
			//☆消費バフUP / 追加した属性を強化
			if(AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.all))
			{
				// With any ability state active, the buff-linked outputs add the cosmos column for
				// this level; if the cosmos table lacks expId the method returns before writing,
				// so that skill contributes nothing.
				if(!MasterData.UnitLeaderSkillCosmosData.ContainsKey(expId))
				{
					return;
				}
				
				// Example: a level value of 10 plus a cosmos value of 5 gives 15, stored later as
				// 0.15 on the mapped base parameter.
				switch(lv)
				{
				//ここは基礎ステータスの時点でかけておく
				case 1:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv1;
					break;
					
				case 2:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv2;
					break;
					
				case 3:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv3;
					break;
					
				case 4:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv4;
					break;
					
				case 5:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv5;
					break;
					
				case 6:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv6;
					break;
					
				case 7:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv7;
					break;
					
				case 8:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv8;
					break;
					
				case 9:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv9;
					break;
					
				case 10:
					value += MasterData.UnitLeaderSkillCosmosData[expId].Lv10;
					break;
				}
			}
			break;
		case Define.eLeaderSkillOut.lo089_HpUpAndBuff://　(attTargetHpUpGrant) = 89,
			//☆消費バフUP / HPを強化
			if(AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.all))
			{
				// For lo089 with an active state, the level value goes straight to Hp as a
				// fraction; value is then replaced, not added to, by the cosmos column and stored
				// raw in the lo089 slot, and the method returns before the OutType switch.
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo001_Hp] += (value / 100);
				if(!MasterData.UnitLeaderSkillCosmosData.ContainsKey(expId))
				{
					return;
				}
				
				switch(lv)
				{
				//ここは基礎ステータスの時点でかけておく
				case 1:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv1;
					break;
					
				case 2:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv2;
					break;
					
				case 3:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv3;
					break;
					
				case 4:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv4;
					break;
					
				case 5:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv5;
					break;
					
				case 6:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv6;
					break;
					
				case 7:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv7;
					break;
					
				case 8:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv8;
					break;
					
				case 9:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv9;
					break;
					
				case 10:
					value = MasterData.UnitLeaderSkillCosmosData[expId].Lv10;
					break;
				}

				//バフの値倍にすればいい
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo089_HpUpAndBuff] += value;
				
				return;
			}
			break;
		default:
			break;
		}
		
		// Table values are percentages, and value100 turns 15 into 0.15.
		float value100 = value / 100;
		switch(valueType)
		{
		case 0://倍率はここに乗る
			switch(outp)
			{
			// Guard outputs subtract, so a table value of 10 lowers the rate by 0.1.
			case Define.eLeaderSkillOut.lo009_DamageGuard://　(attTargetGuardGrant) = 9,
			case Define.eLeaderSkillOut.lo010_PhysicalGuard://　(attTargetGuardPhysGrant) = 10,
			case Define.eLeaderSkillOut.lo011_MagicGuard://　(attTargetGuardMagGrant) = 11,
				//ダメージ軽減
				GameResData.leaderSkill.param[paramType] -= value100;
				break;
				
			case Define.eLeaderSkillOut.lo019_Weapon://　(attBreakWeaponGetKo) = 19,
				//武器スキル
				GameResData.leaderSkill.weaponParam[weaponType] += value100;
				break;

			// Evasion and critical add the raw value without dividing by 100.
			case Define.eLeaderSkillOut.lo028_Evasion://　(attEvasionRatioAdd) = 28,
			case Define.eLeaderSkillOut.lo029_Critical://　(attCriticalRatioAdd) = 29,
				GameResData.leaderSkill.param[paramType] += value;
				break;
				
			case Define.eLeaderSkillOut.lo038_AllParam://　(attEvasionAddStrIntAgiLukAdd) = 38,
				//ALL強化
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo001_Hp] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo002_Str] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo003_Int] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo004_Agi] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo005_Luk] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo039_AllElement://　(attAryAllType) = 39,
				//属性ALL強化
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo020_TypeFire] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo021_TypeIce] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo022_TypeThunder] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo023_TypeAir] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo024_TypeEarth] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo025_TypeSacred] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo026_TypeWater] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo027_TypeDark] += value100;
				// This output and lo059_FireIceEarth are the only places that set mIsEmperor.
				mIsEmperor = true;
				break;
				
			case Define.eLeaderSkillOut.lo040_BlackWhite://　(attMagicAddBlackAndWhite) = 40,
				//魔法ハク（ブラックも）
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo015_MagicBlack] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo014_MagicWhite] += value100;

				break;
				
			case Define.eLeaderSkillOut.lo046_DefMdefGuard://　(attAryDefAddress) = 46,
				//DEF+MDEF　ダメージ軽減
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo010_PhysicalGuard] -= value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo011_MagicGuard] -= value100;
				break;

			case Define.eLeaderSkillOut.lo049_HpStrUp://　(attAryHpStr) = 49,
				//HPとSTR
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo001_Hp] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo002_Str] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo050_HpIntUp://　(attAryHpInt) = 50,
				//HPとINT
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo001_Hp] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo003_Int] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo051_HpAgiUp://　(attAryHpAgi) = 51,
				//HPとAGI
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo001_Hp] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo004_Agi] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo052_HpLukUp://　(attAryHpLuk) = 52,
				//HPとLUK
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo001_Hp] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo005_Luk] += value100;
				break;

			case Define.eLeaderSkillOut.lo053_StrIntUp://　(attAryStrInt) = 53,
				//STRとINT
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo002_Str] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo003_Int] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo054_StrAgiUp://　(attAryStrAgi) = 54,
				//STRとAGI
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo002_Str] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo004_Agi] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo055_StrLukUp://　(attAryStrLuk) = 55,
				//STRとLUK
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo002_Str] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo005_Luk] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo056_IntAgiUp://　(attAryIntAgi) = 56,
				//INTとAGI
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo003_Int] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo004_Agi] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo057_IntLukUp://　(attAryIntLuk) = 57,
				//INTとLUK
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo003_Int] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo005_Luk] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo058_AgiLukUp://　(attAryAgiLuk) = 58,
				//AGIとLUK
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo004_Agi] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo005_Luk] += value100;
				break;
				
			case Define.eLeaderSkillOut.lo059_FireIceEarth://　(attAryTypeFireIceEarth) = 59,
				//東国の皇帝
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo020_TypeFire] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo024_TypeEarth] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo021_TypeIce] += value100;
				mIsEmperor = true;
				break;
				
			case Define.eLeaderSkillOut.lo062_WaveMemoria://　(attMemoriaChangeWeapon) = 62,
				int WaveNum = GetWaveNum(partyId);	//ウェイヴの数に応じて
				// Example: a value of 20 with two other kind-25 holders adds 0.4.
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo062_WaveMemoria] += (value100*WaveNum);
				break;
				
			case Define.eLeaderSkillOut.lo063_WeaponOver://　(attMemoriaAllWeaponAddWeaponSkill) = 63,
				int weaponNum = GetWeaponOver(partyId);
				int myWeaponType = GameResData.player[partyId].weaponType;
				// Example: a value of 10 with three matching others adds 0.3 to each grouped
				// kind's slot, or to the member's own kind slot.
				switch((Define.eWeaponType)myWeaponType)
				{
				case Define.eWeaponType.shuriken:
				case Define.eWeaponType.blasterEdge:
				case Define.eWeaponType.blitzBall:
				case Define.eWeaponType.boomerang:
					GameResData.leaderSkill.weaponParam[18] += (value100 * weaponNum);
					GameResData.leaderSkill.weaponParam[19] += (value100 * weaponNum);
					GameResData.leaderSkill.weaponParam[20] += (value100 * weaponNum);
					GameResData.leaderSkill.weaponParam[22] += (value100 * weaponNum);
					break;
				default:
					GameResData.leaderSkill.weaponParam[myWeaponType] += (value100 * weaponNum);
					break;
				}
				break;
				
			case Define.eLeaderSkillOut.lo064_AbiChargeRate://　(attBreakGrantChargeSpeed) = 64,
				//アビリティの発動に必要なチャージを減らす（パーセンテージ）
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo064_AbiChargeRate] = value;
				break;
				
			case Define.eLeaderSkillOut.lo065_TurnDamageDown://　(attAryTurnAtkDown) = 65,
				//経過ターンに応じてダメージ軽減
				float paramValue = GetTurnDamageDown(partyId);
				// Example: a slot at 1.0 and a turn value of 30 become 0.7; a result below 0 is
				// clamped to 0.
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo065_TurnDamageDown] -= (paramValue / 100);
				if(GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo065_TurnDamageDown] < 0)
				{
					GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo065_TurnDamageDown] = 0;
				}
				break;

				//らくえん　バフ消費なしアップ
			case Define.eLeaderSkillOut.lo068_ElementFireAndBuff:
				// The buff-linked outputs store into their base parameter rather than their own
				// slot; lo068, for instance, adds to the fire rate.
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo020_TypeFire] += value100;
				break;

			case Define.eLeaderSkillOut.lo069_ElementIceAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo021_TypeIce] += value100;
				break;

			case Define.eLeaderSkillOut.lo070_ElementThunderAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo022_TypeThunder] += value100;
				break;

			case Define.eLeaderSkillOut.lo071_ElementWindAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo023_TypeAir] += value100;
				break;

			case Define.eLeaderSkillOut.lo072_ElementEarthAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo024_TypeEarth] += value100;
				break;

			case Define.eLeaderSkillOut.lo073_ElementSaintAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo025_TypeSacred] += value100;
				break;

			case Define.eLeaderSkillOut.lo074_ElementWaterAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo026_TypeWater] += value100;
				break;

			case Define.eLeaderSkillOut.lo075_ElementDarkAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo027_TypeDark] += value100;
				break;

			case Define.eLeaderSkillOut.lo076_ElementSaintDarkAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo025_TypeSacred] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo027_TypeDark] += value100;
				break;

			case Define.eLeaderSkillOut.lo077_DamageUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo006_AttDealUp] += value100;
				break;

			case Define.eLeaderSkillOut.lo078_DamageDownAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo009_DamageGuard] -= value100;
				break;

			case Define.eLeaderSkillOut.lo079_RecoveryUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo017_HealUp] += value100;
				break;

			case Define.eLeaderSkillOut.lo083_MagicWhiteUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo014_MagicWhite] += value100;
				break;

			case Define.eLeaderSkillOut.lo084_MagicBlackUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo015_MagicBlack] += value100;
				break;

			case Define.eLeaderSkillOut.lo085_MagicSummonUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo016_MagicSummon] += value100;
				break;

			case Define.eLeaderSkillOut.lo080_LimitAndStrInt:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo002_Str] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo003_Int] += value100;
				break;

			case Define.eLeaderSkillOut.lo081_ElementIceAndFly:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo021_TypeIce] += value100;
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo067_Fly] += value100;
				break;

			case Define.eLeaderSkillOut.lo086_PhysicalUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo007_AttDealUpPhysics] += value100;
				break;

			case Define.eLeaderSkillOut.lo087_MagicUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo008_AttDealUpMagic] += value100;
				break;

			case Define.eLeaderSkillOut.lo088_StrUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo002_Str] += value100;
				break;

			case Define.eLeaderSkillOut.lo089_HpUpAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo001_Hp] += value100;
				break;

			case Define.eLeaderSkillOut.lo093_ElementFlyAndBuff:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo067_Fly] += value100;
				break;

			case Define.eLeaderSkillOut.lo094_PhysicalAndLimit:
				GameResData.leaderSkill.param[(int)Define.eLeaderSkillOut.lo007_AttDealUpPhysics] += value100;
				break;
			default:
				// Any other output adds the fraction at its own index.
				GameResData.leaderSkill.param[paramType] += value100;
				break;
			}
			break;
		default://肉は固定値として保存したいやつ
			switch(outp)
			{
			case Define.eLeaderSkillOut.lo009_DamageGuard://　(attTargetGuardGrant) = 9,
			case Define.eLeaderSkillOut.lo010_PhysicalGuard://　(attTargetGuardPhysGrant) = 10,
			case Define.eLeaderSkillOut.lo011_MagicGuard://　(attTargetGuardMagGrant) = 11,
				//ダメージ軽減
				GameResData.leaderSkill.num[paramType] -= (int)value;
				break;
				
			case Define.eLeaderSkillOut.lo019_Weapon://　(attBreakWeaponGetKo) = 19,
				//武器スキル
				GameResData.leaderSkill.weaponNum[weaponType] += (int)value;
				break;

			case Define.eLeaderSkillOut.lo028_Evasion://　(attEvasionRatioAdd) = 28,
			case Define.eLeaderSkillOut.lo029_Critical://　(attCriticalRatioAdd) = 29,
				GameResData.leaderSkill.num[paramType] += (int)value;
				break;
				
			case Define.eLeaderSkillOut.lo041_BreakStart://　(attBreakStartGauge) = 41,
				//ブレイク開始値
				GameResData.leaderSkill.num[(int)Define.eLeaderSkillOut.lo041_BreakStart] += (int)value;
				break;
				
			case Define.eLeaderSkillOut.lo042_GaugeUp://　(attBreakGaugeRevise) = 42,
				//ゲージ加算値（マイナス効果）
				GameResData.leaderSkill.num[(int)Define.eLeaderSkillOut.lo042_GaugeUp] += (int)value;
				break;
				
			case Define.eLeaderSkillOut.lo043_GaugeDown://　(attBreakGaugeReviseDown) = 43,
				//ゲージ加算値（プラス効果）
				GameResData.leaderSkill.num[(int)Define.eLeaderSkillOut.lo043_GaugeDown] += (int)value;
				break;
				
			case Define.eLeaderSkillOut.lo045_DefMdefUp://　(attDefAddressAdd) = 45,
				//DEF+MDEF
				GameResData.leaderSkill.num[(int)Define.eLeaderSkillOut.lo012_DefAdd] += (int)value;
				GameResData.leaderSkill.num[(int)Define.eLeaderSkillOut.lo013_MdefAdd] += (int)value;
				break;

			case Define.eLeaderSkillOut.lo048_BreakRate://　(attGetBreakRatio) = 48,
				//ブレイク獲得数上昇
				GameResData.leaderSkill.num[(int)Define.eLeaderSkillOut.lo048_BreakRate] += (int)value;
				break;
				
			default:
				GameResData.leaderSkill.num[paramType] += (int)value;
				break;
			}
			break;
		}
	}
}
