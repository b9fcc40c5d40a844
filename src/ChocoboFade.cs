using UnityEngine;

/// <summary>
/// Black fade over the chocobo map, on its own camera. InitFadeIn covers the map and FadeInStart
/// uncovers it; InitFadeOut clears it and FadeOutStrat covers it. GetStat tells the phase.
/// </summary>
public class ChocoboFade : MonoBehaviour
{
	public enum FadeStat
	{
		none,
		in_wait,
		fade_in,
		in_end,
		out_wait,
		fade_out,
		out_end,
	}

	public Camera fadeCamera;
	public UISprite fadeSprite;
	public float fadeTime = 0.3f;

	private FadeStat stat = FadeStat.none;
	private float alpha = 0.0f;

	public FadeStat GetStat
	{
		get { return stat; }
	}

	public void SetFadeCameraDepth(float depth)
	{
		fadeCamera.depth = depth;
	}

	// Covers the map, ready to fade in.
	public void InitFadeIn()
	{
		gameObject.SetActive(true);
		stat = FadeStat.in_wait;
		SetAlpha(1.0f);
	}

	public void FadeInStart()
	{
		gameObject.SetActive(true);
		stat = FadeStat.fade_in;
	}

	// Clears the map, ready to fade out.
	public void InitFadeOut()
	{
		gameObject.SetActive(true);
		stat = FadeStat.out_wait;
		SetAlpha(0.0f);
	}

	public void FadeOutStrat()
	{
		gameObject.SetActive(true);
		stat = FadeStat.fade_out;
	}

	void Update()
	{
		float step = fadeTime > 0.0f ? Time.deltaTime / fadeTime : 1.0f;
		if (stat == FadeStat.fade_in)
		{
			SetAlpha(Mathf.Max(0.0f, alpha - step));
			if (alpha <= 0.0f)
			{
				stat = FadeStat.in_end;
			}
		}
		else if (stat == FadeStat.fade_out)
		{
			SetAlpha(Mathf.Min(1.0f, alpha + step));
			if (alpha >= 1.0f)
			{
				stat = FadeStat.out_end;
			}
		}
	}

	private void SetAlpha(float a)
	{
		alpha = a;
		if (fadeSprite != null)
		{
			fadeSprite.alpha = a;
		}
	}
}
