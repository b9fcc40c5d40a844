/*
 * Shows one pending friend request row, with name, message, rank, character level, job and grade
 * icon, and handles its info, accept and delete buttons. A single isClick flag blocks further taps
 * once any button is pressed. The confirm dialog's yes handlers or clickNo reset it, and the yes
 * handlers ask the ancestor Menu_Friend's Friend_Main to accept or delete the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Friend_Agree : MonoBehaviour
{
	public UILabel userName;
	public UILabel jobLv;
	public UILabel jobName;
	public UILabel userRank;
	public UILabel userMessage;

	public UISprite charaGra;
	public UISprite rareGra;

	private List<u_item> itemList;
	private u_character Chara;

	/// <summary>
	/// OnStart and every dialog handler set this back to false. charaInfoClick leaves it set
	/// because it switches screens.
	/// </summary>
	private bool isClick;

	public void OnStart() {

		isClick = false;
	}

	public void setData(u_character chara, List<u_item> i_list, string name, string message, int rank) {
		itemList = i_list;
		Chara = chara;
		userName.text = name;
		userMessage.text = message;
		jobLv.text = "Lv."+ chara.Lv.ToString();
		jobName.text = chara.getName();
		userRank.text = rank.ToString();

		charaGra.atlas.replacement = AssetLoader.GetCharaAtlas();
		// The job sprite name uses the gid padded to three digits, e.g. gid 7 gives
		// Menu_Job_007_0.
		charaGra.spriteName = string.Format(("Menu_Job_{0:D3}_0"), chara.getGid());
		string rareSpr = MenuCommon.getGradeIconName(chara);
		// An empty or null grade icon name hides the grade sprite instead of showing a blank one.
		if (String.IsNullOrEmpty(rareSpr) == true) {
			rareGra.gameObject.SetActive(false);
		}
		else {
			rareGra.gameObject.SetActive(true);
			rareGra.spriteName = rareSpr;
			Utility.Log (rareSpr);
		}
	}


	//詳細確認
	private void charaInfoClick(){
		if (isClick) {
			return;
		}
		isClick = true;

		JalvodexUtility.PlaySE_OK();
		//GuestItemDisplayで装備中のアイテムを分ける
		Menu_GuestSelectScript.GuestItemDisplay = itemList;
		MainMenuScript.changeBodyMenu("Menu_Party",
			Menu_PartyScript.MenuPartyScriptObject,
			"setSlotEquipMenu",
			Chara, false, true);
	}

	//承認
	private void agreeClick(){
		if (isClick) {
			return;
		}
		isClick = true;

		JalvodexUtility.PlaySE_OK();
		// The dialog finds its callbacks by method name on this object, so renaming clickAgreeOK
		// or clickNo breaks the buttons.
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO,
			"このユーザーの\nフレンド申請を承認しますか？",
			Vector2.zero,
			gameObject,
			"clickAgreeOK",
			"はい",
			gameObject,
			"clickNo",
			"いいえ");
	}
	private void clickAgreeOK(){
		isClick = false;
		JalvodexUtility.PlaySE_OK();
		MainMenuScript.closeMenuWindow ();
		// Needs an ancestor named Menu_Friend that carries Friend_Main; the same lookup is used
		// for delete.
		Transform parent = Find.FindParent (gameObject.transform, "Menu_Friend");
		parent.GetComponent<Friend_Main>().requestAgree();
	}
	//削除
	private void deleteClick(){
		if (isClick) {
			return;
		}
		isClick = true;

		JalvodexUtility.PlaySE_OK();
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO,
			"このユーザーの\nフレンド申請を削除しますか？",
			Vector2.zero,
			gameObject,
			"clickDeleteOK",
			"はい",
			gameObject,
			"clickNo",
			"いいえ");
	}
	private void clickDeleteOK(){
		isClick = false;
		JalvodexUtility.PlaySE_OK();
		MainMenuScript.closeMenuWindow ();
		Transform parent = Find.FindParent (gameObject.transform, "Menu_Friend");
		parent.GetComponent<Friend_Main>().deleteRequest();
	}
	private void clickNo(){
		isClick = false;
		JalvodexUtility.PlaySE_OK();
		MainMenuScript.closeMenuWindow ();
	}
}
