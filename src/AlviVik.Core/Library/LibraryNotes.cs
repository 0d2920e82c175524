namespace AlviVik.Core.Library;

/// <summary>
/// Enumeration of note summaries for the desktop Library. Reads note
/// metadata (and, for notes without a `summary:`, the transcript as a preview
/// fallback). `limit ≥ 0` is a maximum count; a negative limit means all but
/// `|limit|`.
/// </summary>
public static class LibraryNotes
{
    public const int Page = 200;
    public const int PreviewChars = 180;

    public static (List<LibraryNote> items, bool hasMore) List(Store.Store store, int limit = Page)
    {
        var keyed = new List<(string, LibraryNote)>();
        if (Directory.Exists(store.NotesDir))
        {
            foreach (var (path, note) in store.AllNotesWithPaths().Item1)
            {
                // The transcript is read only when there is no summary; any read failure yields
                // null and so an empty preview.
                var text = note.Summary.Length == 0 ? ReadTranscript(store, note, path) : null;
                var preview = note.Summary.Length == 0
                    ? PreviewOf(text ?? "")
                    : note.Summary;
                // The sort key is the captured time as an ISO string, so ordering is by its text
                // under Utf8Order.
                keyed.Add((note.Captured.IsoFormat('T'), Summary(note, path, preview)));
            }
        }

        // Newest first by captured timestamp, compared with Utf8Order;
        // ties keep enumeration order.
        var views = keyed
            .Select((state, index) => new { state.Item1, state.Item2, Ordinal = index })
            .OrderByDescending(pair => pair.Item1, System.Collections.Generic.Comparer<string>.Create(Store.Utf8Order.Compare))
            .ThenBy(pair => pair.Ordinal)
            .Select(pair => pair.Item2)
            .ToList();
        // With 10 notes: limit 3 keeps 3, limit -3 keeps 7, limit -20 keeps 0.
        var visibleCount = limit >= views.Count
            ? views.Count : limit >= 0
            ? limit : Math.Max(views.Count + limit, 0);
        return (views.Take(visibleCount).ToList(), views.Count > limit);
    }

    private static LibraryNote Summary(Store.Note note, string path, string preview) => new()
    {
        Id = note.Id,
        Title = note.Title,
        Summary = note.Summary,
        Preview = preview,
        Captured = note.Captured.IsoFormat('T'),
        DurationSec = note.DurationSec,
        Type = note.Type,
        Source = note.Source,
        Engine = note.Engine,
        Quality = note.Quality,
        Distilled = note.Distilled,
        Topics = [.. note.Topics],
        People = [.. note.People],
        Projects = [.. note.Projects],
        ActionItems = note.ActionItems.Select(a => new LibraryActionItem(a.Task, a.Due, a.Status)).ToList(),
        Path = path,
        Transcript = note.Transcript,
        Media = note.Media,
        Video = note.Video,
        Waveform = note.Waveform,
        SourceUuid = note.SourceUuid
    };

    private static string? ReadTranscript(Store.Store store, Store.Note note, string notePath)
    {
        if (string.IsNullOrEmpty(note.Transcript)) { return null; }
        var home = Store.NoteHome.Of(notePath, note.Id, store.Root);
        // No preview text unless the transcript path resolves inside the note home's transcript
        // boundary and names a regular file.
        if (store.PathWithin(note.Transcript, home.TranscriptBoundary) is not { } path
            || Store.Inbox.StatRegular(path) is null) { return null; }
        try { return Text.StrictUtf8.Decode(File.ReadAllBytes(path)); }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { return null; }
    }

    // MARK: - Preview

    /// <summary>
    /// Collapse whitespace runs to a single space and cap at PreviewChars on a
    /// word boundary (the break is taken when the last space lies beyond
    /// char 108). Character counts are Unicode runes (scalar values) rather
    /// than UTF-16 units.
    /// </summary>
    public static string PreviewOf(string text)
    {
        // A character is a scalar value, and the 108 boundary counts kept
        // scalars.
        static string Join(IEnumerable<int> scalars)
            => string.Concat(scalars.Select(char.ConvertFromUtf32));

        var words = new List<int>();
        // Pending means the last kept rune is a non-space. A space is inserted only between two
        // words, so leading and trailing whitespace vanish.
        var pending = false;
        foreach (var rune in text.EnumerateRunes())
        {
            if (Text.PythonText.IsSpace(rune.Value))
            {
                pending = false;
                continue;
            }
            if (!pending && words.Count > 0)
            {
                words.Add(' ');
            }
            words.Add(rune.Value);
            pending = true;
        }
        if (words.Count <= PreviewChars)
        {
            return Join(words);
        }
        // Example: with 200 scalars and the last space among the first 180 at index 150, the
        // result is 150 scalars plus the ellipsis. If that space were at index 100, all 180 are
        // kept, cutting mid-word.
        var clipped = words.Take(PreviewChars).ToList();
        var cut = clipped.LastIndexOf(' ');
        IEnumerable<int> head = cut > 108 ? clipped.Take(cut) : clipped;
        // The ellipsis is added only when clipping, so a clipped preview can be 181 scalars long.
        return Join(head) + "…";
    }
}
