namespace Analize
{
	/// <summary>
	/// Half-open range [start, end) of cells or of hint numbers.
	/// </summary>
	public class Range
	{
		public int start;
		public int end;

		public Range(int start, int end)
		{
			this.start = start;
			this.end = end;
		}

		public Range(Range range)
		{
			start = range.start;
			end = range.end;
		}

		public int num
		{
			get { return end - start; }
		}
	}
}
