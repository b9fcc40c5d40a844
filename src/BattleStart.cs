/*
 * Plays the battle-start and fade animations together and reports when both are done: IsAnimEnd
 * returns true only once neither Animation component is still playing, so callers poll it after
 * Initialize.
 */
using UnityEngine;

public class BattleStart : MonoBehaviour {
	
	//public
	public GameObject gobjBattleStart;
	public GameObject gobjFadeObject;
	
	
	//初期化
	public void Initialize()
	{
		gobjBattleStart.GetComponent<Animation>().Play("BatStart_0");
		gobjFadeObject.GetComponent<Animation>().Play("BatStart_Fade");
	}
	
	
	//アニメーション終了判定
	public bool IsAnimEnd()
	{
		if(gobjBattleStart.GetComponent<Animation>().isPlaying == true)
		{
			return false;
		}
		if(gobjFadeObject.GetComponent<Animation>().isPlaying == true)
		{
			return false;
		}
		
		return true;
	}
}
