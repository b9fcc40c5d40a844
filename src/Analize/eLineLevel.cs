namespace Analize
{
	/// <summary>
	/// How hard a line step is, easiest first. Combined levels are tested in this order by
	/// AnalizeLineLevel, so Combine_Unknown must stay the last before Max.
	/// </summary>
	public enum eLineLevel
	{
		Zero,				// nothing to fix
		Single_Blank,		// hint 0: all crossed
		Single_FixBatu,		// every number is painted: the rest is crossed
		Single_Full,		// the numbers fill the line exactly
		Single_Overlap,		// fixed from the hints alone
		Single_Unknown,		// needs the cells already known
		Combine_FixNuri,
		Combine_FixBatu,
		Combine_Unknown,
		Max,
	}
}
