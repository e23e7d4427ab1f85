/*
 * Turns backslash escapes for n, t, r, backslash and both quote kinds into their characters; null
 * or backslash-free text is returned as is.
 */
using System.Text;

public static class Stringx
{
	public static string InterpretEscapeStrings(this string text)
	{
		if(text == null || text.IndexOf('\\') < 0)
		{
			return text;
		}

		StringBuilder result = new StringBuilder(text.Length);
		for(int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if(c == '\\' && i + 1 < text.Length)
			{
				switch(text[++i])
				{
				case 'n': c = '\n'; break;
				case 't': c = '\t'; break;
				case 'r': c = '\r'; break;
				case '\\': c = '\\'; break;
				case '"': c = '"'; break;
				case '\'': c = '\''; break;
				// Unknown escapes keep their backslash, so \q stays \q.
				default: result.Append('\\'); c = text[i]; break;
				}
			}
			result.Append(c);
		}

		return result.ToString();
	}
}
