using System.Collections.Generic;

namespace Analize.Single
{
	/// <summary>
	/// The hints of a combined (two-row) line. Each entry is either one combined number, a group of
	/// edge-connected cells over both rows, or a pair of separate numbers for rows A and B (either
	/// may be 0). Separate entries between two combined ones are paired in order, row by row.
	/// </summary>
	public class HintLine
	{
		const int A = 0;
		const int B = 1;

		public class Hint
		{
			public bool isCombine;
			public HintNumber[] numbers;

			/// <summary>
			/// A combined entry's number (row A's for a separate one).
			/// </summary>
			public HintNumber numA
			{
				get { return numbers[A]; }
			}
		}

		/// <summary>
		/// A combined entry, or a run of separate entries, searched as one step.
		/// </summary>
		public class HintLineAnalizeBlock
		{
			public bool isCombine;
			public Range numRange;
			/// <summary>Fewest cells the block spans.</summary>
			public int requireSpace;
			/// <summary>Fewest cells the later blocks span together.</summary>
			public int requireForLeftNumbers;
		}

		Hint[] m_hints;
		NumberLine[] m_singleNumberLines;
		HintLineAnalizeBlock[] m_analizeBlocks;
		AnalizeStateLines m_lines;

		public HintLine(byte[][] hintLines, bool[] hintCombine, AnalizeStateLines lines)
		{
			m_lines = lines;

			// Entries are rebuilt in canonical order: empty slots dropped, separate numbers
			// re-paired between combined ones.
			List<int> combine = new List<int>();
			List<List<int>> segA = new List<List<int>>();
			List<List<int>> segB = new List<List<int>>();
			segA.Add(new List<int>());
			segB.Add(new List<int>());
			int len = hintCombine.Length;
			for (int i = 0; i < len; ++i)
			{
				int a = (i < hintLines[A].Length) ? hintLines[A][i] : 0;
				int b = (hintLines.Length > 1 && i < hintLines[B].Length) ? hintLines[B][i] : 0;
				if (hintCombine[i])
				{
					if (a <= 0) { continue; }
					combine.Add(a);
					segA.Add(new List<int>());
					segB.Add(new List<int>());
				}
				else
				{
					if (a > 0) { segA[segA.Count - 1].Add(a); }
					if (b > 0) { segB[segB.Count - 1].Add(b); }
				}
			}

			List<Hint> hints = new List<Hint>();
			List<byte> numA = new List<byte>();
			List<byte> numB = new List<byte>();
			List<HintLineAnalizeBlock> blocks = new List<HintLineAnalizeBlock>();
			for (int s = 0; s < segA.Count; ++s)
			{
				int pairs = System.Math.Max(segA[s].Count, segB[s].Count);
				if (pairs > 0)
				{
					HintLineAnalizeBlock block = new HintLineAnalizeBlock();
					block.isCombine = false;
					block.numRange = new Range(hints.Count, hints.Count + pairs);
					block.requireSpace = System.Math.Max(Require(segA[s]), Require(segB[s]));
					blocks.Add(block);
					for (int p = 0; p < pairs; ++p)
					{
						Hint h = new Hint();
						h.isCombine = false;
						numA.Add((byte)(p < segA[s].Count ? segA[s][p] : 0));
						numB.Add((byte)(p < segB[s].Count ? segB[s][p] : 0));
						hints.Add(h);
					}
				}
				if (s < combine.Count)
				{
					HintLineAnalizeBlock block = new HintLineAnalizeBlock();
					block.isCombine = true;
					block.numRange = new Range(hints.Count, hints.Count + 1);
					block.requireSpace = (combine[s] + 1) / 2;
					blocks.Add(block);
					Hint h = new Hint();
					h.isCombine = true;
					HintNumber n = new HintNumber(combine[s]);
					h.numbers = new HintNumber[] { n, n };
					numA.Add(0);
					numB.Add(0);
					hints.Add(h);
				}
			}

			m_hints = hints.ToArray();
			m_singleNumberLines = new NumberLine[] { new NumberLine(numA.ToArray(), lines[A]), new NumberLine(numB.ToArray(), lines[B]) };
			for (int i = 0; i < m_hints.Length; ++i)
			{
				if (!m_hints[i].isCombine)
				{
					m_hints[i].numbers = new HintNumber[] { m_singleNumberLines[A][i], m_singleNumberLines[B][i] };
				}
			}

			m_analizeBlocks = blocks.ToArray();
			int left = 0;
			for (int i = m_analizeBlocks.Length - 1; i >= 0; --i)
			{
				m_analizeBlocks[i].requireForLeftNumbers = left;
				left += m_analizeBlocks[i].requireSpace;
			}
		}

