namespace Analize.Single
{
	/// <summary>
	/// The cell states of the two rows of a combined line, indexed [row][pos].
	/// </summary>
	public class AnalizeStateLines
	{
		eAnalizeState[][] m_lines;

		public AnalizeStateLines(eAnalizeState[][] lines)
		{
			m_lines = lines;
		}

		public AnalizeStateLines(int lineLength)
		{
			m_lines = new eAnalizeState[][] { new eAnalizeState[lineLength], new eAnalizeState[lineLength] };
		}

		public eAnalizeState[] this[int line]
		{
			get { return m_lines[line]; }
			set { m_lines[line] = value; }
		}

		public int LineLength
		{
			get { return m_lines[0].Length; }
		}

		/// <summary>
		/// Copies of both rows, so a search step can force cells without touching these.
		/// </summary>
		public eAnalizeState[][] ToArrays()
		{
			return new eAnalizeState[][] { (eAnalizeState[])m_lines[0].Clone(), (eAnalizeState[])m_lines[1].Clone() };
		}

		public AnalizeStateLines Clone()
		{
			return new AnalizeStateLines(ToArrays());
		}
	}
}
