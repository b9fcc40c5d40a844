/*
 * Fills one friend-list row from a Friend_Main.Friend and handles its delete, mail and info taps.
 * Each handler first stores this row's friend in the static Friend_Main.selectFriendDat, and the
 * next screen or dialog works from that. The click guard is static, so one tap blocks every row
 * until CloseWindow or Friend_FriendList.OnStart clears it.
 */
using System;
using UnityEngine;

public class Friend_FriendDragContents : MonoBehaviour
{
	public UILabel userName;
	public UILabel jobLv;
	public UILabel jobName;
	public UILabel rank;
	public UILabel lastLogin;

	public UISprite charaGra;
	public UISprite rareGra;

	private Friend_Main.Friend Friend;
	/// <summary>
	/// This flag is shared by all rows, not kept per row.
	/// </summary>
	public static bool isClick = false;

	public void setData(Friend_Main.Friend friend) {
		Friend = friend;
		userName.text = friend.name;
		jobLv.text = "Lv."+ friend.friend.Lv.ToString();
		jobName.text = friend.friend.getName();

		charaGra.atlas.replacement = AssetLoader.GetCharaAtlas();
		charaGra.spriteName = string.Format(("Menu_Job_{0:D3}_0"), friend.friend.getGid());
		string rareSpr = MenuCommon.getGradeIconName(friend.friend);
		if (String.IsNullOrEmpty(rareSpr) == true) {
			rareGra.gameObject.SetActive(false);
		}
		else {
			rareGra.gameObject.SetActive(true);
			rareGra.spriteName = rareSpr;
		}

		rank.text = friend.rank.ToString();

		// last_login counts days. Zero or less shows the today text; otherwise the number, e.g. 3,
		// is put before the days-ago suffix.
		if (friend.last_login <= 0) {
			lastLogin.text = "最終プレイ：今日";
		}else{
			lastLogin.text = "最終プレイ："+ friend.last_login +"日前";
		}
	}


	private void friendDeleteClick() {
		if (isClick) {
			return;
		}
		isClick = true;

		//削除対象フレンドを保存
		Friend_Main.selectFriendDat = Friend;

		JalvodexUtility.PlaySE_OK();
		// The message is entry 32 of the window text table, with the friend's name filled in. Yes
		// goes to deleteFriendAccept on Friend_Main.GobjMyself, which uses the saved
		// selectFriendDat; only No clears isClick here.
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO,
			string.Format(MenuCommon.WindowTextDataDict[32], Friend.name),
			Vector2.zero,
			Friend_Main.GobjMyself,
			"deleteFriendAccept",
			"はい",
			gameObject,
			"CloseWindow",
			"いいえ");
		//「MenuWindow_Yes_No」を開く
		//「MenuWindow_Yes_No」から「Menu_Friend.cs」の「deleteFriendAccept()」へ行く
	}

	private void friendMailClick() {
		if (isClick) {
			return;
		}
		isClick = true;

		JalvodexUtility.PlaySE_OK();
		Friend_Main.selectFriendDat = Friend;
		MainMenuScript.changeBodyMenu("Menu_Friend",
			Friend_Main.GobjMyself,
			"sendMailSet");

	}

	/// <summary>
	/// Unlike the other handlers, this one has no isClick guard.
	/// </summary>
	private void frienfInfoClick() {
		Friend_Main.selectFriendDat = Friend;

		Transform parent = Find.FindParent (gameObject.transform, "Menu_Friend");
		parent.GetComponent<Friend_Main>().goFriendUnitInfo();
	}


	private void CloseWindow() {
		isClick = false;
		JalvodexUtility.PlaySE_OK();
		MainMenuScript.closeMenuWindow ();
	}
}
