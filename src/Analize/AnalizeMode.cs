namespace Analize
{
	/// <summary>
	/// Options of the analysis.
	/// </summary>
	public class AnalizeMode
	{
		/// <summary>
		/// A step that only fixes crosses adds nothing to the score (the player need not mark them).
		/// </summary>
		public bool ignoreBatu;
	}
}
