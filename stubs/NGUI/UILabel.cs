// Stand-in for NGUI: a label holds its text; the printed size is estimated from the text length and font size.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	static readonly Regex symbols = new Regex(@"\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[bisu]|/?sub|/?sup|c|/c|/?url(?:=[^\]]*)?)\]");

	[SerializeField] string mText = "";
	public int fontSize = 16;
	public int maxLineCount = 0;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public bool supportEncoding = true;
	public Color effectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; MarkAsChanged(); } }

	// Glyphs are taken as half the font size wide and one font size high; text wraps at the
	// widget width unless the label resizes freely, which then takes the printed size.
	public Vector2 printedSize
	{
		get
		{
			string s = supportEncoding ? symbols.Replace(mText, "") : mText;
			float charWidth = fontSize * 0.5f, widest = 0f;
			int lines = 0;
			foreach (string line in s.Split('\n'))
			{
				float w = line.Length * charWidth;
				if (overflowMethod != Overflow.ResizeFreely && w > mWidth)
				{
					lines += Mathf.CeilToInt(w / mWidth);
					w = mWidth;
				}
				else lines++;
				widest = Mathf.Max(widest, w);
			}
			if (maxLineCount > 0) lines = Mathf.Min(lines, maxLineCount);
			Vector2 size = new Vector2(widest, lines * fontSize);
			if (overflowMethod == Overflow.ResizeFreely) width = Mathf.CeilToInt(size.x);
			if (overflowMethod == Overflow.ResizeFreely || overflowMethod == Overflow.ResizeHeight) height = Mathf.CeilToInt(size.y);
			return size;
		}
	}
}
