namespace AlviVik.Core.Panel;

/// <summary>
/// How long the microphone has carried no signal at all: nothing but exact
/// zero samples since the stream started.
/// </summary>
/// <remarks>Meant to be owned by one party and folded from one source. Two
/// folds over the same buffers would each start at zero and neither could be
/// proven right about where the true zero lies.</remarks>
public struct DigitalSilence
{
    /// <summary>How long the zeros must run before the source counts as digitally silent.</summary>
    public const double WindowSeconds = 0.75;

    /// <summary>Over-read rather than under-read near the threshold, so rounding in the summed durations cannot keep a full window from counting.</summary>
    public readonly bool IsDigitalSilence => !HeardSample && ZeroSeconds + 1e-9 >= WindowSeconds;

    /// <summary>
    /// Starts at zero, with no sample heard, for a default-constructed value.
    /// </summary>
    public double ZeroSeconds { get; private set; }

    /// <summary>Set once a non-zero sample has been observed; from then on nothing more is counted.</summary>
    public bool HeardSample { get; private set; }

    /// <summary>
    /// Counts a buffer's leading zero samples and stops at the first real
    /// one, so a source which recovers part way through a buffer counts only
    /// the zeroes before it.
    /// </summary>
    public void Observe(ReadOnlySpan<float> samples, double sampleRate)
    {
        // A NaN, zero or negative rate would turn the durations into NaN or infinity, so such a
        // call is ignored. Once a sample has been heard, nothing more is counted.
        if (HeardSample || !(sampleRate > 0) || samples.IsEmpty) return;
        var first = -1;
        for (var i = 0; i < samples.Length; i++)
        {
            // -0f equals 0 and counts as silence. NaN never equals 0, so NaN counts as a heard
            // sample.
            if (samples[i] == 0) continue;
            first = i;
            break;
        }
        // Example: 480 zeros at 48000 Hz add 0.01 s. The 0.75 s window takes 36000 zero samples at
        // that rate.
        if (first < 0) ZeroSeconds += samples.Length / sampleRate;
        else { ZeroSeconds += first / sampleRate; HeardSample = true; }
    }

    /// <summary>
    /// True when nothing ever reaches the output: a mic that is digitally
    /// silent, a system capture with no sample and no screen in it.
    /// Any one of those present is something to send, so the caller sends it.
    /// </summary>
    /// <remarks>A captured screen counts as something to send.</remarks>
    public static bool RecordingIsSilent(DigitalSilence microphone, bool systemHeardSample, bool hasVideo)
        => microphone.IsDigitalSilence && !systemHeardSample && !hasVideo;
}
