using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

public sealed partial class Store
{
    /// <summary>
    /// Every note file in the store with the note read from it, in UTF-8 order of path:
    /// <c>notes/&lt;id&gt;/&lt;id&gt;.md</c> and the legacy flat <c>notes/&lt;id&gt;.md</c>.
    /// A file that is there but can't be read or parsed is listed as unreadable instead.
    /// </summary>
    public (List<(string path, Note note)> notes, List<UnreadableNote> unreadable) AllNotesWithPaths()
    {
        var notes = new List<(string path, Note note)>();
        var unreadable = new List<UnreadableNote>();
        if (!Directory.Exists(NotesDir))
            return (notes, unreadable);

        var paths = new List<string>();
        foreach (var entry in Directory.EnumerateFileSystemEntries(NotesDir))
        {
            var name = Path.GetFileName(entry);
            // Dot entries are skipped, which includes files kept aside by SetAsideUnreadable.
            if (SwiftText.HasPrefix(name, "."))
                continue;
            if (Directory.Exists(entry))
            {
                // A folder counts only through its own <name>/<name>.md; a folder without that
                // file is not listed at all.
                var nested = Path.Combine(entry, name + ".md");
                if (File.Exists(nested))
                    paths.Add(nested);
            }
            else if (SwiftText.HasSuffix(name, ".md"))
            {
                paths.Add(entry);
            }
        }
        // Sorted so the result does not depend on the file system's enumeration order.
        paths.Sort(Utf8Order.Compare);

        foreach (var path in paths)
        {
            try
            {
                notes.Add((path, ReadNote(path)));
            }
            catch (Exception error) when (error is NoteException or StoreException or IOException or UnauthorizedAccessException)
            {
                // Only read and parse failures are listed; any other exception propagates.
                unreadable.Add(new UnreadableNote(path, error.Message));
            }
        }
        return (notes, unreadable);
    }
}
