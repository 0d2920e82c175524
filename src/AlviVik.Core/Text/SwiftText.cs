using System.Globalization;
using System.Text;

namespace AlviVik.Core.Text;

/// <summary>
/// String operations with Swift's meaning, so the ported rules give the answers the Swift
/// app gives: a character is a grapheme cluster, equality is canonical equivalence, and
/// whitespace is Unicode's. Plain statics, so <c>using static</c> reaches them; the
/// extension twins are in <see cref="SwiftTextExtensions"/>.
/// </summary>
public static class SwiftText
{
    /// <summary>Swift's <c>lowercased()</c>: locale-independent.</summary>
    public static string Lowercased(string text) => text.ToLowerInvariant();

    /// <summary><c>trimmingCharacters(in: .whitespaces)</c>: newlines stay.</summary>
    public static string TrimWhitespace(string text) => Trim(text, IsWhitespace);

    /// <summary><c>trimmingCharacters(in: .whitespacesAndNewlines)</c>.</summary>
    public static string TrimWhitespaceAndNewlines(string text) => Trim(text, IsWhitespaceOrNewline);

    /// <summary>
    /// This compares ordinally, unlike SameCharacter, so precomposed and decomposed é do not match
    /// here.
    /// </summary>
    public static bool HasPrefix(string text, string prefix) => text.StartsWith(prefix, StringComparison.Ordinal);

    public static bool HasSuffix(string text, string suffix) => text.EndsWith(suffix, StringComparison.Ordinal);

    /// <summary>The grapheme clusters, Swift's <c>Array(string)</c>.</summary>
    public static string[] Characters(string text)
    {
        var characters = new List<string>();
        var elements = StringInfo.GetTextElementEnumerator(text);
        while (elements.MoveNext())
        {
            characters.Add(elements.GetTextElement());
        }
        return characters.ToArray();
    }

    public static int CharacterCount(string text) => new StringInfo(text).LengthInTextElements;

    /// <summary>
    /// Swift's <c>==</c>: canonical equivalence. Throws <see cref="ArgumentException"/> for text
    /// that can't be normalised (a lone surrogate).
    /// </summary>
    public static bool SameCharacter(string? a, string? b)
    {
        if (a is null || b is null)
        {
            // Two nulls are equal, but a null and a string never are.
            return a is null && b is null;
        }
        // Both sides go to NFC, so U+00E9 equals "e" followed by U+0301.
        return string.Equals(a.Normalize(NormalizationForm.FormC), b.Normalize(NormalizationForm.FormC), StringComparison.Ordinal);
    }

    /// <summary>The UTF-16 index of the first character equal to <paramref name="character"/>, or -1.</summary>
    public static int IndexOfCharacter(string text, string character)
    {
        var elements = StringInfo.GetTextElementEnumerator(text);
        while (elements.MoveNext())
        {
            if (SameCharacter(elements.GetTextElement(), character))
            {
                // ElementIndex is a UTF-16 offset into text, usable with Substring.
                return elements.ElementIndex;
            }
        }
        return -1;
    }

    /// <summary>
    /// This needs exactly one UTF-16 unit, so a digit followed by a combining mark is not a digit
    /// here.
    /// </summary>
    public static bool IsAsciiDigit(string character) => character.Length == 1 && char.IsAsciiDigit(character[0]);

    /// <summary>Swift's <c>Character.isNumber</c>: the first scalar is numeric.</summary>
    public static bool IsNumber(string character) =>
        character.Length > 0 && Rune.TryGetRuneAt(character, 0, out var rune) && Rune.IsNumber(rune);

    /// <summary>Membership in <c>CharacterSet.whitespacesAndNewlines</c>.</summary>
    public static bool IsWhitespaceOrNewline(Rune rune) =>
        Rune.GetUnicodeCategory(rune) is UnicodeCategory.SpaceSeparator or UnicodeCategory.LineSeparator
            or UnicodeCategory.ParagraphSeparator
        || rune.Value is >= 0x09 and <= 0x0D or 0x85;

    public static string? LastCharacter(string text)
    {
        var characters = Characters(text);
        // Empty text gives null.
        return characters.Length == 0 ? null : characters[^1];
    }

    public static string Join(ReadOnlySpan<Rune> runes)
    {
        var builder = new StringBuilder();
        foreach (var rune in runes)
        {
            builder.Append(rune.ToString());
        }
        return builder.ToString();
    }

    /// <summary>Swift's <c>&lt;</c> on strings: scalar order of the canonical form.</summary>
    public static int Compare(string a, string b) =>
        Store.Utf8Order.Compare(a.Normalize(NormalizationForm.FormC), b.Normalize(NormalizationForm.FormC));

    /// <summary>
    /// Tab is the only control counted, so a newline is kept.
    /// </summary>
    private static bool IsWhitespace(Rune rune) =>
        Rune.GetUnicodeCategory(rune) == UnicodeCategory.SpaceSeparator || rune.Value == 0x09;

    /// <summary>
    /// This works on runes so a surrogate pair is never split. Text that is all trimmable gives "".
    /// </summary>
    internal static string Trim(string text, Func<Rune, bool> trimmed)
    {
        var runes = text.EnumerateRunes().ToArray();
        int start = 0, end = runes.Length;
        while (start < end && trimmed(runes[start])) start++;
        while (end > start && trimmed(runes[end - 1])) end--;
        return Join(runes.AsSpan(start, end - start));
    }
}

/// <summary>The <see cref="SwiftText"/> operations as extensions on <see cref="string"/>.</summary>
public static class SwiftTextExtensions
{
    public static string Lowercased(this string text) => SwiftText.Lowercased(text);

    public static string TrimWhitespace(this string text) => SwiftText.TrimWhitespace(text);

    public static string TrimWhitespaceAndNewlines(this string text) => SwiftText.TrimWhitespaceAndNewlines(text);

    public static bool HasPrefix(this string text, string prefix) => SwiftText.HasPrefix(text, prefix);

    public static bool HasSuffix(this string text, string suffix) => SwiftText.HasSuffix(text, suffix);

    public static string[] Characters(this string text) => SwiftText.Characters(text);

    public static bool SameCharacter(this string? a, string? b) => SwiftText.SameCharacter(a, b);

    public static bool IsAsciiDigit(this string character) => SwiftText.IsAsciiDigit(character);
}
