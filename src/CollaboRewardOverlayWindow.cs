/*
 * Shows one reward in a popup. Initialize fills the icon, the rarity frame and two labels, and
 * hides the panel. scaleOpen stretches the panel vertically past full height, then settles it
 * before the flash object turns on. scaleClose squashes the panel flat, notifies a configured
 * receiver by SendMessage and resets the window. Both tweens share the playingScaleAnim flag, so
 * an open or close request made during either tween is ignored. The tween steps are chained by
 * method-name strings, so scaleOpen2, scaleOpenFinish and scaleCloseFinish must keep their names.
 */
using UnityEngine;

public class CollaboRewardOverlayWindow : MonoBehaviour {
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
	public UISprite MailIcon;
	bool playingScaleAnim;
	#endregion
#region MonoBehaviourメソッド
	void Start(){
		playingScaleAnim = false;
	}
	
#endregion
#region 独自メソッド
	public void Initialize(){
		// Each reset also sets both main menu UI values to None.
		MainMenuScript.setUI(MenuCommon.UI.None, MenuCommon.UI2.None);
		playingScaleAnim = false;
		windowPanel.gameObject.SetActive(false);
		flashObject.SetActive(false);
	}
	/// <summary>
	/// When message2 is non-empty, the mail icon replaces the item icon and message2 is shown as
	/// given. Otherwise the item icon is built from type and id, and the second label is built from
	/// type, id and amount.
	/// </summary>
	public void Initialize(Define.eItemType type, int id, int amount, string message, string message2 = null){
		Initialize();
		
		if(string.IsNullOrEmpty(message2))
		{
			Icon.gameObject.SetActive(true);
			MailIcon.gameObject.SetActive(false);
			
			// The atlas depends on the category. Plates use the character atlas, and the four
			// listed item types use the item atlas. Any other type uses the inspector-assigned
			// itemDefaultAtlas. Every branch derives the sprite and frame names from the same type
			// and id.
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
		}
		else{
			Icon.gameObject.SetActive(false);
			MailIcon.gameObject.SetActive(true);
		}
		
		Label1.text = string.Format("{0}", message);
		if (string.IsNullOrEmpty(message2))
		{
			Label2.text = string.Format("「{0}」を獲得!!", Menu_DailyBonusScript.getLoginBonusItemMessage(type, id, amount));
		}
		else
		{
			Label2.text = string.Format("{0}", message2);
		}
	}
	
	public void scaleOpen(){
		if (windowPanel != null && !playingScaleAnim){
			
			// Starting from a y scale of 0.001 makes the panel appear to unfold. The first tween
			// runs 0.2 s and overshoots to 1.2, then scaleOpen2 brings it back to 1 in 0.1 s.
			windowPanel.transform.localScale = new Vector3(1.0f, 0.001f, 1.0f);
			windowPanel.gameObject.SetActive(true);
			TweenScale tweenScale = TweenScale.Begin(windowPanel.gameObject, 0.2f, new Vector3(1.0f, 1.2f, 1.0f));
			tweenScale.method = UITweener.Method.EaseOut;
			tweenScale.eventReceiver = gameObject;
			tweenScale.callWhenFinished = "scaleOpen2";
			// The flag stays true through scaleOpen2 and is cleared only in scaleOpenFinish. The
			// whole two-stage open therefore counts as one animation.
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
		// Snaps the scale to exactly one before the flash effect is enabled.
		windowPanel.transform.localScale = Vector3.one;
		playingScaleAnim = false;
		flashObject.SetActive(true);
	}
	
	public void scaleClose(){
		if (windowPanel != null && !playingScaleAnim){
			// The flash is hidden before the collapse starts, so it is not visible while the panel
			// shrinks.
			flashObject.SetActive(false);
			TweenScale tweenScale = TweenScale.Begin(windowPanel.gameObject, 0.1f, new Vector3(1.0f, 0.001f, 1.0f));
			tweenScale.eventReceiver = gameObject;
			tweenScale.callWhenFinished = "scaleCloseFinish";
			playingScaleAnim = true;
		}
	}
	
	void scaleCloseFinish(){
		// SendMessage is called without options, so the receiver object needs a method with this
		// name. After it returns, Initialize hides the panel and clears playingScaleAnim.
		if (closeEventObject != null && !string.IsNullOrEmpty(closeEventMethod)){
			closeEventObject.SendMessage(closeEventMethod);
		}
		Initialize();
	}
#endregion
}
