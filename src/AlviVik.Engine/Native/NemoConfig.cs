namespace AlviVik.Engine.Native;

using System.Runtime.InteropServices.Marshalling;

/// <summary>
/// The option structs the engine is handed, each built with its Size stamped.
/// </summary>
internal static class NemoConfig
{
    /// <summary>The RNN-T right context the recognizer runs with.</summary>
    public const int RnntRightContext = 13;

    /// <summary>The preset the diarizer falls back to when its geometry is rejected.</summary>
    public const string FallbackPreset = "v3-streaming";

    /// <summary>
    /// The upstream streaming server's chunk geometry this build's recognizer
    /// runs at: 160 ms a chunk.
    /// </summary>
    public const float UpstreamChunkSize = 0.16f;

    /// <summary>The upstream CTC padding before a chunk.</summary>
    public const float UpstreamCtcLeftPadding = 1.92f;

    /// <summary>The upstream CTC padding after a chunk.</summary>
    public const float UpstreamCtcRightPadding = 1.92f;

    /// <summary>The upstream LM weight.</summary>
    public const double UpstreamLmWeight = 0.8;

    /// <summary>The upstream word insertion score.</summary>
    public const double UpstreamWordInsertionScore = 1.0;

    /// <summary>Every part of the recognizer's config for a model at <paramref name="modelPath"/>.</summary>
    public static unsafe RecognizerParts Recognizer(byte* modelPath, int gpu) => new()
    {
        Backend = new AsrBackendConfig { Size = (nuint)sizeof(AsrBackendConfig), Gpu = gpu },
        Model = new AsrModelConfig { Size = (nuint)sizeof(AsrModelConfig), Path = modelPath, Name = null },
        Streaming = new AsrStreamingConfig
        {
            Size = (nuint)sizeof(AsrStreamingConfig),
            ChunkSize = UpstreamChunkSize,
            CtcLeftPadding = UpstreamCtcLeftPadding,
            CtcRightPadding = UpstreamCtcRightPadding,
            RnntRightContext = RnntRightContext,
        },
        Decoder = new AsrDecoderConfig
        {
            Size = (nuint)sizeof(AsrDecoderConfig),
            Kind = 0,
            LmWeight = UpstreamLmWeight,
            WordInsertionScore = UpstreamWordInsertionScore,
            MaxBoost = 0,
        },
        Vad = new AsrVadConfig { Size = (nuint)sizeof(AsrVadConfig), ModelPath = null, EnableMasking = 0 },
        Endpointing = new AsrEndpointingConfig { Size = (nuint)sizeof(AsrEndpointingConfig), Enable = 1, VadBased = 0, StopHistoryEouMs = 0 },
        Batching = new AsrBatchingConfig { Size = (nuint)sizeof(AsrBatchingConfig), Enable = 0 },
    };

    /// <summary>The recognizer's config, pointing at each of <paramref name="parts"/>, which must stay put while it is used.</summary>
    public static unsafe AsrRecognizerConfig Link(RecognizerParts* parts) => new()
    {
        Size = (nuint)sizeof(AsrRecognizerConfig),
        Backend = &parts->Backend,
        Model = &parts->Model,
        Streaming = &parts->Streaming,
        Decoder = &parts->Decoder,
        Vad = &parts->Vad,
        Endpointing = &parts->Endpointing,
        Postproc = null,
        Diar = null,
        Batching = &parts->Batching,
    };

    /// <summary>The options a recognition stream is opened with, with at most one speech context.</summary>
    public static unsafe void ApplyStreamOptions(ref AsrRecognitionOptions options, AsrSpeechContext* context)
    {
        options.LanguageCode = null;
        options.InterimResults = 1;
        options.EnableWordTimeOffsets = 1;
        options.EnableAutomaticPunctuation = 1;
        options.VerbatimTranscripts = 1;
        options.ProfanityFilter = 0;
        options.EnableSpeakerDiarization = 0;
        options.SpeechContexts = context;
        options.SpeechContextCount = context != null ? 1u : 0u;
    }

    /// <summary>A speech context boosting <paramref name="count"/> phrases by <paramref name="boost"/>.</summary>
    public static unsafe AsrSpeechContext SpeechContext(byte** phrases, int count, float boost) => new()
    {
        Size = (nuint)sizeof(AsrSpeechContext),
        Phrases = phrases,
        PhraseCount = (nuint)count,
        Boost = boost,
    };

    /// <summary>The diarizer's config with the given preset and geometry.</summary>
    public static unsafe DiarModelConfig Diar(byte* modelPath, int gpu, byte* preset, DiarGeometry geometry) => new()
    {
        Size = (nuint)sizeof(DiarModelConfig),
        ModelPath = modelPath,
        Gpu = gpu,
        Preset = preset,
        ChunkFrames = geometry.Chunk,
        RightContextFrames = geometry.Right,
        LeftContextFrames = geometry.Left,
        FifoFrames = geometry.Fifo,
        SpkcacheFrames = geometry.Spkcache,
        UpdatePeriodFrames = geometry.UpdatePeriod,
    };

    /// <summary>The diarizer's config with the preset's own geometry.</summary>
    public static unsafe DiarModelConfig DiarFallback(byte* modelPath, int gpu, byte* preset) => new()
    {
        Size = (nuint)sizeof(DiarModelConfig),
        ModelPath = modelPath,
        Gpu = gpu,
        Preset = preset,
        ChunkFrames = 0,
        RightContextFrames = 0,
        LeftContextFrames = -1,
        FifoFrames = 0,
        SpkcacheFrames = 0,
        UpdatePeriodFrames = 0,
    };

    /// <summary>
    /// Everything the recognizer takes, in the order it takes it, so the struct
    /// is built where every pointer and width is visible at once.
    /// </summary>
    public struct RecognizerParts
    {
        public AsrBackendConfig Backend;
        public AsrModelConfig Model;
        public AsrStreamingConfig Streaming;
        public AsrDecoderConfig Decoder;
        public AsrVadConfig Vad;
        public AsrEndpointingConfig Endpointing;
        public AsrBatchingConfig Batching;
    }
}
