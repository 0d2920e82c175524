using System.Text;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>
/// One dictation term and the mishearings a learner noted for it.
/// </summary>
public sealed record VocabularyTerm(string Text, IReadOnlyList<string> Aliases)
{
    /// <summary>
    /// Aliases are compared element by element; a record's default would compare the list
    /// references.
    /// </summary>
    public bool Equals(VocabularyTerm? other) =>
        other is not null && Text == other.Text && Aliases.SequenceEqual(other.Aliases);

    /// <summary>
    /// This hashes Text alone, which equal terms always share, so it stays consistent with Equals.
    /// </summary>
    public override int GetHashCode() => Text.GetHashCode(StringComparison.Ordinal);
}

/// <summary>
/// The user's vocabulary: the terms a dictation client should know, and the mishearings
/// noted for each, from <c>vocabulary.md</c>.
/// </summary>
public static class Vocabulary
{
    public const string FileName = "vocabulary.md";

    /// <summary>
    /// The shortest term, in characters, that <see cref="Parse"/> returns by default.
    /// </summary>
    public const int SoundMatchMinimumLength = 3;

    /// <summary>
    /// Parses <c>vocabulary.md</c> outside fenced blocks: each bullet (<c>- </c> or <c>* </c>) is a term,
    /// and the text after its first colon is a comma-separated list of mishearings. A term shorter than
    /// <paramref name="minimumLength"/> characters is skipped, and so is a repeat of an earlier term;
    /// the first occurrence wins.
    /// </summary>
    public static List<VocabularyTerm> Parse(string markdown, int minimumLength = SoundMatchMinimumLength)
    {
        ArgumentNullException.ThrowIfNull(markdown);
        var terms = new List<VocabularyTerm>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        var inFence = false;
        foreach (var rawLine in SplitLines(markdown))
        {
            var line = SwiftText.TrimWhitespace(rawLine);
            // Any line opening with ``` or ~~~ toggles the fence, whichever marker opened it. An
            // unclosed fence hides the rest of the file.
            if (SwiftText.HasPrefix(line, "```") || SwiftText.HasPrefix(line, "~~~"))
            {
                inFence = !inFence;
                continue;
            }
            if (inFence) continue;
            // The line is already trimmed, so indented bullets count, but a marker without a
            // following space does not.
            if (!SwiftText.HasPrefix(line, "- ") && !SwiftText.HasPrefix(line, "* ")) continue;
            var item = SwiftText.TrimWhitespace(line[2..]);
            if (item.Length == 0) continue;

            string text;
            var aliases = new List<string>();
            // The first colon splits term from aliases.
            var colon = SwiftText.IndexOfCharacter(item, ":");
            if (colon >= 0)
            {
                text = SwiftText.TrimWhitespace(item[..colon]);
                aliases = SplitOnCharacter(item[(colon + 1)..], ",")
                    .Select(SwiftText.TrimWhitespace)
                    .Where(alias => alias.Length > 0)
                    .ToList();
            }
            else
            {
                text = item;
            }
            if (SwiftText.CharacterCount(text) < minimumLength) continue;
            // This is reached only when minimumLength is zero or less; an empty term is still
            // dropped.
            if (text.Length == 0) continue;
            // Keys fold case and canonical decomposition, so "Café" after "café" is dropped and
            // the first spelling is kept.
            if (!seen.Add(CanonicalKey(text))) continue;
            terms.Add(new VocabularyTerm(text, aliases));
        }
        return terms;
    }

    /// <summary>
    /// The folding the duplicate check runs on, shared with <see cref="VocabularyEdit"/> so
    /// the two can never disagree about whether a word is already in the file.
    /// </summary>
    internal static string CanonicalKey(string text) =>
        SwiftText.Lowercased(text).Normalize(NormalizationForm.FormD);

    /// <summary>
    /// Splits like Swift's single-character <c>split(separator:)</c>: empty pieces are dropped.
    /// Shared with <see cref="VocabularyEdit"/> so both carve up a line one way.
    /// </summary>
    internal static List<string> SplitOnCharacter(string text, string separator)
    {
        var pieces = new List<string>();
        var piece = new StringBuilder();
        foreach (var character in SwiftText.Characters(text))
        {
            if (SwiftText.SameCharacter(character, separator))
            {
                // Empty pieces are dropped: "a,,b," yields "a" and "b".
                if (piece.Length > 0) pieces.Add(piece.ToString());
                piece.Clear();
            }
            else
            {
                piece.Append(character);
            }
        }
        if (piece.Length > 0) pieces.Add(piece.ToString());
        return pieces;
    }

