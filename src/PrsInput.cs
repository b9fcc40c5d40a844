using UnityEngine;
using Analize;
using PrsEditor;

/// <summary>
/// Input on the battle puzzle: taps fill a cell, or cross it in cross mode; a second tap clears it.
/// The board's cells are its children Cell<x>_<y> (a click is the cell's touch), with the line
/// hints HintRow<y> and HintCol<x>; the cell labels show the marks (# filled, x crossed).
/// </summary>
public class PrsInput : MonoBehaviour
{
	bool mIsActive;
	bool mIsBatuMode;
	Prs_Play mBoard;
	UILabel[,] mCells = new UILabel[0, 0];
	UILabel[] mRowHints = new UILabel[0];
	UILabel[] mColHints = new UILabel[0];

	public bool IsActive()
	{
		return mIsActive;
	}

	public void SetActive(bool active)
	{
		mIsActive = active;
	}

	/// <summary>
	/// Back to fill mode after a clear.
	/// </summary>
	public void LockInit()
	{
		mIsBatuMode = false;
	}

	void OnBatuMode()
	{
		mIsBatuMode = !mIsBatuMode;
	}

	/// <summary>
	/// A cell's click: the touch of its place on the board.
	/// </summary>
	void OnCellTap(GameObject cell)
	{
		string[] xy = cell.name.Substring(4).Split('_');
		Tap(int.Parse(xy[0]), int.Parse(xy[1]));
	}

	public void Tap(int x, int y)
	{
		if (!mIsActive) { return; }
		QuestionController question = FindObjectOfType<QuestionController>();
		if (question == null || !question.IsInputEnable()) { return; }
		if (x < 0 || y < 0 || x >= question.prs.Width || y >= question.prs.Height) { return; }

		eAnalizeState mode = mIsBatuMode ? eAnalizeState.Batu : eAnalizeState.Nuri;
		eAnalizeState state = question.prs.GetState(x, y);
		if (state == mode) { question.SetPaint(x, y, eAnalizeState.Non); }
		else if (state == eAnalizeState.Non) { question.SetPaint(x, y, mode); }
	}

	void Update()
	{
		QuestionController question = FindObjectOfType<QuestionController>();
		Prs_Play prs = question != null ? question.prs : null;
		if (prs == null) { return; }
		if (prs != mBoard)
		{
			mBoard = prs;
			MakeBoard(prs.Width, prs.Height);
			for (int y = 0; y < prs.Height; ++y) { mRowHints[y].text = string.Join(" ", prs.analizeH[y].hints.ToNumbers()); }
			for (int x = 0; x < prs.Width; ++x) { mColHints[x].text = string.Join(" ", prs.analizeV[x].hints.ToNumbers()); }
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

	// The cells and hint labels of a board of that size (made again only for another size).
	void MakeBoard(int width, int height)
	{
		if (mCells.GetLength(0) == width && mCells.GetLength(1) == height) { return; }
		foreach (UILabel label in mCells) { Destroy(label.gameObject); }
		foreach (UILabel label in mRowHints) { Destroy(label.gameObject); }
		foreach (UILabel label in mColHints) { Destroy(label.gameObject); }
		mCells = new UILabel[width, height];
		mRowHints = new UILabel[height];
		mColHints = new UILabel[width];
		for (int y = 0; y < height; ++y)
		{
			mRowHints[y] = Label("HintRow" + y);
			for (int x = 0; x < width; ++x)
			{
				mCells[x, y] = Label("Cell" + x + "_" + y);
				UIButtonMessage button = mCells[x, y].gameObject.AddComponent<UIButtonMessage>();
				button.target = gameObject;
				button.functionName = "OnCellTap";
			}
		}
		for (int x = 0; x < width; ++x) { mColHints[x] = Label("HintCol" + x); }
	}

	UILabel Label(string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = transform;
		return obj.AddComponent<UILabel>();
	}
}
