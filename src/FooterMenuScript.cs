/*
 * Handles taps on one footer menu button and routes them to the menu given by itemType.
 * pushFooterButton ignores taps while a menu window is shown or characters are loading. In the
 * tutorial it finishes at once; otherwise it starts an EventParam_checkurl request that gets this
 * script to call back finishCheckUrl. finishCheckUrl opens the collaboration reward screen when a
 * reward list exists, and otherwise runs footerFunc and plays the tap effect and icon animation.
 */
using UnityEngine;

public class FooterMenuScript : MonoBehaviour
{

	public MenuCommon.MenuType itemType;

	private GameObject footerIconObject;
	private GameObject tapEffectObject;

	// Use this for initialization
	void Start ()
	{
		// Start has to run before finishCheckUrl, which uses both cached children. Children named
		// FooterIcon and TouchEffect_Control are required.
		footerIconObject = gameObject.transform.Find ("FooterIcon").gameObject;
		tapEffectObject = gameObject.transform.Find("TouchEffect_Control").gameObject;
		tapEffectObject.SetActive(false);
	}


	private void pushFooterButton(){

		if (MainMenuScript.IsMenuWindowDisplay) {
			return;
		}
		if (CharacterLoader.IsLoading2() == false) {
			if (MainMenuScript.IsTutorial) {
				finishCheckUrl ();
			}
			else {
				GameObject g = new GameObject ("checkurl_apiobj");
				EventParam_checkurl ge = g.AddComponent< EventParam_checkurl > ();
				ge.startGet (this);
			}

		}
	}

	public void finishCheckUrl () {
		if (Menu_CollaboRewardScript.RewardList != null) {

			MainMenuScript.dispFooterInputMask ();
			MainMenuScript.changeBodyMenu ("Menu_CollaboReward",
				Menu_CollaboRewardScript.MenuCollaboRewardScriptObject,
				"dispCollaboReward",
				null,
				true,
				true);
		}
		else {
		
			footerFunc (itemType);

			//　エフェクトB
			tapEffectObject.SetActive(true);
			tapEffectObject.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay(-1, 1, -1, 0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);

			// Stopping first lets TapIcon start over from the beginning if it is still playing
			// from an earlier tap.
			footerIconObject.GetComponent<Animation>().Stop();
			footerIconObject.GetComponent<Animation>().Play("TapIcon");
		}
	}
	/// <summary>
	/// IsReturnSupport is cleared before the guards, so even a tap that is then ignored clears it.
	/// Navigation goes ahead only when no characters are loading, no async change animation exists,
	/// no API access is running and the deploy menu is not loading. In endless mode the fixed party
	/// is restored and the switch waits for characters to load.
	/// </summary>
	public static void footerFunc(MenuCommon.MenuType type) {
		//フッターメニューが最初の画面　編成画面　の場合ストーリー等から来ていた場合　サポートリターン　を無効化
		Menu_PartyScript.IsReturnSupport = false;
		if (MainMenuScript.IsMenuWindowDisplay) {
			return;
		}
		if (CharacterLoader.IsLoading2() == false  && MainMenuScript.AsyncChangeAnimationObject == null && API_Access.AccessSemaphore == false && DeployMenuScript.DeployMenuLoading == false ) {
			MainMenuScript.removeUI(MenuCommon.UI.None, MenuCommon.UI2.ChocoboDoor);

			if (Menu_PartyScript.IsEndless) {
				Menu_PartyScript.ReturnFixParty ();
				MainMenuScript.startWaitCharacterLoad(type);
				MainMenuScript.dispMenuInputMask();
			}
			else {
				MainMenuScript.footerProc (type);
			}
		}
	}
}
