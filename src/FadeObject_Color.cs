using UnityEngine;

/// <summary>
/// Full-screen colour fade. StartFadeOut covers the screen over fadeTime seconds, StartFadeIn
/// uncovers it; isEndFadeOut / isEndFadeIn tell when each has finished. A target and method name
/// may be given to get a SendMessage when the fade ends. A new object starts uncovered
/// (isEndFadeIn true).
/// </summary>
public class FadeObject_Color : MonoBehaviour
{
	enum eState
	{
		Clear,
		FadeOut,
		Covered,
		FadeIn,
	}

	public float fadeTime = 0.3f;
	public Color fadeColor = Color.black;

	eState mState = eState.Clear;
	float mAlpha = 0.0f;
	GameObject mTarget;
	string mMethod;
	UISprite mSprite;

	public bool isEndFadeIn
	{
		get { return mState == eState.Clear; }
	}

	public bool isEndFadeOut
	{
		get { return mState == eState.Covered; }
	}

	void Awake()
	{
		mSprite = GetComponent<UISprite>();
		if (mSprite == null)
		{
			mSprite = gameObject.AddComponent<UISprite>();
		}
		mSprite.color = fadeColor;
		ApplyAlpha();
	}

	/// <summary>
	/// Starts covering the screen; target.method is called when covered.
	/// </summary>
	public void StartFadeOut(GameObject target = null, string method = null)
	{
		gameObject.SetActive(true);
		mTarget = target;
		mMethod = method;
		mState = eState.FadeOut;
		if (fadeTime <= 0.0f)
		{
			Step(0.0f);
		}
	}

	/// <summary>
	/// Starts uncovering the screen; target.method is called when clear.
	/// </summary>
	public void StartFadeIn(GameObject target = null, string method = null)
	{
		gameObject.SetActive(true);
		mTarget = target;
		mMethod = method;
		mState = eState.FadeIn;
		if (fadeTime <= 0.0f)
		{
			Step(0.0f);
		}
	}

	/// <summary>
	/// Clears the screen at once and drops any pending callback.
	/// </summary>
	public void Hide()
	{
		mTarget = null;
		mMethod = null;
		mState = eState.Clear;
		mAlpha = 0.0f;
		ApplyAlpha();
	}

	void Update()
	{
		Step(Time.deltaTime);
	}

	void Step(float dt)
	{
		float step = (fadeTime > 0.0f) ? dt / fadeTime : 1.0f;
		switch (mState)
		{
		case eState.FadeOut:
			mAlpha += step;
			if (mAlpha >= 1.0f)
			{
				mAlpha = 1.0f;
				mState = eState.Covered;
				ApplyAlpha();
				Finish();
				return;
			}
			break;
		case eState.FadeIn:
			mAlpha -= step;
			if (mAlpha <= 0.0f)
			{
				mAlpha = 0.0f;
				mState = eState.Clear;
				ApplyAlpha();
				Finish();
				return;
			}
			break;
		default:
			return;
		}
		ApplyAlpha();
	}

	void Finish()
	{
		GameObject target = mTarget;
		string method = mMethod;
		mTarget = null;
		mMethod = null;
		if (target != null && !string.IsNullOrEmpty(method))
		{
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}

	void ApplyAlpha()
	{
		if (mSprite != null)
		{
			mSprite.alpha = mAlpha;
		}
	}
}
