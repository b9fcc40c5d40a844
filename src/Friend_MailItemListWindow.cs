/*
 * Lists the gifts attached to a mail and sends the selected ones to be claimed. setData parses
 * gift_script JSON into Gift objects, lays out one Friend_MailItem per gift on a four-column grid
 * and updates the claim button. Each item calls CheckSelectItemNum back when it is toggled.
 * GetItemButton joins the ids of the checked items into a comma-separated string for
 * Friend_Main.GetMultiItem, and isClick then blocks further claim or back taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class Friend_MailItemListWindow : MonoBehaviour
{
	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
	public UIButton getButton;

	private Friend_Main f_main;
	private bool isClick;

	public void OnStart() {
	}

	private const int iconStartX = -196;	// 最初の表示位置
	private const int iconStartY = 90;
	private const int iconOfsX = 130;		// 表示ずれ
	private const int iconOfsY = -110;
	private const int iconMaxNumX = 4;		// 一行に並ぶ最大数

	/// <summary>
	/// Column is index mod 4 and row is index div 4. E.g. index 5 is column 1, row 1: x = -196 +
	/// 130 = -66 and y = 90 - 110 = -20.
	/// </summary>
	private void makeListObj(int index, Friend_Main.Gift gift) {
		GameObject ins = Instantiate (ScrollOriginalObj) as GameObject;
		ins.transform.parent = ScrollGrid.transform;
		ins.transform.localPosition = new Vector3( 
			iconStartX + iconOfsX * (index % iconMaxNumX), 
			iconStartY + iconOfsY * (index / iconMaxNumX), 
			0 );
		// The scale of 2 applies to each cloned icon.
		ins.transform.localScale = new Vector3( 2f, 2f, 1);
		ins.name = "Contents"+index;
		ins.GetComponent<Friend_MailItem>().setData( gift, this );
	}

	public void setData(Friend_Main.Mail mail, Friend_Main fMain) {
		// A null gift_script returns before the old icons are cleared or f_main is set.
		if (mail.gift_script == null) {
			return;
		}

		f_main = fMain;

		ScrollOriginalObj.SetActive(true);
		//すでにあるコンテンツ削除
		int cou = ScrollGrid.transform.childCount;
		if (cou > 0) {
			for (int i=cou-1; i>=0; i--) {
				UnityEngine.Object.Destroy (ScrollGrid.transform.GetChild (i).gameObject);
			}
		}

		// Expects an array of objects whose id, c, i, q and f values each parse as int; a missing
		// key or a non-number throws.
		Dictionary<string, object>[] json = JsonReader.Deserialize<Dictionary<string, object>[]>(mail.gift_script);

		//コンテンツの作成
		int cnt = 0;
		foreach (Dictionary<string, object> g in json)
		{
			Friend_Main.Gift gift = new Friend_Main.Gift();
			gift.id = int.Parse( g["id"].ToString() );
			gift.item_category = int.Parse( g["c"].ToString() );
			gift.item_no = int.Parse( g["i"].ToString() );
			gift.item_quantity = int.Parse( g["q"].ToString() );
			gift.flag = int.Parse( g["f"].ToString() );
			makeListObj( cnt, gift );
			cnt++;
		}
		ScrollOriginalObj.SetActive(false);
		CheckSelectItemNum ();
		isClick = false;

		//リセット処理
		StartCoroutine("Reset");
	}

	/// <summary>
	/// The one-frame wait lets the destroyed icons go before ResetPosition measures the panel.
	/// </summary>
	IEnumerator Reset() {
		int cnt = 0;
		while (cnt < 1) {
			cnt++;
			yield return cnt;
		}

		ScrollRoot.GetComponent<UIDraggablePanel>().ResetPosition();
	}

	private void GetItemButton() {
		if (isClick) {
			return;
		}

		int cou = ScrollGrid.transform.childCount;
		string id_str = string.Empty;
		// E.g. checked ids 3 and 8 build "3,8,", and the trailing comma is then removed. With
		// nothing checked the method returns without setting isClick.
		if (cou > 0) {
			//有効になっているアイテム以外はブロックして受け取りにくるので省く
			for (int i = 0; i < cou; i++) {
				int give_id = ScrollGrid.transform.GetChild (i).gameObject.GetComponent<Friend_MailItem>().GetActiveItemID();
				if (give_id != -1) {
					id_str = id_str + give_id.ToString () + ",";
				}
			}
			if (id_str == string.Empty) {
				return;
			}
			id_str = id_str.Remove(id_str.Length - 1);
			Utility.Log ("get_item_ids : " + id_str);
			f_main.GetMultiItem (id_str);
			JalvodexUtility.PlaySE_OK();
			isClick = true;
		}
	}

	//アイテム選択数チェック関数
	public void CheckSelectItemNum () {
		int cou = ScrollGrid.transform.childCount;
		int on_num = 0;
		// With no gift children, the button's state is left unchanged.
		if (cou > 0) {
			//有効になっているアイテム以外はブロックして受け取りにくるので省く		
			for (int i = 0; i < cou; i++) {
				int give_id = ScrollGrid.transform.GetChild (i).gameObject.GetComponent<Friend_MailItem>().GetActiveItemID();
				if (give_id != -1) {
					on_num++;
				}
			}
			//選択がどれもされてない場合は受け取るボタン無効にかえる		
			if (on_num == 0) {
				getButton.isEnabled = false;
			}
			else {
				getButton.isEnabled = true;
			}
		}
	}

	/// <summary>
	/// Sets isClick and goes back without a sound effect; the flag stays set until the next
	/// setData.
	/// </summary>
	private void RetButton(){
		if (isClick) {
			return;
		}
		isClick = true;
		JalvodexUtility.PlaySE_OK();
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButtonNoSE ();
	}

}
