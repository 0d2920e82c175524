namespace AlviVik.Core.Store;

using System.Linq;

/// <summary>
/// What <see cref="Store.Delete"/> actually removed, and what it deliberately left
/// alone — the difference between those two lists is the whole point of the record: the
/// shared inbox audio stays put, an AI working file outside ai/ is refused rather than
/// swept up, and a note inside ai/ has its working folder travel with it.
/// </summary>
public sealed record Deletion(
    string? NoteId,
    string Title,
    string? NotePath,
    string? TranscriptPath,
    string? MediaPath,
    string? VideoPath,
    /// <summary>The folder the note sat in; set only when that folder is now empty and was removed.</summary>
    string? Directory,
    /// <summary>
    /// Inbox paths matching no surviving note. The inbox is one shared pool that several
    /// notes can point into, so a note's audio may still be in use, and it is only removed
    /// once no surviving note names it.
    /// </summary>
    IReadOnlyList<string> InboxPaths,
    IReadOnlyList<string> AiFolderPaths,
    string? AiFolderDirectory,
    /// <summary>AI working files recorded but outside ai/, left in place rather than swept up.</summary>
    IReadOnlyList<string> Refused,
    /// <summary>
    /// Other attachments a now-deleted note used to reference but a surviving note
    /// still does — left on disk so the surviving note stays intact.
    /// </summary>
    IReadOnlyList<string> Shared,
    long BytesFreed)
{
    /// <summary>Every absolute path this deletion removed — what the controller checks against an outline.</summary>
    public IReadOnlyList<string> Paths => [.. new[] { TranscriptPath, MediaPath, VideoPath }.OfType<string>(),
        .. InboxPaths, .. AiFolderPaths, NotePath];
}
