/// <summary>Support items of an exa battle; their flags are 0 (off) or 1 (on).</summary>
public class ItemData
{
	public enum eFlag
	{
		off = 0,
		on = 1,
	}
}
