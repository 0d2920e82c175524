namespace AlviVik.App.Dictation;

/// <summary>
/// How the dictation reacts, and how long it waits, in one place.
/// </summary>
internal sealed record DictationTimings
{
    /// <summary>How often the state is checked.</summary>
    public TimeSpan Tick { get; init; } = TimeSpan.FromMilliseconds(100);

    /// <summary>
    /// 150 ms is one and a half default Ticks; changing Tick alone leaves this value as it is.
    /// </summary>
    public TimeSpan ReadyHint { get; init; } = TimeSpan.FromMilliseconds(150);

    /// <summary>
    /// How long the engine gets to be ready before a dictation gives up.
    /// </summary>
    public TimeSpan EngineWait { get; init; } = TimeSpan.FromSeconds(60);

    /// <summary>How long the first audio may take to arrive.</summary>
    public TimeSpan FirstAudioWithin { get; init; } = TimeSpan.FromSeconds(5);

    /// <summary>The "microphone is silent" warning.</summary>
    public TimeSpan SilentMicAfter { get; init; } = TimeSpan.FromSeconds(2);

    public TimeSpan FlushDeadline { get; init; } = TimeSpan.FromSeconds(6);
    /// <summary>
    /// All values are init-only, so a variant is made with a with-expression while these defaults
    /// stay fixed.
    /// </summary>
    public TimeSpan WallCap { get; init; } = TimeSpan.FromSeconds(130);
    public TimeSpan Flash { get; init; } = TimeSpan.FromSeconds(1.5);
    public TimeSpan AfterInsert { get; init; } = TimeSpan.FromSeconds(0.2);
}
