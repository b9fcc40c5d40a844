/*
 * Data types for the map format: chip editor save data, chip attributes and themes, animated chip
 * frames with their playback state, and LocalSave. LocalSave snapshots enemy positions and moved
 * item positions for local storage and is the only type here with logic.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マップ.
/// /// </summary>
namespace MapFormat
{
	/// <summary>
	/// チップエディタ用.
	/// </summary>
	/// 

	public class ChipSaveData
	{
		public string type;
		public string atlasName;
		public ChipThemeData chip;
	}
	public class ChipAttribute
	{
		public bool passable;
		public bool air_passable;
		public bool placeable;
		public bool is_anim;
	}
	public class ChipData
	{
		public int mcid;
		public string name;
		public ChipAttribute attr;
		public eChipForm form;

		public void SetName( string sprite ){
			name = sprite;
		}
	}
	
	public class ChipThemeData
	{
		public int revision;
		public string theme;
		/// <summary>
		/// Keyed by the chip ID as decimal text, which is how MapData.IsPassageChip looks chips up.
		/// </summary>
		public Dictionary<string,ChipData> dicMapChip;
	}


	/// <summary>
	/// アニメーションチップ.
	/// </summary>
	public class ChipAnimSprite
	{
		public string name;
		public int frame;
		public ChipAnimSprite(){
			name = string.Empty;
			frame = 0;
		}
		public void SetName( string sprite ){
			name = sprite;
		}
	}

	public class ChipAnim{
		public string name;
		public bool isLoop;
		public string atlas;
		public string tag;
		public List<ChipAnimSprite> sprList;
	}

	public class ChipAnimControll{
		public string tag;
		public int animIndex;
		public float timeSinceLastFrameUpdate; //今回のフレームで経過した時間
		public float lastTimeCheck; //前回のフレーム終了時間
		public long frameNext; // フレーム加算後の次のフレーム時間（ um )
		public ChipAnim tmpChipAnim;
	}

	/// <summary>
	/// ローカル保存データ.
	/// </summary>
	public class LocalSave
	{
		/// <summary>
		/// Comment omitted for this line.
		/// </summary>
		public string reg_date; //ローカル保存用基本保存、openTime
		public int eid;
		public int try_num;
		public int floor;
		public string base64;
		public List<EnemyPos> lisEnemyPos;
		public List<ObjPos> lisObjPos;
		public Dictionary<string,UseItem> dicUseItem;

		public int last_trap_x;
		public int last_trap_y;
		
		public class EnemyPos{
			public int ix;
			public int iy;
			public int px;
			public int py;
		}
		public class ObjPos{
			public int ix;
			public int iy;
			public int px;
			public int py;
		}

		public class UseItem
		{
			public int item_id;
			public int kind;
			public int num;
		}
		
		/// <summary>
		/// Reuses the list or creates it, clears it, then copies the four coordinates of each
		/// enemy. The dictionary keys are dropped, and the order follows dictionary enumeration.
		/// </summary>
		public void setEnemyPos( Dictionary<string, MapEnemy > dicEnemy ){
			
			if( lisEnemyPos == null )
				lisEnemyPos = new List<EnemyPos>();
			
			lisEnemyPos.Clear();
			foreach( MapEnemy enemy in dicEnemy.Values ){
				EnemyPos tmp = new EnemyPos();
				tmp.ix = enemy.ix;
				tmp.iy = enemy.iy;
				tmp.px = enemy.px;
				tmp.py = enemy.py;
				
				lisEnemyPos.Add( tmp );
			}
		}

		public void setObjectPos( Dictionary<string, MapObject > dicObj ){
			if( lisObjPos == null )
				lisObjPos = new List<ObjPos>();
			
			lisObjPos.Clear();
			foreach( MapObject obj in dicObj.Values ){
				
				// Records only existing item or item_d objects whose px/py differ from x/y. For
				// example, an item at (2, 3) moved to (5, 3) is saved as ix 2, iy 3, px 5, py 3;
				// an unmoved one is skipped.
				if( obj.x != obj.px || obj.y != obj.py ){
					
					if( obj.type == MapObjectType.item || obj.type == MapObjectType.item_d ){
						if( obj.isExist ){
							ObjPos tmp = new ObjPos();
							tmp.ix = obj.x;
							tmp.iy = obj.y;
							tmp.px = obj.px;
							tmp.py = obj.py;
							lisObjPos.Add( tmp );
						}
					}
				}
			}
		}
	}
}
