using System.Text.Json;
#nullable enable
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>
/// Where the memory lives, and the path arithmetic done safely.
/// </summary>
public sealed partial class Store
{
    public const string BrokenSuffix = ".broken-";
    internal const string TrailingDotProblem = "cannot end in a dot or space on Windows";

    public string Root { get; }

    public Func<string, string>? WaveformProvider { get; set; }

    internal bool FolderNamesLoseTrailingDots { get; init; } = OperatingSystem.IsWindows();

    public Store(string root)
    {
        // Made absolute once, so later paths do not depend on the current directory.
        Root = Path.GetFullPath(root);
    }

    /// <param name="root">An explicit root, which always wins; you are asking for it by name.</param>
    /// <param name="environment">
    /// A variable that is absent and one that is set to nothing mean the same
    /// here, because for every other tool that has always been true. <c>export MEMORY_HOME=</c>
    /// means "no override", and quietly turning that into a relative directory
    /// would write the memory somewhere the user cannot find.
    /// </param>
    /// <param name="home">The caller's home directory, supplied rather than assumed.</param>
    public static Store Open(string? root, IReadOnlyDictionary<string, string?> environment, string home)
    {
        if (root is not null)
            return new Store(root);
        // An empty MEMORY_HOME falls through to the home default, the same as an unset one.
        if (environment.TryGetValue("MEMORY_HOME", out var configured) && configured is { Length: > 0 })
            return new Store(configured);
        return new Store(Path.Combine(home, "memory"));
    }

    public string NotesDir => Path.Combine(Root, "notes");

    public string DailyDir => Path.Combine(Root, "daily");

    public string InboxDir => Path.Combine(Root, "inbox");

    public void EnsureLayout()
    {
        Directory.CreateDirectory(NotesDir);
        Directory.CreateDirectory(DailyDir);
        Directory.CreateDirectory(InboxDir);

        // Written only when nothing, file or directory, is at the path, or when it is a previously
        // shipped copy; any other README is left as is.
        var readmePath = Path.Combine(Root, "README.md");
        if (!File.Exists(readmePath) && !Directory.Exists(readmePath))
            AtomicFile.Write(readmePath, StrictUtf8.Bytes(StoreReadme.Text));
        else if (StoreReadme.IsPreviouslyShipped(readmePath))
            // Refreshed, because until recently this file sent a human to
            // read the agent section for the architecture -- which makes
            // it the second place the facts live, and the second one to
            // go stale the next time the facts change.
            AtomicFile.Write(readmePath, StrictUtf8.Bytes(StoreReadme.Text));

        var vocabularyPath = Path.Combine(Root, "vocabulary.md");
        // Only created, never refreshed: an existing vocabulary file is kept.
        if (!File.Exists(vocabularyPath) && !Directory.Exists(vocabularyPath))
            AtomicFile.Write(vocabularyPath, StrictUtf8.Bytes(Vocabulary.Template));
    }

