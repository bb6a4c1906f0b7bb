// Stands in for the Unity engine: a UI label; plain data.
using System;

namespace UnityEngine.UI
{
	/// <summary>
	/// A label: the text and how it would be laid out. Its preferred width is estimated from
	/// the text's length and the font size.
	/// </summary>
	public class Text : Graphic
	{
		public virtual string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public int resizeTextMaxSize { get; set; } = 40;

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
	}
}
