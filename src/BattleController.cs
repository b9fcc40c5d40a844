/*
 * Runs the battle turns. Pending actions form a singly linked queue drawn from a fixed pool of 50
 * Action slots, and Update advances the head one frame at a time by its type: attack, skill,
 * message, event or a multiplayer marker. Each head waits on a tick countdown or an animation
 * check before SetNextAction frees it and moves on. When the queue drains, SetEndPhase starts a
 * turn-end state machine that Update steps through. Winning a wave sets mIsNext, which advances
 * the battle id and clears the quest after the last wave. In multiplayer, progress is gated on the
 * PffmpManager phase, and each played action deletes its matching network queue entry.
 */
using UnityEngine;
using AbilityState = AbilityStateController;
using PffMultiPlay;


public class BattleController : MonoBehaviour
{
    /// <summary>
    /// The controller reaches the other battle components only through GetComponent on these
    /// objects, so each one must carry the component type the calls below ask for. If it doesn't,
    /// GetComponent returns null and the following call throws.
    /// </summary>
    public GameObject gobjQuestMain;
    public GameObject gobjPlayer;
    public GameObject gobjEnemy;
    private GameObject[] gobjActivePlayer;
    private GameObject[] gobjActiveEnemy;
    public GameObject gobjMsgWindow;
    public GameObject gobjDamageController;
    public GameObject gobjRecoveryController;
    public GameObject gobjBreakGauge;
    public GameObject gobjBattleBg;
    public GameObject gobjSupportMemoria;
    public GameObject gobjOtherParty;

    /// <summary>
    /// True while Update is dispatching queued actions. SetNextAction, SetEndPhase and ResetStack
    /// clear it when the queue empties, and the turn-end machine in Update only runs while it is
    /// false.
    /// </summary>
    public bool mIsActive;        
    /// <summary>
    /// Activation request. Update turns it into mIsActive once every earlier gate in that frame has
    /// passed, so activation waits for messages, skills and interrupts to finish.
    /// </summary>
    private bool mIsActiveReq;
    /// <summary>
    /// Once set, a SetEndPhase call with endCheck only clears the active flags and does not restart
    /// turn end. TurnEndUpdate also checks it to decide whether turn end still has to be started.
    /// </summary>
    private bool mIsPlayEndPhase;
    /// <summary>
    /// Amount handed to PotionEffect.Regenerate when turn end begins. SetEndPhase computes it from
    /// the heal abilities and bonuses.
    /// </summary>
    private int mRegenerateNum;
    /// <summary>
    /// While true, turn end skips the enemy TurnEndOperation and TurnEndLateOperation calls.
    /// ResetScene sets it; the player stage of turn end and SkillNext clear it.
    /// </summary>
    private bool mIsEnemyEndPhaseSkip;


    /// <summary>
    /// Wait in 1/60-second ticks. Update subtracts Time.deltaTime * 60 per frame, so 30 ticks last
    /// about half a second whatever the frame rate.
    /// </summary>
    private const float c_defaultWait = 30f;
    /// <summary>
    /// Holds either a positive countdown in ticks or one of the negative ActionNext codes, which
    /// name what Update must wait for before releasing the head. Zero releases the head at once.
    /// </summary>
    private float mActionNextWait;
    /// <summary>
    /// Counts frames while the head plays. When a same-side follower arrives late, it shortens that
    /// follower's wait to c_someActCnt minus this count.
    /// </summary>
    private int mActionCnt;
    /// <summary>
    /// Set when a dispatched action had no follower. If InsertAction or EntryAction later links one
    /// while the head is still playing, Update chooses that follower's wait once and clears the
    /// flag.
    /// </summary>
    private bool mIsNullNext;

    /// <summary>
    /// Marks the current wave as won. Update then counts mNextWait up to 60 ticks (one second)
    /// before moving to the next battle.
    /// </summary>
    private bool mIsNext;

    /// <summary>
    /// Current turn-end stage. Update compares it with none, and with greater-than, so the enum
    /// order matters.
    /// </summary>
    private eEndPhase mTurnEndStat = eEndPhase.none;
    /// <summary>
    /// Tick counter shared by the regenerate and playerSkill stages. It is reset to zero each time
    /// a stage exits.
    /// </summary>
    private float mEndPhaseCnt;
    private float mNextWait;

    /// <summary>
    /// The codes are negative so they can never collide with a positive tick countdown stored in
    /// the same field. Update tests them with exact float equality against mActionNextWait.
    /// </summary>
    public enum ActionNext
    {
        normal = 0,
        wait = -1,
        playerWait = -2,
        enemyWait = -3,
        message = -4,
        playerEvent = -5,
        enemyEvent = -6,
    }

    /// <summary>
    /// max also serves as the wildcard in ResetActionList, where it matches any type.
    /// </summary>
    public enum ActionType
    {
        attack = 0,
        commandAbility,
        skill,
        exAttack,
        message,
        eventAction,
        multiNext,
        multiNextPlayer,
        max,
    }
    /// <summary>
    /// Extra delay in ticks before the head is dispatched. SetActive and enemy exAttack set it to
    /// 15, and Update counts it down after the current head's wait has been resolved.
    /// </summary>
    private float mMasterWaitCnt;
    /// <summary>
    /// Set when every enemy of the wave has been beaten. It stops further CheckEnemyEnd calls,
    /// hides the break gauge after messages, and sends the end of the enemy stage to mIsNext
    /// instead of restarting the timer.
    /// </summary>
    private bool mIsEnemyEnd;

    /// <summary>
    /// Update steps through these stages in declaration order, skipping cosmosRegenerate when no
    /// aerial heal is active. SetEndPhase enters at start, cosmosRegenerate or playerSkill
    /// depending on the heal state.
    /// </summary>
    private enum eEndPhase
    {
        none = 0,
        start,
        regenerate,
        cosmosRegenerate,
        playerSkill,
        enemyAction,
        player,
        enemyLateAction,
        enemy,
        max,
    }

    /// <summary>
    /// Per-action extras. ResetActionList matches operationIndex, ResetEnemyActionList and the
    /// countCut test in Update read eventId, and continueLock keeps an action through
    /// ResetStackContinue. A value of -1 in the ids means unset.
    /// </summary>
    public class ActionArg
    {
        public GameObject targetObject;
        public int operationIndex;
        public int eventId;
        public bool continueLock;
        public int exParam;
        public ActionArg()
        {
            targetObject = null;
            operationIndex = -1;
            eventId = -1;
            continueLock = false;
        }
    }

    /// <summary>
    /// A pooled queue entry. isActive marks the slot as taken, isPlay marks a head that has been
    /// dispatched, and nextAction links to the next entry. isLock stops InsertAction from placing
    /// anything before an undispatched head, and it keeps the entry through ResetStackNoLock and
    /// the head-popping loop of SkipPlayerAction.
    /// </summary>
    public class Action
    {
        public int id;
        public bool isActive;
        public bool isPlay;
        public ActionType actionType;
        public GameObject actionObject;
        public GameObject targetObject;
        public Action nextAction;
        public float opt;
        /// <summary>
        /// Copied from the actor when the action is queued. positionId is -1 for events and for
        /// actions with no actor, and the same-side wait choice in Update treats -1 like a repeat
        /// of the same character.
        /// </summary>
        public int jobId;
        public int positionId;
        public ActionArg actionArg;
        public bool isLock;

        public Action()
        {
            isActive = false;
            isPlay = false;
            nextAction = null;
            isLock = false;
        }
    }
    /// <summary>
    /// Pool size. When all 50 slots are taken, EntryAction logs and drops the new action, and
    /// InsertAction drops it silently.
    /// </summary>
    private const int c_actionMax = 50;
    /// <summary>
    /// Head of the queue, which is the action being dispatched or played. Null means the queue is
    /// empty.
    /// </summary>
    private Action startAction;
    /// <summary>
    /// Tail of the queue, kept so that EntryAction can append without walking the chain.
    /// </summary>
    private Action lastAction;
    /// <summary>
    /// Fixed pool created in Initialize phase4. A slot is reused once ResetId or SetNextAction
    /// clears its isActive flag.
    /// </summary>
    private Action[] actionList;

    /// <summary>
    /// Position in battleIdSet. Comparing it with that array's length detects the last wave.
    /// </summary>
    private int mQuestOfs;
    /// <summary>
    /// Index into questBattleData. It moves together with mQuestOfs, except in the Chocobo dungeon
    /// where both are pinned to 0.
    /// </summary>
    private int mNowBattleId;
    private bool mIsInit;
    private bool mIsStart;
    /// <summary>
    /// Wait in ticks between two actions from the same side. It starts at 300, is reset to 45 on
    /// each active Update pass, and some player skills drop it to 5; that lower value only reaches
    /// waits computed later in the same pass.
    /// </summary>
    private int c_someActCnt = 300;
    private bool mIsBossBattle;

    public bool IsActive() { return mIsActive; }

    public bool IsActiveOrActiveReq() { return mIsActive || mIsActiveReq; }

    public bool IsTurnEndFunc() { return (mTurnEndStat != eEndPhase.none); }

    public bool IsBossBattle() { return mIsBossBattle; }

    /// <summary>
    /// Update does nothing until InitializeStart sets this flag.
    /// </summary>
    private bool mInitialize;
    public void InitializeStart()
    {
        mInitialize = true;
    }
    private enum eInit
    {
        phase0 = 0,
        phase1,
        phase2,
        phase3,
        phase4,
        max,
    }
    private eInit mInitializeStep;
    /// <summary>
    /// Runs one phase per call; Update calls it once per frame until mIsInit is set. Phase1 repeats
    /// until PlayerCharaController.Initialize returns true, because its early return skips the step
    /// increment.
    /// </summary>
    public void Initialize()
    {
        switch (mInitializeStep)
        {
            case eInit.phase0:
                startAction = null;
                lastAction = null;
                // Six enemy status slots, matching the six enemy ids per battle that SetClear
                // reads.
                GameResData.enemy = new GameResData.CharaStatus[6];
                for (int j = 0; j < 6; j++)
                {
                    GameResData.enemy[j] = new GameResData.CharaStatus();
                }

                mIsActive = false;
                mIsNext = false;
                mNowBattleId = 0;
                mIsPlayEndPhase = false;
                mIsEnemyEndPhaseSkip = false;
                break;
            case eInit.phase1:
                if (!gobjPlayer.GetComponent<PlayerCharaController>().Initialize()) {
                    return ;
                }
                break;
            case eInit.phase2:
                gobjEnemy.GetComponent<EnemyController>().Initialize();
                break;
            case eInit.phase3:
                gobjDamageController.GetComponent<DamageController>().Initialize();
                gobjRecoveryController.GetComponent<RecoveryController>().Initialize();
                gobjOtherParty.SetActive(false);
                break;
            case eInit.phase4:
                gobjSupportMemoria.GetComponent<SupportCharaListController>().Initialize();
                gobjMsgWindow.GetComponent<MsgWindow>().Initialize();
                actionList = new Action[c_actionMax];
                for (int i = 0; i < c_actionMax; i++)
                {
                    actionList[i] = new Action();
                }
                mIsInit = true;
                mIsBossBattle = false;
                // A fresh start is a boss battle when the first battle's kind is 1. Resumes decide
                // this below from the saved battle number instead.
                if (GameResData.questBattleData[0].kind == 1 && !GameResData.questData.isResume) {
                    mIsBossBattle = true;
                    Utility.Log("BossBattle!!");
                }
                
                // Resumed and Endless runs start at the saved battle number or floor rather than
                // at the first wave. The same value goes into both indices.
                if (GameResData.questData.isResume || Menu_PartyScript.IsEndless)
                {
                    if (Menu_PartyScript.IsEndless) {
                        mNowBattleId = Menu_Endless.statusData.n_floor;
                        mQuestOfs = Menu_Endless.statusData.n_floor;
                    }else{
                        mNowBattleId = QuestResData.resumeBattle.BattleNum;
                        mQuestOfs = QuestResData.resumeBattle.BattleNum;
                    }

                    if (!GameResData.questData.isChocoboDungeon)
                    {
                        // The length test keeps mQuestOfs inside battleIdSet before
                        // questBattleData is indexed. The Chocobo dungeon skips the boss check
                        // entirely.
                        if (GameResData.questData.battleIdSet.Length > mQuestOfs &&
                            GameResData.questBattleData[mNowBattleId].kind == 1) {
                            mIsBossBattle = true;
                        }
                    }

                    gobjBattleBg.GetComponent<BattleBgController>().SetResumeBg(mQuestOfs,
                        gobjPlayer.GetComponent<PlayerCharaController>().IsPlayNocturne());
                }
                break;
        }

        mInitializeStep++;
    }

