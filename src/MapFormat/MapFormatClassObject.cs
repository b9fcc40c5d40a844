/*
 * Map object data: capture info and its upload form, the MapObject state read by MapData lookups,
 * and MapItem. MapItem copies the fields of an m_chocobo_item and returns lowercased icon and
 * effect file names.
 */
using System;
using UnityEngine;

/// <summary>
/// マップ.
/// /// </summary>
namespace MapFormat
{
	//捕獲オブジェクト情報
	public class MapObjectCapture{

		public int x;
		public int y;
		public int num;
		public string type;
		public int stat;
	}
	//捕獲オブジェクト情報(API送信データ)
	public class MapObjectCaptureUpload{
		public MapObjectCaptureUpload( int cx, int cy )
		{
			x = cx;
			y = cy;
		}
		public int x;
		public int y;
	}

	//オブジェクト管理
	public class MapObject
	{
		public MapObjectType type;		//種別.
		public int objId; //オブジェクトID
		public int objCategory; //オブジェクトカテゴリ
		public int x;
		public int y;
		public string gName; //グラフィック名
		/// <summary>
		/// MapData's GetObjType, GetObjID and GetObjCategory treat isExist false as no object; the
		/// position scan in GetMapObj also requires isInvalid to be false.
		/// </summary>
		public bool isExist; //表示、消去
		public bool isInvalid; //有効、無効
		public bool isEnabled; // 表示、非表示
		public bool isPickUp; //拾われてない
		public int link_x; // リンク先位置
		public int link_y; // リンク先位置
		/// <summary>
		/// LocalSave.setObjectPos compares px/py with x/y to find items that have moved.
		/// </summary>
		public int px;
		public int py;
	}
	// アイテムポイントのデータ
	public class MapItem : m_chocobo_item
	{
		public MapItem()
		{
		}

		// m_chocobo_itemからのコピー
		public MapItem( m_chocobo_item item )
		{
			id = item.id;
			name = item.name;
			group_id = item.group_id;
			kind = item.kind;
			type = item.type;
			item_id = item.item_id;
			icon_id = item.icon_id;
			effect_id = item.effect_id;
			take_back = item.take_back;
			stock = item.stock;
			weight = item.weight;
			acc_weight = item.acc_weight;
		}

		// アイコンファイル名の取得
		public string GetIconName()
		{
			// Returns null for a null or empty id; otherwise returns it lowercased, so "Icon_A"
			// becomes "icon_a".
			if ( string.IsNullOrEmpty(icon_id) ) {
				return null;
			}
			return icon_id.ToLower();
		}
		// エフェクトファイル名の取得
		public string GetEffectName()
		{
			if ( string.IsNullOrEmpty(effect_id) ) {
				return null;
			}
			return effect_id.ToLower();
		}
	}
}
