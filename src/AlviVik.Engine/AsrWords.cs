using AlviVik.Core.Transcript;

namespace AlviVik.Engine;

public static class AsrWords
{
    /// <summary>
    /// Dividing by 1000.0 keeps the fraction: 1500 ms becomes 1.5 seconds.
    /// </summary>
    public static Segment FromMillis(string text, int startMs, int endMs)
        => new(text, startMs / 1000.0, endMs / 1000.0);
}
