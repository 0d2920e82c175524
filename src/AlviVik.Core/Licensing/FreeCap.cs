namespace AlviVik.Core.Licensing;

/// <summary>
/// FreeLimitSeconds is 300; elapsed exactly at the limit counts as reached.
/// </summary>
public static class FreeCap
{
    // The free tier's time cap for one detection.

    public const double FreeLimitSeconds = 5 * 60;
    // Cap reached for one detection at the given elapsed seconds; a null limit (paid) never caps.
    public static bool Reached(double elapsed, double? limit) => limit is { } l && elapsed >= l;
}
