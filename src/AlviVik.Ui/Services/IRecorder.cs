using AlviVik.Core.Transcript;

namespace AlviVik.Ui.Services;

/// <summary>
/// What the window needs of recording, as one handle it can start, stop and poll: the Record page
/// reads <see cref="Snapshot"/> on a timer rather than being called into from the capture threads.
/// </summary>
public interface IRecorder
{
    /// <summary>
    /// The current state of transcription. Read it again when TranscriptionChanged fires, which may
    /// be off the UI thread.
    /// </summary>
    TranscriptionStatus Transcription { get; }

    /// <summary>Raised, possibly off the UI thread, when <see cref="Transcription"/> changes.</summary>
    event Action? TranscriptionChanged;

    /// <summary>Starts the engine once, off the UI thread, so the first recording isn't slow.</summary>
    Task PrepareAsync();

    bool CanCaptureScreen { get; }

    /// <summary>Whether the next recording also captures the screen.</summary>
    bool CaptureScreen { get; set; }

    /// <summary>
    /// Starts a recording; Completion then holds its outcome instead of null.
    /// </summary>
    Task StartAsync();

    RecorderSnapshot Snapshot { get; }

    /// <summary>The started recording's outcome; null while none was started.</summary>
    Task<RecordingOutcome>? Completion { get; }

    /// <summary>
    /// Ends the started recording and returns the same kind of outcome Completion carries.
    /// </summary>
    Task<RecordingOutcome> StopAsync();

    /// <summary>Names a live speaker; dropped when <paramref name="recording"/> has ended.</summary>
    void NameSpeaker(string slot, string name, int recording);

    /// <summary>Moves a live line to another speaker; dropped when <paramref name="recording"/> has ended.</summary>
    void MoveLine(LiveBlock block, LiveSpeakerOverrides.Target target, int recording);
}

/// <summary>Where a recording stands, as the window shows it.</summary>
public enum RecorderPhase
{
    /// <summary>
    /// Members take their numbers from their position, so inserting one renumbers every phase after
    /// it.
    /// </summary>
    Idle,
    Starting,
    Requesting,
    Recording,
    Saving,
    Saved,
    Failed,
    Transcribing,
    Finishing,
}

/// <summary>One poll of the recorder: what the live panel shows now.</summary>
/// <param name="Notice">A line about the input (transcription stopped, ...), null when all is well.</param>
/// <param name="LimitSeconds">Where the free version stops the recording; null when unlimited.</param>
public sealed record RecorderSnapshot(
    RecorderPhase Phase, double ElapsedSeconds, string LiveText, string? Notice, bool MicMissing, double? LimitSeconds)
{
    /// <summary>
    /// One shared instance for the resting state: phase Idle, no time, empty text, no notice and no
    /// limit.
    /// </summary>
    public static RecorderSnapshot Idle { get; } = new(RecorderPhase.Idle, 0, "", null, false, null);

    /// <summary>The live transcript as runs, each speaker's bound to its block.</summary>
    public IReadOnlyList<LivePanelRun> LiveRuns { get; init; } = [];

    /// <summary>True when this recording also captures the screen.</summary>
    public bool Screen { get; init; }

    /// <summary>Which recording this is, so late edits can't land in the next one.</summary>
    public int Recording { get; init; }

    /// <summary>The names given to live speakers, by slot.</summary>
    public IReadOnlyDictionary<string, string> LiveNames { get; init; } = new Dictionary<string, string>();

    /// <summary>How many live edits the recorder has applied.</summary>
    public int Edits { get; init; }
}

/// <summary>How a recording ended: saved as a note, or failed with a message.</summary>
public sealed record RecordingOutcome(
    RecorderPhase Phase, string? NoteId, string? Path, string? Message, IReadOnlyList<string> Caveats, double DurationSeconds);
