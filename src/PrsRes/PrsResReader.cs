using System;
using System.Collections.Generic;
using System.Text;

namespace PrsRes
{
	/// <summary>
	/// Reads a puzzle file: text, first line "width height", then one line per row with '1' or '#'
	/// for a painted cell and '0' or '.' for a blank one. Blank lines and lines starting with ';'
	/// are skipped.
	/// </summary>
	public static class PrsResReader
	{
		public static PrsResData Read(byte[] bytes)
		{
			if (bytes == null) { throw new ArgumentNullException("bytes"); }
			string text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

			List<string> lines = new List<string>();
			foreach (string raw in text.Replace("\r", string.Empty).Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith(";")) { continue; }
				lines.Add(line);
			}
			if (lines.Count == 0) { throw new FormatException("puzzle: empty"); }

			string[] size = lines[0].Split(new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
			int width;
			int height;
			if (size.Length != 2 || !int.TryParse(size[0], out width) || !int.TryParse(size[1], out height) || width <= 0 || height <= 0)
			{
				throw new FormatException("puzzle: bad size line '" + lines[0] + "'");
			}
			if (lines.Count - 1 != height) { throw new FormatException("puzzle: " + (lines.Count - 1) + " rows for height " + height); }

			PrsResData data = new PrsResData(string.Empty, width, height);
			for (int y = 0; y < height; ++y)
			{
				string row = lines[y + 1];
				if (row.Length != width) { throw new FormatException("puzzle: row " + y + " is not " + width + " cells"); }
				for (int x = 0; x < width; ++x)
				{
					char c = row[x];
					if (c == '1' || c == '#') { data.isNuri[y][x] = true; }
					else if (c != '0' && c != '.') { throw new FormatException("puzzle: bad cell '" + c + "'"); }
				}
			}
			return data;
		}
	}
}