    public void InitMultiOtherParty()
    {
        gobjOtherParty.SetActive(true);
        gobjOtherParty.GetComponent<OtherPartyInfo>().Initialize();
    }

    public void ResetMultiOtherParty()
    {
        gobjOtherParty.GetComponent<OtherPartyInfo>().ResetOtherPartyInfo();
    }

    public bool IsInitializeEnd()
    {
        return mIsInit;
    }

    public void SetBattleStart()
    {
        mIsPlayEndPhase = false;
    }

    /// <summary>
    /// Puts the wave counters back to the first battle before a retry or restart. The player and
    /// enemy special-skill state is reset as well.
    /// </summary>
    public void InitReStart(bool isRetry)
    {
        mNowBattleId = 0;
        mQuestOfs = 0;

        gobjPlayer.GetComponent<PlayerCharaController>().ExaReset(isRetry);
        gobjEnemy.GetComponent<EnemyController>().ExaSkillReset();
    }

    /// <summary>
    /// Starts the first or resumed wave. mIsPlayEndPhase is set to true, so a SetEndPhase(true)
    /// call made before SetBattleStart or NextPhaseInit only clears the active flags.
    /// </summary>
    public void GameStart(bool exaNextBattle = false)
    {
        if (exaNextBattle)
        {
            gobjPlayer.GetComponent<PlayerCharaController>().ExaNextInit();
        }
        else
        {
            gobjPlayer.GetComponent<PlayerCharaController>().GameStart();            
        }

        mIsActive = false;
        mIsEnemyEnd = false;
        mIsStart = true;
        mIsPlayEndPhase = true;

        // An Endless resume saved in the winTreasure state. If the saved floor equals the resume
        // battle number, the run simply continues as a fresh battle.
        if (GameResData.questData.isResume && Menu_PartyScript.IsEndless && QuestResData.resumeBattle.State == (int)QuestResData.eResumeState.winTreasure) {
            if (Menu_Endless.statusData.n_floor == QuestResData.resumeBattle.BattleNum) {
                GameResData.questData.isResume = false;
            }else{
           
                // Otherwise that wave was already won, so its gil and six element drops are
                // credited here. mIsNext is set so that Update advances to the next floor after
                // one second.
                QuestResData.battleDropTmp.gil += GameResData.questBattleData[mNowBattleId].gil;
               
                for (int i = 0; i < 6; i++) {
                    QuestResData.battleDropTmp.element[i] += GameResData.questBattleData[mNowBattleId].element[i];
                }

                mIsEnemyEnd = true;

                gobjBreakGauge.GetComponent<BreakGauge>().SetBreakActive(false);
                gameObject.GetComponent<BattleMain>().MainInputEnd();
                
                gobjQuestMain.GetComponent<QuestMain>().SetEndressResume();

                gobjPlayer.GetComponent<PlayerCharaController>().CheckEndPremium();
                mIsNext = true;
                mIsPlayEndPhase = true;
            }
        }

        // In the Chocobo dungeon the battle id stays 0 and no enemies are set up by this method.
        if (GameResData.questData.isChocoboDungeon)
        {
            mIsPlayEndPhase = true;
            mNowBattleId = 0;
        }
        else
        {
            gobjEnemy.GetComponent<EnemyController>().InitCharacter(mNowBattleId);
        }

        // The collider stays off while a wave is being fought. Update turns it back on when a wave
        // is won, and PlayerLose does so on defeat.
        BoxColliderEnable(false);

        BattleCommon.StartBattleController();
    }

    public void TonzuraInit()
    {
        mIsPlayEndPhase = true;
    }

    /// <summary>
    /// Prepares the next wave: multiplayer phase, player or enemy reset, steal counters, enemies
    /// and background. Returns the battle id it set up.
    /// </summary>
    public int NextInit(bool isChocobo = false)
    {
        if (GameResData.questData.isMulti) {
            PffmpManager pNetManager = PffmpManager.GetPffmpManager();

            int myID = pNetManager.myPlayerID;

            // Only the master client clears and rebuilds the exec-all set; every client then marks
            // its own phase as BattleStartPlayer.
            if (PhotonNetwork.isMasterClient) {
                pNetManager.ClearExecAll();
                pNetManager.SetExecAll();
                pNetManager.SetPhase(myID, ePffmpPhase.BattleStartPlayer);
            }else{
                pNetManager.SetPhase(myID, ePffmpPhase.BattleStartPlayer);
            }
        }

        if (isChocobo)
        {
            gobjEnemy.GetComponent<EnemyController>().ResetDebuffAll();
        }
        else
        {
            gobjPlayer.GetComponent<PlayerCharaController>().InitCharacter();
        }

        // Steal counts apply to a single wave, so every entry is zeroed before the new enemies are
        // created.
        for (int j = 0; j < QuestResData.resumeBattle.monsterStealNum.Length; j++){
            QuestResData.resumeBattle.monsterStealNum[j] = 0;
        }

        gobjEnemy.GetComponent<EnemyController>().InitCharacter(mNowBattleId);

        BoxColliderEnable(false);
        mIsActive = false;
        mIsEnemyEnd = false;

        if (!GameResData.questData.isChocoboDungeon)
        {
            gobjBattleBg.GetComponent<BattleBgController>().BgChange(mQuestOfs);
        }

        return mNowBattleId;
    }

    public int GetNowBattleId()
    {
        return mNowBattleId;
    }

    public int SetCharacter(int id, int linePanelNum)
    {
        return gobjPlayer.GetComponent<PlayerCharaController>().SetCharacter(id, linePanelNum);
    }

