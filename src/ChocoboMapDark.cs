/*
 * Pulses the alpha of a dark overlay sprite between a floor-dependent maximum and 50 below it.
 * Update stays idle while maxAlpha is 0, until Init sets the range.
 */
using UnityEngine;

public class ChocoboMapDark : MonoBehaviour
{
	public UISprite usDark;
	const float DG_MAX_ALPHA = 128f;
	const float COLOR_MAX_ALPHA = 256f;
	const int alpha_size = 50;
	int maxAlpha;
	const float update_cycle = 1.7f;

	const int count_size = 2;

	long frameNext;
	float timeSinceLastFrameUpdate;
	float lastTimeCheck;
	bool isUpdateFrame = false;

	bool dir;
	int Count;

	int minAlpha;

	// Use this for initialization
	void Start()
	{
		maxAlpha = 0;
	}

	public void Init(int max_alpha,int now_floor,int max_floor)
	{
		// max_offset = 78
		float max_offset = DG_MAX_ALPHA - alpha_size;
		// Deeper floors are darker. With max_floor 4, one_offset is 78/3 = 26 and base_alpha 24,
		// so floor 1 gives 50 and floor 4 gives 128, shown as 128/256 alpha.
		float one_offset = max_offset/(max_floor-1);

		float base_alpha = alpha_size - one_offset;
		maxAlpha = (int)(base_alpha + one_offset * now_floor);
		minAlpha = maxAlpha - alpha_size;

		frameNext = 0;
		timeSinceLastFrameUpdate = 0f;
		lastTimeCheck = 0f;
		isUpdateFrame = false;
		dir = false;

		usDark.color = new Color(usDark.color.r, usDark.color.g, usDark.color.b, maxAlpha / COLOR_MAX_ALPHA); 
	}

	// Update is called once per frame
	void Update()
	{
		if(maxAlpha == 0 )
		{
			return;
		}

		timeSinceLastFrameUpdate = Mathf.Max(0f, timeSinceLastFrameUpdate);
		// A step runs when at least frameNext milliseconds have passed. frameNext starts at 0, so
		// the first Update steps at once, and afterwards it is (long)(1.7*1000/60) = 28 ms.
		long lastFramechange = (long)(timeSinceLastFrameUpdate * 1000);//ms
		if (lastFramechange >= frameNext)
		{
			timeSinceLastFrameUpdate = 0f;//反映したのでリセット
			frameNext = (long)(update_cycle * 1000f / 60f);
			isUpdateFrame = true;
		}

		//前回フレームからの差分(フレームにかかる時間)を取得
		timeSinceLastFrameUpdate += Mathf.Max(0f, Time.realtimeSinceStartup - lastTimeCheck);
		lastTimeCheck = Time.realtimeSinceStartup;

		//一定時間たったら
		if (isUpdateFrame == true)
		{
			isUpdateFrame = false;
			int alpha;
			if (dir == true)
			{
				alpha = minAlpha + Count;
			}
			else
			{
				alpha = maxAlpha - Count;
			}

			if (alpha > maxAlpha)
			{
				alpha = maxAlpha;
			}

			if (alpha < 0)
			{
				alpha = 0;
			}

			usDark.color = new Color(usDark.color.r, usDark.color.g, usDark.color.b, alpha / COLOR_MAX_ALPHA);
			
			// Count advances 2 per step, then resets and flips direction once it reaches 52, so
			// each half cycle takes 26 steps covering 50 alpha.
			Count += count_size;
			if (Count > alpha_size)
			{
				Count = 0;
				// 表裏反転
				dir = !dir;
			}
		}
	}
}
