/*
 * Scans the inbox folder for loose audio files, each with an optional JSON sidecar, and turns each
 * settled one into a memo note through the Store. Scan walks names in UTF-8 order and skips hidden
 * names, non-audio entries and anything that is not a regular file. It reads what it can from each
 * sidecar, derives a stable source UUID and start time, and returns recordings ordered by when
 * they started. IngestRecordings matches each recording to existing notes by SourceUuid and either
 * writes a new note or compares audio evidence to heal the note, drain the inbox copy, set it
 * aside, or leave it. Drain removes an inbox copy only after finding a filed copy of equal byte
 * size.
 */
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using AlviVik.Core.Text;

namespace AlviVik.Core.Store;

/// <summary>Picking up audio dropped loose into the inbox folder and making real notes of it.</summary>
public static class Inbox
{
    /// <summary>Seconds a file must sit untouched before it counts as finished.</summary>
    public const double SettleSeconds = 2;

    /// <summary>Audio the inbox recognises by extension.</summary>
    public static readonly IReadOnlySet<string> AudioSuffixes = new HashSet<string>(StringComparer.Ordinal)
    {
        ".webm", ".m4a", ".mp3", ".wav", ".opus", ".ogg", ".flac", ".aiff", ".aif", ".caf", ".mp4",
    };

    /// <summary>
    /// Looked up with the lowercased extension under ordinal comparison, so entries must be
    /// lowercase and keep their leading dot.
    /// </summary>
    private static readonly HashSet<string> WindowsDecodable = new(StringComparer.Ordinal)
    {
        ".m4a", ".mp3", ".wav",
    };

    /// <summary>
    /// Same lookup rules as the Windows set; this is the list used on every non-Windows host.
    /// </summary>
    private static readonly HashSet<string> MacDecodable = new(StringComparer.Ordinal)
    {
        ".m4a", ".mp3", ".wav", ".aiff", ".aif", ".caf", ".mp4", ".flac",
    };

    /// <summary>Extensions the Windows decoder opens readily.</summary>
    public static bool WindowsDecoderClaims(string path)
        => WindowsDecodable.Contains(SwiftText.Lowercased(Path.GetExtension(path)));

    /// <summary>Extensions AVFoundation opens readily on the Mac.</summary>
    public static bool MacDecoderClaims(string path)
        => MacDecodable.Contains(SwiftText.Lowercased(Path.GetExtension(path)));

    /// <summary>The sources a sidecar may name for its recording.</summary>
    private static readonly string[] NoteSources = ["email", "hotkey", "inbox", "voice-memos"];

    /// <summary>The extension slate, as the current OS's decoder sees it.</summary>
    public static bool DecoderClaims(string path)
        => OperatingSystem.IsWindows() ? WindowsDecoderClaims(path) : MacDecoderClaims(path);

    /// <summary>Size and mtime of <paramref name="path"/>, following symlinks, or <c>null</c> when there is no regular file there.</summary>
    internal static (long Size, long ModifiedSeconds, long ModifiedNanoseconds)? StatRegular(string path)
    {
        // Starting from FileInfo means a plain directory, or a link that resolves to a
        // DirectoryInfo, fails the FileInfo test below and reads as no file.
        FileSystemInfo info = new FileInfo(path);
        try
        {
            // LinkTarget is non-null only when the path itself is a link; returnFinalTarget
            // follows a chain of links to the end, and a dangling one yields null.
            if (info.LinkTarget is not null)
            {
                FileSystemInfo? resolved = info.ResolveLinkTarget(returnFinalTarget: true);
                if (resolved is null || !resolved.Exists) return null;
                info = resolved;
            }
        }
        catch (IOException) { return null; }
        catch (UnauthorizedAccessException) { return null; }

        if (info is not FileInfo file || !file.Exists) return null;

        // Ticks since the Unix epoch are split into whole seconds and leftover ticks. Before 1970
        // DivRem leaves a negative remainder, so one second is borrowed: -5,000,000 ticks gives 0
        // and -5,000,000, then -1 and 5,000,000.
        long seconds = Math.DivRem(
            (file.LastWriteTimeUtc - DateTime.UnixEpoch).Ticks, TimeSpan.TicksPerSecond, out long remainder);
        if (remainder < 0)
        {
            remainder += TimeSpan.TicksPerSecond;
            seconds--;
        }
        // A tick is 100 ns, so the remainder becomes nanoseconds in the range 0 to 999,999,900.
        return (file.Length, seconds, remainder * 100L);
    }

