/*
 * Drives the options panel. Initialize shows the saved BGM and SE switch states and fills the
 * suspend message with the current quest title. Toggling a switch flips the setting, saves it and
 * updates its sprite. Choosing suspend asks for confirmation first; confirming masks the whole UI,
 * restores the fixed party and starts loading the main menu.
 */
using UnityEngine;

public class ChocoboOption : MonoBehaviour
{
	public UISprite switchBGM;
	public UISprite switchSE;
	public UILabel suspendText;
	
	public void Initialize()
	{
		// Sprite suffix 0 shows the on state and 1 the off state, matching the toggles below.
		switchBGM.spriteName = MenuCommon.Option.BgmOn ? "Com_OnOffButton_0" : "Com_OnOffButton_1";
		switchSE.spriteName  = MenuCommon.Option.SeOn  ? "Com_OnOffButton_0" : "Com_OnOffButton_1";
		suspendText.text = string.Format(MenuCommon.WindowTextDataDict[134],GameResData.questData.questTitle);
	}
	
	private void selectBGM()
	{
		MenuCommon.Option.BgmOn = !MenuCommon.Option.BgmOn;
		MenuCommon.SaveOption();
		SoundDrv.PlaySe("se1001");
		SoundDrv.ChangeBgmOnOff();
		switchBGM.spriteName = MenuCommon.Option.BgmOn ? "Com_OnOffButton_0" : "Com_OnOffButton_1";
	}
	
	private void selectSE()
	{
		MenuCommon.Option.SeOn = !MenuCommon.Option.SeOn;
		MenuCommon.SaveOption();
		SoundDrv.PlaySe("se1001");
		switchSE.spriteName  = MenuCommon.Option.SeOn ? "Com_OnOffButton_0" : "Com_OnOffButton_1";
	}
	
	private void selectSuspend()
	{
		SoundDrv.PlaySe("se1001");
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.YES_NO,
			MenuCommon.WindowTextDataDict[135],
			Vector2.zero,
			this.gameObject, "suspendChocobo", "はい",
			this.gameObject, "closeUtilWindow", "いいえ",
			false, "プレミアムメモリアを返喚する", true);
	}
	
	private void suspendChocobo()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		ChocoboUI.Instance.addUI(ChocoboUI.UIType.AllUIMask);
		Menu_PartyScript.ReturnFixParty();
		SeqList.MainMenu.EntryLoading();
	}
	
	private void closeUtilWindow()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
	}
}
