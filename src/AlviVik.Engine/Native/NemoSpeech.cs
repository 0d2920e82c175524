namespace AlviVik.Engine.Native;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Marshalling;
using AlviVik.Core.Transcript;

/// <summary>
/// The two models a spike has, behind the seam a test talks through instead.
/// </summary>
public sealed partial class NemoSpeech : INativeSpeech
{
    /// <summary>
    /// The load error when the diarizer is not the 8-speaker, 10 ms a frame
    /// model the tuned values assume.
    /// </summary>
    public const string UnexpectedSpeakerModel = "unexpected speaker model";

    /// <summary>
    /// The problem reported when the diarizer's geometry fell back to the
    /// default preset.
    /// </summary>
    public const string GeometryFallbackProblem = "diar geometry fell back to v3 default";

    /// <summary>The speaker rows the diarizer must have.</summary>
    public const int ExpectedSpeakers = 8;

    /// <summary>10 ms a frame.</summary>
    public const double ExpectedSecondsPerFrame = 0.010;

    /// <summary>
    /// Zero marks a destroyed handle. Dispose sets it, and the open methods throw
    /// ObjectDisposedException on it.
    /// </summary>
    private nint recognizer;
    private nint diarModel;

    private NemoSpeech(nint recognizer, nint diarModel, string? geometryFallbackReason)
    {
        this.recognizer = recognizer;
        this.diarModel = diarModel;
        this.GeometryFallbackReason = geometryFallbackReason;
    }

    /// <summary>The preset's numbers did not line up and the v3-streaming defaults were loaded instead.</summary>
    public bool GeometryFallback => this.GeometryFallbackReason is not null;

    /// <summary>
    /// Why the geometry fell back, when it did: the engine's error text for the
    /// rejected geometry.
    /// </summary>
    public string? GeometryFallbackReason { get; }

    /// <summary>Load both models onto the chosen backend.</summary>
    /// <exception cref="EngineLoadException">A model would not load; the kind says why.</exception>
    public static NemoSpeech Create(
        string asrPath,
        string diarPath,
        int gpu,
        DiarGeometry geometry)
        => Create(asrPath, diarPath, gpu, geometry, ModelPath.ShortName);

    /// <summary>
    /// shortName is handed to ModelPath.ForNative for both paths; the public overload passes
    /// ModelPath.ShortName.
    /// </summary>
    internal static NemoSpeech Create(
        string asrPath,
        string diarPath,
        int gpu,
        DiarGeometry geometry,
        Func<string, string?> shortName)
    {
        var asr = ModelPath.ForNative(asrPath, shortName);
        var diar = ModelPath.ForNative(diarPath, shortName);
        // The recognizer is made first, so a diarizer failure is caught below and the recognizer
        // is destroyed rather than left without an owner.
        var recognizer = CreateRecognizer(asr, gpu);
        try
        {
            var (diarModel, reason) = CreateDiarizer(diar, gpu, geometry);
            return new NemoSpeech(recognizer, diarModel, reason);
        }
        catch
        {
            NemoNative.AsrDestroy(recognizer);
            throw;
        }
    }

    /// <summary>
    /// The error's kind for <paramref name="status"/>, spelled out rather than
    /// read from the native enum's member names.
    /// </summary>
    internal static string KindOf(NemoStatus status) => status switch
    {
        NemoStatus.OutOfMemory => "oom",
        _ => "runtime",
    };

    /// <summary>Whether <paramref name="speakers"/> and <paramref name="secondsPerFrame"/> match what the tuned values were derived for.</summary>
    internal static bool ExpectedDiarModel(int speakers, double secondsPerFrame)
        => speakers == ExpectedSpeakers && Math.Abs(secondsPerFrame - ExpectedSecondsPerFrame) < 1e-9;

    /// <summary>The engine's message before the next call overwrites it.</summary>
    internal static unsafe string LastError()
    {
        // Read straight away: the text belongs to the engine, and the next native call may replace
        // it. A null pointer or empty text becomes a fixed sentence, so an exception never carries
        // an empty message.
        var text = NemoNative.LastError();
        var message = (nuint)text == 0 ? null : Utf8StringMarshaller.ConvertToManaged(text);
        return string.IsNullOrEmpty(message) ? "the engine gave no error text" : message;
    }

