using System.Collections.Generic;
using UnityEngine;
using Analize;
using PrsEditor;
using PrsRes;

/// <summary>
/// The puzzle of a battle (on QuestMain's object): takes boards from QuestionCreater, keeps the
/// board in play, its input and time flags and the clear handling.
/// </summary>
public class QuestionController : MonoBehaviour
{
	Prs_Play mPrs;
	bool mIsInputEnable = true;
	bool mIsTimeEnable;
	bool mIsBreakEnd;
	bool mIsTimeOut;
	bool mIsClearPanel;
	float mTime;
	int mMissCount;
	int mClearLineNum;
	int mPremiumPoint;
	List<int> mLineOrder = new List<int>();

	public Prs_Play prs
	{
		get { return mPrs; }
	}

	/// <summary>Seconds the current board has been played.</summary>
	public float Time
	{
		get { return mTime; }
	}

	public int MissCount
	{
		get { return mMissCount; }
	}

	/// <summary>Rows and columns matching their hints at the last clear.</summary>
	public int ClearLineNum
	{
		get { return mClearLineNum; }
	}

	/// <summary>Premium gauge points the last clear earned: its lines, doubled without mistakes.</summary>
	public int PremiumPoint
	{
		get { return mPremiumPoint; }
	}

	public bool IsInputEnable()
	{
		return mIsInputEnable && !mIsBreakEnd && !mIsTimeOut && !mIsClearPanel && mPrs != null;
	}

	public bool IsClearPanel()
	{
		return mIsClearPanel;
	}

	QuestionCreater GetCreater()
	{
		QuestionCreater creater = GetComponent<QuestionCreater>();
		if (creater == null) { creater = gameObject.AddComponent<QuestionCreater>(); }
		return creater;
	}

	public void Initialize()
	{
		GetCreater().Initialize(GameResData.questData.picDifficulty);
		mPrs = null;
		mIsInputEnable = true;
		mIsBreakEnd = false;
		mIsTimeOut = false;
	}

	/// <summary>
	/// Retry of the battle: the puzzle starts over.
	/// </summary>
	public void QuestionSystemInitialize()
	{
		Initialize();
		mTime = 0.0f;
		mIsClearPanel = false;
	}

	/// <summary>
	/// The next board: the named tutorial/debug file, or a generated one (fever: all filled).
	/// </summary>
	public Prs_Play LoadQuestion(string str, bool isFever)
	{
		QuestionCreater creater = GetCreater();
		PrsResData resData = string.IsNullOrEmpty(str) ? creater.CreateQuestion(isFever) : creater.GetTutorialQuestion(str);
		mPrs = new Prs_Play(resData, false);
		mLineOrder.Clear();
		return mPrs;
	}

	/// <summary>
	/// A new board starts: time, mistakes and marks are reset.
	/// </summary>
	public void FieldReset()
	{
		mTime = 0.0f;
		mMissCount = 0;
		mIsClearPanel = false;
		mIsTimeOut = false;
		GetComponent<PaintController>().Initialize();
		GetComponent<HintController>().Initialize();
	}

	public bool IsComplate()
	{
		return mPrs != null && mPrs.isClearable;
	}

	public void SetInputEnable(bool enable)
	{
		mIsInputEnable = enable;
	}

	public void SetTimeEnable(bool enable)
	{
		mIsTimeEnable = enable;
	}

	void Update()
	{
		if (mIsTimeEnable && mPrs != null && !mIsClearPanel)
		{
			mTime += UnityEngine.Time.deltaTime;
		}
	}

