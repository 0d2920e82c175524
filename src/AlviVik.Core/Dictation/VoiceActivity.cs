namespace AlviVik.Core.Dictation;

/// <param name="At">Recording time in seconds at the end of the decided 4096-sample chunk.</param>
public readonly record struct VoiceDecision(bool Speaking, double At);

/// <summary>
/// Speech detection with hysteresis: enter at 0.5, stay at 0.35. Audio is decided in chunks of
/// 4096 samples, eight frames each, with the chunk probability 1 − ∏(1 − p) over its frames.
/// A decision is made only once its whole 4096 samples exist.
/// </summary>
public sealed class VoiceActivity
{
    public const int ChunkSize = 4096;
    const int FramesPerChunk = 8;

    readonly Func<float[], int, float> _frame; // A 512-sample frame at offset; the same stream for the whole session.
    readonly float _enter, _stay;
    readonly float[] _pending = new float[ChunkSize];
    int _filled;
    long _processed; // Samples the model has consumed, for time — zero until the first chunk completes.
    bool _speaking;

    public VoiceActivity(SileroModel model, float enter = 0.5f, float stay = 0.35f)
        : this(FrameOf(model), enter, stay) { }

    internal VoiceActivity(Func<float[], int, float> frame, float enter = 0.5f, float stay = 0.35f)
    {
        _frame = frame;
        _enter = enter;
        _stay = stay;
    }

    static Func<float[], int, float> FrameOf(SileroModel model)
    {
        ArgumentNullException.ThrowIfNull(model);
        var stream = model.Open(); // One stream for the session: its context is continuous across chunks.
        // The lambda captures the one stream, so LSTM state and context carry across every chunk.
        return (chunk, offset) => stream.Process(chunk.AsSpan(offset, SileroModel.FrameSize));
    }

    /// <summary>Probability of the latest decision; NaN before the first.</summary>
    public float LastProbability { get; private set; } = float.NaN; // Diagnostic only.

    /// <summary>
    /// Empty input returns an empty list. A partial chunk is kept for the next call, and one call
    /// may return several decisions.
    /// </summary>
    public List<VoiceDecision> Ingest(ReadOnlySpan<float> samples16k)
    {
        var fresh = new List<VoiceDecision>();
        while (samples16k.Length > 0)
        {
            var take = Math.Min(ChunkSize - _filled, samples16k.Length);
            samples16k[..take].CopyTo(_pending.AsSpan(_filled));
            _filled += take;
            samples16k = samples16k[take..];
            if (_filled < ChunkSize) break;

            // _pending is read below before any later copy into it, so resetting first is
            // harmless.
            _filled = 0;
            // This is incremented before the time is taken, so At marks the chunk's end: the first
            // decision is at 4096 / 16000 = 0.256 s.
            _processed += ChunkSize;
            // Noisy-or: eight frames at 0.2 give 1 − 0.8⁸ ≈ 0.83, and a single frame at 0.5
            // already reaches 0.5.
            var keep = 1.0;
            for (var frame = 0; frame < FramesPerChunk; frame++)
                keep *= 1f - _frame(_pending, frame * SileroModel.FrameSize);
            var probability = (float)(1 - keep);
            LastProbability = probability;
            // A chunk at 0.4 keeps ongoing speech going but does not start it.
            _speaking = probability >= (_speaking ? _stay : _enter);
            fresh.Add(new(_speaking, _processed / (double)SileroModel.SampleRate));
        }
        return fresh;
    }
}

/// <summary>
/// What the worker tells the app about decided audio:
/// coverage the decisions passed (a whole chunk counts even as quiet) and
/// speech the latest decided instant showed.
/// </summary>
public sealed class VoiceSummary
{
    public double? DecidedUntil { get; private set; }
    public double? LastSpeech { get; private set; }

    public void Add(VoiceDecision d)
    {
        // Max keeps both values from moving backwards if decisions arrive out of order.
        DecidedUntil = Math.Max(DecidedUntil ?? d.At, d.At);
        if (d.Speaking) LastSpeech = Math.Max(LastSpeech ?? d.At, d.At);
    }

    /// <summary>Passes coverage to the gate as quiet, then the latest speech as speaking.</summary>
    public static void Apply(SilenceGate gate, double? decidedUntil, double? lastSpeech)
    {
        ArgumentNullException.ThrowIfNull(gate);
        // A null value skips its call; when both values come from one summary, lastSpeech is never
        // later than decidedUntil.
        if (decidedUntil is { } u) gate.Voice(false, u);
        if (lastSpeech is { } s) gate.Voice(true, s);
    }
}
