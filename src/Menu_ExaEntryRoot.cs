/*
 * Each frame this decides whether the funds display (Gem and FriendPoint) is shown and for which
 * window, while the entry screen is up. Windows are checked in a fixed priority order: the eP
 * window menu, the utility window, the continue window, then the Menu_ExaEntry object itself. The
 * first match wins and returns. Menu_Funds.DispMenuFunds is called only when the matched case
 * differs from the cached fundsLayer. When IsRensen is true or nothing matches, the display is
 * hidden. A change in the eP window's open state or in either point count clears the cache, so the
 * next match redraws with the new numbers.
 */
using UnityEngine;

public class Menu_ExaEntryRoot : MonoBehaviour {

	// Menu_Fundsを「EventAnnounce」をあげるための変数
	enum eFundsLayer
	{
		non,
		nextBattle,
		epWindow,
		utilityWinndow,
		retryWinndow,
	};
	/// <summary>
	/// Remembers which case last drew the funds, so DispMenuFunds runs once per change instead of
	/// every frame; non forces the next matching case to redraw.
	/// </summary>
	eFundsLayer fundsLayer = eFundsLayer.non;

	public GameObject fundsAnc;

	// 変更があるかどうか調べる用の変数
	private bool epWindowOpenFlg;
	/// <summary>
	/// Last seen Gem and FriendPoint values, compared every frame to notice purchases or rewards.
	/// </summary>
	private int bef_gem_num;
	private int bef_ep_num;

	// Update is called once per frame
	void Update() {
		setFunds();
	}

	// LayerMask変更
	private void setFunds() {
		// Returning here skips the change check, so the cached open flag and counts stay as they
		// were until this mode ends.
		if(Menu_ExaEntry.IsRensen()) {
			Menu_Funds.HideMenuFunds();
			fundsLayer = eFundsLayer.non;
			return;
		}

		// 変更チェック
		if(MEnu_ExaEpWindow.IsOpen() != epWindowOpenFlg ||
		   MenuCommon.UserPoint.Gem != bef_gem_num ||
		   MenuCommon.UserPoint.FriendPoint != bef_ep_num ) {
			// Resetting to non makes the same window redraw its funds, because the counts shown
			// are passed by value at draw time.
			epWindowOpenFlg = MEnu_ExaEpWindow.IsOpen();
			bef_gem_num = MenuCommon.UserPoint.Gem;
			bef_ep_num = MenuCommon.UserPoint.FriendPoint;
			fundsLayer = eFundsLayer.non;
		}

		// イベントウィンドウ判定
		if( MEnu_ExaEpWindow.IsMenuOpen() ) {
			if(fundsLayer != eFundsLayer.epWindow) {
				GameObject _window = MEnu_ExaEpWindow.GetInstance().GetComponent<MEnu_ExaEpWindow>().windowParent;
				// If windowParent is still inactive, fundsLayer stays unchanged, so the draw is
				// retried on a later frame.
				if(_window.activeSelf == true) {
					Menu_Funds.DispMenuFunds(fundsAnc, true,MenuCommon.UserPoint.Gem, true,MenuCommon.UserPoint.FriendPoint, LayerMask.NameToLayer("EventAnnounce"),new Vector3(0.0f,-478.0f,0.0f));
					fundsLayer = eFundsLayer.epWindow;
					Utility.Log("setFunds epWindow");
				}
			}
			// This returns even when nothing was drawn, so lower-priority windows are never
			// checked while the eP menu is open.
			return;
		}

		// ユーティリティーウィンドウ判定
		if((Utility.UtilWindow != null) &&
		   (Utility.UtilWindow.activeSelf == true) ) {
			if(fundsLayer != eFundsLayer.utilityWinndow) {
				// Unlike the other branches, the flag passed with Gem follows the eP window's open
				// state rather than a fixed value.
				Menu_Funds.DispMenuFunds(fundsAnc, MEnu_ExaEpWindow.IsOpen(),MenuCommon.UserPoint.Gem, true,MenuCommon.UserPoint.FriendPoint, LayerMask.NameToLayer("EventAnnounce"),new Vector3(0.0f,-478.0f,0.0f));
				fundsLayer = eFundsLayer.utilityWinndow;
				Utility.Log("setFunds UtilWindow");
			}
			return;
		}

		// コンティニューウィンドウ判定
		if((ExaContinueWindow.GetGameObject() != null) &&
		   (ExaContinueWindow.GetGameObject().activeSelf == true) ) {
			if(fundsLayer != eFundsLayer.retryWinndow) {
				Menu_Funds.DispMenuFunds(fundsAnc, false, MenuCommon.UserPoint.Gem, true,MenuCommon.UserPoint.FriendPoint, LayerMask.NameToLayer("EventAnnounce"),new Vector3(0.0f,-478.0f,0.0f));
				Utility.Log("setFunds retryWinndow");
				fundsLayer = eFundsLayer.retryWinndow;
			}
			return;
		}

		// 以下は次バトルボタンを表示するパターン
		if((Menu_ExaEntry.GetMyselfInstance() != null) &&
		   (Menu_ExaEntry.GetMyselfInstance().activeSelf) ) {
			if(fundsLayer != eFundsLayer.nextBattle) {
				Menu_Funds.DispMenuFunds(fundsAnc, false, MenuCommon.UserPoint.Gem, true,MenuCommon.UserPoint.FriendPoint, LayerMask.NameToLayer("EventAnnounce"),new Vector3(0.0f,-478.0f,0.0f));
				fundsLayer = eFundsLayer.nextBattle;
				Utility.Log("setFunds nextBattle");
			}
			return;
		}

		// どこにも当てはまらないならfundsは表示しない。
		Menu_Funds.HideMenuFunds();
		fundsLayer = eFundsLayer.non;
	}
}
