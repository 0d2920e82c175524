namespace AlviVik.Core.Store;

using AlviVik.Core.Text;

/// <summary>
/// A note file the scan could not read or decode. StoreController.reload drops the notes and
/// keeps these — a file that matched the note pattern but failed to read already fails
/// silently everywhere downstream (attachment_outline, summarize, purge), and the dropped
/// list is the only place it names the file.
/// </summary>
public sealed record UnreadableNote(string Path, string Error)
{
    public override string ToString() => System.IO.Path.GetFileName(Path) + ": " + Error;
}
