/*
 * Shows the login bonus popup. Initialize sets the item icon and rarity frame by item category and
 * writes a "present" label for today's item. It also writes a preview label for the next prize,
 * taken from an optional list. scaleOpen and scaleClose run the same overshoot-open and
 * collapse-close tweens, chained by callback name and guarded by playingScaleAnim. When the close
 * finishes, the configured receiver is notified through SendMessage and the window resets.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginBonusOverlayWindow : MonoBehaviour {
#region 変数
	public UIPanel windowPanel;
	public UISprite rareFrame;
	public UISprite Icon;
	public UILabel Label1;
	public UILabel Label2;
	public GameObject flashObject;
	public GameObject closeEventObject;
	public string closeEventMethod;
	public UIAtlas itemDefaultAtlas;
	bool playingScaleAnim;
	#endregion
#region MonoBehaviourメソッド
	void Start(){
		playingScaleAnim = false;
	}
	
#endregion
#region 独自メソッド
	public void Initialize(){
		playingScaleAnim = false;
		windowPanel.gameObject.SetActive(false);
		flashObject.SetActive(false);
	}
	/// <summary>
	/// index is the position of today's prize in prize, and the second label previews the entry at
	/// index + 1. With no list, the second label is cleared.
	/// </summary>
	public void Initialize(Define.eItemType type, int id, int amount, int index = 0, List<Menu_DailyBonusScript.PrizeData> prize = null, bool is_event = false){
		Initialize();
		
		// Plates use the character atlas, and the four listed item types use the item atlas. Any
		// other type uses itemDefaultAtlas.
		switch (type) {
		case Define.eItemType.plate:
			Icon.atlas = AssetLoader.GetCharaAtlas();
			Icon.spriteName = MenuCommon.GetIconSprName((int) type, id);
			rareFrame.spriteName = MenuCommon.GetRarityFrameSprName((int) type, id);
			break;
		case Define.eItemType.weapon:
		case Define.eItemType.ability:
		case Define.eItemType.material:
		case Define.eItemType.stock:
			Icon.GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
			Icon.spriteName = MenuCommon.GetIconSprName((int) type, id);
			rareFrame.spriteName = MenuCommon.GetRarityFrameSprName((int) type, id);
			break;
		default:
			Icon.atlas = itemDefaultAtlas;
			Icon.spriteName = MenuCommon.GetIconSprName((int) type, id);
			rareFrame.spriteName = MenuCommon.GetRarityFrameSprName((int) type, id);
			break;
		}
		
		Label1.text = string.Format("「{0}」プレゼント!!", Menu_DailyBonusScript.getLoginBonusItemMessage(type, id, amount));
		if(prize != null)
		{
			// Event lists do not wrap around. With Count 7 and index 6, the check 7 <= 7 holds, so
			// nothing is previewed.
			if (is_event){
				if (prize.Count <= index + 1){
					Label2.text = string.Empty;
				}else{
					Menu_DailyBonusScript.PrizeData prize_data = prize[index + 1];
					Label2.text = string.Format("次回は「{0}」プレゼント!!", Menu_DailyBonusScript.getLoginBonusItemMessage(prize_data.type, prize_data.id, prize_data.amount));
				}
			}else{
				// Regular lists wrap around. With Count 7, index 6 previews prize[0] and index 2
				// previews prize[3]. When it wraps, an empty list makes prize[0] throw.
				Menu_DailyBonusScript.PrizeData prize_data;
				if (prize.Count <= index + 1){
					prize_data = prize[0];
				}else{
					prize_data = prize[index + 1];
				}
				Label2.text = string.Format("次回は「{0}」プレゼント!!", Menu_DailyBonusScript.getLoginBonusItemMessage(prize_data.type, prize_data.id, prize_data.amount));
			}
		}
		else
		{
			Label2.text = string.Empty;
		}
	}
	
	public void scaleOpen(){
		if (windowPanel != null && !playingScaleAnim){
			
			// The y scale starts at 0.001 and overshoots to 1.2 over 0.2 s. scaleOpen2 then
			// settles it at 1 over 0.1 s.
			windowPanel.transform.localScale = new Vector3(1.0f, 0.001f, 1.0f);
			windowPanel.gameObject.SetActive(true);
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
		// The flash appears only after the open has fully settled.
		flashObject.SetActive(true);
	}
	
	public void scaleClose(){
		if (windowPanel != null && !playingScaleAnim){
			// The flash is hidden before the collapse tween starts.
			flashObject.SetActive(false);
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
		// Runs after the receiver, hiding the panel and clearing the animation flag.
		Initialize();
	}
#endregion
}
