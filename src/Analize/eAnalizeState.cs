namespace Analize
{
	/// <summary>
	/// State of one cell. Non (0) is still unknown, so a new array reads all unknown.
	/// </summary>
	public enum eAnalizeState
	{
		Non,
		Nuri,
		Batu,
	}
}
