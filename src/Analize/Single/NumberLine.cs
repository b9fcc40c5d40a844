using System.Collections.Generic;

namespace Analize.Single
{
	/// <summary>
	/// The hint numbers of one row, slots of 0 left empty. It reads the row's cells to tell whether
	/// the painted runs match.
	/// </summary>
	public class NumberLine
	{
		HintNumber[] m_numbers;
		eAnalizeState[] m_line;

		public NumberLine(byte[] hints, eAnalizeState[] line)
		{
			int len = (hints == null) ? 0 : hints.Length;
			m_numbers = new HintNumber[len];
			for (int i = 0; i < len; ++i)
			{
				m_numbers[i] = new HintNumber(hints[i]);
			}
			m_line = line;
		}

		public int Length
		{
			get { return m_numbers.Length; }
		}

		public HintNumber this[int i]
		{
			get { return m_numbers[i]; }
		}

		/// <summary>
		/// The non-empty numbers in order.
		/// </summary>
		public int[] ToNumbers()
		{
			return ToNumbers(new Range(0, m_numbers.Length));
		}

		public int[] ToNumbers(Range numRange)
		{
			List<int> list = new List<int>();
			for (int i = numRange.start; i < numRange.end; ++i)
			{
				if (m_numbers[i].num > 0) { list.Add(m_numbers[i].num); }
			}
			return list.ToArray();
		}

		/// <summary>
		/// Slot index of each non-empty number in range, in order.
		/// </summary>
		public int[] ToSlots(Range numRange)
		{
			List<int> list = new List<int>();
			for (int i = numRange.start; i < numRange.end; ++i)
			{
				if (m_numbers[i].num > 0) { list.Add(i); }
			}
			return list.ToArray();
		}

		public void SetLine(eAnalizeState[] line)
		{
			m_line = line;
		}

		/// <summary>
		/// True when the painted runs of the row are exactly the numbers.
		/// </summary>
		public bool isCorrect
		{
			get
			{
				if (m_line == null) { return false; }
				int[] runs = Runs(m_line);
				int[] nums = ToNumbers();
				if (runs.Length != nums.Length) { return false; }
				for (int i = 0; i < runs.Length; ++i)
				{
					if (runs[i] != nums[i]) { return false; }
				}
				return true;
			}
		}

		/// <summary>
		/// Lengths of the painted runs of a row.
		/// </summary>
		public static int[] Runs(eAnalizeState[] line)
		{
			List<int> runs = new List<int>();
			int run = 0;
			for (int i = 0; i < line.Length; ++i)
			{
				if (line[i] == eAnalizeState.Nuri) { run++; }
				else if (run > 0) { runs.Add(run); run = 0; }
			}
			if (run > 0) { runs.Add(run); }
			return runs.ToArray();
		}

		/// <summary>
		/// Hint bytes of an answer row, padded with 0 to maxNumberNum; an empty row gives all 0.
		/// </summary>
		public static byte[] MakeHints(bool[] answer, int maxNumberNum)
		{
			List<byte> list = new List<byte>();
			int run = 0;
			for (int i = 0; i < answer.Length; ++i)
			{
				if (answer[i]) { run++; }
				else if (run > 0) { list.Add((byte)run); run = 0; }
			}
			if (run > 0) { list.Add((byte)run); }
			while (list.Count < maxNumberNum) { list.Add(0); }
			return list.ToArray();
		}
	}
}
