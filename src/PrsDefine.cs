// Puzzle (picross) definitions; PicrossMain takes E_InputMode from here.
namespace PrsDefine
{
	/// <summary>Puzzle input mode, the option value PictResData.systemData.InputMode; src/ names no mode.</summary>
	public enum E_InputMode
	{
	}
}
