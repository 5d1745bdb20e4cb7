using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

// Lines of text with fields: a word such as "&object=2" is a meta element (here: the object at index 2 of objects).
// ParseElements gives a line's leading whitespace one character per element, then its text and meta elements.
[Serializable]
public class TextWithFields
{
    public string[] lines = new string[0];
    public UnityEngine.Object[] objects = new UnityEngine.Object[0];

    static readonly Regex meta = new Regex(@"(?<!\S)(&[^\s=]+=\S*)");

    public static IEnumerable<string> ParseElements(string line)
    {
        int i = 0;
        while (i < line.Length && char.IsWhiteSpace(line[i]))
            yield return line[i++].ToString();
        foreach (string elem in meta.Split(line.Substring(i)))
            if (elem.Length > 0)
                yield return elem;
    }

    public static bool IsMeta(string elem)
    {
        return elem.Length > 1 && elem[0] == '&' && elem.IndexOf('=') > 1;
    }

    public static bool IsTag(string elem, string tag)
    {
        return elem.StartsWith(tag, StringComparison.Ordinal);
    }

    // Leaves the data after the tag in data and returns the tag ("&object=").
    public static string TagAndData(ref string data)
    {
        int start = data.IndexOf('=') + 1;
        string tag = data.Substring(0, start);
        data = data.Substring(start);
        return tag;
    }
}
