using System.Globalization;
using System.Text;
using AlviVik.Core.Store;
using AlviVik.Core.Text;

namespace AlviVik.Core.Transcript;

/// <summary>
/// One alias: the transcript text the model hears and the canonical written form it should become.
/// </summary>
public readonly record struct VocabularyReplacement(string Original, string Replacement);

/// <summary>
/// Alias replacement in finished transcripts. Each entry's exact spoken forms become its written form.
/// <para>Matching ignores case and trims surrounding punctuation. Surrounding punctuation survives
/// the replacement, so a sentence end or a trailing comma do not defeat the match.</para>
/// </summary>
public static class VocabularyAliases
{
    /// <summary>
    /// Every (entry, alias) pair as a ready-to-apply replacement, in the order of
    /// <paramref name="terms"/>: among aliases of equal length, the first one given wins an overlap.
    /// </summary>
    public static List<VocabularyReplacement> AliasReplacements(IEnumerable<VocabularyTerm> terms)
    {
        ArgumentNullException.ThrowIfNull(terms);
        // An entry with no aliases contributes nothing. Entry order is kept because the stable
        // sort in Apply relies on it.
        return terms.SelectMany(t => t.Aliases.Select(a => new VocabularyReplacement(a, t.Text))).ToList();
    }

    /// <summary>
    /// Applies the replacements to segments.
    /// <para>Returns the replaced segments and the canonical written forms that fired, each once, in the
    /// order they first fired.</para>
    /// <para>Longest phrase first, so a multi-word alias wins over a shorter one it overlaps.
    /// A match keeps its first word's start and its last word's end.</para>
    /// </summary>
    public static (List<Segment> Segments, List<string> Fired) Apply(
        IReadOnlyList<VocabularyReplacement> aliases, IReadOnlyList<Segment> segments)
    {
        ArgumentNullException.ThrowIfNull(aliases);
        ArgumentNullException.ThrowIfNull(segments);

        var phrases = new List<Phrase>();
        foreach (var a in aliases)
        {
            // Words that normalize to empty, such as a lone dash, are dropped, so an alias made
            // only of punctuation yields no phrase at all.
            var words = Vocabulary.SplitOnCharacter(a.Original, " ")
                .Select(Normalized).Where(w => w.Length > 0).ToList();
            if (words.Count > 0) phrases.Add(new Phrase(words, a.Replacement));
        }
        // With no usable phrase, the result is a copy of the segments and nothing fired.
        if (phrases.Count == 0) return (segments.ToList(), []);

        // OrderByDescending is stable, so among phrases of equal length the alias given first is
        // tried first.
        var byLength = phrases.OrderByDescending(p => p.Words.Count).ToList();
        // Each segment is compared as a whole against one alias word, so a phrase of n words needs
        // n consecutive segments.
        var normalizedTexts = segments.Select(s => Normalized(s.Text)).ToList();
        var result = new List<Segment>();
        var fired = new List<string>();
        int i = 0;
        while (i < segments.Count)
        {
            int at = i;
            // The bound check comes before indexing. Matching is greedy at the current position
            // and never backtracks.
            var hit = byLength.FirstOrDefault(p =>
                at + p.Words.Count <= segments.Count
                && p.Words.Select((w, k) => string.Equals(normalizedTexts[at + k], w, StringComparison.Ordinal))
                         .All(m => m));
            if (hit is null)
            {
                result.Add(segments[i]);
                i++;
            }
            else
            {
                var first = segments[i];
                var last = segments[i + hit.Words.Count - 1];
                // For example, the alias "open ai" written "OpenAI" turns the segments "(open" and
                // "ai)." into "(OpenAI).", spanning the first segment's start to the last
                // segment's end.
                result.Add(new Segment(LeadingPunctuation(first.Text) + hit.Written + TrailingPunctuation(last.Text),
                    first.Start, last.End));
                // Forms that differ only in Unicode composition are reported once.
                if (!fired.Any(a => CanonicallyEqual(a, hit.Written))) fired.Add(hit.Written);
                // Matched segments are consumed, so no later phrase can reuse them.
                i += hit.Words.Count;
            }
        }
        return (result, fired);
    }