    /// <summary>
    /// Lines carved at LF, CR, CRLF, NEL, VT, FF, LS and PS; empty lines are skipped.
    /// </summary>
    private static IEnumerable<string> SplitLines(string text)
    {
        int start = 0;
        for (int i = 0; i < text.Length; i++)
        {
            var ch = text[i];
            if (ch is not ('\n' or '\r' or '\v' or '\f'
                or '\u0085' or '\u2028' or '\u2029'))
                continue;
            if (i > start) yield return text[start..i];
            // CRLF is one break; skipping the LF keeps it from ending a second, empty line.
            if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i += 1;
            start = i + 1;
        }
        if (start < text.Length) yield return text[start..];
    }

    /// <summary>
    /// The shipped vocabulary file.
    /// </summary>
    public static string Template { get; } = StoreReadme.LoadResource("VocabularyTemplate.md");
}

/// <summary>
/// Edits to <c>vocabulary.md</c>, made on the file's lines so everything else in it stays as written.
/// </summary>
public static class VocabularyEdit
{
    private const string SectionHeading = "## your terms";
    private const string ArrowProblem = "Use ⌘↩ to add a replacement.";

    /// <summary>The document as its lines, split at '\n'; <see cref="Join"/> round-trips it.</summary>
    private static List<string> Split(string markdown)
    {
        // Splitting at LF only leaves any CR on its line, where Items records it as LineEnding. A
        // trailing newline becomes a final empty string.
        return markdown.Split('\n').ToList();
    }

    private static string Join(List<string> lines)
    {
        return string.Join("\n", lines);
    }

    private static bool IsFence(string line) =>
        SwiftText.HasPrefix(line, "```") || SwiftText.HasPrefix(line, "~~~");

    /// <summary>Every bullet outside a fence, with the index of its line.</summary>
    private static List<Item> Items(List<string> lines)
    {
        var items = new List<Item>();
        var inFence = false;
        for (var index = 0; index < lines.Count; index++)
        {
            var raw = lines[index];
            // Newlines are trimmed too, so a line's CR never reaches the term text.
            var line = SwiftText.TrimWhitespaceAndNewlines(raw);
            if (IsFence(line))
            {
                inFence = !inFence;
                continue;
            }
            if (inFence) continue;
            if (!SwiftText.HasPrefix(line, "- ") && !SwiftText.HasPrefix(line, "* ")) continue;
            var item = SwiftText.TrimWhitespace(line[2..]);
            // No minimum length applies here, unlike Parse, so edits also find terms too short to
            // be listed.
            if (item.Length == 0) continue;
            string text;
            var aliases = new List<string>();
            var colon = SwiftText.IndexOfCharacter(item, ":");
            if (colon >= 0)
            {
                text = SwiftText.TrimWhitespace(item[..colon]);
                aliases = Vocabulary.SplitOnCharacter(item[(colon + 1)..], ",")
                    .Select(SwiftText.TrimWhitespace)
                    .Where(a => a.Length > 0)
                    .ToList();
            }
            else
            {
                text = item;
            }
            if (text.Length == 0) continue;
            items.Add(new Item(
                Index: index,
                Indent: string.Concat(SwiftText.Characters(raw).TakeWhile(c => c == " " || c == "\t")),
                Bullet: line[..1],
                Text: text,
                Aliases: aliases,
                LineEnding: SwiftText.HasSuffix(raw, "\r") ? "\r" : ""));
        }
        return items;
    }

    private static string Line(Item item, IEnumerable<string> aliases)
    {
        var aliasList = aliases.ToList();
        var line = new System.Text.StringBuilder(item.Indent + item.Bullet + " " + item.Text);
        // Aliases are rewritten after ": " and joined by ", ", so a rebuilt bullet loses its
        // original alias spacing. With no aliases left, the colon goes too.
        if (aliasList.Count > 0) line.Append(": ").Append(string.Join(", ", aliasList));
        return line.Append(item.LineEnding).ToString();
    }

