/*
 * Shows one text for SHOW_FRAME (90) frames, counting down once per Update; a null or empty text
 * ends at once, and isEnd is not read.
 */
using UnityEngine;

/// <summary>
/// クエストの開始/終了の文章 (一定フレーム表示して終わる)
/// </summary>
public class MenuQuestStartTextController : MonoBehaviour
{
	public const int SHOW_FRAME = 90;

	private string mText;
	private int mFrame;

	public void Initialize(string text, bool isEnd)
	{
		mText = text;
		mFrame = string.IsNullOrEmpty(text) ? 0 : SHOW_FRAME;
	}

	public string GetText(){ return mText; }
	public bool IsEnd(){ return mFrame <= 0; }

	void Update(){ if (mFrame > 0) mFrame--; }
}
