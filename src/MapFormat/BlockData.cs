/*
 * Plain data for a map block: id, width and height, theme, chip array text, block type and a
 * pattern array. It has no logic.
 */
using UnityEngine;

/// <summary>
/// マップ.
/// /// </summary>
namespace MapFormat
{
	public class BlockData
	{
		public int id;
		public int w;
		public int h;
		public string theme;
		public string chipArray;
		public int blockType;
		public int[] pattern;
	}


} // namespace MapFormat
