using UnityEngine;

/// <summary>
/// The party members standing on the exa opening and success screens with their lines: the
/// lines are shown over TEXT_FRAMES (SetAll shows them at once), IsWait tells that they are all
/// shown, SetOut sends the members off and IsAllEnd tells that they have left.
/// </summary>
public class MenuQuestPartyCharacterController : MonoBehaviour
{
	public enum eState
	{
		In,
		Wait,
		Out,
		End,
	}

	public const int TEXT_FRAMES = 60;
	public const int OUT_FRAMES = 20;

	private eState mState = eState.In;
	private int mFrame = 0;

	void Update()
	{
		switch (mState)
		{
			case eState.In:
				mFrame++;
				if (mFrame >= TEXT_FRAMES)
				{
					SetAll();
				}
				break;
			case eState.Out:
				mFrame++;
				if (mFrame >= OUT_FRAMES)
				{
					gameObject.SetActive(false);
					mState = eState.End;
				}
				break;
		}
	}

	// セリフを全て表示
	public void SetAll()
	{
		if (mState == eState.In)
		{
			mState = eState.Wait;
			mFrame = 0;
		}
	}

	public bool IsWait()
	{
		return mState == eState.Wait;
	}

	// 退場開始
	public void SetOut()
	{
		if (mState == eState.In || mState == eState.Wait)
		{
			mState = eState.Out;
			mFrame = 0;
		}
	}

	public bool IsAllEnd()
	{
		return mState == eState.End;
	}
}
