// Stands in for the Unity engine: a UI label; plain data.
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
	}

	public enum FontStyle
	{
		Normal, Bold, Italic, BoldAndItalic,
	}

	public enum HorizontalWrapMode
	{
		Wrap, Overflow,
	}

	public enum VerticalWrapMode
	{
		Truncate, Overflow,
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// A label: the text and how it would be laid out. Its preferred size is estimated from
	/// the text's length and the font size.
	/// </summary>
	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool supportRichText { get; set; } = true;
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;
		public float lineSpacing { get; set; } = 1f;
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }

		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in (text ?? string.Empty).Split('\n'))
					longest = Math.Max(longest, line.Length);
				return longest * fontSize * 0.5f;
			}
		}

		public virtual float preferredHeight
		{
			get { return (text ?? string.Empty).Split('\n').Length * fontSize * lineSpacing; }
		}
	}
}
