/*
 * One row of the eP shop list: setData fills the eP and price labels and keeps the entry, and a
 * button press hands that entry to epWindow.selectItem.
 */
using UnityEngine;

public class Menu_ExaEpShopDragContents : MonoBehaviour {

	public MEnu_ExaEpWindow		epWindow;		// 親ウィンドウクラス

	public UILabel				ulEP;
	public UILabel				ulGem;
	public Menu_ExaBattlia.ePShop e_shop;

	//セットアップ
	public void setData( Menu_ExaBattlia.ePShop es ) {
		ulEP.text = es.ep.ToString() + "eP";
		ulGem.text = es.price.ToString();
		e_shop = es;
	}

	// タッチイベント
	void OnButton () {
		// 親ウィンドウに、アイテムが選ばれた通知をお願いする
		epWindow.selectItem(e_shop);
	}
}
