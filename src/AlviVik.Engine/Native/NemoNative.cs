/*
 * Declares the managed side of a native speech library: a status enum, sequential structs that
 * mirror native configuration records, and LibraryImport entry points. Recognition goes from a
 * config pointer to a recognizer handle, then to a stream handle that takes float samples, and
 * then to result handles read by alternative and word index. Diarization follows the same pattern,
 * from a config to a model handle to a stream handle, and then copies frame data into a caller
 * buffer. All handles are plain nint values, and each kind has its own destroy or close import.
 */
using System.Runtime.InteropServices;

namespace AlviVik.Engine.Native;

/// <summary>
/// The enum has an int underlying type, so the imports that return it hand back the native status
/// code unchanged; only Ok is zero.
/// </summary>
internal enum NemoStatus
{
    Ok = 0,
    InvalidArgument = 1,
    OutOfMemory = 2,
    Runtime = 3,
    Cancelled = 4,
    ResourceExhausted = 5,
    Unavailable = 6,
}

/// <summary>
/// Sequential layout keeps the fields in declaration order so they line up with the native record;
/// the flag fields are byte rather than bool because bool is not blittable and this struct is
/// passed by pointer.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AsrRecognitionOptions
{
    public nuint Size;
    public unsafe byte* RequestId;
    public unsafe byte* LanguageCode;
    public byte InterimResults;
    public byte EnableWordTimeOffsets;
    public byte EnableAutomaticPunctuation;
    public byte VerbatimTranscripts;
    public byte ProfanityFilter;
    public int StopHistoryEouMs;
    /// <summary>
    /// This pointer is paired with SpeechContextCount, which gives the number of entries it points
    /// to.
    /// </summary>
    public unsafe AsrSpeechContext* SpeechContexts;
    public nuint SpeechContextCount;
    public int MaxAlternatives;
    public byte EnableSpeakerDiarization;
    public int MaxSpeakerCount;
}

/// <summary>
/// Each member is a pointer to a separate sub-record; Postproc and Diar are untyped pointers, so
/// this binding gives them no managed layout.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AsrRecognizerConfig
{
    public nuint Size;
    public unsafe AsrBackendConfig* Backend;
    public unsafe AsrModelConfig* Model;
    public unsafe AsrStreamingConfig* Streaming;
    public unsafe AsrDecoderConfig* Decoder;
    public unsafe AsrVadConfig* Vad;
    public unsafe AsrEndpointingConfig* Endpointing;
    public unsafe void* Postproc;
    public unsafe void* Diar;
    public unsafe AsrBatchingConfig* Batching;
}

[StructLayout(LayoutKind.Sequential)]
internal struct AsrSpeechContext
{
    public nuint Size;
    /// <summary>
    /// This is an array of byte-string pointers, and PhraseCount gives its length.
    /// </summary>
    public unsafe byte** Phrases;
    public nuint PhraseCount;
    public float Boost;
}

[StructLayout(LayoutKind.Sequential)]
internal struct AsrStreamingConfig
{
    public nuint Size;
    public float ChunkSize;
    public float CtcLeftPadding;
    public float CtcRightPadding;
    public int RnntRightContext;
}

[StructLayout(LayoutKind.Sequential)]
internal struct AsrVadConfig
{
    public nuint Size;
    /// <summary>
    /// The pointed-to bytes must stay valid and unmoved for as long as native code reads them, so
    /// callers pin or allocate them outside the managed heap.
    /// </summary>
    public unsafe byte* ModelPath;
    public byte EnableMasking;
    public float Onset;
    public float Offset;
}

[StructLayout(LayoutKind.Sequential)]
internal struct DiarModelConfig
{
    public nuint Size;
    public unsafe byte* ModelPath;
    public int Gpu;
    public unsafe byte* Preset;
    public int ChunkFrames;
    public int RightContextFrames;
    public int LeftContextFrames;
    public int FifoFrames;
    public int SpkcacheFrames;
    public int UpdatePeriodFrames;
}

