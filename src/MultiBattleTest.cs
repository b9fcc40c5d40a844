/*
 * Draws a button-driven screen for stepping a networked multiplayer battle through its phases,
 * with the shared PffmpManager holding the state. Each phase runs the same cycle. The master
 * presses Phase Start, which broadcasts SetExecAll, and the manager's event runs SetExecAll here
 * on every client to reset local flags, rebuild queues or start ActiveChengeInOrder. The master
 * then makes one player active at a time, and the active player's Start and Result buttons
 * round-trip through the SetActionStart and SetActionResult events. When every player has ended
 * the phase, Next Phase calls FaseChange. Handlers are added in Awake and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PffMultiPlay;

/// <summary>
/// Per-client screen state lives in the fields below. Anything other players must see is changed
/// only through the manager's calls that take a PhotonTargets value. Those changes come back
/// through the manager's events, which are handled by the methods at the bottom of the class.
/// </summary>
public class MultiBattleTest : MonoBehaviour
{
    /// <summary>
    /// Runs once, before the type is first used, so the sequence entry exists before any instance's
    /// Awake or Start. closeSccess later loads a scene by the first of the two names given here.
    /// </summary>
    static MultiBattleTest()
    {
        // The matching test scene the battle returns to.
        SeqList.Entry("Seq_MultiMatcingTest", "MultiMatchingTest");
    }

	/// <summary>
	/// Skin draws the controls and is the source of the headline style. OnGUI switches to SkinLog
	/// for the status lines and the log, then back to Skin, so each section keeps its own look.
	/// </summary>
	public GUISkin Skin;
	public GUISkin SkinLog;

	/// <summary>
	/// Built in Start as a copy of Skin.label with 3 pixels of left padding. It therefore follows
	/// whatever skin was assigned in the editor, or the current GUI skin when none was.
	/// </summary>
	GUIStyle m_Headline;

    /// <summary>
    /// Resolved in Awake and used by every method. All eight event handlers are attached to this
    /// reference, so it has to be set before RegEvent runs, and it is still needed when OnDisable
    /// detaches them.
    /// </summary>
    PffMultiPlay.PffmpManager multiManage;
    /// <summary>
    /// Holds -1 while no player is offered and -2 once ActiveChengeInOrder has walked every player;
    /// otherwise it holds a player ID. The master's Set Active buttons appear only for values of 0
    /// or more. In the queue-driven phases (enemy phases, Puzzle, ActionPlayer), OnGUI overwrites
    /// it from the head of a queue instead of taking it from the coroutine.
    /// </summary>
    int now_player = -1;            // サーバー上のIDになる
    /// <summary>
    /// Starts at 1 and is raised only by the master's Next Turn button in TurnEnd. On other clients
    /// the status line therefore keeps showing 1.
    /// </summary>
    int turn = 1;
    /// <summary>
    /// Bit mask of the five puzzle rows this client pressed in the current Puzzle phase: row n sets
    /// bit n-1, so 0x1f means all five are done. For example, pressing rows 1 and 3 gives 0x01 |
    /// 0x04 = 0x05, and Puzzle Complete appears only at 0x1f. SetExecAll resets it to 0 when Puzzle
    /// starts.
    /// </summary>
    int puzzle_cmp;
    /// <summary>
    /// A local action passes through three states. With both flags false, the Start buttons show.
    /// Pressing one sets isStartAction, which hides them. The SetActionStart event clears
    /// isStartAction and sets isResultAction, which shows Result. The SetActionResult event clears
    /// isResultAction, bringing the Start buttons back. This keeps at most one action in flight per
    /// client.
    /// </summary>
    bool isStartAction;
    bool isResultAction;
    /// <summary>
    /// Set when this client queues Magic or Premium Skill in Puzzle, and cleared by that client's
    /// Puzzle Result Action. While it is set, the row and skill buttons are replaced by the Wait :
    /// Skill Start label, so no second skill can be queued.
    /// </summary>
    bool isWait;
    int QueueType;
    /// <summary>
    /// Holds the value SearchQueuePlayerB returns when Start JS Iaigiri or Jump Action begins, and
    /// -1 otherwise. In PreemptivePlayer a value other than -1 is deleted from queue B on the
    /// result and switches to counter mode. In ActionPlayer it only selects which result path runs.
    /// </summary>
    int deleteQID;
    /// <summary>
    /// Set after results that call for a counter, in PreemptivePlayer, PreemptiveEnemy and
    /// ActionEnemy. While it is set, the active client sees only Start Counter and Result Counter,
    /// and the two latter enemy phases hide their Phase End button.
    /// </summary>
    bool isCounter;
    /// <summary>
    /// Whole seconds left on the timeout at the moment this client queued a skill in Puzzle,
    /// truncated from remainTime() by the int cast. After the skill's result it is sent with
    /// SetTimeoutCountAll, so every client's countdown resumes from there. Example: 6.7 seconds
    /// left stores 6.
    /// </summary>
    int stopRemainTime;

    /// <summary>
    /// Exists only on this client and is never sent. Each Jump Action result in ActionPlayer
    /// enqueues the queue B entry it played, and each JsEffectAfterAction result dequeues one. The
    /// active client therefore gets one Start Action there per jump. SetExecAll clears it when
    /// ActionPlayer begins.
    /// </summary>
    System.Collections.Queue JsEffectAfterActionQueue;
    /// <summary>
    /// Phase that the Continue button restarts at. The GameOver button sets it to MementSelect.
    /// Both buttons are drawn only on the master, so the field is written and read on the same
    /// client.
    /// </summary>
    PffMultiPlay.ePffmpPhase continuePhase;


    Vector2 scrollPos = new Vector2();
    Vector2 scrollPos2 = new Vector2();

    /// <summary>
    /// Indexed by the integer value of Define.eMemento for the status line, so its order must match
    /// that enum's values. A value outside 0 to 3 throws IndexOutOfRangeException inside OnGUI.
    /// </summary>
    string[] mementName = new string[] { "Power", "Wisdom", "Prayer", "Defence" };


    private void Awake()
    {
        if (multiManage == null)
        {
            // The singleton instance's own PffmpManager component is fetched. RegEvent follows at
            // once because it subscribes through this reference, and OnDisable removes the same
            // subscriptions.
            multiManage = global::PffMultiPlay.PffmpManager.GetInstance().GetComponent<global::PffMultiPlay.PffmpManager>();
        }
        RegEvent();
    }


	// Use this for initialization
	void Start ()
	{
        // The scene's other parts (set in the editor): the web API test and the skin.
        if (GetComponent<WebApiTest>() == null) gameObject.AddComponent<WebApiTest>();
        // With no skin assigned, the current GUI.skin is kept, so m_Headline below is derived from
        // that skin's label style.
        if (Skin == null) Skin = GUI.skin;
        // AllBuffered keeps the call on the server, so players who join the room later also
        // receive it. The party call below uses All, which is not buffered.
        multiManage.InitBattleStart(PhotonTargets.AllBuffered);
        // Sends this client's party with fixed values: 1000, the name "user01" and the array 1 to
        // 4. The Game Init button in the Init phase sends the same call again before ending that
        // phase.
        multiManage.SetParty(multiManage.myPlayerID, 1000, "user01", new int[] { 1, 2, 3, 4 }, PhotonTargets.All);
        // Hate weights per action key, set once per Start. They live on the shared manager, not
        // on this screen.
        multiManage.hateManager.hateAtPlayerAction["ps"] = 50;
        multiManage.hateManager.hateAtPlayerAction["ab"] = 30;
        multiManage.hateManager.hateAtPlayerAction["js"] = 10;
        multiManage.hateManager.hateAtPlayerAction["dm"] = 30;
        multiManage.hateManager.hateAtPlayerAction["dmc"] = 2;
        multiManage.hateManager.hateAtPlayerAction["rc"] = 50;
        
        // The copy constructor gives a separate style, so the padding change does not alter the
        // skin's plain label.
        m_Headline = new GUIStyle(Skin.label);
        m_Headline.padding = new RectOffset(3, 0, 0, 0);

        // Created once per Start and reused across turns. SetExecAll empties it when each
        // ActionPlayer phase begins, and JsEffectAfterAction drains it.
        JsEffectAfterActionQueue = new System.Collections.Queue();
	}

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        GUI.skin = Skin;
        GUILayout.Space(10);
        // The horizontal group and scroll view opened here must be closed on every path out of
        // OnGUI. The error branch closes both before its early return, and the normal path closes
        // them at the very end.
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        // The returned offset is stored back in scrollPos, so the scroll position persists between
        // OnGUI calls.
        scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Width(Screen.width));

        GUILayout.Label("Multi Battle", m_Headline);

        // While the manager reports an error, the phase controls, status lines and log are all
        // skipped. Only the master can clear the error, and it does so for every client at once
        // with ClearErrorAll.
        if (multiManage.IsError)
        {
            if (PffMultiPlay.PffmpManager.IsMasterClient)
            {
                if (GUILayout.Button("Clear Error", GUILayout.Width(250)))
                {
                    multiManage.ClearErrorAll(PhotonTargets.All);
                }
            }
            else
            {
                GUILayout.Label("Error : Wait for The Master", m_Headline);
            }
            // Both layout groups are closed before the early return. Leaving either open would
            // unbalance GUILayout's begin and end calls and raise a layout error.
            GUILayout.EndScrollView();
            GUILayout.EndHorizontal();
            return;
        }



        // Every case follows one shape. Until the phase is executing, only StartPhase is drawn.
        // After that come the master's controls (Next Phase or choosing the active player), then
        // the active player's action buttons, and otherwise a wait label. A break inside a case
        // leaves the whole switch, but the status lines and log after it are still drawn.
        switch (multiManage.MyPhase)
        {
            // The master pings every client with Existence Call. Once ExistenceCheck reports
            // everyone present, the exec flags are cleared and all clients move to the next phase.
            // Non-master clients draw nothing in this phase.
            case PffMultiPlay.ePffmpPhase.Awake:
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (GUILayout.Button("Existence Call", GUILayout.Width(250)))
                    {
                        multiManage.ExistenceCall();
                    }

                    if (multiManage.ExistenceCheck())
                    {
                        //全員の存在チェクが済んだのでPhaseを進める
                        multiManage.ClearExecAll(PhotonTargets.All);
                        multiManage.SetPhaseNextAll(PhotonTargets.All);
                    }
                }
                break;
            case PffMultiPlay.ePffmpPhase.Init:
                GUILayout.Label("Phase.Init", m_Headline);
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    // The master gets Game Start only after every player has sent its phase end
                    // through the Game Init button further down. Until then it can resend
                    // InitBattleStart.
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Game Start", GUILayout.Width(250)))
                        {
                            // The alliance HP goes out before FaseChange. FaseChange advances only
                            // while the master still sees IsPhaseEndAll.
                            multiManage.SetAllianceHp(PhotonTargets.All);
                            FaseChange();
                        }
                    }
                    else
                    {
                        if (GUILayout.Button("Game Init", GUILayout.Width(250)))
                        {
                            multiManage.InitBattleStart(PhotonTargets.AllBuffered);
                        }
                        GUILayout.Label("Wait for Other Players", m_Headline);
                    }
                }
                else
                {
                    GUILayout.Label("Wait for The Master", m_Headline);
                }

                // Drawn for every client, the master included, in addition to the master's own
                // Game Init above. It resends this client's party and ends this client's Init
                // phase, which is what the master's IsPhaseEndAll check waits for.
                if (GUILayout.Button("Game Init", GUILayout.Width(250)))
                {
                    multiManage.SetParty(multiManage.myPlayerID, 1000, "user01", new int[] { 1, 2, 3, 4 }, PhotonTargets.All);
                    multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                }
                break;
            case PffMultiPlay.ePffmpPhase.BattleStartPlayer:
                GUILayout.Label("Phase.BattleStartPlayer", m_Headline);
                // IsExec stays false until the master's Phase Start broadcasts SetExecAll.
                // StartPhase draws that button only for the master. The break keeps every client
                // from drawing phase controls before SetExecAll has done this phase's local setup.
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                        {
                            FaseChange();
                        }
                    }
                    else
                    {
                        // In this phase now_player comes from the ActiveChengeInOrder coroutine
                        // started in SetExecAll. The button appears only when nobody is active and
                        // the coroutine is offering a player rather than -1 or -2.
                        if (multiManage.phaseManager.activeClient == -1 &&
                            now_player >= 0)
                        {
                            // SetActiveClient goes to all clients. From then on, IsActive is true
                            // on that player's client and activeClient is no longer -1, so this
                            // button gives way to the wait label.
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                // IsActive is true only on the client the master picked with SetActiveClient. That
                // client ends its turn with Phase End, which is what ActiveChengeInOrder waits for
                // before moving on.
                if (multiManage.IsActive)
                {
                    GUILayout.Label("Your Battle Start Action", m_Headline);
                    if (!isStartAction && !isResultAction)
                    {
                        if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                        {
                            // The active slot is released before the phase end is sent. When the
                            // coroutine then sees this player's isPhaseEnd, activeClient can
                            // already be -1, so the next player is offered.
                            multiManage.ClearActiveClient(PhotonTargets.All);
                            multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                        }

                        if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                        {
                            isStartAction = true;
                            // The SetActionStart event that comes back ignores all its arguments
                            // on this screen. It only moves this client from the Start buttons to
                            // the Result button.
                            multiManage.SetActionStart(0, ePffmpAction.Ability, 5, PhotonTargets.All);
                        }
                    }
                    if (isResultAction)
                    {
                        if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                        {
                            // Sends fixed values: 100 and the array 110, 120. Once the
                            // SetActionResult event clears isResultAction, the Start Action and
                            // Phase End buttons reappear, so the player can act again or end the
                            // phase.
                            multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                            multiManage.AddHateJS(PffmpManager.MyPlayerID, PhotonTargets.All);
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                break;
            case PffMultiPlay.ePffmpPhase.BattleStartEnemy:
                GUILayout.Label("Phase.BattleStartEnemy", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    // While enemy actions are still queued, the master works through them instead
                    // of being offered Next Phase. Advancing needs both an empty queue and every
                    // player ended.
                    if (multiManage.CountLocalQueueEnemy <= 0)
                    {
                        if (multiManage.IsPhaseEndAll())
                        {
                            if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                            {
                                FaseChange();
                            }
                        }
                    }
                    else
                    {
                        // Each enemy entry names a target player, who is made active to play it
                        // out. photonPlayerDisconnected marks a departed player's phase as
                        // Disconnect. Checking the target's phase first therefore lets the master
                        // drop an entry whose target has left; otherwise only that target's own
                        // Result Action would remove it.
                        now_player = multiManage.FetchQueueEnemy().Target;
                        if (multiManage.phaseManager.activeClient == -1 &&
                           now_player >= 0)
                        {
                            PffMultiPlay.ePffmpPhase phase = multiManage.GetPhase(now_player);
                            if ((phase == PffMultiPlay.ePffmpPhase.Disconnect) ||
                                (phase == PffMultiPlay.ePffmpPhase.None))
                            {
                                GUILayout.Label("Disconnect Player " + now_player, m_Headline);
                                if (GUILayout.Button("Delete Qeque", GUILayout.Width(250)))
                                {
                                    multiManage.DeleteQueueEnemy(multiManage.FetchQueueEnemy().Id, PhotonTargets.All);
                                }
                            }
                            else if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                if (multiManage.IsActive)
                {
                    GUILayout.Label("Enemy Battle Start", m_Headline);
                    if (!isStartAction && !isResultAction)
                    {
                        if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                        {
                            isStartAction = true;
                            multiManage.SetActionStart(0, ePffmpAction.Ability, 555, PhotonTargets.All);
                        }
                    }
                    if (isResultAction)
                    {
                        if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                        {
                            multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                            // The finished entry is removed from the head of the shared enemy
                            // queue and the active slot is released in the same click. On its next
                            // OnGUI the master fetches the following entry and can activate its
                            // target.
                            multiManage.DeleteQueueEnemy(multiManage.FetchQueueEnemy().Id, PhotonTargets.All);
                            multiManage.ClearActiveClient(PhotonTargets.All);
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                // Every client, active or not, ends this phase itself once its own copy of the
                // enemy queue is empty. The master's Next Phase then needs all of those phase
                // ends.
                if (multiManage.CountLocalQueueEnemy <= 0 && !multiManage.IsPhaseEnd)
                {
                    if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                    {
                        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                    }
                }
                break;
            case PffMultiPlay.ePffmpPhase.MementSelect:
                GUILayout.Label("Phase.MementSelect", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                // No player is made active here. Each client picks and decides its memento on its
                // own, and its phase ends through the SetMementoDecide event.
                if (PffMultiPlay.PffmpManager.IsMasterClient && multiManage.IsPhaseEndAll())
                {
                    if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                    {
                        FaseChange();
                    }
                }
                if (!multiManage.IsPhaseEnd)
                {
                    // TimeOut残時間ここから
                    if (multiManage.timeoutManager.IsTimeout())
                    {
                        // After the timeout, only this button remains. It decides for this player
                        // without offering the memento buttons again.
                        if (GUILayout.Button("TimeOut Decide Mement", GUILayout.Width(250)))
                        {
                            multiManage.SetMementoDecide(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                        }
                        // This break leaves the switch, so the remaining time and the memento
                        // buttons are not drawn once the timeout has passed. The status and log
                        // below still are.
                        break;
                    }
                    // The countdown is the one the master set with SetTimeoutCountAll(10) in
                    // SetExecAll when this phase began.
                    GUILayout.Label("Remain Time : " + multiManage.timeoutManager.remainTime(), m_Headline);
                    // ここまで

                    if (GUILayout.Button("Power", GUILayout.Width(250)))
                    {
                        // Each button sends a memento change for this player. The choice can
                        // change any number of times until Decide Mement; after that, IsPhaseEnd
                        // turns true and this whole block is hidden.
                        multiManage.ChangeMemento(PffMultiPlay.PffmpManager.MyPlayerID, Define.eMemento.power, PhotonTargets.All);
                    }
                    if (GUILayout.Button("Wisdom", GUILayout.Width(250)))
                    {
                        multiManage.ChangeMemento(PffMultiPlay.PffmpManager.MyPlayerID, Define.eMemento.wisdom, PhotonTargets.All);
                    }
                    if (GUILayout.Button("Prayer", GUILayout.Width(250)))
                    {
                        multiManage.ChangeMemento(PffMultiPlay.PffmpManager.MyPlayerID, Define.eMemento.prayer, PhotonTargets.All);
                    }
                    if (GUILayout.Button("Defence", GUILayout.Width(250)))
                    {
                        multiManage.ChangeMemento(PffMultiPlay.PffmpManager.MyPlayerID, Define.eMemento.defence, PhotonTargets.All);
                    }
                    if (GUILayout.Button("Decide Mement", GUILayout.Width(250)))
                    {
                        // The button itself does not end the phase. The SetMementoDecide event
                        // handler does, by calling SetPhaseEnd for this client.
                        multiManage.SetMementoDecide(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                    }
                }
                break;
            case PffMultiPlay.ePffmpPhase.Puzzle:
                GUILayout.Label("Phase.Puzzle", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    // Advancing also needs queue A empty, so a skill queued just before the last
                    // player finished is still played out first.
                    if (multiManage.IsPhaseEndAll() && multiManage.CountLocalQueuePlayerA == 0)
                    {
                        if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                        {
                            FaseChange();
                        }
                    }
                    else
                    {
                        // Skills that clients queue in player queue A with Magic or Premium Skill
                        // are run one at a time, in queue order, each by the player that owns it.
                        if (multiManage.CountLocalQueuePlayerA > 0 &&
                            multiManage.ActiveClient == -1)
                        {
                            // now_player is taken from the head entry's owner, not from the
                            // coroutine, which is not started for Puzzle.
                            now_player = multiManage.FetchQueuePlayerA().Owner;
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                // The head entry is copied into the exec queue before its owner is
                                // made active. The owner's Result Action later deletes both the
                                // queue A head and the exec head.
                                multiManage.AddQueueExec(multiManage.FetchQueuePlayerA(), PhotonTargets.All);
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                    }
                }

                // Puzzle controls show until this client's puzzle end has become a phase end
                // through the SetPuzzleEnd event handler.
                if (!multiManage.IsPhaseEnd)
                {
                    // TimeOut残時間ここから
                    if (multiManage.CountLocalQueuePlayerA <= 0)
                    {
                        // The timeout check and the countdown apply only while queue A is empty.
                        // While a skill is waiting, the label reads Wait, and stopRemainTime is
                        // restored for everyone after the skill's result.
                        if (multiManage.timeoutManager.IsTimeout())
                        {
                            if (GUILayout.Button("TimeOut Puzzle End", GUILayout.Width(250)))
                            {
                                // Same effect as Puzzle Complete: the SetPuzzleEnd event handler
                                // turns it into this client's phase end, whatever rows are still
                                // unpressed.
                                multiManage.SetPuzzleEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                            }
                            // Leaves the switch, so after the timeout only TimeOut Puzzle End is
                            // drawn for this phase.
                            break;
                        }
                        GUILayout.Label("Remain Time : " + multiManage.timeoutManager.remainTime(), m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Remain Time : Wait", m_Headline);
                    }
                    // ここまで

                    if (puzzle_cmp != 0x1f)
                    {
                        // While a skill from this client is queued and not yet resolved, no more
                        // rows or skills can be entered.
                        if (!isWait)
                        {
                            // Each row button disappears once its bit is set, so a row is queued
                            // at most once per phase. AllViaServer routes the call through the
                            // server, so every client, the sender included, applies queue
                            // additions in the same order.
                            if ((puzzle_cmp & 0x01) == 0 && GUILayout.Button("Puzzle Row 1", GUILayout.Width(250)))
                            {
                                puzzle_cmp |= 0x01;
                                // The first argument is the row index, 0 to 4. Rows 1 and 5 are
                                // queued as Ability, and rows 2 to 4 as Normal. These queue B
                                // entries wait for ActionPlayer.
                                multiManage.AddQueuePlayerB(0, ePffmpAction.Ability, PhotonTargets.AllViaServer);
                            }
                            if ((puzzle_cmp & 0x02) == 0 && GUILayout.Button("Puzzle Row 2", GUILayout.Width(250)))
                            {
                                puzzle_cmp |= 0x02;
                                multiManage.AddQueuePlayerB(1, ePffmpAction.Normal, PhotonTargets.AllViaServer);
                            }
                            if ((puzzle_cmp & 0x04) == 0 && GUILayout.Button("Puzzle Row 3", GUILayout.Width(250)))
                            {
                                puzzle_cmp |= 0x04;
                                multiManage.AddQueuePlayerB(2, ePffmpAction.Normal, PhotonTargets.AllViaServer);
                            }
                            if ((puzzle_cmp & 0x08) == 0 && GUILayout.Button("Puzzle Row 4", GUILayout.Width(250)))
                            {
                                puzzle_cmp |= 0x08;
                                multiManage.AddQueuePlayerB(3, ePffmpAction.Normal, PhotonTargets.AllViaServer);
                            }
                            if ((puzzle_cmp & 0x10) == 0 && GUILayout.Button("Puzzle Row 5", GUILayout.Width(250)))
                            {
                                puzzle_cmp |= 0x10;
                                multiManage.AddQueuePlayerB(4, ePffmpAction.Ability, PhotonTargets.AllViaServer);
                            }

                            GUILayout.Label("Skill Select", m_Headline);
                            // Skills go to queue A rather than queue B. The master's Set Active
                            // step above runs them during this same Puzzle phase, before any queue
                            // B entry.
                            if (GUILayout.Button("Magic", GUILayout.Width(250)))
                            {
                                multiManage.AddQueuePlayerA(0, ePffmpAction.Ability, PhotonTargets.AllViaServer);
                                isWait = true;
                                // The remaining time is captured as the skill is queued. After the
                                // skill's result, the countdown resumes from this value for every
                                // client.
                                stopRemainTime = (int)multiManage.timeoutManager.remainTime();
                            }

                            if (GUILayout.Button("Premium Skill", GUILayout.Width(250)))
                            {
                                multiManage.AddQueuePlayerA(1, ePffmpAction.PremiumSkill, PhotonTargets.AllViaServer);
                                isWait = true;
                                stopRemainTime = (int)multiManage.timeoutManager.remainTime();
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait : Skill Start", m_Headline);
                        }
                    }
                    else
                    {
                        // Shown once all five bits are set (0x1f). The phase end follows from the
                        // SetPuzzleEnd event handler, not from this button.
                        if (GUILayout.Button("Puzzle Complete", GUILayout.Width(250)))
                        {
                            multiManage.SetPuzzleEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                        }
                    }


                    // This block sits inside the IsPhaseEnd check, so it is drawn only while this
                    // client's Puzzle phase has not ended.
                    if (multiManage.IsActive)
                    {
                        GUILayout.Label("Skill Exec Start", m_Headline);
                        if (!isStartAction && !isResultAction)
                        {
                            if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                // Memoria and Action are read from the head of queue A. That is
                                // the entry the master copied into the exec queue when it made
                                // this client active.
                                multiManage.SetActionStart(multiManage.FetchQueuePlayerA().Memoria, multiManage.FetchQueuePlayerA().Action, 555, PhotonTargets.All);
                            }
                        }
                        if (isResultAction)
                        {
                            if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                            {
                                multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                                // Hate follows the queued action. Ability adds ability hate, an
                                // action whose integer value is 0 adds PS hate, and any other adds
                                // none. Damage hate, with the fixed amounts 2000 and 1999, is
                                // added in every case.
                                if (multiManage.FetchQueuePlayerA().Action == ePffmpAction.Ability)
                                {
                                    multiManage.AddHateAbility(multiManage.myPlayerID, PhotonTargets.All);
                                }
                                else if ((int)multiManage.FetchQueuePlayerA().Action == 0)
                                {
                                    multiManage.AddHatePS(multiManage.myPlayerID, PhotonTargets.All);
                                }
                                multiManage.AddHateDamage(multiManage.myPlayerID, new int[] { 2000, 1999 }, PhotonTargets.All);
                                // Both head entries are deleted before the active slot is cleared.
                                // When the master next sees ActiveClient at -1, its fetch of queue
                                // A then returns the following skill.
                                multiManage.DeleteQueuePlayerA(multiManage.FetchQueuePlayerA().Id, PhotonTargets.All);
                                multiManage.DeleteQueueExec(multiManage.FetchQueueExec().Id, PhotonTargets.All);
                                multiManage.ClearActiveClient(PhotonTargets.All);
                                // Restores everyone's countdown to the value saved when the skill
                                // was queued. Clearing isWait lets this client enter rows and
                                // skills again.
                                multiManage.SetTimeoutCountAll(stopRemainTime, PhotonTargets.All);
                                isWait = false;
                            }
                        }
                    }
                }
                break;
            case PffMultiPlay.ePffmpPhase.PrayEffect:
                GUILayout.Label("Phase.PrayEffect", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                        {
                            FaseChange();
                        }
                    }
                    else
                    {
                        if (multiManage.phaseManager.activeClient == -1 &&
                            now_player >= 0)
                        {
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                if (multiManage.IsActive)
                {
                    // Only a player whose memento is prayer acts in this phase. Any other player
                    // made active just passes with Phase End.
                    if (multiManage.MyMement == Define.eMemento.prayer)
                    {
                        if (!isStartAction && !isResultAction)
                        {
                            if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                multiManage.SetActionStart(0, ePffmpAction.Ability, 120, PhotonTargets.All);
                            }
                        }
                        if (isResultAction)
                        {
                            if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                            {
                                multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                                // One Result Action finishes the whole prayer turn: recover hate
                                // is added, the active slot is released, and this client's phase
                                // is ended, so no second action is offered.
                                multiManage.AddHateRecover(multiManage.myPlayerID, PhotonTargets.All);
                                multiManage.ClearActiveClient(PhotonTargets.All);
                                multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                            }
                        }
                    }
                    else
                    {
                        if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                        {
                            multiManage.ClearActiveClient(PhotonTargets.All);
                            multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                break;
            case PffMultiPlay.ePffmpPhase.PreemptivePlayer:
                GUILayout.Label("Phase.PreemptivePlayer", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                        {
                            FaseChange();
                        }
                    }
                    else
                    {
                        if (multiManage.phaseManager.activeClient == -1 &&
                            now_player >= 0)
                        {
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }


                if (multiManage.IsActive)
                {
                    GUILayout.Label("Your Preemptive Player Action", m_Headline);
                    // Two modes share the active player's turn. Normal mode offers Next Player and
                    // two JS starts. Counter mode is entered after an Iaigiri result whose search
                    // found an entry, and offers only the counter.
                    if (!isCounter)
                    {
                        if (!isStartAction && !isResultAction)
                        {
                            if (GUILayout.Button("Next Player", GUILayout.Width(250)))
                            {
                                // Next Player ends this player's turn without acting. The active
                                // slot is released first, then the phase end is sent, which lets
                                // ActiveChengeInOrder move on to the next player.
                                multiManage.ClearActiveClient(PhotonTargets.All);
                                multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                            }

                            // Start JS Other leaves deleteQID at -1, as reset by SetExecAll or by
                            // the previous Iaigiri result, so its result adds only JS hate.
                            if (GUILayout.Button("Start JS Other", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                multiManage.SetActionStart(0, ePffmpAction.Ability, 777, PhotonTargets.All);
                            }
                            if (GUILayout.Button("Start JS Iaigiri", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                multiManage.SetActionStart(0, ePffmpAction.Ability, 666, PhotonTargets.All);
                                // Searches queue B for this player, passing 0, the same first
                                // argument that Puzzle Row 1 passes to AddQueuePlayerB. If the
                                // search returns -1, the result skips the damage, deletion and
                                // counter steps.
                                deleteQID = multiManage.SearchQueuePlayerB(multiManage.myPlayerID, 0);
                            }
                        }
                        if (isResultAction)
                        {
                            if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                            {
                                multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                                multiManage.AddHateJS(multiManage.myPlayerID, PhotonTargets.All);
                                // With a found entry, the result adds damage hate and removes that
                                // entry from queue B, so ActionPlayer no longer fetches it. It
                                // then resets deleteQID and switches to counter mode.
                                if (deleteQID != -1)
                                {
                                    multiManage.AddHateDamage(multiManage.myPlayerID, new int[] { 2000 }, PhotonTargets.All);
                                    multiManage.DeleteQueuePlayerB(deleteQID, PhotonTargets.All);
                                    deleteQID = -1;
                                    isCounter = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!isStartAction && !isResultAction)
                        {
                            if (GUILayout.Button("Start Counter", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                // This overload takes a player first. The current active client is
                                // passed, which is this client, because the block is drawn only
                                // while IsActive.
                                multiManage.SetActionStart(multiManage.phaseManager.activeClient, 0, ePffmpAction.Ability, 777, PhotonTargets.All);
                            }
                        }
                        if (isResultAction)
                        {
                            if (GUILayout.Button("Result Counter", GUILayout.Width(250)))
                            {
                                multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                                // Leaving counter mode brings back Next Player and the two JS
                                // starts, with deleteQID already back at -1.
                                isCounter = false;
                            }
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                break;
            case PffMultiPlay.ePffmpPhase.PreemptiveEnemy:
                GUILayout.Label("Phase.PreemptiveEnemy", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.CountLocalQueueEnemy <= 0)
                    {
                        if (multiManage.IsPhaseEndAll())
                        {
                            if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                            {
                                FaseChange();
                            }
                        }
                    }
                    else
                    {
                        now_player = multiManage.FetchQueueEnemy().Target;
                        if (multiManage.phaseManager.activeClient == -1 &&
                           now_player >= 0)
                        {
                            PffMultiPlay.ePffmpPhase phase = multiManage.GetPhase(now_player);
                            if ((phase == PffMultiPlay.ePffmpPhase.Disconnect) ||
                                (phase == PffMultiPlay.ePffmpPhase.None))
                            {
                                GUILayout.Label("Disconnect Player " + now_player, m_Headline);
                                if (GUILayout.Button("Delete Qeque", GUILayout.Width(250)))
                                {
                                    multiManage.DeleteQueueEnemy(multiManage.FetchQueueEnemy().Id, PhotonTargets.All);
                                }
                            }
                            else if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                if (multiManage.IsActive)
                {
                    GUILayout.Label("Enemy Battle Start", m_Headline);
                    // After each enemy result this client switches to counter mode, and Result
                    // Counter switches it back.
                    if (!isCounter)
                    {
                        if (!isStartAction && !isResultAction)
                        {
                            if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                multiManage.SetActionStart(0, ePffmpAction.Ability, 555, PhotonTargets.All);
                            }
                        }
                        if (isResultAction)
                        {
                            if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                            {
                                // In this phase the button does not release the active slot. When
                                // this client is still active, the SetActionResult event handler
                                // does it, and PreemptiveEnemy is the only phase where that
                                // handler releases the slot.
                                multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                                
                                multiManage.DeleteQueueEnemy(multiManage.FetchQueueEnemy().Id, PhotonTargets.All);
                                isCounter = true;
                            }
                        }
                    }
                    else
                    {
                        if (!isStartAction && !isResultAction)
                        {
                            if (GUILayout.Button("Start Counter", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                multiManage.SetActionStart(multiManage.phaseManager.activeClient, 0, ePffmpAction.Ability, 777, PhotonTargets.All);
                            }
                        }
                        if (isResultAction)
                        {
                            if (GUILayout.Button("Result Counter", GUILayout.Width(250)))
                            {
                                multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                                isCounter = false;
                            }
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                // Phase End waits both for the local enemy queue to empty and for any pending
                // counter to finish.
                if (multiManage.CountLocalQueueEnemy <= 0 && !multiManage.IsPhaseEnd && !isCounter)
                {
                    if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                    {
                        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                    }
                }
                break;

            case PffMultiPlay.ePffmpPhase.PsEffectBeforeAction:
                GUILayout.Label("Phase.PsEffectBeforeAction", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                        {
                            FaseChange();
                        }
                    }
                    else
                    {
                        if (multiManage.phaseManager.activeClient == -1 &&
                            now_player >= 0)
                        {
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                if (multiManage.IsActive)
                {
                    GUILayout.Label("Your PsEffect Before Action", m_Headline);
                    // The active player can act any number of times before ending. Each result
                    // returns it to this choice once the SetActionResult event clears
                    // isResultAction.
                    if (!isStartAction && !isResultAction)
                    {
                        if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                        {
                            multiManage.ClearActiveClient(PhotonTargets.All);
                            multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                        }

                        if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                        {
                            isStartAction = true;
                            multiManage.SetActionStart(0, ePffmpAction.PremiumSkill, 5, PhotonTargets.All);
                        }
                    }
                    if (isResultAction)
                    {
                        if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                        {
                            multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                            multiManage.AddHatePS(PffmpManager.MyPlayerID, PhotonTargets.All);
                            multiManage.AddHateDamage(PffmpManager.MyPlayerID, new int[] { 1000, 2000, 3000 }, PhotonTargets.All);
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                break;

            case PffMultiPlay.ePffmpPhase.JsEffectBeforeAction:
                GUILayout.Label("Phase.JsEffectBeforeAction", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                        {
                            FaseChange();
                        }
                    }
                    else
                    {
                        if (multiManage.phaseManager.activeClient == -1 &&
                            now_player >= 0)
                        {
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                if (multiManage.IsActive)
                {
                    GUILayout.Label("Your PsEffect Before Action", m_Headline);
                    if (!isStartAction && !isResultAction)
                    {
                        if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                        {
                            multiManage.ClearActiveClient(PhotonTargets.All);
                            multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                        }

                        if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                        {
                            isStartAction = true;
                            multiManage.SetActionStart(0, ePffmpAction.PremiumSkill, 5, PhotonTargets.All);
                        }
                    }
                    if (isResultAction)
                    {
                        if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                        {
                            multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                            // Same flow as PsEffectBeforeAction, except that the result adds JS
                            // hate instead of PS hate, with the same three damage amounts.
                            multiManage.AddHateJS(PffmpManager.MyPlayerID, PhotonTargets.All);
                            multiManage.AddHateDamage(PffmpManager.MyPlayerID, new int[] { 1000, 2000, 3000 }, PhotonTargets.All);
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                break;

            case PffMultiPlay.ePffmpPhase.ActionPlayer:
                GUILayout.Label("Phase.ActionPlayer", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.CountLocalQueuePlayerB <= 0)
                    {
                        if (multiManage.IsPhaseEndAll())
                        {
                            if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                            {
                                FaseChange();
                            }
                        }
                    }
                    else
                    {
                        // Queue B holds the puzzle rows that every client entered in Puzzle, and
                        // each head entry is run by its owner. If the owner's phase is Disconnect
                        // or None, the entry can only be removed with the master's Delete Qeque
                        // button.
                        now_player = multiManage.FetchQueuePlayerB().Owner;
                        if (multiManage.phaseManager.activeClient == -1 &&
                           now_player >= 0)
                        {
                            PffMultiPlay.ePffmpPhase phase = multiManage.GetPhase(now_player);
                            if ((phase == PffMultiPlay.ePffmpPhase.Disconnect) ||
                                (phase == PffMultiPlay.ePffmpPhase.None))
                            {
                                GUILayout.Label("Disconnect Player " + now_player, m_Headline);
                                if (GUILayout.Button("Delete Qeque", GUILayout.Width(250)))
                                {
                                    multiManage.DeleteQueuePlayerB(multiManage.FetchQueuePlayerB().Id, PhotonTargets.All);
                                }
                            }
                            else if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                                // Here the active client is set before the entry is copied to the
                                // exec queue, the reverse of the Puzzle order. The owner's result
                                // deletes both heads.
                                multiManage.AddQueueExec(multiManage.FetchQueuePlayerB(), PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }


                if (multiManage.IsActive)
                {
                    GUILayout.Label("Player Battle Start", m_Headline);
                    if (!isStartAction && !isResultAction)
                    {
                        if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                        {
                            isStartAction = true;
                            multiManage.SetActionStart(multiManage.FetchQueuePlayerB().Memoria, multiManage.FetchQueuePlayerB().Action, 555, PhotonTargets.All);
                            // Start Action resets deleteQID to -1, so its result applies hate
                            // straight away.
                            deleteQID = -1;
                        }

                        if (GUILayout.Button("Jump Action", GUILayout.Width(250)))
                        {
                            isStartAction = true;
                            multiManage.SetActionStart(multiManage.FetchQueuePlayerB().Memoria, multiManage.FetchQueuePlayerB().Action, 888, PhotonTargets.All);
                            // Jump Action stores a queue B search for this player. The value is
                            // used below only to choose the result path; the entry deleted
                            // afterwards is still the queue head.
                            deleteQID = multiManage.SearchQueuePlayerB(multiManage.myPlayerID, 0);
                        }
                    }
                    if (isResultAction)
                    {
                        if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                        {
                            multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                            // Without a jump, JS hate is added for Ability entries and 2000 damage
                            // hate for every entry. With a jump, the head entry is stored in the
                            // local JsEffectAfterActionQueue instead, and its effect is played
                            // during JsEffectAfterAction.
                            if (deleteQID == -1)
                            {
                                if (multiManage.FetchQueuePlayerB().Action == ePffmpAction.Ability)
                                {
                                    multiManage.AddHateJS(multiManage.myPlayerID, PhotonTargets.All);
                                }
                                multiManage.AddHateDamage(multiManage.myPlayerID, new int[] { 2000 }, PhotonTargets.All);
                            }
                            else
                            {
                                JsEffectAfterActionQueue.Enqueue(multiManage.FetchQueuePlayerB());
                            }
                            // As in Puzzle, the head deletions are sent before the active slot is
                            // released, so the master's next fetch sees the following entry.
                            multiManage.DeleteQueuePlayerB(multiManage.FetchQueuePlayerB().Id, PhotonTargets.All);
                            multiManage.DeleteQueueExec(multiManage.FetchQueueExec().Id, PhotonTargets.All);
                            multiManage.ClearActiveClient(PhotonTargets.All);
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                // Every client ends ActionPlayer on its own once its local queue B is empty. The
                // master's Next Phase also requires IsPhaseEndAll.
                if (multiManage.CountLocalQueuePlayerB <= 0 && !multiManage.IsPhaseEnd)
                {
                    if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                    {
                        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                    }
                }
                break;

            case PffMultiPlay.ePffmpPhase.ActionEnemy:
                GUILayout.Label("Phase.ActionEnemy", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.CountLocalQueueEnemy <= 0)
                    {
                        if (multiManage.IsPhaseEndAll())
                        {
                            if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                            {
                                FaseChange();
                            }
                        }
                    }
                    else
                    {
                        now_player = multiManage.FetchQueueEnemy().Target;
                        if (multiManage.phaseManager.activeClient == -1 &&
                           now_player >= 0)
                        {
                            PffMultiPlay.ePffmpPhase phase = multiManage.GetPhase(now_player);
                            if ((phase == PffMultiPlay.ePffmpPhase.Disconnect) ||
                                (phase == PffMultiPlay.ePffmpPhase.None))
                            {
                                GUILayout.Label("Disconnect Player " + now_player, m_Headline);
                                if (GUILayout.Button("Delete Qeque", GUILayout.Width(250)))
                                {
                                    multiManage.DeleteQueueEnemy(multiManage.FetchQueueEnemy().Id, PhotonTargets.All);
                                }
                            }
                            else if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                if (multiManage.IsActive)
                {
                    GUILayout.Label("Enemy Battle Start", m_Headline);
                    if (!isCounter)
                    {
                        if (!isStartAction && !isResultAction)
                        {
                            if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                multiManage.SetActionStart(0, ePffmpAction.Ability, 555, PhotonTargets.All);
                            }
                        }
                        if (isResultAction)
                        {
                            if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                            {
                                multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                                // Unlike PreemptiveEnemy, this button releases the active slot
                                // itself and then enters counter mode.
                                multiManage.DeleteQueueEnemy(multiManage.FetchQueueEnemy().Id, PhotonTargets.All);
                                multiManage.ClearActiveClient(PhotonTargets.All);
                                isCounter = true;
                            }
                        }
                    }
                    else
                    {
                        if (!isStartAction && !isResultAction)
                        {
                            if (GUILayout.Button("Start Counter", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                multiManage.SetActionStart(multiManage.phaseManager.activeClient, 0, ePffmpAction.Ability, 777, PhotonTargets.All);
                            }
                        }
                        if (isResultAction)
                        {
                            if (GUILayout.Button("Result Counter", GUILayout.Width(250)))
                            {
                                multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                                isCounter = false;
                            }
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                if (multiManage.CountLocalQueueEnemy <= 0 && !multiManage.IsPhaseEnd && !isCounter)
                {
                    if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                    {
                        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                    }
                }
                break;

            case PffMultiPlay.ePffmpPhase.JsEffectAfterAction:
                GUILayout.Label("Phase.JsEffectAfterAction", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                        {
                            FaseChange();
                        }
                    }
                    else
                    {
                        if (multiManage.phaseManager.activeClient == -1 &&
                            now_player >= 0)
                        {
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                if (multiManage.IsActive)
                {
                    GUILayout.Label("Your JsEffect After Action", m_Headline);
                    if (!isStartAction && !isResultAction)
                    {
                        // Phase End is offered only once this client has no stored jump left.
                        // Otherwise each Start Action and its result consumes one entry. Example:
                        // two Jump Actions in ActionPlayer give two Start Action rounds here
                        // before Phase End appears.
                        if (JsEffectAfterActionQueue.Count <= 0)
                        {
                            if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                            {
                                multiManage.ClearActiveClient(PhotonTargets.All);
                                // Same two-step release as the other turn-by-turn phases: active
                                // slot first, then this player's phase end.
                                multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                            {
                                isStartAction = true;
                                multiManage.SetActionStart(0, ePffmpAction.PremiumSkill, 5, PhotonTargets.All);
                            }
                        }
                    }
                    if (isResultAction)
                    {
                        if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                        {
                            multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                            multiManage.AddHateJS(PffmpManager.MyPlayerID, PhotonTargets.All);
                            multiManage.AddHateDamage(PffmpManager.MyPlayerID, new int[] { 3000 }, PhotonTargets.All);
                            // Queue.Dequeue throws InvalidOperationException on an empty queue.
                            // Result is reachable only after a Start Action, and Start Action is
                            // drawn only while the queue holds an entry.
                            JsEffectAfterActionQueue.Dequeue();
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                break;

            case PffMultiPlay.ePffmpPhase.PsEffectAfterAction:
                GUILayout.Label("Phase.PsEffectAfterAction", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Next Phase", GUILayout.Width(250)))
                        {
                            FaseChange();
                        }
                    }
                    else
                    {
                        if (multiManage.phaseManager.activeClient == -1 &&
                            now_player >= 0)
                        {
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                // Same choice as the before-action phases. The result adds PS hate and damage hate
                // of 3000.
                if (multiManage.IsActive)
                {
                    GUILayout.Label("Your PsEffect After Action", m_Headline);
                    if (!isStartAction && !isResultAction)
                    {
                        if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                        {
                            multiManage.ClearActiveClient(PhotonTargets.All);
                            multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                        }

                        if (GUILayout.Button("Start Action", GUILayout.Width(250)))
                        {
                            isStartAction = true;
                            multiManage.SetActionStart(0, ePffmpAction.PremiumSkill, 5, PhotonTargets.All);
                        }
                    }
                    if (isResultAction)
                    {
                        if (GUILayout.Button("Result Action", GUILayout.Width(250)))
                        {
                            multiManage.SetActionResult(100, new int[] { 110, 120 }, PhotonTargets.All);
                            multiManage.AddHatePS(PffmpManager.MyPlayerID, PhotonTargets.All);
                            multiManage.AddHateDamage(PffmpManager.MyPlayerID, new int[] { 3000 }, PhotonTargets.All);
                        }
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                break;

            case PffMultiPlay.ePffmpPhase.TurnEnd:
                GUILayout.Label("Phase.TurnEnd", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        // Next Turn sends every client straight back to MementSelect instead of
                        // calling FaseChange, and it raises the turn counter shown only on this
                        // master.
                        if (GUILayout.Button("Next Turn", GUILayout.Width(250)))
                        {
                            // ClearExecAll comes before each phase jump, so the target phase opens
                            // with IsExec false and every client shows StartPhase first.
                            multiManage.ClearExecAll(PhotonTargets.All);
                            multiManage.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.MementSelect, PhotonTargets.All);
                            // TurnEndでTurn更新
                            turn++;
                        }
                        // Clear and GameOver are reached the same way, with ClearPhaseStatAll
                        // naming the phase directly instead of the next one in order.
                        if (GUILayout.Button("Clear", GUILayout.Width(250)))
                        {
                            multiManage.ClearExecAll(PhotonTargets.All);
                            multiManage.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.Clear, PhotonTargets.All);
                        }
                        if (GUILayout.Button("GameOver", GUILayout.Width(250)))
                        {
                            multiManage.ClearExecAll(PhotonTargets.All);
                            multiManage.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.GameOver, PhotonTargets.All);
                            // Stored so that a later Continue resumes at MementSelect.
                            continuePhase = PffMultiPlay.ePffmpPhase.MementSelect;
                        }
                    }
                    else
                    {
                        if (multiManage.phaseManager.activeClient == -1 &&
                            now_player >= 0)
                        {
                            if (GUILayout.Button("Set Active : Player " + now_player, GUILayout.Width(250)))
                            {
                                multiManage.SetActiveClient(now_player, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                        }
                    }
                }

                // Players are made active one by one through the coroutine, and each only ends its
                // phase.
                if (multiManage.IsActive)
                {
                    GUILayout.Label("Your TurnEnd", m_Headline);
                    if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                    {
                        multiManage.ClearActiveClient(PhotonTargets.All);
                        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                    }
                }
                else
                {
                    if (multiManage.phaseManager.activeClient == -1)
                    {
                        GUILayout.Label("Wait for Master Set Active", m_Headline);
                    }
                    else
                    {
                        GUILayout.Label("Wait for Player " + multiManage.phaseManager.activeClient, m_Headline);
                    }
                }

                break;
            // Clear has no active player. Every client ends the phase itself, and the master then
            // sends everyone to End.
            case PffMultiPlay.ePffmpPhase.Clear:
                GUILayout.Label("ePffmpPhase.Clear", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Game End", GUILayout.Width(250)))
                        {
                            multiManage.ClearExecAll(PhotonTargets.All);
                            multiManage.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.End, PhotonTargets.All);
                        }
                    }
                }

                if (!multiManage.IsPhaseEnd)
                {
                    if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                    {
                        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                    }
                }
                break;
            // This case draws no Phase End button. Once IsPhaseEndAll holds, the master chooses
            // between End and Continue.
            case PffMultiPlay.ePffmpPhase.GameOver:
                GUILayout.Label("ePffmpPhase.GameOver", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Game End", GUILayout.Width(250)))
                        {
                            multiManage.ClearExecAll(PhotonTargets.All);
                            multiManage.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.End, PhotonTargets.All);
                        }
                        if (GUILayout.Button("Continue", GUILayout.Width(250)))
                        {
                            multiManage.ClearExecAll(PhotonTargets.All);
                            multiManage.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.Continue, PhotonTargets.All);
                        }
                    }
                }
                break;
            case PffMultiPlay.ePffmpPhase.Continue:
                GUILayout.Label("ePffmpPhase.Continue", m_Headline);
                if (!multiManage.IsExec)
                {
                    StartPhase();
                    break;
                }
                if (PffMultiPlay.PffmpManager.IsMasterClient)
                {
                    if (multiManage.IsPhaseEndAll())
                    {
                        if (GUILayout.Button("Next Turn", GUILayout.Width(250)))
                        {
                            multiManage.ClearExecAll(PhotonTargets.All);
                            // Resumes at the phase stored by the GameOver button in TurnEnd.
                            multiManage.ClearPhaseStatAll(continuePhase, PhotonTargets.All);
                        }
                    }
                }

                if (!multiManage.IsPhaseEnd)
                {
                    if (GUILayout.Button("Phase End", GUILayout.Width(250)))
                    {
                        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
                    }
                }
                break;
            case PffMultiPlay.ePffmpPhase.End:
                // Shown only while PhotonNetwork.connected is true, so the button disappears after
                // the disconnect.
                if (PhotonNetwork.connected && GUILayout.Button("Disconnect", GUILayout.Width(250)))
                {
                    PhotonNetwork.Disconnect();
                }
                break;
            default:
                break;
        }

        // The status block is drawn in every phase after the switch. It uses SkinLog, then
        // switches back to Skin for the LOG heading.
        GUILayout.Space(10);
        GUI.skin = SkinLog;

        GUILayout.Label("IsMaster : " + PffMultiPlay.PffmpManager.IsMasterClient);
        GUILayout.Label("PlayerNum : " + PffMultiPlay.PffmpManager.PlayerCount);
        GUILayout.Label("MyPlayerID : " + PffMultiPlay.PffmpManager.MyPlayerID);
        GUILayout.Label("ActiveClient : " + multiManage.ActiveClient);
        GUILayout.Label("Mement : " + mementName[(int)multiManage.MyMement]);
        GUILayout.Label("Trun : " + turn);
        GUILayout.Label("Exec : " + multiManage.IsExec);
        GUILayout.Label("PhaseEnd : " + multiManage.IsPhaseEnd);
        GUI.skin = Skin;

        GUILayout.Space(10);
        GUILayout.Space(10);

        GUILayout.Label("LOG");
        GUILayout.Space(10);
        GUI.skin = SkinLog;
        // CopyDebugLog may return null, in which case no log lines are drawn. Otherwise the array
        // is printed from its last element to its first.
        var queue = multiManage.CopyDebugLog();
        if (queue != null)
        {
            for (int i = queue.GetLength(0) - 1; i >= 0; i--)
            {
                GUILayout.Label(queue[i].ToString());
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();

    }

    /// <summary>
    /// Offers players to the master one by one, in PlayerList order, through now_player. For each
    /// player it sets the offer if no one is active, then waits a frame at a time until that
    /// player's isPhaseEnd is true. If the player's phase becomes Disconnect, it sets the offer to
    /// -1 and stops waiting. After the last player it sets -2. SetExecAll starts it by name, so the
    /// method name must match those strings. Example: players 1 and 2 give 1, then 2 once player 1
    /// ends, then -2.
    /// </summary>
    IEnumerator ActiveChengeInOrder()
    {
        now_player = -1;

        foreach (PhotonPlayer pp in PffMultiPlay.PffmpManager.PlayerList)
        {
            if (multiManage.phaseManager.activeClient == -1)
            {
                now_player = PffMultiPlay.PffmpManager.CnvtPlayerID(pp.ID);
                Utility.Log("Seach ActiveClientID=" + now_player);
            }

            // Waits on this player's own phase-end flag from the phase manager. A player that has
            // already ended is passed over in the same frame.
            while (!multiManage.phaseManager.GetPlayer(PffMultiPlay.PffmpManager.CnvtPlayerID(pp.ID)).isPhaseEnd)
            {
                if (multiManage.phaseManager.GetPlayer(PffMultiPlay.PffmpManager.CnvtPlayerID(pp.ID)).phase ==
                    PffMultiPlay.ePffmpPhase.Disconnect)
                {
                    // A departed player cannot end its phase, so the wait stops and the offer is
                    // withdrawn. If no one is active, the next pass of the loop offers the next
                    // player.
                    now_player = -1;
                    Utility.Log("ActiveChengeInOrder PPID=" + pp.ID + " : Disconnect");
                    break;
                }
                else
                {
                    // Unity treats a yielded value that is not one of its yield instructions as a
                    // one-frame wait, so the check repeats once per frame. The yielded number
                    // itself is not read.
                    yield return now_player;
                }
            }
        }

        // -2 marks the end of the walk. It fails every now_player >= 0 check, so no Set Active
        // button appears until SetExecAll starts the coroutine again.
        now_player = -2;
        Utility.Log("ActiveChengeInOrder End");
        yield break;
    }

    /// <summary>
    /// Connects this screen to the manager's events, which are how broadcast calls from any client
    /// reach it. OnDisable removes the same eight handlers, so the two lists have to change
    /// together.
    /// </summary>
    private void RegEvent()
    {
        Debug.Log("MultiBattle RegEvent");
        multiManage.disconnectedFromPhotonEvent += disconnectedFromPhoton;
        multiManage.photonPlayerDisconnectedEvent += photonPlayerDisconnected;
        multiManage.ClearPhaseStatAllEvent += ClearPhaseStatAll;
        multiManage.SetActionStartEvent += SetActionStart;
        multiManage.SetActionResultEvent += SetActionResult;
        multiManage.SetMementoDecideEvent += SetMementoDecide;
        multiManage.SetPuzzleEndEvent += SetPuzzleEnd;
        multiManage.SetExecAllEvent += SetExecAll;
    }

    /// <summary>
    /// The manager comes from GetInstance and is not owned by this object. Without these removals,
    /// its events would keep calling into this disabled screen.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("MultiBattle OnDisable");
        multiManage.disconnectedFromPhotonEvent -= disconnectedFromPhoton;
        multiManage.photonPlayerDisconnectedEvent -= photonPlayerDisconnected;
        multiManage.ClearPhaseStatAllEvent -= ClearPhaseStatAll;
        multiManage.SetActionStartEvent -= SetActionStart;
        multiManage.SetActionResultEvent -= SetActionResult;
        multiManage.SetMementoDecideEvent -= SetMementoDecide;
        multiManage.SetPuzzleEndEvent -= SetPuzzleEnd;
        multiManage.SetExecAllEvent -= SetExecAll;
    }

    /// <summary>
    ///  部屋抜けたときの処理
    /// </summary>
    private void photonPlayerDisconnected(PhotonPlayer pp)
    {
        // Only the master records the departure, marking that player as Disconnect for everyone.
        // The enemy and ActionPlayer branches of OnGUI, and ActiveChengeInOrder, check for that
        // phase.
        if (PffMultiPlay.PffmpManager.IsMasterClient)
        {
            multiManage.SetPhase(PffMultiPlay.PffmpManager.CnvtPlayerID(pp.ID), PffMultiPlay.ePffmpPhase.Disconnect, PhotonTargets.All);
        }
    }

    void disconnectedFromPhoton()
    {
        Debug.Log("MultiBattle disconnectedFromPhoton");
        // Closing goes through the WebApiTest component that Start adds if it is missing.
        // closeSccess is passed as the success callback, and null as the other callback.
        GetComponent<WebApiTest>().startClose(this.closeSccess, null);
    }

    /// <summary>
    /// Stops the device activity indicator and loads the scene named first in the static
    /// constructor's entry. ret_data is not read.
    /// </summary>
    void closeSccess(Dictionary<string, object> ret_data)
    {
        Handheld.StopActivityIndicator();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Seq_MultiMatcingTest");
    }

    /// <summary>
    /// Handler for the manager's SetMementoDecide event: the memento decision becomes this client's
    /// phase end.
    /// </summary>
    void SetMementoDecide()
    {
        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
    }

    /// <summary>
    /// Handler for the SetPuzzleEnd event, which ends this client's Puzzle phase the same way.
    /// </summary>
    void SetPuzzleEnd()
    {
        multiManage.SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID, PhotonTargets.All);
    }

    /// <summary>
    /// Advances every client to the next phase, but only on the master and only while every player
    /// has ended the current phase; otherwise it does nothing. Clearing the exec flags first makes
    /// the new phase open with StartPhase on every client.
    /// </summary>
    void FaseChange()
    {
        if (multiManage.isMasterClient &&
            multiManage.IsPhaseEndAll())
        {
            multiManage.ClearExecAll(PhotonTargets.All);
            multiManage.SetPhaseNextAll(PhotonTargets.All);
        }
    }

    /// <summary>
    /// Draws Phase Start for the master once CheckPhaseEndAll(false) and CheckPlayerPhaseAll for
    /// this client's phase both hold. Because &amp;&amp; short-circuits, GUILayout.Button runs, and
    /// the button is drawn, only after the earlier checks pass. Placed first, it would be drawn on
    /// every client.
    /// </summary>
    void StartPhase()
    {
        if (multiManage.isMasterClient &&
            multiManage.CheckPhaseEndAll(false) &&
            multiManage.CheckPlayerPhaseAll(multiManage.MyPhase) &&
            GUILayout.Button("Phase Start", GUILayout.Width(250)))
        {
            // Broadcast to all clients. Each one's SetExecAllEvent handler then runs this class's
            // SetExecAll setup.
            multiManage.SetExecAll(PhotonTargets.All);
        }
    }

    /// <summary>
    /// Runs on each client when the master's Phase Start broadcast arrives and does that phase's
    /// local setup. That means resetting the action flags, starting ActiveChengeInOrder for
    /// turn-by-turn phases, or, on the master only, rebuilding shared queues and setting the
    /// timeout. Init, Clear, GameOver and Continue get no setup.
    /// </summary>
    void SetExecAll()
    {
        switch (multiManage.MyPhase)
        {
            case ePffmpPhase.Init:
                break;
            case ePffmpPhase.BattleStartPlayer:
                // The coroutine starts on every client, but only the master's OnGUI reads
                // now_player to offer Set Active.
                StartCoroutine("ActiveChengeInOrder");
                isStartAction = false;
                isResultAction = false;
                break;
            case ePffmpPhase.BattleStartEnemy:
                if (multiManage.isMasterClient)
                {
                    // Only the master rebuilds the enemy queue, because the calls reach all
                    // clients and one sender is enough to fill every copy. All three enemy phases
                    // add the same two entries.
                    multiManage.ClearQueueEnemyAll(PhotonTargets.All);
                    multiManage.AddQueueEnemy(0, 0, PhotonTargets.All);
                    multiManage.AddQueueEnemy(1, 0, PhotonTargets.All);
                }
                isStartAction = false;
                isResultAction = false;
                break;

            case ePffmpPhase.MementSelect:
                if (multiManage.isMasterClient)
                {
                    // Only the master starts the countdown, for all clients. Puzzle uses the same
                    // value of 10.
                    multiManage.SetTimeoutCountAll(10, PhotonTargets.All);
                }
                break;
            case ePffmpPhase.Puzzle:
                if (multiManage.isMasterClient)
                {
                    // ClearQueueAll empties the shared queues for everyone before puzzle rows and
                    // skills are added again. The local puzzle state below is reset on every
                    // client.
                    multiManage.ClearQueueAll(PhotonTargets.All);
                    multiManage.SetTimeoutCountAll(10, PhotonTargets.All);
                }
                puzzle_cmp = 0;
                isStartAction = false;
                isResultAction = false;
                isWait = false;
                break;
            case ePffmpPhase.PrayEffect:
                StartCoroutine("ActiveChengeInOrder");
                isStartAction = false;
                isResultAction = false;
                break;
            case ePffmpPhase.PreemptivePlayer:
                StartCoroutine("ActiveChengeInOrder");
                isStartAction = false;
                isResultAction = false;
                isCounter = false;
                // Resetting deleteQID and isCounter starts each PreemptivePlayer phase in normal
                // mode with no stored search.
                deleteQID = -1;
                break;

            case ePffmpPhase.PreemptiveEnemy:
                if (multiManage.isMasterClient)
                {
                    multiManage.ClearQueueEnemyAll(PhotonTargets.All);
                    multiManage.AddQueueEnemy(0, 0, PhotonTargets.All);
                    multiManage.AddQueueEnemy(1, 0, PhotonTargets.All);
                }
                isStartAction = false;
                isResultAction = false;
                isCounter = false;
                break;

            case ePffmpPhase.PsEffectBeforeAction:
                StartCoroutine("ActiveChengeInOrder");
                isStartAction = false;
                isResultAction = false;
                break;

            case ePffmpPhase.JsEffectBeforeAction:
                StartCoroutine("ActiveChengeInOrder");
                isStartAction = false;
                isResultAction = false;
                break;

            case ePffmpPhase.ActionPlayer:
                isStartAction = false;
                isResultAction = false;
                deleteQID = -1;
                // Emptying the stored jumps here means only jumps made in this turn's ActionPlayer
                // reach JsEffectAfterAction.
                JsEffectAfterActionQueue.Clear();
                break;

            case ePffmpPhase.ActionEnemy:
                if (multiManage.isMasterClient)
                {
                    multiManage.ClearQueueEnemyAll(PhotonTargets.All);
                    multiManage.AddQueueEnemy(0, 0, PhotonTargets.All);
                    multiManage.AddQueueEnemy(1, 0, PhotonTargets.All);
                }
                isStartAction = false;
                isResultAction = false;
                isCounter = false;
                break;

            case ePffmpPhase.JsEffectAfterAction:
                StartCoroutine("ActiveChengeInOrder");
                isStartAction = false;
                isResultAction = false;
                break;

            case ePffmpPhase.PsEffectAfterAction:
                StartCoroutine("ActiveChengeInOrder");
                isStartAction = false;
                isResultAction = false;
                break;

            case ePffmpPhase.TurnEnd:
                // No action flags are reset, because the TurnEnd UI uses only Phase End.
                StartCoroutine("ActiveChengeInOrder");
                break;

            case ePffmpPhase.Clear:
                break;
            case ePffmpPhase.GameOver:
                break;
            case ePffmpPhase.Continue:
                break;
        }
    }
    
    void ClearPhaseStatAll()
    {
    }

    /// <summary>
    /// Handler for the SetActionStart event. Whatever player or action the arguments name, each
    /// receiving client switches its flags, but the Result buttons are drawn only where IsActive is
    /// true.
    /// </summary>
    void SetActionStart(int player, int memoria, int actionType, int actionID)
    {
        isStartAction = false;
        isResultAction = true;
    }

    /// <summary>
    /// Handler for the SetActionResult event. It clears isResultAction so the Start buttons return.
    /// In PreemptiveEnemy the active client also releases the active slot here, which is how that
    /// phase's Result Action ends the turn.
    /// </summary>
    void SetActionResult(int player, int playerHp, int[] enemyHp)
    {
        isResultAction = false;

        switch (multiManage.MyPhase)
        {
            case ePffmpPhase.PreemptiveEnemy:
                if (multiManage.IsActive)
                {
                    multiManage.ClearActiveClient(PhotonTargets.All);
                }
                break;
        }
    }
}
