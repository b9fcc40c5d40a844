/*
 * Holds a character, an item and a stock record for a catalog item object, through plain get/set
 * properties with no checks.
 */
using UnityEngine;

//カタログアイテムに設定してあるプロパティ
public class CatalogItemOption : MonoBehaviour {

	private u_character characterStatus;
	private u_item itemData;
	private u_stock stockData;
	
	public u_character CharacterStatus {
		get { return characterStatus; }
		set { characterStatus = value; }
	}
	
	public u_item ItemData {
		get { return itemData; }
		set { itemData = value; }
	}

	public u_stock StockData {
		get { return stockData; }
		set { stockData = value; }
	}
}
