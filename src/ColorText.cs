using System.Collections.Generic;
using System.Text;

/// <summary>
/// Typing helper for NGUI-colored dialog text. ParsingText keeps the text with its color tags
/// ("[RRGGBB]" or "[RRGGBBAA]" to open, "[-]" to close); GetText(n) gives the first n characters of
/// that text, counted with the tags, where a tag reached by the count is taken whole and every color
/// still open at the cut is closed again, so the partly typed line keeps its colors.
/// </summary>
public class ColorText
{
    private string text = string.Empty;

    /// <summary>
    /// Start index and length of each color tag in text, in order.
    /// </summary>
    private List<KeyValuePair<int, int>> tags = new List<KeyValuePair<int, int>>();

    public void ParsingText(string _text)
    {
        text = (_text == null) ? string.Empty : _text;
        tags.Clear();

        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] != '[')
            {
                continue;
            }

            int length = TagLength(text, i);
            if (length > 0)
            {
                tags.Add(new KeyValuePair<int, int>(i, length));
                i += length - 1;
            }
        }
    }

    public string GetText(int _count)
    {
        if (_count >= text.Length)
        {
            return text;
        }

        StringBuilder builder = new StringBuilder();
        int openColors = 0;
        int position = 0;
        int tagIndex = 0;

        while (position < _count)
        {
            if (tagIndex < tags.Count && tags[tagIndex].Key == position)
            {
                int length = tags[tagIndex].Value;
                builder.Append(text, position, length);
                openColors += IsClose(position) ? -1 : 1;
                if (openColors < 0)
                {
                    openColors = 0;
                }
                position += length;
                tagIndex++;
                continue;
            }

            builder.Append(text[position]);
            position++;
        }

        for (int i = 0; i < openColors; i++)
        {
            builder.Append("[-]");
        }

        return builder.ToString();
    }

    private bool IsClose(int _position)
    {
        return text[_position + 1] == '-';
    }

    /// <summary>
    /// Length of the color tag starting at _start, or 0 when none starts there.
    /// </summary>
    private static int TagLength(string _text, int _start)
    {
        if (string.CompareOrdinal(_text, _start, "[-]", 0, 3) == 0)
        {
            return 3;
        }

        int end = _text.IndexOf(']', _start + 1);
        int hexLength = end - _start - 1;
        if (end < 0 || (hexLength != 6 && hexLength != 8))
        {
            return 0;
        }

        for (int i = _start + 1; i < end; i++)
        {
            if (!System.Uri.IsHexDigit(_text[i]))
            {
                return 0;
            }
        }

        return hexLength + 2;
    }
}
