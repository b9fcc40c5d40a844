// SpriteStudio renderer stand-in: the value of one user-data key (number, rectangle, point, text).
using UnityEngine;

namespace Library_SpriteStudio.Data
{
	/// <summary>
	/// Flags record which of the value fields hold data; Number reads NumberInt as unsigned.
	/// </summary>
	public class AttributeUserData
	{
		[System.Flags]
		public enum FlagBit
		{
			CLEAR = 0x00000000,
			NUMBER = 0x00000001,
			RECTANGLE = 0x00000002,
			COORDINATE = 0x00000004,
			TEXT = 0x00000008,
		}

		public FlagBit Flags = FlagBit.CLEAR;
		public int NumberInt = 0;
		public Rect Rectangle;
		public Vector2 Coordinate;
		public string Text = "";

		public bool IsValid { get { return Flags != FlagBit.CLEAR; } }
		public bool IsNumber { get { return (Flags & FlagBit.NUMBER) != 0; } }
		public bool IsRectangle { get { return (Flags & FlagBit.RECTANGLE) != 0; } }
		public bool IsCoordinate { get { return (Flags & FlagBit.COORDINATE) != 0; } }
		public bool IsText { get { return (Flags & FlagBit.TEXT) != 0; } }

		public uint Number { get { return (uint)NumberInt; } }
	}
}
