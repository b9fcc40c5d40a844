namespace Analize
{
	/// <summary>
	/// Difficulty of a board: the summed step scores, and how many steps were easy or difficult.
	/// </summary>
	public class AnalizeScore
	{
		public int score;
		public int numEasy;
		public int numDifficult;
	}
}
