using UnityEngine;

public class FF_FpsScirpt : MonoBehaviour {
    //이전 갱신 시간
    private float oldTime;
    //누적 프레임
    private int frame;
    //프레임
    private float frameRate;
    //0.5초에 한번씩 FPS 갱신
    private const float INTERVAL = 0.5f;
    // 시작 시 설정
    void Start()
    {
        //시작 시간 기록
        oldTime = Time.realtimeSinceStartup;
        //텍스트 비우기
        gameObject.GetComponent<UILabel>().text = string.Empty;
    }

	/// <summary>
	/// Frames counted over at least 0.5 s of unscaled real time; e.g. 31 frames in 0.52 s gives
	/// 59.6.
	/// </summary>
	void Update () {
        //누적 카운팅
        ++frame;

        //이번 프레임 - 이전 프레임 시간 비교
        float time = Time.realtimeSinceStartup - oldTime;
        //비교한 시간이 갱신 간격 이상이면 갱신
        if (time >= INTERVAL)
        {
            //FPS 계산
            frameRate = frame / time;
            gameObject.GetComponent<UILabel>().text = frameRate.ToString("F1");

            //이전 시간 갱신
            oldTime = Time.realtimeSinceStartup;
            //누적 카운팅 초기화
            frame = 0;
        }
    }
}
