using Analize;
using Analize.Single;
using PrsRes;

namespace PrsEditor
{
	/// <summary>
	/// A board in play: the puzzle's hints per row (analizeH) and column (analizeV), the cells the
	/// player has filled or crossed, and the clear check.
	/// </summary>
	public class Prs_Play
	{
		PrsResData m_resData;
		bool m_isCheckAnswer;
		AnalizeLine[] m_analizeH;
		AnalizeLine[] m_analizeV;
		AnalizeMode m_mode = new AnalizeMode();

		/// <summary>
		/// isCheckAnswer: cleared only when the filled cells are the answer's; otherwise any board
		/// whose rows and columns all match their hints is cleared.
		/// </summary>
		public Prs_Play(PrsResData resData, bool isCheckAnswer)
		{
			m_resData = resData;
			m_isCheckAnswer = isCheckAnswer;
			int w = resData.width;
			int h = resData.height;
			m_analizeH = new AnalizeLine[h];
			for (int y = 0; y < h; ++y)
			{
				m_analizeH[y] = new AnalizeLine(resData.isNuri[y], QuizSize.MaxNumberNum(w), m_mode);
			}
			m_analizeV = new AnalizeLine[w];
			for (int x = 0; x < w; ++x)
			{
				bool[] col = new bool[h];
				for (int y = 0; y < h; ++y) { col[y] = resData.isNuri[y][x]; }
				m_analizeV[x] = new AnalizeLine(col, QuizSize.MaxNumberNum(h), m_mode);
			}
		}

		public PrsResData resData
		{
			get { return m_resData; }
		}

		public int Width
		{
			get { return m_resData.width; }
		}

		public int Height
		{
			get { return m_resData.height; }
		}

		/// <summary>
		/// Rows; analizeH[y].line[x] is the state of cell (x, y).
		/// </summary>
		public AnalizeLine[] analizeH
		{
			get { return m_analizeH; }
		}

		/// <summary>
		/// Columns; analizeV[x].line[y] is the state of cell (x, y).
		/// </summary>
		public AnalizeLine[] analizeV
		{
			get { return m_analizeV; }
		}

		public eAnalizeState GetState(int x, int y)
		{
			return m_analizeH[y].line[x];
		}

		public void SetState(int x, int y, eAnalizeState state)
		{
			m_analizeH[y].line[x] = state;
			m_analizeV[x].line[y] = state;
		}

		/// <summary>
		/// Whether the answer fills cell (x, y).
		/// </summary>
		public bool IsAnswerNuri(int x, int y)
		{
			return m_resData.isNuri[y][x];
		}

		/// <summary>
		/// Every cell back to unknown.
		/// </summary>
		public void Clear()
		{
			foreach (AnalizeLine line in m_analizeH) { line.ClearAnalize(); }
			foreach (AnalizeLine line in m_analizeV) { line.ClearAnalize(); }
		}

		/// <summary>
		/// Marks the hint numbers the player has settled in each row and column.
		/// </summary>
		public void UpdateHint()
		{
			foreach (AnalizeLine line in m_analizeH) { line.ExecAnalizeHint(); }
			foreach (AnalizeLine line in m_analizeV) { line.ExecAnalizeHint(); }
		}

		public bool isClearable
		{
			get
			{
				if (m_isCheckAnswer)
				{
					for (int y = 0; y < Height; ++y)
					{
						for (int x = 0; x < Width; ++x)
						{
							if ((GetState(x, y) == eAnalizeState.Nuri) != m_resData.isNuri[y][x]) { return false; }
						}
					}
					return true;
				}
				foreach (AnalizeLine line in m_analizeH)
				{
					if (!line.hints.isCorrect) { return false; }
				}
				foreach (AnalizeLine line in m_analizeV)
				{
					if (!line.hints.isCorrect) { return false; }
				}
				return true;
			}
		}
	}
}
