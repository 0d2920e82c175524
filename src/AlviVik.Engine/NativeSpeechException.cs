namespace AlviVik.Engine;

/// <summary>A call into the speech library failed; <see cref="Kind"/> is "oom" or "runtime", as a fault reports it.</summary>
public class NativeSpeechException(string kind, string message) : Exception(message)
{
    /// <summary>
    /// Only "oom" and "runtime" come from NemoSpeech.KindOf; EngineFault passes Kind to the app
    /// unchanged.
    /// </summary>
    public string Kind { get; } = kind;
}

/// <summary>A model would not load, so the engine cannot start.</summary>
public sealed class EngineLoadException(string kind, string message) : NativeSpeechException(kind, message);
