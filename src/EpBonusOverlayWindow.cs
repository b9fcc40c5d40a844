/*
 * Shows a popup that reports ep earned through friends. Initialize writes three labels from its
 * arguments and hides the panel. scaleOpen runs a two-step overshoot-and-settle tween, and
 * scaleClose runs a one-step collapse. Each step is chained by callback name, and playingScaleAnim
 * blocks requests that overlap a running tween. On close the receiver is notified first, then the
 * panel and flash are hidden directly.
 */
using UnityEngine;

public class EpBonusOverlayWindow : MonoBehaviour {
#region 変数
	public UIPanel windowPanel;
	public UILabel Label1;
	public UILabel Label2;
	public UILabel Label3;
	public GameObject flashObject;
	public GameObject closeEventObject;
	public string closeEventMethod;
	bool playingScaleAnim;
	#endregion
#region MonoBehaviourメソッド
	void Start(){
		playingScaleAnim = false;
	}
	
#endregion
#region 独自メソッド
	public void Initialize(int friend_num, int take_num, int base_ep, int get_ep){
		playingScaleAnim = false;
		windowPanel.gameObject.SetActive(false);
		flashObject.SetActive(false);
		
		// Example: friend_num 3, take_num 5 and base_ep 10 show "3" friends and "5" times, then
		// "3人×10eP". get_ep is displayed as passed in and is not computed from the others.
		Label1.text = string.Format("{0}人のフレンドに\n{1}回連れて行ってもらいました", friend_num, take_num);
		Label2.text = string.Format("{0}人×{1}eP", friend_num, base_ep);
		Label3.text = string.Format("{0}eP獲得", get_ep);
	}
	
	public void scaleOpen(){
		if (windowPanel != null && !playingScaleAnim){
			
			windowPanel.transform.localScale = new Vector3(1.0f, 0.001f, 1.0f);
			windowPanel.gameObject.SetActive(true);
			// The 0.2 s ease-out overshoots to a y scale of 1.2. scaleOpen2 then eases back to 1
			// in 0.1 s.
			TweenScale tweenScale = TweenScale.Begin(windowPanel.gameObject, 0.2f, new Vector3(1.0f, 1.2f, 1.0f));
			tweenScale.method = UITweener.Method.EaseOut;
			tweenScale.eventReceiver = gameObject;
			tweenScale.callWhenFinished = "scaleOpen2";
			playingScaleAnim = true;
		}
	}

	void scaleOpen2(){
		TweenScale tweenScale = TweenScale.Begin(windowPanel.gameObject, 0.1f, Vector3.one);
		tweenScale.method = UITweener.Method.EaseIn;
		tweenScale.eventReceiver = gameObject;
		tweenScale.callWhenFinished = "scaleOpenFinish";
	}

	void scaleOpenFinish(){
		windowPanel.transform.localScale = Vector3.one;
		playingScaleAnim = false;
		flashObject.SetActive(true);
	}
	
	public void scaleClose(){
		if (windowPanel != null && !playingScaleAnim){
			flashObject.SetActive(false);
			// Collapses to a y scale of 0.001 in 0.1 s, matching the starting scale that scaleOpen
			// uses.
			TweenScale tweenScale = TweenScale.Begin(windowPanel.gameObject, 0.1f, new Vector3(1.0f, 0.001f, 1.0f));
			tweenScale.eventReceiver = gameObject;
			tweenScale.callWhenFinished = "scaleCloseFinish";
			playingScaleAnim = true;
		}
	}
	
	void scaleCloseFinish(){
		if (closeEventObject != null && !string.IsNullOrEmpty(closeEventMethod)){
			closeEventObject.SendMessage(closeEventMethod);
		}
		// Clears the flag only after the receiver has run. The labels are left as they were until
		// the next Initialize.
		playingScaleAnim = false;
		windowPanel.gameObject.SetActive(false);
		flashObject.SetActive(false);
	}
#endregion
}
