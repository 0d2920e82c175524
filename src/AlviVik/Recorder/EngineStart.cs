using AlviVik.Engine;

namespace AlviVik.App.Recorder;

/// <summary>
/// The app's engine as the starter left it: the engine to record with (an unavailable one
/// that says why, when none loaded), the client whose disposal stops the host, whether it
/// tells speakers apart, and the words the Engine line shows.
/// </summary>
public sealed record EngineStart(IEngine Engine, IAsyncDisposable? Client, bool Diarizing, string Label);

/// <summary>Where the engine is for a caller that cannot wait for it: still starting, ready, or off for good.</summary>
public enum EngineReadiness
{
    /// <summary>
    /// The engine is still starting.
    /// </summary>
    Preparing,
    /// <summary>
    /// An engine has loaded.
    /// </summary>
    Ready,
    /// <summary>
    /// No engine will load in this run.
    /// </summary>
    Off,
}

/// <summary>The Engine line's words: what the words are transcribed on, or why they are not.</summary>
public static class EngineLabel
{
    /// <summary>
    /// "RTX 4070" gives "Graphics card (RTX 4070)".
    /// </summary>
    public static string GraphicsCard(string adapterName) => "Graphics card (" + adapterName + ")";

    /// <summary>
    /// "the transcription models are damaged" gives "Not available (the transcription models are
    /// damaged)".
    /// </summary>
    public static string NotAvailable(string reason) => "Not available (" + reason + ")";
}

/// <summary>
/// The caveat a recording carries when it is saved without a transcript. It is written
/// into the note as it stands, so each one is a whole sentence.
/// </summary>
public static class AudioOnlyCaveat
{
    /// <summary><paramref name="reason"/> as a sentence: capitalised, one full stop.</summary>
    public static string Sentence(string reason)
    {
        ArgumentNullException.ThrowIfNull(reason);
        string text = reason.Trim().TrimEnd('.').TrimEnd();
        // " the engine failed.. " becomes "The engine failed.". Blank text, or text of only full
        // stops, gives "" rather than a lone full stop.
        return text.Length == 0 ? "" : char.ToUpperInvariant(text[0]) + text[1..] + ".";
    }

    /// <summary>An engine that failed or faulted, in its own words.</summary>
    public static string FromFault(string message) =>
        Sentence("Transcription could not start: " + message);

    /// <summary>The host's problems are already sentences the user can act on; none is still a failure to say.</summary>
    public static string FromProblems(IReadOnlyList<string> problems)
    {
        ArgumentNullException.ThrowIfNull(problems);
        // With no problems, the caveat reads "Transcription could not start: the engine gave no
        // reason.". Otherwise each problem becomes its own sentence, joined by spaces.
        return problems.Count == 0
            ? FromFault("the engine gave no reason")
            : string.Join(" ", problems.Select(Sentence));
    }
}
