namespace Analize
{
	/// <summary>
	/// Board size, and the rows/columns a combined (two-row) number spans.
	/// </summary>
	public class QuizSize
	{
		public int width;
		public int height;
		public int evalueWidth;
		public int evalueHeight;

		public QuizSize(int width, int height, int evalueWidth, int evalueHeight)
		{
			this.width = width;
			this.height = height;
			this.evalueWidth = evalueWidth;
			this.evalueHeight = evalueHeight;
		}

		/// <summary>
		/// Most numbers a line of this length can hold: 5 cells take at most 3.
		/// </summary>
		public static int MaxNumberNum(int lineLength)
		{
			return (lineLength + 1) / 2;
		}
	}
}