    private static bool Same(string a, string b) =>
        string.Equals(Vocabulary.CanonicalKey(SwiftText.TrimWhitespace(a)), Vocabulary.CanonicalKey(SwiftText.TrimWhitespace(b)), StringComparison.Ordinal);

    /// <summary>
    /// Whether a trimmed markdown line is <see cref="SectionHeading"/>, compared in its folded form.
    /// </summary>
    private static bool IsSectionHeading(string line)
    {
        // CanonicalKey lowercases, so "## Your Terms" matches, but spacing inside the heading must
        // be exact.
        return string.Equals(Vocabulary.CanonicalKey(line), SectionHeading, StringComparison.Ordinal);
    }

    private static int InsertionIndex(List<string> lines, List<Item> items)
    {
        int heading;
        var inFence = false;
        int? headingIndex = null;
        for (var index = 0; index < lines.Count; index++)
        {
            var line = SwiftText.TrimWhitespaceAndNewlines(lines[index]);
            if (IsFence(line))
            {
                inFence = !inFence;
                continue;
            }
            if (inFence) continue;
            if (IsSectionHeading(line))
            {
                headingIndex = index;
                break;
            }
        }
        if (headingIndex is int h)
        {
            heading = h;
        }
        else
        {
            // Without the heading the line goes at the end, before a final empty string, so the
            // file keeps its trailing newline.
            return lines.Count > 0 && lines[^1].Length == 0 ? lines.Count - 1 : lines.Count;
        }
        var end = lines.Count;
        inFence = false;
        for (var index = heading + 1; index < lines.Count; index++)
        {
            var line = SwiftText.TrimWhitespaceAndNewlines(lines[index]);
            if (IsFence(line))
            {
                inFence = !inFence;
                continue;
            }
            if (inFence) continue;
            // Any heading level outside a fence ends the section.
            if (SwiftText.HasPrefix(line, "#"))
            {
                end = index;
                break;
            }
        }
        // The new line goes after the section's last bullet, so new terms follow existing ones.
        if (items.LastOrDefault(i => i.Index > heading && i.Index < end) is { } item)
            return item.Index + 1;
        var after = heading + 1;
        // With no bullets yet, one blank line after the heading is kept ahead of the new line.
        return after < lines.Count && SwiftText.TrimWhitespace(lines[after]).Length == 0 ? after + 1 : after;
    }

    private static string Insert(string newLine, List<string> lines)
    {
        var items = Items(lines);
        var index = InsertionIndex(lines, items);
        if (index >= lines.Count)
        {
            // A heading on the last line gets a blank line before the new bullet, and the closing
            // "" keeps a trailing newline.
            if (lines.Count > 0 && lines[^1].Length > 0
                && IsSectionHeading(SwiftText.TrimWhitespace(lines[^1])))
                lines.Add("");
            lines.Add(newLine);
            lines.Add("");
        }
        else
        {
            lines.Insert(index, newLine);
        }
        return Join(lines);
    }

    /// <summary>
    /// Collapses every run of whitespace into one space and trims both ends.
    /// </summary>
    private static string Flatten(string s)
    {
        var pieces = new List<string>();
        var piece = new StringBuilder();
        // Runes keep a surrogate pair whole; "  a \t b " flattens to "a b".
        foreach (var rune in s.EnumerateRunes())
        {
            if (SwiftText.IsWhitespaceOrNewline(rune))
            {
                if (piece.Length > 0) pieces.Add(piece.ToString());
                piece.Clear();
            }
            else
            {
                piece.Append(rune.ToString());
            }
        }
        if (piece.Length > 0) pieces.Add(piece.ToString());
        return string.Join(" ", pieces);
    }

    private static bool HasArrow(string s) =>
        s.Contains('→') || s.Contains("->");

    /// <summary>
    /// Why a word, or a heard spelling for it, can't be added; null when it can.
    /// </summary>
    public static string? Problem(string? heard, string written)
    {
        ArgumentNullException.ThrowIfNull(written);
        var word = Flatten(written);
        if (word.Length == 0) return "Enter a word.";
        if (HasArrow(word)) return ArrowProblem;
        // The first colon splits a term from its spellings, so one inside a word would change how
        // the line parses.
        if (word.Contains(':'))
            return "A word can't contain “:”.";
        if (heard is not null)
        {
            var h = Flatten(heard);
            if (h.Length == 0) return "Enter the spelling you heard.";
            if (HasArrow(h)) return ArrowProblem;
            // A comma would turn the spelling into two aliases on the next parse.
            if (h.Contains(',') || h.Contains(':'))
                return "A spelling can't contain “,” or “:”.";
        }
        return null;
    }