    public Deletion? PlanDelete(string noteId)
    {
        // Windows trims a trailing dot or space from a name, so such an id would reach the file of
        // the id without it.
        RefuseTrimmedIdOnWindows(noteId, "delete");
        var scan = AllNotesWithPaths();
        var hit = scan.notes.FirstOrDefault(n => n.note.Id == noteId);
        // Exact match first, then the same characters under another spelling.
        if (hit.note is null)
            hit = scan.notes.FirstOrDefault(n => SameId(n.note.Id, noteId));
        if (hit.note is null)
            return null;

        var (notePath, note) = hit;
        var refused = new List<string>();
        var shared = new List<string>();
        var home = NoteHome.Of(notePath, note.Id, Root);
        string? Of(string field, string relative, string boundary)
        {
            if (string.IsNullOrEmpty(relative))
                return null;
            // A path leaving its boundary is recorded in refused and never deleted.
            var path = PathWithin(relative, boundary);
            if (path is null)
            {
                refused.Add(field + ": " + relative);
                return null;
            }
            // A named file that is already gone is simply not planned.
            if (!File.Exists(path) && !Directory.Exists(path))
                return null;
            // Note ids are unique, but a folder can lack the file that
            // identifies it (eg someone deleted `<folder>/<folder>.md`) and
            // the user's `folder/folder` is then where this id lives. A file
            // shared with, or sitting at the same place as, another note's
            // file is not deletable.
            foreach (var (otherPath, other) in scan.notes)
            {
                // The note's own file and records with the same id do not count as other owners.
                if (PathRules.Equal(otherPath, notePath) || other.Id == noteId)
                    continue;
                foreach (var rel in new[] { other.Transcript, other.Media, other.Video })
                {
                    if (string.IsNullOrEmpty(rel))
                        continue;
                    var otherPath2 = PathWithin(rel, Root);
                    // Path equality, not string equality: Delete
                    // operates on resolved paths and the file system is
                    // case-insensitive on default-formatted APFS, so string-
                    // distinct paths (e.g. `notes/X.md` vs `notes/x.md`)
                    // can resolve to the same file — deleting the target
                    // would erase `other`.
                    if (otherPath2 is not null && PathRules.Equal(otherPath2, path))
                    {
                        shared.Add($"{field}: {relative} (also used by {other.Id})");
                        return null;
                    }
                }
            }
            return path;
        }

        // The transcript is confined to its own boundary; media and video share the media
        // boundary.
        var transcript = Of("transcript", note.Transcript, home.TranscriptBoundary);
        var media = Of("media", note.Media, home.MediaBoundary);
        var video = Of("video", note.Video, home.MediaBoundary);
        var inbox = InboxCopies(note, scan.notes, shared);
        var (aiPaths, aiDirectory) = new AiFolder(this).DeletionTargets(note.Id);

        long total = 0;
        // Only existing files add to the size; null entries and directories add nothing.
        foreach (var path in new string?[] { notePath, transcript, media, video }.Concat(inbox).Concat(aiPaths))
        {
            if (path is null)
                continue;
            var info = new FileInfo(path);
            if (info.Exists)
                total += info.Length;
        }

        return new Deletion(note.Id, note.Title, notePath, transcript, media, video,
            home.Directory, inbox, aiPaths, aiDirectory, refused, shared, total);
    }

    private static void RefuseTrimmedIdOnWindows(string noteId, string action)
    {
        if (OperatingSystem.IsWindows() && noteId.Length > 0 && noteId[^1] is ' ' or '.')
            throw new StoreException($"refusing to {action} {PythonText.Repr(noteId)}: a note id {TrailingDotProblem}");
    }