    /// <summary>
    /// Gates are checked in order, and any of them can end the frame: initialization, the
    /// multiplayer phase, player HP, the turn-end machine, wave advance, blocking effects,
    /// activation, and finally the head action's wait and dispatch.
    /// </summary>
    void Update()
    {
        if (!mInitialize) {
            return ;
        }

        if (!mIsInit)
        {
            Initialize();
            return;
        }

        if (!mIsStart) {
            return ;
        }

        // In the four listed end phases the frame goes on even if the manager is inactive; in
        // every other phase it stops until the manager is active.
        if (GameResData.questData.isMulti)
        {
            PffmpManager pNetManager = PffmpManager.GetPffmpManager();

            switch (PffmpManager.GetPffmpManager().MyPhase)
            {
                case ePffmpPhase.BattleEndEnemy:            
                case ePffmpPhase.PsEffectAfterAction:
                case ePffmpPhase.TurnEnd:
                case ePffmpPhase.Clear:
                    break;
                default:
                    if (!pNetManager.IsActive) {
                        return ;
                    }

                    // In ActionPlayer with an empty local queue, this client deletes its pending C
                    // and exec entries and releases itself, which hands the phase on without
                    // playing anything.
                    if (startAction == null && pNetManager.MyPhase == ePffmpPhase.ActionPlayer)
                    {
                        pNetManager.DeleteQueuePlayerC(pNetManager.FetchQueuePlayerC().Id);
                        pNetManager.DeleteQueueExec(pNetManager.FetchQueueExec().Id);
                        pNetManager.ClearActiveClient();

                        return ;
                    }

                    break;
            }
        }

        // At 0 HP nothing advances; defeat is handled through PlayerLose.
        if (HpController.GetNowHp() == 0) {
            return;
        }

        // The turn-end machine only steps while no action is being played.
        if (!mIsActive) {

            // In multiplayer, turn end only steps while this client is in PsEffectAfterAction,
            // BattleEndEnemy or TurnEnd. This keeps the clients in lockstep.
            if (mTurnEndStat > eEndPhase.none && GameResData.questData.isMulti)
            {
                ePffmpPhase tPhase = PffmpManager.GetPffmpManager().MyPhase;

                if (tPhase != ePffmpPhase.PsEffectAfterAction && 
                    tPhase != ePffmpPhase.BattleEndEnemy && 
                    tPhase != ePffmpPhase.TurnEnd) {
                    return ;
                }
            }

            switch (mTurnEndStat)
            {
                // Regeneration waits for any running potion effect to finish.
                case eEndPhase.start:
                    if (!PotionEffect.IsActive()) {
                        PotionEffect.Regenerate(mRegenerateNum);
                        mTurnEndStat = eEndPhase.regenerate;
                    }
                    break;

                case eEndPhase.regenerate:
                    mEndPhaseCnt += Time.deltaTime * 60f;
                    // Adding deltaTime * 60 per frame makes 60 about one second. At 60 fps each
                    // frame adds about 1, so the stage exits after about 61 frames.
                    if (mEndPhaseCnt > 60f)
                    {
                        // An active aerial heal inserts the cosmosRegenerate stage, which waits
                        // for its premium-skill animation.
                        if (AbilityState.IsActiveState(true, Define.eAbilityEffectType.aerialHeal))
                        {
                            gobjPlayer.GetComponent<PlayerCharaController>().PlayAerialHeal();
                            mTurnEndStat = eEndPhase.cosmosRegenerate;
                        }
                        else
                        {
                            mTurnEndStat = eEndPhase.playerSkill;
                        }
                        mEndPhaseCnt = 0f;
                    }
                    break;

                case eEndPhase.cosmosRegenerate:
                    if (!gobjPlayer.GetComponent<PlayerCharaController>().IsPremiumSkillPlaying())
                    {
                        mTurnEndStat = eEndPhase.playerSkill;
                    }
                    break;

                // Waits for player skills to finish, then 5 more ticks. After that the enemy
                // turn-end operation runs, unless ResetScene asked for it to be skipped.
                case eEndPhase.playerSkill:
                    if (!gobjPlayer.GetComponent<PlayerCharaController>().IsPlayerSkillActive())
                    {
                        mEndPhaseCnt += Time.deltaTime * 60f;
                        if (mEndPhaseCnt > 5f)
                        {
                            mEndPhaseCnt = 0f;
                            if (!mIsEnemyEndPhaseSkip)
                            {
                                gobjEnemy.GetComponent<EnemyController>().TurnEndOperation();
                            }
                            mTurnEndStat = eEndPhase.enemyAction;
                        }
                    }
                    break;
                case eEndPhase.enemyAction:
                    // In multiplayer this stage holds until the phase is PsEffectAfterAction, and
                    // the break leaves the stage unchanged.
                    if (GameResData.questData.isMulti)
                    {
                        ePffmpPhase tPhase = PffmpManager.GetPffmpManager().MyPhase;
                        if (tPhase != ePffmpPhase.PsEffectAfterAction)
                        {
                            break;
                        }                        
                    }
                    if (!mIsActive)
                    {
                        gobjPlayer.GetComponent<PlayerCharaController>().SetEndPhase();
                        mTurnEndStat = eEndPhase.player;
                    }
                    break;
                // When the player end phase finishes, the late enemy operation runs unless it is
                // skipped. The skip flag is then cleared, so it lasts one turn end only.
                case eEndPhase.player:
                    if (gobjPlayer.GetComponent<PlayerCharaController>().IsEndPhaseEnd())
                    {
                        if (!mIsEnemyEndPhaseSkip)
                        {
                            gobjEnemy.GetComponent<EnemyController>().TurnEndLateOperation();
                        }
                        mIsEnemyEndPhaseSkip = false;
                        mTurnEndStat = eEndPhase.enemyLateAction;
                    }
                    break;
                case eEndPhase.enemyLateAction:
                    if (!mIsActive) 
                    {
                        gobjEnemy.GetComponent<EnemyController>().SetEndPhase();
                        mTurnEndStat = eEndPhase.enemy;
                    }
                    break;
                case eEndPhase.enemy:
                    // While the enemies are alive but still flagged mIsEndFast, the machine holds
                    // at this stage.
                    if (!mIsEnemyEnd && gobjEnemy.GetComponent<EnemyController>().mIsEndFast) {
                        break;
                    }

                    // Multiplayer returns from the whole frame, not just this switch, until the
                    // TurnEnd phase arrives.
                    if (GameResData.questData.isMulti) {
                        ePffmpPhase tPhase = PffmpManager.GetPffmpManager().MyPhase;
                        if (tPhase != ePffmpPhase.TurnEnd) {
                            return ;
                        }
                    }

                    // Once the enemy end phase is over, the turn state advances and the machine
                    // stops. In multiplayer this client's TurnEnd phase is then closed.
                    if (gobjEnemy.GetComponent<EnemyController>().IsEndPhaseEnd())
                    {
                        gobjEnemy.GetComponent<EnemyController>().TurnEndUpdate();
                        mTurnEndStat = eEndPhase.none;
                        if (GameResData.questData.isMulti)
                        {
                            int pID = PffmpManager.GetPffmpManager().myPlayerID;
                            PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
                            if (pffmpManager.MyPhase == ePffmpPhase.TurnEnd)
                            {
                                pffmpManager.ClearActiveClient();
                                pffmpManager.SetPhaseEnd(pID);
                            }
                        }
                        // With enemies still alive the turn timer restarts; a wave won during turn
                        // end goes to mIsNext instead.
                        if (!mIsEnemyEnd)
                        {
                            ExaTimer.TimerActive(true);
                        }
                        else
                        {
                            mIsNext = true;
                        }
                    }
                    
                    break;
            }
        }

        // In BattleEndEnemy with an inactive manager, the frame stops before the wave-advance
        // step.
        if (GameResData.questData.isMulti)
        {
            PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
            ePffmpPhase tPhase = PffmpManager.GetPffmpManager().MyPhase;
            if (tPhase == ePffmpPhase.BattleEndEnemy && !pffmpManager.IsActive) {
                return ;
            }
        }

        if (mIsNext) {
            mNextWait += Time.deltaTime * 60f;

            // After one second the wave advances. For example, with 3 battles and mQuestOfs at 2,
            // it becomes 3; since 3 <= 3, the quest is cleared, mQuestOfs goes back to 0 and the
            // queue is emptied.
            if (mNextWait >= 60f) {
                mNowBattleId++;
                mQuestOfs++;
                mIsBossBattle = false;
                // mQuestOfs is bounds-checked before questBattleData is indexed by mNowBattleId,
                // which moves in step with it.
                if (GameResData.questData.battleIdSet.Length > mQuestOfs && 
                    GameResData.questBattleData[mNowBattleId].kind == 1) {
                    mIsBossBattle = true;
                    Utility.Log("BossBattle!!");
                }

                // Any resume is finished once a wave has been advanced.
                GameResData.questData.isResume = false;

                if (GameResData.questData.isChocoboDungeon)
                {
                    mNowBattleId = 0;
                    mQuestOfs = 0;
                }
                else if (GameResData.questData.battleIdSet.Length <= mQuestOfs) {
                    // That was the last wave.
                    mQuestOfs = 0;
                    gameObject.GetComponent<BattleMain>().SetQuestClear();
                    gobjPlayer.GetComponent<PlayerCharaController>().QuestClear();

                    ResetStack();
                }
                gobjQuestMain.GetComponent<QuestMain>().MonsterSaveReset();
                gobjPlayer.GetComponent<PlayerCharaController>().SetWin();

                // The collider comes back on between waves and stays on until NextInit or
                // GameStart turns it off again.
                BoxColliderEnable(true);
                mIsNext = false;
                mNextWait = 0f;
            }
        }


        if (gobjPlayer.GetComponent<PlayerCharaController>().IsPremiumSkillInnterrupt()){
            return ;
        }

        // Checked only until the wave is won. On the frame it succeeds, CheckEnemyEnd credits the
        // drops, trims the queue and starts the end phase, and the update stops there.
        if (!mIsEnemyEnd && CheckEnemyEnd()) {
            return ;
        }

        if (gameObject.GetComponent<BattleMsg>().IsProcStop()) {
            return ;
        }

        if (gobjPlayer.GetComponent<PlayerCharaController>().IsPlayerBattleSkillActive()){
            return ;
        }

        
        // The test is negated: the frame goes on only while IsPlayInterrupt reports true.
        if (!gobjPlayer.GetComponent<PlayerCharaController>().IsPlayInterrupt()){
            return ;
        }

        if (gameObject.GetComponent<BattleMain>().IsBossEffect()) {
            return ;
        }

        // Activation happens here. If nothing else is still playing, the end phase is started
        // instead. With an empty queue, activity is dropped again.
        if (mIsActiveReq) {
            mIsActive = true;
            mIsActiveReq = false;
            if (!IsPlayAction()) {
                SetEndPhase();
            }

            if (startAction == null) {
                mIsActive = false;
                mMasterWaitCnt = 0f;
            }
        }

        if (!mIsActive) {
            return ;
        }

        // Restores the normal same-side gap on every active pass; the skill cases below may lower
        // it for this pass only.
        c_someActCnt = 45;

        if (startAction == null) 
        {
            return;
        }

        // An enemy head that has not been dispatched yet waits for that enemy's current animation
        // to end.
        if (startAction.actionObject != null &&
            !startAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer() && 
            startAction.isPlay == false && startAction.actionObject.GetComponent<Enemy>().IsAnimPlay()) {
            return ;
        }

        // The head has already been dispatched. The wait stored in mActionNextWait decides when
        // its follower may start, and the branches below can fall through into dispatching the new
        // head in the same frame.
        if (startAction.isPlay)
        {
            mActionCnt++;
            // A message action sets this code when it shows its message. The process-stop gate
            // above holds the frame while the message runs, so reaching this point means the
            // message is done and the next action can start.
            if (mActionNextWait == (float)ActionNext.message) {
                SetNextAction();
                mActionNextWait = 0f;

                if (mIsEnemyEnd) {
                    gobjBreakGauge.GetComponent<BreakGauge>().SetActive(false);
                }else{
                    gobjBreakGauge.GetComponent<BreakGauge>().SetActive(true);
                }
            }

            // A player event holds until the event ends, then gives the default 30-tick gap.
            if (mActionNextWait == (float)ActionNext.playerEvent) {
                if (!startAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayEvnet()) {
                    mActionNextWait = c_defaultWait;
                }else{
                    return ;
                }
            }

            // An enemy event holds until it ends, then gives a 20-tick gap.
            if (mActionNextWait == (float)ActionNext.enemyEvent) {
                if (!startAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayEvnet()) {
                    mActionNextWait = 20f;
                }else{
                    return ;
                }
            }

            // Waits for the player animation, then gives 20 ticks. A multiplayer client in
            // ActionPlayer releases itself and uses 10 ticks instead.
            if (mActionNextWait == (float)ActionNext.playerWait)
            {
                if (gobjPlayer.GetComponent<PlayerCharaController>().IsPlayerAnimEnd())
                {
                    mActionNextWait = 20f;

                    if (GameResData.questData.isMulti)
                    {
                        PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
                        if (pffmpManager.MyPhase == ePffmpPhase.ActionPlayer)
                        {
                            pffmpManager.ClearActiveClient();

                            mActionNextWait = 10f;
                        }
                    }
                    
                }
                else
                {
                    return;
                }
            }

            // Once the enemy animation ends, the follower starts with no further gap.
            if (mActionNextWait == (float)ActionNext.enemyWait)
            {
                if (gobjEnemy.GetComponent<EnemyController>().IsEnemyAnimEnd())
                {
                    SetNextAction();
                    mActionNextWait = 0f;
                }
                else
                {
                    return;
                }
            }

            // Waits for the head's actor to finish. Meanwhile, a follower appended after a
            // follower-less dispatch gets its wait chosen once.
            if (mActionNextWait == (float)ActionNext.wait)
            {
                GameObject bChara = startAction.actionObject;
                if (bChara.GetComponent<BattleCharaCommon>().IsActionEnd())
                {
                    SetNextAction();
                    mActionNextWait = 0f;
                }
                else
                {
                    if (mIsNullNext && startAction.nextAction != null)
                    {
                        bool actPlayer = startAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer();
                        bool nextPlayer = startAction.nextAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer();
                        mIsNullNext = false;
                        
                        // Same side: the remaining part of the gap. For example, 45 − 30 frames
                        // already played = 15 ticks, clamped to at least 1. Different sides: wait
                        // for the current side's animation; a player follower means the current
                        // actor is an enemy.
                        if (actPlayer == nextPlayer) {
                            mActionNextWait = c_someActCnt - mActionCnt;
                            if (mActionNextWait < 1f) {
                                mActionNextWait = 1f;
                            }
                        }else if (nextPlayer) {
                            mActionNextWait = (float)ActionNext.enemyWait;
                        }else{
                            mActionNextWait = (float)ActionNext.playerWait;
                        }
                    }
                    return ;
                }
            }

            // Plain countdown. When it reaches zero it is clamped, the follower becomes the head,
            // and control falls through to dispatch that new head in the same frame.
            if (mActionNextWait > 0f)
            {
                mActionNextWait -= Time.deltaTime * 60f;
                if (mActionNextWait <= 0f)
                {
                    mActionNextWait = 0f;
                    SetNextAction();
                }
                else {
                    return ;
                }
            }
        }

        // SetNextAction above may have emptied the queue.
        if (startAction == null)
        {
            return;
        }

        // SetActive and enemy exAttack add this extra delay before the next dispatch.
        if (mMasterWaitCnt > 0f)
        {
            mMasterWaitCnt -= Time.deltaTime * 60f;
            if (mMasterWaitCnt <= 0f)
            {
                mMasterWaitCnt = 0f;
            }
            else {
                return ;
            }
        }

        GameObject aObj = startAction.actionObject;
        GameObject tObj = startAction.targetObject;
        ActionType type = startAction.actionType;

        // A message is shown only when no other message is active. It is skipped if its target
        // enemy is no longer live, transparent or in dead-revival. opt carries the message number.
        if (startAction.actionType == ActionType.message)
        {
            if (!gameObject.GetComponent<BattleMsg>().IsActive()) {
                if (startAction.targetObject != null && 
                    !startAction.targetObject.GetComponent<Enemy>().IsLiveOrTransparencyOrDeadRevival()){
                    SetNextAction();
                    return;
                }
                startAction.isPlay = true;
                // The message code makes the playing branch above release the head once the
                // message stops holding the process.
                BattleMsg.SetMsg((int)startAction.opt, false, true);
                mActionNextWait = (float)ActionNext.message;
                gobjBreakGauge.GetComponent<BreakGauge>().SetActive(false);
            }
            return ;
        }
        
        // An event is dispatched with opt and its ActionArg; the actor's side chooses which event
        // code Update waits on.
        if (startAction.actionType == ActionType.eventAction) {
            startAction.isPlay = true;

            if (startAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer())
            {
                mActionNextWait = (float)ActionNext.playerEvent;

                // The network queue entry this event used depends on the phase: C in ActionPlayer,
                // B otherwise. Preemptive phases also release the client.
                if (GameResData.questData.isMulti)
                {
                    PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
                    if (pffmpManager.MyPhase == ePffmpPhase.ActionPlayer)
                    {
                        pffmpManager.DeleteQueuePlayerC(pffmpManager.FetchQueuePlayerC().Id);
                    }else if (pffmpManager.MyPhase == ePffmpPhase.PreemptivePlayer)
                    {
                        pffmpManager.DeleteQueuePlayerB(pffmpManager.FetchQueuePlayerB().Id);
                        pffmpManager.ClearActiveClient();
                    }else{
                        pffmpManager.DeleteQueuePlayerB(pffmpManager.FetchQueuePlayerB().Id);
                    }
                    pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
                }
            }else{
                // Enemy events consume one enemy queue entry.
                if (GameResData.questData.isMulti) 
                {
                    PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
                    pffmpManager.DeleteQueueEnemy(pffmpManager.FetchQueueEnemy().Id);                    
                }

                mActionNextWait = (float)ActionNext.enemyEvent;
            } 

            aObj.GetComponent<BattleCharaCommon>().SetEventCommon(null, 
                startAction.opt, startAction.actionArg);

            return ;
        }

        // A marker that ends this client's share of a multiplayer phase. In enemy phases it
        // deletes an enemy entry; in PreemptivePlayer or JsEffectAfterAction it deletes the B and
        // exec entries. It then releases the client and ends its phase; in other phases it just
        // passes.
        if (startAction.actionType == ActionType.multiNext) {
            int pID = PffmpManager.GetPffmpManager().myPlayerID;
            PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
            ePffmpPhase tPhase = pffmpManager.MyPhase;
            if (tPhase == ePffmpPhase.PreemptivePlayer ||
                tPhase == ePffmpPhase.PreemptiveEnemy ||
                tPhase == ePffmpPhase.ActionEnemy ||
                tPhase == ePffmpPhase.BattleEndEnemy ||
                tPhase == ePffmpPhase.JsEffectAfterAction) {

                if (tPhase == ePffmpPhase.ActionEnemy ||
                    tPhase == ePffmpPhase.BattleEndEnemy ||
                    tPhase == ePffmpPhase.PreemptiveEnemy) {
                    pffmpManager.DeleteQueueEnemy(pffmpManager.FetchQueueEnemy().Id);
                }else if (pffmpManager.MyPhase == ePffmpPhase.ActionPlayer) {
                    if (!gobjPlayer.GetComponent<PlayerCharaController>().IsPlayerAnimEnd()) {
                        return ;
                    }
                    pffmpManager.DeleteQueuePlayerC(pffmpManager.FetchQueuePlayerC().Id);
                    pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
                }else{
                    pffmpManager.DeleteQueuePlayerB(pffmpManager.FetchQueuePlayerB().Id);
                    pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
                }
                pffmpManager.ClearActiveClient();
                pffmpManager.SetPhaseEnd(pID);
            }

            SetNextAction();

            return ;
        }

        // Marks the end of this client's player actions: deletes the C entry (B outside
        // ActionPlayer) and the exec entry, then ends this client's phase.
        if (startAction.actionType == ActionType.multiNextPlayer) {
            PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
            int myID = pffmpManager.myPlayerID;
            if (pffmpManager.MyPhase == ePffmpPhase.ActionPlayer) {
                pffmpManager.DeleteQueuePlayerC(pffmpManager.FetchQueuePlayerC().Id);
            }else{
                pffmpManager.DeleteQueuePlayerB(pffmpManager.FetchQueuePlayerB().Id);
            }
            pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
            pffmpManager.ClearActiveClient();
            pffmpManager.SetPhaseEnd(myID);

            SetNextAction();

            return ;
        }

        // Enemy actions hold while a potion effect is playing.
        if (!aObj.GetComponent<BattleCharaCommon>().IsPlayer() &&
            PotionEffect.IsActive()) {
            return ;
        }

        // An action whose actor has been disabled, such as a dead enemy, is dropped without
        // playing.
        if (aObj != null && !aObj.GetComponent<BattleCharaCommon>().mIsEnable)
        {
            SetNextAction();
            Utility.Log("EnemyDead Skip");
            return ;
        }

        switch (type)
        {
            case ActionType.attack:
                int mType = (int)QuestResData.memento.type;
                float tOpt = startAction.opt;
                // The multiplier passed on comes from the break gauge and the memento bonus. For
                // example, gauge 150 and atkBonus 120 give 1.5 × 1.2 = 1.8.
                tOpt = gobjBreakGauge.GetComponent<BreakGauge>().GetBreakNum() / 100f;
                tOpt *= QuestResData.memento.atkBonus / 100f;
                bool exAttack = false;

                // Marked as playing before the skill checks, so every early return below except
                // the one at the PlayerChara check leaves the head dispatched.
                startAction.isPlay = true;

                if (aObj.GetComponent<BattleCharaCommon>().IsPlayer())
                {
                    // A player still in a previous action puts the head back to undispatched, and
                    // it is retried next frame.
                    if (aObj.GetComponent<PlayerChara>().IsPlayAction()){
                        startAction.isPlay = false;
                        return ;
                    }

                    // A player attack with no follower restarts the frame count used for late
                    // same-side followers.
                    if (startAction.nextAction == null) {
                        mActionCnt = 0;
                    }

                    // A player who cannot act is skipped immediately with no gap.
                    if (aObj.GetComponent<BattleCharaCommon>().IsNotAction())
                    {
                        SetNextAction();
                        mActionNextWait = 0f;
                        return ;
                    }

                    Define.eSkill skill = aObj.GetComponent<BattleCharaCommon>().GetStatus().skillData.id;

                    // Each case may let the actor's skill take over the attack (exAttack). Several
                    // cases also drop c_someActCnt to 5, which shortens the same-side gap computed
                    // later in this pass.
                    switch (skill)
                    {
                        // These skills do not replace the attack here, so a plain attack is
                        // played.
                        case Define.eSkill.s019_Arakure:
                        case Define.eSkill.s020_Preparation:
                        case Define.eSkill.s024_Sing:
                        case Define.eSkill.s025_Snipe:
                        case Define.eSkill.s026_Arithmetic:
                            break;

                        case Define.eSkill.s013_Jump:
                            int jumpNum = aObj.GetComponent<PlayerChara>().GetJumpNum(false);

                            // With the break active the jump attack plays, and in single play a
                            // follow-up skill action is queued. It goes right after the head while
                            // jumps remain or haste applies, and at the tail otherwise.
                            if (BreakGauge.IsBreakActive()) {
                                aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                    Define.eSkill.s013_Jump);

                                if (!GameResData.questData.isMulti)
                                {
                                    if (jumpNum > 0)
                                    {
                                        InsertAction(startAction.actionObject, startAction.targetObject,
                                            ActionType.skill, startAction.opt, false);
                                    }
                                    else if (gobjPlayer.GetComponent<PlayerCharaController>().IsHasteCheck())
                                    {
                                        InsertAction(startAction.actionObject, startAction.targetObject,
                                            ActionType.skill, startAction.opt, false);                                        
                                    }
                                    else
                                    {
                                        EntryAction(startAction.actionObject, startAction.targetObject,
                                            ActionType.skill, startAction.opt);
                                    }
                                }

                                // The wait depends on whether a player follows and whether jumps
                                // remain: a player follower waits for the player animation while
                                // jumps remain, otherwise it gets c_someActCnt; an enemy follower
                                // always waits for the player animation.
                                bool isPlayer = startAction.nextAction != null &&
                                    startAction.nextAction.actionObject != null &&
                                    startAction.nextAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer();
                                if (isPlayer) {
                                    if (jumpNum > 0) {
                                        mActionNextWait = (float)ActionNext.playerWait;
                                    }else{
                                        mActionNextWait = c_someActCnt;
                                    }
                                }else{
                                    mActionNextWait = (float)ActionNext.playerWait;
                                }
                                exAttack = true;
                            }else{
                                // Without the break no jump attack starts, and GetJumpNum is
                                // called with true.
                                aObj.GetComponent<PlayerChara>().GetJumpNum(true);
                            }
                            break;

                        // The sorcery skills here and below fire only when the memento type
                        // matches: bright for this one, red or blue for the others.
                        case Define.eSkill.s006_Holy:
                            if (mType == (int)Define.eSorceryType.bright) {
                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(skill);
                                if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillSet() ){
                                    exAttack = true;
                                    c_someActCnt = 5;
                                }
                            }                             
                            break;

                        case Define.eSkill.s008_Flare:
                            if (mType == (int)Define.eSorceryType.red) {
                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(Define.eSkill.s008_Flare);
                                if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillSet() ){
                                    exAttack = true;
                                    c_someActCnt = 5;
                                }
                            }
                            break;
                        case Define.eSkill.s021_Bahamut:
                            if (mType == (int)Define.eSorceryType.blue)
                            {
                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(Define.eSkill.s021_Bahamut);
                                if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillSet() ){
                                    exAttack = true;
                                    c_someActCnt = 5;
                                }
                            }
                            break;
                        case Define.eSkill.s052_NeoBahamut:
                            if (mType == (int)Define.eSorceryType.blue)
                            {
                                // Under this combination of break checks the attack does not start
                                // this frame; the method returns with the head already marked as
                                // playing.
                                if (BreakGauge.IsBreakActive() && !BreakGauge.IsBreakActive(false))
                                {
                                    return ;
                                }

                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                    Define.eSkill.s052_NeoBahamut);
                                if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillSet() ){
                                    exAttack = true;
                                    c_someActCnt = 5;
                                }
                            }
                            break;

                        // These two skills only replace the actor's first attack.
                        case Define.eSkill.s011_Iai:
                            if (aObj.GetComponent<PlayerChara>().IsAttackFirst())
                            {
                                aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                    Define.eSkill.s011_Iai);
                                exAttack = true;
                            }
                            break;
                        case Define.eSkill.s014_Disturbance:
                            if (aObj.GetComponent<PlayerChara>().IsAttackFirst())
                            {
                                aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                    Define.eSkill.s014_Disturbance);
                                if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillSet() ){
                                    exAttack = true;
                                }
                            }
                            break;
                        case Define.eSkill.s033_Mystery:
                        case Define.eSkill.s018_DarkSword:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(skill);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillSet() ){
                                exAttack = true;
                            }
                            break;
                        case Define.eSkill.s022_Dance:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s022_Dance);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillSet() ){
                                exAttack = true;
                            }
                            break;
                        case Define.eSkill.s023_MagicSword:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s023_MagicSword);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                            }
                            break;
                        case Define.eSkill.s027_Decapitate:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s027_Decapitate);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                            }
                            break;
                        case Define.eSkill.s050_FullPower:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s050_FullPower);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                            }
                            break;
                        case Define.eSkill.s031_OverRush:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s031_OverRush);

                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                                c_someActCnt = 5;
                            }

                            break;
                        case Define.eSkill.s032_Throw:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s032_Throw);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                            }
                            break;
                        case Define.eSkill.s038_Dark:
                            if (mType == (int)Define.eSorceryType.blue)
                            {
                                aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);

                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                    Define.eSkill.s038_Dark);
                                if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                    exAttack = true;
                                    c_someActCnt = 5;
                                }
                            }                            
                            break;
                        case Define.eSkill.s039_ShadowAlterEgo:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s039_ShadowAlterEgo);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                                c_someActCnt = 5;
                            }
                            break;
                        case Define.eSkill.s041_ShootOverlaid:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s041_ShootOverlaid);

                            // Unlike its neighbours, this skill takes over without checking
                            // whether the attack skill is set or playing.
                            exAttack = true;
                            c_someActCnt = 5;
                            break;

                        case Define.eSkill.s045_Sange:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s045_Sange);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                                c_someActCnt = 5;
                            }
                            break;

                        case Define.eSkill.s047_ElementalBurst:
                            if (mType == (int)Define.eSorceryType.red)
                            {
                                aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                    Define.eSkill.s047_ElementalBurst);
                                if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillSet() ){
                                    exAttack = true;
                                    c_someActCnt = 5;
                                }
                            }                            
                            break;
                        case Define.eSkill.s048_Meikyo:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s048_Meikyo);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                                c_someActCnt = 5;
                            }
                            break;
                        case Define.eSkill.s053_EncoreDance:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s053_EncoreDance);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                                c_someActCnt = 5;
                            }
                            break;
                        case Define.eSkill.s054_LightningStorm:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s054_LightningStorm);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                                c_someActCnt = 5;
                            }
                            break;
                        case Define.eSkill.s055_WaveShock:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(
                                Define.eSkill.s055_WaveShock);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                                c_someActCnt = 5;
                            }
                            break;
                        case Define.eSkill.s057_ReleaseOfAnger:
                            aObj.GetComponent<BattleCharaCommon>().SetOptNum(tOpt);
                            aObj.GetComponent<BattleCharaCommon>().AttackSkillCheckCommon(Define.eSkill.s057_ReleaseOfAnger);
                            if(aObj.GetComponent<BattleCharaCommon>().IsAttackSkillPlaying() ){
                                exAttack = true;
                                c_someActCnt = 5;
                            }
                            break;
                    }
                }

                // No skill took over, so the plain attack plays with the derived multiplier and
                // the action's arguments.
                if (!exAttack)
                {
                    aObj.GetComponent<BattleCharaCommon>().SetAttackCommon(tObj, tOpt, startAction.actionArg);
                }

                // The head is read again below, so the frame stops if it is null after the calls
                // above.
                if (startAction == null) 
                {
                    return ;
                }

                // Deletes the network queue entry this attack used, chosen by phase: C in
                // ActionPlayer for a player actor; B in PreemptivePlayer (which also releases the
                // client) and in JsEffectAfterAction; the enemy queue in enemy phases.
                if (GameResData.questData.isMulti)
                {
                    PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
                    // (an enemy's counter in the players' phase was queued under none)
                    if (pffmpManager.MyPhase == ePffmpPhase.ActionPlayer && aObj.GetComponent<BattleCharaCommon>().IsPlayer())
                    {
                        pffmpManager.DeleteQueuePlayerC(pffmpManager.FetchQueuePlayerC().Id);
                        pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
                    }else if (pffmpManager.MyPhase == ePffmpPhase.PreemptivePlayer)
                    {
                        pffmpManager.DeleteQueuePlayerB(pffmpManager.FetchQueuePlayerB().Id);
                        pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
                        pffmpManager.ClearActiveClient();
                    }else if (pffmpManager.MyPhase == ePffmpPhase.JsEffectAfterAction)
                    {
                        pffmpManager.DeleteQueuePlayerB(pffmpManager.FetchQueuePlayerB().Id);
                        pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
                    }else if (pffmpManager.MyPhase == ePffmpPhase.ActionEnemy || 
                        pffmpManager.MyPhase == ePffmpPhase.BattleEndEnemy ||
                        pffmpManager.MyPhase == ePffmpPhase.PreemptiveEnemy)
                    {
                        pffmpManager.DeleteQueueEnemy(pffmpManager.FetchQueueEnemy().Id);
                    }
                }

                // Chooses the gap before the follower. Multiplayer always waits for the current
                // side's animation. Single play waits the same way when a message or marker
                // follows; otherwise it uses the side comparison below.
                mActionCnt = 0;
                if (startAction.nextAction != null)
                {
                    bool isPlayer = aObj.GetComponent<BattleCharaCommon>().IsPlayer();
                    if (GameResData.questData.isMulti) {
                        if (isPlayer) {
                            mActionNextWait = (float)ActionNext.playerWait;
                        }else{
                            mActionNextWait = (float)ActionNext.enemyWait;
                        }
                    }else{
                        if (startAction.nextAction.actionType == ActionType.message ||
                            startAction.nextAction.actionType == ActionType.multiNext ||
                            startAction.nextAction.actionType == ActionType.multiNextPlayer) {

                            if (isPlayer){
                                mActionNextWait = (float)ActionNext.playerWait;
                            }else{
                                mActionNextWait = (float)ActionNext.enemyWait;
                            }
                            break;
                        }

                        bool isNextPlayer = startAction.nextAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer() ;
                        mIsNullNext = false;

                        // A player magic combo waits for the player animation and returns without
                        // the side comparison.
                        if (isPlayer && aObj.GetComponent<PlayerChara>().IsMagicCombo()){
                            mActionNextWait = (float)ActionNext.playerWait;
                            return ;
                        }

                        // Same side: c_someActCnt ticks. It becomes a wait on the player animation
                        // when the same character acts again, or the actor id is -1, or the
                        // follower is in Meikyo, or the follower carries the countCut event.
                        if (isPlayer == isNextPlayer)
                        {
                            mActionNextWait = c_someActCnt;
  
                            if (isNextPlayer) {
                                if (startAction.positionId == startAction.nextAction.positionId || 
                                    startAction.positionId == -1) {
                                    mActionNextWait =(float)ActionNext.playerWait;
                                }

                                if (startAction.nextAction.actionObject.GetComponent<PlayerChara>().IsMeikyo()) {
                                    mActionNextWait =(float)ActionNext.playerWait;                                    
                                    Utility.Log("==========> Meikyo");
                                }

                                if (startAction.nextAction.actionArg != null &&
                                    startAction.nextAction.actionArg.eventId == (int)Effect.eEffectEventId.countCut) {
                                    mActionNextWait =(float)ActionNext.playerWait;    
                                }
                            }
                        }
                        else if (isNextPlayer) 
                        {
                            // Enemy now, player next: wait for the enemy animation.
                            mActionNextWait = (float)ActionNext.enemyWait;
                        }
                        else
                        {
                            mActionNextWait = (float)ActionNext.playerWait;
                        }
                    }
                }
                else
                {
                    // No follower: wait for the actor to finish. mIsNullNext lets Update pick a
                    // proper gap if a follower is added before then.
                    mActionNextWait = (float)ActionNext.wait;
                    mIsNullNext = true;
                }
                break;

            // Command abilities wait for the actor's action to end before the next action.
            case ActionType.commandAbility:
                startAction.isPlay = true;
                aObj.GetComponent<BattleCharaCommon>().SetCommandAbilityCommon(tObj);
                mActionCnt = 0;
                mActionNextWait = (float)ActionNext.wait;
                mIsNullNext = false;
                break;

            case ActionType.skill:
                float tOpt2 = startAction.opt;
                // Uses the same break-gauge and memento derivation as the attack case.
                tOpt2 = gobjBreakGauge.GetComponent<BreakGauge>().GetBreakNum() / 100f;
                tOpt2 *= QuestResData.memento.atkBonus / 100f;

                startAction.isPlay = true;
                aObj.GetComponent<BattleCharaCommon>().SetSkillAttackCommon(tObj, tOpt2);
                
                mActionCnt = 0;

                mActionNextWait = (float)ActionNext.wait;
                // The skill's gap is 25 ticks unless a check below turns it into a wait on the
                // player animation.
                mActionNextWait = 25f;
                mIsNullNext = false;

                // GetJumpNum is called with true here; when the returned count is above 0, the gap
                // is a wait on the player animation.
                if (aObj.GetComponent<BattleCharaCommon>().IsPlayer())
                {
                    int jNum = aObj.GetComponent<PlayerChara>().GetJumpNum(true);
                    if (jNum > 0) {
                        mActionNextWait = (float)ActionNext.playerWait;
                    }
                }

                // An enemy follower waits for the player animation.
                if (startAction.nextAction != null &&
                    startAction.nextAction.actionObject != null &&
                    !startAction.nextAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer()) {
                    mActionNextWait = (float)ActionNext.playerWait;
                }

                // Deletes the C entry in ActionPlayer, or the B entry in PreemptivePlayer and
                // JsEffectAfterAction, each together with its exec entry.
                if (GameResData.questData.isMulti)
                {
                    PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
                    if (pffmpManager.MyPhase == ePffmpPhase.ActionPlayer)
                    {
                        pffmpManager.DeleteQueuePlayerC(pffmpManager.FetchQueuePlayerC().Id);
                        pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
                    }else if (pffmpManager.MyPhase == ePffmpPhase.PreemptivePlayer || 
                        pffmpManager.MyPhase == ePffmpPhase.JsEffectAfterAction)
                    {
                        pffmpManager.DeleteQueuePlayerB(pffmpManager.FetchQueuePlayerB().Id);
                        pffmpManager.DeleteQueueExec(pffmpManager.FetchQueueExec().Id);
                    }
                }

                break;

            // Enemy phases consume one enemy queue entry for the special attack.
            case ActionType.exAttack:
                if (GameResData.questData.isMulti)
                {
                    PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
                    if (pffmpManager.MyPhase == ePffmpPhase.ActionEnemy || 
                        pffmpManager.MyPhase == ePffmpPhase.BattleEndEnemy ||
                        pffmpManager.MyPhase == ePffmpPhase.PreemptiveEnemy)
                    {
                        pffmpManager.DeleteQueueEnemy(pffmpManager.FetchQueueEnemy().Id);
                    }
                }

                startAction.isPlay = true;
                // Special attacks always use a fixed multiplier of 1.
                aObj.GetComponent<BattleCharaCommon>().SetSpAttackCommon(tObj, 1f, startAction.actionArg);
                mActionCnt = 0;
                mActionNextWait = (float) ActionNext.wait;
                mIsNullNext = false;

                bool aIsPlayer = aObj.GetComponent<BattleCharaCommon>().IsPlayer();

                // An enemy special attack waits for the enemy animation and adds 15 ticks of
                // master delay before the next dispatch.
                if (!aIsPlayer)
                {
                    mActionNextWait = (float) ActionNext.enemyWait;
                    mMasterWaitCnt = 15f;
                }

                break;
        }
    }

    /// <summary>
    /// Precondition: startAction must not be null. The old head's slot is freed for reuse and
    /// unlinked. Because IsPlayAction is true while any head exists, turn end can only start from
    /// here when the queue is empty and QuestMain is in its end phase.
    /// </summary>
    private void SetNextAction()
    {
        startAction.isPlay = false;
        startAction.isActive = false;
        Action work = startAction;
        startAction = startAction.nextAction;
        work.nextAction = null;
        if (!IsPlayAction() && gobjQuestMain.GetComponent<QuestMain>().IsPhaseEndPhase())
        {
            SetEndPhase();
        }
        else if (startAction == null) {
            // The queue is empty but QuestMain is not ending the phase, or something is still
            // playing: just go idle.
            mIsActive = false;
            mIsActiveReq = false;
            mMasterWaitCnt = 0f;
        }
    }

    /// <summary>
    /// Starts turn end. With endCheck and mIsPlayEndPhase set, it only clears an idle empty queue's
    /// activity and returns. CheckEnemyEnd passes false to bypass that guard.
    /// </summary>
    public void SetEndPhase(bool endCheck = true)
    {
        if (mIsPlayEndPhase && endCheck) {
            if (startAction == null && mIsActive) {
                 mIsActive = false;
                 mIsActiveReq = false;
                 mMasterWaitCnt = 0f;
            }
            return ;
        }

        // In multiplayer, turn end may only start in the BattleEndEnemy phase.
        if (GameResData.questData.isMulti)
        {
            ePffmpPhase tPhase = PffmpManager.GetPffmpManager().MyPhase;
            if (tPhase != ePffmpPhase.BattleEndEnemy)
            {
                return ;
            }
        }

        // Marks turn end as started and clears the head. A machine already at the enemy stage is
        // left to finish.
        mIsPlayEndPhase = true;
        gobjEnemy.GetComponent<EnemyController>().SetScene(false);
        mIsActive = false;
        mIsActiveReq = false;
        mActionNextWait = 0f;
        startAction = null;
        if (mTurnEndStat == eEndPhase.enemy) {
            return ;
        }
        
        mTurnEndStat = eEndPhase.none;
        // Heal = turnHeal × party heal rate × leader rate + cura. For example, 100 × 1.2 × 1.5 +
        // 50 = 230, truncated into mRegenerateNum, and the machine enters at start.
        float hpUp = AbilityState.GetStateValue(true, Define.eAbilityEffectType.turnHeal);
        hpUp *= QuestResData.partyBonus.healRate ;
        hpUp *= LeaderSkill.GetRate(Define.eLeaderSkillOut.lo017_RecoveryUp);
        hpUp += AbilityState.GetStateValue(true, Define.eAbilityEffectType.whiteMagicCura);
        if (hpUp > 0.0f)
        {
            BreakGauge.SetGaugeEnable(false);
            mRegenerateNum = (int)hpUp;
            mTurnEndStat = eEndPhase.start;
        }else if (AbilityState.IsActiveState(true, Define.eAbilityEffectType.aerialHeal))
        {
            // With no numeric heal but an aerial heal active, regeneration is skipped and the
            // machine goes straight to waiting on the premium skill.
            BreakGauge.SetGaugeEnable(false);
            mRegenerateNum = 1000;
            gobjPlayer.GetComponent<PlayerCharaController>().PlayAerialHeal();
            mTurnEndStat = eEndPhase.cosmosRegenerate;
        }else{
            mTurnEndStat = eEndPhase.playerSkill;
        }
    }

    /// <summary>
    /// Marks a multiplayer wave as won outside the turn-end machine. Update advances it one second
    /// later.
    /// </summary>
    public void SetMultiClear() {
        mIsNext = true;
        // The wave ends without a turn end, and the queues were emptied with it: what is left of
        // this client's actions goes, and the next turn's TurnEndUpdate goes on from here.
        ResetStack();
        // Stops the turn-end machine and blocks it from restarting this phase.
        mIsPlayEndPhase = true;
        mIsActive = false;
        mTurnEndStat = eEndPhase.none;
    }

    public void OutCharacter()
    {
        gobjPlayer.GetComponent<PlayerCharaController>().OutCharacter();
    }

    /// <summary>
    /// Returns false after starting turn end when the end phase has not been played yet, so the
    /// caller should call again later. An Endless resume skips this check.
    /// </summary>
    public bool TurnEndUpdate(bool isEndlessResume = false)
    {
        if (!isEndlessResume && !mIsPlayEndPhase) {
            SetEndPhase();
            return false;
        }

        gobjPlayer.GetComponent<PlayerCharaController>().TurnEndUpdate();
        gobjEnemy.GetComponent<EnemyController>().TurnStateUpdate();

        return true;
    }

    /// <summary>
    /// Activation is refused when the queue is empty, and activity is cleared in that case. It is
    /// also refused when already active. Otherwise a 30-tick default gap is set if none is pending,
    /// plus 15 master ticks.
    /// </summary>
    public bool SetActive(bool isActive)
    {
        if (isActive && startAction == null)
        {
            mIsActive = false;
            mMasterWaitCnt = 0f;
            return false;
        }

        if (mIsActive && isActive) {
            return false;
        }
        
        mIsActive = isActive;
        if (mActionNextWait == 0f) {
            mActionNextWait = c_defaultWait;
        }
        mMasterWaitCnt = 15f;

        return true;
    }

    public void SetBattleEnemy()
    {
        gobjEnemy.GetComponent<EnemyController>().AddTurn();        
        gobjEnemy.GetComponent<EnemyController>().SetBattleStart();
    }
    /// <summary>
    /// Activation is deferred to Update. With nullCheck, the request is dropped at once if the
    /// queue is empty, but the enemy scene flag is still set.
    /// </summary>
    public void SetActiveReq(bool isEnemyScene = true, bool nullCheck = true)
    {
        mIsActiveReq = true;
        if (isEnemyScene)
        {
            gobjEnemy.GetComponent<EnemyController>().SetScene(true);
        }
        // Without nullCheck, the request survives an empty queue, and the activation step in
        // Update then goes to SetEndPhase.
        if (nullCheck && startAction == null)
        {
            mIsActiveReq = false;
        }
    }

    /// <summary>
    /// True while anything could still change the queue or hold play. The result is false only when
    /// every listed check is clear, including an empty queue and a stopped turn-end machine.
    /// </summary>
    public bool IsPlayAction()
    {
        if (gameObject.GetComponent<BattleMsg>().IsProcStop()) {
            return true;
        }
        if (!gobjQuestMain.GetComponent<QuestMain>().IsStart())
        {
            return true;
        }
        if (gobjEnemy.GetComponent<EnemyController>().mIsEndFast)
        {
            return true;
        }
        if (gobjEnemy.GetComponent<EnemyController>().IsAddingWait())
        {
            return true;
        }
        if (gobjEnemy.GetComponent<EnemyController>().IsDeadRevival())
        {
            return true;
        }
        if (gobjPlayer.GetComponent<PlayerCharaController>().IsPlayerAbilityActive())
        {
            return true;
        }
        if (gobjPlayer.GetComponent<PlayerCharaController>().IsPlayerSkillActive())
        {
            return true;
        }
        if (gobjPlayer.GetComponent<PlayerCharaController>().IsPremiumSkillActive())
        {
            return true;
        }
        if (mTurnEndStat != eEndPhase.none)
        {
            return true;
        }
        if (startAction != null)
        {
            return true;
        }
        return false;
    }

    public bool IsAction() {
        if (startAction != null) {
            return true;
        }

        return false;
    }

    public bool CheckEnemyEndFast()
    {
        return gobjEnemy.GetComponent<EnemyController>().mIsEndFast;
    }

    public bool CheckEnemyEndFastOrEndAction()
    {
        return gobjEnemy.GetComponent<EnemyController>().IsLiveFastOrNotEndAction();
    }

    public void CheckEnemyLife()
    {
        gobjEnemy.GetComponent<EnemyController>().AttackEndLifeCheck();
    }

    /// <summary>
    /// Lets other components put an ActionNext code into the wait. The next Update pass then waits
    /// on that condition.
    /// </summary>
    public void SetWaitStatus(ActionNext next) {
        mActionNextWait = (float)next;
    }

    /// <summary>
    /// Runs once per wave, because Update stops calling it after mIsEnemyEnd is set. It credits gil
    /// and six element drops, removes pending player actions and unlocked followers, then forces
    /// turn end past the mIsPlayEndPhase guard.
    /// </summary>
    public bool CheckEnemyEnd()
    {
        if (gobjEnemy.GetComponent<EnemyController>().mIsEnd)
        {
            QuestResData.battleDropTmp.gil += GameResData.questBattleData[mNowBattleId].gil;
            for (int i = 0; i < 6; i++)
            {
                QuestResData.battleDropTmp.element[i] += GameResData.questBattleData[mNowBattleId].element[i];
            }
            // Must come before ResetStackNoLock: it pops player actions from the head and clears
            // the player entry list before the followers are trimmed.
            SkipPlayerAction();

            mIsEnemyEnd = true;
            ResetStackNoLock();
            SetEndPhase(false);
            gobjBreakGauge.GetComponent<BreakGauge>().SetBreakActive(false);
            gameObject.GetComponent<BattleMain>().MainInputEnd();
            gobjPlayer.GetComponent<PlayerCharaController>().CheckEndPremium();
            // -1 is stored in the resume bgmId once the wave's enemies are beaten.
            QuestResData.resumeBattle.bgmId = -1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Queues an action right after the head rather than at the tail. An empty queue falls back to
    /// EntryAction. The isFirst parameter isn't read.
    /// </summary>
    public void InsertAction(GameObject actObj,
                             GameObject tagObj,
                             ActionType type, 
                             float optNum, 
                             bool isFirst,
                             ActionArg actionArg = null,
                             bool isLock = false)
    {
        ActionArg arg;
        if (actionArg == null)
        {
            arg = new ActionArg();
            arg.targetObject = tagObj;
        }
        else
        {
            arg = actionArg;
        }

        if (startAction == null)
        {
            EntryAction(actObj, tagObj, type, optNum, arg, isLock);
        }
        else
        {
            // Takes the first free slot. If all 50 slots are taken, nothing is added.
            for (int i = 0; i < c_actionMax; i++)
            {
                if (actionList[i].isActive) {
                    continue ;
                }

                actionList[i].id = i;
                actionList[i].actionObject = actObj;
                actionList[i].targetObject = tagObj;
                actionList[i].actionType = type;
                actionList[i].isActive = true;
                actionList[i].isPlay = false;
                actionList[i].opt = optNum;
                actionList[i].actionArg = arg;
                actionList[i].isLock = isLock;

                // An undispatched, unlocked head is pushed back and the new action becomes the
                // head. Otherwise the action goes right after the head, and it becomes the tail
                // when the head was last.
                if (!startAction.isPlay && !startAction.isLock)
                {
                    actionList[i].nextAction = startAction;
                    startAction = actionList[i];
                }
                else
                {
                    actionList[i].nextAction = startAction.nextAction;
                    if (startAction.nextAction == null) {
                        lastAction = actionList[i];
                    }
                    startAction.nextAction = actionList[i];
                }
                
                // Events and actor-less actions get positionId -1, which the same-side check in
                // Update treats like the same character.
                if (actObj != null && type != ActionType.eventAction)
                {
                    int jobId = actObj.GetComponent<BattleCharaCommon>().GetJobId();
                    int charaId = actObj.GetComponent<BattleCharaCommon>().GetCharacterId();
                    actionList[i].jobId = jobId;
                    actionList[i].positionId = charaId;
                }else{
                    actionList[i].jobId = 0;
                    actionList[i].positionId = -1;
                }

                // Messages keep the current wait.
                if (type == ActionType.message) {
                    return ;
                }

                // When the new action has just become the head, both sides are the same actor, so
                // the wait becomes c_someActCnt.
                bool actPlayer = startAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer();
                bool isNextPlayer = actionList[i].actionObject.GetComponent<BattleCharaCommon>().IsPlayer();
                mIsNullNext = false;
                
                if (actPlayer == isNextPlayer) {
                    mActionNextWait = c_someActCnt;
                }else if (isNextPlayer) {
                    mActionNextWait = (float)ActionNext.enemyWait;
                }else{
                    mActionNextWait = (float)ActionNext.playerWait;
                }

                return ;
            }
        }
    }

    /// <summary>
    /// Appends an action at the tail. An empty queue always reuses slot 0 as both head and tail.
    /// Otherwise the first free slot is linked after lastAction.
    /// </summary>
    public void EntryAction(GameObject actObj, 
        GameObject tagObj, 
        ActionType type, 
        float optNum, 
        ActionArg actionArg = null,
        bool isLock = false)
    {
        ActionArg arg;
        if (actionArg == null)
        {
            arg = new ActionArg();
            arg.targetObject = tagObj;
        }
        else
        {
            arg = actionArg;
        }

        if (startAction == null)
        {
            actionList[0].id = 0;
            actionList[0].actionObject = actObj;
            actionList[0].targetObject = tagObj;
            actionList[0].actionType = type;
            actionList[0].isActive = true;
            actionList[0].isPlay = false;
            actionList[0].nextAction = null;
            actionList[0].opt = optNum;
            actionList[0].actionArg = arg;
            actionList[0].isLock = isLock;

            startAction = lastAction = actionList[0];

            if (actObj != null && type != ActionType.eventAction)
            {
                int jobId = actObj.GetComponent<BattleCharaCommon>().GetJobId();
                int charaId = actObj.GetComponent<BattleCharaCommon>().GetCharacterId();
                actionList[0].jobId = jobId;
                actionList[0].positionId = charaId;
            }else{
                actionList[0].jobId = 0;
                actionList[0].positionId = -1;
            }
            // A fresh player head waits for the player animation; any other fresh head may start
            // at once.
            mActionNextWait = 0f;
            if (actionList[0].actionObject != null &&
                actionList[0].actionObject.GetComponent<BattleCharaCommon>().IsPlayer())
            {
                mActionNextWait = (float)ActionNext.playerWait;
            }
        }
        else
        {
            int resetSetId = -1;
            for (int i = 0; i < c_actionMax; i++)
            {
                if (actionList[i].isActive) {
                    continue ;
                }
                actionList[i].id = i;
                actionList[i].actionObject = actObj;
                actionList[i].targetObject = tagObj;
                actionList[i].actionType = type;
                actionList[i].isActive = true;
                actionList[i].isPlay = false;
                actionList[i].nextAction = null;
                actionList[i].opt = optNum;
                actionList[i].actionArg = arg;
                actionList[i].isLock = isLock;
                lastAction.nextAction = actionList[i];
                lastAction = actionList[i];
                resetSetId = i;

                if (actObj != null && type != ActionType.eventAction)
                {
                    int jobId = actObj.GetComponent<BattleCharaCommon>().GetJobId();
                    int charaId = actObj.GetComponent<BattleCharaCommon>().GetCharacterId();
                    actionList[i].jobId = jobId;
                    actionList[i].positionId = charaId;
                }else{
                    actionList[i].jobId = 0;
                    actionList[i].positionId = -1;
                }
                break;
            }
            // No free slot was found, so the action is dropped and only logged.
            if (resetSetId == -1) {
                Utility.Log("over:" + startAction.id + " isActive:" + startAction.isActive +
                            " wait" + mActionNextWait);
            }
        }
    }

    public void AddAttackCount(int count)
    {
        gobjEnemy.GetComponent<EnemyController>().AddAttackCount(count);
    }

    public void AddCACount(int count)
    {
        gobjPlayer.GetComponent<PlayerCharaController>().SetCommandAbilityPoint(count);
    }

    /// <summary>
    /// Frees every slot and clears the head, tail and all activity state.
    /// </summary>
    public void ResetStack()
    {
        startAction = null;
        for (int i = 0; i < c_actionMax; i++)
        {
            ResetId(i);
        }
        lastAction = null;
        mIsActive = false;
        mIsActiveReq = false;
        mMasterWaitCnt = 0f;
    }

    /// <summary>
    /// Unlinks every follower. The head is kept only if it has already been dispatched, and the
    /// tail then points to the head, or is null.
    /// </summary>
    public void ResetAll()
    {
        if (startAction == null)
        {
            return ;
        }

        startAction.nextAction = null;

        if (!startAction.isPlay)
        {
            startAction = null;
        }
        lastAction = startAction;
        mMasterWaitCnt = 0f;
    }

    /// <summary>
    /// Acts only when the head is the last queued action. That action is freed and activity stops.
    /// </summary>
    public void ResetDeadRevialEnd()
    {
        if (startAction == null) {
            return ;
        }

        if (startAction.nextAction != null) {
            return ;
        }

        startAction.isPlay = false;
        startAction.isActive = false;
        startAction = null;
        mMasterWaitCnt = 0f;
        mIsActive = false;
        mIsActiveReq = false;
        mMasterWaitCnt = 0f;
    }
    

    /// <summary>
    /// Returns a slot to its default state. nextAction is cleared so the predecessor searches below
    /// no longer find it.
    /// </summary>
    private void ResetId(int id)
    {
        actionList[id].isActive = false;
        actionList[id].id = id;
        actionList[id].actionObject = null;
        actionList[id].targetObject = null;
        actionList[id].actionType = ActionType.attack;
        actionList[id].isActive = false;
        actionList[id].isPlay = false;
        actionList[id].nextAction = null;
        actionList[id].opt = 0f;
        actionList[id].isLock = false;
    }

    /// <summary>
    /// Removes the undispatched queued actions of one enemy character that carry the given event
    /// id; messages are kept. A slot's predecessor is found by scanning the pool for the slot whose
    /// nextAction has this id, which is then relinked past it.
    /// </summary>
    public void ResetEnemyActionList(int charId, Enemy.eEnemyEvent eventType)
    {
        for (int i = 0; i < actionList.GetLength(0); i++)
        {
            if (!actionList[i].isActive)
            {
                continue;
            }

            if (actionList[i].actionObject == null)
            {
                continue;
            }
            BattleCharaCommon pChara = actionList[i].actionObject.GetComponent<BattleCharaCommon>();
            if (pChara.IsPlayer())
            {
                continue;
            }

            if (pChara.GetCharacterId() != charId)
            {
                continue;
            }

            if (actionList[i].isPlay) {
                continue;
            }

            if (actionList[i].actionArg == null)
            {
                continue;
            }

            if (actionList[i].actionArg.eventId != (int)eventType)
            {
                continue;
            }

            if (actionList[i].actionType == ActionType.message)
            {
                continue;
            }


            int nextPlayerId = -1;
            for (int j = 0; j < actionList.GetLength(0); j++)
            {
                if (actionList[j].nextAction == null)
                {
                    continue;
                }
                
                if (actionList[j].nextAction.id != i)
                {
                    continue;
                }
                nextPlayerId = j;
                break;
            }
            if (nextPlayerId != -1)
            {
                actionList[nextPlayerId].nextAction = actionList[i].nextAction;
            }

            // Removing the head makes its follower the head. Removing the tail makes the
            // predecessor the tail, or null when there is none.
            if (startAction != null && startAction.id == i)
            {
                startAction = actionList[i].nextAction;
            }

            if (lastAction != null && lastAction.id == i)
            {
                if (nextPlayerId != -1)
                {
                    lastAction = actionList[nextPlayerId];
                }
                else
                {
                    lastAction = null;
                }
            }

            if (startAction != null && lastAction != null && 
                startAction.id == lastAction.id && startAction.id == i)
            {
                startAction = null;
            }

            ResetId(i);
        }
    }

    /// <summary>
    /// Removes queued actions by filter: type (max matches any), character and side (charId -1
    /// matches any), and operation index (-1 matches any). Unlike ResetEnemyActionList, dispatched
    /// entries are also removed. For example, (true, 3, max, -1) removes every action of player
    /// character 3.
    /// </summary>
    public void ResetActionList(bool isPlayer, int charId, ActionType type, int opIndex)
    {
        for (int i = 0; i < actionList.GetLength(0); i++)
        {
            if (!actionList[i].isActive)
            {
                continue;
            }

            if (type != ActionType.max && actionList[i].actionType != type) {
                continue;
            }

            if (charId != -1)
            {
                if (actionList[i].actionObject == null)
                {
                    continue;
                }
                BattleCharaCommon pChara = actionList[i].actionObject.GetComponent<BattleCharaCommon>();
                if (pChara.GetCharacterId() != charId)
                {
                    continue;
                }

                if (isPlayer && !pChara.IsPlayer())
                {
                    continue;
                }

                if (!isPlayer && pChara.IsPlayer())
                {
                    continue;
                }
            }

            if (opIndex != -1)
            {
                if (actionList[i].actionArg == null)
                {
                    continue;
                }

                if (actionList[i].actionArg.operationIndex != opIndex)
                {
                    continue;
                }
            }

            // Relinking works as in ResetEnemyActionList: the predecessor takes this slot's
            // follower, and the head and tail are moved past the slot before it is freed.
            int nextPlayerId = -1;
            for (int j = 0; j < actionList.GetLength(0); j++)
            {
                if (actionList[j].nextAction == null)
                {
                    continue;
                }

                if (actionList[j].nextAction.id != i)
                {
                    continue;
                }
                nextPlayerId = j;
                break;
            }
            if (nextPlayerId != -1)
            {
                actionList[nextPlayerId].nextAction = actionList[i].nextAction;
            }

            if (startAction != null && startAction.id == i)
            {
                startAction = actionList[i].nextAction;
            }

            if (lastAction != null && lastAction.id == i)
            {
                if (nextPlayerId != -1)
                {
                    lastAction = actionList[nextPlayerId];
                }
                else
                {
                    lastAction = null;
                }
            }

            if (startAction != null && lastAction != null && 
                startAction.id == lastAction.id && startAction.id == i)
            {
                startAction = null;
            }

            ResetId(i);
        }
    }  

    /// <summary>
    /// Keeps only continueLock actions, plays the defeat on both sides, turns the collider back on
    /// and starts game over.
    /// </summary>
    public void PlayerLose()
    {
        ResetStackContinue();
        mIsActive = false;
        gobjPlayer.GetComponent<PlayerCharaController>().SetDie();
        gobjEnemy.GetComponent<EnemyController>().PlayerDie();
        BoxColliderEnable(true);
        gobjQuestMain.GetComponent<QuestMain>().SetGameOver();
        QuestResData.battleTurn = 0;
    }

    public void PlayerLoseMulti() {
        gobjPlayer.GetComponent<PlayerCharaController>().SetDie();
    }

    /// <summary>
    /// Unlinks every queued follower whose actor has been disabled, except the current head. Each
    /// removed slot is freed, and its predecessor becomes the tail when it was last.
    /// </summary>
    public void DeadCheck() {

        for (int i = 0; i < c_actionMax; i++)
        {
            if (!actionList[i].isActive) {
                continue;
            }

            if (actionList[i].nextAction == null) {
                continue;
            }

            if (actionList[i].nextAction.actionObject == null)
            {
                continue;
            }

            bool bEnable = actionList[i].nextAction.actionObject.GetComponent<BattleCharaCommon>().mIsEnable;

            if (bEnable)
            {
                continue;
            }

            if (startAction == actionList[i].nextAction)
            {
                continue;
            }

            Action work = actionList[i].nextAction;
            
            if (work.nextAction == null) {
                lastAction = actionList[i];
            }
            actionList[i].nextAction = work.nextAction;
            ResetId(work.id);
        }
    }

    /// <summary>
    /// Replaces any pending wait or code with 1 tick, so the queue resumes on the next frame.
    /// </summary>
    public void FeverEnd() {
        if (startAction != null) {
            mActionNextWait = 1f;
        }
    }

    /// <summary>
    /// Queues the player's actions for the turn. Then, in multiplayer, it adds network entries and
    /// a closing marker, or ends this client's phase when nothing was entered; in single play the
    /// enemies queue their attacks. Finally it activates play, falling to turn end on an empty
    /// queue.
    /// </summary>
    public void EntryCharacterAll()
    {
        bool enable = gobjPlayer.GetComponent<PlayerCharaController>().EntryBattleAll();

        if (GameResData.questData.isMulti)
        {
            PffmpManager pffNet = PffmpManager.GetPffmpManager();
            int myID = pffNet.myPlayerID;

            if (enable)
            {
                // One C entry per attack queued, as each attack takes one; the marker takes the last.
                for (Action a = startAction; a != null; a = a.nextAction) if (a.actionType == ActionType.attack) pffNet.AddQueuePlayerC(myID, ePffmpAction.Normal, PhotonTargets.AllViaServer);
                BattleCommon.EntryBattleController(null, null, 
                    BattleController.ActionType.multiNextPlayer, 1f, null, false);
                pffNet.AddQueuePlayerC(myID, ePffmpAction.Normal, PhotonTargets.AllViaServer);
            }else{
                // No player entry was made, so this client's part of the phase ends at once.
                pffNet.ClearActiveClient();
                pffNet.SetPhaseEnd(myID);
            }

        }else{
            gobjEnemy.GetComponent<EnemyController>().EntryAttackTurnList();
        }

        SetActive(true);
        // Nothing was queued by either side, so turn end starts directly.
        if (startAction == null)
        {
            SetEndPhase();
        }
    }

    /// <summary>
    /// The collider on this object is turned off while a wave is fought and back on between waves
    /// and on defeat.
    /// </summary>
    public void BoxColliderEnable(bool enable)
    {
        gameObject.GetComponent<BoxCollider>().enabled = enable;
    }

    public void ResetEnemyGauge()
    {
        gobjEnemy.GetComponent<EnemyController>().ResetGauge(true);
    }

    public bool IsMsgProcStop() {
        return gameObject.GetComponent<BattleMsg>().IsProcStop();
    }

    /// <summary>
    /// Resets the scene mid-battle: closes the message, keeps only continueLock actions and resets
    /// both sides. The next turn end then skips the enemy operations, and play resumes if anything
    /// survived.
    /// </summary>
    public void ResetScene(bool hpRec, bool isResetState = true)
    {
        MsgWindow.EndMessage();
        ResetStackContinue();
        gobjPlayer.GetComponent<PlayerCharaController>().ResetState(hpRec, isResetState);
        gobjEnemy.GetComponent<EnemyController>().ResetAction();
        BoxColliderEnable(false);
        mIsEnemyEndPhaseSkip = true;

        if (startAction != null)
        {
            mIsActive = true;
        }
    }

    /// <summary>
    /// Forwards to SetDamageAll with only the damage argument set. The next two methods set only
    /// the rate, or only the final flag.
    /// </summary>
    public void SetEnemyDamage(int damage)
    {
        gobjEnemy.GetComponent<EnemyController>().SetDamageAll(damage, 0, false);
    }

    public void SetEnemyDamageRate(int rate)
    {
        gobjEnemy.GetComponent<EnemyController>().SetDamageAll(0, rate, false);
    }

    public void SetEnemyDead()
    {
        gobjEnemy.GetComponent<EnemyController>().SetDamageAll(0, 0, true);
    }

    /// <summary>
    /// Credits the exp of every remaining wave after the current one. A wave's enemy list ends at
    /// the first -1 or after six entries. mQuestOfs then points to the last wave, so the next
    /// advance clears the quest; for example, with 5 waves at mQuestOfs 1, waves 2 to 4 are counted
    /// and mQuestOfs becomes 4.
    /// </summary>
    public void SetClear()
    {
        for (int i = mQuestOfs + 1; i < GameResData.questData.battleIdSet.Length; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                if (GameResData.questBattleData[i].enemyId[j] == -1) {
                    break;
                }
                int enemyId = GameResData.questBattleData[i].enemyId[j];

                GameResData.QuestMonsterParam monster = GameResData.questMonsterDataList[enemyId];
                QuestResData.battleDropTmp.exp += monster.exp;
            }
        }
        mQuestOfs = GameResData.questData.battleIdSet.Length - 1;
        
        Utility.Log("TotalExp : " + QuestResData.battleDropTmp.exp);
    }

    public void SetExaEnemyInOut(bool isIn)
    {
        gobjEnemy.GetComponent<EnemyController>().SetEnemyInOut(isIn);
    }

    public bool IsCaPlay()
    {
        bool isPlay = gobjPlayer.GetComponent<PlayerCharaController>().IsCaPlay();

        return isPlay;
    }

    /// <summary>
    /// Also clears the enemy end-phase skip, so the next turn end runs the enemy operations.
    /// </summary>
    public void SkillNext()
    {
        gameObject.GetComponent<BattleMain>().SingCheck();
        gobjPlayer.GetComponent<PlayerCharaController>().SkillNext();
        mIsEnemyEndPhaseSkip = false;
    }
    
    /// <summary>
    /// Lets the next SetEndPhase call start turn end again.
    /// </summary>
    public void NextPhaseInit()
    {
        mIsPlayEndPhase = false;
    }

    public void ExaSkillReset() {
        gobjPlayer.GetComponent<PlayerCharaController>().ExaSkillReset();
        gobjEnemy.GetComponent<EnemyController>().SkillReset();
    }

    public void AddPaintCount()
    {
        gobjEnemy.GetComponent<EnemyController>().AddPaintCount();
    }

    /// <summary>
    /// Precondition: startAction must not be null. Skips the current wait and moves to the
    /// follower.
    /// </summary>
    public void PlayNextAction()
    {
        mActionNextWait = 0f;
        SetNextAction();
    }

    /// <summary>
    /// Drops every unlocked follower and keeps the head and the locked followers. For example,
    /// A→B→C(locked)→D becomes A→C, with C as the tail.
    /// </summary>
    private void ResetStackNoLock()
    {
        if (startAction == null)
        {
            ResetStack();
            return ;
        }

        Action work = startAction;
        while (true)
        {
            if (work.nextAction == null)
            {
                break;
            }
            if (work.nextAction.isLock)
            {
                work = work.nextAction;
            }
            else
            {
                work.nextAction.isActive = false;
                work.nextAction.isPlay = false;
                if (work.nextAction.nextAction == null)
                {
                    work.nextAction = null;
                    lastAction = work;
                    break;
                }
                work.nextAction = work.nextAction.nextAction;
            }
        }
        if (startAction == null)
        {
            ResetStack();
        }
    }

    /// <summary>
    /// Like ResetStackNoLock, but it keeps followers marked continueLock. EntryAction and
    /// InsertAction always attach an ActionArg, so actionArg can be read. For example,
    /// A(playing)→B→C(continueLock) becomes A→C.
    /// </summary>
    private void ResetStackContinue()
    {
        if (startAction == null)
        {
            ResetStack();
            return;
        }

        Action work = startAction;
        while (true)
        {
            if (work.nextAction == null)
            {
                break;
            }
            if (work.nextAction.actionArg.continueLock)
            {
                work = work.nextAction;
            }
            else
            {
                work.nextAction.isActive = false;
                work.nextAction.isPlay = false;
                if (work.nextAction.nextAction == null)
                {
                    work.nextAction = null;
                    lastAction = work;
                    break;
                }
                work.nextAction = work.nextAction.nextAction;
            }
        }

        // An undispatched head without continueLock is dropped as well; if nothing remains, the
        // whole pool is reset.
        if (!startAction.isPlay && !startAction.actionArg.continueLock)
        {
            startAction = startAction.nextAction;
        }
        if (startAction == null)
        {
            ResetStack();
        }
    }
    
    /// <summary>
    /// Clears the player entry list, then removes player actions. With actObjSkip, player heads are
    /// popped first until a message, event, marker, locked action or enemy head is reached. Then
    /// every player action deeper in the chain is unlinked.
    /// </summary>
    public void SkipPlayerAction(bool actObjSkip = true)
    {
        if (startAction == null)
        {
            return ;
        }
        gobjPlayer.GetComponent<PlayerCharaController>().EntryListReset();

        if (actObjSkip)
        {
            while (true)
            {
                if (startAction == null)
                {
                    return ;
                }
                // These types and locked heads end the popping, so markers and messages are still
                // played.
                if (startAction.actionType == ActionType.message)
                {
                    break;
                }

                if (startAction.actionType == ActionType.eventAction) {
                    break;
                }

                if (startAction.actionType == ActionType.multiNext) {
                    break;
                }

                if (startAction.actionType == ActionType.multiNextPlayer) {
                    break;
                }

                if (startAction.isLock)
                {
                    break;
                }
                GameObject aObj = startAction.actionObject;
                bool IsPlayer = aObj.GetComponent<BattleCharaCommon>().IsPlayer();
                if (IsPlayer)
                {
                    SetNextAction();
                }
                else
                {
                    break;
                }
            }
        }

        Action work = startAction;
        while (true)
        {
            if (work.nextAction == null)
            {
                break;
            }
            // Messages, events and actor-less entries are passed over and kept.
            if (work.nextAction.actionType == ActionType.message ||
                work.nextAction.actionType == ActionType.eventAction)
            {
                work = work.nextAction;
                continue;
            }
            if (work.nextAction.actionObject == null)
            {
                work = work.nextAction;
                continue;
            }
            bool IsPlayer = work.nextAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer();

            // A player follower is unlinked and its slot marked free. It becomes the tail's
            // predecessor fix-up when it was last.
            if (IsPlayer)
            {
                work.nextAction.isActive = false;
                work.nextAction.isPlay = false;
                if (work.nextAction.nextAction == null)
                {
                    work.nextAction = null;
                    lastAction = work;
                    break;
                }
                Action work2 = work.nextAction.nextAction;
                work.nextAction.nextAction = null;
                work.nextAction = work2;
            }
            else
            {
                work = work.nextAction;
            }
        }
    }

    /// <summary>
    /// Removes queued player attacks whose opt is exactly 2, starting after the head. When id is
    /// given, only actions with that positionId are removed.
    /// </summary>
    public void ResetBuffAttack(int id = -1)
    {
        if (startAction == null)
        {
            return ;
        }

        Action work = startAction;
        while (true)
        {
            if (work.nextAction == null)
            {
                break;
            }

            if (work.nextAction.actionType != ActionType.attack)
            {
                work = work.nextAction;
                continue;
            }
            if (work.nextAction.actionObject == null)
            {
                work = work.nextAction;
                continue;
            }

            if (work.nextAction.opt != 2f)
            {
                work = work.nextAction;
                continue;
            }

            bool IsPlayer = work.nextAction.actionObject.GetComponent<BattleCharaCommon>().IsPlayer();

            // A positionId mismatch is handled by treating the action as a non-player one, so it
            // is kept.
            if (id != -1 &&
                work.nextAction.positionId != id) {
                IsPlayer = false;
            }

            if (IsPlayer)
            {
                work.nextAction.isActive = false;
                work.nextAction.isPlay = false;
                if (work.nextAction.nextAction == null)
                {
                    work.nextAction = null;
                    lastAction = work;
                    break;
                }
                Action work2 = work.nextAction.nextAction;
                work.nextAction.nextAction = null;
                work.nextAction = work2;
            }
            else
            {
                work = work.nextAction;
            }
        }
    }
}
