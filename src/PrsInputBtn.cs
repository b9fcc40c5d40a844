using UnityEngine;
using Analize;
using PrsEditor;

/// <summary>
/// Input on the picross board: taps on cells and the fill/cross mode buttons. Filling a cell the
/// answer leaves blank is a mistake: it counts a penalty and the cell is crossed instead.
/// The board's cells are its children Cell<x>_<y> (a click is the cell's touch); their labels
/// show the marks (# filled, x crossed).
/// </summary>
public class PrsInputBtn : MonoBehaviour
{
	// PictResData.systemData.InputMode values.
	public const int c_modeNuri = 0;
	public const int c_modeBatu = 1;

	bool mIsEnable;
	bool mIsEnd;
	eAnalizeState mMode = eAnalizeState.Nuri;
	Prs_Play mBoard;
	UILabel[,] mCells = new UILabel[0, 0];

	public void Initialize()
	{
		mIsEnd = false;
		mIsEnable = true;
		ModeInit();
	}

	public void SetEnable(bool enable)
	{
		mIsEnable = enable && !mIsEnd;
	}

	public bool IsEnable()
	{
		return mIsEnable;
	}

	/// <summary>
	/// Input stops for good (clear or give up).
	/// </summary>
	public void End()
	{
		mIsEnd = true;
		mIsEnable = false;
	}

	/// <summary>
	/// Takes the mode saved in the options.
	/// </summary>
	public void ModeInit()
	{
		mMode = (PictResData.systemData.InputMode == c_modeBatu) ? eAnalizeState.Batu : eAnalizeState.Nuri;
	}

	public eAnalizeState GetMode()
	{
		return mMode;
	}

	void OnNuriBtn()
	{
		SetMode(c_modeNuri);
	}

	void OnBatuBtn()
	{
		SetMode(c_modeBatu);
	}

	void SetMode(int mode)
	{
		SoundDrv.PlaySe("se1001");
		PictResData.systemData.InputMode = mode;
		SaveLoadUtility.SaveFile<ResumeData.PictSystemData>(ResumeData.PictSystemDataFileName, PictResData.systemData);
		ModeInit();
	}

	/// <summary>
	/// A cell's click: the touch of its place on the board.
	/// </summary>
	void OnCellTap(GameObject cell)
	{
		string[] xy = cell.name.Substring(4).Split('_');
		Tap(int.Parse(xy[0]), int.Parse(xy[1]));
	}

	/// <summary>
	/// A tap sets an unknown cell to the mode's mark and clears a cell holding it.
	/// </summary>
	public void Tap(int x, int y)
	{
		if (!mIsEnable) { return; }
		Prs_Play prs = PictResData.prs;
		if (prs == null || x < 0 || y < 0 || x >= prs.Width || y >= prs.Height) { return; }

		eAnalizeState state = prs.GetState(x, y);
		eAnalizeState next;
		if (state == mMode) { next = eAnalizeState.Non; }
		else if (state == eAnalizeState.Non) { next = mMode; }
		else { return; }

		if (next == eAnalizeState.Nuri && !prs.IsAnswerNuri(x, y))
		{
			PictResData.penaltyCount++;
			next = eAnalizeState.Batu;
		}

		PrsQuestionController question = FindObjectOfType<PrsQuestionController>();
		question.SetPaint(x, y, next);
		question.OnUpdateUndo();
	}

	void Update()
	{
		Prs_Play prs = PictResData.prs;
		if (prs == null) { return; }
		if (prs != mBoard)
		{
			mBoard = prs;
			MakeCells(prs.Width, prs.Height);
		}
		for (int y = 0; y < prs.Height; ++y)
		{
			for (int x = 0; x < prs.Width; ++x)
			{
				eAnalizeState state = prs.GetState(x, y);
				mCells[x, y].text = state == eAnalizeState.Nuri ? "#" : state == eAnalizeState.Batu ? "x" : ".";
			}
		}
	}

	// The cells of a board of that size (made again only for another size).
	void MakeCells(int width, int height)
	{
		if (mCells.GetLength(0) == width && mCells.GetLength(1) == height) { return; }
		foreach (UILabel label in mCells) { Destroy(label.gameObject); }
		mCells = new UILabel[width, height];
		for (int y = 0; y < height; ++y)
		{
			for (int x = 0; x < width; ++x)
			{
				GameObject cell = new GameObject("Cell" + x + "_" + y);
				cell.transform.parent = transform;
				mCells[x, y] = cell.AddComponent<UILabel>();
				UIButtonMessage button = cell.AddComponent<UIButtonMessage>();
				button.target = gameObject;
				button.functionName = "OnCellTap";
			}
		}
	}
}