internal static partial class NemoNative
{
    /// <summary>
    /// The name has no prefix or extension; the runtime's native library probing adds the
    /// platform-specific ones when it resolves the library.
    /// </summary>
    private const string Lib = "nemo_speech_asr_c";

    /// <summary>
    /// Returns the whole options struct by value, which callers can adjust before passing its
    /// address to AsrStreamingRecognize.
    /// </summary>
    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_recognition_options_default")]
    internal static partial AsrRecognitionOptions RecognitionOptionsDefault();

    /// <summary>
    /// On success, the new recognizer handle is written through the second pointer, and AsrDestroy
    /// later releases it.
    /// </summary>
    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_create")]
    internal static unsafe partial NemoStatus AsrCreate(AsrRecognizerConfig* config, nint* recognizer);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_destroy")]
    internal static partial void AsrDestroy(nint recognizer);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_streaming_recognize")]
    internal static unsafe partial NemoStatus AsrStreamingRecognize(nint recognizer, AsrRecognitionOptions* options, nint* stream);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_stream_push_f32")]
    internal static unsafe partial NemoStatus AsrStreamPush(nint stream, float* samples, nuint count, int sampleRate);

    /// <summary>
    /// Each result handle written here is read with the ResultXxx queries and then released with
    /// ResultDestroy.
    /// </summary>
    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_stream_next")]
    internal static unsafe partial NemoStatus AsrStreamNext(nint stream, nint* result);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_stream_finish")]
    internal static partial NemoStatus AsrStreamFinish(nint stream);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_stream_close")]
    internal static partial void AsrStreamClose(nint stream);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_result_is_final")]
    internal static partial byte ResultIsFinal(nint result);

    /// <summary>
    /// The alt argument selects one recognition alternative, and i selects a word within it, up to
    /// the count returned here.
    /// </summary>
    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_result_word_count")]
    internal static partial nuint ResultWordCount(nint result, nuint alt);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_result_word_text")]
    internal static unsafe partial byte* ResultWordText(nint result, nuint alt, nuint i);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_result_word_start_time")]
    internal static partial int ResultWordStartTime(nint result, nuint alt, nuint i);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_result_word_end_time")]
    internal static partial int ResultWordEndTime(nint result, nuint alt, nuint i);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_result_destroy")]
    internal static partial void ResultDestroy(nint result);

    /// <summary>
    /// Returns a raw pointer rather than a marshalled string, so turning it into text is left to
    /// the caller.
    /// </summary>
    [LibraryImport(Lib, EntryPoint = "nemo_speech_asr_last_error")]
    internal static unsafe partial byte* LastError();

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_create")]
    internal static unsafe partial NemoStatus DiarCreate(DiarModelConfig* config, nint* model);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_destroy")]
    internal static partial void DiarDestroy(nint model);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_num_speakers")]
    internal static partial int DiarNumSpeakers(nint model);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_seconds_per_frame")]
    internal static partial double DiarSecondsPerFrame(nint model);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_stream_open")]
    internal static unsafe partial NemoStatus DiarStreamOpen(nint model, nint* stream);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_stream_push_f32")]
    internal static unsafe partial NemoStatus DiarStreamPush(nint stream, float* samples, nuint count, int sampleRate);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_stream_finish")]
    internal static partial NemoStatus DiarStreamFinish(nint stream);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_stream_close")]
    internal static partial void DiarStreamClose(nint stream);

    /// <summary>
    /// The frame count and the probabilities start index are both 64-bit, so long streams need no
    /// narrowing.
    /// </summary>
    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_frame_count")]
    internal static partial long DiarFrameCount(nint stream);

    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_frame_probs_start")]
    internal static partial long DiarFrameProbsStart(nint stream);

    /// <summary>
    /// Copies frame data into a caller-supplied buffer whose capacity is passed as a native
    /// unsigned size.
    /// </summary>
    [LibraryImport(Lib, EntryPoint = "nemo_speech_diar_frame_probs")]
    internal static unsafe partial NemoStatus DiarFrameProbs(nint stream, float* destination, nuint capacityFloats);
}
