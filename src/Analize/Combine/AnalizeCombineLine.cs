/*
 * Works out which cells of a pair of rows their shared hints fix, where some hint numbers may span
 * both rows. The constructors build the hint line over the two state rows. ExecAnalizeHint
 * searches placements with AnalizeCombineLineSub through Search, once over the current states and
 * again for each open cell that some placement paints. It records the fixed cells, a result and a
 * level without changing the rows. ClearAnalize resets the rows, while ClearAnalizeResult resets
 * only the last result.
 */
using Analize.Single;

namespace Analize.Combine
{
	/// <summary>
	/// A combined line: two rows read together, whose hints may hold combined numbers spanning
	/// both rows. Finds the cells the hints fix with the AnalizeCombineLineSub search.
	/// </summary>
	public class AnalizeCombineLine
	{
		/// <summary>
		/// Indexes of the two rows inside the state lines.
		/// </summary>
		const int A = 0;
		const int B = 1;

		int m_lineLength;
		int m_maxNumberNum;
		HintLine m_hints;
		AnalizeStateLines m_lines;
		AnalizeStateLines m_fixStateLines;
		eLineAnalizeResult m_analizeResult;
		eLineLevel m_level;
		/// <summary>
		/// True until a search finds no placement; ClearAnalize sets it back.
		/// </summary>
		bool m_isNuriable = true;

		public AnalizeCombineLine(int lineLength, byte[][] hintLines, bool[] hintCombine, int maxNumberNum)
		{
			m_lineLength = lineLength;
			m_maxNumberNum = maxNumberNum;
			m_lines = new AnalizeStateLines(lineLength);
			m_hints = new HintLine(hintLines, hintCombine, m_lines);
			ClearAnalizeResult();
		}

		/// <summary>
		/// Hints taken from two answer rows; the cells start unknown.
		/// </summary>
		public AnalizeCombineLine(bool[][] lines, int maxNumberNum)
		{
			byte[][] hintLines;
			bool[] hintCombine;
			HintLine.MakeHints(lines, out hintLines, out hintCombine);
			// The line length is taken from row A, and row B is taken to have the same length.
			m_lineLength = lines[A].Length;
			m_maxNumberNum = maxNumberNum;
			m_lines = new AnalizeStateLines(m_lineLength);
			m_hints = new HintLine(hintLines, hintCombine, m_lines);
			ClearAnalizeResult();
		}

		public HintLine hints
		{
			get { return m_hints; }
		}

		public AnalizeStateLines lines
		{
			get { return m_lines; }
		}

		public AnalizeStateLines fixStateLines
		{
			get { return m_fixStateLines; }
		}

		public eLineAnalizeResult analizeResult
		{
			get { return m_analizeResult; }
		}

		public eLineLevel level
		{
			get { return m_level; }
		}

		public int levelScore
		{
			// Scored by the single-line table: Combine_FixNuri adds 10, Combine_FixBatu 8 and
			// Combine_Unknown 40.
			get { return Analize.Single.AnalizeLine.LevelScore(m_level); }
		}

		public bool levelIsDifficult
		{
			get { return Analize.Single.AnalizeLine.LevelIsDifficult(m_level); }
		}

		/// <summary>
		/// Some placement of the hints fitted at the last analysis.
		/// </summary>
		public bool isNuriable
		{
			get { return m_isNuriable; }
		}

		public bool isComplete
		{
			get
			{
				for (int line = 0; line < 2; ++line)
				{
					for (int i = 0; i < m_lineLength; ++i)
					{
						if (m_lines[line][i] == eAnalizeState.Non) { return false; }
					}
				}
				// Knowing every cell is not enough: the painted runs must also match the hints.
				return m_hints.isCorrect;
			}
		}

		public void ClearAnalize()
		{
			for (int line = 0; line < 2; ++line)
			{
				for (int i = 0; i < m_lineLength; ++i) { m_lines[line][i] = eAnalizeState.Non; }
			}
			m_isNuriable = true;
			ClearAnalizeResult();
		}

		public void ClearAnalizeResult()
		{
			m_fixStateLines = new AnalizeStateLines(m_lineLength);
			m_analizeResult = eLineAnalizeResult.None;
			m_level = eLineLevel.Zero;
		}

		/// <summary>
		/// Cells painted in no placement are fixed Batu; a cell is fixed Nuri when crossing it leaves
		/// no placement. The rows themselves are left as they are.
		/// </summary>
		public void ExecAnalizeHint(bool isAnalizeLevel)
		{
			ClearAnalizeResult();

			CollectApproves collect = new CollectApproves(m_lineLength, true);
			AnalizeCombineLineSub.eApprovesSubRet ret = Search(m_lines, collect);
			// Collected or Approved means at least one placement fits the known cells; any other
			// result marks the line Error.
			m_isNuriable = ret == AnalizeCombineLineSub.eApprovesSubRet.Collected || ret == AnalizeCombineLineSub.eApprovesSubRet.Approved;
			if (!m_isNuriable)
			{
				m_analizeResult = eLineAnalizeResult.Error;
				return;
			}

			bool isNew = false;
			bool isOpen = false;
			for (int line = 0; line < 2; ++line)
			{
				for (int i = 0; i < m_lineLength; ++i)
				{
					eAnalizeState state = m_lines[line][i];
					if (state == eAnalizeState.Non)
					{
						// No fitting placement paints this cell, so it must be crossed.
						if (!collect.approveNuri[line][i])
						{
							state = eAnalizeState.Batu;
						}
						else
						{
							// The test runs on a clone, so the rows stay unchanged; if no
							// placement survives with the cell crossed, the cell must be painted.
							AnalizeStateLines test = m_lines.Clone();
							test[line][i] = eAnalizeState.Batu;
							CollectApproves one = new CollectApproves(m_lineLength, false);
							if (Search(test, one) != AnalizeCombineLineSub.eApprovesSubRet.Approved)
							{
								state = eAnalizeState.Nuri;
							}
						}
						if (state != eAnalizeState.Non) { isNew = true; }
						else { isOpen = true; }
					}
					// Cells already known are copied into the result as they are, so fixStateLines
					// holds the whole known state.
					m_fixStateLines[line][i] = state;
				}
			}

			if (!isNew)
			{
				// Nothing new with open cells left is NoChange; nothing open at all is Complete.
				m_analizeResult = isOpen ? eLineAnalizeResult.NoChange : eLineAnalizeResult.Complete;
				return;
			}
			m_analizeResult = isOpen ? eLineAnalizeResult.Fix : eLineAnalizeResult.Complete;
			if (isAnalizeLevel)
			{
				// The level is worked out only when asked for and when the step fixed a new cell;
				// otherwise it stays Zero.
				m_level = new AnalizeLineLevel(m_hints, m_lines, collect.approvedIdLines).GetLevel();
			}
		}

		AnalizeCombineLineSub.eApprovesSubRet Search(AnalizeStateLines lines, CollectApproves collect)
		{
			int stackNum = m_hints.analizeBlocks.Length;
			// The result array gets one slot per analysis block, but at least one, so a line with
			// no blocks can still be searched.
			AnalizeCombineLineSub.ResultArray resultArray = new AnalizeCombineLineSub.ResultArray(System.Math.Max(stackNum, 1), m_lineLength);
			// Each search starts at hint 0 over the whole line, from cell 0 up to m_lineLength.
			return AnalizeCombineLineSub.ApprovesSub(0, m_hints, lines, new Range(0, m_lineLength), collect, resultArray);
		}
	}
}
