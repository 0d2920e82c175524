namespace AlviVik.Core.Dictation;

/// <summary>The engine's dictation channel as <see cref="DictationRun"/> drives it.</summary>
public interface IDictationTranscriber
{
    /// <summary>Pushes 16 kHz mono samples.</summary>
    void Ingest(ReadOnlySpan<float> samples16k);

    /// <summary>
    /// DictationRun counts the words in this after every batch and feeds the count to the gate.
    /// </summary>
    string RunningText { get; }

    /// <summary>When the last recognised word ended, in seconds; null before any word.</summary>
    double? LastWordEnd { get; }

    /// <summary>Flushes the channel and returns the text to insert.</summary>
    string Finish();
}
