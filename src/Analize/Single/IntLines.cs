namespace Analize.Single
{
	/// <summary>
	/// One int per cell of the two rows, indexed [row][pos].
	/// </summary>
	public class IntLines
	{
		int[][] m_lines;

		public IntLines(int lineLength, int value)
		{
			m_lines = new int[2][];
			for (int line = 0; line < 2; ++line)
			{
				m_lines[line] = new int[lineLength];
				for (int i = 0; i < lineLength; ++i) { m_lines[line][i] = value; }
			}
		}

		public int[] this[int line]
		{
			get { return m_lines[line]; }
		}
	}
}
