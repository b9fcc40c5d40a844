/*
 * Runs the player side of a battle. Initialize is called repeatedly and builds and sets up up to
 * five party characters one step per call; after that, Update ticks slip damage each frame, walks
 * the end-of-turn phase machine, finishes win and death sequences, and plays the ordered chain of
 * start-of-battle job skills. The characters sit in one array indexed by party slot. Most public
 * methods loop over that array, forwarding to each slot's PlayerChara while reading and writing
 * the shared static GameResData and QuestResData records. Charge thresholds, charge counts and
 * job-skill visibility are computed here and passed to the ability panel and status UI. Extra
 * handlers serve the chocobo dungeon, exa mode and networked multi-play.
 */
using PffMultiPlay;
using UnityEngine;
using System.Collections.Generic;

//---------------------------------
/// <summary>
/// プレイヤーキャラクター制御クラス
/// </summary>
public class PlayerCharaController : MonoBehaviour
{
    /// <summary>
    /// Set to this component's GameObject at Initialize step 0. The static entry points
    /// IsMagicDisturbanceMax and SetCharacterTouch reach the live instance through it, and
    /// GameStart does nothing while it is still null.
    /// </summary>
    private static GameObject gobjThis = null;
    //state
    public static int[,]  charaDefaultPos = new int[6, 2]{{ 128, 322 }, { 128, 240 }, { 128, 158 }, { 238, 283 }, { 238, 201 }, { 238, 119 }};		//CharaDefaultPos
    public static int[]   charaCenterPos = new int[2]{ 173, 240 };		//CharaCenterPos
    /// <summary>
    /// Win and Die are set by SetWin and SetDie. Update acts on them once every character animation
    /// has ended, then puts the state back to None.
    /// </summary>
    public enum ePartyState : int
    {
        None = 0,
        Win,
        Die,
        Max,
    }
    /// <summary>
    /// Update's deadCheck step waits until this is None, so the end phase cannot move on while a
    /// win or death sequence is still pending.
    /// </summary>
    private ePartyState mNowState = ePartyState.None;
    
    /// <summary>
    /// Steps of the end-of-turn sequence in the order Update walks them: premium, debuff,
    /// deadCheck, ability, then back to none.
    /// </summary>
    public enum eEndPhaseStat : int
    {
        none = 0,
        premium,
        debuff,
        deadCheck,
        ability,
        end
    }
    
    public enum eTrapDebuff : int
    {
        ePoison = 0,
        eSleep,
        eSilence,
        eDark,
        eDamage,
    }
    
    /// <summary>
    /// Camera handed to the hissatu input prefab when SetHissatuInput activates it.
    /// </summary>
    [SerializeField] public Camera hissatuCamera;
	//---------------------------------
    [SerializeField] public GameObject  gobjAttrCharaController; //アトリビュートキャラクター制御クラスオブジェクト
    [SerializeField] public GameObject gobjAbiStateController;   //アビリティステート制御クラスオブジェクト
    [SerializeField] public GameObject  gobjMagicComboController; //マジックコンボ制御クラスオブジェクト
    [SerializeField] public GameObject gobjSupportController;    //エクササポート制御クラスオブジェクト
    [SerializeField] public GameObject gobjHpController;         //HP制御クラスオブジェクト
    [SerializeField] public GameObject  gobjPotionEffect;         //回復剤制御クラスオブジェクト
    [SerializeField] public GameObject gobjOtherParty; //他パーティーのキャラクターオブジェクト
    /// <summary>
    /// Indexed by party slot. Slot 0 is the template's own child object and slots 1 to 4 are
    /// clones. After Initialize step 10, every disabled slot holds null, which is why most loops
    /// here skip null entries.
    /// </summary>
    private GameObject[]                gobjChara;        //プレイヤーキャラクターオブジェクト
    /// <summary>
    /// Template whose child PlayerChara becomes slot 0. CopyCharacter instantiates it again for
    /// every other enabled slot, under the same parent.
    /// </summary>
    [SerializeField] public GameObject gobjCopyBase;   //クローン元オブジェクト
    [SerializeField] public GameObject gobjCharaWindow; //キャラ詳細ウィンドウ制御オブジェクト
    [SerializeField] public GameObject gobjBattleMain; //バトルメイン制御オブジェクト
    [SerializeField] public GameObject gobjBreakGauge; //ブレイクゲージ制御オブジェクト
    [SerializeField] public GameObject gobjAbilityPanel; //アビリティパネル制御オブジェクト
    [SerializeField] public GameObject gobjShareAbility; //アビリティ演出制御オブジェクト
    /// <summary>
    /// Characters queued to attack this turn. GetEnargyCharacter adds to it, SetBattlePhaseStart
    /// and EntryBattleAll read it, and the turn and reset paths clear it. Initialize replaces it
    /// with a new empty list on every call.
    /// </summary>
    [SerializeField] public List<GameObject> gobjEntryList;    //出撃エントリーリスト
    // Goojoの必殺技
    [SerializeField] public GameObject gobjPremiumInputParent;
    /// <summary>
    /// Each input prefab field is filled at most once, at step 10, when an enabled character has
    /// the matching job id. It starts inactive and stays null otherwise, which is why the Get
    /// methods return -1 while it is missing.
    /// </summary>
    private GameObject gobjHissatuInput;
    // 白兵戦兵士
    private GameObject gobjButigireInput;
    // 忍者
    private GameObject gobjNinjutsuInput;
    // ちびマテウス
    private GameObject gobjJobChangeInput;
    // ネロ
    private GameObject gobjGrandTrineInput;
    // トータルイクリプス
    private GameObject gobjViolentInput;
	// Mutsuki（ムツキ）の特殊攻撃
	private GameObject gobjMutsukiBombInput;
    
    /// <summary>
    /// Shown by SetDeathUpdate; hidden again by Start and ContinueState.
    /// </summary>
    [SerializeField] public GameObject gobjDeathEffect;   //死亡時エフェクト
    [SerializeField] public GameObject gobjQuestMain ;
    
    //prev
    private int playerNum = 5;
    /// <summary>
    /// -1 means no character has sortied this turn. SetCharacter records the first character that
    /// can act, and SetBattlePhaseStart tells each character whether it holds the first or the last
    /// place.
    /// </summary>
    private int mFirstSetId  = 0;	//行動順の始めのプレイヤーインデックス
    /// <summary>
    /// Id of the most recent character that could act when SetCharacter sortied it.
    /// GetLastMemberObject returns null while this is -1.
    /// </summary>
    private int mLastSetId = 0; //前衛で2番目に出撃したプレイヤーインデックス
    /// <summary>
    /// Number of characters that could act when sortied this turn. It is copied into
    /// QuestResData.attackNum and reset at turn end.
    /// </summary>
    private int mSetNum = 0;	//出撃を何番目に出撃したか
    /// <summary>
    /// Index of the next Initialize step. Values 0 to 10 run a step; anything above 10 means
    /// initialization is finished.
    /// </summary>
    private int mInitializeStep = 0;
    private bool mIsBattlePhase = false;
    private bool mIsGameActive = false;
    /// <summary>
    /// Set by SetRevival. The next ResetDebuff inside a chocobo dungeon then keeps status ailments,
    /// and ResetDebuff clears this flag in every case.
    /// </summary>
    private bool mIsRevivalContinue = false;
    /// <summary>
    /// Set by AllDown and consumed by the next EntryBattleAll, which then returns false once and
    /// clears it.
    /// </summary>
    private bool mIsAllDown = false;
    /// <summary>
    /// Number of extra haste rounds EntryBattleAll queued. HasteEnable counts one down, and
    /// IsHasteCheck reports whether any are left.
    /// </summary>
    private int mPremHesteNum = 0;
    /// <summary>
    /// Once QuestClear sets this outside exa mode, Update stops slip damage, the per-frame
    /// equipment checks and the leader-skill HP update.
    /// </summary>
    private bool mIsClear = false;
    /// <summary>
    /// Records whether the HP-and-buff leader skill rate was last seen above 1. UpdateHpAndBuffLs
    /// acts only when the rate crosses that value.
    /// </summary>
    private bool mIsHpUpLs = false;

    /// <summary>
    /// Current step of the end-phase machine in Update. SetEndPhase and ResetState start it at
    /// premium.
    /// </summary>
    private eEndPhaseStat mEndPhaseStat = eEndPhaseStat.none;
    
    /// <summary>
    /// Id of the character whose skill paused the break gauge and timer. Only EndSkillAbility for
    /// that same id resumes them.
    /// </summary>
    private int mStopGaugeId = -1;
    private bool mIsPlaySummonAbility = false;
    
    
// バトルスキル一括処理
    private bool mIsStartInterrupt = false; // バトルスキル途中に敵行動:インターラプト
    /// <summary>
    /// True while Update runs the start-of-battle skill chain. StartFirstSkill sets it; the chain's
    /// End step or a party death clears it.
    /// </summary>
    private bool mSkillActive = false;
    /// <summary>
    /// Start-of-battle skill issued most recently. Each case in Update is named after the skill
    /// already issued and issues the next one.
    /// </summary>
    private QuestDefine.eBattleStartSkill mSkillPlayState;
    /// <summary>
    /// Slip damage settings used by Update: whether slip damage is active, the damage per tick, the
    /// tick interval in 1/60-second units and the elapsed count in the same units.
    /// </summary>
    private bool mIsSlipActive = false;
    private int  mSlipDamage;
    private int  mSlipCountMax;
    private float mSlipCount = 0f;
    
    /// <summary>
    /// Makes IsIntrrupt start the battle controller only once per interruption. Update clears it
    /// when the controller is no longer active.
    /// </summary>
    private bool mIntrruptCheck;
    
// 歌スキル用変数
    private enum eSingStat : int
    {
        none = 0,
        inWait,
        singWait,
        singAct,
        outWait,
        endWait,
        max
    }
    /// <summary>
    /// SingInit starts this at inWait, or at max when nobody can sing. SingAction then moves it
    /// through singWait and singAct to outWait.
    /// </summary>
    private eSingStat mSingStat;
    /// <summary>
    /// Frame countdown between successive singers. mSingMsgOfs, next to it, is the next party slot
    /// to examine and is shared by the start sequence and the message sequence.
    /// </summary>
    private float mSingWaitCnt;
    private int   mSingMsgOfs;
    /// <summary>
    /// Frames left before SingMsgAction shows the next sing message.
    /// </summary>
    private float mSingMsgCnt;
    
// 詐術スキル用変数
    private enum eStealStat : int
    {
        none = 0,
        otherOut,
        inWait,
        sheafAct,
        setWindow,
        endWait,
        max
    }
    /// <summary>
    /// StealInit starts this at otherOut when an enabled character has the steal skill, otherwise
    /// at max. StealAction then advances it step by step.
    /// </summary>
    private eStealStat mStealStat;
    private float mStealWaitCnt;
    /// <summary>
    /// Index into QuestResData.stealItem of the next steal message to show.
    /// </summary>
    private int mStealMsgCnt;

