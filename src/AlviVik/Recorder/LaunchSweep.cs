using System.Runtime.InteropServices;
using AlviVik.Audio;
using AlviVik.Core.Store;
using AlviVik.Platform;

namespace AlviVik.App.Recorder;

/// <summary>
/// The recording folder's failure cleanup, run on every launch before
/// anything begins.
///
/// A recording that dies before it reaches the inbox leaves hidden files
/// behind: a <c>.X.encoding.m4a</c> beside a <c>.X.part.wav</c>. This is the
/// moment cleaning them up is safe, because nothing can be recording.
/// </summary>
public static class LaunchSweep
{
    public static SweepReport Run(RecorderPaths paths, IAacEncoder aac)
    {
        ArgumentNullException.ThrowIfNull(paths);
        ArgumentNullException.ThrowIfNull(aac);

        List<string> committed = new();
        List<string> problems = new();

        // Nothing has been created this session, so a missing folder is a
        // fresh install, and creating empty folders to look would be the
        // sweep writing where it came to clean.
        if (!Directory.Exists(paths.Recording))
        {
            // Returns an empty report without creating anything.
            return new SweepReport(committed, problems);
        }

        // Ordinal, so names that differ only in case are distinct.
        HashSet<string> recording = Names(paths.Recording);

        // Nothing is recording, so an encoding partial beside its part WAV
        // is left from an encode that never finished; the WAV stays and is
        // salvaged below. An encoding partial without its WAV is left alone.
        foreach (string name in recording)
        {
            // Only hidden names count, that is, a leading dot and the .encoding.m4a suffix.
            if (name.StartsWith('.') && name.EndsWith(".encoding.m4a", StringComparison.Ordinal))
            {
                // ".abc.encoding.m4a" gives "abc", which is then paired with ".abc.part.wav". The
                // bare ".encoding.m4a" gives "" and is skipped.
                string visible = name[1..^".encoding.m4a".Length];
                if (visible.Length > 0 && recording.Contains("." + visible + ".part.wav"))
                {
                    TryDelete(Path.Combine(paths.Recording, name), problems);
                }
            }
        }

        // The recording folder's names go in, and only the names the inbox sweep picks are
        // deleted.
        foreach (string stray in InboxSweep.StrayInboxPartFiles([.. recording]))
        {
            TryDelete(Path.Combine(paths.Recording, stray), problems);
        }

        // Stranded WAV recordings are salvaged into the inbox; one whose
        // name is already there is left as it is. A salvage that cannot
        // finish keeps its WAV, and the next launch looks again.
        HashSet<string> inbox = Directory.Exists(paths.Inbox)
            ? Names(paths.Inbox)
            : new HashSet<string>();

        foreach (StrandedRecording stranded in StrandedRecording.StrandedInboxRecordings([.. recording]))
        {
            // Only WAV leftovers are salvaged. Other stranded files are left for now.
            if (stranded.FileExtension != "wav")
            {
                continue;
            }
            // Either the audio or the sidecar already present blocks the salvage, so nothing in
            // the inbox is overwritten.
            if (inbox.Contains(stranded.Stem + ".m4a") || inbox.Contains(stranded.SidecarName))
            {
                problems.Add($"{stranded.HiddenName} is already in the inbox as {stranded.Stem}; left as it is.");
                continue;
            }

            if (Salvage(paths, aac, stranded, problems))
            {
                committed.Add(stranded.Stem);
            }
        }

        return new SweepReport(committed, problems);
    }

    private static bool Salvage(RecorderPaths paths, IAacEncoder aac, StrandedRecording stranded, List<string> problems)
    {
        string hidden = Path.Combine(paths.Recording, stranded.HiddenName);
        // A partial from an earlier failed try is replaced by this encode.
        string encoding = paths.Encoding(stranded.Stem);
        try
        {
            // The RIFF header is repaired before the file is measured or
            // encoded.
            if (!PartWavRepair.Repair(hidden))
            {
                problems.Add($"{stranded.HiddenName} is not a WAV the repair takes; left as it is.");
                return false;
            }

            // The duration from the data size: a 44-byte header, 4 bytes a
            // frame, 48 kHz.
            long frames = (new FileInfo(hidden).Length - PartWavWriter.HeaderBytes) / PartWavWriter.BlockAlign;
            // The encode reads the hidden WAV and writes the encoding partial. The WAV is
            // untouched until the commit succeeds.
            aac.Encode(hidden, encoding);

            // The store's layout is ensured before the move, since the inbox folder may not exist
            // yet.
            new AlviVik.Core.Store.Store(paths.StoreRoot).EnsureLayout();
            // The hidden .part.m4a name keeps the audio out of sight until the commit makes it
            // visible.
            string buried = Path.Combine(paths.Inbox, "." + stranded.Stem + ".part.m4a");
            File.Move(encoding, buried, overwrite: true);
            // Duration is frames divided by the sample rate. At 48 kHz, 96,000 frames are 2.0 s.
            InboxCommit.Commit(
                buried,
                Path.Combine(paths.Inbox, stranded.Stem + ".m4a"),
                Path.Combine(paths.Inbox, stranded.SidecarName),
                stranded.SalvagedSidecarJson(frames / (double)PartWavWriter.SampleRate));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or InvalidDataException or InboxCommitException or COMException)
        {
            // The encoding partial goes; the WAV stays for the next launch.
            TryDelete(encoding, problems);
            problems.Add($"{stranded.HiddenName}: {ex.Message}");
            return false;
        }
        // Any other failure, such as the encoder's own exception types, fails
        // this recording only; the sweep finishes the rest and the next
        // launch tries again.
        catch (Exception ex)
        {
            TryDelete(encoding, problems);
            problems.Add($"{stranded.HiddenName}: unexpected {ex.GetType().Name}: {ex.Message} Left as it is.");
            return false;
        }

        // The WAV is deleted only after a successful commit. If deleting fails, it is reported but
        // the salvage still counts.
        TryDelete(hidden, problems);
        return true;
    }

    /// <summary>
    /// The names of the entries directly in a folder.
    /// </summary>
    private static HashSet<string> Names(string dir) =>
        new(Directory.EnumerateFileSystemEntries(dir).Select(Path.GetFileName).OfType<string>(), StringComparer.Ordinal);

    /// <summary>
    /// A file that is already gone is not a problem, since File.Delete does not throw for it.
    /// </summary>
    private static void TryDelete(string path, List<string> problems)
    {
        try { File.Delete(path); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            problems.Add($"{Path.GetFileName(path)}: {ex.Message}");
        }
    }
}

/// <summary>
/// Committed holds the stems salvaged into the inbox. Problems holds one line for each thing
/// skipped or failed.
/// </summary>
public sealed record SweepReport(IReadOnlyList<string> Committed, IReadOnlyList<string> Problems);
