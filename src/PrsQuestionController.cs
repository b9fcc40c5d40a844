using System.Collections.Generic;
using UnityEngine;
using Analize;
using Analize.Single;
using PrsEditor;

/// <summary>
/// The picross board on screen: hint labels, painting cells into the board in play, the undo
/// history and the roulette's hint lines.
/// </summary>
public class PrsQuestionController : MonoBehaviour
{
	Prs_Play mPrs;
	List<eAnalizeState[][]> mUndo = new List<eAnalizeState[][]>();
	GameObject mHintRoot;
	UILabel[] mHintH;
	UILabel[] mHintV;

	static readonly Color c_hintColor = Color.white;
	static readonly Color c_hintFixColor = Color.grey;

	public Prs_Play prs
	{
		get { return mPrs; }
	}

	/// <summary>
	/// Forgets the previous board; the new one comes from PictLoad into PictResData.prs.
	/// </summary>
	public void LoadQuestion()
	{
		mPrs = null;
		mUndo.Clear();
	}

	public void Initialize()
	{
		mPrs = PictResData.prs;
		mUndo.Clear();
		GetPaintController().Initialize(mPrs.Width, mPrs.Height);
	}

	/// <summary>
	/// Builds the hint labels: one per row (numbers left to right) and per column (top to bottom).
	/// </summary>
	public void CreateQuestion()
	{
		if (mHintRoot != null) { Destroy(mHintRoot); }
		mHintRoot = new GameObject("Hint");
		mHintRoot.transform.parent = transform;
		mHintH = new UILabel[mPrs.Height];
		for (int y = 0; y < mPrs.Height; ++y)
		{
			mHintH[y] = MakeHintLabel("HintH" + y, mPrs.analizeH[y].hints, " ");
		}
		mHintV = new UILabel[mPrs.Width];
		for (int x = 0; x < mPrs.Width; ++x)
		{
			mHintV[x] = MakeHintLabel("HintV" + x, mPrs.analizeV[x].hints, " ");
		}
		UpdateHintColor();
	}

	UILabel MakeHintLabel(string name, NumberLine hints, string separator)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = mHintRoot.transform;
		UILabel label = obj.AddComponent<UILabel>();
		int[] nums = hints.ToNumbers();
		label.text = (nums.Length == 0) ? "0" : string.Join(separator, nums);
		return label;
	}

	public void SetHintVisible(bool visible)
	{
		if (mHintRoot != null) { mHintRoot.SetActive(visible); }
	}

	/// <summary>
	/// Rows and columns whose hint is 0 are crossed at once.
	/// </summary>
	public void SetAutoZero()
	{
		for (int y = 0; y < mPrs.Height; ++y)
		{
			if (mPrs.analizeH[y].hints.ToNumbers().Length > 0) { continue; }
			for (int x = 0; x < mPrs.Width; ++x) { AutoBatu(x, y); }
		}
		for (int x = 0; x < mPrs.Width; ++x)
		{
			if (mPrs.analizeV[x].hints.ToNumbers().Length > 0) { continue; }
			for (int y = 0; y < mPrs.Height; ++y) { AutoBatu(x, y); }
		}
		UpdateHintColor();
	}

	void AutoBatu(int x, int y)
	{
		if (mPrs.GetState(x, y) != eAnalizeState.Non) { return; }
		GetPaintController().OnPaintUpdate(x, y, eAnalizeState.Non, eAnalizeState.Batu);
		mPrs.SetState(x, y, eAnalizeState.Batu);
	}

	/// <summary>
	/// Records the board as it is now as the next undo point.
	/// </summary>
	public void OnUpdateUndo()
	{
		eAnalizeState[][] board = new eAnalizeState[mPrs.Height][];
		for (int y = 0; y < mPrs.Height; ++y)
		{
			board[y] = (eAnalizeState[])mPrs.analizeH[y].line.Clone();
		}
		mUndo.Add(board);
	}

	public bool IsUndoEnable()
	{
		return mUndo.Count > 1;
	}

	/// <summary>
	/// Undo button: back to the undo point before the last one.
	/// </summary>
	void OnUndo()
	{
		if (!IsUndoEnable()) { return; }
		SoundDrv.PlaySe("se1002");
		mUndo.RemoveAt(mUndo.Count - 1);
		eAnalizeState[][] board = mUndo[mUndo.Count - 1];
		for (int y = 0; y < mPrs.Height; ++y)
		{
			for (int x = 0; x < mPrs.Width; ++x)
			{
				eAnalizeState old = mPrs.GetState(x, y);
				if (old == board[y][x]) { continue; }
				GetPaintController().OnPaintUpdate(x, y, old, board[y][x]);
				mPrs.SetState(x, y, board[y][x]);
			}
		}
		UpdateHintColor();
	}

	/// <summary>
	/// Hints of rows and columns that match their painted cells turn grey.
	/// </summary>
	public void UpdateHintColor()
	{
		if (mHintH == null) { return; }
		mPrs.UpdateHint();
		for (int y = 0; y < mPrs.Height; ++y)
		{
			mHintH[y].color = mPrs.analizeH[y].hints.isCorrect ? c_hintFixColor : c_hintColor;
		}
		for (int x = 0; x < mPrs.Width; ++x)
		{
			mHintV[x].color = mPrs.analizeV[x].hints.isCorrect ? c_hintFixColor : c_hintColor;
		}
	}

	/// <summary>
	/// The roulette's prize: row y and column x are shown solved.
	/// </summary>
	public void SetHintLine(int x, int y)
	{
		for (int i = 0; i < mPrs.Width; ++i)
		{
			SetPaint(i, y, mPrs.IsAnswerNuri(i, y) ? eAnalizeState.Nuri : eAnalizeState.Batu);
		}
		for (int i = 0; i < mPrs.Height; ++i)
		{
			SetPaint(x, i, mPrs.IsAnswerNuri(x, i) ? eAnalizeState.Nuri : eAnalizeState.Batu);
		}
	}

	/// <summary>
	/// Sets a cell on screen and in the board.
	/// </summary>
	public void SetPaint(int x, int y, eAnalizeState type)
	{
		eAnalizeState old = mPrs.GetState(x, y);
		GetPaintController().OnPaintUpdate(x, y, old, type);
		mPrs.SetState(x, y, type);
		UpdateHintColor();
	}

	/// <summary>
	/// Sets a cell in the board only (the caller updates the screen).
	/// </summary>
	public void UpdateField(int x, int y, eAnalizeState state)
	{
		mPrs.SetState(x, y, state);
	}

	PrsPaintController GetPaintController()
	{
		PrsPaintController paint = GetComponent<PrsPaintController>();
		if (paint == null) { paint = gameObject.AddComponent<PrsPaintController>(); }
		return paint;
	}
}
