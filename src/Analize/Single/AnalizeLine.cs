using System.Collections.Generic;

namespace Analize.Single
{
	/// <summary>
	/// One row of a board: its hints and cell states, and what the hints fix in it.
	/// </summary>
	public class AnalizeLine
	{
		int m_lineLength;
		int m_maxNumberNum;
		AnalizeMode m_mode;
		NumberLine m_hints;
		eAnalizeState[] m_line;
		eAnalizeState[] m_fixState;
		eLineAnalizeResult m_analizeResult;
		eLineLevel m_level;

		public AnalizeLine(int lineLength, byte[] hints, int maxNumberNum, AnalizeMode mode)
		{
			m_lineLength = lineLength;
			m_maxNumberNum = maxNumberNum;
			m_mode = mode;
			m_line = new eAnalizeState[lineLength];
			m_hints = new NumberLine(hints, m_line);
			ClearAnalizeResult();
		}

		/// <summary>
		/// Hints taken from an answer row; the cells start unknown.
		/// </summary>
		public AnalizeLine(bool[] line, int maxNumberNum, AnalizeMode mode)
			: this(line.Length, NumberLine.MakeHints(line, maxNumberNum), maxNumberNum, mode)
		{
		}

		public eAnalizeState[] line
		{
			get { return m_line; }
		}

		public NumberLine hints
		{
			get { return m_hints; }
		}

		public int LineLength
		{
			get { return m_lineLength; }
		}

		/// <summary>
		/// Cell states the hints fix, as found by the last ExecAnalizeHint (Non where open).
		/// </summary>
		public eAnalizeState[] fixState
		{
			get { return m_fixState; }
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
			get { return LevelScore(m_level); }
		}

		public bool levelIsDifficult
		{
			get { return LevelIsDifficult(m_level); }
		}

		/// <summary>
		/// Every cell known and the painted runs equal to the hints.
		/// </summary>
		public bool isComplete
		{
			get
			{
				for (int i = 0; i < m_lineLength; ++i)
				{
					if (m_line[i] == eAnalizeState.Non) { return false; }
				}
				return m_hints.isCorrect;
			}
		}

		/// <summary>
		/// Some placement of the hints still fits the known cells.
		/// </summary>
		public bool isNuriable
		{
			get
			{
				return Solve(m_hints.ToNumbers(), m_line, new bool[m_lineLength], new bool[m_lineLength], null, null);
			}
		}

		public void ClearAnalize()
		{
			for (int i = 0; i < m_lineLength; ++i) { m_line[i] = eAnalizeState.Non; }
			for (int i = 0; i < m_hints.Length; ++i) { m_hints[i].isFix = false; }
			ClearAnalizeResult();
		}

		public void ClearAnalizeResult()
		{
			m_fixState = new eAnalizeState[m_lineLength];
			m_analizeResult = eLineAnalizeResult.None;
			m_level = eLineLevel.Zero;
		}

		/// <summary>
		/// Finds the cells the hints fix from the current states, and marks the numbers now settled.
		/// The row itself is left as it is.
		/// </summary>
		public void ExecAnalizeHint()
		{
			ClearAnalizeResult();
			int[] nums = m_hints.ToNumbers();
			bool[] canNuri = new bool[m_lineLength];
			bool[] canBatu = new bool[m_lineLength];
			int[] minStart = new int[nums.Length];
			int[] maxStart = new int[nums.Length];

			for (int i = 0; i < m_hints.Length; ++i) { m_hints[i].isFix = false; }
			if (!Solve(nums, m_line, canNuri, canBatu, minStart, maxStart))
			{
				m_analizeResult = eLineAnalizeResult.Error;
				return;
			}

			bool isNew = false;
			bool isNewNuri = false;
			bool isOpen = false;
			for (int i = 0; i < m_lineLength; ++i)
			{
				if (canNuri[i] && !canBatu[i]) { m_fixState[i] = eAnalizeState.Nuri; }
				else if (!canNuri[i] && canBatu[i]) { m_fixState[i] = eAnalizeState.Batu; }
				else { isOpen = true; }
				if (m_fixState[i] != eAnalizeState.Non && m_line[i] == eAnalizeState.Non)
				{
					isNew = true;
					if (m_fixState[i] == eAnalizeState.Nuri) { isNewNuri = true; }
				}
			}

			// A number is settled when it has one place left and all its cells are painted.
			int slot = 0;
			for (int i = 0; i < m_hints.Length; ++i)
			{
				if (m_hints[i].num <= 0) { continue; }
				bool fix = minStart[slot] == maxStart[slot];
				for (int p = minStart[slot]; fix && p < minStart[slot] + nums[slot]; ++p)
				{
					if (m_line[p] != eAnalizeState.Nuri) { fix = false; }
				}
				m_hints[i].isFix = fix;
				slot++;
			}

			if (!isNew)
			{
				m_analizeResult = isOpen ? eLineAnalizeResult.NoChange : eLineAnalizeResult.Complete;
				return;
			}
			m_analizeResult = isOpen ? eLineAnalizeResult.Fix : eLineAnalizeResult.Complete;
			m_level = GetLevel(nums, isNewNuri);
		}

