/*
 * Shows one mailbox row and handles its taps in two modes. In normal mode a tap stores the mail in
 * Friend_Main.selectMailDat and opens its body. In delete mode a tap toggles the check mark and
 * adds or removes the mail id in Friend_Main.deleteIdList, keeping the delete window's count and
 * button in step. The static isClick is shared by all rows and is cleared by each setData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Friend_MailDragContents : MonoBehaviour
{
	private static bool isClick = false;

	public UILabel dateTime;
	public UILabel fromName;
	public UILabel Title;
	public UILabel giftNum ;	// ギフトのアイテム数
	public GameObject goNew;	// 未読
	public GameObject goCheckMark ;	// ギフトを全部受け取り済み
	public GameObject goGift;
	public GameObject goItemNumObj;
	public UISprite window;

	private Friend_MailWindow friendW;
	private Friend_Main.Mail mailDat ;
	private bool isCheck;

	public void setData(Friend_Main.Mail mail) {
		mailDat = mail;

		Title.text = mail.title;
		fromName.text = "From："+ "[ffd200]" + mail.from_name;
		dateTime.text = mail.toStringRegDate();

		goNew.SetActive(false);
		goGift.SetActive(false);
		// setSelect at the end turns this mark off again, so every row starts unchecked.
		goCheckMark.SetActive(true);

		// Only states 2 and 3 show the gift icon, and state 3 also shows the new mark. The count
		// label appears only for more than one gift, e.g. gift_num 1 shows the icon alone and 5
		// also shows 5.
		switch (mail.state){
		case 0:
			break;
		
		case 1:
			break;
		
		case 2:
			if (mail.gift_num > 0) {
				goGift.SetActive(true);
				if (mail.gift_num > 1) {
					goItemNumObj.SetActive(true);
					giftNum.text = mail.gift_num.ToString();
				}
				else {
					goItemNumObj.SetActive(false);
				}
			}
			break;
		
		case 3:
			if (mail.gift_num > 0) {
				goGift.SetActive(true);
				if (mail.gift_num > 1) {
					goItemNumObj.SetActive(true);
					giftNum.text = mail.gift_num.ToString();
				}
				else {
					goItemNumObj.SetActive(false);
				}
			}
			goNew.SetActive(true);	// リニューアルで既読系ステートがなくなったのでメニューコードの参考にして○のみのNEWにしてみる
			break;
		
		case 4:
			break;
		}

		setSelect();
		isClick = false;
		isCheck = false;
	}


	private void ClicItem() {

		if (Friend_MailList.is_deleteMode) {
			ClicCheckBox ();
		} else {
			if (isClick) {
				return;
			}
			isClick = true;

			JalvodexUtility.PlaySE_OK();
			Friend_Main.selectMailDat = mailDat;
			MainMenuScript.changeBodyMenu("Menu_Friend",
				Friend_Main.GobjMyself,
				"getMailBody");
		}
	}

	//全受取り済みクレジットアイテムの色を変更する
	public void setUnSelect () {
		// Only states 2 and 3 are grayed out and lose their collider, but the check mark is
		// cleared for any state.
		if (mailDat == null) {
			return;
		}
		if (mailDat.state == 2 || mailDat.state == 3) {
			window.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			gameObject.GetComponent<Collider> ().enabled = false;
		}
		//全受取り済みになった物に対して「受取るアイテムがあります」チェックマークを削除
		goCheckMark.SetActive(false);
	}

	//見え方
	public void setSelect() {
		// This clears isCheck but does not remove the id from deleteIdList.
		window.color = new Color(1f, 1f, 1f, 1f);
		gameObject.GetComponent<Collider> ().enabled = true;
		goCheckMark.SetActive(false);
		isCheck = false;
	}

	///	チェック関係
	private void ClicCheckBox() {
		if (isCheck) {
			isCheck = false;
			Friend_Main.deleteIdList.Remove(mailDat.id);
			MainMenuScript.updateDeleteWindow(Friend_Main.deleteIdList.Count);
			goCheckMark.SetActive(false);
			// The delete button is disabled once no ids are left and enabled while at least one is
			// checked.
			if( Friend_Main.deleteIdList.Count <= 0 ){
				MainMenuScript.DeleteWindowObject.transform.Find("DeleteButton").GetComponent<UIButton>().isEnabled = false;
			}
			JalvodexUtility.PlaySE_OK();
		} else {
			isCheck = true;
			Friend_Main.deleteIdList.Add(mailDat.id);
			MainMenuScript.updateDeleteWindow(Friend_Main.deleteIdList.Count);
			goCheckMark.SetActive(true);
			if( Friend_Main.deleteIdList.Count > 0 ){
				MainMenuScript.DeleteWindowObject.transform.Find("DeleteButton").GetComponent<UIButton>().isEnabled = true;
			}
			JalvodexUtility.PlaySE_OK();
		}
	}
}
