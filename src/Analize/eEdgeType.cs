namespace Analize
{
	/// <summary>
	/// Row or rows on which a block of a combined line ends.
	/// </summary>
	public enum eEdgeType
	{
		A,
		B,
		AB,
		Max,
	}
}
