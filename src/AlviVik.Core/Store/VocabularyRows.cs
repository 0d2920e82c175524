namespace AlviVik.Core.Store;

/// <summary>
/// One line of the terms pane: a term on its own (<see cref="Heard"/> null), or a mishearing
/// noted for a term (<see cref="Heard"/> the heard text, <see cref="Term"/> the term it was noted for).
/// </summary>
/// <param name="Term">The word the client is told to understand.</param>
/// <param name="Heard">A mishearing noted for <see cref="Term"/>, or null for a term on its own.</param>
public sealed record VocabularyRow(string Term, string? Heard)
{
    public static VocabularyRow Word(string term) => new(term, null);

    /// <summary>
    /// Takes the heard text first, but the record stores the term first; the swap here keeps
    /// callers reading "heard, then term".
    /// </summary>
    public static VocabularyRow Alias(string heard, string term) => new(term, heard);

    /// <summary>Whether this line is a mishearing rather than a term in its own right.</summary>
    public bool IsAlias => Heard is not null;

    /// <summary>The text a line is filed under: a word is itself, an alias is what it sounds like.</summary>
    public string SortText => Heard ?? Term;

    /// <summary>
    /// Every term and mishearing <c>vocabulary.md</c> carries, sorted by <see cref="SortText"/> through
    /// <see cref="LocalizedOrder"/>. Aliases of one term that fold to the same key are one row, the
    /// first spelling winning.
    /// </summary>
    public static List<VocabularyRow> Rows(string markdown)
    {
        ArgumentNullException.ThrowIfNull(markdown);
        var rows = new List<VocabularyRow>();
        foreach (var term in Vocabulary.Parse(markdown, minimumLength: 1))
        {
            rows.Add(Word(term.Text));
            // A fresh set for each term, so aliases that fold to the same key under two different
            // terms still give one row for each term.
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var alias in term.Aliases)
                if (seen.Add(Vocabulary.CanonicalKey(alias))) rows.Add(Alias(alias, term.Text));
        }
        // OrderBy is stable, so lines whose sort text compares equal keep the order they were
        // added in.
        return rows.OrderBy(r => r.SortText, LocalizedOrder.Instance).ToList();
    }
}
