namespace AlviVik.Core.Transcript;

/// <summary>Attributing a transcript utterance to a speaker slot.</summary>
public abstract record SpeakerTarget
{
    /// <summary>
    /// Existing points at a slot by its number; New supplies a name instead.
    /// </summary>
    public sealed record Existing(int Number) : SpeakerTarget;
    public sealed record New(string Name) : SpeakerTarget;
}
