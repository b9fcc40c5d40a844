using UnityEngine;
using Analize;

/// <summary>
/// Input on the battle puzzle: taps fill a cell, or cross it in cross mode; a second tap clears it.
/// </summary>
public class PrsInput : MonoBehaviour
{
	bool mIsActive;
	bool mIsBatuMode;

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
	/// Tap message with "x,y".
	/// </summary>
	void OnTap(string pos)
	{
		string[] xy = pos.Split(',');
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
}
