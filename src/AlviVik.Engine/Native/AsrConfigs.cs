/*
 * Sequential-layout option structs handed to the native recognizer by pointer. Each starts with
 * Size, which NemoConfig sets to that struct's own sizeof. Field order and types fix the byte
 * layout, so reordering or retyping a field changes what the engine reads.
 */
namespace AlviVik.Engine.Native;

using System.Runtime.InteropServices;

/// <summary>Option structs the engine reads: Size first, stamped by NemoConfig.</summary>
[StructLayout(LayoutKind.Sequential)]
internal struct AsrBackendConfig
{
    public nuint Size;
    /// <summary>
    /// Taken as given from the gpu argument of NemoConfig.Recognizer.
    /// </summary>
    public int Gpu;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct AsrModelConfig
{
    public nuint Size;
    /// <summary>The model's path.</summary>
    public byte* Path;
    /// <summary>Optional.</summary>
    public byte* Name;
}

[StructLayout(LayoutKind.Sequential)]
internal struct AsrBatchingConfig
{
    public nuint Size;
    /// <summary>
    /// A byte flag; NemoConfig sets 0 here, leaving the other batching fields at zero.
    /// </summary>
    public byte Enable;
    public int MaxBatchSize;
    public int MaxQueueDelayUs;
    public int MaxQueueDepth;
    public int IngressCohortDelayUs;
    public int StateArenaSlots;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct AsrDecoderConfig
{
    public nuint Size;
    /// <summary>
    /// The decoder kind; 0 is the one this build uses.
    /// </summary>
    public int Kind;
    /// <summary>
    /// NemoConfig leaves these three pointers null and both beam sizes zero.
    /// </summary>
    public byte* FlashlightLm;
    public byte* FlashlightLexicon;
    public byte* FlashlightTokenizer;
    public int BeamSize;
    public int BeamSizeToken;
    public double BeamThreshold;
    public double LmWeight;
    public double WordInsertionScore;
    public double MaxBoost;
}

[StructLayout(LayoutKind.Sequential)]
internal struct AsrEndpointingConfig
{
    public nuint Size;
    /// <summary>
    /// NemoConfig sets 1 here, with VadBased and StopHistoryEouMs left at 0.
    /// </summary>
    public byte Enable;
    public byte VadBased;
    public int StopHistoryEouMs;
}