    /// <summary>Adding a word that is already a term makes no change.</summary>
    public static string AddingWord(string word, string markdown)
    {
        ArgumentNullException.ThrowIfNull(word);
        ArgumentNullException.ThrowIfNull(markdown);
        // Invalid input and an existing term both return the markdown unchanged.
        if (Problem(null, word) is not null) return markdown;
        var w = Flatten(word);
        var lines = Split(markdown);
        return Items(lines).Any(i => Same(i.Text, w)) ? markdown : Insert("- " + w, lines);
    }

    /// <summary>
    /// Files <paramref name="heard"/> as a mishearing of <paramref name="written"/>: it is taken off
    /// other terms, added to the term's own bullet, or a new bullet is made for the term.
    /// </summary>
    public static string AddingReplacement(string heard, string written, string markdown)
    {
        ArgumentNullException.ThrowIfNull(heard);
        ArgumentNullException.ThrowIfNull(written);
        ArgumentNullException.ThrowIfNull(markdown);
        if (Problem(heard, written) is not null) return markdown;
        var h = Flatten(heard);
        var w = Flatten(written);
        // A spelling that folds to the word itself is no mishearing, so only the word is added.
        if (Same(h, w)) return AddingWord(w, markdown);
        var lines = Split(markdown);
        // The spelling is first taken off every other term, so it ends up filed under one term
        // only. Lines are replaced in place, so indices stay valid.
        foreach (var other in Items(lines))
        {
            if (Same(other.Text, w)) continue;
            if (other.Aliases.Any(a => Same(a, h)))
                lines[other.Index] = Line(other, other.Aliases.Where(a => !Same(a, h)));
        }
        // Only the first bullet for the term receives the spelling, and one already there is left
        // as is.
        if (Items(lines).FirstOrDefault(i => Same(i.Text, w)) is { } target)
        {
            if (!target.Aliases.Any(a => Same(a, h)))
                lines[target.Index] = Line(target, [.. target.Aliases, h]);
            return Join(lines);
        }
        return Insert("- " + w + ": " + h, lines);
    }

    /// <summary>Removes the term's bullet lines. Text that matches nothing is returned unchanged.</summary>
    public static string RemovingTerm(string text, string markdown)
    {
        ArgumentNullException.ThrowIfNull(text);
        ArgumentNullException.ThrowIfNull(markdown);
        var lines = Split(markdown);
        // Every bullet for the term goes, duplicates included; lines inside fences are never
        // touched.
        var drop = Items(lines).Where(i => Same(i.Text, text)).Select(i => i.Index).ToHashSet();
        if (drop.Count == 0) return markdown;
        // Joining the kept lines at LF, as Join does, keeps CRs and any trailing newline.
        return string.Join("\n", lines.Where((_, index) => !drop.Contains(index)));
    }

    /// <summary>Removes the spelling from the term's bullet, leaving the term and its other spellings alone.</summary>
    public static string RemovingAlias(string alias, string ofTerm, string markdown)
    {
        ArgumentNullException.ThrowIfNull(alias);
        ArgumentNullException.ThrowIfNull(ofTerm);
        ArgumentNullException.ThrowIfNull(markdown);
        var lines = Split(markdown);
        foreach (var item in Items(lines))
        {
            // Each bullet of the term loses the spelling, not only the first.
            if (!Same(item.Text, ofTerm)) continue;
            if (!item.Aliases.Any(a => Same(a, alias))) continue;
            lines[item.Index] = Line(item, item.Aliases.Where(a => !Same(a, alias)));
        }
        return Join(lines);
    }

    /// <summary>
    /// One bullet line as parsed: its index, indentation, bullet character, term, aliases and any
    /// trailing carriage return, so it can be written back in the same shape.
    /// </summary>
    private sealed record Item(
        int Index,
        string Indent,
        string Bullet,
        string Text,
        List<string> Aliases,
        string LineEnding);
}