    /// <summary>When a sidecar says the recording began, or <c>null</c> when it does not.</summary>
    public static NoteTimestamp? ParseStartedAt(JsonElement? value, TimeZoneInfo zone)
    {
        // Only a JSON string is considered; a number, null or missing value gives null and the
        // caller falls back to the file's mtime.
        if (value is not { ValueKind: JsonValueKind.String } raw) return null;
        string text = PythonText.Strip(raw.GetString()!);
        if (text.Length == 0) return null;
        try
        {
            // A string NoteTimestamp cannot parse reads as absent rather than failing the scan.
            return NoteTimestamp.ParseIso(text).AsTimeZone(zone);
        }
        catch (NoteException)
        {
            return null;
        }
    }

    /// <summary>A stable UUID for a loose file, from its name, size and mtime.</summary>
    public static string DropInUuid(string audio, long size, long mtimeNanoseconds)
    {
        // Invariant culture, so every host hashes the same key.
        string key = string.Create(CultureInfo.InvariantCulture, $"{Path.GetFileName(audio)}:{size}:{mtimeNanoseconds}");
        // Only the file name enters the key, not its folder: "take.m4a", size 1234 and mtime 5
        // hash "take.m4a:1234:5". A touched or resized file therefore gets a new UUID, while an
        // unchanged one is recognised as already ingested.
        string hex = Convert.ToHexStringLower(SHA256.HashData(StrictUtf8.Bytes(key)));
        // The first 32 lowercase hex characters, which are the first 16 bytes of the SHA-256
        // digest, follow the "inbox:" prefix.
        return "inbox:" + hex[..32];
    }

    /// <summary>How Python's <c>str(float)</c> writes a sidecar number back out.</summary>
    public static string PythonNumberStr(double value)
    {
        // Whole values below 9.007e15 in magnitude, the range where a double still holds every
        // integer, are cast and printed without a point: 42.0 gives "42". NaN fails the equality
        // and infinities fail the bound, so both go to PythonFloat.Repr, as does 2.5.
        if (value == Math.Round(value, MidpointRounding.AwayFromZero) && Math.Abs(value) < 9.007e15)
        {
            return ((long)value).ToString(CultureInfo.InvariantCulture);
        }
        return PythonFloat.Repr(value);
    }

    /// <summary>
    /// Booleans count as 1 and 0; strings, arrays, objects and null give no number.
    /// </summary>
    private static double? NumberOf(JsonElement e)
        => e.ValueKind switch
        {
            JsonValueKind.Number => e.GetDouble(),
            JsonValueKind.True => 1,
            JsonValueKind.False => 0,
            _ => null,
        };

