namespace AlviVik.Core.Screen;

/// <summary>Size of a screen-recording video track.</summary>
public readonly record struct VideoSize(int Width, int Height)
{
    /// <summary>
    /// 4:2:0 chroma subsampling requires both dimensions even and at least 2 px.
    /// </summary>
    public bool IsEncodable => Width >= 2 && Height >= 2 && Width % 2 == 0 && Height % 2 == 0;
}

/// <summary>
/// The screen-recording rules: video size planning, bit rate, audio sample packing and the
/// caveat texts shown when a recording fails.
/// </summary>
public static class ScreenVideo
{
    /// <summary>Fixed recording frame rate.</summary>
    public const int FramesPerSecond = 30;

    /// <summary>Wider windows are downscaled to this width.</summary>
    public const int MaxWidth = 1920;

    /// <summary>Number of 100 ns units in one second.</summary>
    public const long HundredNsPerSecond = 10_000_000;

    /// <summary>Caveat used when the recording could not be started.</summary>
    public const string CouldNotStartCaveat =
        "The screen recording could not be started.";

    /// <summary>
    /// Caveat for an unclean finish — the reason trimmed of whitespace and trailing periods,
    /// ending in a single period.
    /// </summary>
    public static string DidNotFinishCaveat(string reason)
    {
        // "Disk full.. " becomes "Disk full", then gets one period back.
        string sentence = reason.Trim().TrimEnd('.').TrimEnd();
        return "The screen recording did not finish cleanly: " + sentence + ".";
    }

    /// <summary>Name of the hidden partial recording file for <paramref name="stem"/>.</summary>
    public static string PartName(string stem)
    {
        // Null or empty stem throws. The leading dot makes the name hidden.
        ArgumentException.ThrowIfNullOrEmpty(stem);
        return "." + stem + ".screen.part.mov";
    }

    /// <summary>
    /// The downscale factor min(1.0, 1920/width), applied to both dimensions and rounded down
    /// to even values.
    /// </summary>
    public static VideoSize Plan(int width, int height)
    {
        // Math.Max(1, width) keeps a zero or negative width from dividing by zero. 2560x1440
        // scales by 0.75 to 1920x1080.
        double scale = Math.Min(1.0, (double)MaxWidth / Math.Max(1, width));
        return new VideoSize(
            (int)Math.Round(width * scale, MidpointRounding.AwayFromZero) & ~1,
            (int)Math.Round(height * scale, MidpointRounding.AwayFromZero) & ~1);
    }

    /// <summary>
    /// <c>width×height×30fps×8bits/100</c> clamped to 2–12 Mb/s.
    /// </summary>
    public static int BitRate(VideoSize size)
        => (int)Math.Clamp((long)size.Width * size.Height * FramesPerSecond * 8 / 100,
            2_000_000, 12_000_000);

    /// <summary>
    /// Packs float samples as little-endian 16-bit integers; NaN becomes 0 and values are
    /// clamped to [-1, 1] before scaling.
    /// </summary>
    public static byte[] Pcm16(ReadOnlySpan<float> stereo)
    {
        // Two bytes per sample, in the order given; interleaved channels stay interleaved.
        var bytes = new byte[stereo.Length * 2];
        for (int i = 0; i < stereo.Length; i++)
        {
            float current = stereo[i];
            // NaN→0; min(1.0, max(-1.0, current)).
            float clamped = float.IsNaN(current) ? 0f : Math.Clamp(current, -1f, 1f);
            // & ~1 is not used here: 1.0 packs as 32767 and -1.0 as -32767, so -32768 never
            // appears. 0.5 rounds away from zero to 16384.
            System.Buffers.Binary.BinaryPrimitives.WriteInt16LittleEndian(
                bytes.AsSpan(i * 2),
                (short)Math.Round(clamped * 32767f, MidpointRounding.AwayFromZero));
        }
        return bytes;
    }

    /// <summary>Converts a frame count at <paramref name="sampleRate"/> into 100 ns units.</summary>
    public static long HundredNs(long frames, int sampleRate = 48000)
        => (long)Math.Round((double)frames * HundredNsPerSecond / sampleRate, MidpointRounding.AwayFromZero);

    /// <summary>
    /// The <c>"{width}x{height}"</c> log snippet.
    /// </summary>
    public static string Describe(VideoSize size)
        => FormattableString.Invariant($"{size.Width}x{size.Height}");
}
