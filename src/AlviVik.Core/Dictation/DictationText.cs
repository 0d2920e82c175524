using System.Text;
using AlviVik.Core.Text;

namespace AlviVik.Core.Dictation;

/// <summary>Reading what a recognizer returned: joining its segments, choosing the final text
/// over the running one, and counting words.</summary>
public static class DictationText
{
    /// <summary>Joins segments with single spaces, trimming each; what both engines return.</summary>
    public static string Join(IEnumerable<Transcript.Segment> segments) =>
        string.Join(" ",
            segments
                .Select(s => SwiftText.TrimWhitespaceAndNewlines(s.Text))
                .Where(t => t.Length > 0));

    /// <summary>The final result's trimmed text, or the running text where it is blank.</summary>
    public static string Choose(string final, string running)
    {
        string trimmedFinal = SwiftText.TrimWhitespaceAndNewlines(final);
        // Final wins only when it is non-blank after trimming: final "  " with running " so far "
        // gives "so far". Both blank gives "".
        return trimmedFinal.Length > 0
            ? trimmedFinal
            : SwiftText.TrimWhitespaceAndNewlines(running);
    }

    /// <summary>Counts words: tokens of letters and digits (punctuation-only strings count 0).</summary>
    public static int WordCount(string text)
    {
        ArgumentNullException.ThrowIfNull(text);
        int count = 0;
        // inToken marks a run of non-whitespace, and tokenHasWord lets that run count at most
        // once.
        bool inToken = false, tokenHasWord = false;
        foreach (string character in SwiftText.Characters(text))
        {
            if (IsWhitespace(character))
            {
                inToken = false;
                continue;
            }
            if (!inToken)
            {
                inToken = true;
                tokenHasWord = false;
            }
            // A token counts on its first letter or number: "hello, world!" is 2, "e-mail" and
            // "3.14" are 1 each, "-- ..." is 0.
            if (!tokenHasWord && (IsLetter(character) || SwiftText.IsNumber(character)))
            {
                tokenHasWord = true;
                count++;
            }
        }
        return count;
    }

    // The Unicode White_Space set, as Swift's Character.isWhitespace reads it.
    internal static bool IsWhitespace(string character) =>
        character.Length != 0
        && Rune.GetRuneAt(character, 0).Value is
            (>= 0x09 and <= 0x0D)   // TAB..CR
            or 0x20                 // SPACE
            or 0x85                 // NEL
            or 0xA0                 // NBSP
            or 0x1680               // OGHAM SPACE MARK
            or (>= 0x2000 and <= 0x200A)
            or 0x2028 or 0x2029     // LS, PS
            or 0x202F or 0x205F
            or 0x3000;

    // Everything Unicode calls a letter, all five letter categories including modifier,
    // and letter numbers.
    internal static bool IsLetter(string character) =>
        character.Length != 0
        && Rune.GetUnicodeCategory(Rune.GetRuneAt(character, 0)) is
            System.Globalization.UnicodeCategory.UppercaseLetter
            or System.Globalization.UnicodeCategory.LowercaseLetter
            or System.Globalization.UnicodeCategory.TitlecaseLetter
            or System.Globalization.UnicodeCategory.ModifierLetter
            or System.Globalization.UnicodeCategory.OtherLetter
            or System.Globalization.UnicodeCategory.LetterNumber;
}
