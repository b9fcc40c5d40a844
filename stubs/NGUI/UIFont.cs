// Part of the NGUI stand-in: a bitmap font with no glyphs; sizes text by character count.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	static UIFont mStandIn;

	// A font for labels that were given none.
	internal static UIFont standIn
	{
		get
		{
			if (mStandIn == null) mStandIn = new GameObject("UIFont").AddComponent<UIFont>();
			return mStandIn;
		}
	}

	// Printed size relative to the font size: half an em per one-byte character, an em for the
	// rest, one unit per line. With encoding, [rrggbb] and [-] colour tags are not counted.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float maxX = 0f, x = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\n')
			{
				maxX = Mathf.Max(maxX, x);
				x = 0f;
				lines++;
				continue;
			}
			if (encoding && c == '[')
			{
				int skip = TagLength(text, i);
				if (skip > 0)
				{
					i += skip - 1;
					continue;
				}
			}
			x += c < 0x100 ? 0.5f : 1.0f;
		}
		return new Vector2(Mathf.Max(maxX, x), lines);
	}

	static int TagLength(string text, int i)
	{
		if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') return 3;
		if (i + 7 < text.Length && text[i + 7] == ']')
		{
			for (int k = 1; k < 7; k++)
			{
				if (!System.Uri.IsHexDigit(text[i + k])) return 0;
			}
			return 8;
		}
		return 0;
	}
}
