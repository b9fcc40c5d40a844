/*
 * Enables the BGM object and loads Sound/BGM_12 as its clip in Initialize; PlayBgm should be
 * called after that.
 */
using UnityEngine;

public class QuestBgm : MonoBehaviour {
	
	public GameObject gobjBgm;
	
	
	
	//初期化
	public void Initialize()
	{
		gobjBgm.SetActive(true);
		AudioClip bgmAudio = Resources.Load("Sound/BGM_12") as AudioClip;
		gobjBgm.audio.clip = bgmAudio;
	}
	
	
	//BGM再生
	public void PlayBgm()
	{
		gobjBgm.audio.Play();
	}
}
