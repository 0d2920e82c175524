namespace AlviVik.Core.Panel;

/// <summary>
/// RMS-to-meter level: one perceptual curve so bars, rings, and the headline
/// speech meter agree, and so raw RMS readouts are not also the visual.
///
/// <para><b>Display-only.</b> <see cref="IsHeard"/> tells whether the mic's
/// level counts as heard.</para>
/// </summary>
public static class MeterLevel
{
    /// <summary>dBFS at or below which the display reads zero.</summary>
    public const float FloorDbfs = -55;

    /// <summary>dBFS at or above which the display reads one.</summary>
    public const float CeilingDbfs = -12;

    /// <summary>Exponent of the normalized dB level over the 43 dB span.</summary>
    public const float Curve = 0.8f;

    /// <summary>The floor (-140 dB) an RMS value is clamped to before it is
    /// converted, so silence and NaN never reach the logarithm.</summary>
    internal const float SilenceRms = 1e-7f;

    /// <summary>About -46 dBFS. The RMS above which the microphone counts as heard.</summary>
    public const float HeardRms = 0.005f;

    /// <summary>dBFS of an RMS value, floored at <see cref="SilenceRms"/>, so silence
    /// and NaN read as -140 dB and never as an error.</summary>
    public static float Dbfs(float rms)
        => 20 * MathF.Log10(!float.IsNaN(rms) && rms > SilenceRms ? rms : SilenceRms);

    /// <summary>The display curve: perceptual (dBFS) position of <paramref name="rms"/>,
    /// normalized over the FloorDbfs..CeilingDbfs span and curved, flat 0 /
    /// flat 1 at the ends. NaN reads as 0.</summary>
    public static float Display(float rms)
    {
        if (float.IsNaN(rms)) return 0;
        var db = Dbfs(rms);
        // The 0.001 dB margin snaps values within float error of either end to exactly 0 or 1.
        if (db <= FloorDbfs + 0.001f) return 0;
        if (db >= CeilingDbfs - 0.001f) return 1;
        // Example: rms 0.01 is -40 dBFS, 15/43 ≈ 0.349 of the span, and 0.349^0.8 ≈ 0.43.
        return MathF.Pow((db - FloorDbfs) / (CeilingDbfs - FloorDbfs), Curve);
    }

    /// <summary>
    /// Strictly greater, so an rms of exactly HeardRms does not count as heard.
    /// </summary>
    public static bool IsHeard(float micRms) => !float.IsNaN(micRms) && micRms > HeardRms;
}

/// <summary>
/// A peak over the buffers one display frame covers, because a draw reads every
/// ~33 ms while capture buffers arrive every few milliseconds, and a single read
/// per frame would miss the peaks in between.
/// </summary>
public struct MeterPeakHold
{
    /// <summary>
    /// Null means nothing has been added since the last Take.
    /// </summary>
    private float? peak;
    /// <summary>The most recent finite value added; returned by <see cref="Take"/>
    /// when nothing new arrived in the interval, so a window that happened to
    /// span no buffer holds the last value instead of snapping the meter to zero.</summary>
    private float latest;

    public void Add(float level)
    {
        if (float.IsNaN(level)) return;
        latest = level;
        peak = Math.Max(peak ?? level, level);
    }

    public float Take()
    {
        // If Add was never called, latest is still 0, so the first Take returns 0.
        var value = peak ?? latest;
        peak = null;
        return value;
    }
}

/// <summary>
/// Attack and release ballistics for the <b>display</b> value: fast rise, slow
/// drop.
/// </summary>
public static class MeterBallistics
{
    /// <summary>Time constant in seconds while rising.</summary>
    public const double AttackSeconds = 0.015;

    /// <summary>Time constant in seconds while falling.</summary>
    public const double ReleaseSeconds = 0.12;

    /// <summary>The next displayed value after <paramref name="dt"/> seconds.
    /// A dt that is not positive and a NaN target return <paramref name="previous"/>
    /// untouched, so NaN cannot strand the smoother for good.</summary>
    public static float Step(float previous, float target, double dt)
    {
        // When target equals previous, the exponential step is skipped and previous is returned as
        // it is.
        if (!(dt > 0) || float.IsNaN(target) || target == previous) return previous;
        var tau = target > previous ? AttackSeconds : ReleaseSeconds;
        // The fraction is always in (0,1), so the output never overshoots the target. Example at
        // dt 1/30 s: the rise covers about 0.89 of the gap and the fall about 0.24.
        var fraction = (float)(1 - Math.Exp(-dt / tau));
        return previous + (target - previous) * fraction;
    }
}
