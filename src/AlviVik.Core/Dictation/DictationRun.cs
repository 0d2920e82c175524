using AlviVik.Core.Transcript;

namespace AlviVik.Core.Dictation;

/// <summary>
/// The silence gate run over recorded audio. Batches of 1600 samples: 100 ms of 16 kHz audio.
/// </summary>
public static class DictationRun
{
    public const int Batch = 1600;

    private const double Rate = 16_000;

    /// <summary>
    /// Walks the gate over a finished 16 kHz mono file in 100 ms batches, the way the live
    /// pause does over the mic, padding with silence past the end until the gate decides.
    /// `step` is called after each batch with the processed time and the verdict.
    /// </summary>
    public static DictationOutcome OverFile(
        float[] samples,
        IDictationTranscriber transcriber,
        VoiceActivity? voiceActivity = null,
        Action<double, SilenceGate.Verdict>? step = null)
    {
        ArgumentNullException.ThrowIfNull(samples);
        ArgumentNullException.ThrowIfNull(transcriber);

        // The gate's clock starts at zero, the same origin as the offset / Rate times below.
        SilenceGate gate = new(0);
        // Zero-filled batch that keeps time moving once the file runs out; the loop ends only on a
        // verdict other than Waiting.
        float[] padding = new float[Batch];
        int offset = 0;
        while (true)
        {
            // Start time of this batch, while processed below is its end: offset 3200 gives 0.2 s
            // here and 0.3 s after the step.
            double pushed = offset / Rate;
            // The last real batch may be shorter: 2000 samples give a 1600 batch and then a 400
            // one.
            ReadOnlySpan<float> batch = offset < samples.Length
                ? samples.AsSpan(offset, Math.Min(Batch, samples.Length - offset))
                : padding;
            transcriber.Ingest(batch);
            if (voiceActivity is not null)
            {
                foreach (VoiceDecision decision in voiceActivity.Ingest(batch))
                {
                    gate.Voice(decision.Speaking, decision.At);
                }
            }
            // Padding never reaches the level tracking; only real audio does.
            if (offset < samples.Length)
            {
                gate.Level(Rms(batch), pushed);
            }
            offset += Batch;

            double processed = offset / Rate;
            gate.Heard(DictationText.WordCount(transcriber.RunningText), processed);
            if (transcriber.LastWordEnd is { } end)
            {
                gate.Spoke(end);
            }
            SilenceGate.Verdict verdict = gate.VerdictAt(processed);
            step?.Invoke(processed, verdict);
            switch (verdict)
            {
                case SilenceGate.Verdict.Waiting:
                    continue;
                // Only Insert and Cap flush the transcriber. Every other verdict returns empty
                // text without calling Finish.
                case SilenceGate.Verdict.Insert or SilenceGate.Verdict.Cap:
                    return new DictationOutcome(verdict, transcriber.Finish(), processed);
                default:
                    return new DictationOutcome(verdict, "", processed);
            }
        }
    }

    /// <summary>RMS of a batch (Coordinator.rms): what the level-aware gates listen to.</summary>
    public static float Rms(ReadOnlySpan<float> batch)
    {
        // An empty span would divide zero by zero and give NaN.
        if (batch.Length == 0)
        {
            return 0;
        }
        float sum = 0;
        foreach (float sample in batch)
        {
            sum += sample * sample;
        }
        // A batch of constant 0.5 gives sqrt(0.25) = 0.5.
        return MathF.Sqrt(sum / batch.Length);
    }
}

/// <summary>
/// The gate and the words during a live dictation, one batch at a time: each pushed batch's
/// RMS feeds the gate's level tracking, and the transcriber's words feed what it has heard.
/// </summary>
public sealed class LiveDictationGate
{
    private readonly SilenceGate _gate;
    private long _pushed;

    public LiveDictationGate(double start)
    {
        _gate = new SilenceGate(start);
    }

    /// <summary>How much audio has been pushed, in seconds at 16 kHz.</summary>
    public double PushedSeconds => _pushed / (double)SileroModel.SampleRate;

    public string RunningText { get; private set; } = "";
    public int WordsHeard { get; private set; }
    public double ProcessedSeconds { get; private set; }

    /// <summary>Pushing the batch: its RMS tracks the ambient, like the file's loop.</summary>
    public float Pushed(ReadOnlySpan<float> batch16k)
    {
        float level = DictationRun.Rms(batch16k);
        // The level is stamped with the batch's start time, before _pushed advances, as the file
        // loop does.
        _gate.Level(level, PushedSeconds);
        _pushed += batch16k.Length;
        return level;
    }

    /// <summary>The transcriber's answer to what was pushed.</summary>
    public SilenceGate.Verdict Update(
        IReadOnlyList<Core.Transcript.Segment> words, double processedSeconds,
        double? voiceDecidedUntil, double? lastSpeech)
    {
        ArgumentNullException.ThrowIfNull(words);
        VoiceSummary.Apply(_gate, voiceDecidedUntil, lastSpeech);
        RunningText = DictationText.Join(words);
        WordsHeard = DictationText.WordCount(RunningText);
        // Max keeps the processed time from moving backwards when an older answer arrives late.
        ProcessedSeconds = Math.Max(ProcessedSeconds, processedSeconds);

        _gate.Heard(WordsHeard, ProcessedSeconds);
        // With no words, Spoke is not called and the gate keeps its last speech time.
        if (words.Count > 0)
        {
            _gate.Spoke(words[^1].End);
        }
        return _gate.VerdictAt(ProcessedSeconds);
    }

    /// <summary>A read between batches: the verdict as of now.</summary>
    public SilenceGate.Verdict VerdictAt(double t) => _gate.VerdictAt(t);
}
