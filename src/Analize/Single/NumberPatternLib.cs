namespace Analize.Single
{
	/// <summary>
	/// Shapes of one combined number: its cells over both rows, starting at lineRange.start, every
	/// column painted in A, B or both, each column sharing a row with the next so the cells connect.
	/// Remembers the cells of the shapes the last IsApprove accepted.
	/// </summary>
	public class NumberPatternLib
	{
		const int A = 0;
		const int B = 1;

		public enum eCheckMode
		{
			A,		// the last column is painted in A only
			B,		// in B only
			AB,		// in both
		}

		// Column contents as bits: 1 = A, 2 = B, 3 = both.
		const int c_colA = 1;
		const int c_colB = 2;
		const int c_colAB = 3;

		int m_bit;
		AnalizeStateLines m_lines;
		Range m_lineRange;
		bool[][] m_nuris;

		public NumberPatternLib(int bit, AnalizeStateLines lines, Range lineRange)
		{
			m_bit = bit;
			m_lines = lines;
			m_lineRange = new Range(lineRange);
			m_nuris = new bool[][] { new bool[lines.LineLength], new bool[lines.LineLength] };
		}

		/// <summary>
		/// Is there a shape keta columns wide, ending as mode says, that fits the known cells?
		/// </summary>
		public bool IsApprove(int keta, eCheckMode checkMode)
		{
			m_nuris = new bool[][] { new bool[m_lines.LineLength], new bool[m_lines.LineLength] };
			if (keta <= 0 || m_lineRange.start + keta > m_lines.LineLength) { return false; }

			int lastCol = c_colAB;
			if (checkMode == eCheckMode.A) { lastCol = c_colA; }
			if (checkMode == eCheckMode.B) { lastCol = c_colB; }

			int[] cols = new int[keta];
			bool found = false;
			Search(0, keta, 0, lastCol, cols, ref found);
			return found;
		}

		void Search(int c, int keta, int count, int lastCol, int[] cols, ref bool found)
		{
			// Cells still to place must fit: one to two per column left.
			int left = keta - c;
			if (count + left > m_bit || count + left * 2 < m_bit) { return; }
			if (c == keta)
			{
				if (count != m_bit) { return; }
				found = true;
				for (int i = 0; i < keta; ++i)
				{
					int pos = m_lineRange.start + i;
					if ((cols[i] & c_colA) != 0) { m_nuris[A][pos] = true; }
					if ((cols[i] & c_colB) != 0) { m_nuris[B][pos] = true; }
				}
				return;
			}
			for (int col = c_colA; col <= c_colAB; ++col)
			{
				if (c == keta - 1 && col != lastCol) { continue; }
				if (c > 0 && (cols[c - 1] & col) == 0) { continue; }
				int pos = m_lineRange.start + c;
				if (!Fits(m_lines[A][pos], (col & c_colA) != 0)) { continue; }
				if (!Fits(m_lines[B][pos], (col & c_colB) != 0)) { continue; }
				cols[c] = col;
				Search(c + 1, keta, count + ((col == c_colAB) ? 2 : 1), lastCol, cols, ref found);
			}
		}

		static bool Fits(eAnalizeState state, bool paint)
		{
			if (paint) { return state != eAnalizeState.Batu; }
			return state != eAnalizeState.Nuri;
		}

		/// <summary>
		/// Cells of row line painted by some shape the last IsApprove accepted.
		/// </summary>
		public bool[] GetNuris(int line)
		{
			return m_nuris[line];
		}
	}
}
