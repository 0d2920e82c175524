namespace AlviVik.Core.Dictation;

/// <summary>
/// The Silero voice-activity model could not be used.
/// </summary>
public sealed class SileroModelException : Exception
{
    /// <summary>
    /// Carries only a message; no inner exception is kept.
    /// </summary>
    public SileroModelException(string message) : base(message) { }
}