    private static unsafe nint CreateRecognizer(string path, int gpu)
    {
        // Freed in the finally whether AsrCreate succeeds or throws.
        var utf8 = Utf8StringMarshaller.ConvertToUnmanaged(path);
        try
        {
            var parts = NemoConfig.Recognizer(utf8, gpu);
            var config = NemoConfig.Link(&parts);
            nint recognizer;
            var status = NemoNative.AsrCreate(&config, &recognizer);
            if (status != NemoStatus.Ok)
            {
                // LastError is read before any other native call can overwrite the failure's text.
                throw new EngineLoadException(KindOf(status), LastError());
            }

            return recognizer;
        }
        finally
        {
            Utf8StringMarshaller.Free(utf8);
        }
    }

    /// <summary>
    /// Returns the model, plus the rejection text only when the geometry was rejected and the
    /// fallback preset then loaded.
    /// </summary>
    private static unsafe (nint Model, string? FallbackReason) CreateDiarizer(string path, int gpu, DiarGeometry geometry)
    {
        var utf8 = Utf8StringMarshaller.ConvertToUnmanaged(path);
        // All three strings are converted up front, so one finally frees them on every path, even
        // when the fallback is never tried.
        var presetBytes = Utf8StringMarshaller.ConvertToUnmanaged(geometry.Preset);
        var fallbackBytes = Utf8StringMarshaller.ConvertToUnmanaged(NemoConfig.FallbackPreset);
        try
        {
            var config = NemoConfig.Diar(utf8, gpu, presetBytes, geometry);
            nint model;
            var status = NemoNative.DiarCreate(&config, &model);
            string? reason = null;

            // A rejected geometry is retried with the default preset; any other
            // failure is the model's and the fallback would not help.
            if (status == NemoStatus.InvalidArgument)
            {
                // The rejection text is kept before the retry replaces the engine's error. It
                // becomes GeometryFallbackReason when the retry succeeds.
                reason = LastError();
                var fallback = NemoConfig.DiarFallback(utf8, gpu, fallbackBytes);
                // The retry's status replaces the first one, so a failed fallback is reported with
                // its own kind and text.
                status = NemoNative.DiarCreate(&fallback, &model);
            }

            if (status != NemoStatus.Ok)
            {
                throw new EngineLoadException(KindOf(status), LastError());
            }

            // Checked on whichever model loaded, fallback included. Only 8 speakers at 10 ms a
            // frame passes.
            if (!ExpectedDiarModel(NemoNative.DiarNumSpeakers(model), NemoNative.DiarSecondsPerFrame(model)))
            {
                // Destroyed here because the caller only owns a model that is returned.
                NemoNative.DiarDestroy(model);
                throw new EngineLoadException("runtime", UnexpectedSpeakerModel);
            }

            return (model, reason);
        }
        finally
        {
            Utf8StringMarshaller.Free(utf8);
            Utf8StringMarshaller.Free(presetBytes);
            Utf8StringMarshaller.Free(fallbackBytes);
        }
    }

    /// <summary>
    /// Each call opens a new stream on the shared model. The returned stream is the caller's to
    /// dispose.
    /// </summary>
    public unsafe IDiarStream OpenDiar()
    {
        ObjectDisposedException.ThrowIf(this.diarModel == 0, this);
        nint stream = 0;
        var status = NemoNative.DiarStreamOpen(this.diarModel, &stream);
        if (status != NemoStatus.Ok)
        {
            throw new NativeSpeechException(KindOf(status), LastError());
        }

        return new DiarStream(stream);
    }

    /// <summary>
    /// The diarizer goes first, the reverse of creation. Handles are zeroed afterwards, so a second
    /// Dispose does nothing and later opens throw.
    /// </summary>
    public void Dispose()
    {
        if (this.diarModel != 0)
        {
            NemoNative.DiarDestroy(this.diarModel);
        }

        if (this.recognizer != 0)
        {
            NemoNative.AsrDestroy(this.recognizer);
        }

        this.diarModel = 0;
        this.recognizer = 0;
    }

    /// <summary>
    /// Used after load, so failures here are NativeSpeechException and never EngineLoadException.
    /// </summary>
    private static void Check(NemoStatus status)
    {
        if (status != NemoStatus.Ok)
        {
            throw new NativeSpeechException(KindOf(status), LastError());
        }
    }

    private sealed class AsrStream : IAsrStream
    {
        private nint handle;

        public AsrStream(nint handle) => this.handle = handle;

        public unsafe void Push(ReadOnlySpan<float> pcm16k)
        {
            ObjectDisposedException.ThrowIf(this.handle == 0, this);
            // An empty span pins as a null pointer with length zero.
            fixed (float* pcm = &pcm16k.GetPinnableReference())
            {
                Check(NemoNative.AsrStreamPush(this.handle, pcm, (nuint)pcm16k.Length, ChannelEngine.SampleRate));
            }
        }

