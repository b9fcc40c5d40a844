using UnityEngine;
using Analize;
using PrsEditor;

/// <summary>
/// Input on the picross board: taps on cells and the fill/cross mode buttons. Filling a cell the
/// answer leaves blank is a mistake: it counts a penalty and the cell is crossed instead.
/// </summary>
public class PrsInputBtn : MonoBehaviour
{
	// PictResData.systemData.InputMode values.
	public const int c_modeNuri = 0;
	public const int c_modeBatu = 1;

	bool mIsEnable;
	bool mIsEnd;
	eAnalizeState mMode = eAnalizeState.Nuri;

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
	/// Tap message with "x,y".
	/// </summary>
	void OnTap(string pos)
	{
		string[] xy = pos.Split(',');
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
}
