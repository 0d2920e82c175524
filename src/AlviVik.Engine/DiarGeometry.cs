namespace AlviVik.Engine;

/// <summary>
/// The diarizer's streaming geometry, in frames: the preset it starts from and the
/// chunk, context, FIFO and speaker-cache sizes that override it.
/// </summary>
public sealed record DiarGeometry(string Preset, int Chunk, int Right, int Left, int Fifo, int Spkcache, int UpdatePeriod)
{
    /// <summary>
    /// Short chunks for live turns: NeMo's low-latency streaming setting
    /// (6-frame chunks, 7 frames of right context) over the v3 preset.
    /// </summary>
    public static DiarGeometry Fast { get; } = new("v3-streaming", 6, 7, 1, 188, 188, 144);
}