    /// <summary>
    /// Whole-transcript convenience for callers with no segment structure.
    /// </summary>
    public static string ApplyToText(IReadOnlyList<VocabularyReplacement> aliases, string text)
    {
        ArgumentNullException.ThrowIfNull(aliases);
        ArgumentNullException.ThrowIfNull(text);
        if (aliases.Count == 0) return text;
        // Each whitespace-separated word becomes a segment with zero times, so only the text of
        // the result matters.
        var pseudo = SplitOnWhitespace(text).Select(w => new Segment(w, 0, 0)).ToList();
        var (segments, fired) = Apply(aliases, pseudo);
        // When nothing fired, the original text comes back untouched. Otherwise runs of whitespace
        // collapse to single spaces.
        return fired.Count == 0 ? text : string.Join(" ", segments.Select(s => s.Text));
    }

    /// <summary>
    /// Aliases both live channels. Each channel is independent, so an alias cannot cross the mic/system
    /// boundary.
    /// </summary>
    public static (List<Segment> Mic, List<Segment> System) ApplyToLive(
        IReadOnlyList<VocabularyReplacement> aliases,
        IReadOnlyList<Segment> micSegments,
        IReadOnlyList<Segment> systemSegments)
    {
        ArgumentNullException.ThrowIfNull(aliases);
        ArgumentNullException.ThrowIfNull(micSegments);
        ArgumentNullException.ThrowIfNull(systemSegments);
        if (aliases.Count == 0) return (micSegments.ToList(), systemSegments.ToList());
        return (Apply(aliases, micSegments).Segments, Apply(aliases, systemSegments).Segments);
    }

    // Trimmed of non-alphanumerics at both ends, lowercased and composed: the form both sides compare in.
    internal static string Normalized(string word)
    {
        // Runes keep surrogate pairs whole while trimming.
        var runes = word.EnumerateRunes().ToArray();
        int start = 0, end = runes.Length;
        while (start < end && !IsAlphanumeric(runes[start])) start++;
        while (end > start && !IsAlphanumeric(runes[end - 1])) end--;
        return SwiftText.Lowercased(SwiftText.Join(runes.AsSpan(start, end - start)))
            .Normalize(NormalizationForm.FormC);
    }

    private static bool IsAlphanumeric(Rune r)
    {
        var category = Rune.GetUnicodeCategory(r);
        // Marks count as alphanumeric, so a trailing combining accent is not trimmed off its
        // letter.
        return category is UnicodeCategory.UppercaseLetter or UnicodeCategory.LowercaseLetter
            or UnicodeCategory.TitlecaseLetter or UnicodeCategory.ModifierLetter
            or UnicodeCategory.OtherLetter or UnicodeCategory.NonSpacingMark
            or UnicodeCategory.SpacingCombiningMark or UnicodeCategory.EnclosingMark
            or UnicodeCategory.DecimalDigitNumber or UnicodeCategory.LetterNumber
            or UnicodeCategory.OtherNumber;
    }

    private static bool IsWordCharacter(string character)
    {
        // Only the first rune of a grapheme is checked, so a letter followed by combining marks
        // counts as one word character.
        return Rune.IsLetter(Rune.GetRuneAt(character, 0)) || SwiftText.IsNumber(character);
    }

    private static string LeadingPunctuation(string word) =>
        string.Concat(SwiftText.Characters(word).TakeWhile(c => !IsWordCharacter(c)));

    private static string TrailingPunctuation(string word)
    {
        var elements = SwiftText.Characters(word);
        int end = elements.Length;
        while (end > 0 && !IsWordCharacter(elements[end - 1])) end--;
        return string.Concat(elements[end..]);
    }

    private static List<string> SplitOnWhitespace(string text)
    {
        var result = new List<string>();
        var current = new StringBuilder();
        foreach (var ch in SwiftText.Characters(text))
        {
            // Whitespace is judged by the first rune of each grapheme, so a grapheme never splits.
            if (IsWhiteSpace(Rune.GetRuneAt(ch, 0).Value))
            {
                if (current.Length > 0) result.Add(current.ToString());
                current.Clear();
            }
            else current.Append(ch);
        }
        if (current.Length > 0) result.Add(current.ToString());
        return result;
    }

    /// <summary>
    /// This is the Unicode White_Space set. Zero-width space is not in it and does not split words.
    /// </summary>
    private static bool IsWhiteSpace(int cp) => cp switch
    {
        (>= 0x09 and <= 0x0D) or 0x20 or 0x85 or 0xA0 or 0x1680 or
            (>= 0x2000 and <= 0x200A) or 0x2028 or 0x2029 or 0x202F or 0x205F or 0x3000 => true,
        _ => false,
    };

    private static bool CanonicallyEqual(string a, string b) =>
        string.Equals(a.Normalize(NormalizationForm.FormC), b.Normalize(NormalizationForm.FormC),
            StringComparison.Ordinal);

    private sealed record Phrase(List<string> Words, string Written);
}