    private static bool SameId(string left, string right)
    {
        try
        {
            // An id SameCharacter cannot compare raises ArgumentException and is treated as no
            // match.
            return SwiftText.SameCharacter(left, right);
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    /// <summary>
    /// The source recordings this note still claims, where they can be named.
    /// </summary>
    /// <remarks>
    /// A recording is named by the note that holds its <c>source_uuid</c> --
    /// not by the recording's own sidecar, which is only a memo and which
    /// this app writes. The inbox copy is a file that two notes really can
    /// share, so a copy already used by another note is listed as shared
    /// rather than deleted.
    /// </remarks>
    private List<string> InboxCopies(
        Note note,
        List<(string path, Note note)> notes,
        List<string> shared)
    {
        if (note.SourceUuid.Length == 0)
            return new List<string>();

        var recordings = Inbox.Scan(this, TimeZoneInfo.Utc).Recordings
            .Where(r => r.SourceUuid == note.SourceUuid)
            .ToList();
        if (recordings.Count == 0)
            return new List<string>();

        // One other note with the same source is enough to keep every copy and list each as
        // shared.
        var other = notes.FirstOrDefault(n => n.note.Id != note.Id && n.note.SourceUuid == note.SourceUuid);
        if (other.note is not null)
        {
            foreach (var recording in recordings)
                shared.Add($"inbox: {recording.Label} (also used by {other.note.Id})");
            return new List<string>();
        }

        // A recording's sidecar goes with its audio when there is one.
        return recordings.SelectMany(r => r.Sidecar is { } sidecar
            ? new[] { r.Audio, sidecar }
            : new[] { r.Audio }).ToList();
    }

    public Deletion? Delete(Deletion plan)
    {
        RefuseTrimmedIdOnWindows(plan.NoteId, "delete");
        foreach (var path in plan.Paths)
        {
            // Not `catch (FileNotFoundException)`. The .NET exception has no
            // errno to look at: NOENT fails the same way the note is missing,
            // but a directory *above* it that is really a file fails with
            // ENOTDIR, which also maps to IOException -- and that arrangement
            // used to be buried by a catch clause that did not look.
            try
            {
                // `File.Delete` removes the symbolic link itself -- it does not
                // follow it -- which is the behavior delete wants, so there is
                // no need to resolve it first. What this deliberately does not
                // do is decide *that* something is a link: every planned path
                // is already confined to the store, and one that a user pointed
                // elsewhere is refused before this point, not deleted through.
                if (Directory.Exists(path) && !File.Exists(path))
                    throw new IOException("it is a directory");
                // On Windows, File.Delete rejects a read-only file with
                // UnauthorizedAccessException (macOS/Linux ignore it). drop
                // the flag before deleting so the planned transcript/media
                // really goes rather than surfacing a "Could not delete".
                if (OperatingSystem.IsWindows() && File.Exists(path))
                {
                    var attributes = File.GetAttributes(path);
                    if (attributes.HasFlag(FileAttributes.ReadOnly))
                        File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
                }
                // File.Delete does not throw for a missing file in an existing folder; only a
                // missing folder reaches the handler below.
                File.Delete(path);
            }
            catch (DirectoryNotFoundException)
            {
                // Already gone is the state asked for -- unless an ancestor is
                // really a file. ENOTDIR looks like NOENT here (this is macOS
                // and Linux behavior; on Windows an existing ancestor is
                // ERROR_PATH_NOT_FOUND and stays NOENT, which is the state
                // asked for, since the path can never have existed). That was
                // the delete refusal that loses the least: nothing is gone,
                // and the note still exists to be refused again.
                if (AnAncestorIsAFile(path))
                    throw new StoreException("could not delete " + path + ": Not a directory");
            }
            // FileNotFoundException is the subclass; DirectoryNotFoundException
            // (the ancestor case) is handled and re-surfaced above.
            catch (Exception error) when (error is IOException or UnauthorizedAccessException)
            {
                // Any other failure stops the delete at this path; paths earlier in the plan are
                // already gone.
                throw new StoreException("could not delete " + path + ": " + error.Message);
            }
        }
        // Removed only when empty; anything still inside keeps the folder.
        if (plan.Directory is { } directory)
            RemoveIfEmpty(directory);
        // The helper's fact lives with the copy. Removing it is a convenience,
        // not the delete -- the copy above is gone, which is what was asked
        // for, and a fact that lost its note is re-confirmed on the next run.
        if (plan.AiFolderDirectory is { } folder)
        {
            RemoveIfEmpty(folder);
            // A failure to forget is ignored: the copies are already deleted.
            try { new AiFolder(this).Forget(plan.NoteId); } catch { }
        }
        return plan;
    }

    /// <summary>
    /// Whether an ancestor of the deleted path is a file -- the state every
    /// caller of the directory API sees as "already gone", whatever the OS
    /// calls the answer.
    /// </summary>
    private static bool AnAncestorIsAFile(string? path)
    {
        // Walks up from the parent and stops at the first ancestor that exists: a file there
        // answers true, a directory false.
        for (var ancestor = Path.GetDirectoryName(Path.GetFullPath(path!));
            !string.IsNullOrEmpty(ancestor);
            ancestor = Path.GetDirectoryName(ancestor))
        {
            if (File.Exists(ancestor))
                return true;
            if (Directory.Exists(ancestor))
                return false;
        }
        return false;
    }

    /// <summary>
    /// A convenience only: the requested delete already happened, and a
    /// leftover empty folder is not worth containing the blast radius of.
    /// </summary>
    private static void RemoveIfEmpty(string directory)
    {
        // A link counts too (see AiFolder.IsRealDirectory): Directory.Delete
        // removes one rather than refusing it, which would make a note's
        // delete reach another note's copies as readily as the fact's delete.
        if (!AiFolder.IsRealDirectory(directory))
            return;
        try
        {
            // Non-recursive, so a folder with anything left in it throws and is kept.
            Directory.Delete(directory, recursive: false);
        }
        catch (IOException) { }
        catch (UnauthorizedAccessException) { }
    }

    /// <summary>
    /// Whether a note id can safely be turned into a filename -- and why not.
    /// </summary>
    /// <remarks>
    /// An id must be a filename — no separators, no <c>..</c>, and no
    /// absolute or NUL path — because <c>notes/&lt;id&gt;.md</c> is
    /// otherwise a traversal hole.
    /// </remarks>
    internal static string? IdProblem(string id)
        => IdProblem(id, OperatingSystem.IsWindows());

    internal static string? IdProblem(string id, bool windows)
    {
        // NUL is checked first so the message names it rather than the path rule.
        if (id.Contains('\0', StringComparison.Ordinal))
            return "cannot contain NUL";
        // "." and ".." name folders, not files; ':' is refused on every platform, not only on
        // Windows.
        if (id.Length == 0 || id == "." || id == ".." || Path.IsPathRooted(id) || id.AsSpan().IndexOfAny(['/', '\\', ':']) >= 0)
            return "is a filename, not a path";
        // Windows only, where the trailing character would be trimmed and the id would name
        // another note's file.
        if (windows && id[^1] is ' ' or '.')
            return TrailingDotProblem;
        return null;
    }

    internal static void ValidateId(string id, string action = "use")
    {
        var problem = IdProblem(id);
        if (problem is not null)
            throw new StoreException($"refusing to {action} {PythonText.Repr(id)}: a note id {problem}");
    }

    /// <summary>
    /// Pick an id for a new note, appending <c>-2</c>, <c>-3</c>, ...
    /// </summary>
    /// <remarks>
    /// A free name is not enough: the phone derives a note's filename from
    /// its <c>uuid</c>, so a second device that recorded the same moment under
    /// the same title would land on the file <c>NoteIndex.Reconcile</c> already
    /// bound to someone else's uuid, and the two becoming "different notes"
    /// would depend on which of them synced first.
    /// </remarks>
    public string AllocateId(string baseId, string sourceUuid)
    {
        ValidateId(baseId, "use");
        var id = baseId;
        var n = 1;
        while (true)
        {
            // NoteById answers null for an unreadable file as well as a missing one, so the file
            // check below keeps an unreadable note's id from being reused.
            var existing = NoteById(id);
            if (existing is not null)
            {
                // The same recording gets its id back, so importing it again lands on the same
                // note rather than a numbered copy.
                if (existing.SourceUuid == sourceUuid)
                    return id;
            }
            else if (!File.Exists(NotePathFor(id)) && !Directory.Exists(NotePathFor(id)))
            {
                return id;
            }
            // Numbering starts at 2: "standup", then "standup-2", "standup-3".
            n++;
            id = baseId + "-" + n.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Where a note lives, by id alone.
    /// </summary>
    /// <remarks>
    /// A note's identifying file is <c>&lt;id&gt;/&lt;id&gt;.md</c> — named
    /// by its id — and it has the same id as the folder, so the name is known
    /// before the file is read. The legacy <c>&lt;id&gt;/note.md</c> and flat
    /// <c>notes/&lt;id&gt;.md</c> remain openable.
    /// </remarks>
    internal string NotePathFor(string id)
    {
        ValidateId(id, "use");
        return NoteHome.Resolve(id, Root).NotePath;
    }

    /// <summary>
    /// The resolved path of <paramref name="relative"/>, or null when it
    /// leaves <paramref name="boundary"/>.
    /// </summary>
    public string? PathWithin(string relative, string boundary)
    {
        // A relative path is taken from Root, not from the boundary; both sides are resolved, so a
        // symlinked root still compares equal.
        var resolved = Resolve(Path.IsPathRooted(relative) ? relative : Path.Combine(Root, relative));
        var resolvedBoundary = Resolve(boundary);
        if (PathRules.Equal(resolved, resolvedBoundary))
            return resolved;
        // The separator keeps a longer-named sibling out: "notes2/x" does not fall inside "notes".
        var prefix = resolvedBoundary.EndsWith(Path.DirectorySeparatorChar)
            ? resolvedBoundary
            : resolvedBoundary + Path.DirectorySeparatorChar;
        if (!PathRules.StartsWith(resolved, prefix))
            return null;
        return resolved;
    }

    /// <summary>
    /// Resolve symbolic links the way the operating system does -- one
    /// component at a time, so a <c>..</c> after a link climbs from the
    /// link's target.
    /// </summary>
    /// <remarks>
    /// <c>Path.GetFullPath</c> alone is lexical: it never asks the system
    /// about a <c>..</c>, so a path that threads through a symlink resolves
    /// somewhere the operating system will not look.
    /// </remarks>
    public static string Resolve(string path)
    {
        // Made absolute first, so the segments below start from a root.
        var resolved = Path.GetFullPath(path);
        var root = Path.GetPathRoot(resolved)!;
        var remaining = new List<string>(Split(resolved[root.Length..]));
        var settled = new List<string>();
        var hops = 0;
        var steps = 0;
        while (remaining.Count > 0)
        {
            // A cap on work whatever the input; past it, the path settled so far is returned and
            // the rest dropped.
            if (++steps > 4096)
                break;
            var segment = remaining[0];
            remaining.RemoveAt(0);
            if (segment == ".")
                continue;
            if (segment == "..")
            {
                // ".." at the root stays at the root.
                if (settled.Count > 0)
                    settled.RemoveAt(settled.Count - 1);
                continue;
            }
            var candidate = Path.Combine([root, .. settled, segment]);
            string? target = null;
            try
            {
                // LinkTarget is null for a non-link and for a path that does not exist; a read
                // error also counts as a non-link.
                target = new FileInfo(candidate).LinkTarget;
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            // After 40 links, further links are kept as plain segments, which ends a cycle of
            // links.
            if (target is null || ++hops > 40)
            {
                settled.Add(segment);
            }
            else if (Path.IsPathRooted(target))
            {
                var absolute = Path.GetFullPath(target);
                root = Path.GetPathRoot(absolute)!;
                settled.Clear();
                // An absolute target restarts from its own root, dropping everything settled so
                // far.
                remaining.InsertRange(0, Split(absolute[root.Length..]));
            }
            else
            {
                // A relative target is spliced in place of the link, so it is read from the link's
                // parent folder and its own ".." climbs from there.
                remaining.InsertRange(0, Split(target));
            }
        }
        return Path.Combine([root, .. settled]);
    }

    /// <summary>One spelling, however much the machine's separators disagree.</summary>
    private static string[] Split(string path)
    {
        return path.Split(
            OperatingSystem.IsWindows() ? new[] { '/', '\\' } : new[] { '/' },
            StringSplitOptions.RemoveEmptyEntries);
    }

    /// <returns>The absolute path written.</returns>
    public string WriteNote(Note note, string? transcript = null, string? mediaSource = null, string? videoSource = null)
    {
        var problems = Note.Validate(note);
        if (problems.Count > 0)
            throw new StoreException("invalid note " + PythonText.Repr(note.Id) + ": " + string.Join("; ", problems));

        if (note.Id.Contains('\0', StringComparison.Ordinal))
            ValidateId(note.Id, "write");

        // Runs before the checks below, so the store folders, README and vocabulary file are
        // created even for a note that is then refused.
        EnsureLayout();

        // A home's own directory may be a symlink, but every path the note
        // will name must still stay inside the store once resolved: a
        // symlinked directory has to be benign, not a covert channel.
        var place = NoteHome.Resolve(note.Id, Root);
        var notePath = place.NotePath;
        // Checked on the resolved path: a home symlinked out of NotesDir is refused before any
        // write.
        if (PathWithin(place.NoteRelative, NotesDir) is null)
            throw new StoreException(
                "refusing to write " + PythonText.Repr(note.Id) + ": it resolves outside " + NotesDir);

        // Two spellings of one id (trailing-dot vs clean) address the same
        // note_path on Windows but bind to different records; an exact own-id
        // read would call the existing note "new" and this create-if-missing
        // arm would lay aside a valid record.
        ValidateId(note.Id, "write");
        var existing = NoteById(note.Id);
        // A record with the same source_uuid is overwritten in place; a different one is refused.
        if (existing is not null && existing.SourceUuid != note.SourceUuid)
        {
            throw new StoreException(
                $"refusing to overwrite {PythonText.Repr(note.Id)}: it belongs to source_uuid " +
                $"{PythonText.Repr(existing.SourceUuid)}, not {PythonText.Repr(note.SourceUuid)}. " +
                "Use Store.allocateId() to get a free id before writing.");
        }
        // existing == null but the note file is on disk: loadability, not
        // just id equality, owns the destination.
        var unreadableSameId = existing is null && File.Exists(notePath);

        if (transcript is not null)
        {
            var transcriptPath = place.TranscriptPath;
            EnsureParent(transcriptPath);
            AtomicFile.Write(transcriptPath, StrictUtf8.Bytes(transcript));
            note.Transcript = place.TranscriptRelative;
        }
        if (mediaSource is not null)
        {
            var ext = MediaExtension(mediaSource, "m4a");
            var destination = CopyIntoHome(mediaSource, place, ext, "media");
            note.Media = place.MediaRelative(ext);

            // Computed for the media written here, never inherited from a
            // previous note.
            if (note.Waveform is null && WaveformProvider is { } make)
            {
                // A waveform already on the note is kept; a new one is made only when none is set.
                try { note.Waveform = make(destination); }
                // A shape that cannot be drawn is not a failure to report
                // here: the picture is derived data and the file that
                // produces it stays regeneratable.
                catch { /* no shape now is not a wrong shape later */ }
            }
        }
        if (videoSource is not null)
        {
            var ext = MediaExtension(videoSource, "mov");
            CopyIntoHome(videoSource, place, ext, "video");
            note.Video = place.MediaRelative(ext);
        }
        if (unreadableSameId)
        {
            // After the note's payload writes -- so a refused id changes nothing -- and
            // before the identifying file. Renaming first would let a failed transcript
            // or media write strand the record under the broken name while WriteNote
            // still refuses.
            SetAsideUnreadable(notePath);
        }
        EnsureParent(notePath);
        // The identifying file is written last, so a failure earlier leaves the previous file, or
        // none, in place.
        AtomicFile.Write(notePath, StrictUtf8.Bytes(note.ToMarkdown()));
        return notePath;
    }

    internal static string MediaExtension(string source, string fallback)
    {
        // Only the last extension counts and it is lowercased: "a.tar.gz" gives "gz", "clip.MOV"
        // gives "mov", "clip" gives the fallback.
        var ext = Path.GetExtension(source).TrimStart('.');
        return ext.Length == 0 ? fallback : SwiftText.Lowercased(ext);
    }

    private string CopyIntoHome(string source, NoteHome home, string ext, string kind)
    {
        var destination = home.MediaPath(ext);
        try
        {
            EnsureParent(destination);
            // The whole source is read into memory and written atomically; its modification time
            // is then copied onto the copy.
            AtomicFile.Write(destination, File.ReadAllBytes(source));
            File.SetLastWriteTimeUtc(destination, File.GetLastWriteTimeUtc(source));
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException)
        {
            // Any copy failure becomes a StoreException naming the kind and the note.
            throw new StoreException($"could not copy {kind} for {PythonText.Repr(home.Id)}: {error.Message}");
        }
        return destination;
    }

    /// <returns>Where the unreadable file was kept.</returns>
    public string SetAsideUnreadable(string path)
        => SetAsideUnreadable(path, DateTime.Now);

    internal static string SetAsideUnreadable(string path, DateTime now)
    {
        // Local time to the second; a clash within the same second takes -2, -3, and so on.
        var stamp = now.ToString("yyyyMMdd'T'HHmmss", System.Globalization.CultureInfo.InvariantCulture);
        var directory = Path.GetDirectoryName(Path.GetFullPath(path))!;
        var name = Path.GetFileName(path);
        // The leading dot makes AllNotesWithPaths skip the kept file, so it is listed neither as a
        // note nor as unreadable.
        var destination = Path.Combine(directory, "." + name + BrokenSuffix + stamp);
        var n = 2;
        while (File.Exists(destination) || Directory.Exists(destination))
        {
            destination = Path.Combine(directory,
                $".{name}{BrokenSuffix}{stamp}-{n.ToString(System.Globalization.CultureInfo.InvariantCulture)}");
            n++;
        }
        File.Move(path, destination, overwrite: true);
        // On Windows a leading dot does not hide a file, so the attribute is set as well.
        if (OperatingSystem.IsWindows())
            File.SetAttributes(destination, File.GetAttributes(destination) | FileAttributes.Hidden);
        Console.Error.Write(
            $"  WARNING  {name} could not be parsed. Kept as {Path.GetFileName(destination)} " +
            "before writing a new note at that id -- the note file was not lost, but it needs a human.\n");
        return destination;
    }

    /// <summary>
    /// Whether the path is a directory exactly as spelled: on Windows the
    /// check goes through the <c>\\?\</c> prefix, so the name parser does
    /// not trim a trailing dot or space before looking.
    /// </summary>
    private static bool IsDirectoryAsSpelled(string path)
    {
        if (!OperatingSystem.IsWindows())
            return Directory.Exists(path);
        var full = Path.GetFullPath(path);
        // Rebuild from the full path's directory and the raw spelled leaf.
        var combined = Path.Combine(Path.GetDirectoryName(full)!, Path.GetFileName(path));
        string candidate;
        if (combined.StartsWith(@"\\?\", StringComparison.Ordinal))
            candidate = combined;
        else if (combined.StartsWith(@"\\", StringComparison.Ordinal))
            candidate = @"\\?\UNC\" + combined[2..];
        else
            candidate = @"\\?\" + combined;
        return Directory.Exists(candidate);
    }

    public List<Note> AllNotes()
        => AllNotesWithPaths().notes.Select(n => n.note).ToList();

    /// <summary>
    /// Identifying files that are present but unreadable.
    /// </summary>
    public List<UnreadableNote> UnreadableNotes()
        => AllNotesWithPaths().unreadable;

    public Note? NoteById(string id)
    {
        // An invalid id answers null rather than throwing, since NotePathFor would throw.
        if (IdProblem(id) is not null)
            return null;
        var path = NotePathFor(id);
        if (!File.Exists(path))
            return null;
        try
        {
            return ReadNote(path);
        }
        catch (Exception error) when (error is NoteException or StoreException or IOException or UnauthorizedAccessException)
        {
            // An unreadable note file reads as no note.
            return null;
        }
    }

    /// <summary>
    /// Whether any note was imported from the recording with this UUID --
    /// the lookup the phone uses to refuse a recording it has already sent.
    /// </summary>
    public bool HasSourceUuid(string uuid)
        => AllNotes().Any(n => n.SourceUuid == uuid);

    /// <returns>The retitled note.</returns>
    public Note Retitle(string noteId, string title)
    {
        ValidateId(noteId, "retitle");
        var note = NoteById(noteId) ?? throw new StoreException("no note with id " + PythonText.Repr(noteId));
        // The title is stripped, and WriteNote revalidates and rewrites the whole note.
        note.Title = PythonText.Strip(title);
        WriteNote(note);
        return note;
    }

    public static Note ReadNote(string path)
    {
        // Strict UTF-8: a note file that is not valid UTF-8 is not a note.
        // U+FFFD replacement would write corrupted-but-apparently-valid text
        // and break round-trip identity.
        var contents = StrictUtf8.Decode(File.ReadAllBytes(path))
            ?? throw new StoreException(Path.GetFileName(path) + " is not valid UTF-8");
        return Note.FromMarkdown(contents);
    }

    private static void EnsureParent(string path) => Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
}