    /// <summary>Find loose audio and its sidecars, in the order they started. Returns the files still being written too.</summary>
    public static (List<Recording> Recordings, List<string> Unsettled) Scan(
        Store store, TimeZoneInfo zone, double settleSeconds = SettleSeconds, double? now = null)
    {
        var recordings = new List<Recording>();
        var unsettled = new List<string>();
        if (!Directory.Exists(store.InboxDir)) return (recordings, unsettled);

        // A caller-supplied now fixes the clock for the settle test; the default is Unix seconds
        // at millisecond precision.
        double current = now ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;

        // Names in UTF-8 byte order, the same on every platform.
        var names = Directory.EnumerateFileSystemEntries(store.InboxDir)
            .Select(p => Path.GetFileName(p)!).ToList();
        // A fixed name order makes the unsettled list and the ties in the final start-time sort
        // come out the same on every host, since OrderBy is stable.
        names.Sort(Utf8Order.Compare);

        foreach (string name in names)
        {
            // Dot-prefixed names include the hidden part files capture writers use, such as the
            // sidecar part that InboxCommit writes before renaming it.
            if (SwiftText.HasPrefix(name, "."))
            {
                continue;   // partial write or our own temp file
            }
            string path = Path.Combine(store.InboxDir, name);
            // Links are followed; directories, dangling links and entries that cannot be read are
            // skipped silently.
            if (StatRegular(path) is not (long size, long seconds, long nanos)) continue;

            string suffix = Path.GetExtension(name);
            // A name ending in a bare dot has an extension of "." and is rejected; ".MP3" matches
            // after lowercasing, and ".json" sidecars fall out here.
            if (suffix.Length <= 1 || !AudioSuffixes.Contains(SwiftText.Lowercased(suffix)))
            {
                continue;   // not audio; leave it for a human
            }
            // A zero-byte audio file is held back whatever its age or sidecar.
            if (size == 0)
            {
                // An empty file is no recording yet; count it as still being written.
                unsettled.Add(path);
                continue;
            }

            double modified = seconds + nanos / 1e9;
            // ChangeExtension replaces only the last extension, so "a.b.m4a" pairs with
            // "a.b.json".
            string sidecar = Path.ChangeExtension(path, ".json");
            var info = new Dictionary<string, JsonElement>(StringComparer.Ordinal);
            bool hasSidecar = false;
            // Any regular sidecar file sets hasSidecar, even one that turns out to be corrupt, so
            // it still skips the settle wait and is cleared or moved along with the audio.
            if (StatRegular(sidecar) is not null)
            {
                hasSidecar = true;
                try
                {
                    using JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(sidecar));
                    // A root that is an array or a scalar leaves info empty.
                    if (document.RootElement.ValueKind == JsonValueKind.Object)
                    {
                        var loaded = new Dictionary<string, JsonElement>(StringComparer.Ordinal);
                        bool finite = true;
                        foreach (JsonProperty pair in document.RootElement.EnumerateObject())
                        {
                            // A single non-finite number makes the whole sidecar count as saying
                            // nothing; loaded is adopted only when every property passes.
                            if (pair.Value.ValueKind == JsonValueKind.Number
                                && !double.IsFinite(pair.Value.GetDouble()))
                            {
                                finite = false;
                                break;
                            }
                            // Clone lets the element outlive the disposed JsonDocument; a repeated
                            // key keeps its last value.
                            loaded[pair.Name] = pair.Value.Clone();
                        }
                        if (finite) info = loaded;
                    }
                }
                catch (Exception e) when (e is JsonException or IOException or UnauthorizedAccessException)
                {
                    // Corrupt sidecar: carry on as if it said nothing.
                }
            }

            // A recording without a sidecar may still be being written; wait it out.
            if (!hasSidecar && current - modified < settleSeconds)
            {
                // Only sidecar-less files wait: with a 2-second settle, a file modified 1 s ago is
                // held and one modified 2.5 s ago proceeds.
                unsettled.Add(path);
                continue;
            }

            // Without a usable started_at, the file's mtime is taken as a local time in the given
            // zone.
            NoteTimestamp startedAt =
                ParseStartedAt(info.TryGetValue("started_at", out var started) ? started : null, zone)
                ?? NoteTimestamp.Local(Instant.FromSeconds(modified), zone);
            string? uuid = null;
            if (info.TryGetValue("id", out JsonElement idValue))
            {
                // A string id is used as written; a number or boolean goes through
                // PythonNumberStr, so 7 becomes "7" and true becomes "1".
                string? raw = idValue.ValueKind == JsonValueKind.String
                    ? idValue.GetString()
                    : NumberOf(idValue) is double n ? PythonNumberStr(n) : null;
                // An id that is blank once stripped is ignored, but a kept id is not stripped.
                if (raw is not null && PythonText.Strip(raw).Length > 0)
                {
                    uuid = raw;
                }
            }
            double? duration = info.TryGetValue("duration_sec", out var d) ? NumberOf(d) : null;
            // An unknown or non-string source falls back to "inbox" when info is empty (no
            // sidecar, or one that said nothing usable) and to "hotkey" otherwise.
            string source = info.TryGetValue("source", out var src)
                && src.ValueKind == JsonValueKind.String
                && NoteSources.Contains(src.GetString()!, StringComparer.Ordinal)
                    ? src.GetString()!
                    : info.Count == 0 ? "inbox" : "hotkey";

            // The fallback UUID takes the mtime as total nanoseconds, seconds times 1e9 plus the
            // fraction.
            recordings.Add(new Recording(
                path,
                hasSidecar ? sidecar : null,
                source,
                uuid
                    ?? DropInUuid(path, size, seconds * 1_000_000_000L + nanos),
                startedAt,
                duration));
        }