		eLineLevel GetLevel(int[] nums, bool isNewNuri)
		{
			if (nums.Length == 0) { return eLineLevel.Single_Blank; }

			bool isBlank = true;
			int nuriNum = 0;
			for (int i = 0; i < m_lineLength; ++i)
			{
				if (m_line[i] != eAnalizeState.Non) { isBlank = false; }
				if (m_line[i] == eAnalizeState.Nuri) { nuriNum++; }
			}
			int sum = 0;
			foreach (int n in nums) { sum += n; }

			if (!isBlank && !isNewNuri && nuriNum == sum) { return eLineLevel.Single_FixBatu; }
			if (sum + nums.Length - 1 == m_lineLength) { return eLineLevel.Single_Full; }
			if (isBlank) { return eLineLevel.Single_Overlap; }

			// Still Overlap when the hints alone fix one of the new cells.
			bool[] canNuri = new bool[m_lineLength];
			bool[] canBatu = new bool[m_lineLength];
			Solve(nums, new eAnalizeState[m_lineLength], canNuri, canBatu, null, null);
			for (int i = 0; i < m_lineLength; ++i)
			{
				if (m_line[i] == eAnalizeState.Non && m_fixState[i] == eAnalizeState.Nuri && !canBatu[i]) { return eLineLevel.Single_Overlap; }
			}
			return eLineLevel.Single_Unknown;
		}

		/// <summary>
		/// Score a step of this level adds to a board's difficulty.
		/// </summary>
		public static int LevelScore(eLineLevel level)
		{
			switch (level)
			{
				case eLineLevel.Single_Blank: return 1;
				case eLineLevel.Single_FixBatu: return 1;
				case eLineLevel.Single_Full: return 2;
				case eLineLevel.Single_Overlap: return 5;
				case eLineLevel.Single_Unknown: return 30;
				case eLineLevel.Combine_FixNuri: return 10;
				case eLineLevel.Combine_FixBatu: return 8;
				case eLineLevel.Combine_Unknown: return 40;
			}
			return 0;
		}

		public static bool LevelIsDifficult(eLineLevel level)
		{
			return level == eLineLevel.Single_Unknown || level == eLineLevel.Combine_Unknown;
		}

		/// <summary>
		/// Runs over every placement of nums that fits line: canNuri/canBatu get the cells painted in
		/// some placement / blank in some placement; minStart/maxStart (may be null) each number's
		/// first and last start. False when nothing fits.
		/// </summary>
		public static bool Solve(int[] nums, eAnalizeState[] line, bool[] canNuri, bool[] canBatu, int[] minStart, int[] maxStart)
		{
			int len = line.Length;
			int k = nums.Length;
			// fits[i, j]: numbers j.. can be placed in cells i.., cell i free to start a block.
			bool[,] fits = new bool[len + 2, k + 1];
			for (int i = len + 1; i >= 0; --i)
			{
				for (int j = k; j >= 0; --j)
				{
					fits[i, j] = Fits(nums, line, fits, i, j);
				}
			}
			if (!fits[0, 0]) { return false; }

			if (minStart != null)
			{
				for (int j = 0; j < k; ++j) { minStart[j] = int.MaxValue; maxStart[j] = -1; }
			}

			// Walks the reachable states that still lead to a full placement.
			bool[,] seen = new bool[len + 2, k + 1];
			Stack<int[]> stack = new Stack<int[]>();
			stack.Push(new int[] { 0, 0 });
			seen[0, 0] = true;
			while (stack.Count > 0)
			{
				int[] st = stack.Pop();
				int i = st[0];
				int j = st[1];
				if (i >= len) { continue; }
				if (j == k)
				{
					for (int p = i; p < len; ++p) { canBatu[p] = true; }
					continue;
				}
				// Cell i blank.
				if (line[i] != eAnalizeState.Nuri && fits[i + 1, j])
				{
					canBatu[i] = true;
					if (!seen[i + 1, j]) { seen[i + 1, j] = true; stack.Push(new int[] { i + 1, j }); }
				}
				// Number j starts at i.
				if (CanPlace(nums[j], line, i) && fits[i + nums[j] + 1, j + 1])
				{
					for (int p = i; p < i + nums[j]; ++p) { canNuri[p] = true; }
					if (i + nums[j] < len) { canBatu[i + nums[j]] = true; }
					if (minStart != null)
					{
						if (i < minStart[j]) { minStart[j] = i; }
						if (i > maxStart[j]) { maxStart[j] = i; }
					}
					int ni = i + nums[j] + 1;
					if (!seen[ni, j + 1]) { seen[ni, j + 1] = true; stack.Push(new int[] { ni, j + 1 }); }
				}
			}
			return true;
		}

		static bool Fits(int[] nums, eAnalizeState[] line, bool[,] fits, int i, int j)
		{
			int len = line.Length;
			int k = nums.Length;
			if (j == k)
			{
				for (int p = i; p < len; ++p)
				{
					if (line[p] == eAnalizeState.Nuri) { return false; }
				}
				return true;
			}
			if (i >= len) { return false; }
			if (line[i] != eAnalizeState.Nuri && fits[i + 1, j]) { return true; }
			return CanPlace(nums[j], line, i) && fits[i + nums[j] + 1, j + 1];
		}

		// Number num fits at i: no crossed cell under it, no painted cell right after it.
		static bool CanPlace(int num, eAnalizeState[] line, int i)
		{
			int len = line.Length;
			if (i + num > len) { return false; }
			for (int p = i; p < i + num; ++p)
			{
				if (line[p] == eAnalizeState.Batu) { return false; }
			}
			return i + num == len || line[i + num] != eAnalizeState.Nuri;
		}
	}
}
