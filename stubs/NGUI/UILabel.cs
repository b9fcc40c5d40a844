// Part of the NGUI stand-in: a text widget; keeps its text and font and measures the text, draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
	}

	protected UIFont mFont;
	protected string mText = "";
	protected bool mEncoding = true;
	protected UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;

	public UIFont font
	{
		get
		{
			if (mFont == null) mFont = UIFont.standIn;
			return mFont;
		}
		set { mFont = value; }
	}

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

	public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }

	public override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText)) return Vector2.one;
			return font.CalculatePrintedSize(mText, mEncoding, mSymbols);
		}
	}
}
