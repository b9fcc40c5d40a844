/*
 * One selectable gift icon in a mail's item list. setData draws the icon, name, grade and rarity
 * frame. Gifts with flag 0 start at full alpha and checked; any other flag is dimmed and
 * unchecked. pushIcon toggles the check and asks the owning window to recount, and GetActiveItemID
 * gives the gift id when checked or -1 otherwise.
 */
using System;
using UnityEngine;

public class Friend_MailItem : MonoBehaviour
{
	public UISprite sprIcon;						// アイコン表示用スプライト
	public UILabel textItemName;					// アイテム名表示
	public UISprite sprFrame;						// フレーム表示用スプライト
	public UISprite sprGrade;
	public GameObject goCheckMark;	// 選択されているArrow

	private const int c_defaultFontSize = 8;		// 規定フォントサイズ
	private const int c_defaultFontLen	= 7;		// 規定フォント最大文字数

	private Friend_Main.Gift gift;
	private Friend_MailItemListWindow f_mailItemList;

	const int itemNameLengthMaxX	= 58;			// アイテム名表示最大XLength

	public void setData(Friend_Main.Gift set_gift, Friend_MailItemListWindow fMailItemList) {
		gift = set_gift;
		f_mailItemList = fMailItemList;

		Set(gift.item_category, gift.item_no, gift.item_quantity);
		// The name label is fitted to a maximum width of 58.
		Utility.LabelSetWidthScaleFormat(textItemName.gameObject,textItemName.text, itemNameLengthMaxX);
		sprFrame.atlas = AssetLoader.GetItemAtlas();

		// Flag 0 gives alpha 1 and a checked mark; any other flag gives alpha 0.5 and no mark.
		ButtonSetEnable(gameObject, (gift.flag == 0));
	}

	private void Set(int itemType, int itemId, int itemQuantity) {

		Utility.Log(itemType + " : " + itemId);
		// When the type or id is -1, the icon, name and grade are left as they were, but the
		// rarity frame below is still set.
		if (itemType == -1 || itemId == -1) {	// アイテムが不明な場合は表示しない
		} else {
			sprIcon.spriteName = MenuCommon.GetIconSprName(itemType, itemId);
			sprIcon.atlas = Utility.GetItemAtlas(itemType);

			textItemName.text = Utility.GetItemNameTypeA(itemType, itemId, itemQuantity);

			// レアリティボーダー読み込み
			string sprGradeName = Utility.GetGradeIconName (itemType, itemId);
			if (String.IsNullOrEmpty (sprGradeName)) {
				sprGrade.gameObject.SetActive (false);
			} else {
				sprGrade.gameObject.SetActive (true);
				sprGrade.spriteName = sprGradeName;
			}
		}

		// レアリティフレーム
		sprFrame.spriteName = MenuCommon.GetRarityFrameSprName(itemType, itemId);
	}

	//選択肢アイテムを選択・選択解除（ウィンドウタッチボタンの登録）
	private void pushIcon () {
		// Only flag 1 is ignored here, so a gift with any other nonzero flag is dimmed by setData
		// but can still be toggled.
		if (gift.flag == 1) {
			//受取済みなので何もしない
			return;
		}
		if (goCheckMark.activeSelf) {
			goCheckMark.SetActive (false);
		}
		else {
			goCheckMark.SetActive (true);
		}

		//SE用
		SoundDrv.PlaySe ("se1001");
		f_mailItemList.CheckSelectItemNum ();
	}

	public int GetActiveItemID () {
		// -1 marks an unchecked gift; Friend_MailItemListWindow skips those when counting and
		// claiming.
		if (goCheckMark.activeSelf) {
			return gift.id;
		}
		else {
			return -1;
		}
	}

	private void ButtonSetEnable(GameObject go, bool enable) {
		float alp;
		if (enable == true) {
			alp = 1.0f;
		}
		else {
			alp = 0.5f;
		}
		// Every sprite under the object, the frame and icon included, gets the same alpha.
		UISprite[] spr = go.GetComponentsInChildren<UISprite>();
		foreach (UISprite s in spr)
		{
			s.alpha = alp;
		}
		goCheckMark.SetActive(enable);
	}
}
