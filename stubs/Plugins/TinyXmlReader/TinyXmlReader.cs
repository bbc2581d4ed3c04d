// Stands in for TinyXmlReader, the small forward-only XML reader script from the Unify community wiki.
using System;

/// <summary>
/// Reads an XML string tag by tag: no attributes, no entities. Comments and declarations are skipped.
/// </summary>
public class TinyXmlReader
{
	private readonly string xml;
	private int pos;

	public string tagName = "";
	public string content = "";
	public bool isOpeningTag;

	public TinyXmlReader(string xml)
	{
		this.xml = xml ?? "";
	}

	/// <summary>Moves to the next tag; false at the end of the text.</summary>
	public bool Read()
	{
		while (true)
		{
			int start = xml.IndexOf('<', pos);
			if (start < 0)
			{
				pos = xml.Length;
				return false;
			}
			if (string.CompareOrdinal(xml, start, "<!--", 0, 4) == 0)
			{
				int endComment = xml.IndexOf("-->", start + 4, StringComparison.Ordinal);
				pos = endComment < 0 ? xml.Length : endComment + 3;
				continue;
			}
			int end = xml.IndexOf('>', start);
			if (end < 0)
			{
				pos = xml.Length;
				return false;
			}
			pos = end + 1;
			if (xml[start + 1] == '?' || xml[start + 1] == '!')
				continue;

			isOpeningTag = xml[start + 1] != '/';
			string inner = xml.Substring(isOpeningTag ? start + 1 : start + 2, end - start - (isOpeningTag ? 1 : 2)).Trim();
			int space = inner.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
			tagName = space < 0 ? inner : inner.Substring(0, space);

			int next = xml.IndexOf('<', pos);
			content = isOpeningTag ? xml.Substring(pos, (next < 0 ? xml.Length : next) - pos).Trim() : "";
			return true;
		}
	}

	/// <summary>Moves to the next tag; false at the closing tag endTag or at the end of the text.</summary>
	public bool Read(string endTag)
	{
		if (!Read())
			return false;
		return isOpeningTag || tagName != endTag;
	}
}