	/// <summary>
	/// Sets a cell from the input; filling a cell the answer leaves blank is a mistake and crosses
	/// it instead. Returns the state set.
	/// </summary>
	public eAnalizeState SetPaint(int x, int y, eAnalizeState state)
	{
		if (state == eAnalizeState.Nuri && !mPrs.IsAnswerNuri(x, y))
		{
			mMissCount++;
			state = eAnalizeState.Batu;
		}
		mPrs.SetState(x, y, state);
		if (state == eAnalizeState.Nuri)
		{
			QuestResData.paintNum++;
			// A filled panel charges the party's command abilities by one (BattleController.AddCACount).
			BattleController battle = FindObjectOfType<BattleController>();
			if (battle != null) { battle.AddCACount(1); }
		}
		// Row y is the member in slot y: rows are kept in the order they first match their hints.
		if (!mLineOrder.Contains(y) && mPrs.analizeH[y].hints.isCorrect) { mLineOrder.Add(y); }
		return state;
	}

	/// <summary>
	/// The board's rows in the order they were completed (the members' sortie order); rows not
	/// seen completing (a resumed or debug-cleared board) follow in slot order. A timed-out board
	/// (co-op) has only the rows it stands completed with.
	/// </summary>
	public List<int> GetLineOrder()
	{
		List<int> order = new List<int>(mLineOrder);
		if (mIsTimeOut) { return order.FindAll(y => mPrs.analizeH[y].hints.isCorrect); }
		for (int y = 0; mPrs != null && y < mPrs.Height; ++y)
		{
			if (!order.Contains(y)) { order.Add(y); }
		}
		return order;
	}

	/// <summary>
	/// Filled panels of the answer in row y.
	/// </summary>
	public int GetLinePanelNum(int y)
	{
		int num = 0;
		for (int x = 0; x < mPrs.Width; ++x)
		{
			if (mPrs.IsAnswerNuri(x, y)) { num++; }
		}
		return num;
	}

	/// <summary>
	/// Co-op: the puzzle time ran out, input stops.
	/// </summary>
	public void MultiTimeOut()
	{
		mIsTimeOut = true;
	}

	public bool IsTimeOut()
	{
		return mIsTimeOut;
	}

	/// <summary>
	/// Clear: counts the lines that light up.
	/// </summary>
	public void SetLineEffect()
	{
		mClearLineNum = 0;
		foreach (Analize.Single.AnalizeLine line in mPrs.analizeH)
		{
			if (line.hints.isCorrect) { mClearLineNum++; }
		}
		foreach (Analize.Single.AnalizeLine line in mPrs.analizeV)
		{
			if (line.hints.isCorrect) { mClearLineNum++; }
		}
	}

	public void CheckPremiumGauge()
	{
		mPremiumPoint = (mMissCount == 0) ? mClearLineNum * 2 : mClearLineNum;
		// The points go to each member's premium gauge, full at its skill's GaugeMax (the bar counts in thousandths).
		AttrCharaController attr = FindObjectOfType<AttrCharaController>();
		for (int i = 0; attr != null && i < AttrCharaController.CHARA_MAX; i++)
		{
			int max = GameResData.player[i] != null ? GameResData.player[i].premiumData.pointMax : 0;
			if (max > 0) attr.SetPremiumGaugeOne(i, mPremiumPoint * AttrCharaController.DEFAULT_GAUGE_MAX / max);
		}
	}

	/// <summary>
	/// The cleared board stays shown and takes no more input.
	/// </summary>
	public void SetClaerPanel()
	{
		mIsClearPanel = true;
	}

	/// <summary>
	/// The quest is cleared: no more puzzle input or time.
	/// </summary>
	public void SetBreakEnd()
	{
		mIsBreakEnd = true;
		mIsTimeEnable = false;
	}

	/// <summary>
	/// Exa battle restart: the running board is dropped.
	/// </summary>
	public void SetBreakEndExa()
	{
		SetBreakEnd();
		mPrs = null;
	}

	/// <summary>
	/// Debug: the board is filled with its answer.
	/// </summary>
	public void DebugPictClear()
	{
		if (mPrs == null) { return; }
		for (int y = 0; y < mPrs.Height; ++y)
		{
			for (int x = 0; x < mPrs.Width; ++x)
			{
				SetPaint(x, y, mPrs.IsAnswerNuri(x, y) ? eAnalizeState.Nuri : eAnalizeState.Batu);
			}
		}
	}
}
