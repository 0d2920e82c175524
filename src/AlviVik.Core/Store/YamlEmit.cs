/*
 * Writes key/value pairs as a YAML block document. Mapping and Sequence recurse into non-empty
 * containers, with nested mappings indented two spaces. Every key and leaf goes through Scalar,
 * and strings go on to Quoted, which keeps them plain, single-quotes them or double-quotes them
 * with escapes. An empty container value is written inline as {} or [].
 */
using System.Globalization;
using System.Text;

namespace AlviVik.Core.Store;

/// <summary>
/// The note header writer, in the block style <c>yaml.safe_dump(sort_keys=False,
/// allow_unicode=True)</c> writes, so the files read the same to the Python tools and to
/// <see cref="YamlParse"/>: a string is plain unless YAML 1.1 would read it back as something
/// else (<see cref="YamlResolver.ResolvesToNonString"/>) or its characters need quotes.
/// </summary>
public static class YamlEmit
{
    public static string Document(List<YamlPair> pairs)
    {
        ArgumentNullException.ThrowIfNull(pairs);
        var output = new StringBuilder();
        // An empty document is the flow mapping {} rather than empty text.
        if (pairs.Count == 0)
            return "{}\n";
        Mapping(output, pairs, 0);
        return output.ToString();
    }

    private static void Mapping(StringBuilder output, IReadOnlyList<YamlPair> pairs, int indent, bool continuesLine = false)
    {
        foreach (var pair in pairs)
        {
            // A mapping that is a sequence item begins on the "- " line, so its first key skips
            // the indent.
            if (!continuesLine) output.Append(' ', indent);
            continuesLine = false;
            output.Append(Scalar(new YamlNode.Str(pair.Key))).Append(':');
            switch (pair.Value)
            {
                case YamlNode.Sequence { Items.Count: > 0 } sequence:
                    output.Append('\n');
                    // Sequence items stay at the key's own indent, e.g. "tags:\n- a\n- b" at
                    // indent 0.
                    Sequence(output, sequence.Items, indent);
                    break;
                case YamlNode.Mapping { Pairs.Count: > 0 } mapping:
                    output.Append('\n');
                    Mapping(output, mapping.Pairs, indent + 2);
                    break;
                default:
                    output.Append(' ').Append(Scalar(pair.Value)).Append('\n');
                    break;
            }
        }
    }

    private static void Sequence(StringBuilder output, IReadOnlyList<YamlNode> items, int indent)
    {
        foreach (var item in items)
        {
            output.Append(' ', indent).Append("- ");
            switch (item)
            {
                case YamlNode.Mapping { Pairs.Count: > 0 } mapping:
                    // The first key follows "- " and later keys align under it: "- a: 1\n  b: 2".
                    Mapping(output, mapping.Pairs, indent + 2, continuesLine: true);
                    break;
                case YamlNode.Sequence { Items.Count: > 0 } sequence:
                    output.Append('\n');
                    Sequence(output, sequence.Items, indent + 2);
                    break;
                default:
                    output.Append(Scalar(item)).Append('\n');
                    break;
            }
        }
    }

    /// <summary>
    /// Keys are wrapped as Str nodes, so values' quoting rules apply to them.
    /// </summary>
    private static string Scalar(YamlNode node) => node switch
    {
        YamlNode.Str s => Quoted(s.Value),
        YamlNode.Bool b => b.Value ? "true" : "false",
        YamlNode.Float f => FloatText(f.Value),
        YamlNode.Null => "null",
        YamlNode.Plain p => p.Value,
        YamlNode.Sequence => "[]",
        YamlNode.Mapping => "{}",
        _ => throw new InvalidOperationException(),
    };

    /// <summary>PyYAML's float: repr, with <c>.0</c> put in where an exponent form has no dot.</summary>
    private static string FloatText(double value)
    {
        var text = PythonFloat.Repr(value);
        var e = text.IndexOf('e', StringComparison.Ordinal);
        // A repr of 1e+16 becomes 1.0e+16, while 1.5e+16 passes unchanged.
        return e >= 0 && !text.Contains('.', StringComparison.Ordinal) ? text[..e] + ".0" + text[e..] : text;
    }

    private static string Quoted(string text)
    {
        if (IsPlain(text))
            return text;
        // "#1" becomes '#1', and an inner quote is doubled, so "'a" becomes '''a'.
        if (!text.EnumerateRunes().Any(NeedsEscape))
            return "'" + text.Replace("'", "''", StringComparison.Ordinal) + "'";
        var output = new StringBuilder("\"");
        foreach (var rune in text.EnumerateRunes())
        {
            var value = rune.Value;
            output.Append(value switch
            {
                '"' => "\\\"",
                '\\' => "\\\\",
                '\n' => "\\n",
                '\t' => "\\t",
                '\r' => "\\r",
                0 => "\\0",
                _ when !NeedsEscape(rune) => rune.ToString(),
                <= 0xFF => string.Create(CultureInfo.InvariantCulture, $"\\x{value:X2}"),
                <= 0xFFFF => string.Create(CultureInfo.InvariantCulture, $"\\u{value:X4}"),
                _ => string.Create(CultureInfo.InvariantCulture, $"\\U{value:X8}"),
            });
        }
        return output.Append('"').ToString();
    }

    /// <summary>
    /// Control, format, separator and surrogate runes and U+FEFF all force double quotes.
    /// </summary>
    private static bool NeedsEscape(Rune rune) =>
        Rune.GetUnicodeCategory(rune) is UnicodeCategory.Control or UnicodeCategory.Format
            or UnicodeCategory.LineSeparator or UnicodeCategory.ParagraphSeparator or UnicodeCategory.Surrogate
        || rune.Value == 0xFEFF;

    private static bool IsPlain(string text)
    {
        // Text YAML 1.1 reads as another type, such as true or 12, is quoted.
        if (text.Length == 0 || YamlResolver.ResolvesToNonString(text))
            return false;
        if (text.StartsWith("---", StringComparison.Ordinal) || text.StartsWith("...", StringComparison.Ordinal))
            return false;
        // Edge whitespace would be lost on reading, and these first characters are indicators.
        if (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[^1]) || "#,[]{}&*!|>'\"%@`".Contains(text[0]))
            return false;
        // "- a" and a lone "-" are quoted, while "-a" stays plain.
        if (text[0] is '-' or '?' or ':' && (text.Length == 1 || text[1] == ' '))
            return false;
        // A trailing colon or ": " reads as a key, and " #" starts a comment.
        if (text.EndsWith(':') || text.Contains(": ", StringComparison.Ordinal) || text.Contains(" #", StringComparison.Ordinal))
            return false;
        // A tab is a control rune, so "a\tb" is double-quoted with \t.
        return !text.EnumerateRunes().Any(r => NeedsEscape(r) || r.Value is '\t');
    }
}
