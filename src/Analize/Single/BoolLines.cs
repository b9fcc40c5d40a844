namespace Analize.Single
{
	/// <summary>
	/// One flag per entry for each of the two rows, indexed [row][i].
	/// </summary>
	public class BoolLines
	{
		bool[][] m_lines;

		public BoolLines(int length)
		{
			m_lines = new bool[][] { new bool[length], new bool[length] };
		}

		public bool[] this[int line]
		{
			get { return m_lines[line]; }
		}
	}
}