		// Cells one row needs for its numbers with a blank between each.
		static int Require(List<int> nums)
		{
			int sum = 0;
			foreach (int n in nums) { sum += n; }
			return (nums.Count > 0) ? sum + nums.Count - 1 : 0;
		}

		public int Length
		{
			get { return m_hints.Length; }
		}

		public Hint this[int i]
		{
			get { return m_hints[i]; }
		}

		public HintLineAnalizeBlock[] analizeBlocks
		{
			get { return m_analizeBlocks; }
		}

		/// <summary>
		/// Each row's separate numbers by entry index (0 at combined entries).
		/// </summary>
		public NumberLine[] singleNumberLines
		{
			get { return m_singleNumberLines; }
		}

		/// <summary>
		/// True when the painted cells of both rows give exactly these hints.
		/// </summary>
		public bool isCorrect
		{
			get
			{
				bool[][] rows = new bool[2][];
				for (int line = 0; line < 2; ++line)
				{
					rows[line] = new bool[m_lines.LineLength];
					for (int i = 0; i < m_lines.LineLength; ++i) { rows[line][i] = m_lines[line][i] == eAnalizeState.Nuri; }
				}
				byte[][] hintLines;
				bool[] hintCombine;
				MakeHints(rows, out hintLines, out hintCombine);
				HintLine made = new HintLine(hintLines, hintCombine, m_lines);
				if (made.Length != Length) { return false; }
				for (int i = 0; i < Length; ++i)
				{
					if (made[i].isCombine != m_hints[i].isCombine) { return false; }
					if (made[i].numbers[A].num != m_hints[i].numbers[A].num) { return false; }
					if (made[i].numbers[B].num != m_hints[i].numbers[B].num) { return false; }
				}
				return true;
			}
		}

		/// <summary>
		/// Hints of two answer rows: groups of edge-connected painted cells left to right; a group
		/// over both rows is one combined number, a group in one row a separate number.
		/// </summary>
		public static void MakeHints(bool[][] rows, out byte[][] hintLines, out bool[] hintCombine)
		{
			int len = rows[A].Length;
			List<byte> a = new List<byte>();
			List<byte> b = new List<byte>();
			List<bool> combine = new List<bool>();
			int pos = 0;
			while (pos < len)
			{
				if (!rows[A][pos] && !rows[B][pos]) { pos++; continue; }
				// A group keeps going while the next column shares a painted row.
				int count = 0;
				bool inA = false;
				bool inB = false;
				int end = pos;
				while (true)
				{
					if (rows[A][end]) { count++; inA = true; }
					if (rows[B][end]) { count++; inB = true; }
					int next = end + 1;
					if (next >= len) { break; }
					bool link = (rows[A][end] && rows[A][next]) || (rows[B][end] && rows[B][next]);
					if (!link) { break; }
					end = next;
				}
				if (inA && inB)
				{
					a.Add((byte)count);
					b.Add(0);
					combine.Add(true);
				}
				else
				{
					a.Add((byte)(inA ? count : 0));
					b.Add((byte)(inB ? count : 0));
					combine.Add(false);
				}
				pos = end + 1;
			}
			hintLines = new byte[][] { a.ToArray(), b.ToArray() };
			hintCombine = combine.ToArray();
		}
	}
}
