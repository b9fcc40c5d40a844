using UnityEngine;

/// <summary>
/// マップ.
/// /// </summary>
namespace MapFormat
{
	/// <summary>
	/// Plain data holder for a trap at chip x, y.
	/// </summary>
	public class MapTrap
	{
		public int x;
		public int y;
		public int count;//探知拡大凡庸
		public bool isView;//表示中かどうか
		public bool isMiniView;//表示中かどうか
	}
}
