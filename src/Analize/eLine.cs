namespace Analize
{
	/// <summary>
	/// The two rows of a combined line.
	/// </summary>
	public enum eLine
	{
		A,
		B,
	}
}
