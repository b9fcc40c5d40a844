/*
 * Plain state for one map enemy: several position pairs, interim and move targets, distance,
 * speed, three move types, range, move sequence, kind and warp state. It has no logic.
 */
using UnityEngine;

/// <summary>
/// マップ.
/// /// </summary>
namespace MapFormat
{
	public class MapEnemy
	{
		public int ix;
		public int iy;
		public int px;
		public int py;
		public int ax;
		public int ay;
		public int interim_x;
		public int interim_y;
		public int move_x;
		public int move_y;
		public int distance;
		public Vector3 spd;
		public eEnemyMoveType movType;
		public eEnemyMoveType movTypeInRange;
		public eEnemyMoveType movTypeBuf;
		public int range;
		public int movSeq; // 移動シーケンス
		public bool setInterim; // マップインデックスのプレイヤー位置への補正（プレイヤー位置が行き先でない場合に有効）
		public int Kind; // 敵種別
		public eEnemyWarpState WarpStat;
	}
}