        /// <summary>
        /// Pulls results until the engine hands back a null result. Each result is destroyed even
        /// when reading it throws.
        /// </summary>
        public unsafe IEnumerable<AsrResult> Drain()
        {
            ObjectDisposedException.ThrowIf(this.handle == 0, this);
            var results = new List<AsrResult>();
            while (true)
            {
                nint result = 0;
                Check(NemoNative.AsrStreamNext(this.handle, &result));
                if (result == 0)
                {
                    return results;
                }

                try
                {
                    results.Add(Read(result));
                }
                finally
                {
                    NemoNative.ResultDestroy(result);
                }
            }
        }

        /// <summary>
        /// A point's words, with the point's final verdict carried on the result
        /// rather than dropped.
        /// </summary>
        private static unsafe AsrResult Read(nint result)
        {
            // Only hypothesis 0 is read. The native count is cast to int for the list capacity.
            var words = NemoNative.ResultWordCount(result, 0);
            var segments = new List<Segment>((int)words);
            for (nuint i = 0; i < words; i++)
            {
                var text = NemoNative.ResultWordText(result, 0, i);
                // A word with null text is kept as an empty string, so positions and times still
                // line up. Times are in milliseconds.
                segments.Add(AsrWords.FromMillis(
                    (nuint)text == 0 ? "" : Utf8StringMarshaller.ConvertToManaged(text) ?? "",
                    NemoNative.ResultWordStartTime(result, 0, i),
                    NemoNative.ResultWordEndTime(result, 0, i)));
            }

            // Any nonzero flag counts as final.
            return new AsrResult(NemoNative.ResultIsFinal(result) != 0, segments);
        }

        public void Finish()
        {
            ObjectDisposedException.ThrowIf(this.handle == 0, this);
            Check(NemoNative.AsrStreamFinish(this.handle));
        }

        /// <summary>
        /// Idempotent: the handle is zeroed, so later Push, Drain and Finish calls throw
        /// ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (this.handle != 0)
            {
                NemoNative.AsrStreamClose(this.handle);
            }

            this.handle = 0;
        }
    }

    private sealed class DiarStream : IDiarStream
    {
        private nint handle;

        public DiarStream(nint handle) => this.handle = handle;

        /// <summary>
        /// Both counters go through Live, so reading them after dispose throws.
        /// </summary>
        public long FrameCount => NemoNative.DiarFrameCount(this.Live);

        public long ProbsStart => NemoNative.DiarFrameProbsStart(this.Live);

        /// <summary>The stream's handle, or throw once it is disposed.</summary>
        private nint Live
        {
            get
            {
                ObjectDisposedException.ThrowIf(this.handle == 0, this);
                return this.handle;
            }
        }

        public unsafe void Push(ReadOnlySpan<float> pcm16k)
        {
            fixed (float* pcm = &pcm16k.GetPinnableReference())
            {
                Check(NemoNative.DiarStreamPush(this.Live, pcm, (nuint)pcm16k.Length, ChannelEngine.SampleRate));
            }
        }

        /// <summary>
        /// Every frame from ProbsStart to FrameCount, 8 floats a frame
        /// row-major; returns the number of frames copied.
        /// </summary>
        public unsafe int CopyProbs(Span<float> destination)
        {
            // e.g. FrameCount 500 and ProbsStart 200 give 300 frames, which need 2400 floats. A
            // difference beyond int range throws OverflowException.
            var frames = checked((int)(this.FrameCount - this.ProbsStart));
            if (destination.Length < frames * ExpectedSpeakers)
            {
                throw new ArgumentException($"{frames} frames need {frames * ExpectedSpeakers} floats", nameof(destination));
            }

            // Returns before pinning, so an empty destination is fine when there is nothing to
            // copy.
            if (frames == 0)
            {
                return 0;
            }

            fixed (float* probs = &destination.GetPinnableReference())
            {
                // The whole destination length is passed as capacity, and it may exceed frames ×
                // 8.
                Check(NemoNative.DiarFrameProbs(this.Live, probs, (nuint)destination.Length));
            }

            return frames;
        }

        public void Finish() => Check(NemoNative.DiarStreamFinish(this.Live));

        public void Dispose()
        {
            if (this.handle != 0)
            {
                NemoNative.DiarStreamClose(this.handle);
            }

            this.handle = 0;
        }
    }
}
