/*
 * Holds the shared, static state of one quest run: drop totals, steal and sell lists, party bonus
 * multipliers, break gauge and memento settings, many run counters, and references to the resume
 * snapshots that QuestSave reads and writes. The nested classes are plain data holders whose
 * constructors set neutral defaults. InitializeWork creates dropData and battleDropTmp and has to
 * run before anything reads them, SetItemResult included. QuestClearDataInit builds per-slot
 * experience figures from GameResData.player for the result screen.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
using static ExabUtility;

public partial class QuestResData : MonoBehaviour
{
    #region クラス宣言
    /// <summary>
    /// One drop entry. Clone uses MemberwiseClone, a shallow copy; every field is a value type or
    /// an immutable string, so the copy can be edited without changing the source.
    /// </summary>
    public class DropItem
    {
        public string name;
        public int type;
        public int id;

        public string uniqueId;     // 半端武器用ユニークID

        public int sellFlg;     // 必殺本買取フラグ

        public bool is_exclusive; // 武器入手フラグ

        public int num;
        public DropItem Clone()
        {
            return (DropItem)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Totals for a whole quest. The array sizes are fixed here (element 6, drop 8, bonusExp 4),
    /// and Reset and SetItemResult use loop bounds that match them.
    /// </summary>
    public class DropData
    {
        public int gil;
        public int exp;
        public int[] bonusExp;
        public Define.eDrop[] drop;
        public Define.eElement[] element;

        public List<DropItem> dropItem;

        public DropData()
        {
            element = new Define.eElement[6];
            drop = new Define.eDrop[8];
            dropItem = new List<DropItem>();
            bonusExp = new int[4];
            Reset();
        }

        /// <summary>
        /// Restores the defaults in place. It clears dropItem instead of replacing it, so any code
        /// holding a reference to that list sees it empty as well. The bonusExp loop uses a fixed
        /// 4, which matches the size set in the constructor.
        /// </summary>
        public void Reset()
        {
            this.gil = 0;
            this.exp = 0;
            for (int i = 0; i < this.element.Length; i++)
            {
                this.element[i] = Define.eElement.red;
            }
            for (int i = 0; i < this.drop.Length; i++)
            {
                this.drop[i] = Define.eDrop.white;
            }
            for (int i = 0; i < 4; i++)
            {
                this.bonusExp[i] = 0;
            }
            this.dropItem.Clear();
        }
    }

    public class Option
    {
        public int id;

        public Option()
        {

        }
    }

    public class PartyBonusStatus
    {
        public int str;
        public int intr;
        public int agi;
        public int luk;
        public int def;
        public int mdef;

        public PartyBonusStatus()
        {
            Initialize();
        }

        public void Initialize()
        {
            this.str = 0;
            this.intr = 0;
            this.agi = 0;
            this.luk = 0;
            this.def = 0;
            this.mdef = 0;
        }
    }

    /// <summary>
    /// The rate fields start at 1.0f, the counters at 0, and addElement at -1. Initialize sets
    /// these values, and the constructor calls it with isGysahl false, so gysahlParam always exists
    /// after construction.
    /// </summary>
    public class PartyBonusData
    {
        public float healRate;
        public float prayerRate;
        public float breakRate;
        public float breakShellingRate;
        public bool skillCritical;
        public float slotSummonMul;
        public int stoneskin;       // プレミアム装着スキル：無敵分身の術
        public int masterSummon;    // パーティ効果：召喚士復権
        public int encouraged;      // パーティ効果：奮起
        public int aerialPulse;
        public int addElement;
        public int defmdef;         // パーティ効果：旋風果断
        public bool isProtect;      // パーティ効果：絶対無理は禁物よ
        public int forceOfMore; 	// 偉大なる力
        public float dragonPower;   // ドラゴンハート発動率増加
        public PartyBonusStatus premStatus;
        public float[] gysahlParam; // 勇者の肉体効果

        public PartyBonusData()
        {
            Initialize();
        }

        /// <summary>
        /// When isGysahl is true, every field except gysahlParam is reset and the existing
        /// gysahlParam array is kept unchanged. When it is false, a new five-entry array filled
        /// with 1.0f replaces it. premStatus is always replaced with a new zeroed PartyBonusStatus.
        /// </summary>
        public void Initialize(bool isGysahl = false)
        {
            healRate = 1.0f;
            prayerRate = 1.0f;
            breakRate = 1.0f;
            breakShellingRate = 1.0f;
            skillCritical = false;
            slotSummonMul = 1.0f;
            stoneskin = 0;
            masterSummon = 0;
            encouraged = 0;
            aerialPulse = 0;
            addElement = -1;
            defmdef = 0;
            isProtect = false;
            forceOfMore = 0;
            dragonPower = 0.0f;
            premStatus = new PartyBonusStatus();
            if (!isGysahl)
            {
                gysahlParam = new float[5];
                for (int i = 0; i < 5; i++)
                {
                    gysahlParam[i] = 1.0f;
                }
            }
        }
    }

    /// <summary>
    /// The constructor sets the default gauge parameters, and all bonus counters start at zero.
    /// </summary>
    public class BreakGaugeData
    {
        public int startRate;
        public float breakTime;
        public float downSpeed;
        public int magic_bonus;
        public int heal_bonus;
        public int summon_bonus;
        public int summon_int;

        public BreakGaugeData()
        {
            startRate = 150;
            breakTime = 30.0f;
            downSpeed = 0.0002f;
            magic_bonus = 0;
            heal_bonus = 0;
            summon_bonus = 0;
            summon_int = 0;
        }
    }

    /// <summary>
    /// Settings for the current memento. Most multipliers default to 100.0f and defBonus to 0.
    /// Clone is a shallow copy, and since every field is a value type, it fully copies the entry.
    /// </summary>
    public class MementoData
    {
        public Define.eMemento type;
        public float gaugeUp;
        public float breakNumUp;
        public int gaugeWaitFrame;
        public float gaugeDownRate;
        public float atkBonus;
        public float mgcBonus;
        public float healBonus;
        public float defBonus;
        public int healRate;
        public int healMul;
        public float healInt;
        public float gaugeRecover;

        public MementoData()
        {
            type = Define.eMemento.power;
            gaugeUp = 100;
            breakNumUp = 100.0f;
            gaugeWaitFrame = 60;
            gaugeDownRate = 100.0f;
            atkBonus = 100.0f;
            mgcBonus = 100.0f;
            healBonus = 100.0f;
            defBonus = 0;
            healRate = 15;
            healMul = 1;
            healInt = 1.0f;
            gaugeRecover = 100.0f;
        }

        public MementoData Clone()
        {
            return (MementoData)this.MemberwiseClone();
        }
    }

    public class QuestClearCharaParam
    {
        public int nextExp;
        public int restExp;
        public int weaponExp;
        public LvUpData[] lvUpData;

        /// <summary>
        /// lv is read before the enable check, so a valid player entry is needed even for a
        /// disabled slot. A disabled slot returns early and leaves nextExp and restExp at 0 and
        /// lvUpData null. weaponExp is never set in this constructor.
        /// </summary>
        public QuestClearCharaParam(int id)
        {
            int lv = GameResData.player[id].lv;
            if (! GameResData.player[id].enable)
            {
                return;
            }
            this.nextExp = MenuCommon.NeedExp(GameResData.player[id].id, lv);
            this.restExp = MenuCommon.RestExp(GameResData.player[id].id);
        }
    }

    public class QuestClearData
    {
        public bool enable;
        public QuestClearCharaParam[] charaParam;

        /// <summary>
        /// The array always has four entries, for slots 0 to 3 only. With debugInit it stays all
        /// null and no player data is read.
        /// </summary>
        public QuestClearData(bool debugInit = false)
        {
            this.charaParam = new QuestClearCharaParam[4];
            if (debugInit)
            {
                return;
            }
            for (int i = 0; i < 4; i++)
            {
                this.charaParam[i] = new QuestClearCharaParam(i);
            }
        }
    }
    #endregion

    #region デバック用
    //デバック用
    public class QuestDebug
    {
        public int[] playerId;
        public QuestDebug()
        {
            playerId = new int[5];
        }
    }
    /// <summary>
    /// Null until debug code assigns it, so readers must check for null.
    /// </summary>
    public static QuestDebug questDebug = null;
    #endregion

    #region フィールド
    public static bool isDropSet = false;
    public static ResumeData.QuestResume resumeQuest = null;
    public static ResumeData.BattleResume resumeBattle = null;
    public static string bgm = null;
    public static int eP = 0;

    /// <summary>
    /// Both stay null until InitializeWork runs.
    /// </summary>
    public static DropData dropData = null;
    public static DropData battleDropTmp = null;
    public static List<DropItem> stealItem = null;
    /// <summary>
    /// The only list here created at load time; stealItem stays null until other code assigns it.
    /// </summary>
    public static List<DropItem> sellItem = new List<DropItem>();
    public static BreakGaugeData breakGaugeData = null;
    public static MementoData[] mementoData = null;
    public static MementoData memento = null;

    public static int mainBackKeyWait = 0;
    public static int battleTurn = 0;
    public static int continueNum = 0;
    public static int userFrog = 0;
    public static int guestFrog = 0;
    public static int paintNum = 0;
    public static int retryNum = 0;
    public static int attackNum = 0;
    public static int arithmeticNum = 0;
    public static int gilStealTotal = 0;
    public static int frogTotal = 0;
    public static bool isGetPictroEp = false;
    public static int pictroPsTotal = 0;
    public static int abilityKillNum = 0;
    public static int equipAbilityNum = 0;
    public static int turnDamageTotal = 0;
    public static int turnDamageNum = 0;
    public static int monsterNum = 0;
    public static int mutsukiBombId = -1;
    public static int grandTrineId = -1;
    public static int buffDownTurn = 0;
    public static int chocoboDamage = 0;
    public static int shellingGaugeRate = 0;
    public static bool isResetHp = false;
    public static bool[][] chocoboUpdate;

    // エクストラバトル用
    public static bool[] maskLine = new bool[5];
    public static BattleTurnData exaTurnData = new BattleTurnData();
    public static List<BattleTurnData> exaTurnList = new List<BattleTurnData>();

    // クエスト開始済みか
    public static bool isQuestStart;

    public static int leaderId = 0;
    public static PartyBonusData partyBonus;
    public static bool isGemClose = false;

    public static QuestClearData questClearData;
    #endregion

    #region 関数
    public static void InitializeWork()
    {
        dropData = new DropData();
        battleDropTmp = new DropData();
    }

    /// <summary>
    /// True only when the current quest is an extra battle and id is 4, the same slot index
    /// QuestSave treats as the guest slot. Any other id, or a quest that is not an extra battle,
    /// gives false.
    /// </summary>
    public static bool IsExaSupport(int id)
    {
        if (!GameResData.questData.isExa)
        {
            return false;
        }
        if (id == 4)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 戦闘結果画面用の静的構造体
    /// </summary>
    /// <param name="debugInit">デバグ時にも呼ばれる(初期化のみ)</param>
    public static void QuestClearDataInit(bool debugInit = false)
    {
        // Clearing first means that if the constructor throws while reading player data,
        // questClearData is left null instead of keeping the previous quest's values.
        questClearData = null;
        questClearData = new QuestClearData(debugInit);
    }
    /// <summary>
    /// Adds the quest's gil and the six element counts to the user totals. It does nothing when
    /// UserPoint is null and reads dropData without a check, so InitializeWork must have run first.
    /// Each call adds again; for example, Gil 1000 with dropData.gil 120 becomes 1120 on the first
    /// call and 1240 on a second.
    /// </summary>
    public static void SetItemResult()
    {
        if (MenuCommon.UserPoint == null)
        {
            return;
        }

        MenuCommon.UserPoint.Gil += QuestResData.dropData.gil;
        for (int i = 0; i < 6; i++)
        {
            MenuCommon.UserPoint.Element[i] += (int)QuestResData.dropData.element[i];
        }
    }
    #endregion
}
