using AlviVik.Core.Dictation;
using AlviVik.Core.Transcript;
using AlviVik.Engine;

using System.Text;
using System.Text.Json;

namespace AlviVik.EngineHost;

/// Runs the recorded-dictation contract offline over one finished file. DictationRun is the algorithm and this
/// drives it. The transcriber is the real ChannelEngine over the INativeSpeech this process already owns.
internal static class DictateFile
{
    /// Samples per level reading in the report's trace.
    public const int Batch = 1600;

    /// <summary>
    /// Feeds the whole file through DictationRun in one call. The channel is disposed on return.
    /// </summary>
    public static Result Measure(INativeSpeech native, float[] pcm16k, SileroModel? vad = null, IReadOnlyList<string>? phrases = null)
    {
        // The third argument turns diarization off, as it is for dictation in the host.
        using var channel = new ChannelEngine("dict", native, false, phrases);
        var transcriber = new ChannelTranscriber(channel);
        var levels = new List<Level>();

        var outcome = DictationRun.OverFile(pcm16k, transcriber,
                                            vad is null ? null : new VoiceActivity(vad),
                                            null);

        // The signal level over the same file, for the report - not an input to anything above.
        for (int i = 0; i < pcm16k.Length; i += Batch)
            levels.Add(new Level(i / (double)ChannelEngine.SampleRate,
                                 DictationRun.Rms(pcm16k.AsSpan(i, Math.Min(Batch, pcm16k.Length - i)))));

        // Only Insert and Cap report the words after Finish. Every other verdict shows what the
        // engine held when the feed stopped.
        var shown = outcome.Verdict is SilenceGate.Verdict.Insert or SilenceGate.Verdict.Cap
            ? transcriber.Final : channel.Snapshot().Segments;

        // A segment's arrival is the feed position at which the engine first held it; segments that never arrived
        // during the feed are stamped with the moment of the outcome.
        int heard = transcriber.Arrived.Count;
        // Arrivals are matched to the shown words by position only. Entries past the arrived count
        // take outcome.At and AtFinish.
        var words = shown.Select((s, i) => new Word(s.Text, s.Start, s.End,
                                                    i < heard ? transcriber.Arrived[i] : outcome.At,
                                                    AtFinish: i >= heard)).ToList();
        return new Result(outcome.Text, words, levels, VerdictName(outcome.Verdict), outcome.At,
                          VoiceActivity: vad is not null, AudioSeconds: pcm16k.Length / (double)ChannelEngine.SampleRate);
    }

    /// <summary>
    /// Any verdict not named here reports as "waiting".
    /// </summary>
    public static string VerdictName(SilenceGate.Verdict v) => v switch
    {
        SilenceGate.Verdict.Insert => "insert",
        SilenceGate.Verdict.GiveUp => "giveUp",
        SilenceGate.Verdict.Cap => "cap",
        _ => "waiting",
    };

    /// The service's one transcriber, over the engine we can see. Arrivals are recorded here, where ingestion
    /// actually happens.
    private sealed class ChannelTranscriber : IDictationTranscriber
    {
        private readonly ChannelEngine _channel;
        private IReadOnlyList<Segment> _segments = Array.Empty<Segment>();
        private long _fed;                  // feed position after what we've handed in, output or not

        public ChannelTranscriber(ChannelEngine engine) { _channel = engine; Arrived = new List<double>(); Final = Array.Empty<Segment>(); }

        /// One entry per segment the engine holds, taken the first time it holds that many: the feed position, in
        /// seconds, after the push that produced it.
        public List<double> Arrived { get; }

        /// The engine's segments after Finish.
        public IReadOnlyList<Segment> Final { get; private set; }

        /// <summary>
        /// Push, then pump, then advance _fed, so arrivals count this push's samples. e.g. after
        /// two 1600-sample pushes, a new segment is stamped 3200 / SampleRate.
        /// </summary>
        public void Ingest(ReadOnlySpan<float> samples16k)
        {
            _channel.Push(samples16k);
            _channel.Pump();
            _fed += samples16k.Length;
            // Arrived only grows. If the segment count shrinks, no entry is removed, and only
            // growth past the old high mark adds new entries.
            _segments = _channel.Snapshot().Segments;
            while (Arrived.Count < _segments.Count) Arrived.Add(_fed / (double)ChannelEngine.SampleRate);
        }

        public string RunningText => DictationText.Join(_segments);
        /// <summary>
        /// Null until some segment is held.
        /// </summary>
        public double? LastWordEnd => _segments.Count > 0 ? _segments[^1].End : null;

        public string Finish()
        {
            Final = _channel.Finish().Segments;
            // DictationText.Choose decides between the finished text and the running text.
            return DictationText.Choose(DictationText.Join(Final), RunningText);
        }
    }

    public sealed record Word(string Text, double Start, double End, double ArrivedSec, bool AtFinish);
    public sealed record Level(double At, double Rms);

    public sealed record Result(string Text, IReadOnlyList<Word> Words, IReadOnlyList<Level> Levels,
                                string Verdict = "", double InsertedAtSeconds = 0, bool VoiceActivity = false,
                                double AudioSeconds = 0)
    {
        public string ToJson()
        {
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                w.WriteNumber("audioSeconds", AudioSeconds);
                w.WriteString("verdict", Verdict);
                w.WriteNumber("insertedAtSeconds", InsertedAtSeconds);
                w.WriteBoolean("voiceActivity", VoiceActivity);
                w.WriteString("text", Text);
                w.WriteNumber("wordCount", DictationText.WordCount(Text));
                w.WriteStartArray("words");
                foreach (var x in Words)
                {
                    w.WriteStartObject();
                    w.WriteString("text", x.Text);
                    w.WriteNumber("start", x.Start);
                    w.WriteNumber("end", x.End);
                    w.WriteNumber("arrivedSec", x.ArrivedSec);
                    w.WriteBoolean("atFinish", x.AtFinish);
                    w.WriteEndObject();
                }
                w.WriteEndArray();
                w.WriteStartArray("levels");
                foreach (var lv in Levels)
                {
                    w.WriteStartObject();
                    w.WriteNumber("at", lv.At);
                    // Only rms is rounded, to 5 places; every other number is written at full
                    // precision.
                    w.WriteNumber("rms", Math.Round(lv.Rms, 5));
                    w.WriteEndObject();
                }
                w.WriteEndArray();
                w.WriteEndObject();
            }
            // Read only after the writer's using block has ended; disposing the writer flushes it
            // into the stream.
            return Encoding.UTF8.GetString(ms.ToArray());
        }
    }
}