    //4PROJECT-CHOCOBODUNGEON
    public void ChocoboBattleStartInit()
    {
        // Only enabled slots are touched; disabled slots may hold null after initialization.
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[i].enable ) continue;
            gobjChara[i].GetComponent<PlayerChara>().ChocoboBattleStartInit();
        }
    }
    
    /// <summary>
    /// Brings each enabled character onto the field. LowCharacterUpdate is called with isOut true,
    /// which moves that slot's status panel out.
    /// </summary>
    public void ChocoboSetInAll()
    {
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[i].enable ) continue;
            
            gobjChara[i].GetComponent<PlayerChara>().SetIn();
            LowCharacterUpdate( i, true );
        }
    }

    /// <summary>
    /// Recomputes party HP for the chocobo dungeon from the friend-buff total, the gysahl bonus and
    /// the HP-raising ability states. It is also subscribed to the dungeon's item-pickup event.
    /// </summary>
    public void UpdateChocoboHp( bool isStart = false )
    {
        // Sums party intelligence for the HP controller; each character's base status is refreshed
        // in the same pass.
        int intAll = 0;

        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[i].enable ) continue;
            GameResData.CharaStatus status = gobjChara[i].GetComponent<BattleCharaCommon>().GetStatus();
            gobjChara[i].GetComponent<PlayerChara>().UpdateBaseStatus();
            intAll += ( int )status.intelligence;
        }

        // Besides applying the friend-buff transfer, SetAscianLs returns GameResData.totalHp
        // inside the dungeon, plus the HP share the leader passed to the support.
        int ascianRate = SetAscianLs();
        
        // hp and currenthp take the same leader-skill value. Only hp receives the bonuses below,
        // so the HP controller gets the value both before and after them.
        int hp = ( int )LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo001_HpUp, ascianRate );
        
        int currenthp = ( int )LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo001_HpUp, ascianRate );

        // gysahlParam[0] multiplies directly: 0.5 halves the pool and 1.2 raises it by a fifth.
        hp = ( int )( hp * QuestResData.partyBonus.gysahlParam[ 0 ] );

        // forceOfMore, architectureDefence and omnislash are percentages. The latter two store
        // values above 100 with an offset of 100, so 120 counts as 20.
        float forceOfMore = AbilityStateController.GetStateValue( true, 
                                Define.eAbilityEffectType.forceOfMore, 0 );

        float architecDenfence = AbilityStateController.GetStateValue( true, 
                                    Define.eAbilityEffectType.architectureDefence, 1 );
        if( architecDenfence > 100f ) architecDenfence -= 100f;

        float omiSlash = AbilityStateController.GetStateValue( true, 
                            Define.eAbilityEffectType.omnislash, 0 );
        if( omiSlash > 100f ) omiSlash -= 100f;

        float hpUp = LeaderSkill.GetRate( Define.eLeaderSkillOut.lo089_HpUpAndBuff );
        // A rate at or below 1 means the HP-up leader skill contributes nothing. Any larger rate
        // is added unchanged to the percentage sum.
        if( hpUp <= 1f ) hpUp = 0f;

        // Worked example: forceOfMore 10, architecture 120 (20 after the offset), omnislash 0 and
        // hpUp 1 (counted as 0) give (10 + 100 + 20 + 0 + 0) / 100 = 1.3, so 10000 HP becomes
        // 13000.
        float healupRate = ( forceOfMore + 100f + architecDenfence + omiSlash + hpUp ) / 100f;

        hp = ( int )( hp * healupRate );

        // Grand lethal bonus HP is rebuilt without changing current HP at once.
        UpdateGrandLethalHp( false );

        // Only the starting call sets player HP directly; later calls update the maximum values
        // only.
        if( isStart )
        {
            HpController.SetPlayerHp( hp , intAll );
        }
        gobjHpController.GetComponent<HpController>().UpdateTotalHpIntMax( currenthp, hp, intAll );
    }
    
    /// <summary>
    /// Refreshes the party after the dungeon's party-update event; state 2 skips everything.
    /// Otherwise it recomputes HP, the break-gauge status bonus and the red gauge, then each
    /// character's abilities and job-skill visibility.
    /// </summary>
    public void UpdateChocoboStatus( int state = 0 )
    {
        if( state == 2 ) return;
        
        UpdateChocoboHp();

        gobjBreakGauge.GetComponent<BreakGauge>().UpdateStatusBonus();
        gobjHpController.GetComponent<HpController>().InitGaugeRed();

        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[i].enable ) continue;

            gobjChara[i].GetComponent<PlayerChara>().UpdateChocoboAbility();
            
            Define.eSkill skillId = GameResData.player[i].skillData.id;
            
            // Preparation needs at least two equipped ability slots; with one or none, the job
            // skill is hidden.
            if( skillId == Define.eSkill.s020_Preparation )
            {
                GameResData.player[i].skillData.isHide = false;

                int equipCount = 0;
                for( int j = 0; j < 4; j++ ) 
                    if( GameResData.player[i].abilityData[ j ].isEquip ) equipCount += 1;
                
                if( equipCount <= 1 ) GameResData.player[i].skillData.isHide = true;
            }

            // Aura stays visible only while at least one set slot holds white sorcery.
            if( skillId == Define.eSkill.s028_Aura )
            {
                GameResData.player[i].skillData.isHide = false;
                
                bool white = false;
                for( int j = 0; j < 4; j++ )
                {
                    if( !GameResData.player[i].abilityData[ j ].isSet ) continue;
                    if( GameResData.player[i].abilityData[ j ].data.sorceryType == Define.eSorceryType.white )
                    {
                        white = true;
                        break;
                    }
                }
                if( !white ) GameResData.player[i].skillData.isHide = true;
            }

            // Magic sword reads slot 1. That slot must hold a set sorcery ability with an id below
            // 1000 and at least one attribute above zero; otherwise the skill is hidden and this
            // character's remaining checks are skipped.
            if( skillId == Define.eSkill.s023_MagicSword )
            {
                GameResData.player[i].skillData.isHide = false;
                int memento = 1;
                
                if( !GameResData.player[i].abilityData[ memento ].isSet || GameResData.player[i].abilityData[ memento ].data.id >= 1000 ||
                    GameResData.player[i].abilityData[memento].data.type != Define.eAbilityType.sorcery )
                {
                    GameResData.player[i].skillData.isHide = true; 
                    continue;
                }
                
                // Turns true as soon as any of the eight attributes is positive; staying false
                // hides the skill.
                bool noEleAttr = false;
                for( int j = 0; j < 8; j++ )
                {
                    if( GameResData.player[i].abilityData[ memento ].data.attr[ j ] > 0 )
                    {
                        noEleAttr = true; 
                        break;
                    }
                }

                if( noEleAttr == false )
                {
                    GameResData.player[i].skillData.isHide = true; 
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Forwards the dungeon's state update to each enabled character.
    /// </summary>
    public void UpdateChocoboPremState()
    {
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[i].enable ) continue;
            gobjChara[i].GetComponent<PlayerChara>().UpdateChocoboState();
        }
    }
    
    /// <summary>
    /// Given a slot index in memento, recomputes that slot's charge threshold from the job-484
    /// leader reduction and the character's cast-reduction skill. Given -1 for a continuous-skill
    /// holder, it re-pairs matching slots instead.
    /// </summary>
    public void UpdateChocoboAbility( int id, int memento )
    {
        bool setContinuous = false;        
        Define.eSkill skillId = GameResData.player[ id ].skillData.id;
        
        if( memento != -1 )
        {
            gobjChara[ id ].GetComponent<PlayerChara>().UpdateChocoboState();
            GameResData.CharaAbilityData setdata = GameResData.player[ id ].abilityData[ memento ];
            int invocCount = setdata.data.invocCount;
            int invocPar = 0;
            
            // The job-484 reduction applies when this character is the leader and slot 4 is
            // enabled, or is slot 4 while the leader is enabled, and only to black sorcery.
            // Example: invocCount 40 at param 25 gives 40 * 0.75 = 30.
            if( QuestResData.leaderId == id && GameResData.player[ 4 ].enable )
            {
                if( GameResData.player[ QuestResData.leaderId ].jobId == 484 && setdata.data.sorceryType == Define.eSorceryType.black )
                {
                    invocPar = ( int )GetLeaderSkillParam( id );
                    invocCount = (int)( invocCount * ( ( 100 - invocPar ) / 100.0f ) );
                    setContinuous = true;
                }
            }
            else if( id == 4 && GameResData.player[ QuestResData.leaderId ].enable )
            {
                if( GameResData.player[ 4 ].jobId == 484 && setdata.data.sorceryType == Define.eSorceryType.black )
                {
                    invocPar = ( int )GetLeaderSkillParam( id );
                    invocCount = (int)( invocCount * ( ( 100 - invocPar ) / 100.0f ) );
                    setContinuous = true;
                }
            }
            
            // The leader reduction stays in invocCount. invocPar is reused for the skill's own
            // reduction, which is applied on top of it.
            invocPar = 0;
            switch ( skillId )
            {
                case Define.eSkill.s005_Blessings:
                    if( setdata.data.sorceryType != Define.eSorceryType.white ) break;
                    invocPar = GameResData.player[id].skillData.param0;
                    setContinuous = true;
                break;
                case Define.eSkill.s007_Fountain:
                    if( setdata.data.sorceryType != Define.eSorceryType.black ) break;
                    invocPar = GameResData.player[ id ].skillData.param0;
                    setContinuous = true;
                break;
                case Define.eSkill.s016_AstralFlow:
                    if( setdata.data.sorceryType != Define.eSorceryType.summon ) break;
                    invocPar = GameResData.player[ id ].skillData.param0;
                    setContinuous = true;
                break;
            }
            // Worked example: 30 after the leader step and a fountain param0 of 20 give 30 * 0.8 =
            // 24 as the new threshold. When only the leader reduction matched, invocPar is 0 and
            // the value passes through unchanged.
            if( setContinuous )
            {
                invocCount = ( int )( invocCount * ( ( 100 - invocPar ) / 100.0F ) );
                GameResData.player[ id ].abilityData[ memento ].invocSet = invocCount;
                GameResData.player[ id ].skillData.isHide = false;
            }

            // No reduction matched this slot. The skill stays visible if any of the four slots has
            // the skill's sorcery type, or when the skill is not one of the three listed;
            // otherwise it is hidden.
            if( setContinuous == false )
            {
                for( int i = 0; i < 4; i++ )
                {
                    GameResData.CharaAbilityData data = GameResData.player[ id ].abilityData[ i ];
                    switch ( skillId )
                    {
                        case Define.eSkill.s005_Blessings:
                            if( data.data.sorceryType != Define.eSorceryType.white ) break;
                            setContinuous = true;
                        break;
                        case Define.eSkill.s007_Fountain:
                            if( data.data.sorceryType != Define.eSorceryType.black ) break;
                            setContinuous = true; 
                        break;
                        case Define.eSkill.s016_AstralFlow:
                            if( data.data.sorceryType != Define.eSorceryType.summon ) break; 
                            setContinuous = true;
                        break;
                        default: setContinuous = true; break;
                    }
                }
                if( setContinuous == false ) GameResData.player[ id ].skillData.isHide = true;
            }
        }
        else if( skillId == Define.eSkill.s009_Continuous )
        {
            GameResData.player[ id ].skillData.isHide = false;
    
            // Counts set slots that share the first set slot's id and type; a count of one or zero
            // hides the skill.
            int continuousCount = 0;
            int type = -1;
            int id2 = -1;
            
            for( int i = 0; i < 4; i++ )
            {
                if( GameResData.player[ id ].abilityData[ i ].isSet ) 
                {
                    if( id2 == -1 ) 
                    {
                        id2 = GameResData.player[ id ].abilityData[ i ].data.id;
                        type = ( int )GameResData.player[ id ].abilityData[ i ].data.type;
                        continuousCount += 1;
                    }
                    else if( id2 == GameResData.player[ id ].abilityData[ i ].data.id && 
                             type == ( int )GameResData.player[ id ].abilityData[ i ].data.type )
                    {
                        continuousCount += 1;
                    }
                }
            }
            
            int invocCount = 0;
                
            if( continuousCount <= 1 ) GameResData.player[ id ].skillData.isHide = true;
            
            else
            {
                // oneCheck marks slots already paired, so each slot joins at most one pair.
                // continuousId numbers the pairs 0, 1, and so on.
                bool[] oneCheck = new bool[ 4 ];
                int continuousId = 0;
                
                for( int i = 0; i < oneCheck.Length; i++ ) oneCheck[ i ] = false;

                for( int i1 = 0; i1 < 4; i1++ )
                {
                    int type1 = 0;
                    int id1 = 0;
                    
                    if( GameResData.player[ id ].abilityData[ i1 ].isSet )
                    {
                        if( oneCheck[ i1 ] ) continue;

                        type1 = ( int )GameResData.player[ id ].abilityData[ i1 ].data.type;
                        id1 = GameResData.player[ id ].abilityData[ i1 ].data.id;
                        // The pair threshold starts from the first slot's current invocCount plus
                        // the partner's base count, then scales by (param0 - support memoria
                        // param) / 100. Example: 20 + 20 with param0 60 and a support param of 0
                        // gives 40 * 0.6 = 24 for both slots.
                        invocCount = GameResData.player[ id ].abilityData[ i1 ].data.invocCount;
                        
                        for( int i2 = 0; i2 < 4; i2++ )
                        {
                            if( i1 == i2 ) continue;
                            if( oneCheck[ i2 ] ) continue;
                            
                            if( id1 == GameResData.player[ id ].abilityData[ i2 ].data.id && type1 == ( int )GameResData.player[ id ].abilityData[ i2 ].data.type )
                            {
                                invocCount = invocCount + GameResData.player[ id ].abilityData[ i2 ].invocBase;
                                
                                float rate = GameResData.player[ id ].skillData.param0;
                                
                                rate = rate - GetSupportMemoriaparam( skillId, 0 );
                                invocCount = ( int )( invocCount * ( rate / 100 ) );
                                
                                // Each slot's data is replaced by its Clone() result before the
                                // shared count, the threshold and the pair id are written into it.
                                GameResData.player[ id ].abilityData[ i1 ].data = GameResData.player[ id ].abilityData[ i1 ].data.Clone();
                                GameResData.player[ id ].abilityData[ i2 ].data = GameResData.player[ id ].abilityData[ i2 ].data.Clone();
                                
                                GameResData.player[ id ].abilityData[ i1 ].data.invocCount = invocCount;
                                GameResData.player[ id ].abilityData[ i2 ].data.invocCount = invocCount;
                                
                                GameResData.player[ id ].abilityData[ i1 ].invocSet = invocCount;
                                GameResData.player[ id ].abilityData[ i2 ].invocSet = invocCount;
                                
                                GameResData.player[ id ].abilityData[ i1 ].data.continuousId = continuousId;
                                GameResData.player[ id ].abilityData[ i2 ].data.continuousId = continuousId;
                            
                                continuousId += 1;
                            
                                oneCheck[ i1 ] = true;
                                oneCheck[ i2 ] = true;
                            
                                break;
                            }
                        }
                    } 
                }
            }
        }
    }

    /// <summary>
    /// weaponId keeps the last three digits of the main weapon id: 12034 gives 34.
    /// </summary>
    public void SetChocoboWeaponUpdate( int id )
    {
        gobjChara[ id ].GetComponent<PlayerChara>().SetChocoboWeaponUpdate();
        GameResData.player[ id ].weaponType = GameResData.player[ id ].equipMainWeapon.kind;
        GameResData.player[ id ].weaponId = GameResData.player[ id ].equipMainWeapon.id % 1000;
    }

    public void ChocoboWeaponUpdate()
    {
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[i].enable ) continue;
            gobjChara[i].GetComponent<PlayerChara>().UpdateChocoboWeapon();
        }
    }

    /// <summary>
    /// Applies a dungeon item. hp and gauge go straight to their controllers; remendy 1 also clears
    /// status ailments and re-reads slip damage.
    /// </summary>
    private void ChocoboItemUse( int hp, float gauge, int remendy )
    {
        gobjHpController.GetComponent<HpController>().SetHpSub( hp );
        gobjBreakGauge.GetComponent<BreakGauge>().SetGauge( gauge );

        if( remendy == 1 )
        {
            ResetDebuff( isState : true );
            CheckSlipData();
        }
    }
    
    public void ChocoboBattleEndReset()
    {
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[i].enable ) continue;
            gobjChara[i].GetComponent<PlayerChara>().ChocoboBattleEndReset();
        }
        AbilityStateController.ResetPremiumState( Define.eAbilityEffectType.mutsukiBomb, true );
    }
    
    /// <summary>
    /// A positive chocoboDamage is shown and dealt with a death check, and the call ends there
    /// without applying any trap debuffs.
    /// </summary>
    public void SetChocoboDebuff( m_chocobo_trap trapData )
    { 
        if( QuestResData.chocoboDamage > 0 ) 
        {
            DamageController.SetDamage( new Vector3( 92f, 128f, 0f ), QuestResData.chocoboDamage, 
                                        DamageController.eDamageResultType.normal , 2f );
            
            gobjHpController.GetComponent<HpController>().SetDamage( QuestResData.chocoboDamage, isDeadCheck : true );
            return;
        }

        // For each of 5 slots and 10 debuff entries, an entry flagged in chocoboUpdate is copied
        // from the resume data onto the character and then unflagged, so each entry is applied
        // once.
        for( int i = 0; i < 5; i++ )
        { 
            for( int j = 0; j < 10; j++ )
            {
                if( !GameResData.player[i].enable ) continue;
                if( !QuestResData.chocoboUpdate[ i ][ j ] ) continue;
                
                gobjChara[ i ].GetComponent<PlayerChara>().SetDebuffState( QuestResData.resumeBattle.playerDebuffData[ i ][ j ].id,
                                                                           QuestResData.resumeBattle.playerDebuffData[ i ][ j ].turn,
                                                                           QuestResData.resumeBattle.playerDebuffData[ i ][ j ].param0,
                                                                           QuestResData.resumeBattle.playerDebuffData[ i ][ j ].param1,
                                                                           0 );
                
                gobjChara[ i ].GetComponent<PlayerChara>().UpdateTrapDebuff();
                
                QuestResData.chocoboUpdate[ i ][ j ] = false;
            }
        }
    }

    /// <summary>
    /// The death effect starts hidden.
    /// </summary>
    void Start()
    {
        gobjDeathEffect.SetActive(false);
    }
    
    //---------------------------------
    /// <summary>
    ///　初期化
    /// </summary>
    public bool Initialize()
    {
        // Called repeatedly until it returns true. Each call runs the step in mInitializeStep and
        // advances it, so setup is spread over several calls. playerNum and the entry list are
        // reset on every call.
        playerNum = GameResData.partyNum;
        gobjEntryList = new List<GameObject>();
        
        switch( mInitializeStep )
        {
            // 段階1
            case 0:
                // Step 0 reads each enabled slot's mystic weapon additions. LimitBreak sets the
                // damage cap, Destroyer sets kind, and MagicCombo registers the weapon's element
                // with the combo controller. Without LimitBreak the cap stays 9999.
                for( int i = 0; i < playerNum; i++ )
                {
                    if( GameResData.player[i].enable == false ) continue;
                    
                    GameResData.player[i].damageLimit = 9999;
                    GameResData.player[i].kind = 0;
                    for( int j = 0, num = GameResData.player[i].equipMainWeapon.mysticAddition.Count; j < num; j++ )
                    {
                        //ミスティック効果から得られる秘奥の武器の情報をセット
                        GameResData.MysticAdditionData mysticData = GameResData.player[i].equipMainWeapon.mysticAddition[j];
                        if( mysticData.type == m_mystic_additional.AdditionalType.LimitBreak )
                        {
                            //ダメージリミットブレイク
                            GameResData.player[i].damageLimit = ( int )mysticData.param ;
                        }
                        if (mysticData.type == m_mystic_additional.AdditionalType.MagicCombo)
                        {
                            gobjMagicComboController.GetComponent<MagicComboController>().Set(GameResData.player[i].equipMainWeapon.magicComboElementId);
                        }
                        if( mysticData.type == m_mystic_additional.AdditionalType.Destroyer )
                        {
                            //武器特性効果
                            GameResData.player[i].kind = ( int )mysticData.param ;
                        }
                    }
                    
                    int id = GameResData.player[i].equipMainWeapon.id;
                
                    GameResData.player[ i ].weaponBonus.Summon = 0;
                    // kind falls back to the weapon master's destroyer value only when no mystic
                    // addition set it. The summon bonus is read in the same case and stays 0
                    // otherwise.
                    if( GameResData.player[ i ].kind == 0 && MasterData.UnitWeaponData.ContainsKey( id ) )
                    {
                        GameResData.player[ i ].kind = MasterData.UnitWeaponData[ id ].getDestroyer();
                        if( MasterData.UnitWeaponData[ id ].WeaponBonus != null )
                        {
                            GameResData.player[ i ].weaponBonus.Summon = MasterData.UnitWeaponData[ id ].WeaponBonus.Summon;
                        }
                    }
                    
                    GameResData.player[ i ].weaponBonus.Damage = 0;
                    GameResData.player[ i ].weaponBonus.PhyDamage = 0;
                    GameResData.player[ i ].weaponBonus.MgcDamage = 0;
                    GameResData.player[ i ].weaponBonus.LimitBreak = 0;
                    // Weapon damage bonuses come from the weapon's entry for the equipped job
                    // skill's list id. A missing weapon or entry leaves all four at 0.
                    if( MasterData.UnitWeaponData.ContainsKey( id ) )
                    {
                        int SkillID = GameResData.player[ i ].skillData.listId;
                        m_unit_weapon.m_unit_weapon_js JsStatus = MasterData.UnitWeaponData[id].getJsStatusFromSkillID( SkillID );

                        if( JsStatus != null )
                        {
                            GameResData.player[ i ].weaponBonus.Damage = JsStatus.Damage;
                            GameResData.player[ i ].weaponBonus.PhyDamage = JsStatus.PhyDamage;
                            GameResData.player[ i ].weaponBonus.MgcDamage = JsStatus.MgcDamage;
                            GameResData.player[ i ].weaponBonus.LimitBreak = JsStatus.LimitBreak;
                        }
                    }
                }
                
                gobjMagicComboController.GetComponent<MagicComboController>().ChildInitialize(null);

                gobjCharaWindow.GetComponent<CharaWindow>().Initialize();

                // this領域設定
                gobjThis = this.gameObject;

                // Party bonuses and premium target ids start neutral for this battle; -1 means no
                // target.
                QuestResData.partyBonus.healRate = 1.0f;
                QuestResData.partyBonus.defmdef = 0;
                QuestResData.mutsukiBombId = -1;
                QuestResData.grandTrineId = -1;

                //幻影共通データ
                mIsClear = false;
                
                mIsHpUpLs = false;

                // prefab生成途中 別のスクリプトで初期化
                gobjChara = new GameObject[playerNum];

                // Ten shared party effect records are created fresh.
                GameResData.playerPartyEffect = new GameResData.StateEffect[ 10 ];
                for( int i = 0; i < GameResData.playerPartyEffect.Length; i ++ )
                {
                    GameResData.playerPartyEffect[ i ] = new GameResData.StateEffect();
                }
                
                GameResData.questData.isFirstTurn = false;
                
                // Slot 0 uses the template's own child object at the first default position; steps
                // 1 to 4 clone the template for the other slots.
                gobjCopyBase.SetActive(true);
                gobjChara[ 0 ] = gobjCopyBase.GetComponentInChildren<PlayerChara>().gameObject;
                gobjChara[ 0 ].transform.localPosition = new Vector3( charaDefaultPos[ 0, 0 ], charaDefaultPos[ 0, 1 ], 0f );
                
                CopyCharaInit( 0 );
                
            break;
            // PlayerChara初期化
            case 1:
                // Steps 1 to 4 clone one slot each. CopyCharacter returns at once for a disabled
                // slot, leaving it null.
                CopyCharacter( 1 );
            break;
            case 2:
                CopyCharacter( 2 );
            break;
            case 3:
                CopyCharacter( 3 );
            break;
            case 4:
                CopyCharacter( 4 );
            break;
            case 5:
                // Steps 5 to 9 wait on each slot's PlayerChara.Initialize. Returning false here
                // skips the step increment, so the same step runs again on the next call; null
                // slots pass at once.
                if( InitCharacter( 0 ) == false ) return false;
            break;
            case 6:
                if( InitCharacter( 1 ) == false ) return false;
            break;
            case 7:
                if( InitCharacter( 2 ) == false ) return false;
            break;
            case 8:
                if( InitCharacter( 3 ) == false ) return false;
            break;
            case 9:
                if( InitCharacter( 4 ) == false ) return false;
            break;
            // バトル初期化
            case 10:
                
                // Step 10 is the battle setup. Slot 0 exists in every case as the template, so a
                // disabled slot 0 is hidden rather than left null.
                if( !GameResData.player[ 0 ].enable )
                {
                    gobjChara[ 0 ].SetActive( false );
                }

                gobjSupportController.GetComponent<SupportCharaController>().Initialize();

                float hp = 0f;
                float intAll = 0f;
                bool questSlot = false;
                bool questRodower = false;
                bool questAra = false;
                bool questSoma = false;

                int exaSupportId = 4;

                // Outside the dungeon, the friend-buff transfer runs here; inside it,
                // UpdateChocoboHp runs it instead.
                if( !GameResData.questData.isChocoboDungeon ) SetAscianLs();
                
                // Sums HP and intelligence over enabled slots with a positive character id and
                // clears their per-battle skill counters.
                for( int i = 0; i < playerNum; i++ )
                {
                    if( !GameResData.player[ i ].enable ) continue;
                    if( GameResData.player[ i ].cid <= 0) continue;
                    
                    GameResData.CharaStatus status = gobjChara[ i ].GetComponent<BattleCharaCommon>().GetStatus();
                    hp += ( int )status.hp;
                    intAll += ( int )status.intelligence;

                    GameResData.player[ i ].skillBonus.skillTurn        = 0;
                    GameResData.player[ i ].skillBonus.skillPlayCnt     = 0;
                    GameResData.player[ i ].skillBonus.skillQuest       = 0;
                    GameResData.player[ i ].skillBonus.singExtension    = false;
                }

                // Depth ordering: each enabled character starts at z 2.0 and gains 1.5 for every
                // other enabled character with a lower y. With y values 322, 240 and 158, the top
                // one ends at z 5.0 and the bottom one at 2.0. The position is written inside the
                // inner loop, so a lone enabled character keeps its z.
                for( int i1 = 0; i1 < playerNum; i1++ )
                {
                    if( !GameResData.player[ i1 ].enable ) continue;
                    //カメラ遮蔽対応
                    Vector3 OutPosition = gobjChara[ i1 ].transform.localPosition;;
                    OutPosition.z = 2.0f;

                    for( int i2 = 0; i2 < playerNum; i2++ )
                    {
                        if( i2 == i1 ) continue;
                        if( !GameResData.player[ i2 ].enable ) continue;
                        Vector3 position = gobjChara[ i2 ].transform.localPosition;
                        if( OutPosition.y > position.y ) OutPosition.z += 1.5f;
                        gobjChara[ i1 ].transform.localPosition = OutPosition;
                    }
                }
                
                bool multiHis = false;
                bool multiRodower = false;
                bool multiAra = false;
                bool multiSoma = false;

                for( int i = 0; i < playerNum; i++ )
                {
                    if( !GameResData.player[ i ].enable ) continue;

                    Define.eSkill skillId = GameResData.player[ i ].skillData.id;
                    // Premium jobs 178, 407 and 107 set shared-ability flags. Once a flag is up,
                    // the current slot and every later slot get their set ability data cloned;
                    // slots already passed are not cloned.
                    if( GameResData.player[ i ].premiumData.enable )
                    {
                        // 賢者の記憶
                        if( GameResData.player[ i ].jobId == 178 ) multiRodower = true;
                        // フィファーク
                        if( GameResData.player[ i ].jobId == 407 ) multiAra = true;
                        // 69テラバトル
                        if( GameResData.player[ i ].jobId == 107 ) multiSoma = true;
                    }

                    // Charge counts restart at zero, and the threshold and base both take the
                    // master invocation count before the job skills adjust them.
                    for( int j = 0; j < 4; j++ )
                    {
                        GameResData.player[i].abilityCnt[j] = 0;
                        GameResData.player[i].abilityData[j].isReady = false;
                        GameResData.player[i].abilityData[j].invocSet     = GameResData.player[ i ].abilityData[ j ].data.invocCount;
                        GameResData.player[i].abilityData[j].invocBase    = GameResData.player[ i ].abilityData[ j ].data.invocCount;
                        if( multiRodower || multiAra  || multiSoma )
                        {
                            if( GameResData.player[i].abilityData[j].isSet )
                            {
                                GameResData.player[i].abilityData[j].data = GameResData.player[ i ].abilityData[ j ].data.Clone();
                            }
                        }
                    }

                    InitAbilityJobSkill( i );

                    //魔力撹乱パッシブ終了処理
                    if( skillId == Define.eSkill.s051_MagicDisturbance && !GameResData.player[ i ].abilityData[1].isSet )
                    {
                        // Magic disturbance works on slot 1 only, so the skill is hidden when that
                        // slot is empty.
                        GameResData.player[ i ].skillData.isHide = true;						
                    }

                    // The same visibility rules run in UpdateChocoboStatus; here encouraged shares
                    // aura's white-sorcery check.
                    if( skillId == Define.eSkill.s020_Preparation )
                    {
                        int equipCount = 0;
                        for( int j = 0; j < 4; j++ ) 
                            if( GameResData.player[ i ].abilityData[ j ].isEquip ) equipCount += 1;
                        
                        if( equipCount <= 1 ) GameResData.player[ i ].skillData.isHide = true;
                    }

                    if( skillId == Define.eSkill.s028_Aura || skillId == Define.eSkill.s049_Encouraged )
                    {
                        bool white = false;
                        for( int j = 0; j < 4; j++ )
                        {
                            if( !GameResData.player[ i ].abilityData[ j ].isSet ) continue;
                            if( GameResData.player[ i ].abilityData[ j ].data.sorceryType == Define.eSorceryType.white )
                            {
                                white = true;
                                break;
                            }
                        }
                        if( !white ) GameResData.player[ i ].skillData.isHide = true;
                    }

                    if( skillId == Define.eSkill.s023_MagicSword )
                    {
                        int memento = 1;
                        
                        if( !GameResData.player[ i ].abilityData[ memento ].isSet || GameResData.player[ i ].abilityData[ memento ].data.id >= 1000 ||
                            GameResData.player[ i ].abilityData[memento].data.type != Define.eAbilityType.sorcery )
                        {
                            GameResData.player[ i ].skillData.isHide = true; 
                        }
                        else
                        {
                            bool noEleAttr = false;
                            for( int j = 0; j < 8; j++ )
                            {
                                if( GameResData.player[ i ].abilityData[ memento ].data.attr[ j ] > 0 )
                                {
                                    noEleAttr = true; 
                                    break;
                                }
                            }

                            if( noEleAttr == false )
                            {
                                GameResData.player[ i ].skillData.isHide = true; 
                            }
                        }
                    }

                    //黄道秘術の処理且つガーディアンデウス限定格闘変更対応の共有処理   
                    if( skillId == Define.eSkill.s034_Slot && questSlot == false )
                    {
                        // The slot job skill's summon effects are shared once per party, however
                        // many members hold it.
                        ShareAbility();
                        questSlot = true;
                    }
                    
                    if( GameResData.questData.isResume )
                    {
                        // On resume, per-character skill counters and charge counts come back from
                        // the saved battle.
                        GameResData.player[ i ].skillBonus.skillPlayCnt = QuestResData.resumeBattle.skillPlayCnt[ i ];
                        GameResData.player[ i ].skillBonus.skillTurn = QuestResData.resumeBattle.skillTurn[ i ];
                        GameResData.player[ i ].skillBonus.skillQuest = QuestResData.resumeBattle.skillQuest[i];
                        GameResData.player[ i ].skillBonus.singExtension = QuestResData.resumeBattle.skillSingExtension[ i ];
                        
                        GameResData.player[ i ].abilityCnt = QuestResData.resumeBattle.playerAbility[ i ];

                        gobjChara[ i ].GetComponent<PlayerChara>().SkillResumeCheck();
                        
                        // Job 94 dice are set up on every fresh start, but on resume only inside
                        // the chocobo dungeon.
                        if(GameResData.questData.isChocoboDungeon)  if( GameResData.player[ i ].jobId == 94 ) gobjChara[i].GetComponent<PlayerChara>().InitDiceNumber();
                    }
                    else if( GameResData.player[ i ].jobId == 94 ) gobjChara[i].GetComponent<PlayerChara>().InitDiceNumber();


                    // Astral passage halves the threshold of each set slot whose decimal digit in
                    // skillQuest is odd; slot j reads the digit with divisor 1, 10, 100 or 1000.
                    // skillQuest 101 halves slots 0 and 2.
                    if( skillId == Define.eSkill.s037_AstralPassage && GameResData.player[ i ].skillData.id == Define.eSkill.s037_AstralPassage ) 
                    {
                        int magicType = 1;
                        for( int j = 0; j < 4; j++ )
                        {
                            if( (GameResData.player[ i ].abilityData[ j ].isSet ) && 
                                (GameResData.player[ i ].skillBonus.skillQuest / magicType) % 2 == 1 )
                            {
                                GameResData.player[ i ].abilityData[ j ].invocSet = GameResData.player[ i ].abilityData[ j ].invocSet / 2;
                            }
                            magicType *= 10;
                        }
                    }

					// Each input prefab is loaded and parented only once, even when several
					// characters share the job.
					if( GameResData.player[ i ].jobId == 66 && gobjHissatuInput == null )
                    {
                        GameObject obj = Resources.Load( "Prefab/PsMotion_0661" ) as GameObject;
                        gobjHissatuInput = Instantiate( obj ) as GameObject;
                        gobjHissatuInput.transform.parent = gobjPremiumInputParent.transform;
                        gobjHissatuInput.transform.localPosition = new Vector3( 0, 0, -50 );
                        gobjHissatuInput.transform.localScale = new Vector3( 1, 1, 1 );
                        gobjHissatuInput.SetActive( false );
                    }

                    // 白兵兵士
                    if( GameResData.player[ i ].jobId == 52 && gobjButigireInput == null )
                    {
                        GameObject obj = Resources.Load( "Prefab/PsMotion_0521" ) as GameObject;
                        gobjButigireInput = Instantiate( obj ) as GameObject;
                        gobjButigireInput.transform.parent = gobjPremiumInputParent.transform;
                        gobjButigireInput.transform.localPosition = new Vector3( 0, 0, -50 );
                        gobjButigireInput.transform.localScale = new Vector3( 1, 1, 1 );
                        gobjButigireInput.SetActive( false );
                    }
                    // 忍者
                    if( GameResData.player[ i ].jobId == 106 && gobjNinjutsuInput == null )
                    {
                        GameObject obj = Resources.Load( "Prefab/PsMotion_1061" ) as GameObject;
                        gobjNinjutsuInput  = Instantiate( obj ) as GameObject;
                        gobjNinjutsuInput.transform.parent = gobjPremiumInputParent.transform;
                        gobjNinjutsuInput.transform.localPosition = new Vector3( 0, 0, -50 );
                        gobjNinjutsuInput.transform.localScale = new Vector3( 1, 1, 1 );
                        gobjNinjutsuInput.SetActive( false );
                    }
                    // ちびマテウス
                    if( GameResData.player[ i ].jobId == 343 && gobjJobChangeInput == null )
                    {
                        GameObject obj = Resources.Load( "Prefab/PsMotion_3431" ) as GameObject;
                        gobjJobChangeInput  = Instantiate( obj ) as GameObject;
                        gobjJobChangeInput.transform.parent = gobjPremiumInputParent.transform;
                        gobjJobChangeInput.transform.localPosition = new Vector3( 0, 0, -50 );
                        gobjJobChangeInput.transform.localScale = new Vector3( 1, 1, 1 );
                        gobjJobChangeInput.SetActive( false );
                    }
                    // ネロ
                    if( GameResData.player[ i ].jobId == 67 && gobjGrandTrineInput == null )
                    {
                        GameObject obj = Resources.Load( "Prefab/PsMotion_0671" ) as GameObject;
                        gobjGrandTrineInput  = Instantiate( obj ) as GameObject;
                        gobjGrandTrineInput.transform.parent = gobjPremiumInputParent.transform;
                        gobjGrandTrineInput.transform.localPosition = new Vector3( 0, 0, -50 );
                        gobjGrandTrineInput.transform.localScale = new Vector3( 1, 1, 1 );
                        gobjGrandTrineInput.SetActive( false );
                    }
                    // トータルイクリプス
                    if( GameResData.player[ i ].jobId == 68 && gobjViolentInput == null )
                    {
                        GameObject obj = Resources.Load( "Prefab/PsMotion_0681" ) as GameObject;
                        gobjViolentInput  = Instantiate( obj ) as GameObject;
                        gobjViolentInput.transform.parent = gobjPremiumInputParent.transform;
                        gobjViolentInput.transform.localPosition = new Vector3( 0, 0, -50 );
                        gobjViolentInput.transform.localScale = new Vector3( 1, 1, 1 );
                        gobjViolentInput.SetActive( false );
                    }
					// ムツキ
					if( GameResData.player[ i ].jobId == 338 && gobjMutsukiBombInput == null )
					{
                        GameObject obj = Resources.Load( "Prefab/PsMotion_3381" ) as GameObject;
                        gobjMutsukiBombInput  = Instantiate( obj ) as GameObject;
                        gobjMutsukiBombInput.transform.parent = gobjPremiumInputParent.transform;
                        gobjMutsukiBombInput.transform.localPosition = new Vector3( 0, 0, -50 );
                        gobjMutsukiBombInput.transform.localScale = new Vector3( 1, 1, 1 );
                        gobjMutsukiBombInput.SetActive( false );
					}
                    
                    // Job 239 with premium enabled starts the crystal core background after the
                    // loop.
                    if( GameResData.player[ i ].premiumData.enable )
                    {
                        //クリスタルコア
                        if( GameResData.player[ i ].jobId == 239 ) multiHis = true;
                    }
                }
                
                if( multiHis ) BattleBgController.InitCrystalCore();
                
                // The quest flags are locals that start false, so each block registers its shared
                // command effects once whenever its job was found.
                if( multiRodower && !questRodower )
                {
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 115, Define.eAbilityType.command, gobjShareAbility );
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 116, Define.eAbilityType.command, gobjShareAbility );
                 
                 	questRodower = true;
                }  
                if( multiAra && !questAra )
                {
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 510, Define.eAbilityType.command, gobjShareAbility );
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 511, Define.eAbilityType.command, gobjShareAbility );
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 512, Define.eAbilityType.command, gobjShareAbility );
                 
                 	questAra = true;
                }  
                if( multiSoma && !questSoma )
                {
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 501, Define.eAbilityType.command, gobjShareAbility );
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 502, Define.eAbilityType.command, gobjShareAbility );
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 503, Define.eAbilityType.command, gobjShareAbility );
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 504, Define.eAbilityType.command, gobjShareAbility );
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 505, Define.eAbilityType.command, gobjShareAbility );
                	gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( 506, Define.eAbilityType.command, gobjShareAbility );
                 
                 	questSoma = true;
                }

                // Keeps the largest positive param1 among mantra holders. A value of 120 adds 120
                // / 100 - 1 = 0.2 to the prayer rate.
                float lowHealRate = 0f;     //　同エフェクト中の最大待機時間設定対応

                for( int i = 0; i < playerNum; i++ )
                {
                    if( !GameResData.player[ i ].enable ) continue;
                    Define.eSkill skillId = GameResData.player[ i ].skillData.id;
                    if( skillId == Define.eSkill.s003_Mantra )
                    {
                        float healRate = GameResData.player[ i ].skillData.param1;
                        if( healRate > 0 )
                        {
                            if( healRate > lowHealRate )
                            {
                                lowHealRate = healRate;
                            }
                        }
                    }
                }
                
                if( lowHealRate > 0 )
                {
                    QuestResData.partyBonus.prayerRate += ( lowHealRate / 100.0f ) - 1.0f;
                }
                

                //アビリティ演出初期化
                if( questSlot || questRodower || questAra || questSoma )
                {
                    // Shared ability effects are initialized only when something was joined above.
                    gobjShareAbility.GetComponent<AttackEffectController>().Initialize( null );
                }

                // Party HP passes through the HP-up leader skill before the HP controller is set.
                hp = LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo001_HpUp, hp );
                
                HpController.SetPlayerHp( ( int )hp, ( int )intAll );

                //スキルクリティカル　
                QuestResData.partyBonus.skillCritical = false;

                bool updateSing = false;
                // 再開処理
                if( GameResData.questData.isResume )
                {
                    int singTurn = 0;
                    
                    // Restores up to ten saved ability states. Premium and cosmos states go back
                    // to their owner; ids 300, 28, 154 and 301 to 315 go to their own handlers;
                    // knights of round goes to the saved character. Everything else is rebuilt
                    // from the ability master by masterId.
                    for( int i = 0; i < 10; i++ )
                    {
                        GameResData.StateEffect abiData = QuestResData.resumeBattle.playerAbilityState[ i ];
                        
                        if( abiData.enable == false ) continue;
                        
                        int abiId = abiData.id;
                        Define.eAbilityType abiType = abiData.abiType;
                        int abiTurn = abiData.turn;
                        int abiCharaId = abiData.charaId;
                        bool isExtension = abiData.isExtension;
                        
                        if( abiType == Define.eAbilityType.premium || abiType == Define.eAbilityType.cosmos)
                        {
                            //プレミアムスキル
                            SetPremiumState( abiData );
                        }
                        else if( abiId == 300 )
                        {
                            //マントラ
                            SetMantraState( abiData.turn );
                        }
                        else if( abiId == 28 )
                        {
                            //明鏡止水
                            SetMeikyoState( abiData.count );
                        }
                        else if( abiId == 154 )
                        {
                            //超振起
                            SetEncouragedState();
                            // The encouraged value is taken from the resume data after the state
                            // is set.
                            QuestResData.partyBonus.encouraged = QuestResData.resumeBattle.encouraged;
                        }
                        //吟スキル
                        else if( abiId >= 301 && abiId <= 315 )  
                        {
                            SetSingState( abiId, abiTurn, isExtension );
                            singTurn = abiTurn;
                            updateSing = true;
                        }
                        else if( abiData.effectType == Define.eAbilityEffectType.knightsOfRound )
                        {
                            gobjChara[ abiCharaId ].GetComponent<PlayerChara>().SetKnightsOfRound( abiTurn, isExtension, ( int )abiData.effectValue );
                        }
                        else
                        {
                            abiId = abiData.masterId;
                        
                            // Saved states whose master id no longer exists are dropped.
                            if( !MasterData.UnitAbilityData.ContainsKey( abiId ) ) continue;

                            m_unit_ability dat = MasterData.UnitAbilityData[ abiId ];
                            
                            GameResData.CharaAbilityData data = new GameResData.CharaAbilityData();
                            
                            data.type                   = ( Define.eAbilityType )dat.Kind;
                            data.data.masterId          = abiId;
                            data.data.id                = dat.EffectGrp;
                            data.data.type              = ( Define.eAbilityType )dat.Kind;
                            data.data.attackType        = ( Define.eAbilityAttackType )dat.AttackType;
                            data.data.effectType        = ( Define.eAbilityEffectType )dat.EffectKind;
                            data.data.effectValue       = abiData.effectValue;
                            data.data.effectArea        = 1;
                            data.data.effectTurn        = abiTurn;
                            data.data.effectValue2      = abiData.effectValue2;
                            
                            // Effect group 50 takes its value from the master's EffectParam3 and
                            // is registered as a familiar effect.
                            if( data.data.id == 50 )
                            {
                                data.data.effectValue = dat.EffectParam3;
                                data.data.effectType = Define.eAbilityEffectType.familiar;
                            }
                            
                            data.data.effectRate = dat.EffectRate;
                            data.data.sorceryType = ( Define.eSorceryType )dat.SorceryType;
                            
                            AbilityStateController.SetState( true, data, -1, isExtension );
                        }
                    }

                    // The last restored sing turn is applied to every singer.
                    if( updateSing ) SetSingResume( singTurn );
                    
                }
                // 再開以外初期化:リーダースキル回数
                else
                {
                    // On a fresh start, leader-skill and monster-kill counters begin at zero for
                    // enabled slots.
                    for( int i = 0; i < playerNum; i++ )
                    {
                        if( GameResData.player[ i ].enable ) QuestResData.resumeBattle.leaderSkillCnt[ i ] = 0;
                        if( GameResData.player[ i ].enable ) QuestResData.resumeBattle.monsterKillCnt[ i ] = 0;
                    }
                }

                // Disabled slots become null here, so later code tests for null instead of reading
                // enable.
                for( int i = 0; i < playerNum; i++ )
                {
                    if( GameResData.player[ i ].enable )
                    {
                        gobjChara[ i ].GetComponent<PlayerChara>().SetOutHide();
                    }
                    else gobjChara[ i ] = null;
                }

                // First pass marking abilities whose counts already reach their thresholds.
                SetCommandAbilityPoint( 0, true, isSkill : true );

                //プレミアムスキルデバック初期化
                gobjAttrCharaController.GetComponent<AttrCharaController>().DebugPremiumSkillInit();
                
                mIsSlipActive = false;
                mSlipDamage = 0;
                mSlipCountMax = 0;
                mSlipCount = 0f;
                
                // An empty exa support slot (job -1) is hidden and moved off screen to x 800.
                if( GameResData.questData.isExa && GameResData.player[ exaSupportId ].jobId == -1 )
                {
                    gobjChara[ exaSupportId ].SetActive( false );
                    Vector3 outPosition = gobjChara[ exaSupportId ].transform.localPosition;
                    outPosition.x = 800f;
                    gobjChara[ exaSupportId ].transform.localPosition = outPosition;
                }
                
                // On resume, premium procs, slip damage and the leader-skill HP effects are
                // re-evaluated from the restored state.
                if( GameResData.questData.isResume )
                {
                    CheckPremiumSkillProc();
                    
                    CheckSlipData();
                    
                    if( !GameResData.questData.isChocoboDungeon )
                    {
                        LeaderSkill.CalcUpdate();
                        UpdateHpAndBuffLs( setUpdate: false, outUpdate: false );
                    }
                }
                
                // Inside the dungeon, leader skills are recalculated first; chocobo HP is then set
                // directly only on a fresh start.
                if( GameResData.questData.isChocoboDungeon )
                {
                    LeaderSkill.CalcUpdate();
                    UpdateChocoboHp( !GameResData.questData.isResume );
                }
                
                // Multi-play: this party (the first four character ids and total HP) is broadcast,
                // and other players' action results are routed to MultiUpdate.
                if( GameResData.questData.isMulti )
			    {
					PffmpManager pffmp = PffmpManager.GetPffmpManager();	
					int[] charaIds = new int[ 4 ];
				    for( int i = 0; i < charaIds.Length; i++ )
				    {
					    charaIds[ i ] = GameResData.player[ i ].cid;
				    }
				    pffmp.SetParty( pffmp.myPlayerID, ( int )hp, MenuCommon.UserCore.UserName, charaIds, PhotonTargets.All );
				    // With the party sent, this player's Init ends (QuestMain's master then sums the alliance HP).
				    pffmp.SetPhaseEnd( pffmp.myPlayerID, PhotonTargets.All );
				    pffmp.SetActionResultEvent += MultiUpdate;
			    }

                // Dungeon events are subscribed here and removed in OnDisable.
                if( GameResData.questData.isChocoboDungeon )
                {
                    ChocoboSetInAll();
                    ChocoboCommon.evUpdateParty += UpdateChocoboStatus;
                    ChocoboCommon.evUpdateAbility += UpdateChocoboAbility;
                    ChocoboCommon.evUpdateWeapon += SetChocoboWeaponUpdate;
                    ChocoboCommon.evGetItem += UpdateChocoboHp;
                    Dungeon_use.evItemUse += ChocoboItemUse;
                }

            break;
            
            // Steps past 10 only report completion.
            default: return true;
        }
        
        mInitializeStep++;
        
        return false;
    }
    
    /// <summary>
    /// Recomputes each slot's charge threshold (invocSet) for one character. An optional
    /// continuous-skill pairing runs first, then the job-484 leader reduction, the job skill's
    /// reduction and the weapon's mystic reduction, each applied to the previous result.
    /// </summary>
    public void InitAbilityJobSkill( int id, bool isEnochian = false, bool isContinuousUpdate = true )
    {
        Define.eSkill skillId = GameResData.player[ id ].skillData.id;
        bool isCheck = false;
        bool usCheck = false;
        if( skillId == Define.eSkill.s009_Continuous && isContinuousUpdate )
        {
            int count = 0;
            // Pair ids reset to -1 first, so unpaired slots carry none.
            for( int i = 0; i < 4; i++ ) GameResData.player[ id ].abilityData[ i ].data.continuousId = -1;
            int invocCountFirst = 0;
            GameResData.player[ id ].skillData.isHide = false;
            bool[] oneCheck = new bool[ 4 ];
            int continuousId = 0;
            for( int i = 0; i < oneCheck.Length; i++ ) oneCheck[ i ] = false;
            for( int i1 = 0; i1 < 4; i1++ )
            {
                int type1 = 0;
                int id1 = 0;
                if( GameResData.player[ id ].abilityData[ i1 ].isSet )
                {
                    if( oneCheck[ i1 ] ) continue;
                    // Master ids 91 and 92 never start a pair, though the partner search does not
                    // exclude them.
                    if( GameResData.player[ id ].abilityData[ i1 ].data.masterId == 91 || 
                        GameResData.player[ id ].abilityData[ i1 ].data.masterId == 92 ) continue;
                    type1 = ( int )GameResData.player[ id ].abilityData[ i1 ].data.type;
                    id1 = GameResData.player[ id ].abilityData[ i1 ].data.id;
                    // A pair's threshold starts from both base counts. Example: 15 + 25 with
                    // param0 80 and a support param of 10 gives 40 * 0.7 = 28.
                    invocCountFirst = GameResData.player[ id ].abilityData[ i1 ].invocBase;
                    for( int i2 = 0; i2 < 4; i2++ )
                    {
                        if( i1 == i2 ) continue;
                        if( oneCheck[ i2 ] ) continue;
                        if( id1 == GameResData.player[ id ].abilityData[ i2 ].data.id && type1 == ( int )GameResData.player[ id ].abilityData[ i2 ].data.type )
                        {
                            invocCountFirst = invocCountFirst + GameResData.player[ id ].abilityData[ i2 ].invocBase;
                            float rate = GameResData.player[id].skillData.param0;
                            rate = rate - GetSupportMemoriaparam( skillId, 0 ) ;
                            invocCountFirst = ( int )( invocCountFirst * ( rate / 100 ) ) ;
                            GameResData.player[ id ].abilityData[ i1 ].data = GameResData.player[ id ].abilityData[ i1 ].data.Clone();
                            GameResData.player[ id ].abilityData[ i2 ].data = GameResData.player[ id ].abilityData[ i2 ].data.Clone();
                            GameResData.player[ id ].abilityData[ i1 ].data.invocCount = invocCountFirst;
                            GameResData.player[ id ].abilityData[ i2 ].data.invocCount = invocCountFirst;
                            GameResData.player[ id ].abilityData[ i1 ].invocSet = invocCountFirst;
                            GameResData.player[ id ].abilityData[ i2 ].invocSet = invocCountFirst;
                            GameResData.player[ id ].abilityData[ i1 ].data.continuousId = continuousId;
                            GameResData.player[ id ].abilityData[ i2 ].data.continuousId = continuousId;
                            continuousId += 1;
                            oneCheck[ i1 ] = true;
                            oneCheck[ i2 ] = true;
                            count = count + 1;
                            break;
                        }
                    }
                }
            }
            // When no pair formed, the continuous skill is hidden.
            if( count == 0 ) GameResData.player[ id ].skillData.isHide = true;
        }
        if( usCheck == false )
        {
            for( int i = 0; i < 4; i++ )
            {
                GameResData.CharaAbilityData data = GameResData.player[ id ].abilityData[ i ];
                int invocNum = data.data.invocCount;
                int invocPar = 0;
                // Same job-484 condition as UpdateChocoboAbility, except that the leader skill
                // must also be active.
                if( QuestResData.leaderId == id && GameResData.player[ 4 ].enable )
                {
                    if( GameResData.player[ QuestResData.leaderId ].jobId == 484 && GameResData.player[ QuestResData.leaderId ].leaderSkillData.isActive )
                    {
                        if( data.data.sorceryType == Define.eSorceryType.black )
                        {
                        	invocPar = ( int )GetLeaderSkillParam( id );
                        	invocNum = ( int )( invocNum * ( ( 100 - invocPar ) / 100.0f ) );
                        }
                    }
                }
                else if( id == 4 && GameResData.player[ QuestResData.leaderId ].enable )
                {
                    if( GameResData.player[ 4 ].jobId == 484 && GameResData.player[ 4 ].leaderSkillData.isActive )
                    {
                        if( data.data.sorceryType == Define.eSorceryType.black )
                        {
                        	invocPar = ( int )GetLeaderSkillParam( id );
                        	invocNum = ( int )( invocNum * ( ( 100 - invocPar ) / 100.0f ) );
                        }
                    }
                }
                invocPar = 0;
                // Any skill outside the listed ones sets isCheck for every slot; a listed one sets
                // it only for a matching slot, so a character with no match gets the skill hidden.
                // Magic disturbance reduces slot 1 only, by param4.
                switch ( skillId )
                {
                    case Define.eSkill.s005_Blessings:
                        if( data.data.sorceryType != Define.eSorceryType.white ) break;
                        invocPar = GameResData.player[id].skillData.param0;
                        isCheck = true;
                    break;
                    case Define.eSkill.s007_Fountain:
                        if( data.data.sorceryType != Define.eSorceryType.black ) break;
                        invocPar = GameResData.player[ id ].skillData.param0;
                        isCheck = true;
                    break;
                    case Define.eSkill.s016_AstralFlow:
                        if( data.data.sorceryType != Define.eSorceryType.summon ) break;
                        invocPar = GameResData.player[ id ].skillData.param0;
                        isCheck = true;
                    break;
                    case Define.eSkill.s051_MagicDisturbance:
                        if( i != 1 ) break;
                        invocPar = GameResData.player[id].skillData.param4;
                        isCheck = true;
                    break;
                    default: isCheck = true; break;
                }
                // The reductions chain: 30 with a 20% skill cut gives 24, then a 10% mystic cut
                // gives (int)21.6 = 21.
                invocNum = ( int )( invocNum * ( ( 100 - invocPar ) / 100.0f ) ); 

                int powCount = GameResData.player[id].equipMainWeapon.mysticAddition.Count;
                invocPar = 0;
                // When several weapon additions match, the last one's value is used, not the sum.
                for( int j = 0; j < powCount; j++ )
                {
                    GameResData.MysticAdditionData mysticData = GameResData.player[ id ].equipMainWeapon.mysticAddition[ j ];
                    switch ( mysticData.type )
                    {
                        case m_mystic_additional.AdditionalType.BlessingOfGoddess:
                            if( data.data.sorceryType != Define.eSorceryType.white ) break;
                            invocPar = ( int )mysticData.param;
                        break;
                        case m_mystic_additional.AdditionalType.Manafont:
                            if( data.data.sorceryType != Define.eSorceryType.black ) break;
                            invocPar = ( int )mysticData.param;
                        break;
                        case m_mystic_additional.AdditionalType.AstralFlow:
                            if( data.data.sorceryType != Define.eSorceryType.summon ) break;
                            invocPar = ( int )mysticData.param;
                        break;
                    }
                }
                invocNum = ( int )( invocNum * ( ( 100 - invocPar ) / 100.0F ) ); 
                GameResData.player[ id ].abilityData[ i ].invocSet = invocNum; 
            }
            if( isCheck == false ) GameResData.player[ id ].skillData.isHide = true;
        }
    }
    
    // リーダー・フレンド間のステータス譲渡リーダースキル適用
    // チョコボダンジョン時は合計HPを返す
    private int SetAscianLs()
    {
        // Stays 0 outside the chocobo dungeon, so callers there receive 0.
        int chocoboTotalHp = 0;

        if( GameResData.questData.isChocoboDungeon ) 
            chocoboTotalHp = GameResData.totalHp;

        // Slot 4 is the support; the leader slot comes from the quest data.
        int SUPPORT_ID = 4;
        int LEADER     = QuestResData.leaderId;
        
        // Both characters' stats are copied first, so each transfer adds a share of the other's
        // stats as they were before either transfer.
        float[] hp = { GameResData.player[ LEADER ].hp, GameResData.player[ SUPPORT_ID ].hp };

        float[] strength = { GameResData.player[ LEADER ].strength, GameResData.player[ SUPPORT_ID ].strength };
        float[] inte     = { GameResData.player[ LEADER ].intelligence, GameResData.player[ SUPPORT_ID ].intelligence };
        float[] agility  = { GameResData.player[ LEADER ].agility, GameResData.player[ SUPPORT_ID ].agility };
        float[] luck     = { GameResData.player[ LEADER ].luck, GameResData.player[ SUPPORT_ID ].luck };
        float[] def      = { GameResData.player[ LEADER ].def, GameResData.player[ SUPPORT_ID ].def };
        float[] mdef     = { GameResData.player[ LEADER ].mdef, GameResData.player[ SUPPORT_ID ].mdef };

        int leaderSkillId = GameResData.player[ LEADER ].leaderSkillData.id;

        if ( MasterData.UnitLeaderSkillData.ContainsKey( leaderSkillId ) )
        {
            Define.eLeaderSkillOut outParamTyoe = ( Define.eLeaderSkillOut )MasterData.UnitLeaderSkillData[ leaderSkillId ].OutParam;
            // When the leader holds the friend-buff skill, the support gains the leader's stats
            // times the level parameter / 100, plus 10000 extra damage cap. Leader HP 5000 at
            // param 20 adds 1000. Attack gains the strength share times the support's strMul.
            if( GameResData.player[ SUPPORT_ID ].cid > 0 && GameResData.player[ SUPPORT_ID ].enable )
                if( outParamTyoe == Define.eLeaderSkillOut.lo066_FriendBuff )
                {
                    GameResData.CharaStatus statusUpDate = GameResData.player[ SUPPORT_ID ].Clone();    
                
                    float calcRate = GetLeaderSkillParam( LEADER ) / 100.0f;

                    statusUpDate.hp            += hp[ 0 ]        * calcRate;
                    statusUpDate.strength      += strength[ 0 ]  * calcRate;
                    statusUpDate.intelligence  += inte[ 0 ]      * calcRate;
                    statusUpDate.agility       += agility[ 0 ]   * calcRate;
                    statusUpDate.luck          += luck[ 0 ]      * calcRate;
                    statusUpDate.def           += def[ 0 ]       * calcRate;
                    statusUpDate.mdef          += mdef[ 0 ]      * calcRate;

                    statusUpDate.damageLimit   += 10000;
                    
                    statusUpDate.atk += strength[ 0 ] * calcRate * GameResData.player[ SUPPORT_ID ].strMul;
                    
                    gobjChara[ SUPPORT_ID ].GetComponent<PlayerChara>().InitializeUpdateStatus( statusUpDate );
                    GameResData.player[ SUPPORT_ID ].damageLimit += 10000; 

                    // Only this direction adds HP to the dungeon total.
                    if( GameResData.questData.isChocoboDungeon )
                        chocoboTotalHp += ( int )( hp[ 0 ] * calcRate );
                }
        }

        // Reverse transfer, from support to leader, when the support holds the friend-buff skill.
        // This direction does not test for a positive support character id.
        leaderSkillId = GameResData.player[ SUPPORT_ID ].leaderSkillData.id;
        if( MasterData.UnitLeaderSkillData.ContainsKey( leaderSkillId ) 
                && GameResData.player[ SUPPORT_ID ].enable ) 
        { 
            Define.eLeaderSkillOut param = ( Define.eLeaderSkillOut )MasterData.UnitLeaderSkillData[ leaderSkillId ].OutParam;
                 
            if( param == Define.eLeaderSkillOut.lo066_FriendBuff )
            {
                GameResData.CharaStatus statusUpDate = GameResData.player[ LEADER ].Clone(); 

                float calcRate = GetLeaderSkillParam( SUPPORT_ID ) / 100.0f; ;
                
                statusUpDate.hp         += hp[ 1 ]         * calcRate;
                statusUpDate.strength   += strength[ 1 ]   * calcRate;
                statusUpDate.intelligence += inte[ 1 ]     * calcRate;
                statusUpDate.agility      += agility[ 1 ]  * calcRate;
                statusUpDate.luck         += luck[ 1 ]     * calcRate;
                statusUpDate.def          += def[ 1 ]      * calcRate;
                statusUpDate.mdef         += mdef[ 1 ]     * calcRate;
                
                statusUpDate.damageLimit += 10000;
                
                statusUpDate.atk += strength[1 ] * calcRate * GameResData.player[ LEADER ].strMul;
                         
                GameResData.player[ LEADER ].damageLimit += 10000;
                       
                gobjChara[ LEADER ].GetComponent<PlayerChara>().InitializeUpdateStatus( statusUpDate );
            }
        }

        return chocoboTotalHp;
    }
    
    // パーティー全体のINT合計（intUp補正込み）
    public int GetTotalInt()
    {
    	// Sums intelligence over enabled slots with a positive character id, raised by an active
    	// intUp percentage: 200 with param0 50 counts as 300.
    	int totalInt = 0;
    	
	    for( int i = 0; i < playerNum; i++ )
	    {
		    if( !GameResData.player[ i ].enable ) continue;
		    if( GameResData.player[ i ].cid <= 0) continue;
		    
		    GameResData.CharaStatus status = gobjChara[ i ].GetComponent<BattleCharaCommon>().GetStatus();
		    
		    float inte = status.intelligence;
		    
		    var debuffIntUp = gobjChara[ i ].GetComponent<PlayerChara>().GetDebuffDataOne( Define.eStateEffectId.intUp );
            if( debuffIntUp.param0 > 0 ) inte = (float)inte * ( 1f +  debuffIntUp.param0 / 100f );
            
		    totalInt += ( int )inte;
	    }
	    
	    return totalInt;
    }
    
    void OnDisable()
    {
        // Removes the handlers added at Initialize step 10.
        if( GameResData.questData.isChocoboDungeon )
        {
            ChocoboCommon.evUpdateParty -= UpdateChocoboStatus;
            ChocoboCommon.evUpdateAbility -= UpdateChocoboAbility;
            ChocoboCommon.evUpdateWeapon -= SetChocoboWeaponUpdate;
            ChocoboCommon.evGetItem -= UpdateChocoboHp;
            Dungeon_use.evItemUse -= ChocoboItemUse;
        }        
    }

    public bool IsChocoboMapActive()
    {
        return gobjQuestMain.GetComponent<QuestMain>().IsChocoboMapActive();
    }

    /// <summary>
    /// Applies another player's action result: party HP is set directly, and each enemy loses what
    /// it lost on that player's side.
    /// </summary>
    private void MultiUpdate( int pId, int pHp, int[] monHp )
    {
        PffmpManager pffmp = PffmpManager.GetPffmpManager();

        // With more than one player, results this player sent itself are ignored.
        if( pffmp.playerCount > 1 && pffmp.myPlayerID == pId ) return;
        
        HpController.SetHp( pHp );
        // The monsters as the other player's action left them: each takes what it lost there.
        foreach( Enemy enemy in FindObjectsOfType<Enemy>() )
        {
            // Loss is the stored enemy HP minus the reported HP, computed only for enemy ids
            // inside the reported array. 1000 stored and 700 reported deals 300. A gain, no
            // change, or a dead enemy deals nothing.
            int lost = enemy.GetId() < monHp.Length ? ( int )GameResData.enemy[ enemy.GetId() ].hp - monHp[ enemy.GetId() ] : 0;
            if( lost > 0 && enemy.mIsLiveFast )
            {
                enemy.SetDamageFast( lost, null, DamageController.eDamageResultType.normal );
                enemy.SetDamage( lost, DamageController.eDamageResultType.normal, false, true );
            }
        }
    }
    //---------------------------------
    /// <summary>
    /// 初期化が終わ(ってい)るか
    /// </summary>
    /// <returns>bool</returns>
    public bool IsInitializeEnd()
    {
        // True from the call after step 10 has run.
        return ( mInitializeStep > 10 );
    }

    public void SetTotalHpMulti( int totalHp )
    {
        gobjHpController.GetComponent<HpController>().SetTotalHpMulti( totalHp );
    }

    /// <summary>
    /// Looks up the character's leader skill, maps it to its experience table and returns that
    /// table's value for the skill level. Levels outside 1 to 10 give 0.
    /// </summary>
    private float GetLeaderSkillParam( int id )
    {
        int skillId = GameResData.player[id].leaderSkillData.id;
        int lv = GameResData.player[id].leaderSkillData.lv;
        int expId = MasterData.UnitLeaderSkillData[skillId].OutExpId;
        switch ( lv )
        {
            case 1: return MasterData.UnitLeaderSkillExpData[expId].Lv1;
            case 2: return MasterData.UnitLeaderSkillExpData[expId].Lv2;
            case 3: return MasterData.UnitLeaderSkillExpData[expId].Lv3;
            case 4: return MasterData.UnitLeaderSkillExpData[expId].Lv4;
            case 5: return MasterData.UnitLeaderSkillExpData[expId].Lv5;
            case 6: return MasterData.UnitLeaderSkillExpData[expId].Lv6;
            case 7: return MasterData.UnitLeaderSkillExpData[expId].Lv7;
            case 8: return MasterData.UnitLeaderSkillExpData[expId].Lv8;
            case 9: return MasterData.UnitLeaderSkillExpData[expId].Lv9;
            case 10: return MasterData.UnitLeaderSkillExpData[expId].Lv10;
        }
        return 0;
    }
    
    /// <summary>
    /// After a resume, zero HP plays the downed entry for everyone; otherwise an active battle
    /// action brings the characters in standing.
    /// </summary>
    public void SetResumeContinue()
    {
        if( HpController.GetNowHp() == 0 )
        {
            SetCharacterDown();
        }
        else if( gobjBattleMain.GetComponent<BattleController>().IsAction() )
        {
            SetCharacterDown( isDown : false );
        }
    }




    /// <summary>
    /// Returns slot 4 to its default x and re-initializes it as exa support; an empty job (-1)
    /// hides it at x 800 instead.
    /// </summary>
    public void InitSupportMonster()
    {
        int i = 4;
        gobjChara[ i ].SetActive( true );
        gobjChara[ i ].GetComponent<PlayerChara>().InitExaSupport();

        Vector3 setPosition = gobjChara[ i ].transform.localPosition;
        setPosition.x = charaDefaultPos[ i, 0 ];
        if( GameResData.player[ i ].jobId == -1 )
        {
            gobjChara[ i ].SetActive( false );
            setPosition.x = 800f;
        }
        gobjChara[ i ].transform.localPosition = setPosition;
    }
    
    /// <summary>
    /// Hands a saved premium state to each enabled premium owner whose job id equals the saved id.
    /// </summary>
    private void SetPremiumState( GameResData.StateEffect stateData )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !GameResData.player[ i ].premiumData.enable ) continue;
            if( GameResData.player[ i ].jobId == stateData.id ) gobjChara[ i ].GetComponent<PlayerChara>().SetPremiumResume( stateData );
        }
    }
    
    //---------------------------------
    /// <summary>
    ///クローン元オブジェクトの初期化
    /// </summary>
    //---------------------------------
    private void CopyCharaInit( int id )
    {
        int jobId = GameResData.player[id].jobId;

        // The character receives its slot index, its job id and the battle controller object.
        gobjChara[ id ].GetComponent<PlayerChara>().Initialize( id, jobId, gobjBattleMain );
    }
    
    //---------------------------------
    /// <summary>
    /// クローン制作
    /// </summary>
    /// <param name="id">プレイヤーのID（子キャラクター）</param>
    //---------------------------------
    private void CopyCharacter( int id )
    {
        // A disabled slot gets no clone and stays null.
        if( GameResData.player[id].enable == false ) return;
        
        // クローン作成
        GameObject copyObj = GameObject.Instantiate( gobjCopyBase ) as GameObject;
        // The clone sits under the template's parent at the origin. Its child PlayerChara becomes
        // the slot's character, placed at the slot's default position.
        copyObj.transform.parent = gobjCopyBase.transform.parent;
        copyObj.transform.localPosition = Vector3.zero;
        copyObj.transform.localScale = Vector3.one;
        
        gobjChara[ id ] = copyObj.GetComponentInChildren<PlayerChara>().gameObject;
        gobjChara[ id ].transform.localPosition = new Vector3( charaDefaultPos[ id, 0 ], charaDefaultPos[ id, 1 ], 0f );

        CopyCharaInit( id );
    }

    private void ShareAbility()
    {
        // Ten seen-effect entries. When no usable summon is listed, the first ten list entries are
        // all set to ability 1002 and used.
        int activeNum = 10;
        int[] effNo = new int[ activeNum ];
        for( int i = 0; i < activeNum; i++ ) effNo[ i ] = -1;

        List< m_unit_ability >  abiData = new List< m_unit_ability >(); 
        
        for( int num = 0; num < QuestResData.resumeQuest.slotSummonList.Length; num++ )
        {
            if( QuestResData.resumeQuest.slotSummonList[ num ] == -1 ) continue;
            if( !MasterData.UnitAbilityData.ContainsKey( QuestResData.resumeQuest.slotSummonList[ num ]) ) continue;
            m_unit_ability data = MasterData.UnitAbilityData[ QuestResData.resumeQuest.slotSummonList[ num ] ];
            abiData.Add( data );
        }
        
        if( abiData.Count == 0 )
        {
            m_unit_ability data = MasterData.UnitAbilityData[ 1002 ];
            for( int i = 0; i < activeNum; i++ )
            {
                QuestResData.resumeQuest.slotSummonList[ i ] = 1002;
                abiData.Add( data );
            }
        }
        
        // Each summon effect group is joined once; a later duplicate is skipped by comparing it
        // with the entries before it.
        for( int i1 = 0; i1 < abiData.Count; i1++ )
        {
            //重複チェック
            int efNo = abiData[ i1 ].EffectGrp;
            bool isOverlap = false;
            for( int i2 = 0; i2 < i1; i2++ )
            {
                if( effNo[ i2 ] == efNo )
                {
                    isOverlap = true;
                    break;
                }
            }
            if( !isOverlap )
            {
                gobjShareAbility.GetComponent<AttackEffectController>().JoinAbility( efNo, Define.eAbilityType.summon, gobjShareAbility );
            }
            effNo[ i1 ] = efNo;
        }
    }
    
    public void PlayShareAbilityPrem( int id, string abiStr )
    {
        // Plays the named shared effect from the given character.
        gobjShareAbility.GetComponent<AttackEffectController>().SetCharacter( gobjChara[ id ] );
        gobjShareAbility.GetComponent<AttackEffectController>().SetParent( abiStr, null, false );
    }
    
    /// <summary>
    /// Resolves the current slot summon from slotSummonOfs, resetting it to 0 when it is -1 or past
    /// the end. It then plays "Summon_" followed by the effect group padded to three digits, so
    /// group 7 plays Summon_007.
    /// </summary>
    public void PlayShareAbility( int id )
    {
        List< m_unit_ability >  abiData = new List< m_unit_ability >(); 

        for( int num = 0; num < QuestResData.resumeQuest.slotSummonList.Length; num++ )
        {
            if( QuestResData.resumeQuest.slotSummonList[ num ] == -1 ) continue;
            if( !MasterData.UnitAbilityData.ContainsKey( QuestResData.resumeQuest.slotSummonList[ num ]) ) continue;
            m_unit_ability data = MasterData.UnitAbilityData[ QuestResData.resumeQuest.slotSummonList[ num ] ];
            abiData.Add( data );
        }
        int playIndex = QuestResData.resumeBattle.slotSummonOfs;
        // Relies on at least one usable entry; ShareAbility fills the list with ability 1002 when
        // it finds none.
        if( playIndex == -1 || abiData.Count <= QuestResData.resumeBattle.slotSummonOfs ) playIndex = QuestResData.resumeBattle.slotSummonOfs = 0;
        int efNo = abiData[ playIndex ].EffectGrp;
        string str = "Summon_" + efNo.ToString( "000" );
        gobjShareAbility.GetComponent<AttackEffectController>().SetCharacter( gobjChara[ id ] );
        gobjShareAbility.GetComponent<AttackEffectController>().SetParent( str, null, false );
    }
    
    /// <summary>
    /// Builds ability data for the current slot summon using the same offset rule as
    /// PlayShareAbility, marked with the slotSummon attack type.
    /// </summary>
    public GameResData.CharaAbilityData GetPlaySummonData()
    {
        List< m_unit_ability >  abiData = new List< m_unit_ability >(); 

        for( int num = 0; num < QuestResData.resumeQuest.slotSummonList.Length; num++ )
        {
            if( QuestResData.resumeQuest.slotSummonList[ num ] == -1 ) continue;
            if( !MasterData.UnitAbilityData.ContainsKey( QuestResData.resumeQuest.slotSummonList[ num ]) ) continue;
            m_unit_ability data = MasterData.UnitAbilityData[ QuestResData.resumeQuest.slotSummonList[ num ] ];
            abiData.Add( data );
        }
        int playIndex = QuestResData.resumeBattle.slotSummonOfs;
        if( playIndex == -1 || abiData.Count <= QuestResData.resumeBattle.slotSummonOfs ) playIndex = QuestResData.resumeBattle.slotSummonOfs = 0;
        m_unit_ability dat = abiData[ playIndex ];
        GameResData.CharaAbilityData charaAbilityData = new GameResData.CharaAbilityData();
        charaAbilityData.data.masterId        = dat.Id;
        charaAbilityData.data.id              = dat.EffectGrp;
        charaAbilityData.data.name            = dat.Name;
        charaAbilityData.data.actName         = dat.ActName;
        charaAbilityData.data.type            = ( Define.eAbilityType )dat.Kind;
        charaAbilityData.data.effectType      = ( Define.eAbilityEffectType )dat.EffectKind;
        charaAbilityData.data.effectValue     = dat.EffectParam0;
        charaAbilityData.data.effectArea      = ( int )dat.EffectParam1;
        charaAbilityData.data.effectTurn      = ( int )dat.EffectParam2;
        charaAbilityData.data.effectValue2    = ( int )dat.EffectParam3;
        charaAbilityData.data.sorceryType     = ( Define.eSorceryType )dat.SorceryType;
        charaAbilityData.data.effectRate      = dat.EffectRate;
        charaAbilityData.data.invocCount      = dat.InvocCount;
        charaAbilityData.data.info            = dat.Info;
        charaAbilityData.data.damageType      = dat.DamageType;
        charaAbilityData.data.atkAddition     = dat.AtkAddition;
        charaAbilityData.data.attackType      = Define.eAbilityAttackType.slotSummon; 
        charaAbilityData.data.attr[ 0 ]       = dat.Attr1;
        charaAbilityData.data.attr[ 1 ]       = dat.Attr2;
        charaAbilityData.data.attr[ 2 ]       = dat.Attr3;
        charaAbilityData.data.attr[ 3 ]       = dat.Attr4;
        charaAbilityData.data.attr[ 4 ]       = dat.Attr5;
        charaAbilityData.data.attr[ 5 ]       = dat.Attr6;
        charaAbilityData.data.attr[ 6 ]       = dat.Attr7;
        charaAbilityData.data.attr[ 7 ]       = dat.Attr8;
        charaAbilityData.data.attrFly         = dat.AttrFly;
        return charaAbilityData;
    }
    
    public bool IsPlayShareAbility()
    {
        return gobjShareAbility.GetComponent<AttackEffectController>().IsPlaying();
    }
    
    private bool InitCharacter( int id )
    {
        // Null slots count as already initialized.
        if( gobjChara[ id ] == null ) return true;
        return gobjChara[ id ].GetComponent<PlayerChara>().Initialize();
    }
    
    /// <summary>
    /// 奇襲開始時のムーブ登場
    /// </summary>
    public void SetBattleStartIn()
    {
        SetCharacterDown();
    }
    
    public void SetChocoboMove()
    {
        // Starts the dungeon move for every enabled character and moves all status panels out.
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetChocoboMove();
        }

        gobjAttrCharaController.GetComponent<AttrCharaController>().SetOutAll();
    }
    
    
    
    public void SetStand()
    {
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // Puts every enabled character into its stand state and moves all status panels out.
            gobjChara[ i ].GetComponent<PlayerChara>().SetStand();
        }

        gobjAttrCharaController.GetComponent<AttrCharaController>().SetOutAll();
    }
    
    public void SetBattlePhaseStart()
    {
        // Prepares the battle phase. It resets the start-skill chain to wait, pauses the gauge and
        // timer, sets the order flags and, when no operation skip is set, queues the pre-attack
        // event actions.
        mSkillPlayState = QuestDefine.eBattleStartSkill.wait;
        mIsStartInterrupt = false;
        gobjBreakGauge.GetComponent<BreakGauge>().SetActive( false );
        ExaTimer.TimerActive( false );
        
        bool multiActive = false;

        // Protection follows whether the heal-song state is active.
        QuestResData.partyBonus.isProtect = AbilityStateController.IsActiveState( 
                                                true, Define.eAbilityEffectType.healSong );

        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetBattleOrder( mFirstSetId == i, mLastSetId == i );
        }
        
        if( GameResData.skipOpType == 0 )
        {
            // Grand trine is performed by the first enabled job-67 character, or by slot 0 when
            // there is none.
            if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.GrandTrine ) )
            {
                int actChara = 0;
                
                for( int i = 0; i < 5; i++ )
                {
                    if( !GameResData.player[ i ].enable ) continue;
                    if( GameResData.player[ i ].jobId == 67 )
                    {
                        actChara = i;
                        break;
                    }
                }
                
                BattleController.ActionArg actArg = new BattleController.ActionArg();
                actArg.eventId = 19;
                BattleCommon.EntryBattleController( gobjChara[ actChara ], null, BattleController.ActionType.eventAction, 1f, actArg, true );
                
                multiActive = true;
                
                if( GameResData.questData.isMulti )
                {
                	int gobjId = gobjChara[actChara].GetComponent<PlayerChara>().GetId();
                
				    PffmpManager pffmp = PffmpManager.GetPffmpManager();
	                pffmp.AddQueuePlayerB( gobjId, ePffmpAction.JsEffectAfter,
		                            	   PhotonTargets.AllViaServer );
                }
            }
            
            
            if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.mutsukiBomb ) )
            {
				GameResData.StateEffect abiData = AbilityStateController.GetActiveAbilityData( true, Define.eAbilityEffectType.mutsukiBomb );
                // The bomb's effectValue holds the party slot that performs it.
                int actChara = ( int )abiData.effectValue;
                
                BattleController.ActionArg actArg = new BattleController.ActionArg();
                actArg.eventId = 22;
                BattleCommon.EntryBattleController( gobjChara[ actChara ], null, BattleController.ActionType.eventAction, 1f, actArg, true );
                multiActive = true;
                
                if( GameResData.questData.isMulti )
                {
                	int gobjId = gobjChara[actChara].GetComponent<PlayerChara>().GetId();
                
				    PffmpManager pffmp = PffmpManager.GetPffmpManager();
	                pffmp.AddQueuePlayerB( gobjId, ePffmpAction.JsEffectAfter,
		                            	   PhotonTargets.AllViaServer );
                }
            }
            
            

            
            // Only the first entry holding praise runs its event.
            for( int i = 0; i < gobjEntryList.Count; i++ )
            {
                if( gobjEntryList[ i ].GetComponent<PlayerChara>().IsJobSkill( Define.eSkill.s042_Praise ) )
                {
                    BattleController.ActionArg actArg = new BattleController.ActionArg();
                    actArg.eventId = 14;
                    BattleCommon.EntryBattleController( gobjEntryList[ i ], null, BattleController.ActionType.eventAction, 1f, actArg, true );
                    multiActive = true;
                    
                    if( GameResData.questData.isMulti )
	                {
	                	int gobjId = gobjEntryList[i].GetComponent<PlayerChara>().GetId();
	                
					    PffmpManager pffmp = PffmpManager.GetPffmpManager();
		                pffmp.AddQueuePlayerB( gobjId, ePffmpAction.JsEffectAfter,
			                            	   PhotonTargets.AllViaServer );
	                }
	                break;
                }
            }
            
            // Catch-out runs only while the break is active, and only for its first holder in the
            // entry list.
            if( BreakGauge.IsBreakActive( true ) )
            {
                for( int i = 0; i < gobjEntryList.Count; i++ )
                {
                    if( gobjEntryList[ i ].GetComponent<PlayerChara>().IsJobSkill( Define.eSkill.s046_CatchOut ) )
                    {
                        BattleController.ActionArg actArg = new BattleController.ActionArg();
                        actArg.eventId = 16;
                        BattleCommon.EntryBattleController( gobjEntryList[ i ], null, BattleController.ActionType.eventAction, 1f, actArg, true );
                        
                        if( GameResData.questData.isMulti )
		                {
		                	int gobjId = gobjEntryList[i].GetComponent<PlayerChara>().GetId();
		                
						    PffmpManager pffmp = PffmpManager.GetPffmpManager();
			                pffmp.AddQueuePlayerB( gobjId, ePffmpAction.JsEffectAfter,
				                            	   PhotonTargets.AllViaServer );
		                }
                        
                        multiActive = true;
                        break;
                    }
                }
            }
            
            // Only the first entry's locked attacks are queued here; EntryBattleAll skips locked
            // entries.
            if( gobjEntryList.Count > 0 )
            {
                bool isLock = gobjEntryList[ 0 ].GetComponent<PlayerChara>().IsAttackLock();
                if( isLock )
                {
                    int actNum = gobjEntryList[ 0 ].GetComponent<PlayerChara>().GetAttackNum();
                    bool isDestructive = gobjEntryList[ 0 ].GetComponent<PlayerChara>().IsDestructiveSwordAttack();
                    
                    for( int i = 0; i < actNum; i++ )
                    {
                        // Attack types are 1 for the first hit and 2 for later hits; with a
                        // destructive sword attack, the first later hit becomes 3. actNum 3 with
                        // destructive gives 1, 3, 2.
                        int actType = ( i == 0 ) ? 1 : 2; //列
                        
                        if( actType == 2 && isDestructive )
                        {
                            actType = 3; //グラビティ
                            isDestructive = false;
                        }
                        
                        BattleCommon.EntryBattleController( gobjEntryList[ 0 ], null, BattleController.ActionType.attack, actType, null, isLock );
                    }
                    
                    if( GameResData.questData.isMulti )
	                {
	                	int gobjId = gobjEntryList[0].GetComponent<PlayerChara>().GetId();
	                
					    PffmpManager pffmp = PffmpManager.GetPffmpManager();
		                pffmp.AddQueuePlayerB( gobjId, ePffmpAction.JsEffectAfter,
			                            	   PhotonTargets.AllViaServer );
	                }
	                
                    multiActive = true;
                }
            }
            
        }

        // Multi-play: queued actions are followed by a multiNext action; with nothing queued, this
        // player's phase ends at once.
        if( GameResData.questData.isMulti)
        {
            int myId = PffmpManager.GetPffmpManager().myPlayerID;
            PffmpManager pffmp = PffmpManager.GetPffmpManager();
            if( multiActive )
            {
                BattleCommon.EntryBattleController( null, null, BattleController.ActionType.multiNext, 1f, null );
                pffmp.AddQueuePlayerB( 0, ePffmpAction.JsEffectAfter,
            	                       PhotonTargets.AllViaServer );
            }
            else
            {
                pffmp.ClearActiveClient( PhotonTargets.All );
                pffmp.SetPhaseEnd( myId, PhotonTargets.All );
            }
        }
        
        mIsBattlePhase = true;
    }
    
    public bool IsBattlePhase()
    {
        return mIsBattlePhase;
    }
    
    public void SetBattleStartLeaderSkill( int battleNum )
    {
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().InitBattleStart();
        }

        // Chocobo battles do not record the battle number.
        if( !GameResData.questData.isChocoboDungeon ) QuestResData.resumeBattle.BattleNum = battleNum;
        
        LeaderSkill.CalcUpdate();

        // Ability charge rate from the leader skill; a rate of 0 skips both the charge and the
        // ready pass.
        int rate = ( int )LeaderSkill.GetRate( Define.eLeaderSkillOut.lo064_AbiChargeRate );
        if( rate == 0 ) return;
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().GetAbilityRateCharge( rate, false, false, true );
        }
        
        SetCommandAbilityPoint( 0, isSkill : true );
    }
    
    public void NextBattlePremCheck()
    {
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // Lets each enabled character run its between-battle premium check.
            gobjChara[ i ].GetComponent<PlayerChara>().NextBattlePremCheck();
        }
    }
    
    public bool EntryBattleAll()
    {
        // A pending all-down consumes this call: nothing is queued and false is returned.
        if( mIsAllDown )
        {
            mIsAllDown = false;
            return false;
        }
        
        // With operations skipped, the queue is cleared and no attacks are made.
        if( GameResData.skipOpType > 0 )
        {
            gobjEntryList.Clear();
            return true;
        }
        
        // Normal attacks for each unlocked entry, using the same type order as
        // SetBattlePhaseStart.
        foreach( GameObject obj in gobjEntryList )
        {
            bool isLock = obj.GetComponent<PlayerChara>().IsAttackLock();
            if( isLock ) continue;
            //回数
            int actNum = obj.GetComponent<PlayerChara>().GetAttackNum();
            //グラビティ有無
            bool isDestructive = obj.GetComponent<PlayerChara>().IsDestructiveSwordAttack();
            
            for( int i = 0; i < actNum; i++ )
            {
                int actType = ( i == 0 ) ? 1 : 2; //列
                
                if( actType == 2 && isDestructive )
                {
                    actType = 3; //グラビティ
                    isDestructive = false;
                }
                
                BattleCommon.EntryBattleController( obj, null, BattleController.ActionType.attack, actType, null, isLock );
            }
        }
        // Extra rounds: each active haste-type state adds one event action (id 1) by the first
        // entry, then a type-2 attack from every entry not skipping. An empty entry list makes the
        // method return false before the list is cleared.
        mPremHesteNum = 0;
        
        // 魔性の緊急加速
        bool active = AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.premHaste );
        BattleController.ActionArg actArg = new BattleController.ActionArg();
        actArg.eventId = 1;
        if( active )
        {
            if( gobjEntryList.Count == 0 ) return false;
            BattleCommon.EntryBattleController( gobjEntryList[ 0 ], null, BattleController.ActionType.eventAction, 1f, actArg );
            foreach( GameObject obj in gobjEntryList )
            {
                if( obj.GetComponent<PlayerChara>().IsAttackSkip() ) continue;
                BattleCommon.EntryBattleController( obj, null, BattleController.ActionType.attack, 2f, null );
            }
            mPremHesteNum++;
        }

        // 強襲妖精の奇岩一閃
        active = AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.premHasteFairy );
        if( active )
        {
            if( gobjEntryList.Count == 0 ) return false;
            BattleCommon.EntryBattleController( gobjEntryList[ 0 ], null, BattleController.ActionType.eventAction, 1f, actArg );
            foreach( GameObject obj in gobjEntryList )
            {
                if( obj.GetComponent<PlayerChara>().IsAttackSkip() ) continue;
                BattleCommon.EntryBattleController( obj, null, BattleController.ActionType.attack, 2f, null );
            }
            mPremHesteNum++;
        }
        //魔性の歌

        GameResData.StateEffect singData = AbilityStateController.GetActiveAbilityData( true, Define.eAbilityEffectType.premSing );
        if( singData != null )
        {
            // The sing state adds a round only when its effectValue2 is 3.
            if( singData.effectValue2 == 3 )
            {
                if( gobjEntryList.Count == 0 ) return false;
                BattleCommon.EntryBattleController( gobjEntryList[ 0 ], null, BattleController.ActionType.eventAction, 1f, actArg );
                foreach( GameObject obj in gobjEntryList )
                {
                    if( obj.GetComponent<PlayerChara>().IsAttackSkip() ) continue;
                    BattleCommon.EntryBattleController( obj, null, BattleController.ActionType.attack, 2f, null );
                }
                mPremHesteNum++;
            }
        }

        // 同期空中機動射撃
        GameResData.StateEffect driveData = AbilityStateController.GetActiveAbilityData( true, Define.eAbilityEffectType.aerialDrive );
        if( driveData != null )
        {
            if( gobjEntryList.Count == 0 ) return false;
            
            // Aerial drive repeats the round effectValue times, counting each one.
            for( int i = 0; i < driveData.effectValue; i++ )
            {
                BattleCommon.EntryBattleController( gobjEntryList[ 0 ], null, BattleController.ActionType.eventAction, 1f, actArg );
                foreach( GameObject obj in gobjEntryList )
                {
                    if( obj.GetComponent<PlayerChara>().IsAttackSkip() ) continue;
                    BattleCommon.EntryBattleController( obj, null, BattleController.ActionType.attack, 2f, null );
                }
                mPremHesteNum++;
            }
        }
        
        gobjEntryList.Clear();
        
        return true;
    }
    
    public void EntryListReset()
    {
        if( mSkillActive ) gobjEntryList.Clear();
    }
    
    public void HasteEnable( bool active )
    {
            // Returns the battle controller to player wait and uses up one haste round.
            gobjBattleMain.GetComponent<BattleController>().SetWaitStatus( BattleController.ActionNext.playerWait );
        
        mPremHesteNum--;
    }
    
    public void SetBattleFirstSkill()
    {
        SingInit();
    }

    /// <summary>
    /// Asks each enabled character in slot order to start the given start-of-battle skill;
    /// battleSet counts successes so far. For the listed single-actor skills, the method returns
    /// after the first success. For the rest, every character may try and the result reports
    /// whether any did. Skipped operations give false.
    /// </summary>
    private bool SetBattleStartSkill( QuestDefine.eBattleStartSkill setId )
    {

        if( GameResData.skipOpType > 0 ) return false;
        
        int battleSet = 0;
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[i].enable ) continue;
            bool set = gobjChara[ i ].GetComponent<PlayerChara>().SetBattleStartSkill( battleSet, setId );
            if( set )
            {
                battleSet++;
                switch( setId )
                {
                    case QuestDefine.eBattleStartSkill.Preparation:  return true;
                    case QuestDefine.eBattleStartSkill.Slot:  return true;
                    case QuestDefine.eBattleStartSkill.BahamutShin:  return true;
                    case QuestDefine.eBattleStartSkill.BlueMagic:  return true;
                    case QuestDefine.eBattleStartSkill.ExtremeLight:  return true;
                    case QuestDefine.eBattleStartSkill.LightningStorm:  return true;
                    case QuestDefine.eBattleStartSkill.HolyRay:  return true;
                    case QuestDefine.eBattleStartSkill.DarkFate:  return true;
                    case QuestDefine.eBattleStartSkill.AreaAid:  return true;
                    case QuestDefine.eBattleStartSkill.AidingShooting:  return true;
                }
            }
        }
        if( battleSet > 0 ) return true;
        return false;
    }

    public bool SetPraiseSkill( QuestDefine.eBattleStartSkill skill )
    {
        return SetBattleStartSkill( skill );
    }
    
    private void SetBattleStartSkillEnd()
    {
        // Resets the shelling break rate and ends each character's order state.
        QuestResData.partyBonus.breakShellingRate = 1f;
        
        for( int i = 0; i < playerNum; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetBattleOrderEnd();
        }
    }
    
    //---------------------------------
    /// <summary>
    /// ゲーム開始
    /// </summary>
    //---------------------------------
    public void GameStart()
    {
        // Ignored until Initialize step 0 has run.
        if( gobjThis == null ) return;
        if( gobjChara == null ) return;
        
        if( !GameResData.questData.isChocoboDungeon )
        {
            // Outside the dungeon, only an exa support slot with a job and enable set comes in;
            // every other slot is sent out.
            for( int i = 0; i < 5; i++ )
            {
                if( gobjChara[ i ] == null ) continue;
                GameObject obj = gobjChara[ i ];
                if( QuestResData.IsExaSupport( i ) && GameResData.player[ i ].jobId != -1 && GameResData.player[ i ].enable )
                {
                    obj.GetComponent<PlayerChara>().SetIn();
                }
                else
                {
                    obj.GetComponent<PlayerChara>().SetOut();
                }
            }
        }
        
        mNowState = ePartyState.None;
        
        mFirstSetId  = -1;
        mLastSetId = -1;
        
        mSetNum = 0;
        
        mIsGameActive = true;
        mIsAllDown = false;
        mIsBattlePhase = false;
        
        // On resume outside the dungeon, the saved first-turn flag is used; otherwise the battle
        // starts on its first turn.
        if( GameResData.questData.isResume && !GameResData.questData.isChocoboDungeon )
        {
            GameResData.questData.isFirstTurn = QuestResData.resumeBattle.isTurnFirst;

        }
        else
        {
            GameResData.questData.isFirstTurn = true;
        }
        
        QuestResData.turnDamageTotal = 0;
        QuestResData.turnDamageNum = 0;
    }
    
    public void ExaNextInit() 
    {
        for( int i = 0; i < 5; i++ )
        {
            if( gobjChara[i] == null ) continue;
                
            // Singers stay on the field between exa stages; the others leave. Leader-skill
            // counters reset for all five slots.
            gobjChara[ i ].GetComponent<PlayerChara>().SetBaseAnim();
            
            if( GameResData.player[i].skillData.id != Define.eSkill.s024_Sing ) gobjChara[ i ].GetComponent<PlayerChara>().SetOut();
            QuestResData.resumeBattle.leaderSkillCnt[i] = 0 ;
        }
        
        mSetNum = 0;
    }
    
    public void InitCharacter()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( gobjChara[i] == null ) continue;
                
            // Singers stay on the field unless asleep or frozen; everyone else leaves, and
            // turn-order tracking restarts.
            gobjChara[ i ].GetComponent<PlayerChara>().SetBaseAnim();
            
            if( GameResData.player[i].skillData.id != Define.eSkill.s024_Sing )
            {
                gobjChara[ i ].GetComponent<PlayerChara>().SetOut();
            }
            else if( gobjChara[ i ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.sleep ) || 
                       gobjChara[ i ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.freeze ) ) 
            {
                gobjChara[ i ].GetComponent<PlayerChara>().SetOut();
            }
        }
        
        mNowState = ePartyState.None;
        GameResData.questData.isFirstTurn = true;
        mFirstSetId  = -1;
        mLastSetId = -1;
        mSetNum = 0;        
    }
    
    public bool IsCaPlay()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            // True while any character is still playing its charge animation.
            if( obj.GetComponent<PlayerChara>().IsCaPlay() ) return true;
        }
        
        return false;
    }
    
    
    
    //---------------------------------
    /// <summary>
    /// 再生中のものがあるか
    /// </summary>
    /// <returns>bool</returns>
    //---------------------------------
    public bool IsPlayEffect()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( obj.GetComponent<PlayerChara>().IsPlayEffect() ) return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// キャラクター出撃(行動順に（行動にかかわらず）出撃する)
    /// </summary>
    /// <param name="id">プレイヤーID</param>
    public int SetCharacter( int id, int linePanelNum )
    {
        if( gobjChara[ id ] == null ) return -1;
        
        gobjChara[ id ].SetActive(true);
        gobjChara[ id ].GetComponent<PlayerChara>().SetPanelNum( linePanelNum, mSetNum );
        gobjChara[ id ].GetComponent<PlayerChara>().InStart( isDown : false );
        // Only a character that can act takes an order number; otherwise -1 is returned and the
        // first and last ids stay unchanged. Three acting sorties in a turn get 1, 2 and 3.
        if( gobjChara[ id ].GetComponent<PlayerChara>().IsCanNotAction( true ) == false )
        {
            mSetNum++;
            QuestResData.attackNum = mSetNum;
            if( mFirstSetId == -1 )
                mFirstSetId = id;
            
            mLastSetId = id;
            CheckSortieSkill( id );
            return mSetNum;
        }
        
        return -1;
    }
    
    private void CheckSortieSkill( int id )
    {
        // Every character reacts to the sortie of id, then the sortied character checks its own
        // sortie skills.
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().CheckSortieSkill( id );
        }
        
        if( gobjChara[ id ] != null )
        {
            gobjChara[ id ].GetComponent<PlayerChara>().CheckSortiePowPraSkill( id );
        }
    }
    public void DownSortieSkill()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().DownSortieSkill();
        }
    }
    
    /// <summary>
    /// 全キャラ登場
    /// </summary>
    public void SetCharacterDown( bool isDown = true )
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().InStart( isDown );
        }
    }
    
    public void SetDownLine( int id )
    {
        gobjChara[ id ].GetComponent<PlayerChara>().SetDownState();
    }
    public void SetDown( int id )
    {
        gobjAttrCharaController.GetComponent<AttrCharaController>().SetCharaDownSkill( id );
    }
    
    public void LowCharacterUpdate( int id, bool isOut = false )
    {
        // isOut true moves the slot's status panel out; false brings it back.
        if( isOut )
        {
            gobjAttrCharaController.GetComponent<AttrCharaController>().SetOut( id, -1 );
        }
        else
        {
            gobjAttrCharaController.GetComponent<AttrCharaController>().SetIn( id, false );
        
        }
        
        
    }
    
    //---------------------------------
    /// <summary>
    /// 全キャラ退避
    /// </summary>
    //---------------------------------
    public void OutCharacter()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().SetOut();
        }
    }
    
    public void TurnEndUpdate( bool isPremiumUpdate = false )
    {
        // Turn-end bookkeeping: ability states tick, slip damage is re-read, and the turn order
        // and attack count start over.
        UpdateAbility( isPremiumUpdate );
        CheckSlipData();
        
        mFirstSetId = -1;
        mLastSetId = -1;
        
        mSetNum = 0;
        
        mIsAllDown = false;
        QuestResData.attackNum = 0;
    }
    
    //プレイヤーのスリップ確認
    public void CheckSlipData()
    {		
        // Sums param0 over active slip debuffs that still have turns left; the tick interval comes
        // from the last such debuff found.
        mIsSlipActive = false;
        mSlipDamage = 0;
        
        foreach( GameObject obj in gobjChara )
        {
            //メンバーが見つからなかったら弾く
            if( obj == null ) continue;
            //デバフを取得する
            var slipData = obj.GetComponent<PlayerChara>().GetDebuffDataOne( Define.eStateEffectId.slip );
            //アクティブチェック
            if( !slipData.isActive ) continue;
            //ターン数が０なら弾く
            if( slipData.turn == 0 ) continue;

            //スリップダメージ加算
            mSlipDamage += slipData.param0;
            //スリップ時間格納
            mSlipCountMax = slipData.param1;
        
        }
        //スリップが有効化チェック
        if( mSlipDamage > 0 )
        {
            //スリップフラグチェック
            mIsSlipActive = true;
            // An interval below 5 is replaced by 60, about one second at 60 frames per second.
            // With no slip, the elapsed count restarts.
            if( mSlipCountMax < 5 )
            {
                //スリップ最低時間はマスデータで０で設定されている為
                mSlipCountMax = 60;
            }
            //スリップが無ければ経過時刻をリセットする
        }else mSlipCount = 0f;
        
    }
    
    public void SkillNext()
    {
        // Per-battle bonuses return to neutral and every character drops its per-battle skill
        // state.
        QuestResData.partyBonus.breakRate = 1f;
        QuestResData.partyBonus.breakShellingRate = 1f;
        QuestResData.partyBonus.dragonPower = 0f;
        QuestResData.partyBonus.skillCritical = false;
        
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().ResetSkillBattleNext();
        }

        mIsBattlePhase = false;
    }
    
    //---------------------------------
    /// <summary>
    /// バトルでのバフデバフ類リセット
    /// </summary>
    /// <param name="hpRec"> HPゲージをリセットするか</param>
    /// <param name="isEndPremium"> エンドフェイズのプレミアム処理を行うか</param>
    //---------------------------------
    public void ResetState( bool hpRec = true, bool isEndPremium = true )
    {
        // hpRec restores the HP gauge first. Status ailments are then cleared, and isEndPremium
        // starts the end-phase machine at premium.
        if( hpRec )
        {
            gobjHpController.GetComponent<HpController>().Reset();
        }
        ResetDebuff( true );	
        if( isEndPremium )
        {
            SetEndPhasePremium( GameResData.questData.isChocoboDungeon );
            mEndPhaseStat = eEndPhaseStat.premium;
        }
        mIsAllDown = false;
        mIsSlipActive = false;
    }

    public void ContinueState( bool isResumeContinue )
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().ContinueState( isResumeContinue );
        }
        gobjDeathEffect.SetActive( false );
    }
    
    /// <summary>
    /// バトルでのデバフ類リセット
    /// </summary>
    /// <param name="isState">trueはステータス異常もクリアしてHPゲージの色もリセット</param>
    /// <param name="isLowUpdate">trueは下段テクスチャの更新あり</param>
    public void ResetDebuff( bool isState = true, bool isLowUpdate = false )
    {
        // After a revival inside the dungeon, this call keeps status ailments.
        if( mIsRevivalContinue && GameResData.questData.isChocoboDungeon )
        {
            isState = false;
        }
        
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().ResetDebuff( isState );
        }
        if( isLowUpdate )
        {
            gobjAttrCharaController.GetComponent<AttrCharaController>().RecoveryDebuff();
        }
        mIsRevivalContinue = false;
    }
    
    /// <summary>
    /// スキルインターラプト１
    /// </summary>
    /// <return> bool </return>
    private bool IsIntrrupt()
    {
        // Starts the battle controller once and reports whether it started; later calls return
        // false until Update clears the guard.
        if( mIntrruptCheck == false )
        {
            bool set = BattleCommon.StartBattleController();
            mIntrruptCheck = true;
            return set;
        }
        
        return false;
    }
    
    private bool IsPlayEndPhase( eEndPhaseStat state )
    {
        // True while any character is still playing the given step; the none step counts as
        // finished.
        if( state == eEndPhaseStat.none ) return false;

        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            eEndPhaseStat nowState = obj.GetComponent<PlayerChara>().GetEndPhaseState();
            if( nowState == state ) return true;
        }
        return false;
    }

    public void CheckEndPremium()
    {
        // Acts only while the end phase is at its premium step.
        if( mEndPhaseStat != eEndPhaseStat.premium ) return;
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().CheckEndPremium();
        }
    }
    
    public void StartFirstSkill()
    {
        mSkillActive = true;
    }
    
    void Update()
    {
        // Per-frame work stops after a quest clear.
        if( mIsClear == false )
        {
            if( mIsGameActive && GameResData.menuEnable == false && gobjQuestMain.GetComponent<QuestMain>().IsChocoboMapActive() == false )
            {
                //スリップ中で且つ女神の守りで無い
                if( mIsSlipActive && AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.guardianDeity ) == false )
                {
                    // deltaTime * 60 adds about 1 per frame at 60 fps, so an interval of 60 ticks
                    // roughly once per second. Slip is paused while the guardian deity state is
                    // active.
                    mSlipCount += Time.deltaTime * 60f;
                    if( mSlipCount > mSlipCountMax )
                    {
                        gobjHpController.GetComponent<HpController>().SetSlipDamage( mSlipDamage );
                        mSlipCount = 0;
                    }
                }
                
            }
            
            // 初期化中はスルー
            if( mInitializeStep > 10 && gobjChara != null)
            {
                // Equipment checks run every frame once initialization has finished.
                foreach( GameObject obj in gobjChara )
                {
                    if( obj == null ) continue;
                    obj.GetComponent<PlayerChara>().UpdateDefBracelet();
                    obj.GetComponent<PlayerChara>().HumbaverBeltCheck();
                }
            }
            
            // Runs every frame but acts only when the HP-up leader skill rate crosses 1.
            UpdateHpAndBuffLs( setUpdate : true, outUpdate : false );
        }
        
        // Each end-phase step advances once no character is still playing it.
        switch( mEndPhaseStat )
        {
            case eEndPhaseStat.premium:
                if( !IsPlayEndPhase( mEndPhaseStat ) )
                {
                    foreach( GameObject obj in gobjChara )
                    {
                        if( obj == null ) continue;
                        obj.GetComponent<PlayerChara>().SetEndPhase( eEndPhaseStat.debuff, 0, false );
                    }
                    mEndPhaseStat = eEndPhaseStat.debuff;
                }
            break;
            case eEndPhaseStat.debuff:
                if( !IsPlayEndPhase( mEndPhaseStat ) )
                {
                    
                    // Multi-play: the debuff step ends this player's effect phase when it is in
                    // the after-action effect phase.
                    if( GameResData.questData.isMulti )
				    {
				        int myId = PffmpManager.GetPffmpManager().myPlayerID;
					    PffmpManager pffmp = PffmpManager.GetPffmpManager();
		                if( pffmp.MyPhase == ePffmpPhase.PsEffectAfterAction )
		                {
				            pffmp.ClearActiveClient( PhotonTargets.All );
				            pffmp.SetPhaseEnd( myId, PhotonTargets.All );
				        }
				    }
				    
                    gobjHpController.GetComponent<HpController>().DeadCheck();
                    mEndPhaseStat = eEndPhaseStat.deadCheck;
                }
            break;
            case eEndPhaseStat.deadCheck:
                // Waits for a pending win or death sequence before starting the ability step.
                if( mNowState == ePartyState.None )
                {
                    foreach( GameObject obj in gobjChara )
                    {
                        if( obj == null ) continue;
                        obj.GetComponent<PlayerChara>().SetEndPhase( eEndPhaseStat.ability, 0, false );
                    }
                    mEndPhaseStat = eEndPhaseStat.ability;
                }
            break;
            case eEndPhaseStat.ability:
                // The ability step lasts one frame; IsEndPhaseEnd then asks each character whether
                // it is done.
                mEndPhaseStat = eEndPhaseStat.none;
            break;
        }
        
        switch( mNowState )
        {
            // Death: once animations end, the characters are set dead. The game-over message is
            // shown unless the invulnerability leader skill is active with no revival used, and in
            // multi-play only during the game-over phase.
            case ePartyState.Die:
                if( IsPlayerAnimEnd() )
                {
                    foreach( GameObject obj in gobjChara )
                    {
                        if( obj == null ) continue;
                        obj.GetComponent<PlayerChara>().SetDie();
                    }
                   
                    if( GameResData.questData.isMulti )
				    {
					    PffmpManager pffmp = PffmpManager.GetPffmpManager();
					    if( pffmp.MyPhase == ePffmpPhase.GameOver )
					    {
                            if( QuestResData.resumeBattle.isRevival || 
                                 !LeaderSkill.IsActive( Define.eLeaderSkillOut.lo060_Invulnerability ) )
						    {
				      		    MsgWindow.SetMessage( 0, MsgWindow.ePriority.premium, false, 30, 0 );
						    }
					    }
				    }
				    else
				    {
                        if( QuestResData.resumeBattle.isRevival || 
                             !LeaderSkill.IsActive( Define.eLeaderSkillOut.lo060_Invulnerability ) )
			      		{
				       		MsgWindow.SetMessage( 0, MsgWindow.ePriority.premium, false, 30, 0 );
			      		}
				    }
				    
                    mIsSlipActive = false;
                    // The start-skill chain also restarts from First.
                    mNowState = ePartyState.None;
                    
                    mSkillActive = false;
                    mSkillPlayState = QuestDefine.eBattleStartSkill.First;
                }
            break;
            case ePartyState.Win:
                if( IsPlayerAnimEnd() )
                {
                    foreach( GameObject obj in gobjChara )
                    {
                        if( obj == null ) continue;
                        obj.GetComponent<PlayerChara>().SetWin();
                    }
                    
                    mNowState = ePartyState.None;
                    
                    // SetNext reports whether no further battle follows, which stops the per-frame
                    // slip handling.
                    bool isFinish = gobjBattleMain.GetComponent<BattleMain>().SetNext();
                    if( isFinish )
                    {
                        mIsGameActive = false;
                    }
                }
            break;
            default:
                // スキル一括処理
                if( mSkillActive )
                {
                    // 歌スキル中は待ち
                    if( IsPlayerSkill() ) return;
                    
                    if( BattleCommon.IsActiveBattleController() )
                    {
                        mIsStartInterrupt = true;
                        return;
                    }
                    
                    // After an interruption, or while the break is active, the break gauge is
                    // hidden.
                    if( mIsStartInterrupt || BreakGauge.IsBreakActive( true ) )
                    {
                        gobjBreakGauge.GetComponent<BreakGauge>().SetActive( false );
                        mIsStartInterrupt = false;
                    }
                    
                    if( mIntrruptCheck && !BattleCommon.IsActiveBattleController() )
                    {
                        mIntrruptCheck = false;
                    }
                    
                    // Multi-play advances the chain only during the before-action effect phases.
                    if( GameResData.questData.isMulti )
                    {
                        ePffmpPhase phase = PffmpManager.GetPffmpManager().MyPhase;
                        if( phase != ePffmpPhase.PsEffectBeforeAction && phase != ePffmpPhase.JsEffectBeforeAction ) return;
                    }
                    
                    // Each case is named after the skill already issued. A case whose call result
                    // is tested stays put until no character starts that skill, so single-actor
                    // skills run one character at a time.
                    switch( mSkillPlayState )
                    {
                        case QuestDefine.eBattleStartSkill.wait:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.HealSong );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.HealSong;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.HealSong:
                            if( !IsPremiumSkillActive() )
                            {
                                if( SetBattleStartSkill( QuestDefine.eBattleStartSkill.AreaAid ) == false )
                                {
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.AreaAid;
                                }
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.AreaAid:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.Suzaku );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.Suzaku;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.Suzaku:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.PsSummon );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.PsSummon;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.PsSummon:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.Violent );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.Violent;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.Violent:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.PhantomSword );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.PhantomSword;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.PhantomSword:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.BlackRequiem );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.BlackRequiem;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.BlackRequiem:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.CanonLaser );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.CanonLaser;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.CanonLaser:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.DeschSupport );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.DeschSupport;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.DeschSupport:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.Nocturne );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.Nocturne;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.Nocturne:
                            if( !IsPremiumSkillActive() )
                            {
                                if( SetBattleStartSkill( QuestDefine.eBattleStartSkill.AidingShooting ) == false )
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.AidingShooting;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.AidingShooting:
                            if( !IsPremiumSkillActive() )
                            {
                                if( SetBattleStartSkill( QuestDefine.eBattleStartSkill.DarkFate ) == false )
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.DarkFate;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.DarkFate:
                            if( !IsPremiumSkillActive() )
                            {
                                if( SetBattleStartSkill( QuestDefine.eBattleStartSkill.BahamutShin ) == false )
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.BahamutShin;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.BahamutShin:
                            if( !IsPremiumSkillActive() )
                            {
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.MasterSummon );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.MasterSummon;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.MasterSummon:
                            if( !IsPremiumSkillActive() )
                            {
                                if( SetBattleStartSkill( QuestDefine.eBattleStartSkill.ExtremeLight ) == false )
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.ExtremeLight;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.ExtremeLight:
                            if( !IsPremiumSkillActive() )
                            {
                                // Multi-play ends this player's phase here and waits for the
                                // job-skill phase before continuing from First.
                                if( GameResData.questData.isMulti )
                                {
                                    Utility.Log( "QuestDefine.eBattleStartSkill.MasterSummon" );
                                    
                                    int myId = PffmpManager.GetPffmpManager().myPlayerID;
                                    PffmpManager pffmp = PffmpManager.GetPffmpManager();
                                    pffmp.ClearActiveClient( PhotonTargets.All );
                                    pffmp.SetPhaseEnd( myId, PhotonTargets.All );
                                    
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.MultiPsWait;
                                }
                                else
                                {
                                    SetBattleStartSkill( QuestDefine.eBattleStartSkill.First );
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.First;
                                }
                            }
                        break;
                        
                        case QuestDefine.eBattleStartSkill.MultiPsWait:
                            {
                                ePffmpPhase phase = PffmpManager.GetPffmpManager().MyPhase;
                                // On reaching the job-skill phase, a job-skill action is queued
                                // for player 0.
                                if(  phase == ePffmpPhase.JsEffectBeforeAction )
                                {
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.MultiJsStart;
	                                
	                                PffmpManager pffmp = PffmpManager.GetPffmpManager();
	                                pffmp.AddQueuePlayerB( 0, ePffmpAction.JobSkill,
                                                           PhotonTargets.AllViaServer );
                                }
                            }
                        break;
                        
                        case QuestDefine.eBattleStartSkill.MultiJsStart:
                            {
                                PffmpManager pffmp = PffmpManager.GetPffmpManager();
                                // Continues only once the multi-play manager reports itself
                                // active.
                                if( pffmp.IsActive )
                                {
                                    SetBattleStartSkill( QuestDefine.eBattleStartSkill.First );
                                    mSkillPlayState = QuestDefine.eBattleStartSkill.First;
		                        }
		                    }
                        break;
                        
                        
                        // From First onward, the chain waits for player skills and for any
                        // interruption.
                        case QuestDefine.eBattleStartSkill.First:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                if( !SetBattleStartSkill( QuestDefine.eBattleStartSkill.Arithmetic ) ) mSkillPlayState = QuestDefine.eBattleStartSkill.Arithmetic;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.Arithmetic:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.Meikyo );
                                // Meikyo is issued only on the first turn; later turns go straight
                                // to Shelling.
                                if( GameResData.questData.isFirstTurn ) mSkillPlayState = QuestDefine.eBattleStartSkill.Meikyo;
                                else                                    mSkillPlayState = QuestDefine.eBattleStartSkill.Shelling;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.Meikyo:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.Shelling );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.Shelling;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.Shelling:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                if( !SetBattleStartSkill( QuestDefine.eBattleStartSkill.HolyRay ) ) mSkillPlayState = QuestDefine.eBattleStartSkill.HolyRay;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.HolyRay:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                if( !SetBattleStartSkill( QuestDefine.eBattleStartSkill.LightningStorm ) ) mSkillPlayState = QuestDefine.eBattleStartSkill.LightningStorm;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.LightningStorm:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                if( !SetBattleStartSkill( QuestDefine.eBattleStartSkill.Slot ) ) mSkillPlayState = QuestDefine.eBattleStartSkill.Slot;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.Slot:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                if( !SetBattleStartSkill( QuestDefine.eBattleStartSkill.Preparation ) ) mSkillPlayState = QuestDefine.eBattleStartSkill.Preparation;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.Preparation:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                if( !SetBattleStartSkill( QuestDefine.eBattleStartSkill.BlueMagic ) ) mSkillPlayState = QuestDefine.eBattleStartSkill.BlueMagic;
                                
                                // The first-turn flag is cleared once Preparation has been issued.
                                GameResData.questData.isFirstTurn = false;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.BlueMagic:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                SetBattleStartSkill( QuestDefine.eBattleStartSkill.FastBoost );
                                mSkillPlayState = QuestDefine.eBattleStartSkill.FastBoost;
                            }
                        break;
                        case QuestDefine.eBattleStartSkill.FastBoost:
                            if( !IsPlayerSkill() )
                            {
                                if( IsIntrrupt() ) break;
                                SetBattleStartSkillEnd();
                                mSkillPlayState = QuestDefine.eBattleStartSkill.End;
                            }
                        break;
                        // End: multi-play removes the queue heads and ends this player's phase. In
                        // single play, with no enemies left the queue is reset; otherwise the
                        // gauge and timer resume and all characters are entered.
                        case QuestDefine.eBattleStartSkill.End:
			    Utility.Log( "QuestDefine.eBattleStartSkill.End" );
                            
                            if(GameResData.questData.isMulti )
				    {
                            int myId = PffmpManager.GetPffmpManager().myPlayerID;
		    	            PffmpManager pffmp = PffmpManager.GetPffmpManager();
		                    pffmp.DeleteQueuePlayerB( pffmp.FetchQueuePlayerB().Id, PhotonTargets.All );
	                        pffmp.DeleteQueueExec( pffmp.FetchQueueExec().Id, PhotonTargets.All );
					
		                    pffmp.ClearActiveClient( PhotonTargets.All );
		                    pffmp.SetPhaseEnd( myId, PhotonTargets.All );
				    }
                            else if( BattleCommon.GetEnemyObjects( true ) == null )
   				            { 
				            	EntryListReset();
			                }
				            else
			                {
				            	gobjBreakGauge.GetComponent<BreakGauge>().SetActive( true );
				            	ExaTimer.TimerActive( true );
                            	gobjBattleMain.GetComponent<BattleController>().EntryCharacterAll();
				            }
                            
                            mSkillPlayState = QuestDefine.eBattleStartSkill.First;
                            mSkillActive = false;
                        break;
                    }
                }
            break;
        }
    }
    
    // MultiPlayの場合、SettingMultiPlay.csから呼ばれる...
    public void SetMultiPlayerEntry()
    {
        // Same finish as the single-play End step of the start-skill chain.
        if( BattleCommon.GetEnemyObjects( true ) == null )
   	    { 
			EntryListReset();
		}
		else
		{
			gobjBreakGauge.GetComponent<BreakGauge>().SetActive( true );
			ExaTimer.TimerActive( true );
           	gobjBattleMain.GetComponent<BattleController>().EntryCharacterAll();
		}
    }
    
    public bool IsPlayerAnimEnd()
    {
        // Null and inactive characters are skipped, so with no active characters this is true.
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( !obj.activeSelf ) continue;
            if( obj.GetComponent<PlayerChara>().IsPlayAction() ) return false;
            if( obj.GetComponent<BattleCharaCommon>().IsActionEnd() == false ) return false;
        }
        
        return true;
    }

    public void SetWin()
    {
        // A win in the chocobo dungeon also starts the party's move.
        mNowState = ePartyState.Win;
        
        if( GameResData.questData.isChocoboDungeon ) SetChocoboMove();
    }

    public void SetDie()
    {
        mNowState = ePartyState.Die;
        
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            // Every character enters its die state; Update finishes the sequence once animations
            // end.
            obj.GetComponent<PlayerChara>().SetDieState();
        }
    }

    public int SetHealAll( int num, bool isOver = false, bool isPremium = false, int id = -1 ) 
    {
        // Premium heals skip the bonuses. Example: num 1000, healRate 1.0, a leader-skill step
        // that leaves 1000 unchanged, forceOfMore 20 and guidingLight 10 give 1000 * 1.3 = 1300.
        float heal = num;
        if( !isPremium )
        {
            //チョコボスペック
            heal = num * QuestResData.partyBonus.healRate;
            
            //リーダースキル
            heal = LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo017_RecoveryUp, heal );
            
            //マウ＆オメガスラッシュ
            float forceOfMore = AbilityStateController.GetStateValue( true, 
                                        Define.eAbilityEffectType.forceOfMore, 0 );
            float guidingLight = AbilityStateController.GetStateValue( true, 
                                        Define.eAbilityEffectType.guidingLight, 0 );
            float value = 1f + forceOfMore / 100f + guidingLight / 100f;
            heal *= value;
        }
        
        // The heal is capped at 99999.
        if( heal > 99999 ) heal = 99999;

        // Zero or negative heals become 1.
        if( heal <= 0 ) heal = 1;
        
        Vector3 pos = RecoveryController.playerDefaultPos;
        
        // An id places the number at that slot's default position and marks it as a single-target
        // heal; -1 uses the party position.
        if( id >= 0 )
        {
            pos.x = charaDefaultPos[ id, 0 ];
            pos.y = charaDefaultPos[ id, 1 ];
        }
        
        RecoveryController.SetRecovery( pos, ( int )heal, (id == -1 ) ? false : true );
        gobjHpController.GetComponent<HpController>().Heal( ( int )heal, isOver );
        
        CheckHealUpAccessory();
        
        return ( int )heal;
    }
    /// <summary>
    /// Uses the first positive dance heal rate; when none is found, SetHealAll(0) still heals 1
    /// after its clamp.
    /// </summary>
    public void SetDanceHeal()
    {
        int dance = 0;
        for( int i = 0; i < gobjChara.Length; i++ )
        {
            if( gobjChara[ i ] == null ) continue;
            dance = gobjChara[ i ].GetComponent<PlayerChara>().GetDanceHealRate();
            if( dance > 0 ) break;
        }
        
        SetHealAll( dance );
    }
    
    
    public float GetHealBonus()
    {
        // 1 plus the sum of healAcceRate over non-null slots, floored at 1: two slots at 0.1 and
        // 0.2 give 1.3.
        float rate = 1f;
        
        for( int i = 0; i < gobjChara.Length; i++ )
        {
            if( gobjChara[ i ] == null ) continue;
            rate += GameResData.player[ i ].healAcceRate;
        }
        
        if( rate < 1f ) rate = 1f;
        return rate;
    }
    
    public void CheckHealUpAccessory()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().CheckHealUpAccessory();
            gobjChara[ i ].GetComponent<PlayerChara>().CheckHealPremiumSkillUp();
        }
    }
    
    public GameObject GetEnargyCharacter( int id )
    {
        // A character that cannot act is returned without joining the attack queue, as is a
        // job-484 leader or job-484 guest friend in slot 4; everyone else joins the queue.
        if( gobjChara[ id ] == null ) return null;
        if( gobjChara[ id ].GetComponent<PlayerChara>().IsCanNotAction( true ) ) return gobjChara[ id ];
        
        // キャラ転換の特殊処理
        if( QuestResData.leaderId == id && GameResData.player[ id ].jobId == 484 )
        {
        	return gobjChara[id];
        }
        
        if( Menu_GuestSelectScript.IsGuestFriend && id == 4 && 
            GameResData.player[id].jobId == 484 )
        {
        	return gobjChara[id];
        }
        
        gobjEntryList.Add( gobjChara[ id ] );
        
        return gobjChara[ id ];
    }
    
    public void SetCommandAbilityPoint( int point, bool isStart = false, int playerId = -1,
                                        bool isSkill = false, Define.eSorceryType sorceryType = Define.eSorceryType.none )
    {
        // The slot at this index is the memento slot, which goes to the main panel instead of the
        // back panel.
        int nowMemento = ( int )QuestResData.memento.type;
        
        for( int j = 0; j < 5; j++ )
        {
            if( !GameResData.player[ j ].enable ) continue;
            if( playerId != -1 && j != playerId ) continue;
            
            for( int i = 0; i < 4; i++ )
            {
                // While magic disturbance is visible, slot 1 skips the ready clamp and can keep
                // accumulating past its threshold.
                bool mDisturb = GameResData.player[ j ].skillData.id == Define.eSkill.s051_MagicDisturbance && 
                                                i == 1 && 
                                                !GameResData.player[ j ].skillData.isHide;
                
                if( GameResData.player[ j ].abilityData[ i ].isReady && !mDisturb )
                {
                    if( GameResData.player[ j ].abilityCnt[ i ] >= GameResData.player[ j ].abilityData[ i ].invocSet )
                    {
                        GameResData.player[ j ].abilityCnt[ i ] = GameResData.player[ j ].abilityData[ i ].invocSet;
                    }
                    continue;
                }
                
                // Fast cast adds 1 to a black sorcery slot on each non-skill charge during a
                // break, and every param1-th such charge adds one more. With param1 3, the third
                // charge adds 2.
                if( !isSkill &&  GameResData.player[ j ].skillData.id == Define.eSkill.s035_FastCast && 
                    GameResData.player[ j ].abilityData[ i ].data.sorceryType == Define.eSorceryType.black && 
                    BreakGauge.IsBreakActive( true ) )
                {
                    GameResData.player[ j ].abilityCnt[ i ] += 1;
                    QuestResData.resumeBattle.jobSkillFastCast[ j ][ i ] += 1;
                    int breakCount = GameResData.player[ j ].skillData.param1;
                    if( QuestResData.resumeBattle.jobSkillFastCast[ j ][ i ] >= breakCount && breakCount != 0 )
                    {
                        QuestResData.resumeBattle.jobSkillFastCast[ j ][ i ] = 0;
                        GameResData.player[ j ].abilityCnt[ i ] += 1;
                    }
                }
                
                // The sorcery filter applies after fast cast, so fast cast counts even when the
                // point itself is filtered out.
                if( sorceryType != Define.eSorceryType.none && 
                    GameResData.player[ j ].abilityData[ i ].data.sorceryType != sorceryType ) continue;
                
                GameResData.player[ j ].abilityCnt[ i ] += point;
                
                if( GameResData.player[ j ].abilityCnt[ i ] >= GameResData.player[ j ].abilityData[ i ].invocSet && !mDisturb )
                {
                    GameResData.player[ j ].abilityCnt[ i ] = GameResData.player[ j ].abilityData[ i ].invocSet;
                }
            }
            
            // Second pass: slots whose count reached the threshold become ready and show their
            // panel.
            for( int i = 0; i < 4; i++ )
            {

                bool mDisturb = GameResData.player[ j ].skillData.id == Define.eSkill.s051_MagicDisturbance && 
                                i == 1 && !GameResData.player[ j ].skillData.isHide;
                int idCnt = GameResData.player[ j ].abilityCnt[ i ];
                
                GameResData.CharaAbilityData data = GameResData.player[ j ].abilityData[ i ];

                if( !data.isSet ) continue;
                
                PlayerCharaDebuffController.DebuffData debuff = gobjChara[ j ].GetComponent<PlayerChara>().
                                                                    GetDebuffDataOne( Define.eStateEffectId.magicDisturbance );
                
                // Ready slots are skipped, except slot 1 under active disturbance that has not
                // reached its limit.
                if( data.isReady && ( !debuff.isActive || i != 1 || IsMagicDisturbanceMaxSub( j, 1 ) ) ) continue;
                
                // On a start call, slot 1 with disturbance active is ready whatever its count.
                if( idCnt >= data.invocSet || ( isStart && debuff.isActive && i == 1 ) )
                {
                    data.isReady = true;
                    
                    // Reaching the threshold extends disturbance to one turn past the current
                    // count and zeroes the count, unless the limit is reached.
                    if( mDisturb && !isStart )
                    {
                        int turn = 1;
                        if( debuff.isActive ) 
                            turn = debuff.turn + 1;
                        
                        gobjChara[ j ].GetComponent<PlayerChara>().SetMagicDisturbance( turn );
                    
                        if( !IsMagicDisturbanceMaxSub( j ) )
                            GameResData.player[ j ].abilityCnt[ i ] = 0;
                    }
                 
                    // The memento slot brings its panel in when the character is off the field,
                    // except for a disturbance slot with turns pending.
                    if( i == nowMemento )
                    {
                        if( !gobjChara[ j ].GetComponent<PlayerChara>().mIsBattleField )
                        {
                            if( mDisturb && debuff.turn != 0 ) 
                                continue;
                            gobjAbilityPanel.GetComponent<AbilityPanelController>().SetPanelIn( j, isStart );
                        }
                    }
                    else if( !mDisturb || debuff.turn == 0 )
                    {
                        gobjAbilityPanel.GetComponent<AbilityPanelController>().SetPanelBack( j, i, isStart );
                    }
                }
            }
        }
    }
    
    //魔力撹乱限界到達判定
    //　true  - 到達
    //　false - 未到達
    public bool IsMagicDisturbanceMaxSub( int charaId, int memento = 1 )
    {
        // Only a visible magic disturbance skill can reach its limit.
        if( GameResData.player[ charaId ].skillData.id != Define.eSkill.s051_MagicDisturbance )
            return false;
        
        if( GameResData.player[ charaId ].skillData.isHide )
            return false;
                    
        PlayerCharaDebuffController.DebuffData debuff = gobjChara[ charaId ].GetComponent<PlayerChara>().
                                                                    GetDebuffDataOne( Define.eStateEffectId.magicDisturbance );
                                                                    
        // The grade matching slot 1's sorcery type picks the limit from param0 to param3. Grade 2
        // with param2 3 reports the limit at debuff turn 3.
        int grade = 0;
        
        switch ( GameResData.player[ charaId ].abilityData[ 1 ].data.sorceryType )
        {
            case Define.eSorceryType.black:     grade = GameResData.player[ charaId ].gradeAttack; break;
            case Define.eSorceryType.white:     grade = GameResData.player[ charaId ].gradeRec; break;
            case Define.eSorceryType.summon:    grade = GameResData.player[ charaId ].gradeSummon; break;
        }
        
        int par = 0;
        switch ( grade )
        {
            case 0:     par = GameResData.player[ charaId ].skillData.param0; break;
            case 1:     par = GameResData.player[ charaId ].skillData.param1; break;
            case 2:     par = GameResData.player[ charaId ].skillData.param2; break;
            case 3:     par = GameResData.player[ charaId ].skillData.param3; break;
        }
        
        return ( debuff.turn >= par );
    }
    
    public static bool IsMagicDisturbanceMax( int charaId )
    {
        // Static access through the instance stored at Initialize step 0.
        return gobjThis.GetComponent<PlayerCharaController>().IsMagicDisturbanceMaxSub( charaId );
    }
    // 魔力撹乱リセット
    public void ResetMagicDisturbance( int id )
    {
        gobjAbilityPanel.GetComponent<AbilityPanelController>().ResetPanelOne( id, true );
        gobjAttrCharaController.GetComponent<AttrCharaController>().ResetAbilityNum( id );
    }
    
    /// <summary>
    /// プレイヤーキャラクターの為のアビリティポイントを全部プラス
    /// </summary>
    /// <param name="point"> 加算ポイント </param>
    /// <param name="playId"> アビリティを加算する場合 他キャラの演出時間を取得 </param>
    public void ChargeAbilityPointAll( int playId, int point )
    {
        // Charges every slot by point as a skill charge, then plays the charge animation on each
        // character.
        UpdateCaPoint( point, -1, true );
        
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().PlayAbilityChargeAnim( playId, point, 0 );
        }
    }
    
    public void ChargeAbilityRateAll( int rate )
    {
        for( int i = 0; i < playerNum ; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // Each character turns the rate into its own point gain and animates it; one ready
            // pass and a gauge refresh follow.
            int point = gobjChara[ i ].GetComponent<PlayerChara>().GetAbilityRateCharge( rate, false, false, false );
            gobjChara[ i ].GetComponent<PlayerChara>().PlayAbilityChargeAnim( 0, point, 0 );
        }
        
        SetCommandAbilityPoint( 0, isSkill : true );
        
        gobjAttrCharaController.GetComponent<AttrCharaController>().UpdateGaugeNum();
    }
    
    public void UpdateCaPoint( int point, int id, bool isSkill, Define.eSorceryType sorceryType = Define.eSorceryType.none )
    {
        // Charges one slot, or all when id is -1, then refreshes the gauge numbers.
        SetCommandAbilityPoint( point, playerId: id, isSkill: isSkill, sorceryType: sorceryType );
        gobjAttrCharaController.GetComponent<AttrCharaController>().UpdateGaugeNum();
    }
    
    public void PlayAbility( int id )
    {
        if( gobjChara[ id ] == null ) return;
        
        // Starts the ability and moves its status panel out.
        gobjChara[ id ].GetComponent<PlayerChara>().SetCommandAbility();
        gobjAttrCharaController.GetComponent<AttrCharaController>().SetOut( id, -1 );
        
        float rate = 0;
        
        for( int i = 0; i < 4 ; i++ )
        {
            GameResData.CharaAbilityData data = GameResData.player[ id ].abilityData[ i ];
            
            // With rate 0, every count ends at 0 after the clamp, and the ready flags are cleared.
            if( GameResData.player[ id ].abilityCnt[ i ] > data.invocSet ) GameResData.player[ id ].abilityCnt[ i ] = data.invocSet;
            
            GameResData.player[ id ].abilityCnt[ i ] = ( int )( GameResData.player[ id ].abilityCnt[ i ]  * rate );
            
            if( i == ( int )QuestResData.memento.type ) GameResData.player[ id ].abilityCnt[ i ] = 0;
            
            data.isReady = false;
        }
        gobjBreakGauge.GetComponent<BreakGauge>().SetActive( false );
    }
    
    public void EndAbility( int id, bool isAttrBack = true, bool isPsUpdate = true )
    {
        if( gobjChara[ id ] == null ) return;
        
        // Brings the panel back and re-enables the scene, then resumes the gauge and timer unless
        // the dungeon map is up or the enemy end check reports true.
        if( isAttrBack )
        {
            gobjAttrCharaController.GetComponent<AttrCharaController>().SetIn( id, isPsUpdate );
            gobjBattleMain.GetComponent<BattleMain>().SceneEnable( isActive : true, isActAbiLock : false );
        }
        
        if( IsChocoboMapActive() || gobjBattleMain.GetComponent<BattleController>().CheckEnemyEndFast() )
        {
            return;
        }
        
        gobjBreakGauge.GetComponent<BreakGauge>().SetActive( true );
        ExaTimer.TimerActive( true );
    }
    
    public void PlaySkillAbility( int id )
    {
        if( gobjChara[ id ] == null ) return;
        
        // Pauses the gauge and timer; only EndSkillAbility with this id resumes them.
        mStopGaugeId = id;
        gobjBreakGauge.GetComponent<BreakGauge>().SetActive( false );
        ExaTimer.TimerActive( false );
    }
    public void EndSkillAbility( int id )
    {
        if( gobjChara[ id ] == null ) return;
        if( mStopGaugeId != id ) return;
        
        // With no enemies left, the pause is released without resuming.
        if( BattleCommon.GetEnemyObjects( true ) == null )
        {
            mStopGaugeId = -1;
            return;
        }
        
        gobjBreakGauge.GetComponent<BreakGauge>().SetActive( true );
        ExaTimer.TimerActive( true );
        mStopGaugeId = -1;
    }
    
    public void SetAbilityStateSimple( GameResData.CharaAbilityData data, int id, bool isExtension = false )
    {
        // Copies the ability and its data before registering, so the registered state is a
        // separate object from the caller's.
        GameResData.CharaAbilityData lowData = new GameResData.CharaAbilityData();
        lowData = data.Clone();
        lowData.data = data.data.Clone();
        AbilityStateController.SetState( true, lowData, -1, isExtension );
    }
    
    public void SetGrandLethalParam( float param, bool start, bool isResume )
    {
        // Gives the parameter to every enabled character; a start call also rebuilds bonus HP,
        // applying it now unless resuming.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetGrandLethalParam( param, start );
        }
        
        if( start ) UpdateGrandLethalHp( isNowUpdate : !isResume );
    }
    
    public void UpdateGrandLethalHp( bool isNowUpdate )
    {
        // Bonus HP is the sum, over steal holders, of max HP times param1 / 100 when param1 is at
        // least 1. 8000 max HP at param1 25 gives 2000.
        float addHp = 0f;
        
        gobjHpController.GetComponent<HpController>().ResetBonusHp( isNowUpdate );
        
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            
            float param1 = AbilityStateController.GetStateValue( true, 
                                Define.eAbilityEffectType.grandLethal, 1 );
            
            if( param1 >= 1f && GameResData.player[ i ].skillData.id == Define.eSkill.s004_Steal )
            {
                addHp += GameResData.player[ i ].maxHp * ( param1 / 100f );
            }
        }
        
        gobjHpController.GetComponent<HpController>().SetBonusHp( ( int )addHp, isNowUpdate );
    }
    
    public void UpdateHpAndBuffLs( bool setUpdate, bool outUpdate )
    {
        // Acts only when the leader-skill rate crosses 1 since the last check.
        if( gobjChara == null ) return;
        float hpLs = LeaderSkill.GetRate( Define.eLeaderSkillOut.lo089_HpUpAndBuff );
        int  skillLeaderId = QuestResData.leaderId;
        
        if( mIsHpUpLs == true )
        {
            if( hpLs <= 1f )
            {
                mIsHpUpLs = false;
                    
                int maxHp = HpController.GetMaxHp();
                int nowHp = HpController.GetNowHp();
                    
                // On losing the skill, HP above the maximum is kept as over HP: 12000 now against
                // a 10000 maximum keeps 2000.
                int overHp = nowHp - maxHp;
                    
                if( overHp < 0 ) overHp = 0;
                    
                gobjChara[ skillLeaderId ].GetComponent<PlayerChara>().SetLsHpAndBuff( outUpdate );
                
                gobjHpController.GetComponent<HpController>().SetOverHp( overHp );
            }
        }
        else
        {
            if( hpLs > 1f )
            {
                mIsHpUpLs = true;
                gobjChara[ skillLeaderId ].GetComponent<PlayerChara>().SetLsHpAndBuff( setUpdate );
            }
        }
    }
    
    public void ResetHpAndBuffLs()
    {
        // Clears the HP-and-buff leader state without the rate check.
        int  skillLeaderId = QuestResData.leaderId;
        mIsHpUpLs = false;
        gobjChara[ skillLeaderId ].GetComponent<PlayerChara>().SetLsHpAndBuff( false );
    }
    
    //---------------------------------
    /// <summary>
    /// 全員のアビリティを変更 マントラのタッチダウン処理
    /// </summary>
    /// <param name="data"> 対象アビリティデータ </param>
    /// <param name="id"> プレイヤーID </param>
    /// <param name="isExtension"> マントラ侵食か </param>
    //---------------------------------
    public void SetAbilityStateAll( GameResData.CharaAbilityData data, int id, bool isExtension = false, int charaId = -1, int option = -1 )			
    {
        // Copies the ability data and scales buff values before registering them: premium and
        // cosmos states go straight through; stat buffs, turn heals, protes and shell get grade,
        // aura, white magic, prayer, potion and summon bonuses.
        GameResData.CharaAbilityData lowData = new GameResData.CharaAbilityData();
        lowData = data.Clone();
        lowData.data = data.data.Clone();
        Define.eAbilityEffectType type = lowData.data.effectType;
        
        // プレミアムの時は別に処理
        if( data.type == Define.eAbilityType.premium || 
            data.type == Define.eAbilityType.cosmos )
        {
            AbilityStateController.SetState( true, lowData, charaId, isExtension, option );
            return;
        }
        
        if( type == Define.eAbilityEffectType.atk || type == Define.eAbilityEffectType.mgc || 
            type == Define.eAbilityEffectType.def || type == Define.eAbilityEffectType.mdef || 
            type == Define.eAbilityEffectType.turnHeal || type == Define.eAbilityEffectType.premProtes || 
            type == Define.eAbilityEffectType.premShell )
        {
            if( lowData.data.type != Define.eAbilityType.summon )
            {
                // Non-summon buffs last longer by gradeRec plus whiteStar, at least 1 turn: 3 + 1
                // + 1 gives 5.
                lowData.data.effectTurn += ( GameResData.player[ id ].gradeRec + GameResData.player[ id ].mementoParam.whiteStar );
                
                if( lowData.data.effectTurn < 1 ) lowData.data.effectTurn = 1;
            }

            if( GameResData.player[ id ].skillData.id == Define.eSkill.s028_Aura || 
                GameResData.player[ id ].skillData.id == Define.eSkill.s049_Encouraged )
            {
                // Aura and encouraged scale the value by their rate percent: 120 makes 50 into 60.
                int auraRate = BattleCommon.GetAuraRate( data.data.id, id );
                float valRate = auraRate / 100.0f;
                lowData.data.effectValue = ( int )( lowData.data.effectValue * valRate );
            }
            
            float whiteMagUp = gobjChara[ id ].GetComponent<PlayerChara>().GetWhiteMagicUp();
            
            lowData.data.effectValue = ( int )( lowData.data.effectValue * whiteMagUp );
            
            
            float architecturePrayer = ( int )AbilityStateController.GetStateValue( true, 
                                            Define.eAbilityEffectType.architecturePrayer, 0 );
            
            // An architecture prayer of 30 multiplies the value by 1.3.
            if( architecturePrayer > 0 ) lowData.data.effectValue *= 1f + ( architecturePrayer / 100f );
            
            //ターンヒール
            if( type == Define.eAbilityEffectType.turnHeal )
            {
                // The potion rate is a percent: 150 makes a 200 heal into 300.
                int potionBonus = gobjHpController.GetComponent<HpController>().UsePotionRate( false, true );
                lowData.data.effectValue = ( int )( ( potionBonus * lowData.data.effectValue ) / 100f );
                if( lowData.data.type == Define.eAbilityType.summon )
                {
                    // Summon turn heals multiply by (int summon mul + memento summon mul) *
                    // effectValue2 / 100, floored at 1. A bonus of 3 with effectValue2 50 gives
                    // 1.5.
                    float intRate = lowData.data.effectValue2 / 100f;
                    float abiBonus = GameResData.player[ id ].intSummonMul + GameResData.player[ id ].mementoParam.summonMul;
                    if( abiBonus < 0.1f ) abiBonus = 0.1f;
                    float bonusRate = abiBonus * intRate;
                    if( bonusRate < 1f ) bonusRate = 1f;
                    lowData.data.effectValue *= bonusRate;
                    
                    lowData.data.effectValue = LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo016_MagicSummonUp, lowData.data.effectValue );
                }
                else
                {
                    lowData.data.effectValue = LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo014_MagicWhiteUp, lowData.data.effectValue );
                    // Non-summon turn heals get the grade and star turns added again here, so 5
                    // becomes 7 in the example above.
                    lowData.data.effectTurn += ( GameResData.player[ id ].gradeRec + GameResData.player[ id ].mementoParam.whiteStar );
                    
                    if( lowData.data.effectTurn < 1 ) lowData.data.effectTurn = 1;
                }
            }
            // Summon magic-defense buffs get the same int bonus as summon heals.
            if( data.data.effectType == Define.eAbilityEffectType.mdef && data.data.type == Define.eAbilityType.summon )
            {
                float intRate = lowData.data.effectValue2 / 100f;
                float abiBonus = GameResData.player[ id ].intSummonMul + GameResData.player[ id ].mementoParam.summonMul;
                if( abiBonus < 0.1f ) abiBonus = 0.1f;
                float bonusRate = abiBonus * intRate;
                if( bonusRate < 1f ) bonusRate = 1f;
                lowData.data.effectValue *= bonusRate;
            }
        }
        AbilityStateController.SetState( true, lowData, charaId, isExtension );
    }
    
    // 魔法ハストチェック
    public bool IsHasteCheck()
    {
        return mPremHesteNum > 0;
    }

    // 防御側の処理
    public void SetRevenge( GameObject counterObject, bool isAbility, bool isReflection )
    {		
        // Ignored when there is no counter object or it is a player.
        if( counterObject == null ) return;
        if(counterObject.GetComponent<BattleCharaCommon>().IsPlayer()) return;
        
        CheckMagicReflection( counterObject, isAbility, isReflection );
        
        for( int i = 0; i < 5; i++ ) 
        {
            if( gobjChara[ i ] == null ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetRevengeCharge();
            gobjChara[ i ].GetComponent<PlayerChara>().SetShadowFang( counterObject );
        }
    }
    //マジックリフレクション
    public void CheckMagicReflection( GameObject counterObject, bool isAbility, bool isReflection )
    {
        for( int i = 0; i < 5; i++ ) 
        {
            if( gobjChara[ i ] == null ) continue;   
            // Reflection runs only for abilities that were not themselves reflected.
            if( isAbility && !isReflection )
            {
                gobjChara[ i ].GetComponent<PlayerChara>().SetMagicReflection( counterObject );
            }
        }
    }
    
    //魔法スキル　索敵のうさぎチェック
    public void CheckSonicHarrisen( int id )
    {
        for( int i = 0; i < 5; i++ ) 
        {
            if( gobjChara[ i ] == null ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().CheckSonicHarrisen( id );
        }
    }
    
    //---------------------------------
    /// <summary>
    /// プレイヤースキル・アビリティのターンごとの更新処理
    /// </summary>
    //---------------------------------
    public void UpdateAbility( bool isPremiumUpdate = false )
    {
        // Turn update: the queue empties, ability states tick and party bonuses are recalculated.
        gobjEntryList.Clear();
        mIsPlaySummonAbility = false;
        if( isPremiumUpdate ) SetEndPhasePremium( true );
        
        // Turns are read before UpdateTurn, so 1 means the state ends in this update.
        int fever = AbilityStateController.GetActiveAbilityTurn( true, Define.eAbilityEffectType.pictFever );
        int crystal = AbilityStateController.GetActiveAbilityTurn( true, Define.eAbilityEffectType.crystalCore );
        gobjAbiStateController.GetComponent<AbilityStateController>().UpdateTurn();
        if( fever == 1 ) gobjBattleMain.GetComponent<BattleMain>().ResetQuestion( false );
        if( crystal == 1 ) BattleBgController.EndCrystalCore();
        // When state 104 is no longer playing, skill critical is cleared.
        if( !gobjAbiStateController.GetComponent<AbilityStateController>().IsPlaySkillStateSub(
                104, true ) ) QuestResData.partyBonus.skillCritical = false;

        //ステートアップ共通紋章タイプ
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().TurnUpdate();
        }
        
        QuestResData.buffDownTurn = 0;
        
        //スキルでのパーティーパーセンテージ補正
        CalcSkillPartyBonus();

        // singAll tells whether the all-sing state is active; while it is, singers keep their sing
        // states.
        bool singAll = false;
        // 全員歌アビあるか
        for( int i = 0; i < 16; i++ )
        {
            if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.singAll ) )
            {
                singAll = true;
                break;
            }
        }
        
        // Skill attributes are cleared for every enabled character each turn.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            for( int j = 0; j < 8; j++ )
            {
                GameResData.player[ i ].skillAttribute[ j ] = 0;
            }
        }
        
        //吟
        if( IsEnableSingSkill() )
        {
            
            // For each of 16 sing types, state 301 + i is reset when no enabled singer is still
            // playing it.
            for( int i = 0; i < 16; i++ )
            {
                bool active = false;
                
                for( int j = 0; j < 5; j++ )
                {
                    if( !GameResData.player[ j ].enable ) continue;
                    if( GameResData.player[ j ].skillData.id == Define.eSkill.s024_Sing )
                    {
                        // 魔性の歌付与があったらステートは消さない
                        if( !singAll )
                        {
                            gobjChara[ j ].GetComponent<PlayerChara>().ResetSingState( false );
                        }
                        
                        if( gobjChara[ j ].GetComponent<PlayerChara>().IsSingPlaying( i ) )
                        {
                            active = true;
                            // Setting j to 5 ends the singer search for this type.
                            j =5;
                        }
                    }
                }
                
                if( !active )
                {
                    int[] singId = { 301,302,303,304,305,306,307,308,309,310,311,312,313,314,315,316 };
                    AbilityStateController.ResetState( true, singId[ i ], false );
                }
            }
        }
        
        // Soul voice singers lose their sing state once the soul voice state has ended.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;

            if( !gobjChara[ i ].GetComponent<PlayerChara>().IsPlaySoulVoice() ) continue;

            if( !AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.soulVoice ) )
            {
                gobjChara[ i ].GetComponent<PlayerChara>().ResetSingState( false );
            }
        }
    }
    
    //プレイヤースキルでのパーティーパーセンテージ補正
    public void CalcSkillPartyBonus()
    {
        // Sums each enabled character's defense bonus into the party bonus.
        QuestResData.partyBonus.defmdef = 0;
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            QuestResData.partyBonus.defmdef += gobjChara[ i ].GetComponent<PlayerChara>().GetSkillDefMdefBonus();
        }
    }
    
    //キャラクターオブジェクトをタッチした(Button PlayerCharaDetail.cs)
    private void OnCharaTouch( int id )
    {
        // Opens the detail window for the memento slot's ability, with a flag saying whether the
        // ability is blocked and a variant number.
        int memento = ( int )QuestResData.memento.type;
        GameResData.CharaAbilityData abiData = GameResData.player[ id ].abilityData[ memento ];	
        if( abiData.isSet == false ) return;
        bool silence = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.silence );
        bool sleep   = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.sleep );
        bool freeze  = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.freeze );
        bool enochian = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.enochian );//決戦技・エノキアン
        bool sealMagic = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.sealMagic );
        bool remember = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.remember );
        bool lastResortDown = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.lastResortDown );
        // Later checks overwrite earlier ones, so attr[1] wins over attr[0] and the seal and
        // remember ids win over both.
        int enochianNo = 0;
        if( enochian && abiData.data.type == Define.eAbilityType.sorcery )
        {
            if( abiData.data.attr[ 0 ] > 0 ) enochianNo = 1;
            if( abiData.data.attr[ 1 ] > 0 ) enochianNo = 2;
        }
        if( sealMagic )
        {
            if( abiData.data.masterId == 195 ) enochianNo = 1;
            if( abiData.data.masterId == 196 ) enochianNo = 2;
            if( abiData.data.masterId == 197 ) enochianNo = 3;
        }
        if( remember )
        {
            if( abiData.data.masterId == 189 ) enochianNo = 1;
            if( abiData.data.masterId == 190 ) enochianNo = 2;
            if( abiData.data.masterId == 191 ) enochianNo = 3;
            if( abiData.data.masterId == 192 ) enochianNo = 4;
            if( abiData.data.masterId == 193 ) enochianNo = 5;
            if( abiData.data.masterId == 194 ) enochianNo = 6;
        }
        bool dianaTrans = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.dianaTrans ); //magicbullet(ダイアナ)
        // The dianaTrans block counts only for black sorcery.
        if( dianaTrans )
        {
            if( abiData.data.sorceryType != Define.eSorceryType.black )
            {
                dianaTrans = false;
            }
        }
        bool crystalEyeDown = gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.crystalEyeDown ); //クリスタルアイ封印(マギアバレス)
        // The ability is blocked when any of silence, sleep, freeze, last resort, dianaTrans or
        // crystal eye applies.
        gobjCharaWindow.GetComponent<CharaWindow>().SetDetailWindow( id,
                                                                     abiData.isReady, 
                                                                     silence || sleep || freeze || lastResortDown || dianaTrans || crystalEyeDown, 
                                                                     enochianNo );
        gobjBattleMain.GetComponent<BattleMain>().SceneEnable( isActive : false, isActAbiLock : true );
    }
    
    //---------------------------------
    /// <summary>
    /// PvPの時のダメージを引数のパラメータに合わせて適応させる
    /// </summary>
    /// <param name="damage">ダメージ量</param>
    /// <param name="isDeadCheck">戦闘不能判定を行うかどうかのフラグ</param>
    //---------------------------------
    public void SetDamageOne( int damage, bool isDeadCheck = true )
    {
        // Applies HP damage, with an optional death check.
        gobjHpController.GetComponent<HpController>().SetDamage( damage, isDeadCheck );
    }
    
    /// <summary>
    /// ゲージを非表示
    /// </summary>
    /// <param name="id">キャラクターID</param>
    public void HidePremiumGauge( int id )
    {
        // Hides the premium gauge for that slot.
        gobjAttrCharaController.GetComponent<AttrCharaController>().HideGauge( id );
    }

    //---------------------------------
    /// <summary>
    /// ダメージ処理
    /// </summary>
    /// <param name="isAbility">アビリティによるダメージか</param>
    //---------------------------------
    public void SetDamageAllFast( bool isAbility )
    {
        // Sends the first-stage damage reaction to each active character.
        for( int i = 0; i < playerNum; i++ )
        {
            if( !IsActiveCharacter( i ) ) continue;
            
            gobjChara[ i ].GetComponent<PlayerChara>().SetDamageFast( isAbility );
        }
    }
    
    public void SetDamageAll( int damage, DamageController.DamageData[] data, 
                            GameObject counterObject, bool isGuardSkill, bool isAbility, int abiId )
    {
        // data is indexed by active order, not by slot: with slots 0, 2 and 3 active, they use
        // data[0], data[1] and data[2].
        int cnt = 0;
        bool isAllMiss = false;
        for( int i = 0; i < playerNum; i++ )
        {
            if( !IsActiveCharacter( i ) ) continue;
            
            // isAllMiss turns true once any active target was hit.
            if( data[ cnt ].isMiss == false ) isAllMiss = true;
            cnt += 1;
        }
        
        // When every hit missed, the guard skill is switched off and magic reflection runs.
        if( isAllMiss == false ) 
        {
            isGuardSkill = false;
            CheckMagicReflection( counterObject, isAbility, false );
        }
        
        cnt = 0;
        for( int i = 0; i < playerNum; i++ )
        {
            if( !IsActiveCharacter( i ) ) continue;
            
            // -2 means a normal hit and -1 a miss; -10 and -11 pass through unchanged.
            int sendDamage = -2;
            if( data[ cnt ].isMiss ) sendDamage = -1;
            if( data[ cnt ].damageNum == -10 ) sendDamage = -10;
            if( data[ cnt ].damageNum == -11 ) sendDamage = -11;
            gobjChara[ i ].GetComponent<PlayerChara>().SetDamage( sendDamage, DamageController.eDamageResultType.normal, 
                                                                  data[ 0 ].damageType, counterObject, abiId );
            cnt += 1;
        }
        
        DamageHpUpdate( damage, isGuardSkill );
        
        //リベンジ起動
        if( isAllMiss == true )
        {
            // Revenge starts when at least one hit landed.
            SetRevenge( counterObject, isAbility, false );
        }
        
        // Turn totals include damage values that DamageHpUpdate skips.
        QuestResData.turnDamageTotal += damage;
        QuestResData.turnDamageNum++;

        //プイジェン御守り
        QuestResData.partyBonus.isProtect = AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.healSong );
    }

    private void DamageHpUpdate( int damage, bool isGuardSkill )
    {
        // The values -1, -10 and -11 do not damage HP or trigger the leader checks.
        if( damage == -1 ) return;
        if( damage == -10 ) return;
        if( damage == -11 ) return;
        
        //ガーディアンデウス効果中はダメージ処理スルー
        if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.guardianDeity ) || isGuardSkill == true ){
        }
        else{
            
            DamageController.SetDamage( new Vector3( 92, 128, 0 ), damage, DamageController.eDamageResultType.normal, 2.0f );
        
            gobjHpController.GetComponent<HpController>().SetDamage( damage, true );
        }
        
        // The leader's guard checks run even when the guardian deity or a guard skill kept HP
        // unchanged.
        int leader = QuestResData.leaderId;
        gobjChara[ leader ].GetComponent<PlayerChara>().CheckStoneskin( true, true );
        gobjChara[ leader ].GetComponent<PlayerChara>().CheckMasterSummon( true, true );
        gobjChara[ leader ].GetComponent<PlayerChara>().CheckEncouraged( true, true );
        gobjChara[ leader ].GetComponent<PlayerChara>().CheckAerialPulse( true, true );
    }
    
    public static void SetCharacterTouch( int id )
    {
        gobjThis.GetComponent<PlayerCharaController>().OnCharaTouch( id );
    }

    public void SetMementoStatus()
    {
        // Single play only; multi-play uses SetMementoStatusMulti.
        if( GameResData.questData.isMulti ) return;
        
        float bonus = QuestResData.memento.defBonus;
        int totalInt = 0;
        
        // Intelligence bonus is rebuilt from zero out of each character's memento int.
        gobjHpController.GetComponent<HpController>().SetMementoIntBonus( 0 );
        
        for( int i = 0; i < 5; i++ )
        {
            if( gobjChara[ i ] == null ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().UpdateMementoStatus( bonus );
            GameResData.CharaStatus status = gobjChara[i].GetComponent<BattleCharaCommon>().GetStatus();
            totalInt += status.mementoParam.inte;
        }
        
        gobjHpController.GetComponent<HpController>().SetMementoIntBonus( totalInt );  
       
        // A non-zero memento type ends the safety guard state.
        if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.safetyGuard ) && ( int )QuestResData.memento.type != 0 )
        {
            AbilityStateController.ResetPremiumState( Define.eAbilityEffectType.safetyGuard, false );
        }
    }
    
    
    public void SetMementoStatusMulti()
    {
        PffmpManager pffmp = PffmpManager.GetPffmpManager();

        // Master rows are keyed by memento type + 1.
        m_battle_memento mData = MasterData.BattleMementoData[ ( int )QuestResData.memento.type + 1 ];
        float powMul = pffmp.allianceManager.powMul;
        // A multiplier of 1 uses the master bonus; any other is converted to a percent, so 1.25
        // becomes 125.
        if ( powMul == 1 )
            QuestResData.memento.atkBonus = mData.AtkBonus;
        else
            QuestResData.memento.atkBonus = powMul * 100;
            
            
        float wisMul = pffmp.allianceManager.wisMul;
        if ( wisMul == 1 )
            QuestResData.memento.mgcBonus = mData.MgcBonus;
        else
            QuestResData.memento.mgcBonus = wisMul * 100;

        float prayMul = pffmp.allianceManager.prayMul;
        if ( prayMul == 1 )
            QuestResData.memento.healBonus = mData.HealBonus;
        else
            QuestResData.memento.healBonus = prayMul * 100;

        float defMul = pffmp.allianceManager.defMul;
        if ( defMul == 1 )
           QuestResData.memento.defBonus = mData.DefBonus;
        else
           QuestResData.memento.defBonus = defMul * 100;
        
        Utility.Log( "SetMemento atk : " + QuestResData.memento.atkBonus + " mgc : " + QuestResData.memento.mgcBonus + " heal : " 
                    + QuestResData.memento.healBonus + " def : " + QuestResData.memento.defBonus );

        for( int i = 0; i < 5; i++ )
        {
            if( gobjChara[ i ] == null ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().UpdateMementoStatus( QuestResData.memento.defBonus );
        }
        
        if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.safetyGuard ) && (int)QuestResData.memento.type != 0 )
        {
            AbilityStateController.ResetPremiumState( Define.eAbilityEffectType.safetyGuard, false);
        }
    }

    public void SetBattleStartBuff()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( gobjChara[ i ] == null ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().UpdateBattleStartPremBuff();
            gobjChara[ i ].GetComponent<PlayerChara>().UpdateChaosAtkBuffRate();
            
            gobjChara[ i ].GetComponent<PlayerChara>().UpdateBattleStartAcce();
        }
    }

    /// <summary>
    /// A valid active target slot is returned directly; -2 asks for the leader; otherwise a random
    /// active character.
    /// </summary>
    public GameObject GetActiveCharacterOne( int targetNo = -1 )
    {
		//指定
        if( targetNo >= 0 && targetNo < 5 && IsActiveCharacter( targetNo ) )
        {
            return gobjChara[ targetNo ];
        }
        
        //リーダー
        if( targetNo == -2 )
        {
            int leaderId = QuestResData.leaderId;
            if( IsActiveCharacter( leaderId ) )
            {
                return gobjChara[ leaderId ];
            }
        }
        
        List< GameObject > charaObj = new List< GameObject >();
        
        //ランダム
        for( int i = 0; i < 5; i++ )
        {
            if( IsActiveCharacter( i ) ) 
            {
                charaObj.Add( gobjChara[ i ] );
            }
        }
        
        // Expects at least one active character.
        int random = Random.Range( 0, charaObj.Count );
        
        return charaObj[ random ];
    }
    
    public GameObject[] GetCharacterAll()
    {
        // Returns the internal array itself, nulls included.
        return gobjChara;
    }
    
    //---------------------------------
    /// <summary>
    /// アクティブキャラクター全員のオブジェクト配列を返す
    /// </summary>
    /// <returns>array GameObject</returns>
    public GameObject[] GetActiveCharacterAll()
    {
        // Active characters in slot order.
        List< GameObject > activeChara = new List< GameObject >();
        
        for( int i = 0; i < 5; i++ )
        {
            if( IsActiveCharacter( i ) )
            {
                activeChara.Add( gobjChara[ i ] );
            }
        }
        
        GameObject[] objectChara = new GameObject[activeChara.Count];
        
        for( int i = 0; i < activeChara.Count; i++ )
        {
            objectChara[ i ] = activeChara[ i ];
        }
        
        return objectChara;
        
    }
    
    //アクティブキャラか
    private bool IsActiveCharacter( int id )
    {
        // Active means present, enabled, shown, on the battle field and not in a counter.
        if( gobjChara[ id ] == null )
        {
            return false;
        }
            
        if( !GameResData.player[ id ].enable )
        {
            return false;
        }
            
        if( gobjChara[ id ].activeSelf == false )
        {
            return false;
        }
            
        if( gobjChara[ id ].GetComponent<PlayerChara>().mIsBattleField == false )
        {
            return false;
        }
            
        if( gobjChara[ id ].GetComponent<PlayerChara>().mIsCounterIn )
        {
            return false;
        }
            
        return true;
    }
    
    public GameObject DamageSkillCheck( int id, int damageType, bool isAbility, int wait )
    {
        // Target defense includes buffs and memento; a rate above 1 multiplies it.
        GameResData.CharaStatus status = gobjChara[ id ].GetComponent<BattleCharaCommon>().GetStatus();
        int defense = ( int )( status.def + status.defBuffNum + status.mementoParam.def );
        
        // damageType 1 compares magic defense.
        if( damageType == 1 ) defense = ( int )( status.mdef + status.mdefBuffNum + status.mementoParam.mdef );
        
        if( status.defMdefUpRate > 1.0f ) defense = ( int )( defense * status.defMdefUpRate );
        
        // Abilities are never redirected.
        if( isAbility ) return gobjChara[ id ];

        // 教皇のお告げがあるかチェック
        bool isPremiumDM = false;
        // Any of these premium guards disables the Guard skill.
        if( QuestResData.partyBonus.stoneskin > 0 )     isPremiumDM = true;
        if( QuestResData.partyBonus.masterSummon > 0 )  isPremiumDM = true;
        if( QuestResData.partyBonus.encouraged > 0 )    isPremiumDM = true;
        
        // Guardian deity and hidden targets are never redirected.
        if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.guardianDeity ) ) return gobjChara[ id ];
        
        if( gobjChara[ id ].GetComponent<BattleCharaCommon>().IsHide ) return gobjChara[ id ];

        // Guard candidates: Guard holders, Sentinel holders during a break, standing on the field,
        // able to act, not already guarding, with a strictly higher defense than the target.
        List< int > guardId = new List< int >();
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            
            if( i == id )
            {
                continue;
            }
            
            if( gobjChara[i].GetComponent<PlayerChara>().IsDown() ) continue;
            
            if( gobjChara[ i ].GetComponent<PlayerChara>().mIsBattleField == false )
            {
                continue;
            }
            
            Define.eSkill skillId = GameResData.player[ i ].skillData.id;
            GameObject guard = gobjChara[ i ];
            
            if( skillId == Define.eSkill.s002_Guard )
            {
                if( isPremiumDM ) continue;
            }
            else if( skillId == Define.eSkill.s043_Sentinel )
            {
                if( !BreakGauge.IsBreakActive( true ) ) continue;
            }
            else continue;
            
            if( guard.GetComponent<PlayerChara>().IsCanNotAction( true ) ) continue;
            
            if( guard.GetComponent<PlayerChara>().IsGuardSkillReq() ) continue;
            
            //物理
            if( damageType == 1 )
            {
                GameResData.CharaStatus guardStatus = guard.GetComponent<BattleCharaCommon>().GetStatus();
                
                float guardDefense = guardStatus.mdef + guardStatus.mdefBuffNum + guardStatus.mementoParam.mdef;
                
                if( guardStatus.defMdefUpRate > 1.0f ) guardDefense = guardDefense * guardStatus.defMdefUpRate;
                
                if( defense < ( int )guardDefense ) guardId.Add( i );
            }
            else
            {
                GameResData.CharaStatus guardStatus = guard.GetComponent<BattleCharaCommon>().GetStatus();
                float guardDefense = guardStatus.def + guardStatus.defBuffNum + guardStatus.mementoParam.def;
                
                if( guardStatus.defMdefUpRate > 1.0f ) guardDefense = guardDefense * guardStatus.defMdefUpRate;
                
                if( defense < ( int )guardDefense ) guardId.Add( i );
            }
        }
        if( guardId.Count == 0 ) return gobjChara[ id ];
        // 特殊効果加算
        List< int > guardIdPass = new List< int >();
        for( int i = 0; i < guardId.Count; i++ )
        {
            int guardIdNow = guardId[ i ];
            // Random.Range(0, 100) gives 0 to 99, and a roll at or below skillRate passes, so
            // param0 30 succeeds 31 times in 100.
            int randomRate = Random.Range( 0, 100 );
            int skillRate = GameResData.player[ guardIdNow ].skillData.param0;
            bool guardSkillup = gobjChara[ guardIdNow ].GetComponent<PlayerChara>().IsGuardSkillBonus();
            
            if( guardSkillup == true ) skillRate += 10;
            
            if( randomRate <= skillRate ) guardIdPass.Add( guardId[ i ] );
        }
        
        if( guardIdPass.Count == 0 ) return gobjChara[ id ];
        
        int useGuardId = -1;
        int guardStrength = 0;
        // The passing candidate with the highest defense guards; ties keep the earliest slot.
        for( int i = 0; i < guardIdPass.Count; i++ )
        {
            int lowId = guardIdPass[ i ];
            if( damageType == 1 )
            {
                GameResData.CharaStatus guardStatus = gobjChara[ lowId ].GetComponent<BattleCharaCommon>().GetStatus();
                float addDefense    = guardStatus.mdef  + guardStatus.mdefBuffNum + guardStatus.mementoParam.mdef;
                
                if( guardStatus.defMdefUpRate > 1.0f ) addDefense = addDefense * guardStatus.defMdefUpRate;
                
                if( guardStrength < ( int )addDefense )
                {
                    guardStrength = ( int )addDefense;
                    useGuardId = lowId;
                }
            }
            else
            {
                GameResData.CharaStatus guardStatus = gobjChara[ lowId ].GetComponent<BattleCharaCommon>().GetStatus();
                float addDefense = guardStatus.def + guardStatus.defBuffNum + guardStatus.mementoParam.def;
                
                if( guardStatus.defMdefUpRate > 1.0f ) addDefense = addDefense * guardStatus.defMdefUpRate;

                if( guardStrength < ( int )addDefense )
                {
                    guardStrength = ( int )addDefense;
                    useGuardId = lowId;
                }
            }
        }
        
        //かばう時は攻撃した敵の座標移動処理まで
        gobjChara[ id ].GetComponent<PlayerChara>().GuardTarget();
        gobjChara[ useGuardId ].GetComponent<PlayerChara>().SetGuardSkill( id, wait );
        
        return gobjChara[ useGuardId ];
    }
    
    public void ResetGuardSkill()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().ResetGuardTarget();
        }
    }
    
    public bool IsPlayerBattleSkillActive()
    {
        // True while a magic combo, a guard or any player skill is playing.
        if( gobjMagicComboController.GetComponent<MagicComboController>().IsPlaying() ) return true;
        if( IsPlayerGuardSkillActive() ) return true;
        return IsPlayerSkill();
    }
    
    public bool IsPlayMagicCombo()
    {
        return gobjMagicComboController.GetComponent<MagicComboController>().IsPlaying();
    }
    
    //スキル発動中
    public bool IsPlayerSkillActive()
    {
        // Also true while the start-skill chain itself is active.
        return mSkillActive || IsPlayerSkill();
    }
    //守護中に守りたい
    public bool IsPlayerGuardSkillActive()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( obj.GetComponent<PlayerChara>().IsGuardSkillActive() ) return true;
        }
        return false;
    }
    
    private bool IsPlayerSkill()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( obj.GetComponent<PlayerChara>().IsSkillActive() ) return true;
        }
        return false;
    }
    
    public bool IsPremiumSkillActive()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( obj.GetComponent<PlayerChara>().IsPremiumSkillActive() ) return true;
        }
        return false;
    }

    public bool IsPremiumSkillPlaying()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( obj.GetComponent<PlayerChara>().IsPremiumSkillPlaying() ) return true;
        }
        return false;
    }

    public bool IsPremiumSkillInnterrupt()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( obj.GetComponent<PlayerChara>().IsPremiumSkillInterrrupt() ) return true;
        }
        return false;
    }
    
    //アビリティ発動判定
    public bool IsPlayerAbilityActive()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( obj.GetComponent<PlayerChara>().IsAbilityActive() ) return true;
        }
        return false;
    }
    
    //アビリティ発動判定
    public bool IsElsPlayerAbilityActive( int myId )
    {
        // Checks every slot except myId.
        for( int i = 0; i < gobjChara.Length; i++ )
        {
            if( i == myId ) continue;
            if( gobjChara[ i ] == null ) continue;
            if( !GameResData.player[ myId ].enable ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsAbilityActive() ) return true;
        }
        return false;
    }
    
    //アビリティ発動判定
    public bool IsElsPlayerPremiumActive( int myId )
    {
        for( int i = 0; i < gobjChara.Length; i++ )
        {
            if( i == myId ) continue;
            if( gobjChara[ i ] == null ) continue;
            if( !GameResData.player[ myId ].enable ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsPlayPremiumSkill() ) return true;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsCounterIn() ) return true;
        }
        return false;
    }
    
    public bool IsDown( int id )
    {
        if( gobjChara[ id ].GetComponent<PlayerChara>().IsDown() ) return true;
        return false;
    }
    
    public void BreakStart()
    {
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().BreakStart();
        }
    }
    
    //吟を使用できるか
    public bool IsEnableSingSkill()
    {
        // True when some enabled singer is free of paralysis, sleep and freeze.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.paralysis ) ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.sleep ) ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.freeze ) ) continue;
            
            if( GameResData.player[ i ].skillData.id == Define.eSkill.s024_Sing ) 
                return true;
        }
        return false;
    }
    
    public bool IsEnableSingSkill( int id )
    {
        // True while that slot's singer is playing.
        if( !GameResData.player[ id ].enable ) return false;
        if( GameResData.player[ id ].skillData.id == Define.eSkill.s024_Sing )
            return gobjChara[ id ].GetComponent<PlayerChara>().IsSkillPlaying();
        return false;
    }

    public void SingInit()
    {
        // Every enabled singer that can act walks in, and its status panel moves out. With no such
        // singer, the sequence is marked finished at once.
        mSingStat = eSingStat.inWait;
        mSingWaitCnt = 0;
        mSingMsgOfs = 0;
        // The message countdown starts at 10 frames.
        mSingMsgCnt = 10;
        
        bool skill = false;
        
        //吟
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsCanNotAction( true ) ) continue;
            
            if( GameResData.player[ i ].skillData.id == Define.eSkill.s024_Sing )
            {
                gobjChara[ i ].GetComponent<PlayerChara>().SetSingStart( true );
                gobjChara[ i ].GetComponent<PlayerChara>().SetIn();
                gobjAttrCharaController.GetComponent<AttrCharaController>().SetOut( i, -1 );
                mSingStat = eSingStat.inWait;
                skill = true;
            }
        }
        if( !skill ) mSingStat = eSingStat.max;
    }
    public bool SingAction()
    {
        // Returns true while the sing sequence needs more frames.
        switch( mSingStat )
        {
            // Waits for every acting singer to stop walking.
            case eSingStat.inWait:
                for( int i = 0; i < 5; i++ )
                {
                    if( !GameResData.player[ i ].enable ) continue;
                    if( gobjChara[ i ].GetComponent<PlayerChara>().IsCanNotAction( true ) ) continue;
                    
                    if( GameResData.player[ i ].skillData.id == Define.eSkill.s024_Sing && gobjChara[ i ].GetComponent<PlayerChara>().IsStand() == false )
                    {
                        return true;
                    }
                }
                mSingStat = eSingStat.singWait;
            return true;
            case eSingStat.singWait:
                // One singer starts every 15 frames; the first starts at once, because the count
                // begins at 0.
                mSingWaitCnt -= Time.deltaTime * 60;
                if( mSingWaitCnt <= 0 )
                {
                    mSingWaitCnt = 15;
                    for( int i = mSingMsgOfs; i < 5; i++ )
                    {
                        if( !GameResData.player[ i ].enable ) continue;
                        if( gobjChara[ i ].GetComponent<PlayerChara>().IsCanNotAction( true ) ) continue;
                        
                        if( GameResData.player[ i ].skillData.id == Define.eSkill.s024_Sing )
                        {
                            gobjChara[ i ].GetComponent<PlayerChara>().SetBattleFirstSkill( 24 );
                            mSingMsgOfs = i + 1;
                            return true;
                        }
                    }
                    mSingStat = eSingStat.singAct;
                }
            return true;
            // Waits until no acting singer is playing its skill.
            case eSingStat.singAct:
                for( int i = 0; i < 5; i++ )
                {
                    if( !GameResData.player[ i ].enable ) continue;
                    if( gobjChara[ i ].GetComponent<PlayerChara>().IsCanNotAction( true ) ) continue;
                    
                    if( GameResData.player[ i ].skillData.id == Define.eSkill.s024_Sing && gobjChara[ i ].GetComponent<PlayerChara>().IsSkillActive() )
                    {
                        return true;
                    }
                }
                mSingStat = eSingStat.outWait;
            return true;
            
            // outWait and the remaining states return false.
            case eSingStat.outWait: break;
            
        }
        return false;
    }
    public void SingOut( bool isExaNext )
    {
        // Acting singers end their sing; outside the dungeon they also leave the field.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsCanNotAction( true ) ) continue;
            
            if( GameResData.player[ i ].skillData.id == Define.eSkill.s024_Sing )
            {
                if( !GameResData.questData.isChocoboDungeon ) gobjChara[ i ].GetComponent<PlayerChara>().SetSingOut( isExaNext );
                gobjChara[ i ].GetComponent<PlayerChara>().SetSingStart( false );
            }
        }
    }
    
    public void SetSingState( int id, int turn, bool isExtension )
    {
        // Sing id 303 maps to the sing type two past singAttack; the icon goes on the leader.
        int ofs = id - 301;//301は吟開始ステータスID 301~315
        
        Define.eAbilityType type = Define.eAbilityType.singAttack + ofs;

        int leader = QuestResData.leaderId;

        gobjChara[ leader ].GetComponent<PlayerChara>().SetSingIcon( type, turn, isExtension, true );
    }
    
    private void SetSingResume( int turn )
    {
        // Singers with a saved skill turn get the turn.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( GameResData.player[ i ].skillBonus.skillTurn <= 0 ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetSingResume( turn );
        }
    }

    public void SingMsgInit()
    {
        // Messages restart from slot 0 without delay.
        mSingMsgOfs = 0;
        mSingMsgCnt = 0;
    }
    public bool SingMsgAction()
    {
        // Waits out the delay left by the previous message.
        if( mSingMsgCnt > 0 )
        {
            mSingMsgCnt -= Time.deltaTime * 60;
            return true;
        }
        
        // Shows the next singer's message, or unlocks battle messages once all are done.
        for( int i = mSingMsgOfs; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            
            if( GameResData.player[ i ].skillData.id == Define.eSkill.s024_Sing )
            {
                SingMsgOne( i );
                return true;
            }
        }
      
        BattleMsg.SetLock( false );
        
        return false;
    }
    public bool SingMsgOne( int id, bool isPremium = false )
    {
        // Longer messages get narrower limits: 23 characters allow 24, 26 allow 20, under 20 allow
        // 28.
        int maxMsg = 28;
        
        string msg = gameObject.GetComponent<JobSkillCommon>().GetSingMsg( id, isPremium );
        if( msg.Length >= 26 ) maxMsg = 20;
        else if( msg.Length >= 24 ) maxMsg = 22;
        else if( msg.Length >= 22 ) maxMsg = 24;
        else if( msg.Length >= 20 ) maxMsg = 26;

        MsgWindow.SetMessage( msg, MsgWindow.ePriority.jobSkill, maxMsg );
        BattleMsg.SetLock( true );
        
        // The next search starts past this slot after a 60-frame delay.
        mSingMsgOfs = id + 1;
        mSingMsgCnt = 60;
        
        return true;
    }

    public void StealInit()
    {
        mStealWaitCnt = 0;
        mStealMsgCnt = 0;
        
        // Exa mode never steals.
        if( GameResData.questData.isExa )
        {
            mStealStat = eStealStat.max;
            return;
        }
        
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( GameResData.player[ i ].skillData.id == Define.eSkill.s004_Steal )
            {
                mStealStat = eStealStat.otherOut;
                return;
            }
        }
        
        mStealStat = eStealStat.max;
    }
    public bool StealAction()
    {
        switch( mStealStat )
        {
            // Steal holders come in and the others go out.
            case eStealStat.otherOut:
                for( int i = 0; i < 5; i++ )
                {
                    if( !GameResData.player[ i ].enable ) continue;
                    if( GameResData.player[ i ].skillData.id == Define.eSkill.s004_Steal )
                    {
                        gobjChara[ i ].GetComponent<PlayerChara>().SetIn();
                        gobjChara[ i ].GetComponent<PlayerChara>().SetStealMove();
                        gobjAttrCharaController.GetComponent<AttrCharaController>().SetOut( i, -1 );
                    }
                    else
                    {
                        gobjChara[ i ].GetComponent<PlayerChara>().SetOut();
                    }
                }
                mStealStat = eStealStat.inWait;
            return true;
            case eStealStat.inWait:
                // After about 60 frames the steal effect starts.
                mStealWaitCnt += Time.deltaTime * 60;
                if( mStealWaitCnt > 60 )
                {
                    mStealStat = eStealStat.sheafAct;
                    mStealWaitCnt = 0;
                    
                    //詐術Eff表示開始
                    for( int i = 0; i < 5; i++ )
                    {
                        if( !GameResData.player[ i ].enable ) continue;
                        if( GameResData.player[ i ].skillData.id == Define.eSkill.s004_Steal )
                        {
                            gobjChara[ i ].GetComponent<PlayerChara>().SetSteal();
                        }
                    }
                }
                return true;
            case eStealStat.sheafAct:
                mStealWaitCnt += Time.deltaTime * 60;
                // After about 30 frames the results are shown; an empty steal shows a single
                // message and waits 60 frames.
                if( mStealWaitCnt > 30 )
                {
                    mStealWaitCnt = 0;
                    mStealStat = eStealStat.setWindow;
                    if( QuestResData.stealItem.Count == 0 )
                    {
                        MsgWindow.SetMessage( "なにも盗めなかった", MsgWindow.ePriority.jobSkill, true, 0, 60 );

                        mStealStat = eStealStat.endWait;
                        mStealWaitCnt = 60;
                        return true;
                    }
                    
                    SetStealItemMsg( 0 );
                    mStealWaitCnt = 60;
                }
                return true;
            case eStealStat.setWindow:
                // One message per pass until the list is exhausted.
                SetStealItemMsg( mStealMsgCnt );
                return true;
            case eStealStat.endWait:
                mStealWaitCnt -= Time.deltaTime * 60;
                if( mStealWaitCnt < 0 )
                {
                    mStealWaitCnt = 0;
                    mStealStat = eStealStat.max;
                }
                return true;
        }
        
        return false;
    }
    private void SetStealItemMsg( int msgCnt )
    {
        // One message every 60 frames. Count items (type 21) show their number when above 1; type
        // 1 uses the memoria icon.
        mStealWaitCnt -= Time.deltaTime * 60;
        if( mStealWaitCnt < 0 )
        {
            string addMsg = "を盗んだ";
            if( QuestResData.stealItem.Count > msgCnt )
            {    
                string setMsg = QuestResData.stealItem[ msgCnt ].name;
        
                if( QuestResData.stealItem[ msgCnt ].type == 21 && 
                        QuestResData.stealItem[ msgCnt ].num > 1 )
                {
                    string num = QuestResData.stealItem[ msgCnt ].num.ToString();
                    setMsg = setMsg + "×" + num + addMsg;
                }      
                else setMsg += addMsg;
                
                MsgWindow.EndMessage();
                
                MsgWindow.eIconType iconId = MsgWindow.eIconType.item;
                if( QuestResData.stealItem[ msgCnt ].type == 1 ) iconId = MsgWindow.eIconType.memoria;
                
                MsgWindow.SetMessageIcon( setMsg, iconId );
                mStealWaitCnt = 60;
            }
            else
            {
                // When the list runs out, all stolen items join the drops and the sequence ends.
                MsgWindow.EndMessage();
                
                //カウントが最大を超えたら盗んだメモリアを加算し正常終了
                for( int i = 0; i < QuestResData.stealItem.Count; i++ )
                {
                    QuestResData.dropData.dropItem.Add( QuestResData.stealItem[ i ] );
                }
                mStealWaitCnt = 60;
                mStealStat = eStealStat.max;
            }
            // Advances to the next item.
            mStealMsgCnt += 1;
        }
    }
    
    //---------------------------------
    /// <summary>
    /// スキルを終了用の初期化処理
    /// </summary>
    //---------------------------------
    public void SkillReset()
    {	
        // Resets per-character skill state at the end of a skill.
        for( int i = 0; i < playerNum; i++ )
        {
        	GameObject obj = gobjChara[i];
            
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().SkillReset();
            obj.GetComponent<PlayerChara>().ResetSpritWave();
            obj.GetComponent<PlayerChara>().ResetWeaponOption();
            
            
            
        }
        
        
        for( int i = 0; i < 5; i++ )
        {
            for( int j = 0; j < 4; j++ ) 
            {
                if( !GameResData.player[i].abilityData[j].isSet ) continue;
                Define.eSkill skillId = GameResData.player[i].skillData.id;
                // Thresholds of the three reduction skills are not restored here.
                if( skillId == Define.eSkill.s005_Blessings || skillId == Define.eSkill.s007_Fountain || skillId == Define.eSkill.s016_AstralFlow ) continue;

                // 星天の導き
                if( GameResData.player[ i ].skillData.id == Define.eSkill.s037_AstralPassage )
                {
                    // アビリティを半分消化した状態で終了した場合はその分を反映する
                    if( GameResData.player[ i ].abilityData[ j ].invocSet != GameResData.player[ i ].abilityData[ j ].data.invocCount ) 
                        GameResData.player[ i ].abilityCnt[ j ] += GameResData.player[ i ].abilityData[ j ].data.invocCount / 2;

                    // The line above credits half the master count to a slot still halved (40
                    // gives 20); the threshold then returns to its base.
                    GameResData.player[ i ].abilityData[ j ].invocSet = GameResData.player[ i ].abilityData[ j ].invocBase;
                }
            }	
            
            // The astral passage digits clear for every slot, enabled or not.
            GameResData.player[i].skillBonus.skillQuest = 0;
        }	
        
        // Bonus HP, player ability states and the crystal core background end with the skill.
        gobjHpController.GetComponent<HpController>().ResetBonusHp( true );
        
        gobjAbiStateController.GetComponent<AbilityStateController>().PlayerReset();

        BattleBgController.EndCrystalCore();
        
        //ゲージ初期化
        HpGaugeReset( true );
    }

    public void ResetBuffAll( bool isAllReset )
    {
        // Dispel for all; the flag chooses all debuffs or forced ones only.
        DispelResetAll( -1, isAllReset );
    }
    
    //---------------------------------
    /// <summary>
    /// エクサ用のスキルを終了用の初期化処理
    /// </summary>
    //---------------------------------
    public void ExaSkillReset()
    {	
        // Exa resets the gauge without the base, then does the full skill reset, then resets each
        // character's premium skill.
        HpGaugeReset(false);
        
        SkillReset();
        
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().ExaPsReset();
        }
    }
    
    
    //---------------------------------
    /// <summary>
    /// HPゲージリセット（通常の左側）
    /// </summary>
    /// <param name="isBase">通常ゲージの最大をリセットするか</param>
    //---------------------------------
    public void HpGaugeReset( bool isBase = false )
    {
        // isBase also resets the normal gauge maximum.
        gobjHpController.GetComponent<HpController>().Reset( isBase );
    }

    /// <summary>
    /// プレミアムゲージリセット
    /// </summary>
    public void PremiumGaugeReset( bool isNext )
    {
        // isNext passes through to the gauge reset.
        gobjAttrCharaController.GetComponent<AttrCharaController>().InitPremiumGauge( isInit : true, isNext : isNext );
    }
    
    //キャラクターリストの更新(戦闘不能とか、復帰したり)
    public void UpdateAttrChara( int id, bool isDown )
    {
        // Updates that slot's status panel for being downed or back in action.
        gobjAttrCharaController.GetComponent<AttrCharaController>().UpdateChara( id, isDown );
    }
    
    //全員に召喚アビリティ停止処理
    public void SetSummonOther( int id, bool isStart )
    {
        // Tells every character that id started or stopped a summon.
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().SetSummonOther( id, isStart );
        }
    }
    
    //誰かが召喚モーションをしているかどうか
    public bool IsSummonAct()
    {
        // True while any character is out of its stand pose.
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            if( !obj.GetComponent<PlayerChara>().IsStand() ) return true;
        }
        
        return false;
    }
    
    public void CheckSing( int type, bool resetFast )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( GameResData.player[ i ].skillData.id == Define.eSkill.s024_Sing && 
                            gobjChara[ i ].GetComponent<PlayerChara>().IsSingPlaying( type ) == true )
            {
                return;
            }
        }
        
        AbilityStateController.ResetState( true, 301 + type, resetFast );
    }
    
    public void ExaReset( bool isRetry )
    {
        // Restarts the exa stage from scratch: skills, gauges, states and charges.
        mNowState = ePartyState.None;
        mFirstSetId  = -1;
        mLastSetId = -1;
        mIsClear = false;
        
        SkillReset();
        
        PremiumGaugeReset( !isRetry );
        gobjEntryList.Clear();
        gobjAbiStateController.GetComponent<AbilityStateController>().PlayerReset();
        
        // Charge counts and ready flags clear for enabled slots; the astral passage digits clear
        // for all five.
        for( int j = 0; j < 5; j++ ) 
        {
            GameResData.player[ j ].skillBonus.skillQuest = 0;
            if( !GameResData.player[ j ].enable ) continue;
            {
                for( int i = 0; i < 4; i++ ) 
                {
                    int charaID = j;
                    GameResData.CharaAbilityData data = GameResData.player[ charaID ].abilityData[ i ];
                
                    GameResData.player[ charaID ].abilityCnt[ i ] = 0;
                    
                    data.isReady = false;
                }
            }
        }
        
        gobjAttrCharaController.GetComponent<AttrCharaController>().SetSpriteAll();
        
        foreach( GameObject obj in gobjChara )
        {
            if( obj == null ) continue;
            obj.GetComponent<PlayerChara>().ExaRestart();
        }
        
        gobjHpController.GetComponent<HpController>().Reset();
        
        GameResData.questData.isFirstTurn = true;
        
        QuestResData.resumeBattle.totalTurn = 0;
        
        // Slot 4 is shown only when enabled.
        int ofs = 4;
        if( !GameResData.player[ ofs ].enable )
        {
            gobjChara[ ofs ].SetActive( false );
        }
        else
        {
            gobjChara[ ofs ].SetActive( true );
        }
    }
    
    /// <summary> オーラのレベルを返す </summary>
    public int GetAuraLv( int id )
    {
        // 0 unless enabled with aura or encouraged.
        if( !GameResData.player[ id ].enable ) return 0;
        if( GameResData.player[ id ].skillData.id != Define.eSkill.s028_Aura &&
            GameResData.player[ id ].skillData.id != Define.eSkill.s049_Encouraged ) return 0; 
        return GameResData.player[ id ].skillData.lv;
    }
    
    /// <summary>
    /// エンドフェイズに移行
    /// </summary>
    public void SetEndPhase()
    {
        // Pauses the gauge and timer while the end phase plays.
        SetEndPhasePremium();
        mEndPhaseStat = eEndPhaseStat.premium;
        
        gobjBreakGauge.GetComponent<BreakGauge>().SetActive( false );
        ExaTimer.TimerActive( false );
    }
    /// <summary>
    /// Offers each listed premium id in list order; the first enabled character that accepts an id
    /// stops the search for that id.
    /// </summary>
    private void SetEndPhasePremium( bool isChocoboReset = false )
    {
        // プレミアム演出
        //任意プレミアムスキルリスト
        int[] needPremium = { 35, 380, 498, 37, 357, 424, 502, 269, 455, 112, 84,
                              352, 241, 250, 429, 418, 506, 44, 191, 109, 57, 70 };
        
        for( int i = 0; i < needPremium.Length; i++ )
        {
            //プレミアムスキルの持ち主を探す
            for( int j = 0; j < 5; j++ )
            {
                if( !GameResData.player[ j ].enable ) continue;
                //プレミアムスキルセット処理呼び出し
                if( gobjChara[ j ].GetComponent<PlayerChara>().SetEndPhase( eEndPhaseStat.premium, needPremium[ i ], 
                                                                            isChocoboReset : isChocoboReset ) )
                {
                    //プレミアムスキルを見つけたら次のパフォーマンスに移行
                    j = 5;
                }
            }
        }
        
    }
    
    public bool IsEndPhaseEnd()
    {
        // Finished when the machine is back at none and every enabled character reports done.
        if( mEndPhaseStat != eEndPhaseStat.none ) return false;
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !gobjChara[ i ].GetComponent<PlayerChara>().IsEndPhaseEnd() ) return false;
        }
        return true;
    }
    
    public void SaveDebuffData()
    {
        // Copies ten debuff entries per enabled slot into the resume data.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            PlayerCharaDebuffController.DebuffData[] charaDebuff = gobjChara[ i ].GetComponent<PlayerChara>().GetDebuffData();

            for( int j = 0; j < 10; j++ )
            {
                QuestResData.resumeBattle.playerDebuffData[ i ][ j ] = charaDebuff[ j ];
            }
        }
    }
    
    /// <summary>
    /// 絵画ドット
    /// </summary>
    public void SetDamageMotion( int num, bool isAll, bool isPrem = false )
    {
        // isAll plays it on every enabled character; otherwise num random picks, which may repeat
        // or land on disabled slots and be skipped.
        if( isAll )
        {
            for( int i = 0; i < 5; i++ )
            {
                if( !GameResData.player[ i ].enable ) continue;
                gobjChara[ i ].GetComponent<PlayerChara>().SetDamageMotion( isPrem );
            }
        }
        else
        {
            for( int i = 0; i < num; i++ )
            {
                int setId = Random.Range( 0, 5 );
                if( !GameResData.player[ setId ].enable ) continue;
                gobjChara[ setId ].GetComponent<PlayerChara>().SetDamageMotion( false );
            }
        }
    }
    
    /// <summary>
    /// 全員ダウン
    /// </summary>
    public void AllDown( bool isPremium = false )
    {
        // Premium downs skip the action skip and the all-down flag.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetDown( isPremium:isPremium );
        }
        if( isPremium ) return;
        gobjBattleMain.GetComponent<BattleController>().SkipPlayerAction( true );

        mIsAllDown = true;
    }
    
    public void PlayPremiumSkill( int id )
    {
        // Plays the cut-in and empties the premium gauge.
        gobjChara[ id ].GetComponent<PlayerChara>().PlayCutInPlremiumSkill();
        gobjAttrCharaController.GetComponent<AttrCharaController>().ResetPremiumGauge( id, false );
    }
    
    /// <summary>
    /// キャラクターにストーンスキン処理を投げる
    /// </summary>
    public void PlayStoneskin( int id, GameObject tagObj )
    {
        // Each premium-enabled character receives the target; id is not read.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !GameResData.player[ i ].premiumData.enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetStoneskin( tagObj );
        }
    }
    
    public void PlayMasterSummonGuard( int id )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !GameResData.player[ i ].premiumData.enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetMasterSummonGuard();
        }
    }
    public void PlayEncouragedGuard( int id, GameObject tagObj )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetEncouragedGuard( tagObj );
        }
    }
    
    public void PlayAerialPulseGuard( int id )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetAerialPulseGuard();
        }
    }
    public void PlayAerialHeal()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // Stops at the first character that plays it.
            if( gobjChara[ i ].GetComponent<PlayerChara>().PlayAerialHeal() ) return;
        }
    }
    
    /// <summary>
    /// キャラクターにガーディアンデウス処理を投げる
    /// </summary>
    public void PlayGurdianGuard( int id, GameObject tagObj )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !GameResData.player[ i ].premiumData.enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetGurdianGuard( tagObj );
        }
    }
    
    /// <summary>
    /// 他キャラのノクターンが発動中か
    /// </summary>
    public bool IsPlayNocturne( int id = -1 )
    {
        // True when another premium character's nocturne is playing.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !GameResData.player[ i ].premiumData.enable ) continue;
            if( id == i ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsPlayNocturne() ) return true;
        }
        return false;
    }
    
    /// <summary>
    /// On resume, premium jobs 45, 43, 259 and 258 may fill their gauge from their proc table, and
    /// job 396 by its own rate.
    /// </summary>
    public void CheckPremiumSkillProc()
    {
        //超越の祈り
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !GameResData.player[ i ].premiumData.enable ) continue;
            
            int jobId = GameResData.player[ i ].jobId;
            if( jobId == 45  || jobId == 43 || 
                jobId == 259 || jobId == 258 )
            {
                if( MasterData.UnitPremiumProc == null ) continue;
                int startId   = 0;
                
                // Each job uses its own block of rows: 45 starts at 0, 43 at 5, 259 at 10 and 258
                // at 15. The rows startId + 1 to startId + 5 are read.
                switch( jobId )
                {
                    case 45:      startId = 0; break;
                    case 43:      startId = 5; break;
                    case 259:     startId = 10; break;
                    case 258:     startId = 15; break;
                }
                
                // HP rate as a percent: 0.25 becomes 25.
                float hpRate = HpController.GetHpRate() * 100f;
                
                // The roll is stored in the resume data, so a resume reuses it.
                int randomNo = QuestResData.resumeBattle.premSkillRandomAll[ i ][ 0 ];
                
                for( int j = 0; j < 5; j++ )
                {
                    int dataId = j + 1 + startId;

                    if( !MasterData.UnitPremiumProc.ContainsKey( dataId ) ) continue;
                    m_unit_premium_proc procData = MasterData.UnitPremiumProc[ dataId ];

                    // The first row whose HpRate is at least the HP percent and whose ProcRate is
                    // at least the roll fills the gauge.
                    if( hpRate <= procData.HpRate && randomNo <= procData.ProcRate )
                    {
                        gobjAttrCharaController.GetComponent<AttrCharaController>().SetPremiumGaugeOne( i, 1000 );
                        break;
                    } 
                }
                // A new roll is stored for the next check.
                QuestResData.resumeBattle.premSkillRandomAll[ i ][ 0 ] = Random.Range( 0, 100 );
            }
            
            //賢者の記憶
            if( jobId == 396 )
            {
                // The stored roll against param2 decides the fill, then is re-rolled.
                int randomNo = QuestResData.resumeBattle.premSkillRandomAll[ i ][ 0 ];
                int outRate = GameResData.player[ i ].premiumData.param2;
                if( randomNo <= outRate ) gobjAttrCharaController.GetComponent<AttrCharaController>().SetPremiumGaugeOne( i, 1000 );
                QuestResData.resumeBattle.premSkillRandomAll[ i ][ 0 ] = Random.Range( 0, 100 );
            }
        }
    }
    
    /// <summary>
    /// スキル中断中か
    /// </summary>
    public bool IsPlayInterrupt()
    {
        // True only when every enabled character is interrupted; with none enabled, true.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !gobjChara[ i ].GetComponent<PlayerChara>().IsPlayInterrupt() ) 
                return false;
        }
        return true;
    }
    

    
    //指定ステータス異常にしているキャラ数を返す
    public int GetStatePlayerNum( Define.eStateEffectId stateId )
    {
        // Counts enabled characters with the state.
        int count = 0;
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsSetBuff( stateId ) ) count++;
        }
        return count;
    }
    
    //乱取
    public void ResetMafuken( int setId = -1 )
    {
        // Disables mafuken on every enabled slot except setId.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( i == setId ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetMafukenEnable( false );
        }
    }
    
    //乱取タッチイベント以外リセット
    public void ResetMafukenOther( int setId )
    {
        // Also resets mafuken on every enabled slot except setId.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( i == setId ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetMafukenEnable( false );
            gobjChara[ i ].GetComponent<PlayerChara>().ResetMafuken();
        }
    }

    public void SetHissatuInput()
    {
        // Opens the input with the hissatu camera.
        gobjHissatuInput.SetActive( true );
        gobjHissatuInput.GetComponent<HissatuInput>().Initialize( hissatuCamera );
    }
    
    public int GetHissatuId()
    {
        // -1 when no input exists; the input is hidden once read.
        if( gobjHissatuInput == null ) return -1;
        int playHissatuId = gobjHissatuInput.GetComponent<HissatuInput>().GetPlayHissatuId();
        gobjHissatuInput.SetActive( false );
        return playHissatuId;
    }
    
    public int GetHissatuState()
    {
        if( gobjHissatuInput == null ) return -1;
        return gobjHissatuInput.GetComponent<HissatuInput>().GetState();
    }
   
    // 白兵兵士
    public void SetButigireInput( int id )
    {
        gobjButigireInput.SetActive( true );
        // The input is initialized with the acting character.
        gobjButigireInput.GetComponent<ButigireInput>().Initialize( gobjChara[id] );
    }

    public void EndButigireInput()
    {
        if( gobjButigireInput == null ) return;
        gobjButigireInput.SetActive( false );
    }
    // 忍者
    public void SetNinjutsuInput( int id )
    {
        gobjNinjutsuInput.SetActive( true );
        gobjNinjutsuInput.GetComponent<NinjutsuInput>().Initialize();
    }

    public void EndNinjutsuInput()
    {
        if( gobjNinjutsuInput == null ) return;
        gobjNinjutsuInput.SetActive( false );
    }

    public int GetNinjutsuState()
    {
        if( gobjNinjutsuInput == null ) return -1;
        return gobjNinjutsuInput.GetComponent<NinjutsuInput>().GetState();
    }

    public int GetNinjutsuId()
    {
        if( gobjNinjutsuInput == null ) return -1;
        int playNinjutsuId = gobjNinjutsuInput.GetComponent<NinjutsuInput>().GetPlayNinjutsuId();
        gobjNinjutsuInput.SetActive( false );
        return playNinjutsuId;
    }
    // ちびマテウス
    public void SetJobChangeInput( int id )
    {
        gobjJobChangeInput.SetActive( true );
        gobjJobChangeInput.GetComponent<JobChangeInput>().Initialize();
    }

    public void EndJobChangeInput()
    {
        if( gobjJobChangeInput == null ) return;
        gobjJobChangeInput.SetActive( false );
    }

    public int GetJobChangeState()
    {
        if( gobjJobChangeInput == null ) return -1;
        return gobjJobChangeInput.GetComponent<JobChangeInput>().GetState();
    }

    public int GetJobChangeId()
    {
        if( gobjJobChangeInput == null ) return -1;
        int playJobChangeId = gobjJobChangeInput.GetComponent<JobChangeInput>().GetPlayJobChangeId();
        gobjJobChangeInput.SetActive( false );
        return playJobChangeId;
    }

    // ネロ

    public void SetGrandTrineInput( int id )
    {
        gobjGrandTrineInput.SetActive( true );
        gobjGrandTrineInput.GetComponent<GrandTrineInput>().Initialize();
    }

    public int GetGrandTrineId()
    {
        // -1 when no input exists or no choice is made; the input stays open until a choice is
        // made.
        if( gobjGrandTrineInput == null ) return -1;
        int playTrineId = gobjGrandTrineInput.GetComponent<GrandTrineInput>().GetGrandTrineId();
        if( playTrineId == -1 ) return -1;
        gobjGrandTrineInput.SetActive( false );
        return playTrineId;
    }

	// ムツキ
	public void SetMutsukiBombInput( int id )
	{
        gobjMutsukiBombInput.SetActive( true );
        gobjMutsukiBombInput.GetComponent<MutsukiBombInput>().Initialize(id);
	}
	
    public int GetMutsukiBombId()
    {
        if( gobjMutsukiBombInput == null ) return -1;
        // -1 while no bomb is chosen; the input stays open.
        int playBombId = gobjMutsukiBombInput.GetComponent<MutsukiBombInput>().GetInputId();
        if( playBombId == -1 ) return -1;
        gobjMutsukiBombInput.SetActive( false );
        return playBombId;
    }
    
    // トータルイクリプス

    public void SetViolentInput( int id )
    {
        gobjViolentInput.SetActive( true );
        gobjViolentInput.GetComponent<ViolentInput>().Initialize();
    }

    public int GetViolentState()
    {
        if( gobjViolentInput == null ) return -1;
        return gobjViolentInput.GetComponent<ViolentInput>().GetState();
    }

    public int GetViolentId()
    {
        if( gobjViolentInput == null ) return -1;
        int playViolentId = gobjViolentInput.GetComponent<ViolentInput>().GetViolentId();
        gobjViolentInput.SetActive( false );
        return playViolentId;
    }
    
    /// <summary>
    /// The gobjChara parameter is the acting character, not the field.
    /// </summary>
    public void PlayMagicCombo( GameObject gobjChara, int elementId )
    {
        gobjMagicComboController.GetComponent<MagicComboController>().PlayAbility( gobjChara, elementId );
        gobjBreakGauge.GetComponent<BreakGauge>().SetActive( false );
    }
    
    /// <summary>
    /// ダメージ無効の効果を候補になっていたキャラクターにからセットする
    /// </summary>
    public void SetInvulnerability()
    {
        // Each enabled character applies the pending invulnerability.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().SetInvulnerability();
        }
    }
    
    public GameObject GetAbilityCharacter()
    {
        // Random character among those with a set ability; null when none.
        List< GameObject > moveObj = new List< GameObject >();
        //アビリティの数でキャラクターを探す
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            for( int j = 0; j < 4; j++ )
            {
                if( GameResData.player[ i ].abilityData[ j ].isSet )
                {
                    moveObj.Add( gobjChara[ i ] );
                    break;
                }
            }
        }
        
        int outCount = moveObj.Count;
        if( outCount == 0 ) return null;
        
        int randomSet = Random.Range( 0, moveObj.Count );
        
        return moveObj[ randomSet ];
    }
    
    public GameObject GetLowLevelCharacter()
    {
        List< GameObject > moveObj = new List< GameObject >();
        
        // Start at 100; only levels at or below it can be picked, and with none null is returned.
        int outLv = 100;
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( outLv > GameResData.player[ i ].lv ) outLv = GameResData.player[ i ].lv;
        }
        
        //最低レベルのキャラクターを探す
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( outLv == GameResData.player[ i ].lv )
            {
                moveObj.Add( gobjChara[ i ] );
            }
        }
        
        int outCount = moveObj.Count;
        if( outCount == 0 ) return null;
        
        int randomSet = Random.Range( 0, moveObj.Count );
        
        return moveObj[ randomSet ];
    }
    
    //ブレイク終了時のステートリセット
    public void BreakEndFunc()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().BreakEndFunc();
        }
    }
    
    // バフデバフ取得用
    public bool IsSetBuff( int id, Define.eStateEffectId stateId )
    {
        return gobjChara[ id ].GetComponent<PlayerChara>().IsSetBuff( stateId );
    }

    // プレミアムスキル発動可能チェック
    public bool IsPlayPremiumSkill( int id )
    {
        return ( !IsSetBuff( id, Define.eStateEffectId.sleep ) && !IsSetBuff( id, Define.eStateEffectId.freeze ) 
                 && !IsSetBuff( id, Define.eStateEffectId.lastResortDown ) );
    }

    //DataDropItem用
    public void SetMantraState( int turn = 2 )
    {
        // Highest-level mantra holder; ties keep the lower slot.
        int mantraId = -1;
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( GameResData.player[ i ].skillData.id == Define.eSkill.s003_Mantra )
            {
                if( mantraId == -1  )
                {
                    mantraId = i;
                }
                else
                {
                    if( GameResData.player[ mantraId ].skillData.lv < GameResData.player[ i ].skillData.lv ) 
                    {
                        mantraId = i; 
                    }
                }
            }
        }
        if( mantraId != -1 ) gobjChara[ mantraId ].GetComponent<PlayerChara>().SetMantraState( turn );
    }
    public void SetMeikyoState( int count )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // The first enabled character that accepts the state takes it.
            if( gobjChara[ i ].GetComponent<PlayerChara>().SetMeikyoState( count ) ) break;
        }
    }
    public void SetEncouragedState()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // The first enabled character that accepts it takes it.
            if( gobjChara[ i ].GetComponent<PlayerChara>().SetEncouragedState() ) break;
        }
    }

    public void AddBuffTurn( int turn )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // Adds turns to every enabled character's buffs.
            gobjChara[ i ].GetComponent<PlayerChara>().AddBuffTurn( turn );
        }
    }
    
    public void UpdateLowAbility( int id, bool inReset = false )
    {
        // Refreshes one slot's panel and memento marker.
        gobjAbilityPanel.GetComponent<AbilityPanelController>().ResetPanelOne( id, inReset );
        gobjAttrCharaController.GetComponent<AttrCharaController>().ChangeMementoOne( id );
    }
    
    public void ResetDebuffOne( int id, Define.eStateEffectId endState )
    {
        // Ends one ailment on that slot's panel.
        gobjAttrCharaController.GetComponent<AttrCharaController>().ResetDebuffOne( id, endState );
    }
    
    /// <summary>
    /// プレミアムゲージ加算
    /// </summary>
    public void AddPremiumGauge( int id, int addNum )
    {
        // Adds to one slot's premium gauge.
        gobjAttrCharaController.GetComponent<AttrCharaController>().SetPremiumGaugeOne( id, addNum );
    }
    
    // デスチェック本処理
    public void SetDeathAll( GameObject counterObject )
    {
        // Every enabled character tries the death effect; when none took it, all play the miss
        // animation.
        bool setDeath = false;
        
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            bool set = gobjChara[ i ].GetComponent<PlayerChara>().SetDeath( counterObject, false );
        
            if( set ) setDeath = true;
        }
        
        if( !setDeath )
        {
            for( int i = 0; i < 5; i++ )
            {
                if( !GameResData.player[ i ].enable ) continue;
                gobjChara[ i ].GetComponent<PlayerChara>().SetMissAnim();
            }
        }
    }
    
    public void SetDeathUpdate()
    {
        //全登場キャラクター後処理呼び出し
        gobjHpController.GetComponent<HpController>().SetHpSub( value : 0 );
        // Damage of zero is applied, then the death check runs and the effect appears.
        gobjHpController.GetComponent<HpController>().DeadCheck();
        gobjDeathEffect.SetActive( true );
    }
    
    // 行動エントリ用
    public GameObject GetLastMemberObject()
    {
        // null before any acting sortie this turn.
        if( mLastSetId == -1 ) return null;
        return gobjChara[ mLastSetId ];
    }
    
    // プロポーズ時の戦闘不能対応
    public void SetActiveFriend( bool isActive, int id )
    {
        // Shows or hides the friend and its job-skill effect.
        gobjChara[ id ].SetActive( isActive );
        gobjChara[ id ].GetComponent<PlayerChara>().EnableJobSkillEffect( isActive );
    }

    // バフ消す処理
    public void DispelResetAll( int id, bool debuffResetAll = true )
    {
        // Fever is read before states reset so its end can be signaled afterward.
        bool feverFinish = false;
        if( AbilityStateController.GetActiveAbilityTurn( true, Define.eAbilityEffectType.pictFever ) > 0 ) feverFinish = true;
        
        gobjAbiStateController.GetComponent<AbilityStateController>().PlayerReset();

        BattleBgController.EndCrystalCore();
        
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // Every enabled character is dispelled, with all debuffs or forced ones only.
            gobjChara[ i ].GetComponent<PlayerChara>().DispelReset( id, debuffResetAll ? PlayerCharaDebuffController.eResetType.all : PlayerCharaDebuffController.eResetType.forceOnly, true );
            gobjChara[ i ].GetComponent<PlayerChara>().ResetSpritWave();
        }
        
        mIsSlipActive = false;
        BattleBgController.ReturnBgPremium();
        
        ResetHpAndBuffLs();
        
        gobjHpController.GetComponent<HpController>().ResetBonusHp( true );
        
        // A full reset also clears status ailments and re-reads slip damage.
        if( debuffResetAll == true )
        {
            ResetDebuff( false, true );
            CheckSlipData();
        }
        
        gobjAttrCharaController.GetComponent<AttrCharaController>().SetSpriteAll();

        gobjHpController.GetComponent<HpController>().ResetMaxHp();
        
        // An ending fever resets the question, flagged by whether a single id was given.
        if( feverFinish == true )
        {
            gobjBattleMain.GetComponent<BattleMain>().ResetQuestion( id != -1 );
        }
        
        //攻撃ブーストのフラグ解除(同じターンの攻撃演出判定
        gobjBattleMain.GetComponent<BattleController>().ResetBuffAttack( -1 );
    }

    public void ResetBuffAttack( int id )
    {
         // Clears the attack boost flag for that id.
         gobjBattleMain.GetComponent<BattleController>().ResetBuffAttack( id );
    }
    
    public void AddPremiumGaugeAll( int playId, int rate )
    {
        // Adds a rate to every premium gauge.
        gobjAttrCharaController.GetComponent<AttrCharaController>().SetPremiumGaugeRate( playId, rate );
    }
    
    
    /// <summary>
    /// エネルギー譲受クールタイム次のターンへ移行
    /// </summary>
    public void EndEnergyShare()
    {
        // Starts the next energy share cooldown turn.
        gobjAttrCharaController.GetComponent<AttrCharaController>().SetEnergyShareNext();
    }
    
    /// <summary>
    /// プレミアムスキルを変更する
    /// </summary>
    public void ChangePremiumSkill( int id )
    {
        // Changes that slot's premium skill.
        gobjAttrCharaController.GetComponent<AttrCharaController>().ChangePremiumSkill( id );
    }
    
    /// <summary>
    /// プレミアムスキルを押せないように変更する
    /// </summary>
    public void PremiumSkillEnd()
    {
        // Disables the premium buttons.
        gobjAttrCharaController.GetComponent<AttrCharaController>().PremiumBtnOut();
    }
    
    //賛美専用特殊バフ処理
    public void SetPraiseBuff( int id, int beforeId, int afterId )
    {
        // Adjacent characters get praise with param1 turns and params 0 and 2.
        int param0 = GameResData.player[ id ].skillData.param0;
        int param1 = GameResData.player[ id ].skillData.param1;
        int param2 = GameResData.player[ id ].skillData.param2;
        
        //前に回復
        if( beforeId != -1 ) gobjChara[ beforeId ].GetComponent<PlayerChara>().SetDebuffState( Define.eStateEffectId.praise, param1, param0, param2, 0 );
        //後ろに回復
        if( afterId != -1 ) gobjChara[ afterId ].GetComponent<PlayerChara>().SetDebuffState( Define.eStateEffectId.praise, param1, param0, param2, 0 );
    }
    
    //絶賛のお相手決定
    public int GetPraiseId( int playId, bool before )
    {
        // Finds the enabled character whose sortie number is one before or after; -1 past either
        // end or when none matches.
        int setId = playId;
        if( before == true )
        {
            setId = playId - 1;
            if( setId < 0 ) return -1;
        }
        else
        {
            setId = playId + 1;
            if( setId >= 5 ) return -1;
        }
        
        for( int i = 0; i < 5; i++ ) 
        {
            if( !GameResData.player[ i ].enable ) continue;
            int sideId = gobjChara[ i ].GetComponent<PlayerChara>().GetSortieNum();
            if( setId == sideId ) return i;
        }
        return -1;
    }
    
    //デバフ用関数　エンカレッジ
    public void SetDebuffState( int id, Define.eStateEffectId stateId, int turn , int param0, int param1 = 0 )
    {
        // Sets the state; encourage also turns on its display.
        gobjChara[ id ].GetComponent<PlayerChara>().SetDebuffState( stateId, turn, param0, param1, 0 );
        if( stateId == Define.eStateEffectId.encourage )
        {
            gobjChara[ id ].GetComponent<PlayerChara>().SetEnCourageState( true, param0 );
        }
    }
    
    //エンカレッジ相手決定
    public int GetEnCourageId( int playId, int nowSetId = -1 )
    {
        // Random target among enabled slots with a non-negative character id that are not nowSetId
        // and not encouraged; falls back to playId.
        List< int > idList = new List< int >();
        
        for( int i = 0; i < 5; i++ ) 
        {
            if( !GameResData.player[ i ].enable ) continue;
        
            if( GameResData.player[ i ].cid < 0 ) continue;
            if( i == nowSetId ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.encourage ) ) continue;
            idList.Add( i );
        }
        if( idList.Count <= 0 ) return playId;
        
        int randomNo = idList[ Random.Range( 0,  idList.Count ) ];
        
        return randomNo;
    }
    
    //魔法スキル　地雷弾
    public void SetMineBullets( GameObject[] tag )
    {
        // The first enabled character that takes the mines stops the loop.
        for( int i = 0; i < 5; i++ ) 
        {
            if( !GameResData.player[ i ].enable ) continue;
            bool set = gobjChara[ i ].GetComponent<PlayerChara>().SetMineBullets( tag );
            if( set ) return;
        }
    }
    //地雷が発動中か
    public bool IsPlayMineBullets()
    {
        // True while any enabled character's mines are active.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( gobjChara[ i ].GetComponent<PlayerChara>().IsPlayMineBullets() ) return true;
        }
        return false;
    }
    
    //魔法メモリアリアートリセット
    public void ResetAria( int id )
    {
        // Resets aria on every enabled slot except id.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( i == id ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().ResetAria();
        }
    }
    
    //パーティーの呪い効果値合計
    public int GetCurseRate()
    {
        // Sums active curse params over enabled characters.
        int curseRate = 0;
        for( int i = 0; i < 5; i++ ) 
        {
            if( !GameResData.player[ i ].enable ) continue;
            PlayerCharaDebuffController.DebuffData curse = gobjChara[ i ].GetComponent<PlayerChara>().GetDebuffDataOne( Define.eStateEffectId.curse );
            
            if( !curse.isActive ) continue;
            curseRate += curse.param0;
        }
        return curseRate;
    }
    
    //死者復活のコスモスパフォーマンス
    public void SetRevival()
    {
        // Revival heals max HP times the job-265 rates times the healing accessory bonus.
        int maxHp = HpController.GetMaxHp();
        float addRevivalRate = 0f;
        float revivalRate = 0f;
        
        int leader = QuestResData.leaderId;
        int support = 4;
        float healBonus = 1;
        
        //ミラーバズム
        float skillRate = 0;
        if( GameResData.player[ leader ].jobId == 265 && GameResData.player[ leader ].enable )
        {
            // GetLeaderSkillParam returns a float, so 30 gives 0.3.
            skillRate = GetLeaderSkillParam( leader ) / 100;
            
            // Mega flare multiplies the rate and adds break gauge.
            if( gobjChara[ leader ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.megaFlare ) )
            {
                m_unit_premium_skill adjRate = gobjChara[ leader ].GetComponent<PlayerChara>().GetCosmosParam();
                skillRate *= adjRate.Param0[ 0 ];
                addRevivalRate += adjRate.Param2;
            }
            
            revivalRate += skillRate;
            healBonus += GameResData.player[ leader ].healAcceRate;
        }
        skillRate = 0;
        // The support's share also requires its leader skill playing and the leader enabled.
        if( GameResData.player[ support ].enable && GameResData.player[ support ].leaderSkillData.isPlaying && 
            GameResData.player[ support ].jobId == 265 && GameResData.player[ leader ].enable )
        {
            skillRate = GetLeaderSkillParam( support ) / 100;
            
            if( gobjChara[ support ].GetComponent<PlayerChara>().IsSetBuff( Define.eStateEffectId.megaFlare ) )
            {
                m_unit_premium_skill adjRate = gobjChara[ support ].GetComponent<PlayerChara>().GetCosmosParam();
                skillRate *= adjRate.Param0[ 0 ];
                addRevivalRate += adjRate.Param2;
            }
            
            revivalRate += skillRate;
            healBonus += GameResData.player[ support ].healAcceRate;
        }
        
        //ミラーバズム
        if( addRevivalRate > 0f )
        {
            // addRevivalRate / 1000 goes to the break, or to the gauge outside it.
            if( BreakGauge.IsBreakActive( false ) ) gobjBreakGauge.GetComponent<BreakGauge>().AddBreak( addRevivalRate / 1000f );
            else                             gobjBreakGauge.GetComponent<BreakGauge>().AddGaugeOne( addRevivalRate / 1000f );
        }
        
        // 10000 max HP at 0.3 with a 1.2 bonus heals 3600.
        float recovery = maxHp * revivalRate * healBonus;
        
        SetHealAll( ( int )recovery );
        
        BattleMsg.SetMsg( 107, isBonusMsg : false, isPlayer : true );
        // Keeps ailments through the next dungeon reset.
        mIsRevivalContinue = true;
    }
    
    
    // ガーディアンデウス
    public void SetSupportMemoria( Define.eSkill sId, Vector3 trans )
    {
        // Plays a support memoria's job skill at a position.
        gobjSupportController.GetComponent<SupportCharaController>().SetJobSkill( sId, trans );
    }
    
    /// <summary>
    /// Enum overload converting to the int index.
    /// </summary>
    public int GetSupportMemoriaparam( Define.eSkill sId, Define.eMementoSupportParamData paramId ) { return GetSupportMemoriaparam( sId, (int)paramId ); }
    public int GetSupportMemoriaparam( Define.eSkill sId, int paramId = 0 )
    {
        // Parameter of the support's job skill.
        return gobjSupportController.GetComponent<SupportCharaController>().GetJobSkillParam( sId, paramId );
    }
    
    // ターン毎の更新
    public void ResetTurnPremium( int id, int premId )
    {
        // Resets the premium on other enabled characters with that job.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( i == id ) continue;

            if( GameResData.player[ i ].jobId == premId ) 
                gobjChara[ i ].GetComponent<PlayerChara>().ResetTurnPremium();
        }
    }
    
    // カエル畑
    public void FrogInit()
    {
        // Frog premium (job 124) counters reset; the frog total adds to the user's count.
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( !GameResData.player[ i ].premiumData.enable ) continue;
            int premId = GameResData.player[ i ].jobId;
            if( premId == 124 ) QuestResData.resumeBattle.premCount[ i ] = 0;
        }
        QuestResData.userFrog += QuestResData.frogTotal;
    }
    
    public void SetMultiTurnEndJs()
    {
        // Multi-play turn end: with any job skill queued, actions follow; otherwise this player's
        // result is sent and its phase ends.
        bool oneActive = false;
        
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            bool psEndActive = gobjChara[ i ].GetComponent<PlayerChara>().SetTurnEndJs();
            if( psEndActive ) oneActive = true;
        }
        
        if( oneActive )
        {
            BattleCommon.EntryBattleController( null, null, BattleController.ActionType.multiNext, 1f, null );
            PffmpManager pffmp = PffmpManager.GetPffmpManager();
            pffmp.AddQueuePlayerB( 0, ePffmpAction.Normal,
            	                   PhotonTargets.AllViaServer );
            BattleCommon.StartBattleController();
        }
        else
        {
            PffmpManager pffmp = PffmpManager.GetPffmpManager();
            pffmp.ClearActiveClient( PhotonTargets.All );
            pffmp.SetActionResult( HpController.GetNowHp(), HpController.GetMonsterHp(), PhotonTargets.All );
            pffmp.SetPhaseEnd( pffmp.myPlayerID, PhotonTargets.All );
        }
    }
    
    //少21 パーティー全体バフ付与数 アビリティステート + BuffDebuff
    public int GetPartyBuffNum()
    {
        // Party states plus every enabled character's buffs, plus 1 for over HP.
        int buffNum = gobjAbiStateController.GetComponent<AbilityStateController>().GetActiveAbilityNum();
        
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            buffNum += gobjChara[ i ].GetComponent<PlayerChara>().GetActiveBuffNum();
        }
        if( gobjHpController.GetComponent<HpController>().IsOverHp() ) buffNum += 1;
        
        return buffNum;
    }
    
    //アビリティステートだけ
    public int GetActiveAbilityNum()
    {
        // Party ability states only.
        return gobjAbiStateController.GetComponent<AbilityStateController>().GetActiveAbilityNum();
    }
    
    //パーティー全体のデバフ数
    public int GetDebuffNum( Define.eStateEffectId stateId = Define.eStateEffectId.debuff )
    {
        // Sums every enabled character's debuff count.
        int debuffNum = 0;
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            debuffNum += gobjChara[ i ].GetComponent<PlayerChara>().GetDebuffNum();
        }
        return debuffNum;
    }
    
    //リーダースキルの演出表示 (isSelfはフレンドかどうか)
    public void SetLeaderSkillEffect( int id, bool isSelf )
    {
        // isSelf marks whether the effect is the player's own or the friend's.
        gobjAttrCharaController.GetComponent<AttrCharaController>().SetLeaderSkillEffect( id, isSelf );
    }
    
    //演算ダメージ
    public int[] CalcShellingDamage( GameResData.CharaAbilityData abiData )
    {
        // Sums shelling damage per target over standing shellers.
        int[] damageList = { 0, 0, 0, 0, 0 };
        int shellingNum = 0;
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            if( GameResData.player[ i ].skillData.id != Define.eSkill.s017_Shelling ) continue;
            if( IsDown( i ) ) continue;
            int[] damageOne = gobjChara[ i ].GetComponent<PlayerChara>().GetShellingDamage( abiData );
            for( int j = 0; j < 5; j++ ) damageList[ j ] += damageOne[ j ];
            
            //　２人以上で演算する時、会心率補正値加算
            if( shellingNum > 0 )
            {
                // Each extra sheller adds 0.4 to the break rate, plus 0.25 unless the memento is
                // wisdom; three shellers add 1.3.
                QuestResData.partyBonus.breakShellingRate += 0.4f;
                if( QuestResData.memento.type != Define.eMemento.wisdom ) QuestResData.partyBonus.breakShellingRate += 0.25f;
            }
            
            shellingNum++;
            
            PlayerCharaDebuffController.DebuffData roadTo = gobjChara[ i ].GetComponent<PlayerChara>().GetDebuffDataOne( Define.eStateEffectId.hermesGauge );
            // A positive hermes gauge param sets the gauge rate.
            if( roadTo.param0 > 0 ) QuestResData.shellingGaugeRate = roadTo.param0;
        }
        
        return damageList;
    }
    
    public void QuestClear()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            gobjChara[ i ].GetComponent<PlayerChara>().QuestClear();
        }
        
        // Exa mode keeps per-frame updates running after a clear.
        if( !GameResData.questData.isExa ) mIsClear = true;
    }
    
    public void ResetPlayerDebuff()
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // Clears every enabled character's debuffs.
            gobjChara[ i ].GetComponent<PlayerChara>().DebuffReset();
        }
    }
    
    public float GetMemoriaHp( int id )
    {
        // Current HP in the character's status.
        GameResData.CharaStatus status = gobjChara[id].GetComponent<BattleCharaCommon>().GetStatus();
        return status.hp;
    }
    
    
    public bool IsEnergyShareTurn()
    {
        // Whether this turn is an energy share turn.
        return gobjAttrCharaController.GetComponent<AttrCharaController>().IsEnergyShareTurn();
    }

    public void SetPlaySummonAbility()
    {
        // Set for this turn; UpdateAbility clears it.
        mIsPlaySummonAbility = true;
    }
    public bool IsPlaySummonAibility()
    {
        return mIsPlaySummonAbility;
    }
    
    public void SetSupportMemoriaEnable( bool enable )
    {
        // Exa only; shows or hides an enabled slot 4.
        if( !GameResData.questData.isExa ) return;
        if( GameResData.player[ 4 ].enable == false ) return;
        gobjChara[ 4 ].SetActive( enable );
    }
    
    public void SetSupportMemoriaWindow( bool enable, bool update = true)
    {
        // Exa only; toggles the support window.
        if( !GameResData.questData.isExa ) return;
        gobjBattleMain.GetComponent<BattleMain>().SetExaSupportWindowEnable( enable, update );
    }
    
    public void SetDebuggPlayerDebuff( Define.eStateEffectId id )
    {
        for( int i = 0; i < 5; i++ )
        {
            if( !GameResData.player[ i ].enable ) continue;
            // Gives every enabled character the state with 3 turns and params 10, 10.
            gobjChara[ i ].GetComponent<PlayerChara>().SetDebuffState( id, 3, 10, 10, 0 );
        }
    }
}
