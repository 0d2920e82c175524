using System.Globalization;

namespace AlviVik.Core.Store;

/// <summary>A recording that is really on disk now — an audio file and the sidecar describing it.
/// <c>Source</c> and <c>SourceUuid</c> are the recorder's own identity for it.</summary>
public sealed record Recording(string Audio, string Sidecar, string Source, string SourceUuid,
                               NoteTimestamp StartedAt, double? DurationSec)
{
    /// <summary>The filename for display — the platform's ID is opaque to a human.</summary>
    public string Label => Path.GetFileName(Audio);
}

/// <summary>
/// What one pass of recording ingestion wrote, found already filed, or left for a later pass —
/// and what, if anything, it could not place.
///
/// <c>Unsettled</c> recordings were passed over and are left for the next run, so a non-zero value
/// is reported rather than treated as a failure. <c>Unresolved</c> recordings could not be filed
/// and stay in the inbox.
/// </summary>
public sealed class RecordingsReport
{
    public int Written { get; set; }
    /// <summary>
    /// Shown as "re-filed" in the summary.
    /// </summary>
    public int Healed { get; set; }
    public int Skipped { get; set; }
    public int SetAside { get; set; }
    public int Unsettled { get; set; }
    public int Unresolved { get; set; }
    public int Failed { get; set; }

    /// <summary>The human-readable summary ingestion prints.</summary>
    public string Render()
    {
        // The invariant culture keeps the summary's numbers the same whatever the machine's
        // locale.
        var c = CultureInfo.InvariantCulture;
        var lines = new List<string>
        {
            string.Create(c, $"{Written} written, {Healed} re-filed, {Skipped} already present, {Failed} failed"),
        };
        // Each extra line appears only when its count is non-zero, so a clean run prints the
        // headline alone.
        if (SetAside != 0)   lines.Add(string.Create(c, $"  no audio in them         {SetAside}  (moved to inbox/discarded/)"));
        if (Unresolved != 0) lines.Add(string.Create(c, $"  could not be filed       {Unresolved}  (still in the inbox — see above)"));
        if (Unsettled != 0)  lines.Add(string.Create(c, $"  still being written      {Unsettled}  (left for the next run)"));
        // Joined with "\n" rather than the platform newline, so the text is identical on every
        // system.
        return string.Join("\n", lines);
    }
}
