/*
 * Map model: size in chips, a chip byte array decoded from URL-escaped Base64, start and goal
 * positions, an object dictionary keyed "x_y", a chip theme, and values from the API and for the
 * camera. Accessors read chip IDs and passability and find MapObjects either by key or by scanning
 * positions. When nothing matches they return 0, false, null, MapObjectType.non or -1. Chip
 * queries return 0 until Cnv64ToByte has filled chipList.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マップ.
/// /// </summary>
namespace MapFormat
{
	public class MapData
	{
		public int width; //マップデータ - 幅（チップ数）.
		public int height; //マップデータ - 高さ（チップ数）.
		public string map_data_base64;
		public byte[] chipList; // マップのカスタムチップリスト - [ WIDTH * HEIGHT ]の配列で左上チップから順に入っています.
		public int init_x; //初期位置X.
		public int init_y; //初期位置Y.
		public int goal_block_x;//ゴールブロック始まり位置.
		public int goal_block_y; //ゴールブロック始まり位置.
		//事前に作成しておくと便利
		public Dictionary <string, MapObject > dicMapObj;
		public ChipThemeData chipTheme; // チップのテーマ情報.


		//APIより.
		public bool is_mini_map_all_open;//api:mapinfoよりの情報
		public int floor; //先頭(_A_xx)がAならば本番マップ、それ以外は練習用のマップとして扱う
		public int disp_floor;//表示に使用
		public int disp_max_floor;//表示に使用
		public bool isBoss;//表示に使用
		public string fileName;//

		//マップクリックされたら解除に変更.
		public bool is_trap_all_open;
		public int alarm_block_x;// アーマの踏み台になるブロック位置.
		public int alarm_block_y; //アーマの踏み台になるブロック位置.
		
		//カメラ補正.
		public float correct_map_upper;
		public float mainCamCenter;
		public float uiCamCenter;
		public float mainCamOrg;
		public float uiCamOrg;

		/// <summary>
		/// Base64変換を解く
		/// CSにしか使わないので、配列直にしとく.
		/// </summary>
		public void Cnv64ToByte(){
			if( ! string.IsNullOrEmpty( map_data_base64 ) ){
				// The text is unescaped before Base64 decoding, because it may contain percent
				// escapes such as "%2B" for '+'.
				string escape = Uri.UnescapeDataString( map_data_base64 );
				chipList =	Convert.FromBase64String( escape );
			}
			else
				chipList = null;
		}
			
		//チップID取得.
		public int GetChipID( int x, int y ){
			//マップからチップ幅を外れているなら、0を返して終了.
			if( chipList == null || x < 0 || y < 0 || x >= width || y >= height ) {
				// Callers get 0 both for a position off the map and for a map that is not decoded
				// yet.
				return 0;
			}
			
			// Row-major index: with width 10, chip (3, 2) is at 10 × 2 + 3 = 23.
			int pos = width * y + x;
			
			return chipList[pos];
		}

		

		/// <summary>
		/// 通過可能なチップIDか判断する
		/// </summary>
		/// <param name="chip_id">Chip identifier.</param>
		public bool IsPassageChip( int x, int y ){
			
			if( chipTheme == null ){
				return false;
			}
			
			// Theme keys are chip IDs as decimal text. An ID missing from the theme counts as not
			// passable.
			string id = GetChipID( x, y ).ToString();	//チップID取得
			
			if( chipTheme.dicMapChip.ContainsKey( id ) != false ){
				return chipTheme.dicMapChip[ id ].attr.passable;
			}
			
			return false;
		}

		//ディクショナリよりオブジェクトを見つける
		//全検索ではないのでisKeyは強制true.
		public MapObject GetMapObj( int x, int y, bool iskey = true ){
			
			if( iskey ){
				// Keyed lookup uses "x_y", so (4, 12) becomes "4_12". It returns the object
				// regardless of isExist and isInvalid.
				string key = x + "_" + y;
				
				if( dicMapObj != null &&
				    dicMapObj.ContainsKey( key ) ){
					
					return dicMapObj[ key ];
				}
			}else{
				//オブジェクトが増え過ぎる場合はLinqで拡張する.
				foreach( MapObject obj in dicMapObj.Values ){
					if( x == obj.px && y == obj.py
					    && obj.isExist == true && obj.isInvalid == false ){
						
						return obj;
					}
				}
			}
			
			//dicMapObjに情報はない.
			return null;
		}

		//指定オブジェクトの種類を取得する.
		public MapObjectType GetObjType( int x, int y, bool iskey = true ){
			
			MapObject cObj = GetMapObj( x, y, iskey );
			// An object whose isExist is false is reported as no object.
			if( cObj != null && cObj.isExist == true ){
				return cObj.type;
			}
			
			return MapObjectType.non;
		}
		
		//オブジェクトのディスプレイを操作.
		public void SetMapObjExist( int x, int y, bool exist, bool iskey = true ){
			// The setters do nothing when no object is found.
			MapObject cObj = GetMapObj( x, y, iskey );
			if( cObj != null ){
				cObj.isExist = exist;
			}
		}
		
		//オブジェクトを有効、無効にする
		public void SetMapObjInvalid( int x, int y, bool invalid, bool iskey = true ){
			MapObject cObj = GetMapObj( x, y, iskey );
			if( cObj != null ){
				cObj.isInvalid = invalid;
			}
		}
		
		//オブジェクトの表示、非表示を設定する
		public void SetMapObjEnabled( int x, int y, bool enabled, bool iskey = true ){
			MapObject cObj = GetMapObj( x, y, iskey );

			if( cObj != null ){
				cObj.isEnabled = enabled;
			}
		}
		
		//オブジェクトのIDを返す
		public int GetObjID( int x, int y, bool iskey = true ){
			
			MapObject cObj = GetMapObj( x, y, iskey );
			if( cObj != null  && cObj.isExist == true ){
				return cObj.objId;
			}
			
			// -1 means there is no existing object at that position.
			return -1;
		}
		
		//オブジェクトの種類を返す
		public int GetObjCategory( int x, int y, bool iskey = true ){
			
			MapObject cObj = GetMapObj( x, y, iskey );
			if( cObj != null && cObj.isExist == true ){
				return cObj.objCategory;
			}
			
			return -1;
		}
	}
}
