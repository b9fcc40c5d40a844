/*
 * Keeps one child object for each window type, made on first request and started inactive, plus
 * one shared mask object that turns on or off with whichever window was last switched with the
 * mask update on.
 */
using UnityEngine;

/// <summary>
/// The windows over the picross board, one child object each, and the mask behind them.
/// </summary>
public class PrsWindowController : MonoBehaviour
{
	public enum eWindowType
	{
		HintRoulette,
		Pause,
		Giveup,
		ItemGet,
		Max,
	}

	GameObject[] mWindows = new GameObject[(int)eWindowType.Max];
	GameObject mMask;

	public void SetWindow(eWindowType type, bool enable, bool isUpdateMask = true)
	{
		GetWindow(type).SetActive(enable);
		if (isUpdateMask)
		{
			if (mMask == null)
			{
				mMask = new GameObject("Mask");
				mMask.transform.parent = transform;
			}
			mMask.SetActive(enable);
		}
	}

	/// <summary>
	/// Checks without creating anything, so a window that was never requested reads as disabled.
	/// </summary>
	public bool GetWindowEnabled(eWindowType type)
	{
		GameObject window = mWindows[(int)type];
		return window != null && window.activeSelf;
	}

	public GameObject GetWindow(eWindowType type)
	{
		if (mWindows[(int)type] == null)
		{
			GameObject window = new GameObject(type.ToString());
			window.transform.parent = transform;
			window.SetActive(false);
			mWindows[(int)type] = window;
		}
		return mWindows[(int)type];
	}
}