        recordings = recordings
            .OrderBy(r => r.StartedAt.ToInstant(zone).TimeIntervalSince1970)
            .ToList();
        return (recordings, unsettled);
    }

    /// <summary>An absolute <c>Media</c> wins, per the <c>Path.joinpath</c> rule.</summary>
    internal static string AppendingRelative(string root, string relative)
    {
        // An empty relative gives the root; ("/s", "media/a.m4a") gives "/s/media/a.m4a", while
        // "/x/a.m4a" is returned unchanged.
        if (string.IsNullOrEmpty(relative)) return root;
        return relative.StartsWith('/') ? relative : Path.Combine(root, relative);
    }

    /// <summary>Turn every settled inbox recording into a note. A recording already ingested is not written again.</summary>
    public static RecordingsReport IngestRecordings(
        Store store,
        TimeZoneInfo zone,
        Func<string, AudioProbe?> probe,
        Action<string> log,
        int? limit = null,
        double settleSeconds = SettleSeconds,
        Func<bool>? isCancelled = null,
        Func<string, bool>? probeSupports = null)
    {
        // probeSupports is consulted only by HealNote when deciding whether a note's old audio may
        // be deleted.
        probeSupports ??= DecoderClaims;
        store.EnsureLayout();
        var report = new RecordingsReport();
        var (recordings, unsettled) = Scan(store, zone, settleSeconds);
        // Unsettled files are counted and logged even when no recording is ready.
        report.Unsettled = unsettled.Count;
        foreach (string path in unsettled)
        {
            log($"  still being written, skipping this pass: {Path.GetFileName(path)}");
        }
        if (recordings.Count == 0) return report;

        (List<(string Path, Note Note)> notes, List<UnreadableNote> unreadable) = store.AllNotesWithPaths();
        var existing = new Dictionary<string, Note>(StringComparer.Ordinal);
        foreach ((_, Note note) in notes)
        {
            // TryAdd keeps the first note met for each SourceUuid; later notes sharing it are not
            // indexed.
            existing.TryAdd(note.SourceUuid, note);
        }
        foreach (UnreadableNote broken in unreadable)
        {
            log($"  UNREADABLE  {broken}");
        }

        int wrote = 0;
        foreach (Recording recording in recordings)
        {
            // The cap counts new notes and heals only, so skipped or set-aside recordings never
            // use it up; a limit of 0 processes nothing.
            if (limit is { } cap && wrote >= cap) break;
            // Cancellation is checked between recordings only, never during a write.
            if (isCancelled is not null && isCancelled()) break;

            if (existing.TryGetValue(recording.SourceUuid, out Note? already))
            {
                log($"  already ingested as {already.Id}: {recording.Label}");
                string landed = AppendingRelative(store.Root, already.Media);
                // Both copies are probed so the comparison below sees size, duration and content
                // of each.
                AudioEvidence droppedEvidence = AudioEvidence.Read(recording.Audio, probe);
                AudioEvidence landedEvidence = AudioEvidence.Read(landed, probe);

                // When the inbox copy says more than the filed one, the note
                // is re-filed from it and the inbox copy drains.
                if (droppedEvidence.IsBetterThan(landedEvidence))
                {
                    if (HealNote(store, already, recording, droppedEvidence, landedEvidence, probe, probeSupports, log))
                    {
                        // The note is re-read so that the index and Drain use the media path
                        // HealNote actually stored.
                        Note healed = store.NoteById(already.Id) ?? already;
                        existing[recording.SourceUuid] = healed;
                        report.Healed++;
                        wrote++;
                        // A heal whose drain fails still counts as Healed, and also as Unresolved
                        // and Failed.
                        if (!Drain(recording, AppendingRelative(store.Root, healed.Media), log))
                        {
                            report.Unresolved++;
                            report.Failed++;
                        }
                    }
                    else
                    {
                        report.Unresolved++;
                        report.Failed++;
                    }
                    continue;
                }

                // Otherwise the note stands: a copy the note already holds is
                // delivered, a silent one is set aside, and anything else is
                // left for a human.
                if (landedEvidence.Exists && landedEvidence.Size == droppedEvidence.Size)
                {
                    if (Drain(recording, landed, log))
                    {
                        report.Skipped++;
                    }
                    else
                    {
                        report.Unresolved++;
                        report.Failed++;
                    }
                }
                else if (droppedEvidence.Content == AudioContent.Silent)
                {
                    if (SetAsideInboxCopy(store, recording, log))
                    {
                        report.SetAside++;
                    }
                    else
                    {
                        report.Unresolved++;
                        report.Failed++;
                    }
                }
                else
                {
                    // There is something here the note does not say; leaving
                    // it for a human beats quietly telling it done.
                    Drain(recording, landed, log);
                    // This case is counted Unresolved and Failed whatever Drain did.
                    report.Unresolved++;
                    report.Failed++;
                }
                continue;
            }

            NoteTimestamp t = recording.StartedAt;
            var note = new Note
            {
                Id = store.AllocateId(NoteId.MakeId(t, "", zone), recording.SourceUuid),
                Type = "memo",
                Title = string.Create(CultureInfo.InvariantCulture, $"Recording {t.Year:D4}-{t.Month:D2}-{t.Day:D2} {t.Hour:D2}:{t.Minute:D2}"),
                Source = recording.Source,
                Captured = t,
                SourceUuid = recording.SourceUuid,
                Engine = "none",
                Quality = "pending",
                DurationSec = recording.DurationSec,
            };
            try
            {
                // On failure the recording stays in the inbox, is not indexed, and is retried on a
                // later pass.
                store.WriteNote(note, null, mediaSource: recording.Audio);
            }
            catch (Exception e) when (e is StoreException or IOException or UnauthorizedAccessException)
            {
                log($"  FAILED   {recording.Label}: {e.Message}");
                report.Failed++;
                continue;
            }
            log($"  wrote  {note.Id}");
            // Indexing now sends a later recording with the same UUID in this pass to the
            // already-ingested branch.
            existing[recording.SourceUuid] = note;
            report.Written++;
            wrote++;
            // The drain result is not counted; a copy left behind is met next pass as already
            // ingested.
            Drain(recording, AppendingRelative(store.Root, note.Media), log);
        }
        return report;
    }

    /// <summary>Remove a recording's inbox copy, once it is provable that the filed copy is the same file.</summary>
    public static bool Drain(Recording recording, string mediaLanded, Action<string> log)
    {
        // The filed copy must be a regular file; only byte size is compared, never content.
        if (StatRegular(mediaLanded) is not (long landedSize, _, _))
        {
            log($"  keeping {recording.Label} in the inbox: no copy at {mediaLanded}");
            return false;
        }
        if (StatRegular(recording.Audio) is not (long droppedSize, _, _))
        {
            // The inbox copy vanished between the scan and now.
            log($"  could not clear {recording.Label} from the inbox: it is no longer there");
            return false;
        }
        if (landedSize != droppedSize)
        {
            log($"  keeping {recording.Label} in the inbox: {mediaLanded} is a different size");
            return false;
        }
        try
        {
            File.Delete(recording.Audio);
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            log($"  could not clear {recording.Label} from the inbox: {e.Message}");
            return false;
        }
        // The audio is already gone, so a failed sidecar delete still returns true.
        if (recording.Sidecar is { } sidecar)
        {
            try
            {
                File.Delete(sidecar);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                // The recording is filed; an orphaned sidecar is only noise.
                log($"  could not clear {recording.Label} from the inbox: {e.Message}");
            }
        }
        return true;
    }

    /// <summary>
    /// Describes evidence for the re-file log line: a duration when one was read, else whether the
    /// file was missing, silent or unreadable.
    /// </summary>
    private static string Spoken(AudioEvidence evidence)
    {
        if (evidence.Seconds is { } seconds)
        {
            return CFormat.Fixed(seconds, 1) + "s of audio";
        }
        if (!evidence.Exists) return "nothing";
        return evidence.Content == AudioContent.Silent ? "no audio" : "an unreadable file";
    }

    /// <summary>Re-file a note from an inbox copy that says more than the audio it points at, and remove the audio it replaces when that is provably dead.</summary>
    private static bool HealNote(
        Store store,
        Note existing,
        Recording recording,
        AudioEvidence recovered,
        AudioEvidence superseded,
        Func<string, AudioProbe?> probe,
        Func<string, bool> probeSupports,
        Action<string> log)
    {
        // A Markdown round trip yields a separate Note, so changes below leave the existing one as
        // it was if the write fails.
        Note corrected = Note.FromMarkdown(existing.ToMarkdown());
        // The probed duration wins; the sidecar's value is used only when probing gave none.
        corrected.DurationSec = recovered.Seconds ?? recording.DurationSec;
        corrected.Waveform = null;
        // The old media path is captured before WriteNote, which may point the note at new media.
        string? landed = existing.Media;
        string? landedPath = landed is null ? null : AppendingRelative(store.Root, landed);
        try
        {
            store.WriteNote(corrected, mediaSource: recording.Audio);
        }
        catch (Exception e) when (e is StoreException or IOException or UnauthorizedAccessException)
        {
            log($"  could not re-file {existing.Id} from {recording.Label}: {e.Message}");
            return false;
        }
        // The note is read back and its stored audio must match the recovered size before the heal
        // counts.
        Note? confirmed = store.NoteById(existing.Id);
        if (confirmed?.Media is not { } media)
        {
            log($"  re-filed {existing.Id} but it no longer names its audio — keeping {recording.Label}");
            return false;
        }
        string stored = AppendingRelative(store.Root, media);
        if (AudioEvidence.Read(stored, probe).Size != recovered.Size)
        {
            log($"  re-filed {existing.Id} but its audio did not land — keeping {recording.Label}");
            return false;
        }
        log($"  re-filed {existing.Id} from {recording.Label}: {Spoken(recovered)}, where the note had {Spoken(superseded)}");

        // The audio the note pointed at before goes only when it is silent,
        // or unreadable in a format the decoder claims to open.
        if (landedPath is { } replaced && !PathRules.Equal(Path.GetFullPath(replaced), Path.GetFullPath(stored)) && superseded.Exists)
        {
            bool dead = superseded.Content == AudioContent.Silent
                || (superseded.Content == AudioContent.Unreadable && probeSupports(replaced));
            if (!dead)
            {
                log($"  left the note's previous audio beside it: {Path.GetFileName(replaced)}");
            }
            else
            {
                try
                {
                    // A failed delete is ignored and the heal still succeeds.
                    File.Delete(replaced);
                    log($"  removed the empty file it used to point at: {Path.GetFileName(replaced)}");
                }
                catch (Exception e) when (e is IOException or UnauthorizedAccessException)
                {
                    // A leftover file is harmless.
                }
            }
        }
        return true;
    }

    private static bool SetAsideInboxCopy(Store store, Recording recording, Action<string> log)
    {
        // Silent copies go to inbox/discarded; a CreateDirectory or audio move failure returns
        // false and leaves the copy in place.
        string directory = Path.Combine(store.InboxDir, "discarded");
        try
        {
            Directory.CreateDirectory(directory);
            // The audio moves first, so a sidecar move failure cannot strand the audio in the
            // inbox.
            string moved = MoveAside(recording.Audio, directory);
            if (recording.Sidecar is { } sidecar)
            {
                try
                {
                    MoveAside(sidecar, directory);
                }
                catch (Exception e) when (e is IOException or UnauthorizedAccessException)
                {
                    // The sidecar is only a hint; its absence does not matter.
                }
            }
            log($"  set aside {recording.Label}: it opens fine and holds no audio at all — moved to inbox/discarded/{Path.GetFileName(moved)}");
            return true;
        }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException)
        {
            // Cannot move it out of the way; leave it where it is for a human.
            log($"  could not set {recording.Label} aside: {e.Message}");
            return false;
        }
    }

    /// <summary>
    /// Picks a free name by numbering: if "a.m4a" is taken it tries "a-2.m4a", then "a-3.m4a"; an
    /// extensionless "a" becomes "a-2". Files and directories both count as taken.
    /// </summary>
    private static string MoveAside(string file, string directory)
    {
        string stem = Path.GetFileNameWithoutExtension(file);
        string extension = Path.GetExtension(file).TrimStart('.');
        string destination = Path.Combine(directory, Path.GetFileName(file));
        int counter = 2;
        while (File.Exists(destination) || Directory.Exists(destination))
        {
            string name = extension.Length == 0
                ? string.Create(CultureInfo.InvariantCulture, $"{stem}-{counter}")
                : string.Create(CultureInfo.InvariantCulture, $"{stem}-{counter}.{extension}");
            destination = Path.Combine(directory, name);
            counter++;
        }
        // File.Move does not overwrite, so a name taken after the check throws IOException, which
        // SetAsideInboxCopy catches.
        File.Move(file, destination);
        return destination;
    }
}
