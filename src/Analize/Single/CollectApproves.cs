namespace Analize.Single
{
	/// <summary>
	/// Gathers, over the accepted placements of a combined line, which cells can be painted and
	/// which hint entry paints each cell (-1 none, -2 more than one).
	/// </summary>
	public class CollectApproves
	{
		const int A = 0;
		const int B = 1;

		bool m_isCollectAllApproves;
		int m_lineLength;
		BoolLines m_approveNuri;
		IntLines m_approvedIdLines;

		public CollectApproves(int lineLength, bool isCollectAllApproves)
		{
			m_lineLength = lineLength;
			m_isCollectAllApproves = isCollectAllApproves;
			ClearAllApproveNuri();
		}

		/// <summary>
		/// When false the search stops at the first full placement.
		/// </summary>
		public bool isCollectAllApproves
		{
			get { return m_isCollectAllApproves; }
		}

		public BoolLines approveNuri
		{
			get { return m_approveNuri; }
		}

		public IntLines approvedIdLines
		{
			get { return m_approvedIdLines; }
		}

		public void ClearAllApproveNuri()
		{
			m_approveNuri = new BoolLines(m_lineLength);
			m_approvedIdLines = new IntLines(m_lineLength, -1);
		}

		/// <summary>
		/// Records the current placements of a separate block's two rows.
		/// </summary>
		public void CollectApproved(AnalizeLineResume analizeA, AnalizeLineResume analizeB)
		{
			Collect(A, analizeA.GetApprovedIds());
			Collect(B, analizeB.GetApprovedIds());
		}

		/// <summary>
		/// Records the accepted shapes of combined entry numI.
		/// </summary>
		public void CollectApproved(int numI, NumberPatternLib lib)
		{
			for (int line = 0; line < 2; ++line)
			{
				bool[] nuris = lib.GetNuris(line);
				int[] ids = new int[m_lineLength];
				for (int i = 0; i < m_lineLength; ++i) { ids[i] = nuris[i] ? numI : -1; }
				Collect(line, ids);
			}
		}

		void Collect(int line, int[] ids)
		{
			for (int i = 0; i < m_lineLength; ++i)
			{
				if (ids[i] < 0) { continue; }
				m_approveNuri[line][i] = true;
				int old = m_approvedIdLines[line][i];
				if (old == -1) { m_approvedIdLines[line][i] = ids[i]; }
				else if (old != ids[i]) { m_approvedIdLines[line][i] = -2; }
			}
		}
	}
}
