namespace PrsRes
{
	/// <summary>
	/// One puzzle: its size and answer, isNuri[y][x] true where a cell is painted.
	/// </summary>
	public class PrsResData
	{
		public string name = string.Empty;
		public int width;
		public int height;
		public bool[][] isNuri;

		public PrsResData(string name, int width, int height)
		{
			this.name = name;
			this.width = width;
			this.height = height;
			isNuri = new bool[height][];
			for (int y = 0; y < height; ++y)
			{
				isNuri[y] = new bool[width];
			}
		}
	}
}
