/*
 * Scores how hard a board is to solve by hint logic and tells whether that logic alone reaches the
 * answer. SetIsNuri copies the answer and builds one line analyser per row and one per column from
 * it. Analize then repeatedly asks every line what its hints fix, takes the lowest-level step,
 * writes the fixed cells into both the row and the column that cross there, and adds that step's
 * score. The properties only read the result of the last SetIsNuri; until it runs, analizeH and
 * analizeV are null.
 */
using PrsRes;

namespace Analize
{
	/// <summary>
	/// Solves a board from its hints line by line, as a player would, always taking the easiest
	/// step next, and scores it. isClearable tells whether the hints alone solve it.
	/// </summary>
	public class AnalizePrs_Edit
	{
		QuizSize m_quizSize;
		AnalizeMode m_mode;
		bool[][] m_isNuri;
		Combine.AnalizeLine[] m_analizeH;
		Combine.AnalizeLine[] m_analizeV;
		AnalizeScore m_analizeScore = new AnalizeScore();
		/// <summary>
		/// Stays false unless the last analysis ended with every cell fixed and matching the
		/// answer.
		/// </summary>
		bool m_isClearable;

		public AnalizePrs_Edit(QuizSize quizSize, AnalizeMode analizeMode)
		{
			m_quizSize = quizSize;
			m_mode = analizeMode;
			// Starts as an all-blank answer of the board's size until SetIsNuri sets one.
			m_isNuri = new bool[quizSize.height][];
			for (int y = 0; y < quizSize.height; ++y)
			{
				m_isNuri[y] = new bool[quizSize.width];
			}
		}

		public AnalizeScore analizeScore
		{
			get { return m_analizeScore; }
		}

		public bool isClearable
		{
			get { return m_isClearable; }
		}

		public Combine.AnalizeLine[] analizeH
		{
			get { return m_analizeH; }
		}

		public Combine.AnalizeLine[] analizeV
		{
			get { return m_analizeV; }
		}

		/// <summary>
		/// Sets the answer (isNuri[y][x]) and analyses it again.
		/// </summary>
		public void SetIsNuri(bool[][] isNuri, QuizSize quizSize, AnalizeMode analizeMode)
		{
			m_quizSize = quizSize;
			m_mode = analizeMode;
			int w = quizSize.width;
			int h = quizSize.height;
			m_isNuri = new bool[h][];
			for (int y = 0; y < h; ++y)
			{
				// Each row is cloned, so later changes to the caller's arrays do not reach the
				// analysis.
				m_isNuri[y] = (bool[])isNuri[y].Clone();
			}

			m_analizeH = new Combine.AnalizeLine[h];
			for (int y = 0; y < h; ++y)
			{
				// A row's hints may hold at most (w + 1) / 2 numbers: a width of 10 allows 5.
				m_analizeH[y] = new Combine.AnalizeLine(new bool[][] { m_isNuri[y] }, false, QuizSize.MaxNumberNum(w));
			}
			m_analizeV = new Combine.AnalizeLine[w];
			for (int x = 0; x < w; ++x)
			{
				bool[] col = new bool[h];
				for (int y = 0; y < h; ++y) { col[y] = m_isNuri[y][x]; }
				m_analizeV[x] = new Combine.AnalizeLine(new bool[][] { col }, false, QuizSize.MaxNumberNum(h));
			}
			Analize();
		}

		void Analize()
		{
			m_analizeScore = new AnalizeScore();
			m_isClearable = false;
			int w = m_quizSize.width;
			int h = m_quizSize.height;

			while (true)
			{
				// The easiest line that fixes something is taken; rows before columns on a tie.
				Combine.AnalizeLine best = null;
				bool bestIsH = false;
				int bestIndex = 0;
				// Indexes below h are rows and the rest are columns: on a 5 by 5 board, i = 7 is
				// column 2.
				for (int i = 0; i < h + w; ++i)
				{
					bool isH = i < h;
					Combine.AnalizeLine line = isH ? m_analizeH[i] : m_analizeV[i - h];
					line.ExecAnalizeHint(true);
					// A line whose hints no longer fit ends the analysis, and the board counts as
					// not clearable.
					if (line.analizeResult == eLineAnalizeResult.Error) { return; }
					if (line.analizeResult != eLineAnalizeResult.Fix && line.analizeResult != eLineAnalizeResult.Complete) { continue; }
					if (line.level == eLineLevel.Zero) { continue; }
					// The strict comparison keeps the earliest line of the lowest level, so rows
					// win ties.
					if (best == null || line.level < best.level)
					{
						best = line;
						bestIsH = isH;
						bestIndex = isH ? i : i - h;
					}
				}
				// The loop ends once no line offers a step at a level above Zero.
				if (best == null) { break; }

				eAnalizeState[] fix = best.fixStateLines[0];
				bool isNewNuri = false;
				for (int p = 0; p < fix.Length; ++p)
				{
					if (fix[p] == eAnalizeState.Non) { continue; }
					int x = bestIsH ? p : bestIndex;
					int y = bestIsH ? bestIndex : p;
					if (m_analizeH[y].single.line[x] == eAnalizeState.Non && fix[p] == eAnalizeState.Nuri) { isNewNuri = true; }
					// Each fixed cell is written to both crossing lines, so the next round sees it
					// from either direction.
					m_analizeH[y].single.line[x] = fix[p];
					m_analizeV[x].single.line[y] = fix[p];
				}

				// With ignoreBatu, a step that only crosses cells is still applied but adds no
				// score or count.
				if (m_mode.ignoreBatu && !isNewNuri) { continue; }
				m_analizeScore.score += best.levelScore;
				if (best.levelIsDifficult) { m_analizeScore.numDifficult++; }
				else { m_analizeScore.numEasy++; }
			}

			// Solved when every cell is fixed and matches the answer.
			for (int y = 0; y < h; ++y)
			{
				for (int x = 0; x < w; ++x)
				{
					eAnalizeState state = m_analizeH[y].single.line[x];
					if (state == eAnalizeState.Non) { return; }
					if ((state == eAnalizeState.Nuri) != m_isNuri[y][x]) { return; }
				}
			}
			m_isClearable = true;
		}

		public PrsResData ExportToPrsResData(string name)
		{
			PrsResData data = new PrsResData(name, m_quizSize.width, m_quizSize.height);
			for (int y = 0; y < m_quizSize.height; ++y)
			{
				for (int x = 0; x < m_quizSize.width; ++x)
				{
					data.isNuri[y][x] = m_isNuri[y][x];
				}
			}
			return data;
		}
	}
}
