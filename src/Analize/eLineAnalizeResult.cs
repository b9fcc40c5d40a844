namespace Analize
{
	/// <summary>
	/// Outcome of one line analysis.
	/// </summary>
	public enum eLineAnalizeResult
	{
		None,		// not analysed yet
		Error,		// no placement of the hints fits the cells
		NoChange,	// nothing new is fixed
		Fix,		// some unknown cells are fixed
		Complete,	// every cell is known
	}
}
