using System.Collections.Generic;

namespace Analize.Single
{
	/// <summary>
	/// Walks, one by one, every placement of a row's numbers in numRange inside lineRange: blocks
	/// in order with a blank between, none on a crossed cell, every painted cell of the range
	/// covered. Cells outside lineRange are not looked at.
	/// </summary>
	public class AnalizeLineResume
	{
		/// <summary>
		/// Returned once when there is no number to place and the range holds no painted cell.
		/// </summary>
		public const int c_noNumber = 1024;

		int m_lineLength;
		int[] m_numbers;
		int[] m_slots;
		List<int[]> m_placements = new List<int[]>();
		int m_index = -1;
		bool m_isEmptyApproved;

		public AnalizeLineResume(NumberLine numbers, Range numRange, eAnalizeState[] line, Range lineRange)
		{
			m_lineLength = line.Length;
			m_numbers = numbers.ToNumbers(numRange);
			m_slots = numbers.ToSlots(numRange);

			if (m_numbers.Length == 0)
			{
				m_isEmptyApproved = true;
				for (int i = lineRange.start; i < lineRange.end; ++i)
				{
					if (line[i] == eAnalizeState.Nuri) { m_isEmptyApproved = false; }
				}
				return;
			}
			Search(line, lineRange, 0, lineRange.start, new int[m_numbers.Length]);
		}

		void Search(eAnalizeState[] line, Range lineRange, int n, int from, int[] starts)
		{
			if (n >= m_numbers.Length)
			{
				// No painted cell may be left after the last block.
				int last = starts[n - 1] + m_numbers[n - 1];
				for (int i = last; i < lineRange.end; ++i)
				{
					if (line[i] == eAnalizeState.Nuri) { return; }
				}
				m_placements.Add((int[])starts.Clone());
				return;
			}
			int len = m_numbers[n];
			for (int s = from; s + len <= lineRange.end; ++s)
			{
				bool ok = true;
				for (int i = s; i < s + len; ++i)
				{
					if (line[i] == eAnalizeState.Batu) { ok = false; break; }
				}
				if (ok && s + len < lineRange.end && line[s + len] == eAnalizeState.Nuri) { ok = false; }
				if (ok)
				{
					starts[n] = s;
					Search(line, lineRange, n + 1, s + len + 1, starts);
				}
				// A painted cell skipped over would be left uncovered.
				if (line[s] == eAnalizeState.Nuri) { break; }
			}
		}

		/// <summary>
		/// Moves to the next placement and returns its last painted cell; c_noNumber for the empty
		/// placement; negative when there is none left.
		/// </summary>
		public int GetLineApprovedEndPos()
		{
			m_index++;
			if (m_numbers.Length == 0)
			{
				return (m_index == 0 && m_isEmptyApproved) ? c_noNumber : -1;
			}
			if (m_index >= m_placements.Count) { return -1; }
			int[] starts = m_placements[m_index];
			int n = m_numbers.Length - 1;
			return starts[n] + m_numbers[n] - 1;
		}

		/// <summary>
		/// Cells painted by the current placement.
		/// </summary>
		public bool[] GetNurisApproved()
		{
			bool[] nuris = new bool[m_lineLength];
			if (m_numbers.Length == 0 || m_index < 0 || m_index >= m_placements.Count) { return nuris; }
			int[] starts = m_placements[m_index];
			for (int n = 0; n < m_numbers.Length; ++n)
			{
				for (int i = starts[n]; i < starts[n] + m_numbers[n]; ++i) { nuris[i] = true; }
			}
			return nuris;
		}

		/// <summary>
		/// The hint entry index painting each cell in the current placement, -1 elsewhere.
		/// </summary>
		public int[] GetApprovedIds()
		{
			int[] ids = new int[m_lineLength];
			for (int i = 0; i < m_lineLength; ++i) { ids[i] = -1; }
			if (m_numbers.Length == 0 || m_index < 0 || m_index >= m_placements.Count) { return ids; }
			int[] starts = m_placements[m_index];
			for (int n = 0; n < m_numbers.Length; ++n)
			{
				for (int i = starts[n]; i < starts[n] + m_numbers[n]; ++i) { ids[i] = m_slots[n]; }
			}
			return ids;
		}
	}
}
