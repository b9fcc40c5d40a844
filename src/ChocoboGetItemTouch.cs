/*
 * Remembers the item or stock shown by one result icon. When selectItem runs, it plays a sound and
 * asks ChocoboResult to open the matching detail view.
 */
using UnityEngine;

public class ChocoboGetItemTouch : MonoBehaviour {

	public ChocoboResult result;

	private u_item itemData;
	private u_stock stockData;

	public void setData(u_item data){
		this.itemData = data;
	}

	public void setData(u_stock data){
		this.stockData = data;
	}

	void selectItem(){
		// If both are set, the item takes priority; if neither is set, nothing happens.
		if(this.itemData != null){
			SoundDrv.PlaySe ( "se1001" );
			this.result.dispDetail(this.itemData);
		}else if(this.stockData != null){
			SoundDrv.PlaySe ( "se1001" );
			this.result.dispDetail(this.stockData);
		}
	}
}
