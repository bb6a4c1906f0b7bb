using System.Text;

/// <summary>
/// Strips the tags out of an HTML page, leaving its text.
/// </summary>
public static class HtmlRemoval
{
	/// <summary>
	/// Drops every character from a '<' through the next '>'.
	/// </summary>
	public static string StripTagsCharArray(string source)
	{
		StringBuilder text = new StringBuilder(source.Length);
		bool inside = false;
		foreach (char c in source)
		{
			if (c == '<')
				inside = true;
			else if (c == '>')
				inside = false;
			else if (!inside)
				text.Append(c);
		}
		return text.ToString();
	}
}
