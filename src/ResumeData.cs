/*
 * Defines the save layout for an interrupted quest, endless run, battle or picross puzzle, plus
 * the file paths each is stored under. Each nested class only holds data in public fields. Field
 * initializers and constructors size every array from the MAX constants and fill slots that must
 * not start at zero or null, so a freshly built object already has every index the game writes to.
 * The NewInts helpers make the filled arrays, and Position stands in for Vector3 in the saved
 * monster positions.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resume data written by QuestSave and PicrossMain through SaveLoadUtility (JSON of the public
/// fields). Every class needs a parameterless constructor that allocates its arrays, because the
/// game writes into them by index before anything is loaded.
/// </summary>
public class ResumeData
{
	public const int PLAYER_MAX = 5;
	public const int ENEMY_MAX = 6;
	public const int BATTLE_MAX = 50;		// 1クエストのバトル数の上限
	public const int DROP_MAX = 6;
	public const int STEAL_MAX = 20;
	public const int DEBUFF_MAX = 10;		// キャラ毎の状態異常枠
	public const int PARTY_EFFECT_MAX = 10;	// パーティのバフ枠
	public const int OPERATION_MAX = 64;	// 敵1体の行動(オペレーション)数の上限
	public const int OPERATION_WORK_MAX = 10;
	public const int SLOT_SUMMON_MAX = 10;
	public const int PICT_SIZE_MAX = 15;

	#region ファイル名
	/// <summary>
	/// Each path joins UserDataPath and a fixed file name with "/", and is rebuilt on every read.
	/// Quests and endless runs each have two files: one for the run as a whole and one for the
	/// battle in progress.
	/// </summary>
	public static string QuestResumeDataFileName { get { return SaveLoadUtility.UserDataPath + "/quest_resume.dat"; } }
	public static string QuestBattleResumeDataFileName { get { return SaveLoadUtility.UserDataPath + "/quest_battle_resume.dat"; } }
	public static string EndlessResumeDataFileName { get { return SaveLoadUtility.UserDataPath + "/endless_resume.dat"; } }
	public static string EndlessBattleResumeDataFileName { get { return SaveLoadUtility.UserDataPath + "/endless_battle_resume.dat"; } }
	public static string PictResumeDataFileName { get { return SaveLoadUtility.UserDataPath + "/pict_resume.dat"; } }
	public static string PictSystemDataFileName { get { return SaveLoadUtility.UserDataPath + "/pict_system.dat"; } }
	#endregion

	/// <summary>
	/// Every element is set to value, because a plain new int[] holds 0 and some arrays need
	/// another starting value. For example, NewInts(3, -1) gives {-1, -1, -1}. A count of 0 gives
	/// an empty array, and a negative count throws when the array is allocated.
	/// </summary>
	static int[] NewInts(int count, int value)
	{
		int[] ret = new int[count];
		for (int i = 0; i < count; i++)
		{
			ret[i] = value;
		}
		return ret;
	}

	/// <summary>
	/// Each row is its own array from NewInts, so writing ret[0][j] never changes ret[1][j]. For
	/// example, NewInts(2, 3, 0) gives two separate {0, 0, 0} rows.
	/// </summary>
	static int[][] NewInts(int count, int innerCount, int value)
	{
		int[][] ret = new int[count][];
		for (int i = 0; i < count; i++)
		{
			ret[i] = NewInts(innerCount, value);
		}
		return ret;
	}

	/// <summary>
	/// 保存用の座標。SaveLoadUtility's JSON also writes public properties, and Vector3's computed
	/// ones (normalized returns another Vector3) would recurse, so positions are kept as plain x/y/z.
	/// </summary>
	public struct Position
	{
		public float x;
		public float y;
		public float z;

		/// <summary>
		/// Both conversions copy x, y and z and are implicit, so a Vector3 can be stored in a
		/// Position slot, and read back out, without a cast.
		/// </summary>
		public static implicit operator Position(Vector3 v)
		{
			Position ret;
			ret.x = v.x;
			ret.y = v.y;
			ret.z = v.z;
			return ret;
		}

		public static implicit operator Vector3(Position p)
		{
			return new Vector3(p.x, p.y, p.z);
		}
	}

	#region ピクロス
	/// <summary>
	/// 遊んでいる途中のピクロス1問。State 0 は未開始、2 はクリア、3 は中断
	/// </summary>
	public class PictResume
	{
		public bool IsPlaying;
		public int MondaiId;
		public float PlayTime;
		public int State;
		public int PenaltyCount;
		/// <summary>
		/// The grid starts as PICT_SIZE_MAX by PICT_SIZE_MAX zeros, so any cell up to index 14 in
		/// either direction can be written at once.
		/// </summary>
		public int[][] NuriData = NewInts(PICT_SIZE_MAX, PICT_SIZE_MAX, 0);
	}

	/// <summary>
	/// ピクロスの設定
	/// </summary>
	public class PictSystemData
	{
		public bool HintRoulette;
		public int InputMode;
	}
	#endregion

	#region クエスト
	/// <summary>
	/// 1バトル分のドロップ (type/id が -1 なら空き)
	/// </summary>
	public class DropSet
	{
		public int[] id;
		public int[] type;
		public int[] num;

		/// <summary>
		/// The parameterless form gives the DROP_MAX slots of one battle. stealSet uses the sized
		/// form with STEAL_MAX to get 20 slots of the same layout.
		/// </summary>
		public DropSet() : this(DROP_MAX)
		{
		}

		public DropSet(int size)
		{
			// The three arrays have the same length, and index i across them describes one slot.
			// id and type start at -1, meaning empty, while num starts at 0.
			id = NewInts(size, -1);
			type = NewInts(size, -1);
			num = NewInts(size, 0);
		}
	}

	/// <summary>
	/// クエスト全体の再開データ (ドロップ、ゲスト、メニューの選択)
	/// </summary>
	public class QuestResume
	{
		public int eP;
		/// <summary>
		/// rootId starts as an empty array rather than null.
		/// </summary>
		public string[] rootId = new string[0];
		public int endlessId;
		public int userFrog;
		public int guestFrog;

		// ゲスト
		public bool IsGuestEnable;
		public int GuestRank;
		public string GuestName = string.Empty;
		public uint GuestUserID;
		public bool IsGuestFriend;
		public u_character GuestCharacterData;
		public List<u_item> GuestItem = new List<u_item>();

		// メニューの選択
		public int nowQuestCategorie;
		public int SelectMapID;
		public int SelectQuestID;

		// ドロップ
		public DropSet[] dropSet;
		/// <summary>
		/// battleGil and battleElement have one entry per battle index up to BATTLE_MAX.
		/// battleElement holds 6 zeros per battle.
		/// </summary>
		public int[] battleGil = new int[BATTLE_MAX];
		public int[][] battleElement = NewInts(BATTLE_MAX, 6, 0);
		public DropSet stealSet = new DropSet(STEAL_MAX);

		/// <summary>
		/// The support and slot summon entries start at -1 rather than 0.
		/// </summary>
		public int[] supportId = NewInts(PLAYER_MAX, -1);
		public int[] slotSummonList = NewInts(SLOT_SUMMON_MAX, -1);

		/// <summary>
		/// The field initializers above run before this body, so after construction dropSet holds
		/// 50 separate DropSets of 6 slots each.
		/// </summary>
		public QuestResume()
		{
			dropSet = new DropSet[BATTLE_MAX];
			for (int i = 0; i < BATTLE_MAX; i++)
			{
				dropSet[i] = new DropSet();
			}
		}
	}

	/// <summary>
	/// 敵の行動1件の再開情報
	/// </summary>
	public class OperationResume
	{
		public bool resumeActive;
	}

	/// <summary>
	/// バトルの再開データ。State は QuestResData.eResumeState の値
	/// </summary>
	public class BattleResume
	{
		public bool IsPlaying;
		public int State;
		public bool isEndless;
		public int BattleNum;
		public int ContinueNum;
		public int battleTurn;
		public int totalTurn;
		public int[] turnNum = new int[BATTLE_MAX];
		public bool isTurnFirst;
		public int nowHp;
		public bool isRevival;
		/// <summary>
		/// bgmId starts at -1 instead of 0.
		/// </summary>
		public int bgmId = -1;
		public int puzzleSpeed;

		// ドロップ
		public int gil;
		public int[] element = new int[6];
		public bool isGetPictroEp;
		public int pictroGetEp;
		public int pictroGetGil;
		public int pictroGetChocobo;

		// ブレイク・メメント
		public bool isBreak;
		public float gaugeNum;
		public float gaugeRate;
		public int Memento;
		public int stoneskin;
		public int masterSummon;
		public int encouraged;
		public int aerialPulse;

		// プレイヤー
		public int[][] playerAbility = NewInts(PLAYER_MAX, GameResData.ABILITY_MAX, 0);
		public int[] skillPlayCnt = new int[PLAYER_MAX];
		public int[] skillTurn = new int[PLAYER_MAX];
		public int[] skillQuest = new int[PLAYER_MAX];
		public bool[] skillSingExtension = new bool[PLAYER_MAX];
		public int[] premiumGaugePoint = new int[PLAYER_MAX];
		public int[] premCount = new int[PLAYER_MAX];
		public int[] premActivated = new int[PLAYER_MAX];
		public int[] leaderSkillCnt = new int[PLAYER_MAX];
		public int[] avoidCnt = new int[PLAYER_MAX];
		public int[] monsterKillCnt = new int[PLAYER_MAX];
		public int[][] premSkillRandomAll = NewInts(PLAYER_MAX, 12, 0);
		public int[][] jobSkillRand = NewInts(PLAYER_MAX, 2, 0);
		public int jobSkillRandOfs;
		public int[][] jobSkillFastCast = NewInts(PLAYER_MAX, GameResData.ABILITY_MAX, 0);
		public int premEnCourageId;
		public int premiumSkillCnt;
		public int excellentNum;
		public float meikyoNum;
		public bool isPlayCosmosSkill;
		public int nextSlotRand;
		public int slotSummonOfs;
		public PlayerCharaDebuffController.DebuffData[][] playerDebuffData;
		public GameResData.StateEffect[] playerAbilityState;

		// モンスター
		public int[] monsterHp = new int[ENEMY_MAX];
		public int[] monsterHpMax = new int[ENEMY_MAX];
		public int[] monsterActCnt = new int[ENEMY_MAX];
		public int[] monsterAbilityCharge = new int[ENEMY_MAX];
		public int[] monsterInvocCnt = new int[ENEMY_MAX];
		public int[] monsterPlayAbilityId = new int[ENEMY_MAX];
		public int[] monsterStealNum = new int[ENEMY_MAX];
		/// <summary>
		/// monsterMorphId alone among the monster arrays starts at -1, not 0.
		/// </summary>
		public int[] monsterMorphId = NewInts(ENEMY_MAX, -1);
		public bool[] monsterDeathState = new bool[ENEMY_MAX];
		public bool[] monsterUseOpPosition = new bool[ENEMY_MAX];
		public bool[] monsterUseOpScale = new bool[ENEMY_MAX];
		/// <summary>
		/// Position is a struct, so these entries need no allocation and start at (0, 0, 0).
		/// </summary>
		public Position[] monsterPosition = new Position[ENEMY_MAX];
		public OperationResume[][] operationDataList;
		public int[] operationCountWork = new int[OPERATION_WORK_MAX];
		public List<int> missionFlag = new List<int>();

		/// <summary>
		/// This fills the arrays of these element types with new instances, so indexed writes into
		/// them find an object. That means 5 × 10 debuff entries, 10 party effects and 6 × 64 = 384
		/// operation entries per BattleResume.
		/// </summary>
		public BattleResume()
		{
			playerDebuffData = new PlayerCharaDebuffController.DebuffData[PLAYER_MAX][];
			for (int i = 0; i < PLAYER_MAX; i++)
			{
				playerDebuffData[i] = new PlayerCharaDebuffController.DebuffData[DEBUFF_MAX];
				for (int j = 0; j < DEBUFF_MAX; j++)
				{
					playerDebuffData[i][j] = new PlayerCharaDebuffController.DebuffData();
				}
			}
			playerAbilityState = new GameResData.StateEffect[PARTY_EFFECT_MAX];
			for (int i = 0; i < PARTY_EFFECT_MAX; i++)
			{
				playerAbilityState[i] = new GameResData.StateEffect();
			}
			operationDataList = new OperationResume[ENEMY_MAX][];
			for (int i = 0; i < ENEMY_MAX; i++)
			{
				operationDataList[i] = new OperationResume[OPERATION_MAX];
				for (int j = 0; j < OPERATION_MAX; j++)
				{
					operationDataList[i][j] = new OperationResume();
				}
			}
		}
	}
	#endregion
}
