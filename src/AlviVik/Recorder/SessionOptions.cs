namespace AlviVik.App.Recorder;

/// <summary>How one session runs, beyond its devices.</summary>
public sealed record SessionOptions
{
    /// <summary>Whether the engine tells speakers apart.</summary>
    public bool Diarize { get; init; }

    /// <summary>
    /// Defaults to a lambda that drops every message, so the session can log without a null check.
    /// </summary>
    public Action<string> Log { get; init; } = _ => { };

    /// <summary>The screen to record beside the audio, or none.</summary>
    public IScreenCapture? Screen { get; init; }

    /// <summary>The process whose own sound system capture leaves out.</summary>
    public int ProcessId { get; init; } = Environment.ProcessId;

    /// <summary>How long a microphone has to deliver its first audio.</summary>
    public TimeSpan MicStartTimeout { get; init; } = TimeSpan.FromSeconds(5);

    /// <summary>The zone names and notes are written in.</summary>
    public TimeZoneInfo Zone { get; init; } = TimeZoneInfo.Local;

    /// <summary>How long the screen video has to finish its file.</summary>
    public TimeSpan ScreenFinishTimeout { get; init; } = TimeSpan.FromSeconds(30);

    /// <summary>How long the engine has to finish a channel's words.</summary>
    public TimeSpan FinishTimeout { get; init; } = TimeSpan.FromSeconds(30);
}
