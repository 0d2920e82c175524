/*
 * Reproduces Python's string spellings: Repr walks the text rune by rune, picking a quote and an
 * escape per rune with IsPrintable's help, ListRepr joins Repr results, and Strip trims IsSpace
 * runes through SwiftText.Trim.
 */
using System.Globalization;
using System.Text;

namespace AlviVik.Core.Text;

/// <summary>
/// Python's spelling of strings, for the messages and rules ported from the Python store:
/// <c>repr()</c>, a list's repr, <c>str.strip()</c> and <c>str.isspace()</c>.
/// </summary>
public static class PythonText
{
    /// <summary><c>repr(s)</c>: single quotes unless the text holds one and no double quote.</summary>
    public static string Repr(string? text)
    {
        // Null is spelled None, without quotes.
        if (text is null)
        {
            return "None";
        }
        // it's gives "it's"; with both quote kinds present, single quotes stay and inner ones are
        // escaped.
        char quote = text.Contains('\'') && !text.Contains('"') ? '"' : '\'';
        var builder = new StringBuilder().Append(quote);
        foreach (var rune in text.EnumerateRunes())
        {
            int v = rune.Value;
            // Only the chosen quote and backslash get a backslash; the other quote is written raw.
            if (v == quote || v == '\\') builder.Append('\\').Append((char)v);
            else if (v == '\n') builder.Append("\\n");
            else if (v == '\r') builder.Append("\\r");
            else if (v == '\t') builder.Append("\\t");
            else if (IsPrintable(rune)) builder.Append(rune.ToString());
            else if (v <= 0xFF) builder.Append(CultureInfo.InvariantCulture, $"\\x{v:x2}");
            else if (v <= 0xFFFF) builder.Append(CultureInfo.InvariantCulture, $"\\u{v:x4}");
            else builder.Append(CultureInfo.InvariantCulture, $"\\U{v:x8}");
        }
        return builder.Append(quote).ToString();
    }

    /// <summary><c>repr(list)</c> of strings: <c>['a', 'b']</c>.</summary>
    public static string ListRepr(IEnumerable<string> items) => "[" + string.Join(", ", items.Select(Repr)) + "]";

    /// <summary><c>str.strip()</c>.</summary>
    public static string Strip(string text) => SwiftText.Trim(text, rune => IsSpace(rune.Value));

    /// <summary><c>str.isspace()</c> for one code point.</summary>
    public static bool IsSpace(int codePoint) => codePoint switch
    {
        >= 0x09 and <= 0x0D or >= 0x1C and <= 0x20 or 0x85 or 0xA0 or 0x1680 => true,
        >= 0x2000 and <= 0x200A or 0x2028 or 0x2029 or 0x202F or 0x205F or 0x3000 => true,
        _ => false,
    };

    private static bool IsPrintable(Rune rune)
    {
        if (rune.Value == ' ')
        {
            return true;
        }
        return Rune.GetUnicodeCategory(rune) switch
        {
            UnicodeCategory.Control or UnicodeCategory.Format or UnicodeCategory.Surrogate
                or UnicodeCategory.PrivateUse or UnicodeCategory.OtherNotAssigned
                or UnicodeCategory.LineSeparator or UnicodeCategory.ParagraphSeparator
                or UnicodeCategory.SpaceSeparator => false,
            _ => true,
        };
    }
}
