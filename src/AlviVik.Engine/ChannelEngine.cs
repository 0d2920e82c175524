using System.Collections.Concurrent;
using System.Globalization;
using System.Runtime.InteropServices;
using AlviVik.Core.Transcript;

namespace AlviVik.Engine;

/// <summary>
/// Everything one channel needs: its own <see cref="IAsrStream"/>,
/// optionally its own <see cref="IDiarStream"/>, and the
/// <see cref="SpeakerSegmenter"/> that turns probabilities into turns.
/// </summary>
public sealed class ChannelEngine : IDisposable
{
    public const int SampleRate = 16000;

    /// <summary>
    /// Default boost passed to the recognizer together with the phrase list.
    /// </summary>
    public const float DefaultBoost = 2.5f;

    private const int Slots = SpeakerSegmenter.Slots;

    public string Channel { get; }

    private readonly IAsrStream asr;
    private readonly IDiarStream? diar;
    private readonly SpeakerSegmenter? segmenter;
    private readonly Action<string>? log;
    private readonly Action<float[]>? fed;
    private readonly ConcurrentQueue<float[]> inbox = new();
    /// <summary>
    /// Push adds on the caller's thread while Pump subtracts, hence the Interlocked updates.
    /// </summary>
    private long queuedSamples;  // samples not yet in a stream
    private long fedSamples;     // samples the stream has taken
    private long diarCursor;

    private readonly List<Segment> committed = [];
    private IReadOnlyList<Segment> tentative = [];
    private float[] probs = [];

    private readonly Lock gate = new();
    private bool finished;
    private bool disposed;

    public ChannelEngine(string channel, INativeSpeech native, bool diarize,
        IReadOnlyList<string>? phrases = null, float boost = DefaultBoost,
        Action<string>? log = null, Action<float[]>? fed = null)
    {
        Channel = channel;
        this.log = log;
        this.fed = fed;
        asr = native.OpenAsr(phrases ?? [], boost);
        if (!diarize) return;
        try
        {
            diar = native.OpenDiar();
        }
        catch
        {
            asr.Dispose();  // constructor threw → caller's Dispose won't run
            throw;
        }
        segmenter = new SpeakerSegmenter(channel + ":");
    }

    /// <summary>Audio accepted but not yet fed to the model, in seconds.</summary>
    public double BacklogSec => Interlocked.Read(ref queuedSamples) / (double)SampleRate;
    /// <summary>How much audio the channel's stream has taken, in seconds.</summary>
    public double FedSec => fedSamples / (double)SampleRate;

    /// <summary>
    /// Buffers pcm16k for the next pump. Cheap enough to call from an
    /// audio callback; the actual work is in <see cref="Pump"/>.
    /// </summary>
    public void Push(ReadOnlySpan<float> pcm16k)
    {
        // Copied before taking the lock.
        var copy = pcm16k.ToArray();  // caller's buffer is about to be reused
        using var _ = gate.EnterScope();
        // Checked before the empty-input return, so any push after Finish throws.
        if (finished) throw new InvalidOperationException($"channel {Channel} is finished");
        if (copy.Length == 0) return;
        inbox.Enqueue(copy);
        Interlocked.Add(ref queuedSamples, copy.Length);
    }

    /// <summary>
    /// Feeds all buffered audio to the native objects and reads back
    /// whatever they now know. Returns the number of new samples fed.
    /// Must be called from a single engine thread.
    /// </summary>
    public int Pump()
    {
        int n = 0;
        // Bounded by the count at entry, so chunks pushed during the loop wait for the next pump.
        for (int i = inbox.Count; i > 0 && inbox.TryDequeue(out var chunk); i--)
        {
            Interlocked.Add(ref queuedSamples, -chunk.Length);
            asr.Push(chunk);
            diar?.Push(chunk);
            fed?.Invoke(chunk);
            fedSamples += chunk.Length;
            n += chunk.Length;
            DrainAsr();
        }
        ReadDiar();
        return n;
    }

    /// <summary>
    /// Current text: committed words then the partial hypothesis after
    /// them, with the speaker turns found so far.
    /// </summary>
    public (IReadOnlyList<Segment> Segments, IReadOnlyList<SpeakerTurn> Turns) Snapshot()
    {
        var words = new Segment[committed.Count + tentative.Count];
        committed.CopyTo(words);
        for (int i = 0; i < tentative.Count; i++) words[committed.Count + i] = tentative[i];
        return (words, segmenter?.Turns ?? []);
    }

    /// <summary>
    /// Final flush: runs both models to end of stream and returns the
    /// complete words/turns. Further pushes throw.
    /// </summary>
    public (IReadOnlyList<Segment> Segments, IReadOnlyList<SpeakerTurn> Turns) Finish()
    {
        using (gate.EnterScope())
        {
            if (finished) throw new InvalidOperationException($"channel {Channel} is already finished");
            finished = true;
        }
        // finished is set first, so no push can slip in after this pump.
        Pump();  // anything buffered is fed before the final flush
        asr.Finish();
        DrainAsr();
        // The segmenter is finished only after the last frames are read into it.
        if (diar is not null && segmenter is not null) { diar.Finish(); ReadDiar(); segmenter.Finish(); }
        return Snapshot();
    }

    public void Dispose()
    {
        // A second call does nothing. It does not take the gate.
        if (disposed) return;
        disposed = true;
        asr.Dispose();
        diar?.Dispose();
    }

    private void DrainAsr()
    {
        foreach (var r in asr.Drain())
        {
            // A final result appends and clears the partial. A partial replaces the previous
            // partial wholesale.
            if (r.IsFinal) { committed.AddRange(r.Words); tentative = []; }
            else tentative = r.Words;
        }
    }

    private void ReadDiar()
    {
        if (diar is null || segmenter is null) return;
        long fc = diar.FrameCount;
        if (fc <= diarCursor) return;
        long start = diar.ProbsStart;
        // Frames that slid off the history before we got to them are
        // skipped so the segmenter stays aligned.
        if (start > diarCursor)
        {
            long lost = start - diarCursor;
            // The checked casts throw instead of wrapping when a count exceeds int.
            segmenter.Skip(checked((int)lost));
            log?.Invoke(string.Create(CultureInfo.InvariantCulture,
                $"diar frames skipped {lost}"));
            diarCursor = start;
        }
        long avail = fc - start;
        int need = checked((int)(avail * Slots));
        // The buffer at least doubles when it grows and never shrinks.
        if (probs.Length < need)
            probs = new float[Math.Max(need, probs.Length * 2)];
        // The whole history from ProbsStart is copied, but only frames from diarCursor on are
        // appended.
        int copied = diar.CopyProbs(probs.AsSpan(0, need));
        if (copied != avail)
            throw new InvalidOperationException($"diar copied {copied} frames, expected {avail}");
        // For example, with start 100, diarCursor 120 and fc 150, off is 20 and take is 30 frames.
        int off = checked((int)(diarCursor - start));
        int take = checked((int)(fc - diarCursor));
        segmenter.Append(probs.AsSpan(off * Slots, take * Slots), take);
        diarCursor = fc;
    }
}
