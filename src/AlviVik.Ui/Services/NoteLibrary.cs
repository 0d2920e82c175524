// The menus, as plain data, separated from the controls that show it. Keeping this apart is
// what lets the timeline be tested without a display.
namespace AlviVik.Ui.Services;

using System;
using System.Collections.Generic;
using System.Linq;
using AlviVik.Core.Library;
using AlviVik.Core.Store;
using AlviVik.Core.Text;
using AlviVik.Core.Transcript;

/// <summary>One note as the menus show it: a card for the timeline, a tray entry for the tray.</summary>
/// <param name="Id">The note id, which is also how it is found again.</param>
/// <param name="Title">The heading.</param>
/// <param name="Preview">The first words, for the card.</param>
/// <param name="Captured">When it was captured, null when nothing parseable was recorded.</param>
/// <param name="DurationSeconds">The length, null when unknown.</param>
/// <param name="Speakers">The number of distinct speakers named in the transcript, zero when none.</param>
/// <param name="NotePath">The note itself.</param>
/// <param name="TranscriptPath">Where the showing window reads it.</param>
/// <param name="AudioPath">The audio file, null when the note has none.</param>
public sealed record NoteItem(string Id, string Title, string? Preview, DateTimeOffset? Captured,
        double? DurationSeconds, int Speakers, string? NotePath, string? TranscriptPath, string? AudioPath) {
    /// <summary>True when the note has a screen video beside its audio.</summary>
    public bool HasVideo { get; init; }

    /// <summary>The video file, null when the note has none.</summary>
    public string? VideoPath { get; init; }
}

/// <summary>The notes on disk, turned into <see cref="NoteItem"/>s.</summary>
public sealed class NoteLibrary {
    /// <summary>Builds a library reading the given store.</summary>
    public NoteLibrary(Store store) => _store = store;

    /// <summary>The note folder.</summary>
    public string Root => _store.Root;

    /// <summary>
    /// Set only by the constructor in this class.
    /// </summary>
    private Store _store;

    /// <summary>
    /// The notes, newest first, up to 200, read afresh each call. Disk is the source of truth,
    /// so the UI never holds a copy that can drift from it.
    /// </summary>
    public IReadOnlyList<NoteItem> Load() =>
        LibraryNotes.List(_store, 200).items.Select(Item).ToList();

    // Every path a note records is accepted only when it resolves inside the note's own
    // boundary under the root, so the timeline is never handed a file that lives anywhere on disk.
    private NoteItem Item(LibraryNote note) {
        // Each note gets its own boundaries, and the transcript and the media are checked against
        // different ones.
        NoteHome home = NoteHome.Of(note.Path, note.Id, _store.Root);
        string? transcript = Within(note.Transcript, home.TranscriptBoundary);
        // The media path fills AudioPath, and the video path is checked against the same media
        // boundary.
        string? media = Within(note.Media, home.MediaBoundary);

        // Speakers starts at 0 because counting needs the finished item: ReadTranscript reads
        // through item.TranscriptPath. An empty title falls back to the id, and an empty summary
        // to the cleaned preview.
        var item = new NoteItem(
            note.Id,
            note.Title.Length == 0 ? note.Id : note.Title,
            note.Summary.Length == 0 ? LibraryTimeline.CleanPreview(note.Preview) : note.Summary,
            LibraryDates.Parse(note.Captured),
            note.DurationSec,
            Speakers: 0,
            note.Path,
            transcript,
            media) { HasVideo = !string.IsNullOrEmpty(note.Video), VideoPath = Within(note.Video, home.MediaBoundary) };

        // Only named speakers count: blocks without a speaker name are skipped.
        int speakers = TranscriptTimecodes.Parse(ReadTranscript(item)).Select(b => b.Speaker).OfType<string>().Distinct(System.StringComparer.Ordinal).Count();
        // Names compare ordinally, so "Ana" and "ana" count as two speakers.
        return item with { Speakers = speakers };
    }

    // Each path is re-anchored within its boundary and must exist before it is handed on.
    private string? Within(string? relative, string boundary) {
        // Null and empty both mean the note records no such file.
        if (string.IsNullOrEmpty(relative)) return null;
        // A null from PathWithin and a file that no longer exists both yield null, so only
        // existing files inside the boundary are returned.
        string? path = _store.PathWithin(relative, boundary);
        return path is not null && System.IO.File.Exists(path) ? path : null;
    }

    /// <summary>
    /// Reads a note's transcript as text, empty when the note has none or the file cannot be read.
    /// </summary>
    public static string ReadTranscript(NoteItem note) {
        ArgumentNullException.ThrowIfNull(note);
        string? path = note.TranscriptPath;
        if (path is null) return "";
        // A null from StrictUtf8.Decode also becomes an empty string.
        try {
            // Read through the bytes for the same reason the store writes through them: the
            // string overload falls back to the ANSI code page on a system without UTF-8, and
            // would turn a non-ASCII name into a corrupted string.
            return StrictUtf8.Decode(System.IO.File.ReadAllBytes(path)) ?? "";
        } catch (System.IO.IOException) {
            // Only I/O and access failures turn into an empty transcript; any other exception
            // still propagates.
            return "";
        } catch (UnauthorizedAccessException) {
            return "";
        }
    }

    /// <summary>
    /// The speaker names the note already carries. Read live and never cached: naming is rare,
    /// and a copy would be the second place the truth could drift from.
    /// </summary>
    public IReadOnlyDictionary<int, string> ReadSpeakers(string noteId) =>
        _store.NoteById(noteId)?.Speakers ?? new SortedDictionary<int, string>();

    /// <summary>
    /// The speaker names every other named note carries, one dictionary per note, newest
    /// captured first. Naming is rare, like ReadSpeakers, so this reads the disk live too.
    /// </summary>
    public System.Collections.Generic.List<IReadOnlyDictionary<int, string>> OtherSpeakers(string exceptNoteId) =>
        _store.AllNotesWithPaths().notes
            .Where(n => n.note.Id != exceptNoteId && n.note.Speakers.Count > 0)
            // Captured date first, then the order the notes were read in.
            .Select((n, i) => (n.note, i, captured: LibraryDates.Parse(n.note.Captured.IsoFormat('T'))))
            .OrderByDescending(n => n.captured ?? System.DateTimeOffset.MinValue)
            .ThenBy(n => n.i)
            .Select(n => (IReadOnlyDictionary<int, string>)n.note.Speakers)
            .ToList();
}
